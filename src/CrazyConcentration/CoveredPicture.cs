/*
 * A panel that draws a random background picture and lays a grid of Tile controls over it. Reset
 * rebuilds everything for a new game: it picks a new background, disposes the old tiles, sets the
 * grid size for the difficulty code, and resets RandomImage for that many tiles. It then creates
 * one tile per cell, each taking its image from RandomImage.GetImage, and reports the tile count
 * to GamePage.NumCoveredTiles. Tile sizes come from the panel's current size, so the size has to
 * be set before Reset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace Selvivex.CrazyConcentration
{
	public class CoveredPicture : System.Windows.Forms.Panel, IDisposable
	{
		private GamePage _gamePage;
		private ImageCollection.Image _coveredTileImage;
		private ImageCollection _imageCollection;
		private ArrayList _tileList;
		private Bitmap _background;
		private RandomImage _randomImage;
		private int _numColumns;
		private int _numRows;
		/// <summary>
		/// The area the grid covers, which integer division can make smaller than the panel.
		/// </summary>
		private int _width;
		private int _height;


		public CoveredPicture(GamePage gamePage, ImageCollection imageCollection, ImageCollection.Image coveredTileImage)
		{
			InitializeComponent();
			_tileList = new ArrayList();
			_gamePage = gamePage;
			_coveredTileImage = coveredTileImage;
			_imageCollection = imageCollection;
			_randomImage = new RandomImage();
			_background = _imageCollection.GetRandomBackground();
		}

		public void Reset(int difficulty)
		{
			_background = _imageCollection.GetRandomBackground();
			foreach (Tile tile in _tileList)
			{
				// Disposing a control also removes it from its parent's Controls, so the old tiles
				// leave the panel before the new ones are added.
				tile.Dispose();
			}

			SetPuzzleSize(difficulty);
			_randomImage.Reset(_numRows * _numColumns);
			_tileList.Clear();
			// The tile count is given to the game page before any tile is created; on Medium it is
			// 6 * 5 = 30.
			_tileList.Capacity = _numRows * _numColumns;
			_gamePage.NumCoveredTiles = _tileList.Capacity;
			

			// Example for a 224 by 256 panel: Hard gives 256/8 = 32 by 224/7 = 32, while Easy
			// gives 256/4 = 64 by 224/3 = 74, so _width is 222.
			int tileHeight = Height/_numRows;
			int tileWidth = Width/_numColumns;

			_width = _numColumns * tileWidth;
			_height = _numRows * tileHeight;

			Tile tileToAdd;
			int i, j;

			// Initialize the tile list
			for(i = 0; i < _numRows; i++)
			{
				for(j = 0; j < _numColumns; j++)
				{
					tileToAdd = new Tile(_gamePage, this, _randomImage.GetImage());
					tileToAdd.Size = new Size(tileWidth, tileHeight);
					// Tiles are added to _tileList in row-major order, with column j giving x and
					// row i giving y.
					tileToAdd.Location = new Point(j * tileWidth, i * tileHeight);
					tileToAdd.Parent = this;
					_tileList.Add(tileToAdd);
				}
			}
		}

		/// <summary>
		/// Uses the same difficulty codes as the main form's menu.
		/// </summary>
		internal void SetPuzzleSize(int difficulty)
		{
			switch(difficulty)
			{
				case -1: // Easy
					_numRows = Constants.GameInfo.EasyNumRows;
					_numColumns = Constants.GameInfo.EasyNumColumns;
					break;
				case 0: // Medium
					_numRows = Constants.GameInfo.MediumNumRows;
					_numColumns = Constants.GameInfo.MediumNumColumns;
					break;
				case 1: // Hard
					_numRows = Constants.GameInfo.HardNumRows;
					_numColumns = Constants.GameInfo.HardNumColumns;
					break;
				default:
					// Any other code gives a 5-row by 4-column grid of 20 tiles.
					_numRows = 5;
					_numColumns = 4;
					break;
			}
		}

		public ImageCollection.Image CoveredTileImage
		{
			get
			{
				return _coveredTileImage;
			}
		}

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{

		}
		#endregion

		void IDisposable.Dispose()
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Draws the background unscaled at the top-left corner instead of the default fill.
			e.Graphics.DrawImage(_background, 0, 0);
		}

		public int GetHeight()
		{
			return _height;
		}

		public int GetWidth()
		{
			return _width;
		}
	}
}
