/*
 * Tests the game page by driving it as a player would, with no real mouse input: private fields
 * and the protected OnClick are reached through reflection. Helper methods copy the tiles off the
 * covered picture and find a tile with the same or a different picture. Tapped pairs are removed
 * from a working list, so the next pair always starts at index 0. Each test starts a fresh program
 * through ProgramTest, so every test begins with an empty registry and no high score files. Scores
 * are checked as the text of the score label.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using MainForm = Selvivex.CrazyConcentration.CrazyConcentration;

namespace Selvivex.CrazyConcentration.Tests
{
	public class GameTests : ProgramTest
	{
		/// <summary>
		/// Copies the covered picture's child controls into a list the tests can shrink as pairs
		/// are cleared; the controls themselves stay on the board.
		/// </summary>
		private static ArrayList Tiles(GamePage gamePage)
		{
			ArrayList tiles = new ArrayList();
			foreach (Control control in Field<CoveredPicture>(gamePage, "_coveredPicture").Controls)
			{
				tiles.Add(control);
			}
			return tiles;
		}

		/// <summary>
		/// Returns the first other tile whose Value equals tile's when samePicture is true, or
		/// differs from it when false, and null when there is none, e.g. a different picture once
		/// only one pair is left.
		/// </summary>
		private static Tile Twin(ArrayList tiles, Tile tile, bool samePicture)
		{
			foreach (Tile other in tiles)
			{
				if (other != tile && (other.Value == tile.Value) == samePicture)
				{
					return other;
				}
			}
			return null;
		}

		private static void Tap(Tile tile)
		{
			// OnClick is protected on Control, so it is invoked by reflection to raise Click just
			// as a tap would.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tile, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Taps the first tile left and its twin, and takes both from the list.
		/// </summary>
		private static void TapMatchingPair(ArrayList tiles)
		{
			Tile first = (Tile)tiles[0];
			Tile match = Twin(tiles, first, true);
			// Removed by reference before tapping, so the list keeps matching the tiles still on
			// the board.
			tiles.Remove(first);
			tiles.Remove(match);
			Tap(first);
			Tap(match);
		}

		private static string Score(GamePage gamePage)
		{
			return Field<Label>(gamePage, "_score").Text;
		}

		[Fact]
		public void StartGameShowsACoveredBoardAndAFullClock()
		{
			GamePage gamePage = StartGame(StartProgram(), 0);

			// The clock starts at 300000, the same figure that earns the full 500 in the time
			// bonus test below.
			Assert.Equal("300000", Field<CountDownControl>(gamePage, "_countDownControl").Text);
			Assert.Equal("0", Score(gamePage));
			foreach (Tile tile in Tiles(gamePage))
			{
				// Assert.Same checks that every tile holds the shared TileBack image instance, not
				// just an equal picture.
				Assert.Same(gamePage.GetImage(ImageCollection.Image.TileBack), tile.Image);
			}
		}

		[Fact]
		public void MatchingPairDisappearsAndMismatchIsCoveredAgain()
		{
			// Difficulty -1 gives the 12-tile board, as the size test below shows.
			GamePage gamePage = StartGame(StartProgram(), -1);
			ArrayList tiles = Tiles(gamePage);
			Tile first = (Tile)tiles[0];
			Tile match = Twin(tiles, first, true);

			Tap(first);
			// After one tap the tile shows the image for its own Value.
			Assert.Same(gamePage.GetImage(first.Value), first.Image);
			Tap(match);

			// The second tap on the twin hides both tiles and adds 100 to the score.
			Assert.False(first.Visible);
			Assert.False(match.Visible);
			Assert.Equal("100", Score(gamePage));

			tiles.Remove(first);
			tiles.Remove(match);
			first = (Tile)tiles[0];
			// With samePicture false the tile comes from a different pair, so these two taps are a
			// mismatch.
			Tile other = Twin(tiles, first, false);
			Tap(first);
			Tap(other);

			// A mismatch leaves both tiles visible and covers them again, and the score goes from
			// 100 to 90, so a miss costs 10.
			Assert.True(first.Visible);
			Assert.Same(gamePage.GetImage(ImageCollection.Image.TileBack), first.Image);
			Assert.Same(gamePage.GetImage(ImageCollection.Image.TileBack), other.Image);
			Assert.Equal("90", Score(gamePage));
		}

		[Fact]
		public void ClearingTheBoardEndsTheGame()
		{
			GamePage gamePage = StartGame(StartProgram(), -1);
			ArrayList tiles = Tiles(gamePage);

			while (tiles.Count > 0)
			{
				// Checked before each pair: the game must not end early, and only the last pair
				// turns GameDone true.
				Assert.False(gamePage.GameDone);
				TapMatchingPair(tiles);
			}

			Assert.True(gamePage.GameDone);
			// 12 tiles make 6 pairs at 100 each, giving 600.
			Assert.Equal("600", Score(gamePage));
		}

		[Fact]
		public void NewGameAfterAnAbandonedOneStartsWithNoTileOpen()
		{
			MainForm form = StartProgram();
			// Opens one tile and then abandons that game by starting another on the same page.
			Tap((Tile)Tiles(StartGame(form, -1))[0]);

			GamePage gamePage = StartGame(form, -1);
			Tile tile = (Tile)Tiles(gamePage)[0];
			// In the new game the first tap opens the tile instead of completing a pair left over
			// from the abandoned game, and the score starts at 0.
			Tap(tile);

			Assert.Same(gamePage.GetImage(tile.Value), tile.Image);
			Assert.Equal("0", Score(gamePage));

			// the new game's clock runs
			CountDownControl countDown = Field<CountDownControl>(gamePage, "_countDownControl");
			// Wait pumps messages, so TimeLeft only drops between two reads 300 ms apart if the
			// new game's clock is running.
			Wait(300);
			int timeLeft = countDown.TimeLeft;
			Wait(300);
			Assert.True(countDown.TimeLeft < timeLeft);
		}

		[Fact]
		public void ExitAfterAFinishedGameDisposesEveryWindow()
		{
			MainForm form = StartProgram();
			GamePage gamePage = StartGame(form, -1);
			ArrayList tiles = Tiles(gamePage);
			while (tiles.Count > 0)
			{
				TapMatchingPair(tiles);
			}
			// left as a player leaves it: the score's message answered, the page hidden
			Wait(300);
			typeof(GamePage).GetField("_needToShowHighScore", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gamePage, false);
			gamePage.Hide();

			// Exit must dispose both the main window and the game page.
			Click(form, "_exitMenuItem");

			Assert.True(form.IsDisposed);
			Assert.True(gamePage.IsDisposed);

			// with the clock still running, the window waits for its thread to end
			form = StartProgram();
			gamePage = StartGame(form, -1);
			// One tap leaves the new game in progress with its clock running.
			Tap((Tile)Tiles(gamePage)[0]);
			Click(form, "_exitMenuItem");
			// The thread is read from the countdown's private field; IsAlive is false as soon as
			// Exit returns.
			Assert.False(Field<Thread>(Field<CountDownControl>(gamePage, "_countDownControl"), "_countDownThread").IsAlive);
		}

		[Fact]
		public void BoardSizeFollowsDifficultyWithEveryPictureTwice()
		{
			MainForm form = StartProgram();
			int[] difficulties = { -1, 0, 1 };
			// Difficulties -1, 0 and 1 give 12, 30 and 56 tiles.
			int[] sizes = { 12, 30, 56 };

			for (int i = 0; i < difficulties.Length; i++)
			{
				ArrayList tiles = Tiles(StartGame(form, difficulties[i]));
				Hashtable counts = new Hashtable();
				foreach (Tile tile in tiles)
				{
					// Counts tiles per Value; a Value seen for the first time starts at 0.
					counts[tile.Value] = (counts.Contains(tile.Value) ? (int)counts[tile.Value] : 0) + 1;
				}
				Assert.Equal(sizes[i], tiles.Count);
				// Half as many distinct pictures as tiles, each counted exactly twice, means every
				// picture forms one pair, e.g. 30 tiles give 15 pictures.
				Assert.Equal(sizes[i] / 2, counts.Count);
				foreach (int count in counts.Values)
				{
					Assert.Equal(2, count);
				}
			}
		}

		[Fact]
		public void TimeBonusIsFullAboveTheMarkAndProportionalBelow()
		{
			GamePage gamePage = StartGame(StartProgram(), 0);
			// GetTimeBonus is private, so it is fetched by reflection; Invoke returns the int
			// boxed, and Equal compares it with the expected int.
			MethodInfo getTimeBonus = typeof(GamePage).GetMethod("GetTimeBonus", BindingFlags.NonPublic | BindingFlags.Instance);

			Assert.Equal(500, getTimeBonus.Invoke(gamePage, new object[] { 300000 }));
			// At 285000 and above the bonus is the full 500; below that it scales with the time
			// left, so 142500, half of 285000, gives 250 and 0 gives 0.
			Assert.Equal(500, getTimeBonus.Invoke(gamePage, new object[] { 285000 }));
			Assert.Equal(250, getTimeBonus.Invoke(gamePage, new object[] { 142500 }));
			Assert.Equal(0, getTimeBonus.Invoke(gamePage, new object[] { 0 }));
		}
	}
}
