/*
 * A modal dialog shows download progress and is driven from other threads. PerformStep sends
 * clamped percent values to the UI thread with BeginInvoke. ProgressClose records a close request
 * in a volatile flag and sends CloseRequested the same way. OnShown runs CloseRequested again so a
 * request made earlier is not lost. The dialog ends with DialogResult.OK when closed this way and
 * with Cancel when the button is used.
 */
using System;
using System.Windows.Forms;

namespace GalroRa.WinMLib.SoftwareUpdater
{
    /// <summary>
    /// Modal dialog that shows the download progress of the setup file.
    /// PerformStep and ProgressClose may be called from other threads.
    /// </summary>
    public class FormDownloadProgress : Form
    {
        private ProgressBar _progressBar;
        private Label _label;
        private Button _btnCancel;

        public FormDownloadProgress()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._label = new Label();
            this._progressBar = new ProgressBar();
            this._btnCancel = new Button();
            this.SuspendLayout();
            this._label.Location = new System.Drawing.Point(12, 9);
            this._label.Size = new System.Drawing.Size(360, 20);
            this._label.Text = "Downloading the update ...";
            this._progressBar.Location = new System.Drawing.Point(12, 32);
            this._progressBar.Size = new System.Drawing.Size(360, 23);
            this._progressBar.Minimum = 0;
            this._progressBar.Maximum = 100;
            this._btnCancel.Location = new System.Drawing.Point(297, 65);
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.Text = "Cancel";
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 100);
            this.Controls.Add(this._label);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Software Update";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This flag is written from any thread and read on the UI thread.
        /// </summary>
        private volatile bool _closeRequested;

        public void PerformStep(int percent)
        {
            // Without a window handle neither BeginInvoke nor the bar can be used, so the step is
            // dropped.
            if (!this.IsHandleCreated)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<int>(PerformStep), percent);
                return;
            }
            // ProgressBar.Value throws for values outside Minimum..Maximum, so the value is
            // clamped first; 120 shows as 100.
            _progressBar.Value = Math.Max(_progressBar.Minimum, Math.Min(_progressBar.Maximum, percent));
        }

        public void ProgressClose()
        {
            // The download may end before the dialog is shown: OnShown closes it then.
            _closeRequested = true;
            if (!this.IsHandleCreated)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(CloseRequested));
                return;
            }
            CloseRequested();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            CloseRequested();
        }

        private void CloseRequested()
        {
            // Doing nothing until the form is visible leaves the request pending for OnShown.
            // Clearing the flag afterwards stops a second Close.
            if (!_closeRequested || !this.Visible)
            {
                return;
            }
            _closeRequested = false;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
