/*
 * Tests the main window's options and the registration checks against a registry that ProgramTest
 * points at a fresh temporary folder for each test, so every saved value starts out unset. Menu
 * clicks go through PerformClick on private MenuItem fields. Each test then checks the menu's
 * check mark, which score list is visible and the integer stored in the registry, and starting a
 * second window shows the value is read back. The trial and key tests call Utility directly and
 * write the registry values they need.
 */
using System;
using System.Windows.Forms;
using Xunit;
using MainForm = Selvivex.CrazyConcentration.CrazyConcentration;

namespace Selvivex.CrazyConcentration.Tests
{
	public class OptionsTests : ProgramTest
	{
		[Fact]
		public void StartShowsTheScoresOfTheSavedDifficulty()
		{
			// Stored before the window is built, so the window reads it at start and shows only
			// the easy list.
			Registry.SetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.DifficultyRegistryValueName, -1);

			MainForm form = StartProgram();

			Assert.True(Field<HighScoreControl>(form, "_easyHighScore").Visible);
			Assert.False(Field<HighScoreControl>(form, "_mediumHighScore").Visible);
			Assert.False(Field<HighScoreControl>(form, "_difficultHighScore").Visible);
			Assert.NotNull(form.Icon);
		}

		[Fact]
		public void DifficultyIsCheckedShownAndSavedAndHardNeedsRegistration()
		{
			MainForm form = StartProgram();

			Click(form, "_easyMenuItem");

			Assert.True(Field<MenuItem>(form, "_easyMenuItem").Checked);
			Assert.False(Field<MenuItem>(form, "_mediumMenuItem").Checked);
			Assert.True(Field<HighScoreControl>(form, "_easyHighScore").Visible);
			Assert.False(Field<HighScoreControl>(form, "_mediumHighScore").Visible);
			// Easy is stored as -1, the same value the game page uses for the easy board.
			Assert.Equal(-1, GetInt(Constants.RegInfo.DifficultyRegistryValueName));
			// Hard stays disabled because this fresh registry holds no valid registration key.
			Assert.False(Field<MenuItem>(form, "_hardMenuItem").Enabled);
		}

		[Fact]
		public void HideHighScoresIsToggledSavedAndReadBack()
		{
			MainForm form = StartProgram();

			Click(form, "_hideScoresMenuItem");

			Assert.True(Field<MenuItem>(form, "_hideScoresMenuItem").Checked);
			Assert.False(Field<HighScoreControl>(form, "_mediumHighScore").Visible);
			// Turning the option on stores 1.
			Assert.Equal(1, GetInt(Constants.RegInfo.HideScoresRegistryValueName));

			MainForm restarted = StartProgram();
			Assert.True(Field<MenuItem>(restarted, "_hideScoresMenuItem").Checked);
			Assert.False(Field<HighScoreControl>(restarted, "_mediumHighScore").Visible);
		}

		[Fact]
		public void DisableSoundsIsToggledSavedAndReadBack()
		{
			MainForm form = StartProgram();
			Assert.False(MainForm.DisableSound);

			Click(form, "_disableSoundsMenuItem");

			Assert.True(Field<MenuItem>(form, "_disableSoundsMenuItem").Checked);
			Assert.True(MainForm.DisableSound);
			Assert.Equal(1, GetInt(Constants.RegInfo.DisableSoundRegistryValueName));

			// A new window reads the stored 1 when it starts.
			StartProgram();
			Assert.True(MainForm.DisableSound);
		}

		[Fact]
		public void TrialStartsSevenDaysAheadWithTheSecondsMark()
		{
			Utility.StartTrial();

			DateTime expiry = DateTime.FromFileTimeUtc(Registry.GetLong(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.ExpirationDateRegistryValueName));
			DateTime inAWeek = DateTime.UtcNow.AddDays(Constants.Registration.TrialLength);
			// The stored expiry always has its seconds set to 1, the mark the trial check looks
			// for.
			Assert.Equal(1, expiry.Second);
			// The expiry falls within a minute before one trial length from now.
			Assert.InRange(expiry, inAWeek.AddMinutes(-1), inAWeek.AddSeconds(1));
		}

		[Fact]
		public void TrialIsOverWhenPastTamperedOrNotOurs()
		{
			DateTime now = DateTime.Now;
			// Past and tooFar keep the seconds mark of 1 (subtracting now.Second, then adding 1).
			// Past is a day ago and tooFar is 8 days ahead, beyond a seven-day trial. Unmarked
			// lands on 2 seconds instead.
			DateTime past = now.AddDays(-1).AddSeconds(1 - now.Second);
			DateTime tooFar = now.AddDays(8).AddSeconds(1 - now.Second);
			DateTime unmarked = now.AddDays(3).AddSeconds(2 - now.Second);

			foreach (DateTime expiry in new DateTime[] { past, tooFar, unmarked })
			{
				Registry.SetLong(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.ExpirationDateRegistryValueName, expiry.ToFileTime());
				Assert.False(Utility.IsWithinTrialPeriod());
			}
		}

		[Fact]
		public void MalformedOrWrongRegistrationCodesAreRefused()
		{
			// Refused codes are one with no dash, one with more than one dash, and one in the
			// right shape that still fails verification.
			Assert.False(Utility.VerifyKey("1234ABCD"));
			Assert.False(Utility.VerifyKey("12-34-ABCD"));
			Assert.False(Utility.VerifyKey("1234-00000000"));

			// With the same refused code stored, the program starts unregistered: Hard stays
			// disabled and Register stays enabled.
			Registry.SetString(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.RegistrationKeyRegistryValueName, "1234-00000000");
			MainForm form = StartProgram();
			Assert.False(MainForm.IsRegistered);
			Assert.False(Field<MenuItem>(form, "_hardMenuItem").Enabled);
			Assert.True(Field<MenuItem>(form, "_registerMenuItem").Enabled);
		}
	}
}
