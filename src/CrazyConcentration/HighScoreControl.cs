using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;


namespace Selvivex.CrazyConcentration
{
	/// <summary>
	/// Shows the top five scores of one difficulty and keeps them as XML in a file beside the
	/// executable, with a backup copy.
	/// </summary>
	public class HighScoreControl : System.Windows.Forms.Panel
	{
		public const int MaxHighScores = 5;
		public const int MaxHighScoreNameLength = 10;
		private string _highScoreFileName;
		private string _backupHighScoreFileName;
		private string _highScoreFileNamePath;
		private string _backupHighScoreFileNamePath;
		private XmlDocument _highScoresDoc;
		private ArrayList _highScoreArray;
		private int _highScore;
		private int _lowHighScore;
		private HighScoreArrayEntryComparer _highScoreComparer;
		private Font _titleFont;
		private Font _scoresFont;
		private Brush _brush;
		private string _title;

		/// <summary>
		/// Both files resolve against the assembly's folder, not the working directory.
		/// </summary>
		public HighScoreControl(string title, string fileName, string backupFileName)
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_title = title;
			_highScoreFileName = fileName;
			_backupHighScoreFileName = backupFileName;
			_titleFont = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
			_scoresFont = new Font(FontFamily.GenericSerif, 10f, FontStyle.Regular);
			_brush = new SolidBrush(this.ForeColor);
			string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			_highScore = 0;
			_lowHighScore = 0;

			_highScoreFileNamePath = Path.Combine(appPath, _highScoreFileName);
			_backupHighScoreFileNamePath = Path.Combine(appPath, _backupHighScoreFileName);

			_highScoreComparer = new HighScoreArrayEntryComparer();

			_highScoreArray = new ArrayList(MaxHighScores);
			Load();
		}

		/// <summary>
		/// A missing main file yields an empty list. A main file that fails to load is replaced by
		/// the backup, if one exists.
		/// </summary>
		protected void Load()
		{
			try
			{
				_highScoresDoc = new XmlDocument(new NameTable());

				if (File.Exists(_highScoreFileNamePath))
				{
					_highScoresDoc.Load(_highScoreFileNamePath);
				}
			}
			catch (Exception)
			{
				try
				{
					if (File.Exists(_backupHighScoreFileNamePath))
					{
						// The highScore File could not be loaded, so something went really wrong.  Restore the last
						// version that is saved in the "backup" file
						_highScoresDoc.Load(_backupHighScoreFileNamePath);
						// Writes the restored list over the damaged main file.
						_highScoresDoc.Save(_highScoreFileNamePath);
					}
				}
				catch (Exception)
				{
				}
			}

			// Entries are appended without clearing the list; the constructor is its only caller.
			XmlToArray();
		}

