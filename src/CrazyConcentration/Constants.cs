/*
 * Holds the fixed values the game shares: the trial length, the registry key path and value names
 * for saved settings, the XML names for high-score data, and the grid sizes, picture and tile
 * sizes, timing and scoring amounts. The nested classes only group these constants, and the
 * private constructor keeps the outer class from being created elsewhere.
 */
namespace Selvivex.CrazyConcentration
{
	internal class Constants
	{
		internal class Registration
		{
			/// <summary>
			/// Kept as a double, in days.
			/// </summary>
			internal const double TrialLength = 7; // 7 Days
		}


		internal class RegInfo
		{
			/// <summary>
			/// Other classes read and write these names under the local-machine root with the
			/// Registry helper.
			/// </summary>
			internal const string RegistryPath = @"SOFTWARE\Selvivex\CrazyConcentration";
			internal const string DisableSoundRegistryValueName = @"DisableSound";
			internal const string HideScoresRegistryValueName = @"HideScores";
			internal const string RegistrationKeyRegistryValueName = @"Key";
			internal const string ExpirationDateRegistryValueName = @"TrialInfo";
			internal const string DifficultyRegistryValueName = @"Difficulty";
		}

		internal class Xml
		{
			internal const string Namespace = "http://www.selvivex.com/CrazyConcentration";
			internal const string HighScoreNode = "HighScore";
			internal const string HighScoresNode = "HighScores";
			internal const string NameAttr = "Name";
			internal const string ScoreAttr = "Score";
		}

		internal class GameInfo
		{
			/// <summary>
			/// CoveredPicture.SetPuzzleSize picks these by difficulty code -1, 0 or 1, giving
			/// 3x4=12, 5x6=30 and 7x8=56 tiles.
			/// </summary>
			internal const int EasyNumColumns = 3;
			internal const int EasyNumRows = 4;
			internal const int MediumNumColumns = 5;
			internal const int MediumNumRows = 6;
			internal const int HardNumColumns = 7;
			internal const int HardNumRows = 8;
			internal const int PictureHeight = 256;
			internal const int PictureWidth = 224;
			internal const int TileWidth = 32;
			internal const int TileHeight = 32;
			internal const int PauseTime = 450;
			internal const int InitialTimerValue = 300000;
			internal const int MaxTimeBonus = 500;
			internal const int MissAmount = 10;
			internal const int HitAmount = 100;
		}

		/// <summary>
		/// Private, so only this class itself could create an instance.
		/// </summary>
		private Constants()
		{
		}
	} // class Constants
} // namespace Selvivex.CrazyConcentration
