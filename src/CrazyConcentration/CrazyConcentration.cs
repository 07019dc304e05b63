/*
 * The start screen and main window: a menu, a Start button and three high-score panels, one per
 * difficulty. The constructor reads the difficulty, sound and hide-scores settings from the
 * local-machine registry, checks registration, and builds the image and sound collections. It then
 * creates the GamePage, which receives all three high-score controls. The difficulty is an int
 * code (-1 Easy, 0 Medium, 1 Hard) held in _difficulty. That value is copied into the menu checks,
 * the visible score panel and the registry. Start checks the trial or registration, starts a game
 * on the GamePage and hides this form. The static sound and registration flags are exposed through
 * static properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selvivex.CrazyConcentration
{
	public class CrazyConcentration : System.Windows.Forms.Form
	{
		private MainMenu _mainMenu;
		private MenuItem _optionsMenuItem;
		private MenuItem _registerMenuItem;
		private MenuItem _resetScoreMenuItem;
		private MenuItem _disableSoundsMenuItem;
		private MenuItem _exitMenuItem;
		private	MenuItem _helpMenuItem;
		private	MenuItem _instructionsMenuItem;
		/// <summary>
		/// Static so other classes can read it through DisableSound; kept equal to the menu check.
		/// </summary>
		private static bool _disableSound;
		private	MenuItem _aboutMenuItem;
		private	Button _startButton;
		/// <summary>
		/// Set at startup and after a valid key is entered; read elsewhere through IsRegistered.
		/// </summary>
		private static bool _registered;
		private GamePage _gamePage;
		private ImageCollection _imageCollection;
		private SoundCollection _soundCollection;
		private	MenuItem _separatorMenuItem;
		private MenuItem _difficultyMenuItem;
		private MenuItem _easyMenuItem;
		private MenuItem _mediumMenuItem;
		private MenuItem _hardMenuItem;
		private HighScoreControl _easyHighScore;
		private HighScoreControl _difficultHighScore;
		private HighScoreControl _mediumHighScore;
		private int _difficulty;
		private	MenuItem _hideScoresMenuItem;
		private Bitmap _background;

		public CrazyConcentration()
		{
			bool isRegistered = true;
			InitializeComponent();
			// Read after InitializeComponent because the lines below set checks on menu items it
			// creates.
			_difficulty = Registry.GetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.DifficultyRegistryValueName);
			// A stored value of 0 means unchecked; any other value means checked.
			_disableSoundsMenuItem.Checked = (Registry.GetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.DisableSoundRegistryValueName) == 0 ? false : true);
			_disableSound = _disableSoundsMenuItem.Checked;
			_hideScoresMenuItem.Checked = (Registry.GetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.HideScoresRegistryValueName) == 0 ? false : true);
			_registered = Utility.IsRegistered();
			_registerMenuItem.Enabled = !_registered;
			// isRegistered is always true here, so Hard is enabled exactly when the copy is
			// registered.
			_hardMenuItem.Enabled = (_registered == isRegistered);
			_imageCollection = new ImageCollection();
			_soundCollection = new SoundCollection();
			_background = _imageCollection.GetImage(ImageCollection.Image.Title);
			// All three score panels share one location and size, stacked on top of each other.
			// ShowDifficultyHighScore makes at most one of them visible, and each panel has its
			// own data and backup file.
			_difficultHighScore = new HighScoreControl("Hard Scores", @"HardHighScores.dat", @"HardHighScores.bak");
			_difficultHighScore.Location = new Point(56, 110);
			_difficultHighScore.Size = new Size(122, 85);
			Controls.Add(_difficultHighScore);
			_easyHighScore = new HighScoreControl("Easy Scores", @"EasyHighScores.dat", @"EasyHighScores.bak");
			_easyHighScore.Location = new Point(56, 110);
			_easyHighScore.Size = new Size(122, 85);
			Controls.Add(_easyHighScore);
			_mediumHighScore = new HighScoreControl("Med. Scores", @"MediumHighScores.dat", @"MediumHighScores.bak");
			_mediumHighScore.Location = new Point(56, 110);
			_mediumHighScore.Size = new Size(122, 85);
			Controls.Add(_mediumHighScore);
			// Must come after the panels exist, since it sets their visibility; it also writes
			// _difficulty back to the registry.
			SetDifficulty(_difficulty);

			_gamePage = new GamePage(this, _easyHighScore, _mediumHighScore, _difficultHighScore, _imageCollection, _soundCollection);
			_gamePage.Location = new Point(0, 0);
			_gamePage.Size = new Size(240, 320);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CrazyConcentration));
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._optionsMenuItem = new System.Windows.Forms.MenuItem();
			this._registerMenuItem = new System.Windows.Forms.MenuItem();
			this._separatorMenuItem = new System.Windows.Forms.MenuItem();
			this._resetScoreMenuItem = new System.Windows.Forms.MenuItem();
			this._hideScoresMenuItem = new System.Windows.Forms.MenuItem();
			this._disableSoundsMenuItem = new System.Windows.Forms.MenuItem();
			this._exitMenuItem = new System.Windows.Forms.MenuItem();
			this._difficultyMenuItem = new System.Windows.Forms.MenuItem();
			this._easyMenuItem = new System.Windows.Forms.MenuItem();
			this._mediumMenuItem = new System.Windows.Forms.MenuItem();
			this._hardMenuItem = new System.Windows.Forms.MenuItem();
			this._helpMenuItem = new System.Windows.Forms.MenuItem();
			this._instructionsMenuItem = new System.Windows.Forms.MenuItem();
			this._aboutMenuItem = new System.Windows.Forms.MenuItem();
			this._startButton = new System.Windows.Forms.Button();
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.Add(this._optionsMenuItem);
			this._mainMenu.MenuItems.Add(this._difficultyMenuItem);
			this._mainMenu.MenuItems.Add(this._helpMenuItem);
			// 
			// _optionsMenuItem
			// 
			this._optionsMenuItem.MenuItems.Add(this._registerMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._separatorMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._resetScoreMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._hideScoresMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._disableSoundsMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._exitMenuItem);
			this._optionsMenuItem.Text = "Options";
			// 
			// _registerMenuItem
			// 
			this._registerMenuItem.Text = "&Register";
			this._registerMenuItem.Click += new System.EventHandler(this._registerMenuItem_Click);
			// 
			// _separatorMenuItem
			// 
			this._separatorMenuItem.Text = "-";
			// 
			// _resetScoreMenuItem
			// 
			this._resetScoreMenuItem.Text = "R&eset high scores";
			this._resetScoreMenuItem.Click += new System.EventHandler(this._resetScoreMenuItem_Click);
			// 
			// _hideScoresMenuItem
			// 
			this._hideScoresMenuItem.Text = "&Hide high scores";
			this._hideScoresMenuItem.Click += new System.EventHandler(this._hideScoresMenuItem_Click);
			// 
			// _disableSoundsMenuItem
			// 
			this._disableSoundsMenuItem.Text = "&Disable sounds";
			this._disableSoundsMenuItem.Click += new System.EventHandler(this._disableSoundsMenuItem_Click);
			// 
			// _exitMenuItem
			// 
			this._exitMenuItem.Text = "&Exit";
			this._exitMenuItem.Click += new System.EventHandler(this._exitMenuItem_Click);
			// 
			// _difficultyMenuItem
			// 
			this._difficultyMenuItem.MenuItems.Add(this._easyMenuItem);
			this._difficultyMenuItem.MenuItems.Add(this._mediumMenuItem);
			this._difficultyMenuItem.MenuItems.Add(this._hardMenuItem);
			this._difficultyMenuItem.Text = "&Difficulty";
			// 
			// _easyMenuItem
			// 
			this._easyMenuItem.Text = "Easy";
			this._easyMenuItem.Click += new System.EventHandler(this._easyMenuItem_Click);
			// 
			// _mediumMenuItem
			// 
			this._mediumMenuItem.Text = "Medium";
			this._mediumMenuItem.Click += new System.EventHandler(this._mediumMenuItem_Click);
			// 
			// _hardMenuItem
			// 
			this._hardMenuItem.Text = "Hard";
			this._hardMenuItem.Click += new System.EventHandler(this._hardMenuItem_Click);
			// 
			// _helpMenuItem
			// 
			this._helpMenuItem.MenuItems.Add(this._instructionsMenuItem);
			this._helpMenuItem.MenuItems.Add(this._aboutMenuItem);
			this._helpMenuItem.Text = "Help";
			// 
			// _instructionsMenuItem
			// 
			this._instructionsMenuItem.Text = "&Instructions";
			this._instructionsMenuItem.Click += new System.EventHandler(this._instructionsMenuItem_Click);
			// 
			// _aboutMenuItem
			// 
			this._aboutMenuItem.Text = "&About";
			this._aboutMenuItem.Click += new System.EventHandler(this._aboutMenuItem_Click);
			// 
			// _startButton
			// 
			this._startButton.Location = new System.Drawing.Point(80, 208);
			this._startButton.Text = "Start";
			this._startButton.Click += new System.EventHandler(this._startButton_Click);
			this.Controls.Add(this._startButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this._mainMenu;
			this.Text = "Crazy Concentration";
		}
		#endregion

		/// <summary>
		/// Entry point: runs this form's message loop until Application.Exit.
		/// </summary>
		[MTAThread]
		static void Main() 
		{
			Application.Run(new CrazyConcentration());
		}

		private void _hideScoresMenuItem_Click(object sender, System.EventArgs e)
		{
			_hideScoresMenuItem.Checked = !_hideScoresMenuItem.Checked;
			Registry.SetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.HideScoresRegistryValueName, (_hideScoresMenuItem.Checked ? 1 : 0));
			// Applies the new hide setting to the panel for the current difficulty.
			ShowDifficultyHighScore(_difficulty);
		}

		public static bool DisableSound
		{
			get
			{
				return _disableSound;
			}
		}

		private void _exitMenuItem_Click(object sender, System.EventArgs e)
		{
			// The game page is disposed before the message loops are ended.
			_gamePage.Dispose();
			Application.Exit();
		}

		private void _registerMenuItem_Click(object sender, System.EventArgs e)
		{			
			RegisterDialog registerDialog = new RegisterDialog(this);
			registerDialog.ShowDialog();

			// The code is checked after the dialog closes, whatever closed it. A valid code is
			// saved under the Key value and enables Hard.
			if(Utility.VerifyKey(registerDialog.RegistrationCode))
			{
				Registry.SetString(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.RegistrationKeyRegistryValueName, registerDialog.RegistrationCode);
				_registered = true;
				_registerMenuItem.Enabled = false;
				_hardMenuItem.Enabled = true;
				MessageBox.Show("Thank you for registering Crazy Concentration!", "Registered");
			}
			else
			{
				MessageBox.Show("The specified registration code is invalid.", "Invalid Registration Code");
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			registerDialog.Dispose();
		}

		private void _instructionsMenuItem_Click(object sender, System.EventArgs e)
		{
			InstructionsDialog instructions = new InstructionsDialog(this);
			// Shown modeless, so the start screen stays usable.
			instructions.Show();
		}

		private void _aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Crazy Concentration 1.0\r\nCopyright (c) 2004\r\nSelvivex\r\n\r\nwww.selvivex.com", "About");
		}
		private void _startButton_Click(object sender, System.EventArgs e)
		{			
			long expirationDateBinary = Registry.GetLong(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.ExpirationDateRegistryValueName);

			// A stored value of 0 is read as no trial started yet, so the trial starts on the
			// first Start press.
			if(expirationDateBinary == 0)
			{
				Utility.StartTrial();
			}

			if(_registered || Utility.IsWithinTrialPeriod())
			{
				// The game is set up for the current difficulty before this form is hidden and the
				// game page shown.
				_gamePage.StartGame(_difficulty);
				Hide();
				_gamePage.Show();
			}
			else
			{
				MessageBox.Show("Your trial period for Crazy Concentration has expired. Please register your copy of Crazy Concentration to continue playing!", "Trial period expired");
			}

		}

		private void _disableSoundsMenuItem_Click(object sender, System.EventArgs e)
		{
			_disableSoundsMenuItem.Checked = !_disableSoundsMenuItem.Checked;			
			// Updating the static flag right away lets DisableSound reflect the change without
			// reading the registry.
			_disableSound = _disableSoundsMenuItem.Checked;
			Registry.SetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.DisableSoundRegistryValueName, (_disableSoundsMenuItem.Checked ? 1 : 0));			
		}

		internal static bool IsRegistered
		{
			get
			{
				return _registered;
			}
		}

		private void _resetScoreMenuItem_Click(object sender, System.EventArgs e)
		{			
			// Clears all three difficulties, not only the one on show.
			_easyHighScore.Reset();
			_mediumHighScore.Reset();
			_difficultHighScore.Reset();
		}

		private void _easyMenuItem_Click(object sender, System.EventArgs e)
		{
			_difficulty = -1;
			SetDifficulty(_difficulty);
		}

		private void _mediumMenuItem_Click(object sender, System.EventArgs e)
		{
			_difficulty = 0;
			SetDifficulty(_difficulty);
		}

		private void _hardMenuItem_Click(object sender, System.EventArgs e)
		{
			_difficulty = 1;
			SetDifficulty(_difficulty);
		}

		/// <summary>
		/// Clears every check and then sets one; an unknown code checks Medium. The registry gets
		/// the _difficulty field rather than the parameter, which matches because every caller
		/// passes _difficulty.
		/// </summary>
		private void SetDifficulty(int difficulty)
		{
			_easyMenuItem.Checked = false;
			_mediumMenuItem.Checked = false;
			_hardMenuItem.Checked = false;
			switch(difficulty)
			{
				case -1:
					_easyMenuItem.Checked = true;
					break;

				case 0:
					_mediumMenuItem.Checked = true;
					break;
				
				case 1:
					_hardMenuItem.Checked = true;
					break;
				
				default:
					_mediumMenuItem.Checked = true;
					break;
			}
			ShowDifficultyHighScore(difficulty);
			Registry.SetInt(Registry.RootKey.LocalMachine, Constants.RegInfo.RegistryPath, Constants.RegInfo.DifficultyRegistryValueName, _difficulty);
		}

		/// <summary>
		/// Shows only the panel for this code, and only if scores are not hidden; a code outside
		/// -1..1 leaves visibility unchanged.
		/// </summary>
		private void ShowDifficultyHighScore(int difficulty)
		{
			switch(difficulty)
			{
				case -1: // Easy
					_easyHighScore.Visible = !_hideScoresMenuItem.Checked;
					_mediumHighScore.Visible = false;
					_difficultHighScore.Visible = false;
					break;

				case 0: // Medium
					_easyHighScore.Visible = false;
					_mediumHighScore.Visible = !_hideScoresMenuItem.Checked;
					_difficultHighScore.Visible = false;
					break;

				case 1: // Hard
					_easyHighScore.Visible = false;
					_mediumHighScore.Visible = false;
					_difficultHighScore.Visible = !_hideScoresMenuItem.Checked;
					break;
			}
		}
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Paints the title image at the top-left corner in place of the default background.
			e.Graphics.DrawImage(_background, 0, 0);
		}
	}
}
