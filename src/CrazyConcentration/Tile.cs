/*
 * One board tile, drawn as a PictureBox, that shows either the shared covered image or its own
 * face image. It gets every bitmap through GamePage.GetImage. A click on a covered tile is passed
 * to GamePage.TileClicked, and the game then calls Uncover or Cover. The _uncovered flag makes
 * both calls do nothing when the tile is already in that state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Selvivex.CrazyConcentration
{
    public class Tile : PictureBox
    {
        bool _uncovered;

        GamePage _gamePage;
        CoveredPicture _coveredPicture;
        /// <summary>
        /// Face value that Value exposes, so the game can compare two tiles.
        /// </summary>
        ImageCollection.Image _uncoveredImage;
        
        public Tile(GamePage gamePage, CoveredPicture coveredPicture, ImageCollection.Image uncoveredImage)
        {
            _uncovered = false;
            _gamePage = gamePage;
            _uncoveredImage = uncoveredImage;
            _coveredPicture = coveredPicture;
            
            // Start out covered.
            this.Image = _gamePage.GetImage(_coveredPicture.CoveredTileImage);
        }

        public void Uncover()
        {
            if(!_uncovered)
            {
                _uncovered = true;
                this.Image = _gamePage.GetImage(_uncoveredImage);
                // Refresh repaints at once instead of waiting for the message queue.
                this.Refresh();
            }
        }
    
        public void Cover()
        {
            if(_uncovered)
            {
                _uncovered = false;
                this.Image = _gamePage.GetImage(_coveredPicture.CoveredTileImage);
                this.Refresh();
            }
        }
        public ImageCollection.Image Value
        {
            get
            {
                return(_uncoveredImage);
            }
        }

        /// <summary>
        /// Clicks on an uncovered tile are dropped, including the Click event. GamePage sees the
        /// click before any Click subscribers do.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if(!_uncovered)
            {
                _gamePage.TileClicked(this);
                base.OnClick (e);
            }
        }
        
        /// <summary>
        /// Skips base painting and stretches the whole Image to fill the control; Image must not be
        /// null.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(this.Image, 
                                 new Rectangle(0, 0, this.Width, this.Height),
                                 0, 0, this.Image.Width, this.Image.Height, GraphicsUnit.Pixel, 
                                 new System.Drawing.Imaging.ImageAttributes());
        }
    }
}
