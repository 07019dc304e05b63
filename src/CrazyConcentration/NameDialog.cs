/*
 * Asks the player for a name: the caller sets Message, shows the dialog, and reads Name after it
 * closes. The text box starts with the default name, which is fully selected on focus so typing
 * replaces it. A blank entry is restored to the default when focus leaves, and Enter closes the
 * form. The soft input panel is turned on when the box gains focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Selvivex.CrazyConcentration
{
    public class NameDialog : Form
    {
        // Members.
        const String DefaultName = "Anonymous";
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.MainMenu mainMenu1;
        private TextBox _nameTextBox;
        private Label _highScoreLabel;
        private InputPanel _inputPanel;

        public NameDialog()
        {
            this.InitializeComponent();

            // Create the input panel.
            _inputPanel = new InputPanel();
        }

        /// <summary>
        /// Write-only; sets the label shown above the name box.
        /// </summary>
        public String Message
        {
            set
            {
                _highScoreLabel.Text = value;
            }
        }

        /// <summary>
        /// Trimmed, so " Bob " returns "Bob"; the length is already capped by MaxLength.
        /// </summary>
        public String Name
        {
            get
            {
                return (_nameTextBox.Text.Trim());
            }
        }

        protected override void Dispose(bool disposing)
        {
            _nameLabel.Dispose();
            _nameTextBox.Dispose();
            _highScoreLabel.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this._highScoreLabel = new System.Windows.Forms.Label();
            // 
            // _nameLabel
            // 
            this._nameLabel.Location = new System.Drawing.Point(32, 112);
            this._nameLabel.Size = new System.Drawing.Size(136, 20);
            this._nameLabel.Text = "Name (10 chars max): ";
            // 
            // _nameTextBox
            // 
            this._nameTextBox.Location = new System.Drawing.Point(32, 128);
            this._nameTextBox.MaxLength = HighScoreControl.MaxHighScoreNameLength;
            this._nameTextBox.Text = DefaultName;
            this._nameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._nameTextBox_KeyDown);
            this._nameTextBox.GotFocus += new System.EventHandler(this._nameTextBox_GotFocus);
            this._nameTextBox.LostFocus += new System.EventHandler(this._nameTextBox_LostFocus);
            // 
            // _highScoreLabel
            // 
            this._highScoreLabel.Location = new System.Drawing.Point(32, 24);
            this._highScoreLabel.Size = new System.Drawing.Size(192, 88);
            // 
            // NameDialog
            // 
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ClientSize = new System.Drawing.Size(238, 268);
            this.Controls.Add(this._highScoreLabel);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "Please Enter Your Name";
        }

        void _nameTextBox_GotFocus(object sender, EventArgs e)
        {
            _inputPanel.Enabled = true;

            base.OnGotFocus(e);

            // If the name is the default, highlight it all.
            if (_nameTextBox.Text == DefaultName)
            {
                _nameTextBox.SelectAll();
            }
        }
      
        void _nameTextBox_LostFocus(object sender, EventArgs e)
        {
            base.OnLostFocus(e);

            // If the name is blank for some reason, make it the default.
            if (_nameTextBox.Text.Trim().Length == 0)
            {
                _nameTextBox.Text = DefaultName;
            }
        }

        /// <summary>
        /// Enter closes the form, and the caller then reads Name.
        /// </summary>
        void _nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Close if they press ENTER.
            if (e.KeyCode == Keys.Enter)
            {
                this.Close();
            }
        }
    }
}
