/*
 * Collects a registration code in a text box limited to 20 characters. The soft input panel is
 * turned on when the box gains focus and off when it loses focus. Pressing Enter closes the form,
 * after which the caller reads RegistrationCode.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Selvivex.CrazyConcentration
{
    public class RegisterDialog : Form
    {
        private MainMenu mainMenu1;
        private System.Windows.Forms.TextBox _registrationCodeTextBox;
        private System.Windows.Forms.Label _registerLabel;
        private InputPanel _inputPanel;
        private System.Windows.Forms.Form _parent;

        public RegisterDialog(Form parent)
        {
            this.InitializeComponent();

            _parent = parent;

            _inputPanel = new InputPanel();
        }

        public String RegistrationCode
        {
            get
            {
                // Upper-cases with the invariant culture, then trims, so " ab-12 " becomes
                // "AB-12".
                return (_registrationCodeTextBox.Text.ToUpper(CultureInfo.InvariantCulture).Trim());
            }
        }

        protected override void Dispose(bool disposing)
        {
            _registerLabel.Dispose();
            _registrationCodeTextBox.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this._registerLabel = new System.Windows.Forms.Label();
            this._registrationCodeTextBox = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            // 
            // _registerLabel
            // 
            this._registerLabel.Location = new System.Drawing.Point(24, 40);
            this._registerLabel.Size = new System.Drawing.Size(192, 16);
            this._registerLabel.Text = "Enter your registration code:";
            // 
            // _registrationCodeTextBox
            // 
            this._registrationCodeTextBox.Location = new System.Drawing.Point(24, 56);
            this._registrationCodeTextBox.MaxLength = 20;
            this._registrationCodeTextBox.Size = new System.Drawing.Size(160, 22);
            this._registrationCodeTextBox.Text = "";
            this._registrationCodeTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._registrationCodeTextBox_KeyDown);
            this._registrationCodeTextBox.LostFocus += new System.EventHandler(this._registrationCodeTextBox_LostFocus);
            this._registrationCodeTextBox.GotFocus += new System.EventHandler(this._registrationCodeTextBox_GotFocus);
            // 
            // RegisterForm
            // 
            this.ClientSize = new System.Drawing.Size(238, 268);
            this.Controls.Add(this._registerLabel);
            this.Controls.Add(this._registrationCodeTextBox);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "Please Enter Your Registration Code";
        }

        void _registrationCodeTextBox_GotFocus(object sender, EventArgs e)
        {
            _inputPanel.Enabled = true;

            base.OnGotFocus(e);
        }

        void _registrationCodeTextBox_LostFocus(object sender, EventArgs e)
        {
            _inputPanel.Enabled = false;

            base.OnLostFocus(e);
        }
        
        void _registrationCodeTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Close if they press ENTER.
            if (e.KeyCode == Keys.Enter)
            {
                this.Close();
            }
        }
    }
}
