using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElsaviaRs485Client
{
    /// <summary>
    /// Service (administrator) password gate in front of the bootloader upgrade.
    /// ShowDialog() returns OK only for the right service password. That password is not part of
    /// this source tree, so no entry can be verified here: every entry is refused and the dialog
    /// never returns OK (Cancel closes it).
    /// </summary>
    public class FormAdminPassword : Form
    {
        private Label _lblPrompt;
        private TextBox _ctrlPassword;
        private Label _lblError;
        private Button _btnOk;
        private Button _btnCancel;

        public FormAdminPassword()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _lblPrompt = new Label();
            _ctrlPassword = new TextBox();
            _lblError = new Label();
            _btnOk = new Button();
            _btnCancel = new Button();
            SuspendLayout();

            _lblPrompt.AutoSize = true;
            _lblPrompt.Location = new Point(12, 15);
            _lblPrompt.Text = "Service password:";

            _ctrlPassword.Location = new Point(130, 12);
            _ctrlPassword.Size = new Size(170, 20);
            _ctrlPassword.PasswordChar = '*';
            _ctrlPassword.Name = "_ctrlPassword";

            _lblError.AutoSize = true;
            _lblError.ForeColor = Color.DarkRed;
            _lblError.Location = new Point(12, 45);
            _lblError.Name = "_lblError";

            _btnOk.Location = new Point(144, 70);
            _btnOk.Size = new Size(75, 25);
            _btnOk.Text = "OK";
            _btnOk.Name = "_btnOk";
            _btnOk.Click += new EventHandler(Ok_OnClick);

            _btnCancel.Location = new Point(225, 70);
            _btnCancel.Size = new Size(75, 25);
            _btnCancel.Text = "Cancel";
            _btnCancel.Name = "_btnCancel";
            _btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
            ClientSize = new Size(314, 107);
            Controls.AddRange(new Control[] { _lblPrompt, _ctrlPassword, _lblError, _btnOk, _btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Administrator Password";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// A wrong entry keeps the dialog open with the text selected for retyping; only Cancel or
        /// the close box leaves.
        /// </summary>
        private void Ok_OnClick(object sender, EventArgs e)
        {
            if (IsPasswordValid(_ctrlPassword.Text))
            {
                // On a modal form, setting DialogResult closes it and ShowDialog returns that
                // value.
                DialogResult = DialogResult.OK;
                return;
            }
            _lblError.Text = "Invalid password.";
            _ctrlPassword.SelectAll();
            _ctrlPassword.Focus();
        }

        /// <summary>
        /// The service password is not in this source tree, so nothing can be checked: refuse every entry.
        /// </summary>
        private static bool IsPasswordValid(string password)
        {
            return false;
        }
    }
}
