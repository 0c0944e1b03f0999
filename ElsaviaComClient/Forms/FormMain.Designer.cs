using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GalroRa.ElsaviaComClient.Forms
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this._ctrlMainMenu = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_File_OpenDataFolder = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_File_LoadData = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this._ctrlMainMenu_File_Exit = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_Device_Connect = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_Device_Disconnect = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_Tools_Options = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlMainMenu_Help_About = new System.Windows.Forms.ToolStripMenuItem();
			this._btnSimulateData = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this._ctrlTemperature = new System.Windows.Forms.TextBox();
			this._ctrlTemperatureLabel = new System.Windows.Forms.Label();
			this._ctrlTabs = new System.Windows.Forms.TabControl();
			this._ctrlTabOveralls = new System.Windows.Forms.TabPage();
			this._ctrlTabRawData = new System.Windows.Forms.TabPage();
			this._ctrlTabFftData = new System.Windows.Forms.TabPage();
			this._ctrlTabMessages = new System.Windows.Forms.TabPage();
			this._ctrlMessages = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this._ctrlContextMenuMessages = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._cmMessages_Clear = new System.Windows.Forms.ToolStripMenuItem();
			this.dumpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._ctrlTabSignalAnalyzer1 = new System.Windows.Forms.TabPage();
			this._ctrlAlgoPanel1 = new System.Windows.Forms.Panel();
			this._ctrlTabSignalAnalyzer2 = new System.Windows.Forms.TabPage();
			this._ctrlAlgoPanel2 = new System.Windows.Forms.Panel();
			this._ctrlTabSignalAnalyzer3 = new System.Windows.Forms.TabPage();
			this._ctrlAlgoPanel3 = new System.Windows.Forms.Panel();
			this._lbSamples = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this._ctrlYDisplacementNameLabel = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this._ctrlYDisplacement = new System.Windows.Forms.Label();
			this._ctrlYVelocity = new System.Windows.Forms.Label();
			this._ctrlYAccel = new System.Windows.Forms.Label();
			this._ctrlYDisplacementLabel = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this._ctrlYVelocityLabel = new System.Windows.Forms.Label();
			this._ctrlYAccelLabel = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this._ctrlZDisplacementNameLabel = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this._ctrlZDisplacement = new System.Windows.Forms.Label();
			this._ctrlZVelocity = new System.Windows.Forms.Label();
			this._ctrlZAccel = new System.Windows.Forms.Label();
			this._ctrlZDisplacementLabel = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this._ctrlZAccelLabel = new System.Windows.Forms.Label();
			this._ctrlZVelocityLabel = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this._ctrlXAccel = new System.Windows.Forms.Label();
			this._ctrlXVelocity = new System.Windows.Forms.Label();
			this._ctrlXDisplacement = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this._ctrlXDisplacementNameLabel = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._ctrlXDisplacementLabel = new System.Windows.Forms.Label();
			this._ctrlXVelocityLabel = new System.Windows.Forms.Label();
			this._ctrlXAccelLabel = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._ctrlHighPassFrequency = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this._ctrlSensorTypeLabel = new System.Windows.Forms.Label();
			this._ctrlSensorType = new System.Windows.Forms.TextBox();
			this._ctrlStatusBar = new System.Windows.Forms.StatusStrip();
			this._ctrlStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlFiltersRange = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlLPStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlHPStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlFirStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlDecStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this._ctrlReadDataProgress = new System.Windows.Forms.ToolStripProgressBar();
			this._ctrlCurrentSensorLabel = new System.Windows.Forms.Label();
			this._ctrlCurrentSensor = new System.Windows.Forms.TextBox();
			this._ctrlSensorModeLabel = new System.Windows.Forms.Label();
			this._ctrlSensorMode = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this._ctrlLowPassFrequency = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._ctrlApplyFilters = new System.Windows.Forms.Button();
			this.grpFftSettings = new System.Windows.Forms.GroupBox();
			this._ctrlFres = new System.Windows.Forms.ComboBox();
			this._ctrlFmax = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._ctrlAvgNumber = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this._lbTime = new System.Windows.Forms.Label();
			this._btnFFTSettings = new System.Windows.Forms.Button();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this._ctrlAxis = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this._ctrlSensor = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripOpenDataFolder = new System.Windows.Forms.ToolStripButton();
			this.toolStripLoadData = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripEnableRaw = new System.Windows.Forms.ToolStripButton();
			this.toolStripDisplacement = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripUnits = new System.Windows.Forms.ToolStripDropDownButton();
			this.englishUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.metricUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripFilterSignal = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripConnect = new System.Windows.Forms.ToolStripButton();
			this.toolStripDisconnect = new System.Windows.Forms.ToolStripButton();
			this.toolStripPause = new System.Windows.Forms.ToolStripButton();
			this.label22 = new System.Windows.Forms.Label();
			this.ctrlDeviceType = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.ctrlSerialNumber = new System.Windows.Forms.Label();
			this.grpAirVibeSettings = new System.Windows.Forms.GroupBox();
			this._ctrlHwFilter = new System.Windows.Forms.ComboBox();
			this.label29 = new System.Windows.Forms.Label();
			this._ctrlAccLevel = new System.Windows.Forms.ComboBox();
			this.label24 = new System.Windows.Forms.Label();
			this._ctrlSensorRevision = new System.Windows.Forms.Label();
			this.grpFftSettings_Airvibe = new System.Windows.Forms.GroupBox();
			this.label27 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this._lbFres = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this._lbTimeMs = new System.Windows.Forms.Label();
			this._ctrlSamples = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this._ctrlMainMenu.SuspendLayout();
			this._ctrlTabs.SuspendLayout();
			this._ctrlTabMessages.SuspendLayout();
			this._ctrlContextMenuMessages.SuspendLayout();
			this._ctrlTabSignalAnalyzer1.SuspendLayout();
			this._ctrlTabSignalAnalyzer2.SuspendLayout();
			this._ctrlTabSignalAnalyzer3.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this._ctrlStatusBar.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpFftSettings.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.grpAirVibeSettings.SuspendLayout();
			this.grpFftSettings_Airvibe.SuspendLayout();
			this.SuspendLayout();
			// 
			// _ctrlMainMenu
			// 
			this._ctrlMainMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this._ctrlMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
			this._ctrlMainMenu.Location = new System.Drawing.Point(0, 0);
			this._ctrlMainMenu.Name = "_ctrlMainMenu";
			this._ctrlMainMenu.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
			this._ctrlMainMenu.Size = new System.Drawing.Size(1038, 24);
			this._ctrlMainMenu.TabIndex = 0;
			this._ctrlMainMenu.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._ctrlMainMenu_File_OpenDataFolder,
            this._ctrlMainMenu_File_LoadData,
            this.toolStripMenuItem1,
            this._ctrlMainMenu_File_Exit});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// _ctrlMainMenu_File_OpenDataFolder
			// 
			this._ctrlMainMenu_File_OpenDataFolder.Name = "_ctrlMainMenu_File_OpenDataFolder";
			this._ctrlMainMenu_File_OpenDataFolder.Size = new System.Drawing.Size(163, 22);
			this._ctrlMainMenu_File_OpenDataFolder.Text = "Open data folder";
			this._ctrlMainMenu_File_OpenDataFolder.Click += new System.EventHandler(this.OnClick_OpenDataFolder);
			// 
			// _ctrlMainMenu_File_LoadData
			// 
			this._ctrlMainMenu_File_LoadData.Name = "_ctrlMainMenu_File_LoadData";
			this._ctrlMainMenu_File_LoadData.Size = new System.Drawing.Size(163, 22);
			this._ctrlMainMenu_File_LoadData.Text = "Load log data ...";
			this._ctrlMainMenu_File_LoadData.Click += new System.EventHandler(this.LoadSaved_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(160, 6);
			// 
			// _ctrlMainMenu_File_Exit
			// 
			this._ctrlMainMenu_File_Exit.Name = "_ctrlMainMenu_File_Exit";
			this._ctrlMainMenu_File_Exit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
			this._ctrlMainMenu_File_Exit.Size = new System.Drawing.Size(163, 22);
			this._ctrlMainMenu_File_Exit.Text = "Exit";
			this._ctrlMainMenu_File_Exit.Click += new System.EventHandler(this.MainMenu_File_Exit_OnClick);
			// 
			// deviceToolStripMenuItem
			// 
			this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._ctrlMainMenu_Device_Connect,
            this._ctrlMainMenu_Device_Disconnect});
			this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
			this.deviceToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
			this.deviceToolStripMenuItem.Text = "Device";
			// 
			// _ctrlMainMenu_Device_Connect
			// 
			this._ctrlMainMenu_Device_Connect.Name = "_ctrlMainMenu_Device_Connect";
			this._ctrlMainMenu_Device_Connect.Size = new System.Drawing.Size(133, 22);
			this._ctrlMainMenu_Device_Connect.Text = "Connect";
			this._ctrlMainMenu_Device_Connect.Click += new System.EventHandler(this.OnClick_DeviceConnect);
			// 
			// _ctrlMainMenu_Device_Disconnect
			// 
			this._ctrlMainMenu_Device_Disconnect.Name = "_ctrlMainMenu_Device_Disconnect";
			this._ctrlMainMenu_Device_Disconnect.Size = new System.Drawing.Size(133, 22);
			this._ctrlMainMenu_Device_Disconnect.Text = "Disconnect";
			this._ctrlMainMenu_Device_Disconnect.Click += new System.EventHandler(this.OnClick_DeviceDisconnect);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._ctrlMainMenu_Tools_Options});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// _ctrlMainMenu_Tools_Options
			// 
			this._ctrlMainMenu_Tools_Options.Name = "_ctrlMainMenu_Tools_Options";
			this._ctrlMainMenu_Tools_Options.Size = new System.Drawing.Size(116, 22);
			this._ctrlMainMenu_Tools_Options.Text = "Options";
			this._ctrlMainMenu_Tools_Options.Click += new System.EventHandler(this.MainMenu_Tools_Options_OnClick);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._ctrlMainMenu_Help_About});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// _ctrlMainMenu_Help_About
			// 
			this._ctrlMainMenu_Help_About.Name = "_ctrlMainMenu_Help_About";
			this._ctrlMainMenu_Help_About.Size = new System.Drawing.Size(119, 22);
			this._ctrlMainMenu_Help_About.Text = "About ...";
			this._ctrlMainMenu_Help_About.Click += new System.EventHandler(this.MainMenu_Help_About_OnClick);
			// 
			// _btnSimulateData
			// 
			this._btnSimulateData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnSimulateData.Appearance = System.Windows.Forms.Appearance.Button;
			this._btnSimulateData.Enabled = false;
			this._btnSimulateData.Location = new System.Drawing.Point(12, 768);
			this._btnSimulateData.Name = "_btnSimulateData";
			this._btnSimulateData.Size = new System.Drawing.Size(119, 30);
			this._btnSimulateData.TabIndex = 6;
			this._btnSimulateData.Text = "Simulate data";
			this._btnSimulateData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._btnSimulateData.UseVisualStyleBackColor = true;
			this._btnSimulateData.Visible = false;
			this._btnSimulateData.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_SimulateData);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(732, 57);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(67, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Temperature";
			// 
			// _ctrlTemperature
			// 
			this._ctrlTemperature.Location = new System.Drawing.Point(814, 54);
			this._ctrlTemperature.MaxLength = 4;
			this._ctrlTemperature.Name = "_ctrlTemperature";
			this._ctrlTemperature.ReadOnly = true;
			this._ctrlTemperature.Size = new System.Drawing.Size(45, 20);
			this._ctrlTemperature.TabIndex = 8;
			this._ctrlTemperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _ctrlTemperatureLabel
			// 
			this._ctrlTemperatureLabel.AutoSize = true;
			this._ctrlTemperatureLabel.Location = new System.Drawing.Point(865, 57);
			this._ctrlTemperatureLabel.Name = "_ctrlTemperatureLabel";
			this._ctrlTemperatureLabel.Size = new System.Drawing.Size(17, 13);
			this._ctrlTemperatureLabel.TabIndex = 7;
			this._ctrlTemperatureLabel.Text = "°F";
			// 
			// _ctrlTabs
			// 
			this._ctrlTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._ctrlTabs.Controls.Add(this._ctrlTabOveralls);
			this._ctrlTabs.Controls.Add(this._ctrlTabRawData);
			this._ctrlTabs.Controls.Add(this._ctrlTabFftData);
			this._ctrlTabs.Controls.Add(this._ctrlTabMessages);
			this._ctrlTabs.Controls.Add(this._ctrlTabSignalAnalyzer1);
			this._ctrlTabs.Controls.Add(this._ctrlTabSignalAnalyzer2);
			this._ctrlTabs.Controls.Add(this._ctrlTabSignalAnalyzer3);
			this._ctrlTabs.Location = new System.Drawing.Point(147, 152);
			this._ctrlTabs.Name = "_ctrlTabs";
			this._ctrlTabs.SelectedIndex = 0;
			this._ctrlTabs.Size = new System.Drawing.Size(891, 657);
			this._ctrlTabs.TabIndex = 9;
			this._ctrlTabs.SelectedIndexChanged += new System.EventHandler(this._ctrlTabs_SelectedIndexChanged);
			// 
			// _ctrlTabOveralls
			// 
			this._ctrlTabOveralls.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabOveralls.Name = "_ctrlTabOveralls";
			this._ctrlTabOveralls.Padding = new System.Windows.Forms.Padding(3);
			this._ctrlTabOveralls.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabOveralls.TabIndex = 0;
			this._ctrlTabOveralls.Text = "A/V/D Overalls";
			this._ctrlTabOveralls.UseVisualStyleBackColor = true;
			// 
			// _ctrlTabRawData
			// 
			this._ctrlTabRawData.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabRawData.Name = "_ctrlTabRawData";
			this._ctrlTabRawData.Padding = new System.Windows.Forms.Padding(3);
			this._ctrlTabRawData.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabRawData.TabIndex = 1;
			this._ctrlTabRawData.Text = "Raw data";
			this._ctrlTabRawData.UseVisualStyleBackColor = true;
			// 
			// _ctrlTabFftData
			// 
			this._ctrlTabFftData.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabFftData.Name = "_ctrlTabFftData";
			this._ctrlTabFftData.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabFftData.TabIndex = 3;
			this._ctrlTabFftData.Text = "FFT";
			this._ctrlTabFftData.UseVisualStyleBackColor = true;
			// 
			// _ctrlTabMessages
			// 
			this._ctrlTabMessages.Controls.Add(this._ctrlMessages);
			this._ctrlTabMessages.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabMessages.Name = "_ctrlTabMessages";
			this._ctrlTabMessages.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabMessages.TabIndex = 2;
			this._ctrlTabMessages.Text = "Messages";
			this._ctrlTabMessages.UseVisualStyleBackColor = true;
			// 
			// _ctrlMessages
			// 
			this._ctrlMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this._ctrlMessages.ContextMenuStrip = this._ctrlContextMenuMessages;
			this._ctrlMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ctrlMessages.GridLines = true;
			this._ctrlMessages.HideSelection = false;
			this._ctrlMessages.Location = new System.Drawing.Point(0, 0);
			this._ctrlMessages.Name = "_ctrlMessages";
			this._ctrlMessages.Size = new System.Drawing.Size(883, 631);
			this._ctrlMessages.TabIndex = 0;
			this._ctrlMessages.UseCompatibleStateImageBehavior = false;
			this._ctrlMessages.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Date/time";
			this.columnHeader1.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Message";
			this.columnHeader2.Width = 600;
			// 
			// _ctrlContextMenuMessages
			// 
			this._ctrlContextMenuMessages.ImageScalingSize = new System.Drawing.Size(20, 20);
			this._ctrlContextMenuMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cmMessages_Clear,
            this.dumpToolStripMenuItem});
			this._ctrlContextMenuMessages.Name = "_ctrlContextMenuMessages";
			this._ctrlContextMenuMessages.Size = new System.Drawing.Size(108, 48);
			// 
			// _cmMessages_Clear
			// 
			this._cmMessages_Clear.Name = "_cmMessages_Clear";
			this._cmMessages_Clear.Size = new System.Drawing.Size(107, 22);
			this._cmMessages_Clear.Text = "Clear";
			this._cmMessages_Clear.Click += new System.EventHandler(this.OnClick_cmMessagesClear);
			// 
			// dumpToolStripMenuItem
			// 
			this.dumpToolStripMenuItem.Name = "dumpToolStripMenuItem";
			this.dumpToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			this.dumpToolStripMenuItem.Text = "Dump";
			this.dumpToolStripMenuItem.Click += new System.EventHandler(this.dumpToolStripMenuItem_Click);
			// 
			// _ctrlTabSignalAnalyzer1
			// 
			this._ctrlTabSignalAnalyzer1.AutoScroll = true;
			this._ctrlTabSignalAnalyzer1.Controls.Add(this._ctrlAlgoPanel1);
			this._ctrlTabSignalAnalyzer1.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabSignalAnalyzer1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlTabSignalAnalyzer1.Name = "_ctrlTabSignalAnalyzer1";
			this._ctrlTabSignalAnalyzer1.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabSignalAnalyzer1.TabIndex = 4;
			this._ctrlTabSignalAnalyzer1.Text = "Axis 1 Analyzer";
			this._ctrlTabSignalAnalyzer1.UseVisualStyleBackColor = true;
			// 
			// _ctrlAlgoPanel1
			// 
			this._ctrlAlgoPanel1.Location = new System.Drawing.Point(2, 3);
			this._ctrlAlgoPanel1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlAlgoPanel1.Name = "_ctrlAlgoPanel1";
			this._ctrlAlgoPanel1.Size = new System.Drawing.Size(150, 81);
			this._ctrlAlgoPanel1.TabIndex = 0;
			// 
			// _ctrlTabSignalAnalyzer2
			// 
			this._ctrlTabSignalAnalyzer2.AutoScroll = true;
			this._ctrlTabSignalAnalyzer2.Controls.Add(this._ctrlAlgoPanel2);
			this._ctrlTabSignalAnalyzer2.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabSignalAnalyzer2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlTabSignalAnalyzer2.Name = "_ctrlTabSignalAnalyzer2";
			this._ctrlTabSignalAnalyzer2.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabSignalAnalyzer2.TabIndex = 5;
			this._ctrlTabSignalAnalyzer2.Text = "Axis 2 Analyzer";
			this._ctrlTabSignalAnalyzer2.UseVisualStyleBackColor = true;
			// 
			// _ctrlAlgoPanel2
			// 
			this._ctrlAlgoPanel2.Location = new System.Drawing.Point(2, 3);
			this._ctrlAlgoPanel2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlAlgoPanel2.Name = "_ctrlAlgoPanel2";
			this._ctrlAlgoPanel2.Size = new System.Drawing.Size(150, 81);
			this._ctrlAlgoPanel2.TabIndex = 0;
			// 
			// _ctrlTabSignalAnalyzer3
			// 
			this._ctrlTabSignalAnalyzer3.AutoScroll = true;
			this._ctrlTabSignalAnalyzer3.Controls.Add(this._ctrlAlgoPanel3);
			this._ctrlTabSignalAnalyzer3.Location = new System.Drawing.Point(4, 22);
			this._ctrlTabSignalAnalyzer3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlTabSignalAnalyzer3.Name = "_ctrlTabSignalAnalyzer3";
			this._ctrlTabSignalAnalyzer3.Size = new System.Drawing.Size(883, 631);
			this._ctrlTabSignalAnalyzer3.TabIndex = 6;
			this._ctrlTabSignalAnalyzer3.Text = "Axis 3 Analyzer";
			this._ctrlTabSignalAnalyzer3.UseVisualStyleBackColor = true;
			// 
			// _ctrlAlgoPanel3
			// 
			this._ctrlAlgoPanel3.Location = new System.Drawing.Point(2, 3);
			this._ctrlAlgoPanel3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlAlgoPanel3.Name = "_ctrlAlgoPanel3";
			this._ctrlAlgoPanel3.Size = new System.Drawing.Size(150, 81);
			this._ctrlAlgoPanel3.TabIndex = 0;
			// 
			// _lbSamples
			// 
			this._lbSamples.ForeColor = System.Drawing.SystemColors.InfoText;
			this._lbSamples.Location = new System.Drawing.Point(62, 100);
			this._lbSamples.Name = "_lbSamples";
			this._lbSamples.Size = new System.Drawing.Size(58, 13);
			this._lbSamples.TabIndex = 10;
			this._lbSamples.Text = "Samples";
			this._lbSamples.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(138, 53);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(0, 13);
			this.label8.TabIndex = 10;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this._ctrlYDisplacementNameLabel);
			this.groupBox3.Controls.Add(this.label13);
			this.groupBox3.Controls.Add(this._ctrlYDisplacement);
			this.groupBox3.Controls.Add(this._ctrlYVelocity);
			this.groupBox3.Controls.Add(this._ctrlYAccel);
			this.groupBox3.Controls.Add(this._ctrlYDisplacementLabel);
			this.groupBox3.Controls.Add(this.label17);
			this.groupBox3.Controls.Add(this._ctrlYVelocityLabel);
			this.groupBox3.Controls.Add(this._ctrlYAccelLabel);
			this.groupBox3.Location = new System.Drawing.Point(147, 53);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(188, 91);
			this.groupBox3.TabIndex = 16;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Axis #1";
			// 
			// _ctrlYDisplacementNameLabel
			// 
			this._ctrlYDisplacementNameLabel.AutoSize = true;
			this._ctrlYDisplacementNameLabel.Location = new System.Drawing.Point(6, 63);
			this._ctrlYDisplacementNameLabel.Name = "_ctrlYDisplacementNameLabel";
			this._ctrlYDisplacementNameLabel.Size = new System.Drawing.Size(33, 13);
			this._ctrlYDisplacementNameLabel.TabIndex = 10;
			this._ctrlYDisplacementNameLabel.Text = "Displ.";
			this._ctrlYDisplacementNameLabel.Visible = false;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(6, 39);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(37, 13);
			this.label13.TabIndex = 10;
			this.label13.Text = "Veloc.";
			// 
			// _ctrlYDisplacement
			// 
			this._ctrlYDisplacement.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlYDisplacement.Location = new System.Drawing.Point(49, 59);
			this._ctrlYDisplacement.Name = "_ctrlYDisplacement";
			this._ctrlYDisplacement.Size = new System.Drawing.Size(62, 23);
			this._ctrlYDisplacement.TabIndex = 10;
			this._ctrlYDisplacement.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._ctrlYDisplacement.Visible = false;
			// 
			// _ctrlYVelocity
			// 
			this._ctrlYVelocity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlYVelocity.Location = new System.Drawing.Point(49, 34);
			this._ctrlYVelocity.Name = "_ctrlYVelocity";
			this._ctrlYVelocity.Size = new System.Drawing.Size(62, 23);
			this._ctrlYVelocity.TabIndex = 10;
			this._ctrlYVelocity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlYAccel
			// 
			this._ctrlYAccel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlYAccel.Location = new System.Drawing.Point(49, 11);
			this._ctrlYAccel.Name = "_ctrlYAccel";
			this._ctrlYAccel.Size = new System.Drawing.Size(62, 23);
			this._ctrlYAccel.TabIndex = 10;
			this._ctrlYAccel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlYDisplacementLabel
			// 
			this._ctrlYDisplacementLabel.AutoSize = true;
			this._ctrlYDisplacementLabel.Location = new System.Drawing.Point(117, 63);
			this._ctrlYDisplacementLabel.Name = "_ctrlYDisplacementLabel";
			this._ctrlYDisplacementLabel.Size = new System.Drawing.Size(56, 13);
			this._ctrlYDisplacementLabel.TabIndex = 10;
			this._ctrlYDisplacementLabel.Text = "mils Pk-Pk";
			this._ctrlYDisplacementLabel.Visible = false;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(6, 16);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(37, 13);
			this.label17.TabIndex = 10;
			this.label17.Text = "Accel.";
			// 
			// _ctrlYVelocityLabel
			// 
			this._ctrlYVelocityLabel.AutoSize = true;
			this._ctrlYVelocityLabel.Location = new System.Drawing.Point(117, 39);
			this._ctrlYVelocityLabel.Name = "_ctrlYVelocityLabel";
			this._ctrlYVelocityLabel.Size = new System.Drawing.Size(52, 13);
			this._ctrlYVelocityLabel.TabIndex = 10;
			this._ctrlYVelocityLabel.Text = "in/s RMS";
			// 
			// _ctrlYAccelLabel
			// 
			this._ctrlYAccelLabel.AutoSize = true;
			this._ctrlYAccelLabel.Location = new System.Drawing.Point(117, 16);
			this._ctrlYAccelLabel.Name = "_ctrlYAccelLabel";
			this._ctrlYAccelLabel.Size = new System.Drawing.Size(57, 13);
			this._ctrlYAccelLabel.TabIndex = 10;
			this._ctrlYAccelLabel.Text = "in/ss RMS";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this._ctrlZDisplacementNameLabel);
			this.groupBox4.Controls.Add(this.label19);
			this.groupBox4.Controls.Add(this._ctrlZDisplacement);
			this.groupBox4.Controls.Add(this._ctrlZVelocity);
			this.groupBox4.Controls.Add(this._ctrlZAccel);
			this.groupBox4.Controls.Add(this._ctrlZDisplacementLabel);
			this.groupBox4.Controls.Add(this.label23);
			this.groupBox4.Controls.Add(this._ctrlZAccelLabel);
			this.groupBox4.Controls.Add(this._ctrlZVelocityLabel);
			this.groupBox4.Location = new System.Drawing.Point(534, 54);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(187, 91);
			this.groupBox4.TabIndex = 16;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Axis #3";
			// 
			// _ctrlZDisplacementNameLabel
			// 
			this._ctrlZDisplacementNameLabel.AutoSize = true;
			this._ctrlZDisplacementNameLabel.Location = new System.Drawing.Point(6, 63);
			this._ctrlZDisplacementNameLabel.Name = "_ctrlZDisplacementNameLabel";
			this._ctrlZDisplacementNameLabel.Size = new System.Drawing.Size(33, 13);
			this._ctrlZDisplacementNameLabel.TabIndex = 10;
			this._ctrlZDisplacementNameLabel.Text = "Displ.";
			this._ctrlZDisplacementNameLabel.Visible = false;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(6, 39);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(37, 13);
			this.label19.TabIndex = 10;
			this.label19.Text = "Veloc.";
			// 
			// _ctrlZDisplacement
			// 
			this._ctrlZDisplacement.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlZDisplacement.Location = new System.Drawing.Point(49, 59);
			this._ctrlZDisplacement.Name = "_ctrlZDisplacement";
			this._ctrlZDisplacement.Size = new System.Drawing.Size(62, 23);
			this._ctrlZDisplacement.TabIndex = 10;
			this._ctrlZDisplacement.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._ctrlZDisplacement.Visible = false;
			// 
			// _ctrlZVelocity
			// 
			this._ctrlZVelocity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlZVelocity.Location = new System.Drawing.Point(49, 34);
			this._ctrlZVelocity.Name = "_ctrlZVelocity";
			this._ctrlZVelocity.Size = new System.Drawing.Size(62, 23);
			this._ctrlZVelocity.TabIndex = 10;
			this._ctrlZVelocity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlZAccel
			// 
			this._ctrlZAccel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlZAccel.Location = new System.Drawing.Point(49, 11);
			this._ctrlZAccel.Name = "_ctrlZAccel";
			this._ctrlZAccel.Size = new System.Drawing.Size(62, 23);
			this._ctrlZAccel.TabIndex = 10;
			this._ctrlZAccel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlZDisplacementLabel
			// 
			this._ctrlZDisplacementLabel.AutoSize = true;
			this._ctrlZDisplacementLabel.Location = new System.Drawing.Point(116, 63);
			this._ctrlZDisplacementLabel.Name = "_ctrlZDisplacementLabel";
			this._ctrlZDisplacementLabel.Size = new System.Drawing.Size(56, 13);
			this._ctrlZDisplacementLabel.TabIndex = 10;
			this._ctrlZDisplacementLabel.Text = "mils Pk-Pk";
			this._ctrlZDisplacementLabel.Visible = false;
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(6, 16);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(37, 13);
			this.label23.TabIndex = 10;
			this.label23.Text = "Accel.";
			// 
			// _ctrlZAccelLabel
			// 
			this._ctrlZAccelLabel.AutoSize = true;
			this._ctrlZAccelLabel.Location = new System.Drawing.Point(116, 16);
			this._ctrlZAccelLabel.Name = "_ctrlZAccelLabel";
			this._ctrlZAccelLabel.Size = new System.Drawing.Size(57, 13);
			this._ctrlZAccelLabel.TabIndex = 10;
			this._ctrlZAccelLabel.Text = "in/ss RMS";
			// 
			// _ctrlZVelocityLabel
			// 
			this._ctrlZVelocityLabel.AutoSize = true;
			this._ctrlZVelocityLabel.Location = new System.Drawing.Point(116, 39);
			this._ctrlZVelocityLabel.Name = "_ctrlZVelocityLabel";
			this._ctrlZVelocityLabel.Size = new System.Drawing.Size(52, 13);
			this._ctrlZVelocityLabel.TabIndex = 10;
			this._ctrlZVelocityLabel.Text = "in/s RMS";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 16);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(37, 13);
			this.label9.TabIndex = 10;
			this.label9.Text = "Accel.";
			// 
			// _ctrlXAccel
			// 
			this._ctrlXAccel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlXAccel.Location = new System.Drawing.Point(49, 11);
			this._ctrlXAccel.Name = "_ctrlXAccel";
			this._ctrlXAccel.Size = new System.Drawing.Size(62, 23);
			this._ctrlXAccel.TabIndex = 10;
			this._ctrlXAccel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlXVelocity
			// 
			this._ctrlXVelocity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlXVelocity.Location = new System.Drawing.Point(49, 34);
			this._ctrlXVelocity.Name = "_ctrlXVelocity";
			this._ctrlXVelocity.Size = new System.Drawing.Size(62, 23);
			this._ctrlXVelocity.TabIndex = 10;
			this._ctrlXVelocity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlXDisplacement
			// 
			this._ctrlXDisplacement.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlXDisplacement.Location = new System.Drawing.Point(49, 59);
			this._ctrlXDisplacement.Name = "_ctrlXDisplacement";
			this._ctrlXDisplacement.Size = new System.Drawing.Size(62, 23);
			this._ctrlXDisplacement.TabIndex = 10;
			this._ctrlXDisplacement.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._ctrlXDisplacement.Visible = false;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(6, 39);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(37, 13);
			this.label10.TabIndex = 10;
			this.label10.Text = "Veloc.";
			// 
			// _ctrlXDisplacementNameLabel
			// 
			this._ctrlXDisplacementNameLabel.AutoSize = true;
			this._ctrlXDisplacementNameLabel.Location = new System.Drawing.Point(6, 63);
			this._ctrlXDisplacementNameLabel.Name = "_ctrlXDisplacementNameLabel";
			this._ctrlXDisplacementNameLabel.Size = new System.Drawing.Size(33, 13);
			this._ctrlXDisplacementNameLabel.TabIndex = 10;
			this._ctrlXDisplacementNameLabel.Text = "Displ.";
			this._ctrlXDisplacementNameLabel.Visible = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._ctrlXDisplacementNameLabel);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this._ctrlXDisplacement);
			this.groupBox2.Controls.Add(this._ctrlXVelocity);
			this.groupBox2.Controls.Add(this._ctrlXAccel);
			this.groupBox2.Controls.Add(this._ctrlXDisplacementLabel);
			this.groupBox2.Controls.Add(this._ctrlXVelocityLabel);
			this.groupBox2.Controls.Add(this._ctrlXAccelLabel);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Location = new System.Drawing.Point(341, 54);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(187, 90);
			this.groupBox2.TabIndex = 16;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Axis #2";
			// 
			// _ctrlXDisplacementLabel
			// 
			this._ctrlXDisplacementLabel.AutoSize = true;
			this._ctrlXDisplacementLabel.Location = new System.Drawing.Point(117, 63);
			this._ctrlXDisplacementLabel.Name = "_ctrlXDisplacementLabel";
			this._ctrlXDisplacementLabel.Size = new System.Drawing.Size(56, 13);
			this._ctrlXDisplacementLabel.TabIndex = 10;
			this._ctrlXDisplacementLabel.Text = "mils Pk-Pk";
			this._ctrlXDisplacementLabel.Visible = false;
			// 
			// _ctrlXVelocityLabel
			// 
			this._ctrlXVelocityLabel.AutoSize = true;
			this._ctrlXVelocityLabel.Location = new System.Drawing.Point(117, 39);
			this._ctrlXVelocityLabel.Name = "_ctrlXVelocityLabel";
			this._ctrlXVelocityLabel.Size = new System.Drawing.Size(52, 13);
			this._ctrlXVelocityLabel.TabIndex = 10;
			this._ctrlXVelocityLabel.Text = "in/s RMS";
			// 
			// _ctrlXAccelLabel
			// 
			this._ctrlXAccelLabel.AutoSize = true;
			this._ctrlXAccelLabel.Location = new System.Drawing.Point(117, 16);
			this._ctrlXAccelLabel.Name = "_ctrlXAccelLabel";
			this._ctrlXAccelLabel.Size = new System.Drawing.Size(57, 13);
			this._ctrlXAccelLabel.TabIndex = 10;
			this._ctrlXAccelLabel.Text = "in/ss RMS";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label14.Location = new System.Drawing.Point(6, 18);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(53, 13);
			this.label14.TabIndex = 10;
			this.label14.Text = "Low Pass";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(6, 65);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "High Pass";
			// 
			// _ctrlHighPassFrequency
			// 
			this._ctrlHighPassFrequency.Location = new System.Drawing.Point(9, 81);
			this._ctrlHighPassFrequency.MaxLength = 6;
			this._ctrlHighPassFrequency.Name = "_ctrlHighPassFrequency";
			this._ctrlHighPassFrequency.Size = new System.Drawing.Size(56, 20);
			this._ctrlHighPassFrequency.TabIndex = 17;
			this._ctrlHighPassFrequency.Text = "1.5";
			this._ctrlHighPassFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._ctrlHighPassFrequency.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CutoffFrequency_OnKeyPress);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label4.Location = new System.Drawing.Point(71, 84);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 13);
			this.label4.TabIndex = 10;
			this.label4.Text = "Hz";
			// 
			// _ctrlSensorTypeLabel
			// 
			this._ctrlSensorTypeLabel.AutoSize = true;
			this._ctrlSensorTypeLabel.Location = new System.Drawing.Point(732, 81);
			this._ctrlSensorTypeLabel.Name = "_ctrlSensorTypeLabel";
			this._ctrlSensorTypeLabel.Size = new System.Drawing.Size(70, 13);
			this._ctrlSensorTypeLabel.TabIndex = 7;
			this._ctrlSensorTypeLabel.Text = "Sensor Type:";
			// 
			// _ctrlSensorType
			// 
			this._ctrlSensorType.Location = new System.Drawing.Point(814, 78);
			this._ctrlSensorType.MaxLength = 4;
			this._ctrlSensorType.Name = "_ctrlSensorType";
			this._ctrlSensorType.ReadOnly = true;
			this._ctrlSensorType.Size = new System.Drawing.Size(91, 20);
			this._ctrlSensorType.TabIndex = 8;
			this._ctrlSensorType.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _ctrlStatusBar
			// 
			this._ctrlStatusBar.ImageScalingSize = new System.Drawing.Size(20, 20);
			this._ctrlStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._ctrlStatus,
            this._ctrlFiltersRange,
            this._ctrlLPStatus,
            this._ctrlHPStatus,
            this._ctrlFirStatus,
            this._ctrlDecStatus,
            this.toolStripStatusLabel1,
            this._ctrlReadDataProgress});
			this._ctrlStatusBar.Location = new System.Drawing.Point(0, 801);
			this._ctrlStatusBar.Name = "_ctrlStatusBar";
			this._ctrlStatusBar.Size = new System.Drawing.Size(1038, 34);
			this._ctrlStatusBar.TabIndex = 22;
			this._ctrlStatusBar.Text = "statusStrip1";
			// 
			// _ctrlStatus
			// 
			this._ctrlStatus.Margin = new System.Windows.Forms.Padding(0, 3, 5, 2);
			this._ctrlStatus.Name = "_ctrlStatus";
			this._ctrlStatus.Size = new System.Drawing.Size(534, 29);
			this._ctrlStatus.Spring = true;
			this._ctrlStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _ctrlFiltersRange
			// 
			this._ctrlFiltersRange.AutoSize = false;
			this._ctrlFiltersRange.Name = "_ctrlFiltersRange";
			this._ctrlFiltersRange.Size = new System.Drawing.Size(140, 29);
			this._ctrlFiltersRange.Text = "-";
			// 
			// _ctrlLPStatus
			// 
			this._ctrlLPStatus.AutoSize = false;
			this._ctrlLPStatus.ForeColor = System.Drawing.Color.Gray;
			this._ctrlLPStatus.Name = "_ctrlLPStatus";
			this._ctrlLPStatus.Size = new System.Drawing.Size(20, 29);
			this._ctrlLPStatus.Text = "LP";
			// 
			// _ctrlHPStatus
			// 
			this._ctrlHPStatus.AutoSize = false;
			this._ctrlHPStatus.ForeColor = System.Drawing.Color.Gray;
			this._ctrlHPStatus.Name = "_ctrlHPStatus";
			this._ctrlHPStatus.Size = new System.Drawing.Size(23, 29);
			this._ctrlHPStatus.Text = "HP";
			// 
			// _ctrlFirStatus
			// 
			this._ctrlFirStatus.AutoSize = false;
			this._ctrlFirStatus.BackColor = System.Drawing.SystemColors.Control;
			this._ctrlFirStatus.ForeColor = System.Drawing.Color.Gray;
			this._ctrlFirStatus.Margin = new System.Windows.Forms.Padding(0, 3, 5, 2);
			this._ctrlFirStatus.Name = "_ctrlFirStatus";
			this._ctrlFirStatus.Size = new System.Drawing.Size(30, 29);
			this._ctrlFirStatus.Text = "FIR";
			// 
			// _ctrlDecStatus
			// 
			this._ctrlDecStatus.AutoSize = false;
			this._ctrlDecStatus.ForeColor = System.Drawing.Color.Gray;
			this._ctrlDecStatus.Name = "_ctrlDecStatus";
			this._ctrlDecStatus.Size = new System.Drawing.Size(29, 29);
			this._ctrlDecStatus.Text = "DEC";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(0, 3, 2, 2);
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(52, 29);
			this.toolStripStatusLabel1.Text = "Progress";
			// 
			// _ctrlReadDataProgress
			// 
			this._ctrlReadDataProgress.Name = "_ctrlReadDataProgress";
			this._ctrlReadDataProgress.Size = new System.Drawing.Size(150, 28);
			// 
			// _ctrlCurrentSensorLabel
			// 
			this._ctrlCurrentSensorLabel.AutoSize = true;
			this._ctrlCurrentSensorLabel.Location = new System.Drawing.Point(732, 106);
			this._ctrlCurrentSensorLabel.Name = "_ctrlCurrentSensorLabel";
			this._ctrlCurrentSensorLabel.Size = new System.Drawing.Size(80, 13);
			this._ctrlCurrentSensorLabel.TabIndex = 7;
			this._ctrlCurrentSensorLabel.Text = "Current Sensor:";
			// 
			// _ctrlCurrentSensor
			// 
			this._ctrlCurrentSensor.Location = new System.Drawing.Point(814, 103);
			this._ctrlCurrentSensor.MaxLength = 4;
			this._ctrlCurrentSensor.Name = "_ctrlCurrentSensor";
			this._ctrlCurrentSensor.ReadOnly = true;
			this._ctrlCurrentSensor.Size = new System.Drawing.Size(91, 20);
			this._ctrlCurrentSensor.TabIndex = 8;
			this._ctrlCurrentSensor.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _ctrlSensorModeLabel
			// 
			this._ctrlSensorModeLabel.AutoSize = true;
			this._ctrlSensorModeLabel.Location = new System.Drawing.Point(732, 132);
			this._ctrlSensorModeLabel.Name = "_ctrlSensorModeLabel";
			this._ctrlSensorModeLabel.Size = new System.Drawing.Size(37, 13);
			this._ctrlSensorModeLabel.TabIndex = 7;
			this._ctrlSensorModeLabel.Text = "Mode:";
			// 
			// _ctrlSensorMode
			// 
			this._ctrlSensorMode.Location = new System.Drawing.Point(814, 129);
			this._ctrlSensorMode.MaxLength = 4;
			this._ctrlSensorMode.Name = "_ctrlSensorMode";
			this._ctrlSensorMode.ReadOnly = true;
			this._ctrlSensorMode.Size = new System.Drawing.Size(91, 20);
			this._ctrlSensorMode.TabIndex = 8;
			this._ctrlSensorMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(10, 136);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(51, 13);
			this.label15.TabIndex = 7;
			this.label15.Text = "Revision:";
			// 
			// _ctrlLowPassFrequency
			// 
			this._ctrlLowPassFrequency.Location = new System.Drawing.Point(9, 34);
			this._ctrlLowPassFrequency.MaxLength = 6;
			this._ctrlLowPassFrequency.Name = "_ctrlLowPassFrequency";
			this._ctrlLowPassFrequency.Size = new System.Drawing.Size(55, 20);
			this._ctrlLowPassFrequency.TabIndex = 24;
			this._ctrlLowPassFrequency.Text = "1500.0";
			this._ctrlLowPassFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._ctrlLowPassFrequency.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CutoffFrequency_OnKeyPress);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label16.Location = new System.Drawing.Point(70, 37);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(20, 13);
			this.label16.TabIndex = 23;
			this.label16.Text = "Hz";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Controls.Add(this._ctrlApplyFilters);
			this.groupBox1.Controls.Add(this._ctrlLowPassFrequency);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label16);
			this.groupBox1.Controls.Add(this.label14);
			this.groupBox1.Controls.Add(this._ctrlHighPassFrequency);
			this.groupBox1.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.groupBox1.Location = new System.Drawing.Point(10, 442);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(135, 142);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Filters";
			// 
			// _ctrlApplyFilters
			// 
			this._ctrlApplyFilters.ForeColor = System.Drawing.SystemColors.WindowText;
			this._ctrlApplyFilters.Location = new System.Drawing.Point(9, 112);
			this._ctrlApplyFilters.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlApplyFilters.Name = "_ctrlApplyFilters";
			this._ctrlApplyFilters.Size = new System.Drawing.Size(56, 20);
			this._ctrlApplyFilters.TabIndex = 25;
			this._ctrlApplyFilters.Text = "Apply";
			this._ctrlApplyFilters.UseVisualStyleBackColor = true;
			this._ctrlApplyFilters.Click += new System.EventHandler(this.ApplyFilters_OnClick);
			// 
			// grpFftSettings
			// 
			this.grpFftSettings.Controls.Add(this._ctrlFres);
			this.grpFftSettings.Controls.Add(this._ctrlFmax);
			this.grpFftSettings.Controls.Add(this.label5);
			this.grpFftSettings.Controls.Add(this.label2);
			this.grpFftSettings.Controls.Add(this._ctrlAvgNumber);
			this.grpFftSettings.Controls.Add(this.label20);
			this.grpFftSettings.Controls.Add(this.label21);
			this.grpFftSettings.Controls.Add(this.label18);
			this.grpFftSettings.Controls.Add(this._lbTime);
			this.grpFftSettings.Controls.Add(this._lbSamples);
			this.grpFftSettings.Controls.Add(this._btnFFTSettings);
			this.grpFftSettings.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.grpFftSettings.Location = new System.Drawing.Point(10, 185);
			this.grpFftSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.grpFftSettings.Name = "grpFftSettings";
			this.grpFftSettings.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.grpFftSettings.Size = new System.Drawing.Size(135, 172);
			this.grpFftSettings.TabIndex = 26;
			this.grpFftSettings.TabStop = false;
			this.grpFftSettings.Text = "FFT Settings";
			// 
			// _ctrlFres
			// 
			this._ctrlFres.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlFres.FormattingEnabled = true;
			this._ctrlFres.Location = new System.Drawing.Point(61, 45);
			this._ctrlFres.Name = "_ctrlFres";
			this._ctrlFres.Size = new System.Drawing.Size(63, 21);
			this._ctrlFres.TabIndex = 22;
			// 
			// _ctrlFmax
			// 
			this._ctrlFmax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlFmax.FormattingEnabled = true;
			this._ctrlFmax.Location = new System.Drawing.Point(61, 20);
			this._ctrlFmax.Name = "_ctrlFmax";
			this._ctrlFmax.Size = new System.Drawing.Size(63, 21);
			this._ctrlFmax.TabIndex = 22;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label5.Location = new System.Drawing.Point(4, 126);
			this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 13);
			this.label5.TabIndex = 21;
			this.label5.Text = "Time[sec]";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label2.Location = new System.Drawing.Point(4, 100);
			this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(47, 13);
			this.label2.TabIndex = 20;
			this.label2.Text = "Samples";
			// 
			// _ctrlAvgNumber
			// 
			this._ctrlAvgNumber.Location = new System.Drawing.Point(92, 69);
			this._ctrlAvgNumber.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._ctrlAvgNumber.MaxLength = 2;
			this._ctrlAvgNumber.Name = "_ctrlAvgNumber";
			this._ctrlAvgNumber.Size = new System.Drawing.Size(32, 20);
			this._ctrlAvgNumber.TabIndex = 17;
			this._ctrlAvgNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._ctrlAvgNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AvgNumber_OnKeyPress);
			this._ctrlAvgNumber.Leave += new System.EventHandler(this.AvgNumber_OnLeave);
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label20.Location = new System.Drawing.Point(4, 74);
			this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(87, 13);
			this.label20.TabIndex = 16;
			this.label20.Text = "Average Number";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label21.Location = new System.Drawing.Point(4, 48);
			this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(48, 13);
			this.label21.TabIndex = 14;
			this.label21.Text = "FFT Res";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label18.Location = new System.Drawing.Point(4, 22);
			this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(51, 13);
			this.label18.TabIndex = 11;
			this.label18.Text = "Freq Max";
			// 
			// _lbTime
			// 
			this._lbTime.ForeColor = System.Drawing.SystemColors.InfoText;
			this._lbTime.Location = new System.Drawing.Point(54, 126);
			this._lbTime.Name = "_lbTime";
			this._lbTime.Size = new System.Drawing.Size(65, 13);
			this._lbTime.TabIndex = 10;
			this._lbTime.Text = "time (s)";
			this._lbTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _btnFFTSettings
			// 
			this._btnFFTSettings.Location = new System.Drawing.Point(6, 145);
			this._btnFFTSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this._btnFFTSettings.Name = "_btnFFTSettings";
			this._btnFFTSettings.Size = new System.Drawing.Size(123, 20);
			this._btnFFTSettings.TabIndex = 0;
			this._btnFFTSettings.Text = "FFT Settings...";
			this._btnFFTSettings.UseVisualStyleBackColor = true;
			this._btnFFTSettings.Click += new System.EventHandler(this._btnFFTSettings_Click);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this._ctrlAxis);
			this.groupBox7.Controls.Add(this.label6);
			this.groupBox7.Controls.Add(this._ctrlSensor);
			this.groupBox7.Controls.Add(this.label7);
			this.groupBox7.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.groupBox7.Location = new System.Drawing.Point(10, 365);
			this.groupBox7.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.groupBox7.Size = new System.Drawing.Size(135, 69);
			this.groupBox7.TabIndex = 27;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Axis Settings";
			// 
			// _ctrlAxis
			// 
			this._ctrlAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlAxis.FormattingEnabled = true;
			this._ctrlAxis.Items.AddRange(new object[] {
            "Axis 1",
            "Axis 2",
            "Axis 3",
            "All Axes"});
			this._ctrlAxis.Location = new System.Drawing.Point(60, 42);
			this._ctrlAxis.Name = "_ctrlAxis";
			this._ctrlAxis.Size = new System.Drawing.Size(70, 21);
			this._ctrlAxis.TabIndex = 33;
			this._ctrlAxis.SelectedIndexChanged += new System.EventHandler(this.Axis_OnSelectedValueChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label6.Location = new System.Drawing.Point(6, 45);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(26, 13);
			this.label6.TabIndex = 32;
			this.label6.Text = "Axis";
			// 
			// _ctrlSensor
			// 
			this._ctrlSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlSensor.FormattingEnabled = true;
			this._ctrlSensor.Items.AddRange(new object[] {
            "Sen. #1",
            "Sen. #2"});
			this._ctrlSensor.Location = new System.Drawing.Point(60, 18);
			this._ctrlSensor.Name = "_ctrlSensor";
			this._ctrlSensor.Size = new System.Drawing.Size(70, 21);
			this._ctrlSensor.TabIndex = 31;
			this._ctrlSensor.SelectedIndexChanged += new System.EventHandler(this.Axis_OnSelectedValueChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label7.Location = new System.Drawing.Point(6, 21);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 13);
			this.label7.TabIndex = 30;
			this.label7.Text = "Sensor";
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripOpenDataFolder,
            this.toolStripLoadData,
            this.toolStripSeparator3,
            this.toolStripEnableRaw,
            this.toolStripDisplacement,
            this.toolStripSeparator2,
            this.toolStripUnits,
            this.toolStripSeparator1,
            this.toolStripFilterSignal,
            this.toolStripButton1,
            this.toolStripSeparator4,
            this.toolStripConnect,
            this.toolStripDisconnect,
            this.toolStripPause});
			this.toolStrip1.Location = new System.Drawing.Point(0, 24);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(1038, 27);
			this.toolStrip1.TabIndex = 28;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripOpenDataFolder
			// 
			this.toolStripOpenDataFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripOpenDataFolder.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.openfold1;
			this.toolStripOpenDataFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripOpenDataFolder.Name = "toolStripOpenDataFolder";
			this.toolStripOpenDataFolder.Size = new System.Drawing.Size(24, 24);
			this.toolStripOpenDataFolder.Text = "Open data Folder";
			this.toolStripOpenDataFolder.Click += new System.EventHandler(this.OnClick_OpenDataFolder);
			// 
			// toolStripLoadData
			// 
			this.toolStripLoadData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLoadData.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.load;
			this.toolStripLoadData.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripLoadData.Name = "toolStripLoadData";
			this.toolStripLoadData.Size = new System.Drawing.Size(24, 24);
			this.toolStripLoadData.Text = "Open vibration data file";
			this.toolStripLoadData.Click += new System.EventHandler(this.LoadSaved_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripEnableRaw
			// 
			this.toolStripEnableRaw.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripEnableRaw.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.raw1;
			this.toolStripEnableRaw.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripEnableRaw.Name = "toolStripEnableRaw";
			this.toolStripEnableRaw.Size = new System.Drawing.Size(24, 24);
			this.toolStripEnableRaw.Text = "Disable raw chart mode";
			this.toolStripEnableRaw.Click += new System.EventHandler(this.toolStripEnableRaw_Click);
			this.toolStripEnableRaw.MouseEnter += new System.EventHandler(this.toolStripEnableRaw_MouseEnter);
			// 
			// toolStripDisplacement
			// 
			this.toolStripDisplacement.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDisplacement.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.displacement;
			this.toolStripDisplacement.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDisplacement.Name = "toolStripDisplacement";
			this.toolStripDisplacement.Size = new System.Drawing.Size(24, 24);
			this.toolStripDisplacement.Text = "Hide displacement view";
			this.toolStripDisplacement.Click += new System.EventHandler(this.toolStripDisplacement_Click);
			this.toolStripDisplacement.MouseEnter += new System.EventHandler(this.toolStripDisplacement_MouseEnter);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripUnits
			// 
			this.toolStripUnits.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripUnits.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishUnitsToolStripMenuItem,
            this.metricUnitsToolStripMenuItem});
			this.toolStripUnits.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripUnits.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripUnits.Name = "toolStripUnits";
			this.toolStripUnits.Size = new System.Drawing.Size(47, 24);
			this.toolStripUnits.Text = "Units";
			// 
			// englishUnitsToolStripMenuItem
			// 
			this.englishUnitsToolStripMenuItem.Checked = true;
			this.englishUnitsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.englishUnitsToolStripMenuItem.Name = "englishUnitsToolStripMenuItem";
			this.englishUnitsToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			this.englishUnitsToolStripMenuItem.Text = "English";
			this.englishUnitsToolStripMenuItem.Click += new System.EventHandler(this.toolStripUnits_Changed);
			// 
			// metricUnitsToolStripMenuItem
			// 
			this.metricUnitsToolStripMenuItem.Name = "metricUnitsToolStripMenuItem";
			this.metricUnitsToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			this.metricUnitsToolStripMenuItem.Text = "Metric";
			this.metricUnitsToolStripMenuItem.Click += new System.EventHandler(this.toolStripUnits_Changed);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripFilterSignal
			// 
			this.toolStripFilterSignal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripFilterSignal.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.filter;
			this.toolStripFilterSignal.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripFilterSignal.Name = "toolStripFilterSignal";
			this.toolStripFilterSignal.Size = new System.Drawing.Size(24, 24);
			this.toolStripFilterSignal.Text = "Filter signal";
			this.toolStripFilterSignal.Click += new System.EventHandler(this.toolStripFilterSignal_Click);
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.options1;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(24, 24);
			this.toolStripButton1.Text = "Open options dialog";
			this.toolStripButton1.Click += new System.EventHandler(this.MainMenu_Tools_Options_OnClick);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripConnect
			// 
			this.toolStripConnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripConnect.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.connect;
			this.toolStripConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripConnect.Name = "toolStripConnect";
			this.toolStripConnect.Size = new System.Drawing.Size(24, 24);
			this.toolStripConnect.Text = "Connect";
			this.toolStripConnect.Click += new System.EventHandler(this.OnClick_DeviceConnect);
			// 
			// toolStripDisconnect
			// 
			this.toolStripDisconnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDisconnect.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.disconnect;
			this.toolStripDisconnect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDisconnect.Name = "toolStripDisconnect";
			this.toolStripDisconnect.Size = new System.Drawing.Size(24, 24);
			this.toolStripDisconnect.Text = "Disconnect";
			this.toolStripDisconnect.Click += new System.EventHandler(this.OnClick_DeviceDisconnect);
			// 
			// toolStripPause
			// 
			this.toolStripPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripPause.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.pause;
			this.toolStripPause.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripPause.Name = "toolStripPause";
			this.toolStripPause.Size = new System.Drawing.Size(24, 24);
			this.toolStripPause.Text = "Pause";
			this.toolStripPause.Click += new System.EventHandler(this.Pause_OnClick);
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(10, 54);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(68, 13);
			this.label22.TabIndex = 10;
			this.label22.Text = "Device Type";
			// 
			// ctrlDeviceType
			// 
			this.ctrlDeviceType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ctrlDeviceType.Location = new System.Drawing.Point(10, 70);
			this.ctrlDeviceType.Name = "ctrlDeviceType";
			this.ctrlDeviceType.Size = new System.Drawing.Size(119, 23);
			this.ctrlDeviceType.TabIndex = 10;
			this.ctrlDeviceType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(10, 97);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(73, 13);
			this.label25.TabIndex = 10;
			this.label25.Text = "Serial Number";
			// 
			// ctrlSerialNumber
			// 
			this.ctrlSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ctrlSerialNumber.Location = new System.Drawing.Point(10, 112);
			this.ctrlSerialNumber.Name = "ctrlSerialNumber";
			this.ctrlSerialNumber.Size = new System.Drawing.Size(119, 23);
			this.ctrlSerialNumber.TabIndex = 10;
			this.ctrlSerialNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// grpAirVibeSettings
			// 
			this.grpAirVibeSettings.Controls.Add(this._ctrlHwFilter);
			this.grpAirVibeSettings.Controls.Add(this.label29);
			this.grpAirVibeSettings.Controls.Add(this._ctrlAccLevel);
			this.grpAirVibeSettings.Controls.Add(this.label24);
			this.grpAirVibeSettings.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.grpAirVibeSettings.Location = new System.Drawing.Point(9, 595);
			this.grpAirVibeSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.grpAirVibeSettings.Name = "grpAirVibeSettings";
			this.grpAirVibeSettings.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.grpAirVibeSettings.Size = new System.Drawing.Size(135, 72);
			this.grpAirVibeSettings.TabIndex = 27;
			this.grpAirVibeSettings.TabStop = false;
			this.grpAirVibeSettings.Text = "AirVIbe Settings";
			// 
			// _ctrlHwFilter
			// 
			this._ctrlHwFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlHwFilter.FormattingEnabled = true;
			this._ctrlHwFilter.Items.AddRange(new object[] {
            "None",
            "HP : 33 Hz",
            "HP : 67 Hz",
            "HP : 134 Hz",
            "HP : 267 Hz",
            "HP : 593 Hz",
            "HP : 1335 Hz",
            "HP : 2670 Hz",
            "LP : 33 Hz",
            "LP : 67 Hz",
            "LP : 134 Hz",
            "LP : 267 Hz",
            "LP : 593 Hz",
            "LP : 1335 Hz",
            "LP : 2670 Hz",
            "LP : 6675 Hz"});
			this._ctrlHwFilter.Location = new System.Drawing.Point(66, 44);
			this._ctrlHwFilter.Name = "_ctrlHwFilter";
			this._ctrlHwFilter.Size = new System.Drawing.Size(64, 21);
			this._ctrlHwFilter.TabIndex = 33;
			this._ctrlHwFilter.SelectedIndexChanged += new System.EventHandler(this.HwFilter_OnSelectedIndexChanged);
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label29.Location = new System.Drawing.Point(5, 47);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(51, 13);
			this.label29.TabIndex = 32;
			this.label29.Text = "HW Filter";
			// 
			// _ctrlAccLevel
			// 
			this._ctrlAccLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlAccLevel.FormattingEnabled = true;
			this._ctrlAccLevel.Items.AddRange(new object[] {
            "2g",
            "4g",
            "8g",
            "16g"});
			this._ctrlAccLevel.Location = new System.Drawing.Point(66, 19);
			this._ctrlAccLevel.Name = "_ctrlAccLevel";
			this._ctrlAccLevel.Size = new System.Drawing.Size(64, 21);
			this._ctrlAccLevel.TabIndex = 31;
			this._ctrlAccLevel.SelectedIndexChanged += new System.EventHandler(this.AccLevel_OnSelectedIndexChanged);
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label24.Location = new System.Drawing.Point(6, 21);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(58, 13);
			this.label24.TabIndex = 30;
			this.label24.Text = "Acc. Level";
			// 
			// _ctrlSensorRevision
			// 
			this._ctrlSensorRevision.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlSensorRevision.Location = new System.Drawing.Point(10, 152);
			this._ctrlSensorRevision.Name = "_ctrlSensorRevision";
			this._ctrlSensorRevision.Size = new System.Drawing.Size(119, 23);
			this._ctrlSensorRevision.TabIndex = 10;
			this._ctrlSensorRevision.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// grpFftSettings_Airvibe
			// 
			this.grpFftSettings_Airvibe.Controls.Add(this.label27);
			this.grpFftSettings_Airvibe.Controls.Add(this.label28);
			this.grpFftSettings_Airvibe.Controls.Add(this._lbFres);
			this.grpFftSettings_Airvibe.Controls.Add(this.label26);
			this.grpFftSettings_Airvibe.Controls.Add(this.label12);
			this.grpFftSettings_Airvibe.Controls.Add(this._lbTimeMs);
			this.grpFftSettings_Airvibe.Controls.Add(this._ctrlSamples);
			this.grpFftSettings_Airvibe.Controls.Add(this.label11);
			this.grpFftSettings_Airvibe.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.grpFftSettings_Airvibe.Location = new System.Drawing.Point(10, 678);
			this.grpFftSettings_Airvibe.Name = "grpFftSettings_Airvibe";
			this.grpFftSettings_Airvibe.Size = new System.Drawing.Size(135, 114);
			this.grpFftSettings_Airvibe.TabIndex = 29;
			this.grpFftSettings_Airvibe.TabStop = false;
			this.grpFftSettings_Airvibe.Text = "FFT Settings";
			this.grpFftSettings_Airvibe.Visible = false;
			// 
			// label27
			// 
			this.label27.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label27.Location = new System.Drawing.Point(54, 46);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(65, 13);
			this.label27.TabIndex = 31;
			this.label27.Text = "7142 Hz";
			this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label28.Location = new System.Drawing.Point(5, 46);
			this.label28.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(49, 13);
			this.label28.TabIndex = 30;
			this.label28.Text = "FFT Max";
			// 
			// _lbFres
			// 
			this._lbFres.ForeColor = System.Drawing.SystemColors.InfoText;
			this._lbFres.Location = new System.Drawing.Point(54, 64);
			this._lbFres.Name = "_lbFres";
			this._lbFres.Size = new System.Drawing.Size(65, 13);
			this._lbFres.TabIndex = 29;
			this._lbFres.Text = "Hz/bin";
			this._lbFres.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label26.Location = new System.Drawing.Point(5, 64);
			this.label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(48, 13);
			this.label26.TabIndex = 28;
			this.label26.Text = "FFT Res";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label12.Location = new System.Drawing.Point(4, 83);
			this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(30, 13);
			this.label12.TabIndex = 25;
			this.label12.Text = "Time";
			// 
			// _lbTimeMs
			// 
			this._lbTimeMs.ForeColor = System.Drawing.SystemColors.InfoText;
			this._lbTimeMs.Location = new System.Drawing.Point(32, 83);
			this._lbTimeMs.Name = "_lbTimeMs";
			this._lbTimeMs.Size = new System.Drawing.Size(87, 13);
			this._lbTimeMs.TabIndex = 24;
			this._lbTimeMs.Text = "time (s)";
			this._lbTimeMs.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ctrlSamples
			// 
			this._ctrlSamples.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ctrlSamples.FormattingEnabled = true;
			this._ctrlSamples.Location = new System.Drawing.Point(61, 17);
			this._ctrlSamples.Name = "_ctrlSamples";
			this._ctrlSamples.Size = new System.Drawing.Size(63, 21);
			this._ctrlSamples.TabIndex = 23;
			this._ctrlSamples.SelectedIndexChanged += new System.EventHandler(this.AirVibeSamples_SelectedIndexChanged);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label11.Location = new System.Drawing.Point(4, 21);
			this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(47, 13);
			this.label11.TabIndex = 21;
			this.label11.Text = "Samples";
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1038, 835);
			this.Controls.Add(this.grpFftSettings_Airvibe);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.grpAirVibeSettings);
			this.Controls.Add(this.groupBox7);
			this.Controls.Add(this._ctrlSensorRevision);
			this.Controls.Add(this.ctrlSerialNumber);
			this.Controls.Add(this.ctrlDeviceType);
			this.Controls.Add(this.grpFftSettings);
			this.Controls.Add(this.label25);
			this.Controls.Add(this.label22);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._ctrlStatusBar);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label8);
			this.Controls.Add(this._ctrlTabs);
			this.Controls.Add(this._ctrlSensorMode);
			this.Controls.Add(this._ctrlCurrentSensor);
			this.Controls.Add(this.label15);
			this.Controls.Add(this._ctrlSensorType);
			this.Controls.Add(this._ctrlSensorModeLabel);
			this.Controls.Add(this._ctrlTemperature);
			this.Controls.Add(this._ctrlCurrentSensorLabel);
			this.Controls.Add(this._ctrlTemperatureLabel);
			this.Controls.Add(this._ctrlSensorTypeLabel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._btnSimulateData);
			this.Controls.Add(this._ctrlMainMenu);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this._ctrlMainMenu;
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
			this.Load += new System.EventHandler(this.OnLoad);
			this._ctrlMainMenu.ResumeLayout(false);
			this._ctrlMainMenu.PerformLayout();
			this._ctrlTabs.ResumeLayout(false);
			this._ctrlTabMessages.ResumeLayout(false);
			this._ctrlContextMenuMessages.ResumeLayout(false);
			this._ctrlTabSignalAnalyzer1.ResumeLayout(false);
			this._ctrlTabSignalAnalyzer2.ResumeLayout(false);
			this._ctrlTabSignalAnalyzer3.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this._ctrlStatusBar.ResumeLayout(false);
			this._ctrlStatusBar.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.grpFftSettings.ResumeLayout(false);
			this.grpFftSettings.PerformLayout();
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.grpAirVibeSettings.ResumeLayout(false);
			this.grpAirVibeSettings.PerformLayout();
			this.grpFftSettings_Airvibe.ResumeLayout(false);
			this.grpFftSettings_Airvibe.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
