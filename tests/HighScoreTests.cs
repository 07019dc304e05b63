/*
 * Tests the high score lists: they are saved as XML beside the program assembly, kept to the top
 * five with the highest first, rebuilt from a backup file when the main file can't be read, and
 * emptied by the main window's reset menu item. SavedScores reads a file back directly, using the
 * program's own XML constants, so what is on disk is checked apart from the control.
 */
using System.IO;
using System.Xml;
using Xunit;
using MainForm = Selvivex.CrazyConcentration.CrazyConcentration;

namespace Selvivex.CrazyConcentration.Tests
{
	public class HighScoreTests : ProgramTest
	{
		private static HighScoreControl EasyScores()
		{
			// Each call builds a new control over the same files, so a later instance reads back
			// what an earlier one saved.
			return new HighScoreControl("Easy Scores", "EasyHighScores.dat", "EasyHighScores.bak");
		}

		private static string[] SavedScores(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(Path.Combine(ProgramFolder, fileName));
			XmlNodeList nodes = document.GetElementsByTagName(Constants.Xml.HighScoreNode, Constants.Xml.Namespace);
			string[] scores = new string[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
			{
				// Collects the score attribute strings in document order, which the top-five test
				// shows is highest first.
				scores[i] = nodes[i].Attributes[Constants.Xml.ScoreAttr].Value;
			}
			return scores;
		}

		[Fact]
		public void ScoreIsKeptNextToTheProgramAndReadBack()
		{
			EasyScores().AddNewHighScore("Alice", 700);

			Assert.True(File.Exists(Path.Combine(ProgramFolder, "EasyHighScores.dat")));
			Assert.Equal(700, EasyScores().HighScore);
		}

		[Fact]
		public void OnlyTheTopFiveAreKeptInOrder()
		{
			HighScoreControl scores = EasyScores();
			foreach (int score in new int[] { 300, 100, 500, 200, 400 })
			{
				// LowHighScore stays 0 while fewer than five scores are held, so any score gets
				// in.
				Assert.Equal(0, scores.LowHighScore);
				scores.AddNewHighScore("Bob", score);
			}
			Assert.Equal(100, scores.LowHighScore);
			Assert.Equal(500, scores.HighScore);

			// 250 enters and pushes out 100, so the lowest kept score becomes 200.
			scores.AddNewHighScore("Carol", 250);
			Assert.Equal(200, scores.LowHighScore);
			// Adding a score equal to the lowest still leaves a single 200 in the file, so the
			// list stays at five entries.
			scores.AddNewHighScore("Dave", 200);

			Assert.Equal(new string[] { "500", "400", "300", "250", "200" }, SavedScores("EasyHighScores.dat"));
			Assert.Equal(200, EasyScores().LowHighScore);
		}

		[Fact]
		public void DamagedFileIsRestoredFromTheBackup()
		{
			HighScoreControl scores = EasyScores();
			scores.AddNewHighScore("Alice", 700);
			scores.AddNewHighScore("Bob", 800);
			// After the second save the backup holds only 700, the list as it was before the
			// latest save.
			Assert.Equal(new string[] { "700" }, SavedScores("EasyHighScores.bak"));
			// The unclosed tag makes the main file fail to parse.
			File.WriteAllText(Path.Combine(ProgramFolder, "EasyHighScores.dat"), "<HighScores");

			// A new control falls back to the backup, so it gives 700 rather than 800, and it
			// writes the restored list back to the main file.
			Assert.Equal(700, EasyScores().HighScore);
			Assert.Equal(new string[] { "700" }, SavedScores("EasyHighScores.dat"));
		}

		[Fact]
		public void ResetEmptiesAndSavesEveryList()
		{
			MainForm form = StartProgram();
			Field<HighScoreControl>(form, "_easyHighScore").AddNewHighScore("Alice", 700);
			Field<HighScoreControl>(form, "_mediumHighScore").AddNewHighScore("Alice", 700);
			Field<HighScoreControl>(form, "_difficultHighScore").AddNewHighScore("Alice", 700);

			// Reset clears all three difficulty lists and saves each one: the files are empty, and
			// a fresh control reads 0.
			Click(form, "_resetScoreMenuItem");

			Assert.Equal(0, Field<HighScoreControl>(form, "_mediumHighScore").HighScore);
			foreach (string fileName in new string[] { "EasyHighScores.dat", "MediumHighScores.dat", "HardHighScores.dat" })
			{
				Assert.Empty(SavedScores(fileName));
			}
			Assert.Equal(0, EasyScores().HighScore);
		}
	}
}
