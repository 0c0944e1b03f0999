/*
 * Runs a firmware upgrade in a fixed-size dialog around a supplied upgrader object. On load it
 * subscribes to the upgrader's five events and then starts the upgrade. Messages go into a
 * timestamped list and progress goes into a bar. The Cancel button and closing the form both
 * either close the dialog, if the upgrade has completed, or ask the upgrader to cancel. The UI
 * helpers check InvokeRequired, so event handlers can call them from any thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JaldaDor;
using JaldaDor.Helpers;

namespace ElsaviaRs485Client
{
    public class FormUpdateFirmware : Form
    {
        /// <summary>
        /// This stays null when the parameterless constructor is used, and OnLoad then refuses to
        /// start.
        /// </summary>
        private FirmwareUpgrader _Upgrader;              //Firmware upgrader object.

        public FormUpdateFirmware()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor. This constructor should be used.
        /// </summary>
        /// <param name="fu"></param>
        public FormUpdateFirmware(FirmwareUpgrader fu)
        {
            InitializeComponent();
            _Upgrader = fu;
        }

        #region Response to events
        /// <summary>
        /// Event handler for OnLoad event. We use this to start the firmware update process.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // With no upgrader, an error is shown and setting DialogResult to Cancel ends the
            // modal dialog at once.
            if(_Upgrader == null) {
                MessageBox.Show("Firmware Upgrader Object required.", Program.MainForm.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                return;
            }

            // Handlers are attached before Upgrade is called, so the BeforeUpgrade event and the
            // earliest messages reach the log.
            _Upgrader.BeforeUpgrade += OnBeforeUpgrade;
            _Upgrader.AfterUpgrade += OnAfterUpgrade;
            _Upgrader.UpgradeMessage += OnMessage;
            _Upgrader.UpgradeProgress += OnUpgradeProgress;
            _Upgrader.UpgradeError += OnError;     
            _Upgrader.Upgrade();
        }

        /// <summary>
        /// Cancel the firmware update. Do NOT use this to cancel the GetUpdateInformation task.
        /// </summary>
        private void Cancel_OnClick(object sender, EventArgs e)
        {
            // A completed upgrade simply closes. Otherwise only a cancel request is sent, and the
            // dialog closes later when OnAfterUpgrade sees IsCancelled.
            if(_Upgrader.IsCompleted) {
                CloseWindow();
                return;
            }
            _Upgrader.Cancel();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // e.Cancel is never set, so the form closes either way; an unfinished upgrade is only
            // asked to cancel.
            if(_Upgrader.IsCompleted) {
                CloseWindow();
                return;
            }
            _Upgrader.Cancel();
        }

        /// <summary>
        /// Update the UI for starting the firmware upgrade process.
        /// </summary>
        private void OnBeforeUpgrade(object Sender, EventArgs args)
        {
            AddMessage("Firmware Upgrader Initialized and Started.");
        }


        /// <summary>
        /// Update UI after the firmware update process completes. This fires when the FU has finished, was cancelled or failed. Times when it fails might not be well defined.
        /// </summary>
        private void OnAfterUpgrade(object Sender, AfterUpgradeEventArgs args)
        {
            // Cancellation is checked first, so a cancelled run never reports success. A failed
            // run matches neither branch and leaves the dialog open with its log, while the error
            // text itself arrives through OnError.
            if(args.IsCancelled) {
                CloseWindow();
                Program.MainForm.ShowMessageBox("Downloading firmware canceled.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if(!args.IsFailed) {
                CloseWindow();
                Program.MainForm.ShowMessageBox("Firmware Updated Successfully.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }

        /// <summary>
        /// Be alerted to errors and handle them.
        /// </summary>
        private void OnError(object Sender, UpgradeErrorEventArgs args) 
        {
            Program.MainForm.ShowMessageBox(args.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Add a message to the dialog box. These messages are used to mark each successfully applied artifact and details about applying the artifact.
        /// </summary>
        private void OnMessage(object Sender, UpgradeMessageEventArgs args) 
        {
            AddMessage(args.Message);
        }

        /// <summary>
        /// Event handler for upgrade progress events. The event fires as the firmware upgrader progresses and we need to update the UI.
        /// </summary>
        private void OnUpgradeProgress(object Sender, UpgradeProgressEventArgs args)
        {
            UpdateProgress(args.Progress);
        }

    #endregion

        #region Private helper functions

        /// <summary>
        /// Just add the message to the dialog window. ONLY add entries marked as important
        /// as determined by the calller of this function.
        /// </summary>
        /// <param name="msg"></param>
        private void AddMessage(string msg)
        {
            // Invoke is synchronous, so a worker-thread caller waits until the message has been
            // added on the UI thread.
            if(this.InvokeRequired) {
                this.Invoke(new MethodInvoker(delegate() { AddMessage(msg); }));
                return;
            }

            if(msg == null)
                return;
            msg = msg.Trim();
            // The prefix holds minutes, seconds and milliseconds but no hours, so a message
            // becomes, for example, "07:42:105 : Erasing".
            msg = DateTime.Now.ToString("mm:ss:fff") + " : " + msg;
            if(msg == "")
                return;

            _ctrlLog.Items.Add(msg);
            // Setting TopIndex to the last item keeps the newest entry scrolled into view.
            _ctrlLog.TopIndex = _ctrlLog.Items.Count - 1;
            // Pumping messages lets the list repaint even when the upgrade runs on the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// Set the progress bar value.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            if(this.InvokeRequired) {
                this.Invoke(new MethodInvoker(delegate() { UpdateProgress(progress); }));
                return;
            }

            // ProgressBar.Value throws outside Minimum..Maximum, which are 0 and 100 here, so
            // out-of-range input is clamped: 130 becomes 100 and -5 becomes 0.
            if(progress < 0)
                progress = 0;
            if(progress > 100)
                progress = 100;
            _ctrlProgress.Value = progress;
        }

        private void CloseWindow()
        {
            if(this.InvokeRequired) {
                this.Invoke(new MethodInvoker(delegate() { CloseWindow(); }));
                return;
            }

            //Unregist all event handlers
            if(_Upgrader != null) {
                _Upgrader.BeforeUpgrade -= OnBeforeUpgrade;
                _Upgrader.AfterUpgrade -= OnAfterUpgrade;
                _Upgrader.UpgradeMessage -= OnMessage;
                _Upgrader.UpgradeProgress -= OnUpgradeProgress;
                _Upgrader.UpgradeError -= OnError;
            }


            // Setting DialogResult on a modal form closes it, and the caller reads OK whether the
            // upgrade succeeded or was cancelled.
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region Visual Control Objects 
        private System.ComponentModel.IContainer components;
        private Label _ctrlMessage;
        private ProgressBar _ctrlProgress;
        private Button _btnCancel;
        private ListBox _ctrlLog;
        private Label label2;
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this._ctrlMessage = new System.Windows.Forms.Label();
            this._ctrlProgress = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this._btnCancel = new System.Windows.Forms.Button();
            this._ctrlLog = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // _ctrlMessage
            // 
            this._ctrlMessage.Location = new System.Drawing.Point(12, 9);
            this._ctrlMessage.Name = "_ctrlMessage";
            this._ctrlMessage.Size = new System.Drawing.Size(492, 34);
            this._ctrlMessage.TabIndex = 16;
            this._ctrlMessage.Text = "Updating firmware can take time. Please wait...";
            this._ctrlMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _ctrlProgress
            // 
            this._ctrlProgress.Location = new System.Drawing.Point(12, 69);
            this._ctrlProgress.Name = "_ctrlProgress";
            this._ctrlProgress.Size = new System.Drawing.Size(492, 23);
            this._ctrlProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._ctrlProgress.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(492, 23);
            this.label2.TabIndex = 15;
            this.label2.Text = "Do NOT turn off power to the board during firmware upgrade";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _btnCancel
            // 
            this._btnCancel.Location = new System.Drawing.Point(221, 433);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 18;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this.Cancel_OnClick);
            // 
            // _ctrlLog
            // 
            this._ctrlLog.FormattingEnabled = true;
            this._ctrlLog.Location = new System.Drawing.Point(12, 98);
            this._ctrlLog.Name = "_ctrlLog";
            this._ctrlLog.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this._ctrlLog.Size = new System.Drawing.Size(492, 329);
            this._ctrlLog.TabIndex = 17;
            // 
            // FormUpdateFirmware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(515, 470);
            this.Controls.Add(this._ctrlMessage);
            this.Controls.Add(this._ctrlProgress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._ctrlLog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdateFirmware";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update Firmware ...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
