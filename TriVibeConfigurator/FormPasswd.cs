/*
 * Modal dialog that guards the serial number tool: the caller shows it and goes on only on
 * DialogResult.OK, which OK_OnClick sets after IsPasswordValid accepts the typed text. A rejected
 * entry shows an error box and leaves the dialog open, and Cancel or Escape close it with
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
    /// <summary>
    /// Service password dialog in front of the serial number tool: OK only on the right password.
    /// The service password is not in the repository, so no entered text can be checked against it and
    /// the dialog refuses every password.
    /// </summary>
    public class FormPasswd : Form
    {
        // The service password is not known from the repository.
        private static readonly string ServicePassword = null;

        public FormPasswd()
        {
            InitializeComponent();
        }

        private bool IsPasswordValid(string password)
        {
            return (ServicePassword != null) && (password == ServicePassword);
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so the form stays open unless this
            // branch sets one.
            if (IsPasswordValid(_ctrlPassword.Text))
            {
                DialogResult = DialogResult.OK;
                return;
            }

            MessageBox.Show("Wrong password.", "Service Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Selecting all the text lets the next typing replace the wrong entry instead of
            // adding to it.
            _ctrlPassword.SelectAll();
            _ctrlPassword.Focus();
        }

        #region designer

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private TextBox _ctrlPassword;
        private Button _btnOK;
        private Button _btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._ctrlPassword = new System.Windows.Forms.TextBox();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Service password:";
            // 
            // _ctrlPassword
            // 
            this._ctrlPassword.Location = new System.Drawing.Point(114, 12);
            this._ctrlPassword.Name = "_ctrlPassword";
            this._ctrlPassword.Size = new System.Drawing.Size(150, 20);
            this._ctrlPassword.TabIndex = 1;
            this._ctrlPassword.UseSystemPasswordChar = true;
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(60, 48);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 25);
            this._btnOK.TabIndex = 2;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(150, 48);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 25);
            this._btnCancel.TabIndex = 3;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormPasswd
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 86);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._ctrlPassword);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPasswd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer
    }
}
