/*
 * Loads each game image once from resources embedded in the assembly into an array indexed by the
 * Image enum, so a bitmap is looked up by casting an enum value to its array index. GetImage
 * returns the stored bitmap, and GetRandomBackground picks one of the consecutive CoveredPic
 * entries by adding a random offset to CoveredPic0. The same bitmap objects are handed to every
 * caller for the life of the collection.
 */
using System.Drawing;
using System.Reflection;

namespace Selvivex.CrazyConcentration
{
	public class ImageCollection
	{
		/// <summary>
		/// The values are array indices, so they must stay unique and below NumImages, and
		/// CoveredPic0 through CoveredPic9 must stay consecutive for GetRandomBackground.
		/// </summary>
		public enum Image
		{
			Butterfly = 0,
			Frog = 1,
			Hat = 2,
			Ladybug = 3,
			TrafficCone = 4,
			Passport = 5,
			Baseball = 6,
			Apple = 7,
			Beer = 8,
			Bomb = 9,
			Cash = 10,
			Clock = 11,
			Clover = 12,
			Football = 13,
			Gift = 14,
			Gold = 15,
			Heart = 16,
			Phone = 17,
			Pumpkin = 18,
			RubberDuck = 19,
			Smiley = 20,
			SoccerBall = 21,
			Sun = 22,
			Tape = 23,
			Truck = 24,
			Globe = 25,
			Worm = 26,
			YellowStar = 27,
			/// <summary>
			/// NumIcons counts the tile icons, values 0 through 27, and is not a picture itself: no
			/// bitmap is loaded into index 28, so that slot stays null.
			/// </summary>
			NumIcons = 28,
			Clear = 29,
			TileBack = 30,
			CoveredPic0 = 31,
			CoveredPic1 = 32,
			CoveredPic2 = 33,
			CoveredPic3 = 34,
			CoveredPic4 = 35,
			CoveredPic5 = 36,
			CoveredPic6 = 37,
			CoveredPic7 = 38,
			CoveredPic8 = 39,
			CoveredPic9 = 40,
			Title = 41,
			/// <summary>
			/// Sets the array length, so it must stay one more than the highest image value.
			/// </summary>
			NumImages = 42
		}

		private Bitmap[] _images;

		public ImageCollection()
		{
			// Slots with no loaded bitmap keep the default null.
			_images = new Bitmap[(int)Image.NumImages];

			// The following image is the cleared tile, the 28 after it are the tile icons for the game
			_images[(int)Image.Clear] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Clear.gif"));
			// GetManifestResourceStream looks up the resource by its full manifest name; if the
			// name doesn't match, it returns null and the Bitmap constructor fails, so a failed
			// load stops the whole collection from being built.
			_images[(int)Image.Butterfly] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Butterfly.gif"));
			_images[(int)Image.Frog] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Frog.gif"));
			_images[(int)Image.Globe] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Globe.gif"));
			_images[(int)Image.Ladybug] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Ladybug.gif"));
			_images[(int)Image.Passport] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Passport.gif"));
			_images[(int)Image.Baseball] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Baseball.gif"));
			_images[(int)Image.Apple] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Apple.gif"));
			_images[(int)Image.Beer] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Beer.gif"));
			_images[(int)Image.Bomb] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Bomb.gif"));
			_images[(int)Image.Cash] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Cash.gif"));
			_images[(int)Image.Clock] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Clock.gif"));
			_images[(int)Image.Clover] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Clover.gif"));
			_images[(int)Image.Football] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Football.gif"));
			_images[(int)Image.Gift] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Gift.gif"));
			_images[(int)Image.Gold] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Gold.gif"));
			_images[(int)Image.Hat] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Hat.gif"));
			_images[(int)Image.Heart] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Heart.gif"));
			_images[(int)Image.Phone] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Phone.gif"));
			_images[(int)Image.Pumpkin] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Pumpkin.gif"));
			_images[(int)Image.RubberDuck] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.RubberDuck.gif"));
			_images[(int)Image.Smiley] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Smiley.gif"));
			_images[(int)Image.SoccerBall] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.SoccerBall.gif"));
			_images[(int)Image.Sun] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Sun.gif"));
			_images[(int)Image.Tape] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Tape.gif"));
			_images[(int)Image.TrafficCone] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.TrafficCone.gif"));
			_images[(int)Image.Truck] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Truck.gif"));
			_images[(int)Image.Worm] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Worm.gif"));
			_images[(int)Image.YellowStar] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.YellowStar.gif"));
			// The following image is for the back of a tile
			_images[(int)Image.TileBack] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.TileBack.gif"));
			// The following 10(normally 5, plus 5 when registered) are for the blank page for the start of the game.
			_images[(int)Image.CoveredPic0] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic0.jpg"));
			// The streams are left open here; GDI+ needs a bitmap's source stream to stay open for
			// as long as the bitmap is in use.
			_images[(int)Image.CoveredPic1] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic1.jpg"));
			_images[(int)Image.CoveredPic2] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic2.jpg"));
			_images[(int)Image.CoveredPic3] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic3.jpg"));
			_images[(int)Image.CoveredPic4] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic4.jpg"));
			_images[(int)Image.CoveredPic5] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic5.jpg"));
			_images[(int)Image.CoveredPic6] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic6.jpg"));
			_images[(int)Image.CoveredPic7] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic7.jpg"));
			_images[(int)Image.CoveredPic8] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic8.jpg"));
			_images[(int)Image.CoveredPic9] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.CoveredPic9.jpg"));
			// This is the title image
			_images[(int)Image.Title] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Images.Title.jpg"));
		}

		public Bitmap GetImage(Image image)
		{
			// Returns the stored Bitmap itself, so disposing it in one caller would break later
			// drawing anywhere else that uses the same image.
			return _images[(int)image];
		}

		/// <summary>
		/// Random.Next(n) returns 0 to n-1, so with maxBackgrounds 4 the index runs 0 to 4, five
		/// pictures, and with 9 it runs 0 to 9, all ten. Adding the index to CoveredPic0 (31)
		/// selects the picture: an index of 3 gives 34, which is CoveredPic3.
		/// </summary>
		public Bitmap GetRandomBackground()
		{
			int maxBackgrounds = 4;

			// The registered state widens the choice from the first five covered pictures to all
			// ten.
			if (CrazyConcentration.IsRegistered)
			{
				maxBackgrounds = 9;
			}

			// First, pick a random number between 0 and the max
			int backgroundIndex = RandomImage._randomNumberGenerator.Next(maxBackgrounds+1);

			// Use this number to index into the background array, the actual backgrounds is at Image.CoveredPic0 to Image.CoveredPic9
			// in the _images array, but the backgroundIndex will always map to this correctly since it should be Image.Covered.Pic0 +
			// the value of backgroundIndex
			return GetImage(backgroundIndex + Image.CoveredPic0);
		}
	}
}
