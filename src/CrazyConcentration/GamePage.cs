/*
 * Runs one round of a tile-matching game in a form that is hidden instead of closed, so one
 * instance is reused for every game. StartGame resets the score, timer and board for a difficulty
 * of -1, 0 or 1 and picks the high score table for that difficulty. TileClicked receives each
 * clicked tile: it starts or resumes the countdown, uncovers tiles in pairs, scores hits and
 * misses, and ends the game through TilesAllUncovered when no covered tiles remain. The next close
 * request then runs CheckHighScore, which adds the time bonus and offers the final score to the
 * chosen table; both that path and abandoning a game return to the startup page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Text;

namespace Selvivex.CrazyConcentration
{
	public class GamePage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label timerLabel;
		private CountDownControl _countDownControl;
		private CoveredPicture _coveredPicture;
		private CrazyConcentration _startupPage;
		private System.Windows.Forms.Label _scoreLabel;
		private System.Windows.Forms.Label _score;
		private HighScoreControl _easyHighScoreControl;
		private HighScoreControl _mediumHighScoreControl;
		private HighScoreControl _difficultHighScoreControl;
		private bool _countDownStarted = false;
		/// <summary>
		/// Null until StartGame has called SetHighScoreControl, so StartGame must run before
		/// CheckHighScore can use it.
		/// </summary>
		private HighScoreControl _highScoreControl;
		private bool _gameDone;
		private int _totalScore = 0;
		private ImageCollection _imageCollection;
		private SoundCollection _soundCollection;
		/// <summary>
		/// The first uncovered tile of the current pair, or null when no tile is waiting for a
		/// partner.
		/// </summary>
		private Tile _tile1;
		private Tile _tile2;
		/// <summary>
		/// Set from outside through NumCoveredTiles and lowered by 2 for each match; reaching 0
		/// ends the game.
		/// </summary>
		private int _numCoveredTiles;
		/// <summary>
		/// Set when the board is cleared, so the next close request shows the final score instead
		/// of asking to abandon the game.
		/// </summary>
		private bool _needToShowHighScore;

		public GamePage(CrazyConcentration startupPage, HighScoreControl easyHighScoreControl, HighScoreControl mediumHighScoreControl, HighScoreControl difficultHighScoreControl, ImageCollection imageCollection, SoundCollection soundCollection)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_imageCollection = imageCollection;
			_soundCollection = soundCollection;

			_startupPage = startupPage;
			_easyHighScoreControl = easyHighScoreControl;
			_mediumHighScoreControl = mediumHighScoreControl;
			_difficultHighScoreControl = difficultHighScoreControl;

			_countDownControl = new CountDownControl(Constants.GameInfo.InitialTimerValue, _startupPage);
			_countDownControl.Location = new Point(45, 8);
			_countDownControl.Size = new  Size(46, 16);
			_countDownControl.Show();
			_countDownControl.Visible = true;

			_coveredPicture = new CoveredPicture(this, _imageCollection, ImageCollection.Image.TileBack);
			_coveredPicture.Location = new System.Drawing.Point(8, 35);
			_coveredPicture.Size = new System.Drawing.Size(Constants.GameInfo.PictureWidth, Constants.GameInfo.PictureHeight);

			// DarkKhaki is the resting background that FlashScreen restores after flashing.
			this.MinimizeBox = false;
			this.BackColor = Color.DarkKhaki;
			this.Controls.Add(_countDownControl);
			this.Controls.Add(_coveredPicture);
		}

		public void StartGame(int difficulty)
		{
			_gameDone = false;
			_needToShowHighScore = false;
			_totalScore = 0;
			_countDownStarted = false;
			_tile1 = null;
			_score.Text = "0";

			timerLabel.Show();
			_countDownControl.Show();

			// Restores the default placement before Reset, then the picture is re-centred below
			// using its size for the new difficulty.
			_coveredPicture.Location = new System.Drawing.Point(8, 35);
			_coveredPicture.Size = new System.Drawing.Size(Constants.GameInfo.PictureWidth, Constants.GameInfo.PictureHeight);

			_countDownControl.Reset(difficulty);
			_coveredPicture.Reset(difficulty);
		
			SetHighScoreControl(difficulty);

			// center aligns the picture
			_coveredPicture.Location = new System.Drawing.Point((this.Width-_coveredPicture.GetWidth())/2, 35);
			_coveredPicture.Size = new System.Drawing.Size(_coveredPicture.GetWidth(), _coveredPicture.GetHeight());
		}

		internal void SetHighScoreControl(int difficulty)
		{
			switch (difficulty)
			{
				case -1:
					_highScoreControl = _easyHighScoreControl;
					break;
				case 0:
					_highScoreControl = _mediumHighScoreControl;
					break;
				case 1:
					_highScoreControl = _difficultHighScoreControl;
					break;
				// Any value other than -1, 0 or 1 falls back to the medium table.
				default:
					// shouldn't happen
					_highScoreControl = _mediumHighScoreControl;
					break;
			}
		}

		public bool GameDone
		{
			get
			{
				return _gameDone;
			}
		}

		protected int GetTimeBonus(int timeLeft)
		{
			// Integer division truncates at each step: a timeLeft of 142500 gives
			// 142500*100/285000 = 50, so the bonus is MaxTimeBonus*50/100, half the maximum;
			// Math.Min caps any timeLeft above 285000 at MaxTimeBonus.
			return Math.Min(Constants.GameInfo.MaxTimeBonus, Constants.GameInfo.MaxTimeBonus * (timeLeft * 100 / 285000) / 100);
		}

		public void UpdateTimer()
		{
			_countDownControl.UpdateDisplay();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Also disposes the three high score controls passed into the constructor, so they
			// can't be used after this form is disposed.
			timerLabel.Dispose();
			_countDownControl.Dispose();
			_coveredPicture.Dispose();
			_scoreLabel.Dispose();
			_score.Dispose();
			_easyHighScoreControl.Dispose();
			_mediumHighScoreControl.Dispose();
			_difficultHighScoreControl.Dispose(); 
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.timerLabel = new System.Windows.Forms.Label();
			this._scoreLabel = new System.Windows.Forms.Label();
			this._score = new System.Windows.Forms.Label();
			// 
			// timerLabel
			// 
			this.timerLabel.Location = new System.Drawing.Point(10, 8);
			this.timerLabel.Size = new System.Drawing.Size(36, 16);
			this.timerLabel.Text = "Time:";
			// 
			// _scoreLabel
			// 
			this._scoreLabel.Location = new System.Drawing.Point(136, 8);
			this._scoreLabel.Size = new System.Drawing.Size(45, 16);
			this._scoreLabel.Text = "Score:";
			// 
			// score
			// 
			this._score.Font = new System.Drawing.Font("Times New Roman", 14F, System.Drawing.FontStyle.Regular);
			this._score.Location = new System.Drawing.Point(176, 5);
			this._score.Size = new System.Drawing.Size(64, 26);
			this._score.Text = "0";
			// 
			// GamePage
			// 
			this.Controls.Add(this._score);
			this.Controls.Add(this._scoreLabel);
			this.Controls.Add(this.timerLabel);

		}
		#endregion

		public void IncrementTotalScore(int increment)
		{
			_totalScore += increment;
			_score.Text = _totalScore.ToString(CultureInfo.InvariantCulture);
		}

		protected override void OnLoad(EventArgs e)
		{
			// OnLoad runs only before the form is first shown; later games just show the hidden
			// form again.
			_startupPage.Hide();	
			base.OnLoad (e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The close is always cancelled; the form is only hidden, so it stays available for
			// the next StartGame.
			e.Cancel = true;
			if (_needToShowHighScore)
			{
				CheckHighScore();
			}
			else
			{
				if (this.GameDone || (DialogResult.Yes == MessageBox.Show("Are you sure you want to abandon the current game?", "Abandon game?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)))
				{
					// return to the startup page
					_countDownControl.EndThread();
					_startupPage.BringToFront();
					this.Hide();
					_startupPage.Show();
				}
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			// Losing focus ends the countdown thread; TileClicked resumes it on the next click
			// because the countdown has already started.
			_countDownControl.EndThread();
			base.OnDeactivate (e);
		}

		internal Bitmap GetImage(ImageCollection.Image image)
		{
			return _imageCollection.GetImage(image);
		}

		public int NumCoveredTiles
		{
			set
			{
				_numCoveredTiles = value;
			}
		}

		public void TileClicked(Tile tile)
		{
			// The first click of a game starts the countdown, and every later click resumes it,
			// undoing any pause from OnDeactivate.
			if (!_countDownStarted)
			{
				_countDownStarted = true;
				_countDownControl.StartCountDown();
			}
			else
			{
				_countDownControl.ResumeThread();
			}

			if (_tile1 == null)
			{
				_tile1 = tile;
				Utility.PlaySound(_soundCollection.GetSound(SoundCollection.Sound.Open));
				tile.Uncover();
			}
			else if (_tile2 == null)
			{
				_tile2 = tile;
				Utility.PlaySound(_soundCollection.GetSound(SoundCollection.Sound.Open));
				tile.Uncover();
				// The sleeps and DoEvents calls let the second tile paint face up for about 450 ms
				// before the pair is judged and possibly covered again.
				Thread.Sleep(150);
				Application.DoEvents();
				Thread.Sleep(150);
				Application.DoEvents();
				Thread.Sleep(150);

				if (_tile1.Value == _tile2.Value)
				{
					Utility.PlaySound(_soundCollection.GetSound(SoundCollection.Sound.Disappear));
					_tile1.Hide();
					_tile2.Hide();
					_numCoveredTiles -= 2;
					_totalScore += Constants.GameInfo.HitAmount;
					_score.Text = _totalScore.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					Utility.PlaySound(_soundCollection.GetSound(SoundCollection.Sound.Close));
					_tile1.Cover();
					_tile2.Cover();
					_totalScore -= Constants.GameInfo.MissAmount;
					_score.Text = _totalScore.ToString(CultureInfo.InvariantCulture);
				}

				// Both slots are cleared after every judged pair, so the next click starts a new
				// pair.
				_tile1 = null;
				_tile2 = null;
			}

			// Checked after every click, so only the click that completes the final match ends the
			// game.
			if (_numCoveredTiles == 0)
			{
				// redraw immediately on last tile click
				Application.DoEvents();
				TilesAllUncovered();
			}
		}

		public void TilesAllUncovered()
		{
			_gameDone = true;
			_countDownControl.EndThread();
			// Leaves the score dialog to the next close request instead of showing it here.
			_needToShowHighScore = true;
			Utility.PlaySound(_soundCollection.GetSound(SoundCollection.Sound.Finish));
			FlashScreen();
		}

		internal void FlashScreen()
		{
			// flash the screen to indicate the end of the game and then restore the background
			for (int i = 0; i < 5; i++)
			{
				// Five black and white cycles of 30 ms each, about 300 ms in all, before the
				// normal background returns.
				this.BackColor = Color.Black;
				this.Refresh();
				Thread.Sleep(30);
				this.BackColor = Color.White;
				this.Refresh();
				Thread.Sleep(30);
			}
			this.BackColor = Color.DarkKhaki;
			this.Refresh();
		}

		public void CheckHighScore()
		{
			// Cleared first so that the close request after this method asks about abandoning
			// instead of showing the score again.
			_needToShowHighScore = false;
			StringBuilder sb = new StringBuilder();
			string title;
			int timeBonus = GetTimeBonus(_countDownControl.TimeLeft);
			int finalScore = _totalScore + timeBonus;

			sb.Append("Score: " + _score.Text + "\r\n");
			sb.Append("Time Bonus: " + timeBonus.ToString(CultureInfo.InvariantCulture) + "\r\n");
			sb.Append("Final Score: " + finalScore.ToString(CultureInfo.InvariantCulture));

			// LowHighScore stays 0 until the table holds five entries, so while it has fewer, any
			// positive final score is offered for entry.
			if (finalScore > _highScoreControl.LowHighScore)
			{
				string message;

				if (finalScore > _highScoreControl.HighScore)
				{
					message = "You have the new high score!!" + "\r\n\r\n" + sb.ToString();
					title = "New High Score!";
				}
				else
				{
					message = "You have a new top 5 high score!" + "\r\n\r\n" + sb.ToString();
					title = "New Top 5 High Score!";
				}

				NameDialog dlg = new NameDialog();
				dlg.Message = message;
				dlg.Text = title;
				dlg.ShowDialog();

				// Adds the entry after the modal dialog closes, using whatever name the dialog
				// holds then.
				_highScoreControl.AddNewHighScore(dlg.Name, finalScore);
				dlg.Dispose();
			}
			else
			{
				MessageBox.Show(sb.ToString(), "Final Score");
			}
			
			// return to the startup page
			_startupPage.BringToFront();
			this.Hide();
			_startupPage.Show();
		}
	}
}