		/// <summary>
		/// Every failure is swallowed, so a failed write leaves the new scores in memory only.
		/// </summary>
		protected void Save()
		{
			try
			{
				_highScoresDoc = new XmlDocument(new NameTable());
				ArrayToXml();

				// First, make sure we have saved the existing File as a good backup until we know the
				// new one saved correctly
				try
				{
					// Copying first keeps the last good file. As a result the backup always holds
					// the list as of the save before this one: after adding 700 and then 800, the
					// backup holds only 700.
					if (File.Exists(_highScoreFileNamePath))
					{
						File.Copy(_highScoreFileNamePath, _backupHighScoreFileNamePath, true);
					}
				}
				catch (Exception)
				{
				}

				try
				{
					_highScoresDoc.Save(_highScoreFileNamePath);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A document with no root element, whether from a missing or unreadable file, leaves the
		/// list empty.
		/// </summary>
		protected void XmlToArray()
		{
			if (_highScoresDoc.DocumentElement != null)
			{
				// Find <highScore> tags
				XmlNodeList nodeList = _highScoresDoc.DocumentElement.GetElementsByTagName(Constants.Xml.HighScoreNode, Constants.Xml.Namespace);

				if (nodeList != null)
				{
					// First, save off this initial set of values to the _highScoreArray
					foreach (XmlNode node in nodeList)
					{
						_highScoreArray.Add(new HighScoreArrayEntry(node.Attributes[Constants.Xml.NameAttr].Value, Int32.Parse(node.Attributes[Constants.Xml.ScoreAttr].Value, CultureInfo.InvariantCulture)));
					}

					// Sort the list
					_highScoreArray.Sort(0, _highScoreArray.Count, _highScoreComparer);

					// Check the if there are more than 5 highScores
					// if so, drop all but the top 5
					if (_highScoreArray.Count > MaxHighScores)
					{
						_highScoreArray.RemoveRange(MaxHighScores, _highScoreArray.Count - MaxHighScores);
					}

					FillHighAndLowScores();
				}
			}
		}

		private void FillHighAndLowScores()
		{
			if (_highScoreArray.Count > 0)
			{
				_highScore = ((HighScoreArrayEntry)_highScoreArray[0]).Score;
			}

			// Only once we have 5 entries does the lowest one set the score a new entry has to beat
			if (_highScoreArray.Count >= MaxHighScores)
			{
				// With fewer than five entries, the value from before is kept; it is 0 from the
				// constructor and from Reset.
				_lowHighScore = ((HighScoreArrayEntry)_highScoreArray[_highScoreArray.Count-1]).Score;
			}
		}

	
		/// <summary>
		/// Builds the document in a string and loads it, so a new document must be in place before
		/// this is called, as Save does.
		/// </summary>
		protected void ArrayToXml()
		{
			StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter writer = new XmlTextWriter(stringWriter);

			try
			{
				writer.WriteStartElement(Constants.Xml.HighScoresNode, Constants.Xml.Namespace);

				if (_highScoreArray != null)
				{
					foreach (HighScoreArrayEntry entry in _highScoreArray)
					{
						writer.WriteStartElement(Constants.Xml.HighScoreNode, Constants.Xml.Namespace);
						writer.WriteAttributeString(Constants.Xml.NameAttr, entry.Name);
						writer.WriteAttributeString(Constants.Xml.ScoreAttr, entry.Score.ToString(CultureInfo.InvariantCulture));
						writer.WriteEndElement();
					}
				}

				writer.WriteEndElement();

				_highScoresDoc.LoadXml(stringWriter.ToString());
			}
			finally
			{
				if (writer != null)
					writer.Close();

				if (stringWriter != null)
					stringWriter.Close();
			}
		}

		/// <summary>
		/// The comparison is strict. With 100 to 500 stored, 250 pushes out 100 and the lowest
		/// becomes 200; a later 200 is then refused.
		/// </summary>
		public void AddNewHighScore(string name, int score)
		{
			// If we have 5 entries already, only save off the new one if it is higher than the lowest high score
			if (score > _lowHighScore)
			{
				_highScoreArray.Add(new HighScoreArrayEntry(name, score));

				// Sort the list
				_highScoreArray.Sort(0, _highScoreArray.Count, _highScoreComparer);

				if (_highScoreArray.Count > MaxHighScores)
				{
					// The sort is descending, so cutting from index 5 drops the lowest entries.
					_highScoreArray.RemoveRange(MaxHighScores, _highScoreArray.Count - MaxHighScores);
				}

				FillHighAndLowScores();
				Save();
			}
		}

		/// <summary>
		/// Save copies the old file to the backup before writing the empty list, so the backup
		/// keeps the previous scores.
		/// </summary>
		public void Reset()
		{
			_highScoreArray.Clear();
			Save();
			this.Refresh();
			_highScore = 0;
			_lowHighScore = 0;
		}

		public int HighScore
		{ 
			get
			{
				return _highScore;
			}
		}

		public int LowHighScore
		{ 
			get
			{
				return _lowHighScore;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Text = "HighScoreControl";
			this.Paint += new PaintEventHandler(this.HighScoreControl_Paint);
		}
		#endregion

		/// <summary>
		/// Rows start at y 20 and step by 11, so five rows end near y 75. Scores shown here use the
		/// current culture, while the file uses the invariant culture.
		/// </summary>
		private void HighScoreControl_Paint(object sender, PaintEventArgs e)
		{
			float locY = 1f;

			e.Graphics.DrawRectangle(new Pen(Color.Black), 0, 0, this.Width - 1, this.Height - 1);
			e.Graphics.DrawString(_title, _titleFont, _brush, 5f, locY);
			locY += 19f;

			if (_highScoreArray != null)
			{
				// Fill in the 5 rows that we have in our array
				foreach (HighScoreArrayEntry entry in _highScoreArray)
				{
					e.Graphics.DrawString(entry.Name, _scoresFont, _brush, 6f, locY);
					e.Graphics.DrawString(entry.Score.ToString(CultureInfo.CurrentCulture), _scoresFont, _brush, 90f, locY);
					locY += 11f;
				}
			}
		}
	}

	internal class HighScoreArrayEntry
	{
		private string _name;
		private int _score;

		public HighScoreArrayEntry (string name, int score)
		{
			_name = name;
			_score = score;
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public int Score
		{
			get
			{
				return _score;
			}
		}
	}

	/// <summary>
	/// Sorts higher scores first. Both arguments must be HighScoreArrayEntry, because anything else
	/// becomes null through as and throws on Score. Ties compare equal, and ArrayList.Sort is not
	/// stable, so equal scores may come out in either order.
	/// </summary>
	public class HighScoreArrayEntryComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int compareValue = 0;
			HighScoreArrayEntry x1 = x as HighScoreArrayEntry;
			HighScoreArrayEntry y1 = y as HighScoreArrayEntry;

			if (x1.Score == y1.Score)
			{
				compareValue = 0;
			}
			else if (x1.Score > y1.Score)
			{
				compareValue = -1;
			}
			else
			{
				compareValue = 1;
			}
	
			return compareValue;
		}

	}
}
