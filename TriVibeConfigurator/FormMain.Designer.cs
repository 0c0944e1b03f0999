using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
    public partial class FormMain
    {
        #region Fields
        // Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private MenuStrip _MenuMain;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private GroupBox groupBox2;
        private Label label2;
        private TextBox _ctrlStartupDelay1;
        private Label label1;
        private GroupBox groupBox3;
        private Label label7;
        private TextBox _ctrlStartupDelay2;
        private Label label8;
        private Button Btn_AddAlarmCondition1;
        private Button _btnProgram;
        private Button _btnConfigAlarmInfo;
        private Label _ctrlStatus;
        private Button Btn_DeleteAlarmCondition1;
        private Button Btn_DeleteAlarmCondition2;
        private Button Btn_AddAlarmCondition2;
        private Label label11;
        private Label _ctrlTriVibeRevision;
        private Label label13;
        private Label _ctrlElsaviaDbRevision;
        private ListView _ctrlAlarmConditionsForRelay1;
        private ColumnHeader _colName1;
        private ColumnHeader _colLimitValue1;
        private ListView _ctrlAlarmConditionsForRelay2;
        private ColumnHeader _colName2;
        private ColumnHeader _colLimitValue2;
        private ColumnHeader _colLiveData1;
        private ColumnHeader _colLiveData;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem updateFirmwareToolStripMenuItem;
        private CheckBox _ctrlUseAdcOutput;
        private ToolStripMenuItem serialNumberToolStripMenuItem;
        private Label lblComPort;
        private ComboBox _ctrlPortList;
        private Button _btnConnect;
        private CheckBox _ctrlShowOnlyCompitible;
        private GroupBox groupBox1;
        private Label label14;
        private Label label3;
        private CheckBox _ctrlUseRTSHandshake;
        private TextBox _ctrl20mALevel;
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this._MenuMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serialNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._ctrlAlarmConditionsForRelay1 = new System.Windows.Forms.ListView();
            this._colName1 = new System.Windows.Forms.ColumnHeader();
            this._colLimitValue1 = new System.Windows.Forms.ColumnHeader();
            this._colLiveData1 = new System.Windows.Forms.ColumnHeader();
            this.Btn_DeleteAlarmCondition1 = new System.Windows.Forms.Button();
            this.Btn_AddAlarmCondition1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this._ctrlStartupDelay1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._ctrlAlarmConditionsForRelay2 = new System.Windows.Forms.ListView();
            this._colName2 = new System.Windows.Forms.ColumnHeader();
            this._colLimitValue2 = new System.Windows.Forms.ColumnHeader();
            this._colLiveData = new System.Windows.Forms.ColumnHeader();
            this.Btn_DeleteAlarmCondition2 = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.Btn_AddAlarmCondition2 = new System.Windows.Forms.Button();
            this._ctrlStartupDelay2 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._btnProgram = new System.Windows.Forms.Button();
            this._btnConfigAlarmInfo = new System.Windows.Forms.Button();
            this._ctrlStatus = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this._ctrlTriVibeRevision = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this._ctrlElsaviaDbRevision = new System.Windows.Forms.Label();
            this._ctrlUseAdcOutput = new System.Windows.Forms.CheckBox();
            this.lblComPort = new System.Windows.Forms.Label();
            this._ctrlPortList = new System.Windows.Forms.ComboBox();
            this._btnConnect = new System.Windows.Forms.Button();
            this._ctrlShowOnlyCompitible = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._ctrlUseRTSHandshake = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._ctrl20mALevel = new System.Windows.Forms.TextBox();
            this._MenuMain.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _MenuMain
            // 
            this._MenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this._MenuMain.Location = new System.Drawing.Point(0, 0);
            this._MenuMain.Name = "_MenuMain";
            this._MenuMain.Size = new System.Drawing.Size(833, 24);
            this._MenuMain.TabIndex = 0;
            this._MenuMain.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.MM_File_Exit_OnClick);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareToolStripMenuItem,
            this.serialNumberToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // updateFirmwareToolStripMenuItem
            // 
            this.updateFirmwareToolStripMenuItem.Name = "updateFirmwareToolStripMenuItem";
            this.updateFirmwareToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.updateFirmwareToolStripMenuItem.Text = "Update Firmware ...";
            this.updateFirmwareToolStripMenuItem.Click += new System.EventHandler(this.MM_Tools_UpdateFirmware_OnClick);
            // 
            // serialNumberToolStripMenuItem
            // 
            this.serialNumberToolStripMenuItem.Name = "serialNumberToolStripMenuItem";
            this.serialNumberToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.serialNumberToolStripMenuItem.Text = "Serial number...";
            this.serialNumberToolStripMenuItem.Click += new System.EventHandler(this.MM_Tools_SerialNumber_OnClick);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.aboutToolStripMenuItem.Text = "About ...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.MM_Help_About_OnClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._ctrlAlarmConditionsForRelay1);
            this.groupBox2.Controls.Add(this.Btn_DeleteAlarmCondition1);
            this.groupBox2.Controls.Add(this.Btn_AddAlarmCondition1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this._ctrlStartupDelay1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(12, 133);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(400, 319);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Relay 1";
            // 
            // _ctrlAlarmConditionsForRelay1
            // 
            this._ctrlAlarmConditionsForRelay1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colName1,
            this._colLimitValue1,
            this._colLiveData1});
            this._ctrlAlarmConditionsForRelay1.FullRowSelect = true;
            this._ctrlAlarmConditionsForRelay1.Location = new System.Drawing.Point(9, 72);
            this._ctrlAlarmConditionsForRelay1.Name = "_ctrlAlarmConditionsForRelay1";
            this._ctrlAlarmConditionsForRelay1.Size = new System.Drawing.Size(382, 234);
            this._ctrlAlarmConditionsForRelay1.TabIndex = 11;
            this._ctrlAlarmConditionsForRelay1.UseCompatibleStateImageBehavior = false;
            this._ctrlAlarmConditionsForRelay1.View = System.Windows.Forms.View.Details;
            this._ctrlAlarmConditionsForRelay1.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.FixedWidth_OnColumnWidthChanging);
            // 
            // _colName1
            // 
            this._colName1.Text = "Alarm Condition";
            this._colName1.Width = 199;
            // 
            // _colLimitValue1
            // 
            this._colLimitValue1.Text = "Limit";
            this._colLimitValue1.Width = 90;
            // 
            // _colLiveData1
            // 
            this._colLiveData1.Text = "Live Data";
            this._colLiveData1.Width = 89;
            // 
            // Btn_DeleteAlarmCondition1
            // 
            this.Btn_DeleteAlarmCondition1.Location = new System.Drawing.Point(276, 44);
            this.Btn_DeleteAlarmCondition1.Name = "Btn_DeleteAlarmCondition1";
            this.Btn_DeleteAlarmCondition1.Size = new System.Drawing.Size(106, 23);
            this.Btn_DeleteAlarmCondition1.TabIndex = 7;
            this.Btn_DeleteAlarmCondition1.Tag = "relay1";
            this.Btn_DeleteAlarmCondition1.Text = "Remove Alarm";
            this.Btn_DeleteAlarmCondition1.UseVisualStyleBackColor = true;
            this.Btn_DeleteAlarmCondition1.Click += new System.EventHandler(this.DeleteAlarmCondition_OnClick);
            // 
            // Btn_AddAlarmCondition1
            // 
            this.Btn_AddAlarmCondition1.Location = new System.Drawing.Point(276, 15);
            this.Btn_AddAlarmCondition1.Name = "Btn_AddAlarmCondition1";
            this.Btn_AddAlarmCondition1.Size = new System.Drawing.Size(106, 23);
            this.Btn_AddAlarmCondition1.TabIndex = 7;
            this.Btn_AddAlarmCondition1.Tag = "relay1";
            this.Btn_AddAlarmCondition1.Text = "Add Alarm";
            this.Btn_AddAlarmCondition1.UseVisualStyleBackColor = true;
            this.Btn_AddAlarmCondition1.Click += new System.EventHandler(this.AddAlarmCondition_OnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(127, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "seconds";
            // 
            // _ctrlStartupDelay1
            // 
            this._ctrlStartupDelay1.Location = new System.Drawing.Point(79, 25);
            this._ctrlStartupDelay1.MaxLength = 5;
            this._ctrlStartupDelay1.Name = "_ctrlStartupDelay1";
            this._ctrlStartupDelay1.Size = new System.Drawing.Size(42, 20);
            this._ctrlStartupDelay1.TabIndex = 10;
            this._ctrlStartupDelay1.Text = "1";
            this._ctrlStartupDelay1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlStartupDelay1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlStartupDelay1.Validated += new System.EventHandler(this.StartupDelay_OnValidated);
            this._ctrlStartupDelay1.Validating += new System.ComponentModel.CancelEventHandler(this.StartupDelay_OnValidating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Startup delay:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._ctrlAlarmConditionsForRelay2);
            this.groupBox3.Controls.Add(this.Btn_DeleteAlarmCondition2);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.Btn_AddAlarmCondition2);
            this.groupBox3.Controls.Add(this._ctrlStartupDelay2);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Location = new System.Drawing.Point(421, 133);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(400, 319);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Relay 2";
            // 
            // _ctrlAlarmConditionsForRelay2
            // 
            this._ctrlAlarmConditionsForRelay2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colName2,
            this._colLimitValue2,
            this._colLiveData});
            this._ctrlAlarmConditionsForRelay2.FullRowSelect = true;
            this._ctrlAlarmConditionsForRelay2.Location = new System.Drawing.Point(9, 72);
            this._ctrlAlarmConditionsForRelay2.Name = "_ctrlAlarmConditionsForRelay2";
            this._ctrlAlarmConditionsForRelay2.Size = new System.Drawing.Size(382, 234);
            this._ctrlAlarmConditionsForRelay2.TabIndex = 11;
            this._ctrlAlarmConditionsForRelay2.UseCompatibleStateImageBehavior = false;
            this._ctrlAlarmConditionsForRelay2.View = System.Windows.Forms.View.Details;
            this._ctrlAlarmConditionsForRelay2.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.FixedWidth_OnColumnWidthChanging);
            // 
            // _colName2
            // 
            this._colName2.Text = "Alarm Condition";
            this._colName2.Width = 199;
            // 
            // _colLimitValue2
            // 
            this._colLimitValue2.Text = "Limit";
            this._colLimitValue2.Width = 90;
            // 
            // _colLiveData
            // 
            this._colLiveData.Text = "Live Data";
            this._colLiveData.Width = 89;
            // 
            // Btn_DeleteAlarmCondition2
            // 
            this.Btn_DeleteAlarmCondition2.Location = new System.Drawing.Point(277, 44);
            this.Btn_DeleteAlarmCondition2.Name = "Btn_DeleteAlarmCondition2";
            this.Btn_DeleteAlarmCondition2.Size = new System.Drawing.Size(106, 23);
            this.Btn_DeleteAlarmCondition2.TabIndex = 7;
            this.Btn_DeleteAlarmCondition2.Tag = "relay2";
            this.Btn_DeleteAlarmCondition2.Text = "Remove Alarm";
            this.Btn_DeleteAlarmCondition2.UseVisualStyleBackColor = true;
            this.Btn_DeleteAlarmCondition2.Click += new System.EventHandler(this.DeleteAlarmCondition_OnClick);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(128, 28);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "seconds";
            // 
            // Btn_AddAlarmCondition2
            // 
            this.Btn_AddAlarmCondition2.Location = new System.Drawing.Point(277, 15);
            this.Btn_AddAlarmCondition2.Name = "Btn_AddAlarmCondition2";
            this.Btn_AddAlarmCondition2.Size = new System.Drawing.Size(106, 23);
            this.Btn_AddAlarmCondition2.TabIndex = 7;
            this.Btn_AddAlarmCondition2.Tag = "relay2";
            this.Btn_AddAlarmCondition2.Text = "Add Alarm";
            this.Btn_AddAlarmCondition2.UseVisualStyleBackColor = true;
            this.Btn_AddAlarmCondition2.Click += new System.EventHandler(this.AddAlarmCondition_OnClick);
            // 
            // _ctrlStartupDelay2
            // 
            this._ctrlStartupDelay2.Location = new System.Drawing.Point(80, 25);
            this._ctrlStartupDelay2.MaxLength = 5;
            this._ctrlStartupDelay2.Name = "_ctrlStartupDelay2";
            this._ctrlStartupDelay2.Size = new System.Drawing.Size(42, 20);
            this._ctrlStartupDelay2.TabIndex = 14;
            this._ctrlStartupDelay2.Text = "1";
            this._ctrlStartupDelay2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlStartupDelay2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlStartupDelay2.Validated += new System.EventHandler(this.StartupDelay_OnValidated);
            this._ctrlStartupDelay2.Validating += new System.ComponentModel.CancelEventHandler(this.StartupDelay_OnValidating);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 28);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(72, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Startup delay:";
            // 
            // _btnProgram
            // 
            this._btnProgram.Enabled = false;
            this._btnProgram.Location = new System.Drawing.Point(350, 457);
            this._btnProgram.Name = "_btnProgram";
            this._btnProgram.Size = new System.Drawing.Size(141, 23);
            this._btnProgram.TabIndex = 6;
            this._btnProgram.Text = "Program Sensor";
            this._btnProgram.UseVisualStyleBackColor = true;
            this._btnProgram.Click += new System.EventHandler(this.Program_OnClick);
            // 
            // _btnConfigAlarmInfo
            // 
            this._btnConfigAlarmInfo.Location = new System.Drawing.Point(643, 26);
            this._btnConfigAlarmInfo.Name = "_btnConfigAlarmInfo";
            this._btnConfigAlarmInfo.Size = new System.Drawing.Size(178, 37);
            this._btnConfigAlarmInfo.TabIndex = 8;
            this._btnConfigAlarmInfo.Text = "Configure Alarm Parameters";
            this._btnConfigAlarmInfo.UseVisualStyleBackColor = true;
            this._btnConfigAlarmInfo.Click += new System.EventHandler(this.ConfigAlarmInfo_OnClick);
            // 
            // _ctrlStatus
            // 
            this._ctrlStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ctrlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._ctrlStatus.Location = new System.Drawing.Point(0, 488);
            this._ctrlStatus.Name = "_ctrlStatus";
            this._ctrlStatus.Size = new System.Drawing.Size(833, 20);
            this._ctrlStatus.TabIndex = 7;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(285, 38);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(66, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "TriVibe Rev.";
            // 
            // _ctrlTriVibeRevision
            // 
            this._ctrlTriVibeRevision.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ctrlTriVibeRevision.Location = new System.Drawing.Point(380, 33);
            this._ctrlTriVibeRevision.Name = "_ctrlTriVibeRevision";
            this._ctrlTriVibeRevision.Size = new System.Drawing.Size(72, 23);
            this._ctrlTriVibeRevision.TabIndex = 3;
            this._ctrlTriVibeRevision.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(285, 66);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(90, 13);
            this.label13.TabIndex = 3;
            this.label13.Text = "ELSAVIA Sensor Rev.";
            // 
            // _ctrlElsaviaDbRevision
            // 
            this._ctrlElsaviaDbRevision.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ctrlElsaviaDbRevision.Location = new System.Drawing.Point(380, 61);
            this._ctrlElsaviaDbRevision.Name = "_ctrlElsaviaDbRevision";
            this._ctrlElsaviaDbRevision.Size = new System.Drawing.Size(72, 23);
            this._ctrlElsaviaDbRevision.TabIndex = 3;
            this._ctrlElsaviaDbRevision.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _ctrlUseAdcOutput
            // 
            this._ctrlUseAdcOutput.AutoSize = true;
            this._ctrlUseAdcOutput.Location = new System.Drawing.Point(459, 34);
            this._ctrlUseAdcOutput.Name = "_ctrlUseAdcOutput";
            this._ctrlUseAdcOutput.Size = new System.Drawing.Size(119, 17);
            this._ctrlUseAdcOutput.TabIndex = 14;
            this._ctrlUseAdcOutput.Text = "Use 4-20mA Output";
            this._ctrlUseAdcOutput.UseVisualStyleBackColor = true;
            this._ctrlUseAdcOutput.CheckedChanged += new System.EventHandler(this.UseAdcOutput_CheckedChanged);
            // 
            // lblComPort
            // 
            this.lblComPort.AutoSize = true;
            this.lblComPort.Location = new System.Drawing.Point(6, 23);
            this.lblComPort.Name = "lblComPort";
            this.lblComPort.Size = new System.Drawing.Size(56, 13);
            this.lblComPort.TabIndex = 2;
            this.lblComPort.Text = "COM Port:";
            // 
            // _ctrlPortList
            // 
            this._ctrlPortList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlPortList.FormattingEnabled = true;
            this._ctrlPortList.Items.AddRange(new object[] {
            "COM1",
            "COM2",
            "COM3",
            "COM4",
            "COM5",
            "COM6"});
            this._ctrlPortList.Location = new System.Drawing.Point(64, 18);
            this._ctrlPortList.Name = "_ctrlPortList";
            this._ctrlPortList.Size = new System.Drawing.Size(67, 21);
            this._ctrlPortList.TabIndex = 3;
            this._ctrlPortList.SelectedIndexChanged += new System.EventHandler(this.PortList_OnSelectedIndexChanged);
            // 
            // _btnConnect
            // 
            this._btnConnect.Location = new System.Drawing.Point(137, 17);
            this._btnConnect.Name = "_btnConnect";
            this._btnConnect.Size = new System.Drawing.Size(75, 23);
            this._btnConnect.TabIndex = 4;
            this._btnConnect.Text = "Connect";
            this._btnConnect.UseVisualStyleBackColor = true;
            this._btnConnect.Click += new System.EventHandler(this.Connect_OnClick);
            // 
            // _ctrlShowOnlyCompitible
            // 
            this._ctrlShowOnlyCompitible.AutoSize = true;
            this._ctrlShowOnlyCompitible.Location = new System.Drawing.Point(7, 69);
            this._ctrlShowOnlyCompitible.Name = "_ctrlShowOnlyCompitible";
            this._ctrlShowOnlyCompitible.Size = new System.Drawing.Size(218, 17);
            this._ctrlShowOnlyCompitible.TabIndex = 14;
            this._ctrlShowOnlyCompitible.Text = "Show only TriVibe compatible COM ports";
            this._ctrlShowOnlyCompitible.UseVisualStyleBackColor = true;
            this._ctrlShowOnlyCompitible.CheckedChanged += new System.EventHandler(this.ShowOnlyCompitibleComPorts_OnCheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._ctrlUseRTSHandshake);
            this.groupBox1.Controls.Add(this._ctrlShowOnlyCompitible);
            this.groupBox1.Controls.Add(this._btnConnect);
            this.groupBox1.Controls.Add(this._ctrlPortList);
            this.groupBox1.Controls.Add(this.lblComPort);
            this.groupBox1.Location = new System.Drawing.Point(12, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(267, 100);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // _ctrlUseRTSHandshake
            // 
            this._ctrlUseRTSHandshake.AutoSize = true;
            this._ctrlUseRTSHandshake.Location = new System.Drawing.Point(7, 46);
            this._ctrlUseRTSHandshake.Name = "_ctrlUseRTSHandshake";
            this._ctrlUseRTSHandshake.Size = new System.Drawing.Size(126, 17);
            this._ctrlUseRTSHandshake.TabIndex = 15;
            this._ctrlUseRTSHandshake.Text = "Use RTS handshake";
            this._ctrlUseRTSHandshake.UseVisualStyleBackColor = true;
            this._ctrlUseRTSHandshake.CheckedChanged += new System.EventHandler(this.UseRTSHandshake_OnCheckedChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(589, 61);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(20, 13);
            this.label14.TabIndex = 32;
            this.label14.Text = "ips";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(458, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 31;
            this.label3.Text = "20mA Level:";
            // 
            // _ctrl20mALevel
            // 
            this._ctrl20mALevel.Location = new System.Drawing.Point(530, 58);
            this._ctrl20mALevel.MaxLength = 5;
            this._ctrl20mALevel.Name = "_ctrl20mALevel";
            this._ctrl20mALevel.Size = new System.Drawing.Size(53, 20);
            this._ctrl20mALevel.TabIndex = 33;
            this._ctrl20mALevel.Text = "1.000";
            this._ctrl20mALevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrl20mALevel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FloatValTextBox_OnKeyPress);
            this._ctrl20mALevel.Leave += new System.EventHandler(this.Level20mA_OnLeave);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(833, 508);
            this.Controls.Add(this._ctrl20mALevel);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._ctrlUseAdcOutput);
            this.Controls.Add(this._ctrlStatus);
            this.Controls.Add(this._btnConfigAlarmInfo);
            this.Controls.Add(this._btnProgram);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._MenuMain);
            this.Controls.Add(this._ctrlElsaviaDbRevision);
            this.Controls.Add(this.label13);
            this.Controls.Add(this._ctrlTriVibeRevision);
            this.Controls.Add(this.label11);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this._MenuMain;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TriVibe Configurator";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this._MenuMain.ResumeLayout(false);
            this._MenuMain.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
