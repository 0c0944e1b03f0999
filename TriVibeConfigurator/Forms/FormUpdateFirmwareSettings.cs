/*
 * Modal dialog that edits the settings of one firmware update. The caller fills SelectedComPort,
 * HexFilePath, TargetDevice and RebootDelay, and OnLoad copies them into the controls. OK_OnClick
 * writes the device, path and delay back before closing with DialogResult.OK. The COM port is
 * shown read-only and is never written back. Cancel leaves all four properties as the caller set
 * them.
 */
using System;
using System.Windows.Forms;
using TriVibeConfigurator.Configuration;

namespace TriVibeConfigurator.Forms
{
    /// <summary>
    /// Settings of a firmware update: the device to update, the Intel HEX file and the time (ms) the device
    /// needs to reboot into its loader. The COM port is the one chosen in the main window.
    /// </summary>
    public class FormUpdateFirmwareSettings : Form
    {
        public FormUpdateFirmwareSettings()
        {
            InitializeComponent();
            // This is the delay used when the caller sets none. The spin box takes 0 to 60000 ms
            // in steps of 100.
            RebootDelay = 2500;
        }

        public string SelectedComPort { get; set; }
        public string HexFilePath { get; set; }
        public Device TargetDevice { get; set; }
        public int RebootDelay { get; set; }

        private void OnLoad(object sender, EventArgs e)
        {
            _ctrlComPort.Text = SelectedComPort;
            // Indexes 0 and 1 follow the order of the combo box items: TriVibe, then ELSAVIA DB
            // Sensor.
            _ctrlTargetDevice.SelectedIndex = (TargetDevice == Device.ElsaviaDbSensor) ? 1 : 0;
            _ctrlHexFilePath.Text = HexFilePath;
            // Setting Value outside Minimum..Maximum throws, so the delay is clamped first: 70000
            // shows as 60000, and -5 shows as 0.
            _ctrlRebootDelay.Value = Math.Max(_ctrlRebootDelay.Minimum, Math.Min(_ctrlRebootDelay.Maximum, RebootDelay));
        }

        private void Browse_OnClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "HEX files (*.hex)|*.hex|All files (*.*)|*.*";
                dlg.Title = "Select Firmware HEX File";
                // The file dialog starts at the current file only when that file exists; otherwise
                // it opens in its default folder.
                if (System.IO.File.Exists(_ctrlHexFilePath.Text))
                {
                    dlg.InitialDirectory = System.IO.Path.GetDirectoryName(_ctrlHexFilePath.Text);
                    dlg.FileName = System.IO.Path.GetFileName(_ctrlHexFilePath.Text);
                }

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    _ctrlHexFilePath.Text = dlg.FileName;
                }
            }
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            // Any index other than 1, including no selection, gives TriVibe.
            TargetDevice = (_ctrlTargetDevice.SelectedIndex == 1) ? Device.ElsaviaDbSensor : Device.TriVibe;
            HexFilePath = _ctrlHexFilePath.Text;
            // The spin box has no decimal places, so the cast keeps the whole value.
            RebootDelay = (int)_ctrlRebootDelay.Value;

            DialogResult = DialogResult.OK;
        }

        #region designer

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox _ctrlComPort;
        private ComboBox _ctrlTargetDevice;
        private TextBox _ctrlHexFilePath;
        private Button _btnBrowse;
        private NumericUpDown _ctrlRebootDelay;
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
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._ctrlComPort = new System.Windows.Forms.TextBox();
            this._ctrlTargetDevice = new System.Windows.Forms.ComboBox();
            this._ctrlHexFilePath = new System.Windows.Forms.TextBox();
            this._btnBrowse = new System.Windows.Forms.Button();
            this._ctrlRebootDelay = new System.Windows.Forms.NumericUpDown();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._ctrlRebootDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "COM Port:";
            // 
            // _ctrlComPort
            // 
            this._ctrlComPort.Location = new System.Drawing.Point(100, 12);
            this._ctrlComPort.Name = "_ctrlComPort";
            this._ctrlComPort.ReadOnly = true;
            this._ctrlComPort.Size = new System.Drawing.Size(150, 20);
            this._ctrlComPort.TabIndex = 1;
            this._ctrlComPort.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Device:";
            // 
            // _ctrlTargetDevice
            // 
            this._ctrlTargetDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlTargetDevice.FormattingEnabled = true;
            this._ctrlTargetDevice.Items.AddRange(new object[] {
            "TriVibe",
            "ELSAVIA DB Sensor"});
            this._ctrlTargetDevice.Location = new System.Drawing.Point(100, 39);
            this._ctrlTargetDevice.Name = "_ctrlTargetDevice";
            this._ctrlTargetDevice.Size = new System.Drawing.Size(150, 21);
            this._ctrlTargetDevice.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "HEX File:";
            // 
            // _ctrlHexFilePath
            // 
            this._ctrlHexFilePath.Location = new System.Drawing.Point(100, 67);
            this._ctrlHexFilePath.Name = "_ctrlHexFilePath";
            this._ctrlHexFilePath.Size = new System.Drawing.Size(300, 20);
            this._ctrlHexFilePath.TabIndex = 5;
            // 
            // _btnBrowse
            // 
            this._btnBrowse.Location = new System.Drawing.Point(406, 65);
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Size = new System.Drawing.Size(30, 23);
            this._btnBrowse.TabIndex = 6;
            this._btnBrowse.Text = "...";
            this._btnBrowse.UseVisualStyleBackColor = true;
            this._btnBrowse.Click += new System.EventHandler(this.Browse_OnClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 97);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Reboot delay:";
            // 
            // _ctrlRebootDelay
            // 
            this._ctrlRebootDelay.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this._ctrlRebootDelay.Location = new System.Drawing.Point(100, 95);
            this._ctrlRebootDelay.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this._ctrlRebootDelay.Name = "_ctrlRebootDelay";
            this._ctrlRebootDelay.Size = new System.Drawing.Size(80, 20);
            this._ctrlRebootDelay.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(186, 97);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "ms";
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(140, 132);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 25);
            this._btnOK.TabIndex = 10;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(230, 132);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 25);
            this._btnCancel.TabIndex = 11;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormUpdateFirmwareSettings
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(448, 170);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._ctrlComPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._ctrlTargetDevice);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._ctrlHexFilePath);
            this.Controls.Add(this._btnBrowse);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._ctrlRebootDelay);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdateFirmwareSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update Firmware Settings";
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._ctrlRebootDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer
    }
}
