using System;
using System.Collections;

namespace Selvivex.CrazyConcentration
{
    /// <summary>
    /// A bag of tile images for one board, drawn without replacement. Every image except a single
    /// Clear appears exactly twice, so each drawn image has a match.
    /// </summary>
    public class RandomImage
    {
        ArrayList _imageArray;

        /// <summary>
        /// Static, and replaced every time a RandomImage is constructed.
        /// </summary>
        static internal Random _randomNumberGenerator;

        public RandomImage()
        {
            // We need some place to store all our images.
            _imageArray = new ArrayList();

            // We need a number generator.
            _randomNumberGenerator = new Random();
        }

        /// <summary>
        /// Example: numImages 7 gives one Clear, then the pairs 0,0 1,1 2,2, so 7 entries for 7
        /// draws.
        /// </summary>
        public void Reset(int numImages)
        {
            _imageArray.Clear();
            _imageArray.Capacity = numImages;

            // Add image pairs for as many images as this board has.
            int numPairs = numImages/2;
            int numSingles = numImages%2;

            // Add singles for odd numbered boards.
            for(int ix=0; ix<numSingles; ++ix)
            {
                _imageArray.Add(ImageCollection.Image.Clear);
            }

            // Add pairs for the rest.
            for(int ix=0; ix<numPairs; ++ix)
            {
                _imageArray.Add(ix);
                _imageArray.Add(ix);
            }
        }

        /// <summary>
        /// Call at most numImages times after Reset. On an empty bag, Next(0) returns 0 and the
        /// index lookup throws.
        /// </summary>
        public ImageCollection.Image GetImage()
        {
            // Pick one at random.
            int curImage = _randomNumberGenerator.Next(_imageArray.Count);
            ImageCollection.Image image = (ImageCollection.Image)_imageArray[curImage];

            // Remove it so it can't be used again.
            _imageArray.RemoveAt(curImage);

            // Return the image to the caller.
            return image;
        }
    }
}
