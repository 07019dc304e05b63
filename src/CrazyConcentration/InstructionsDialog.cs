/*
 * Shows the game's help text in a read-only, vertically scrolling text box, and swaps visibility
 * with the form that opened it. The constructor builds the controls, then fills the text box with
 * fixed text. OnLoad hides the parent and OnClosing shows it again, so only one of the two forms
 * is visible at a time. The parent passed in must not be null, since both overrides dereference
 * it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Selvivex.CrazyConcentration
{
    public class InstructionsDialog : Form
    {
        TextBox _instructionsTextBox;
        /// <summary>
        /// Form hidden in OnLoad and shown again in OnClosing.
        /// </summary>
        Form _parent;

        public InstructionsDialog(Form parent)
        {
            // Must run first, because it creates _instructionsTextBox, which the following lines
            // write into.
            this.InitializeComponent();

            // Keep a reference to the parent so we can hide it when we're showing.
            _parent = parent;

            // We don't support maximize or minimize.
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // The first assignment replaces the empty text set in InitializeComponent, and later
            // lines append to it; a multiline TextBox needs "\r\n" to break lines.
            _instructionsTextBox.Text = "Summary:\r\n";
            _instructionsTextBox.Text += "Crazy Concentration is a twist on the classic game of Concentration.\r\n\r\n";
            _instructionsTextBox.Text += "In Crazy Concentration, you race against the clock to match tiles to uncover the hidden image underneath.\r\n\r\n";
            _instructionsTextBox.Text += "You are rewarded by clearing the board w/ as few guesses as possible and also by finishing as fast as possible.\r\n\r\n";
            
            _instructionsTextBox.Text += "How To Play:\r\n";
            _instructionsTextBox.Text += "Simply tap a tile to reveal the image underneath.  Tap a second tile to reveal a second image. If the images match, ";
            _instructionsTextBox.Text += "both tiles are removed and parts of the hidden image underneath are revealed. If the tiles do not match, both will ";
            _instructionsTextBox.Text += "be covered back up.\r\n\r\n";

            // These grid sizes are literal text, not read from the game, so any change to board
            // sizes must be copied here by hand.
            _instructionsTextBox.Text += "There are 3 difficulty levels to choose from:\r\n";
            _instructionsTextBox.Text += "   Easy - 3x4 grid.\r\n";
            _instructionsTextBox.Text += "   Medium - 5x6 grid.\r\n";
            _instructionsTextBox.Text += "   Hard - 7x8 grid.\r\n\r\n";

            _instructionsTextBox.Text += "Scoring:\r\n";
            _instructionsTextBox.Text += "For every correctly matched pair of tiles, you gain 100 points.\r\n\r\n";
            _instructionsTextBox.Text += "For every mis-matched pair of tiles, you lose 10 points.\r\n\r\n";
            _instructionsTextBox.Text += "After the board is completely cleared, you earn a time bonus depending on the amount of time you have left.  The maximum time bonus is 500 points.";
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Hide the parent when we're showing.
            _parent.Hide();

            base.OnLoad(e);
        }

        /// <summary>
        /// The parent is shown before base.OnClosing raises Closing, so it is shown whether or not
        /// a Closing handler cancels.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Show the parent again when we're closing.
            _parent.Show();

            base.OnClosing(e);
        }

        /// <summary>
        /// The font is fixed-width, so the three-space indents in the difficulty list stay aligned.
        /// </summary>
        void InitializeComponent()
        {
            _instructionsTextBox = new TextBox();

            _instructionsTextBox.Font = new Font("Courier New", 9.75f, FontStyle.Regular);
            _instructionsTextBox.Multiline = true;
            _instructionsTextBox.ReadOnly = true;
            _instructionsTextBox.ScrollBars = ScrollBars.Vertical;
            _instructionsTextBox.Size = new System.Drawing.Size(240, 294);
            _instructionsTextBox.Text = "";

            this.ClientSize = new System.Drawing.Size(234, 288);
            this.Controls.Add(_instructionsTextBox);
            this.Text = "Instructions";
        }
    }
}
