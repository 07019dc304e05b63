using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MainForm = Selvivex.CrazyConcentration.CrazyConcentration;

namespace Selvivex.CrazyConcentration.Tests
{
	/// <summary>
	/// Each test gets a registry of its own in a temporary folder, no high score files, and its forms disposed afterwards.
	/// </summary>
	public abstract class ProgramTest : IDisposable
	{
		private string _registryFolder;
		private ArrayList _forms = new ArrayList();

		protected ProgramTest()
		{
			_registryFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			// This is set before StartProgram builds any form, so every registry read and write of
			// the test lands in this folder.
			Environment.SetEnvironmentVariable("COREDLL_REGISTRY", _registryFolder);
			// The pattern covers both the .dat and .bak files, so every list starts empty. This is
			// the same folder that HighScoreControl resolves its files against.
			foreach (string file in Directory.GetFiles(ProgramFolder, "*HighScores.*"))
			{
				File.Delete(file);
			}
		}

		protected static string ProgramFolder
		{
			get
			{
				return Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
			}
		}

		/// <summary>
		/// Builds the main window as Main does, and shows it.
		/// </summary>
		protected MainForm StartProgram()
		{
			MainForm form = new MainForm();
			_forms.Add(form);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// The game page as the main window joins it, shown with a new game of the given difficulty.
		/// </summary>
		protected GamePage StartGame(MainForm form, int difficulty)
		{
			GamePage gamePage = Field<GamePage>(form, "_gamePage");
			if (!_forms.Contains(gamePage))
			{
				// Inserted first so the game page is disposed ahead of the main windows.
				_forms.Insert(0, gamePage);
			}
			gamePage.StartGame(difficulty);
			gamePage.Show();
			Application.DoEvents();
			return gamePage;
		}

		protected static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		protected static void Click(MainForm form, string menuItemName)
		{
			Field<MenuItem>(form, menuItemName).PerformClick();
		}

		/// <summary>
		/// Handles the window's messages for about the given time.
		/// </summary>
		protected static void Wait(int milliseconds)
		{
			// 300 ms gives 15 passes of 20 ms; anything under 20 ms pumps nothing.
			for (int i = 0; i < milliseconds / 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		protected static int GetInt(string valueName)
		{
			return Registry.GetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, valueName);
		}

		public void Dispose()
		{
			foreach (Form form in _forms)
			{
				form.Dispose();
			}
			if (Directory.Exists(_registryFolder))
			{
				Directory.Delete(_registryFolder, true);
			}
		}
	}
}
