/*
 * Main window of a Windows Forms tool that configures an RS-485 sensor over Modbus, through either
 * a serial port or TCP. On load the Communication tab is filled from Program.Cfg.ConnSettings.
 * When that tab is left, its values are copied back and saved. Every device operation (reboot, RTU
 * change, configuration read and write, upgrades) builds its client from those shared settings, so
 * edits on that tab take effect once the tab is left. Upgrade buttons pass file paths, RTUs and
 * settings to a FirmwareUpgrader shown in FormUpdateFirmware. The Configuration tab reads
 * registers into the _SensorCfg model, shows it in the filter fields and a mode-specific alarm
 * panel, and writes it back after validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net;
using GalroRa.Modbus;
using JaldaDor;
using ElsaviaRs485Configurator.Models;
using ElsaviaRs485Configurator.Views;

namespace ElsaviaRs485Client
{
    /// <summary>
    /// Each device operation creates its own Modbus client inside a single click handler; no client
    /// is kept in a field between clicks, and the only state shared across handlers is _SensorCfg,
    /// _IsCfgRead and the program-wide connection settings.
    /// </summary>
    public class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Caption for this form's message boxes; VerifyInputData uses the form's Text property as
        /// its caption instead.
        /// </summary>
        public readonly string Title = "ELSAVIA-RS485 Configurator";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Current RTU address, limited by the designer to 1..255. It sits in the Communication
        /// tab's Modbus group, is copied into ConnSettings.RtuNumber when that tab is left, and its
        /// Text is parsed as a byte by the RTU and upgrade handlers.
        /// </summary>
        private System.Windows.Forms.NumericUpDown _ctrlElsaviaRS485_CurRtu;
        /// <summary>
        /// Target RTU, limited by the designer to 1..250, so byte.Parse of its Text always fits;
        /// Set RTU, firmware upgrade and serial upgrade read it.
        /// </summary>
        private System.Windows.Forms.NumericUpDown _ctrlElsaviaRS485_NewRtu;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button _btnSetRtu;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox _ctrlBootloaderHexFile;
        private System.Windows.Forms.Button _btnBootloaderSearchFile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _btnBootloaderUpgrade;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox _ctrlFirmwareHexFile;
        private System.Windows.Forms.Button _btnFirmwareSearchFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button _btnFirmwareUpgrade;
        private System.Windows.Forms.CheckBox _ctrlBootloaderSetNewRtu;
        private System.Windows.Forms.CheckBox _ctrlFirmwareSetNewRtu;
        private System.Windows.Forms.Button _btnReboot;
        private System.Windows.Forms.TextBox _ctrlNewSerial;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.CheckBox _ctrlSerialSetNewRtu;
        private System.Windows.Forms.TextBox _ctrlFirmwareHexFileForSerial;
        private System.Windows.Forms.Button _btnFirmwareForSerialSearchFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _btnSerialUpgrade;
        private System.Windows.Forms.TextBox _ctrlUserBootloaderHexFileForSerial;
        private System.Windows.Forms.TextBox _ctrlSecondaryBootloaderHexFileForSerial;
        private System.Windows.Forms.Button _btnUserBootloaderFirmwareSearchFile;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button _btnSecondaryBootloaderFirmwareSearchFile;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabControl _ctrlMainTabs;
        private System.Windows.Forms.TabPage _tabGenearl;
        private System.Windows.Forms.TabPage _tabFirmwareUpgrade;
        private System.Windows.Forms.TabPage _tabConfiguration;
        private System.Windows.Forms.Panel _ctrlAlarmPanel;
        private System.Windows.Forms.ComboBox _ctrlMode;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox _grpAlarms;
        private System.Windows.Forms.GroupBox _grpFilters;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button _btnWriteCfg;
        private System.Windows.Forms.Button _btnReadCfg;
        private System.Windows.Forms.Label label15;
        private TabPage _tabCommunication;
        private Label label16;
        private TextBox _ctrlLowPassFilter;
        private TextBox _ctrlHighPassFilter;
        private GroupBox groupBox3;
        private Label label18;
        private ComboBox _ctrlModbusProtocol;
        private Label label19;
        private GroupBox groupBox6;
        private RadioButton _ctrlSerialConnection;
        private RadioButton _ctrlTcpConnection;
        private GroupBox _ctrlSerialConnectionGroup;
        private ComboBox _ctrlComPort;
        private ComboBox _ctrlParity;
        private ComboBox _ctrlHandshakes;
        private ComboBox _ctrlStopBits;
        private ComboBox _ctrlDataBits;
        private ComboBox _ctrlBaudrate;
        private Label label20;
        private Label label21;
        private Label label22;
        private Label label23;
        private Label label24;
        private Label label25;
        private GroupBox _ctrlTcpConnectionGroup;
        private Label label26;
        private IPAddressControlLib.IPAddressControl _ctrlIPAddress;
        private Button _btnIPAddrMenu;
        private TextBox _ctrlTcpPort;
        private Label label17;
        private TextBox _ctrlReadTimeout;
        private Label label27;
        private Label label28;
        private Label label29;
        private TextBox _ctrlConnTimeout;
        private Label label30;
        private ContextMenuStrip _ctrlContextMenuStoredDevices;
        /// <summary>
        /// Copy of Program.Cfg.StoredDeviceAddresses, refreshed each time the IP address menu
        /// button is pressed and then used to build that context menu.
        /// </summary>
        public List<string> StoredDeviceAddresses;
        /// <summary>
        /// Set only after a successful Read Config; while false, Write Config asks for confirmation
        /// before it overwrites the device configuration.
        /// </summary>
        private bool _IsCfgRead = false;

        public FormMain()
        {
            // Only builds the controls; connection settings and the sensor model are pushed into
            // them later, in OnLoad.
            InitializeComponent();

        }

        /// <summary>
        /// Disposes the designer's component container, which owns the stored-devices context menu,
        /// before the base form disposes its child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._ctrlElsaviaRS485_NewRtu = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this._btnReboot = new System.Windows.Forms.Button();
            this._btnSetRtu = new System.Windows.Forms.Button();
            this._ctrlNewSerial = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this._ctrlElsaviaRS485_CurRtu = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._ctrlBootloaderSetNewRtu = new System.Windows.Forms.CheckBox();
            this._ctrlBootloaderHexFile = new System.Windows.Forms.TextBox();
            this._btnBootloaderSearchFile = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._btnBootloaderUpgrade = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this._ctrlFirmwareSetNewRtu = new System.Windows.Forms.CheckBox();
            this._ctrlFirmwareHexFile = new System.Windows.Forms.TextBox();
            this._btnFirmwareSearchFile = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._btnFirmwareUpgrade = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this._ctrlSerialSetNewRtu = new System.Windows.Forms.CheckBox();
            this._ctrlUserBootloaderHexFileForSerial = new System.Windows.Forms.TextBox();
            this._ctrlSecondaryBootloaderHexFileForSerial = new System.Windows.Forms.TextBox();
            this._ctrlFirmwareHexFileForSerial = new System.Windows.Forms.TextBox();
            this._btnUserBootloaderFirmwareSearchFile = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this._btnSecondaryBootloaderFirmwareSearchFile = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this._btnFirmwareForSerialSearchFile = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this._btnSerialUpgrade = new System.Windows.Forms.Button();
            this._ctrlMainTabs = new System.Windows.Forms.TabControl();
            this._tabCommunication = new System.Windows.Forms.TabPage();
            this._ctrlReadTimeout = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this._ctrlConnTimeout = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this._ctrlModbusProtocol = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this._ctrlSerialConnection = new System.Windows.Forms.RadioButton();
            this._ctrlTcpConnection = new System.Windows.Forms.RadioButton();
            this._ctrlSerialConnectionGroup = new System.Windows.Forms.GroupBox();
            this._ctrlComPort = new System.Windows.Forms.ComboBox();
            this._ctrlParity = new System.Windows.Forms.ComboBox();
            this._ctrlHandshakes = new System.Windows.Forms.ComboBox();
            this._ctrlStopBits = new System.Windows.Forms.ComboBox();
            this._ctrlDataBits = new System.Windows.Forms.ComboBox();
            this._ctrlBaudrate = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this._ctrlTcpConnectionGroup = new System.Windows.Forms.GroupBox();
            this._ctrlTcpPort = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this._ctrlIPAddress = new IPAddressControlLib.IPAddressControl();
            this._btnIPAddrMenu = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this._tabGenearl = new System.Windows.Forms.TabPage();
            this._tabFirmwareUpgrade = new System.Windows.Forms.TabPage();
            this._tabConfiguration = new System.Windows.Forms.TabPage();
            this._btnWriteCfg = new System.Windows.Forms.Button();
            this._btnReadCfg = new System.Windows.Forms.Button();
            this._grpAlarms = new System.Windows.Forms.GroupBox();
            this._ctrlAlarmPanel = new System.Windows.Forms.Panel();
            this._grpFilters = new System.Windows.Forms.GroupBox();
            this._ctrlLowPassFilter = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this._ctrlHighPassFilter = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._ctrlMode = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this._ctrlContextMenuStoredDevices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ctrlElsaviaRS485_NewRtu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ctrlElsaviaRS485_CurRtu)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this._ctrlMainTabs.SuspendLayout();
            this._tabCommunication.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this._ctrlSerialConnectionGroup.SuspendLayout();
            this._ctrlTcpConnectionGroup.SuspendLayout();
            this._tabGenearl.SuspendLayout();
            this._tabFirmwareUpgrade.SuspendLayout();
            this._tabConfiguration.SuspendLayout();
            this._grpAlarms.SuspendLayout();
            this._grpFilters.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._ctrlElsaviaRS485_NewRtu);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this._btnReboot);
            this.groupBox1.Controls.Add(this._btnSetRtu);
            this.groupBox1.Location = new System.Drawing.Point(9, 9);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(852, 121);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Common";
            // 
            // _ctrlElsaviaRS485_NewRtu
            // 
            this._ctrlElsaviaRS485_NewRtu.Location = new System.Drawing.Point(127, 31);
            this._ctrlElsaviaRS485_NewRtu.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlElsaviaRS485_NewRtu.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this._ctrlElsaviaRS485_NewRtu.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._ctrlElsaviaRS485_NewRtu.Name = "_ctrlElsaviaRS485_NewRtu";
            this._ctrlElsaviaRS485_NewRtu.Size = new System.Drawing.Size(143, 26);
            this._ctrlElsaviaRS485_NewRtu.TabIndex = 7;
            this._ctrlElsaviaRS485_NewRtu.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlElsaviaRS485_NewRtu.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 33);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(77, 20);
            this.label10.TabIndex = 6;
            this.label10.Text = "New RTU";
            // 
            // _btnReboot
            // 
            this._btnReboot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnReboot.ForeColor = System.Drawing.Color.Crimson;
            this._btnReboot.Location = new System.Drawing.Point(678, 71);
            this._btnReboot.Margin = new System.Windows.Forms.Padding(4);
            this._btnReboot.Name = "_btnReboot";
            this._btnReboot.Size = new System.Drawing.Size(165, 41);
            this._btnReboot.TabIndex = 5;
            this._btnReboot.Text = "Reboot";
            this._btnReboot.UseVisualStyleBackColor = true;
            this._btnReboot.Click += new System.EventHandler(this.Reboot_OnClick);
            // 
            // _btnSetRtu
            // 
            this._btnSetRtu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnSetRtu.ForeColor = System.Drawing.Color.DarkGreen;
            this._btnSetRtu.Location = new System.Drawing.Point(678, 23);
            this._btnSetRtu.Margin = new System.Windows.Forms.Padding(4);
            this._btnSetRtu.Name = "_btnSetRtu";
            this._btnSetRtu.Size = new System.Drawing.Size(165, 41);
            this._btnSetRtu.TabIndex = 5;
            this._btnSetRtu.Text = "Set RTU";
            this._btnSetRtu.UseVisualStyleBackColor = true;
            this._btnSetRtu.Click += new System.EventHandler(this.SetNewRtu_OnClick);
            // 
            // _ctrlNewSerial
            // 
            this._ctrlNewSerial.Location = new System.Drawing.Point(162, 29);
            this._ctrlNewSerial.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlNewSerial.MaxLength = 8;
            this._ctrlNewSerial.Name = "_ctrlNewSerial";
            this._ctrlNewSerial.Size = new System.Drawing.Size(140, 26);
            this._ctrlNewSerial.TabIndex = 8;
            this._ctrlNewSerial.Text = "0";
            this._ctrlNewSerial.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlNewSerial.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnEditKeyPress_OnlyInteger);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 33);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "New Serial";
            // 
            // _ctrlElsaviaRS485_CurRtu
            // 
            this._ctrlElsaviaRS485_CurRtu.Location = new System.Drawing.Point(156, 29);
            this._ctrlElsaviaRS485_CurRtu.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlElsaviaRS485_CurRtu.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._ctrlElsaviaRS485_CurRtu.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._ctrlElsaviaRS485_CurRtu.Name = "_ctrlElsaviaRS485_CurRtu";
            this._ctrlElsaviaRS485_CurRtu.Size = new System.Drawing.Size(80, 26);
            this._ctrlElsaviaRS485_CurRtu.TabIndex = 7;
            this._ctrlElsaviaRS485_CurRtu.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlElsaviaRS485_CurRtu.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            this._ctrlElsaviaRS485_CurRtu.ValueChanged += new System.EventHandler(this.RTU_OnValueChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._ctrlBootloaderSetNewRtu);
            this.groupBox2.Controls.Add(this._ctrlBootloaderHexFile);
            this.groupBox2.Controls.Add(this._btnBootloaderSearchFile);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this._btnBootloaderUpgrade);
            this.groupBox2.Location = new System.Drawing.Point(9, 9);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(813, 129);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Bootloader Upgrade";
            // 
            // _ctrlBootloaderSetNewRtu
            // 
            this._ctrlBootloaderSetNewRtu.AutoSize = true;
            this._ctrlBootloaderSetNewRtu.Checked = true;
            this._ctrlBootloaderSetNewRtu.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ctrlBootloaderSetNewRtu.Location = new System.Drawing.Point(17, 71);
            this._ctrlBootloaderSetNewRtu.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlBootloaderSetNewRtu.Name = "_ctrlBootloaderSetNewRtu";
            this._ctrlBootloaderSetNewRtu.Size = new System.Drawing.Size(130, 24);
            this._ctrlBootloaderSetNewRtu.TabIndex = 20;
            this._ctrlBootloaderSetNewRtu.Text = "Set new RTU";
            this._ctrlBootloaderSetNewRtu.UseVisualStyleBackColor = true;
            // 
            // _ctrlBootloaderHexFile
            // 
            this._ctrlBootloaderHexFile.Location = new System.Drawing.Point(161, 29);
            this._ctrlBootloaderHexFile.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlBootloaderHexFile.Name = "_ctrlBootloaderHexFile";
            this._ctrlBootloaderHexFile.ReadOnly = true;
            this._ctrlBootloaderHexFile.Size = new System.Drawing.Size(579, 26);
            this._ctrlBootloaderHexFile.TabIndex = 19;
            // 
            // _btnBootloaderSearchFile
            // 
            this._btnBootloaderSearchFile.Location = new System.Drawing.Point(750, 27);
            this._btnBootloaderSearchFile.Margin = new System.Windows.Forms.Padding(4);
            this._btnBootloaderSearchFile.Name = "_btnBootloaderSearchFile";
            this._btnBootloaderSearchFile.Size = new System.Drawing.Size(54, 36);
            this._btnBootloaderSearchFile.TabIndex = 17;
            this._btnBootloaderSearchFile.Tag = "BOOTLOADER";
            this._btnBootloaderSearchFile.Text = "...";
            this._btnBootloaderSearchFile.UseVisualStyleBackColor = true;
            this._btnBootloaderSearchFile.Click += new System.EventHandler(this.SearchHexFile_OnClick);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 33);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 20);
            this.label3.TabIndex = 18;
            this.label3.Text = "HEX File";
            // 
            // _btnBootloaderUpgrade
            // 
            this._btnBootloaderUpgrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnBootloaderUpgrade.ForeColor = System.Drawing.Color.DarkGreen;
            this._btnBootloaderUpgrade.Location = new System.Drawing.Point(639, 71);
            this._btnBootloaderUpgrade.Margin = new System.Windows.Forms.Padding(4);
            this._btnBootloaderUpgrade.Name = "_btnBootloaderUpgrade";
            this._btnBootloaderUpgrade.Size = new System.Drawing.Size(165, 41);
            this._btnBootloaderUpgrade.TabIndex = 5;
            this._btnBootloaderUpgrade.Text = "Upgrade ...";
            this._btnBootloaderUpgrade.UseVisualStyleBackColor = true;
            this._btnBootloaderUpgrade.Click += new System.EventHandler(this.BootloaderUpgrade_OnClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this._ctrlFirmwareSetNewRtu);
            this.groupBox4.Controls.Add(this._ctrlFirmwareHexFile);
            this.groupBox4.Controls.Add(this._btnFirmwareSearchFile);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this._btnFirmwareUpgrade);
            this.groupBox4.Location = new System.Drawing.Point(9, 148);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(813, 129);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Firmware Upgrade";
            // 
            // _ctrlFirmwareSetNewRtu
            // 
            this._ctrlFirmwareSetNewRtu.AutoSize = true;
            this._ctrlFirmwareSetNewRtu.Location = new System.Drawing.Point(14, 71);
            this._ctrlFirmwareSetNewRtu.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlFirmwareSetNewRtu.Name = "_ctrlFirmwareSetNewRtu";
            this._ctrlFirmwareSetNewRtu.Size = new System.Drawing.Size(130, 24);
            this._ctrlFirmwareSetNewRtu.TabIndex = 20;
            this._ctrlFirmwareSetNewRtu.Text = "Set new RTU";
            this._ctrlFirmwareSetNewRtu.UseVisualStyleBackColor = true;
            // 
            // _ctrlFirmwareHexFile
            // 
            this._ctrlFirmwareHexFile.Location = new System.Drawing.Point(161, 29);
            this._ctrlFirmwareHexFile.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlFirmwareHexFile.Name = "_ctrlFirmwareHexFile";
            this._ctrlFirmwareHexFile.ReadOnly = true;
            this._ctrlFirmwareHexFile.Size = new System.Drawing.Size(579, 26);
            this._ctrlFirmwareHexFile.TabIndex = 19;
            // 
            // _btnFirmwareSearchFile
            // 
            this._btnFirmwareSearchFile.Location = new System.Drawing.Point(750, 27);
            this._btnFirmwareSearchFile.Margin = new System.Windows.Forms.Padding(4);
            this._btnFirmwareSearchFile.Name = "_btnFirmwareSearchFile";
            this._btnFirmwareSearchFile.Size = new System.Drawing.Size(54, 36);
            this._btnFirmwareSearchFile.TabIndex = 17;
            this._btnFirmwareSearchFile.Tag = "FIRMWARE";
            this._btnFirmwareSearchFile.Text = "...";
            this._btnFirmwareSearchFile.UseVisualStyleBackColor = true;
            this._btnFirmwareSearchFile.Click += new System.EventHandler(this.SearchHexFile_OnClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 33);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 20);
            this.label1.TabIndex = 18;
            this.label1.Text = "HEX File";
            // 
            // _btnFirmwareUpgrade
            // 
            this._btnFirmwareUpgrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnFirmwareUpgrade.ForeColor = System.Drawing.Color.DarkGreen;
            this._btnFirmwareUpgrade.Location = new System.Drawing.Point(639, 71);
            this._btnFirmwareUpgrade.Margin = new System.Windows.Forms.Padding(4);
            this._btnFirmwareUpgrade.Name = "_btnFirmwareUpgrade";
            this._btnFirmwareUpgrade.Size = new System.Drawing.Size(165, 41);
            this._btnFirmwareUpgrade.TabIndex = 5;
            this._btnFirmwareUpgrade.Text = "Upgrade ...";
            this._btnFirmwareUpgrade.UseVisualStyleBackColor = true;
            this._btnFirmwareUpgrade.Click += new System.EventHandler(this.FirmwareUpgrade_OnClick);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this._ctrlNewSerial);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this._ctrlSerialSetNewRtu);
            this.groupBox5.Controls.Add(this._ctrlUserBootloaderHexFileForSerial);
            this.groupBox5.Controls.Add(this._ctrlSecondaryBootloaderHexFileForSerial);
            this.groupBox5.Controls.Add(this._ctrlFirmwareHexFileForSerial);
            this.groupBox5.Controls.Add(this._btnUserBootloaderFirmwareSearchFile);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this._btnSecondaryBootloaderFirmwareSearchFile);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this._btnFirmwareForSerialSearchFile);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this._btnSerialUpgrade);
            this.groupBox5.Location = new System.Drawing.Point(9, 140);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox5.Size = new System.Drawing.Size(860, 323);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Serial Number Upgrade";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label15.Location = new System.Drawing.Point(14, 280);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(394, 20);
            this.label15.TabIndex = 6;
            this.label15.Text = "Takes RTU from New RTU field in Common section";
            // 
            // _ctrlSerialSetNewRtu
            // 
            this._ctrlSerialSetNewRtu.AutoSize = true;
            this._ctrlSerialSetNewRtu.Location = new System.Drawing.Point(18, 249);
            this._ctrlSerialSetNewRtu.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlSerialSetNewRtu.Name = "_ctrlSerialSetNewRtu";
            this._ctrlSerialSetNewRtu.Size = new System.Drawing.Size(130, 24);
            this._ctrlSerialSetNewRtu.TabIndex = 20;
            this._ctrlSerialSetNewRtu.Text = "Set new RTU";
            this._ctrlSerialSetNewRtu.UseVisualStyleBackColor = true;
            // 
            // _ctrlUserBootloaderHexFileForSerial
            // 
            this._ctrlUserBootloaderHexFileForSerial.Location = new System.Drawing.Point(162, 87);
            this._ctrlUserBootloaderHexFileForSerial.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlUserBootloaderHexFileForSerial.Name = "_ctrlUserBootloaderHexFileForSerial";
            this._ctrlUserBootloaderHexFileForSerial.ReadOnly = true;
            this._ctrlUserBootloaderHexFileForSerial.Size = new System.Drawing.Size(625, 26);
            this._ctrlUserBootloaderHexFileForSerial.TabIndex = 19;
            this._ctrlUserBootloaderHexFileForSerial.Text = "C:\\vendor\\ElsaviaRS485Client\\bootloaders\\rs485CanUser120MHzLoader.hex";
            // 
            // _ctrlSecondaryBootloaderHexFileForSerial
            // 
            this._ctrlSecondaryBootloaderHexFileForSerial.Location = new System.Drawing.Point(162, 131);
            this._ctrlSecondaryBootloaderHexFileForSerial.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlSecondaryBootloaderHexFileForSerial.Name = "_ctrlSecondaryBootloaderHexFileForSerial";
            this._ctrlSecondaryBootloaderHexFileForSerial.ReadOnly = true;
            this._ctrlSecondaryBootloaderHexFileForSerial.Size = new System.Drawing.Size(625, 26);
            this._ctrlSecondaryBootloaderHexFileForSerial.TabIndex = 19;
            this._ctrlSecondaryBootloaderHexFileForSerial.Text = "C:\\vendor\\ElsaviaRS485Client\\bootloaders\\rs485CanSecondary120MHzLoader.hex";
            // 
            // _ctrlFirmwareHexFileForSerial
            // 
            this._ctrlFirmwareHexFileForSerial.Location = new System.Drawing.Point(162, 176);
            this._ctrlFirmwareHexFileForSerial.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlFirmwareHexFileForSerial.Name = "_ctrlFirmwareHexFileForSerial";
            this._ctrlFirmwareHexFileForSerial.ReadOnly = true;
            this._ctrlFirmwareHexFileForSerial.Size = new System.Drawing.Size(625, 26);
            this._ctrlFirmwareHexFileForSerial.TabIndex = 19;
            this._ctrlFirmwareHexFileForSerial.Text = "C:\\vendor\\ElsaviaRS485Client\\bootloaders\\elsavia_sensor.hex";
            // 
            // _btnUserBootloaderFirmwareSearchFile
            // 
            this._btnUserBootloaderFirmwareSearchFile.Location = new System.Drawing.Point(798, 83);
            this._btnUserBootloaderFirmwareSearchFile.Margin = new System.Windows.Forms.Padding(4);
            this._btnUserBootloaderFirmwareSearchFile.Name = "_btnUserBootloaderFirmwareSearchFile";
            this._btnUserBootloaderFirmwareSearchFile.Size = new System.Drawing.Size(54, 36);
            this._btnUserBootloaderFirmwareSearchFile.TabIndex = 17;
            this._btnUserBootloaderFirmwareSearchFile.Tag = "USER BOOTLOADER";
            this._btnUserBootloaderFirmwareSearchFile.Text = "...";
            this._btnUserBootloaderFirmwareSearchFile.UseVisualStyleBackColor = true;
            this._btnUserBootloaderFirmwareSearchFile.Click += new System.EventHandler(this.SearchHexFile_OnClick);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 91);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(105, 20);
            this.label6.TabIndex = 18;
            this.label6.Text = "User BL HEX";
            // 
            // _btnSecondaryBootloaderFirmwareSearchFile
            // 
            this._btnSecondaryBootloaderFirmwareSearchFile.Location = new System.Drawing.Point(798, 128);
            this._btnSecondaryBootloaderFirmwareSearchFile.Margin = new System.Windows.Forms.Padding(4);
            this._btnSecondaryBootloaderFirmwareSearchFile.Name = "_btnSecondaryBootloaderFirmwareSearchFile";
            this._btnSecondaryBootloaderFirmwareSearchFile.Size = new System.Drawing.Size(54, 36);
            this._btnSecondaryBootloaderFirmwareSearchFile.TabIndex = 17;
            this._btnSecondaryBootloaderFirmwareSearchFile.Tag = "SECONDARY BOOTLOADER";
            this._btnSecondaryBootloaderFirmwareSearchFile.Text = "...";
            this._btnSecondaryBootloaderFirmwareSearchFile.UseVisualStyleBackColor = true;
            this._btnSecondaryBootloaderFirmwareSearchFile.Click += new System.EventHandler(this.SearchHexFile_OnClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 136);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(147, 20);
            this.label5.TabIndex = 18;
            this.label5.Text = "Secondary BL HEX";
            // 
            // _btnFirmwareForSerialSearchFile
            // 
            this._btnFirmwareForSerialSearchFile.Location = new System.Drawing.Point(798, 172);
            this._btnFirmwareForSerialSearchFile.Margin = new System.Windows.Forms.Padding(4);
            this._btnFirmwareForSerialSearchFile.Name = "_btnFirmwareForSerialSearchFile";
            this._btnFirmwareForSerialSearchFile.Size = new System.Drawing.Size(54, 36);
            this._btnFirmwareForSerialSearchFile.TabIndex = 17;
            this._btnFirmwareForSerialSearchFile.Tag = "FIRMWARE FOR SERIAL";
            this._btnFirmwareForSerialSearchFile.Text = "...";
            this._btnFirmwareForSerialSearchFile.UseVisualStyleBackColor = true;
            this._btnFirmwareForSerialSearchFile.Click += new System.EventHandler(this.SearchHexFile_OnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 180);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 20);
            this.label2.TabIndex = 18;
            this.label2.Text = "Firmware HEX";
            // 
            // _btnSerialUpgrade
            // 
            this._btnSerialUpgrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnSerialUpgrade.ForeColor = System.Drawing.Color.DarkGreen;
            this._btnSerialUpgrade.Location = new System.Drawing.Point(579, 269);
            this._btnSerialUpgrade.Margin = new System.Windows.Forms.Padding(4);
            this._btnSerialUpgrade.Name = "_btnSerialUpgrade";
            this._btnSerialUpgrade.Size = new System.Drawing.Size(280, 41);
            this._btnSerialUpgrade.TabIndex = 5;
            this._btnSerialUpgrade.Text = "Upgrade Serial ...";
            this._btnSerialUpgrade.UseVisualStyleBackColor = true;
            this._btnSerialUpgrade.Click += new System.EventHandler(this.SerialUpgrade_OnClick);
            // 
            // _ctrlMainTabs
            // 
            this._ctrlMainTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ctrlMainTabs.Controls.Add(this._tabCommunication);
            this._ctrlMainTabs.Controls.Add(this._tabGenearl);
            this._ctrlMainTabs.Controls.Add(this._tabFirmwareUpgrade);
            this._ctrlMainTabs.Controls.Add(this._tabConfiguration);
            this._ctrlMainTabs.Location = new System.Drawing.Point(1, 7);
            this._ctrlMainTabs.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlMainTabs.Name = "_ctrlMainTabs";
            this._ctrlMainTabs.SelectedIndex = 0;
            this._ctrlMainTabs.Size = new System.Drawing.Size(1035, 823);
            this._ctrlMainTabs.TabIndex = 4;
            // 
            // _tabCommunication
            // 
            this._tabCommunication.Controls.Add(this._ctrlReadTimeout);
            this._tabCommunication.Controls.Add(this.label27);
            this._tabCommunication.Controls.Add(this.label28);
            this._tabCommunication.Controls.Add(this.label29);
            this._tabCommunication.Controls.Add(this._ctrlConnTimeout);
            this._tabCommunication.Controls.Add(this.label30);
            this._tabCommunication.Controls.Add(this.groupBox3);
            this._tabCommunication.Controls.Add(this.groupBox6);
            this._tabCommunication.Controls.Add(this._ctrlSerialConnectionGroup);
            this._tabCommunication.Controls.Add(this._ctrlTcpConnectionGroup);
            this._tabCommunication.Controls.Add(this.label16);
            this._tabCommunication.Location = new System.Drawing.Point(4, 29);
            this._tabCommunication.Margin = new System.Windows.Forms.Padding(4);
            this._tabCommunication.Name = "_tabCommunication";
            this._tabCommunication.Size = new System.Drawing.Size(1027, 790);
            this._tabCommunication.TabIndex = 3;
            this._tabCommunication.Text = "Communication";
            this._tabCommunication.Leave += new System.EventHandler(this._tabCommunication_Leave);
            // 
            // _ctrlReadTimeout
            // 
            this._ctrlReadTimeout.Location = new System.Drawing.Point(154, 593);
            this._ctrlReadTimeout.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlReadTimeout.Name = "_ctrlReadTimeout";
            this._ctrlReadTimeout.Size = new System.Drawing.Size(118, 26);
            this._ctrlReadTimeout.TabIndex = 27;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(613, 600);
            this.label27.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(30, 20);
            this.label27.TabIndex = 24;
            this.label27.Text = "ms";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(284, 600);
            this.label28.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(30, 20);
            this.label28.TabIndex = 25;
            this.label28.Text = "ms";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(33, 600);
            this.label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(109, 20);
            this.label29.TabIndex = 26;
            this.label29.Text = "Read Timeout";
            // 
            // _ctrlConnTimeout
            // 
            this._ctrlConnTimeout.Location = new System.Drawing.Point(484, 593);
            this._ctrlConnTimeout.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlConnTimeout.Name = "_ctrlConnTimeout";
            this._ctrlConnTimeout.Size = new System.Drawing.Size(118, 26);
            this._ctrlConnTimeout.TabIndex = 23;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(334, 600);
            this.label30.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(130, 20);
            this.label30.TabIndex = 22;
            this.label30.Text = "Connect Timeout";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this._ctrlModbusProtocol);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this._ctrlElsaviaRS485_CurRtu);
            this.groupBox3.Location = new System.Drawing.Point(284, 84);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox3.Size = new System.Drawing.Size(354, 115);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Modbus Options";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(8, 71);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(67, 20);
            this.label18.TabIndex = 48;
            this.label18.Text = "Protocol";
            // 
            // _ctrlModbusProtocol
            // 
            this._ctrlModbusProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlModbusProtocol.FormattingEnabled = true;
            this._ctrlModbusProtocol.Items.AddRange(new object[] {
            "Modbus TCP",
            "Modbus RTU"});
            this._ctrlModbusProtocol.Location = new System.Drawing.Point(156, 68);
            this._ctrlModbusProtocol.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._ctrlModbusProtocol.Name = "_ctrlModbusProtocol";
            this._ctrlModbusProtocol.Size = new System.Drawing.Size(178, 28);
            this._ctrlModbusProtocol.TabIndex = 47;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(8, 33);
            this.label19.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(102, 20);
            this.label19.TabIndex = 42;
            this.label19.Text = "RTU Number";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this._ctrlSerialConnection);
            this.groupBox6.Controls.Add(this._ctrlTcpConnection);
            this.groupBox6.Location = new System.Drawing.Point(36, 84);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox6.Size = new System.Drawing.Size(240, 115);
            this.groupBox6.TabIndex = 15;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Connection Type";
            // 
            // _ctrlSerialConnection
            // 
            this._ctrlSerialConnection.AutoSize = true;
            this._ctrlSerialConnection.Location = new System.Drawing.Point(14, 67);
            this._ctrlSerialConnection.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlSerialConnection.Name = "_ctrlSerialConnection";
            this._ctrlSerialConnection.Size = new System.Drawing.Size(74, 24);
            this._ctrlSerialConnection.TabIndex = 0;
            this._ctrlSerialConnection.TabStop = true;
            this._ctrlSerialConnection.Text = "Serial";
            this._ctrlSerialConnection.UseVisualStyleBackColor = true;
            this._ctrlSerialConnection.CheckedChanged += new System.EventHandler(this.ConnectionChannelChanged);
            // 
            // _ctrlTcpConnection
            // 
            this._ctrlTcpConnection.AutoSize = true;
            this._ctrlTcpConnection.Location = new System.Drawing.Point(14, 31);
            this._ctrlTcpConnection.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlTcpConnection.Name = "_ctrlTcpConnection";
            this._ctrlTcpConnection.Size = new System.Drawing.Size(64, 24);
            this._ctrlTcpConnection.TabIndex = 0;
            this._ctrlTcpConnection.TabStop = true;
            this._ctrlTcpConnection.Text = "TCP";
            this._ctrlTcpConnection.UseVisualStyleBackColor = true;
            this._ctrlTcpConnection.CheckedChanged += new System.EventHandler(this.ConnectionChannelChanged);
            // 
            // _ctrlSerialConnectionGroup
            // 
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlComPort);
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlParity);
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlHandshakes);
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlStopBits);
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlDataBits);
            this._ctrlSerialConnectionGroup.Controls.Add(this._ctrlBaudrate);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label20);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label21);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label22);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label23);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label24);
            this._ctrlSerialConnectionGroup.Controls.Add(this.label25);
            this._ctrlSerialConnectionGroup.Location = new System.Drawing.Point(36, 359);
            this._ctrlSerialConnectionGroup.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlSerialConnectionGroup.Name = "_ctrlSerialConnectionGroup";
            this._ctrlSerialConnectionGroup.Padding = new System.Windows.Forms.Padding(4);
            this._ctrlSerialConnectionGroup.Size = new System.Drawing.Size(602, 220);
            this._ctrlSerialConnectionGroup.TabIndex = 14;
            this._ctrlSerialConnectionGroup.TabStop = false;
            this._ctrlSerialConnectionGroup.Text = "Serial Connection";
            // 
            // _ctrlComPort
            // 
            this._ctrlComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlComPort.FormattingEnabled = true;
            this._ctrlComPort.Location = new System.Drawing.Point(130, 69);
            this._ctrlComPort.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlComPort.Name = "_ctrlComPort";
            this._ctrlComPort.Size = new System.Drawing.Size(145, 28);
            this._ctrlComPort.TabIndex = 41;
            // 
            // _ctrlParity
            // 
            this._ctrlParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlParity.FormattingEnabled = true;
            this._ctrlParity.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this._ctrlParity.Location = new System.Drawing.Point(130, 157);
            this._ctrlParity.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlParity.Name = "_ctrlParity";
            this._ctrlParity.Size = new System.Drawing.Size(145, 28);
            this._ctrlParity.TabIndex = 32;
            // 
            // _ctrlHandshakes
            // 
            this._ctrlHandshakes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlHandshakes.FormattingEnabled = true;
            this._ctrlHandshakes.Items.AddRange(new object[] {
            "None",
            "Hardware",
            "Xon/Xoff"});
            this._ctrlHandshakes.Location = new System.Drawing.Point(420, 69);
            this._ctrlHandshakes.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlHandshakes.Name = "_ctrlHandshakes";
            this._ctrlHandshakes.Size = new System.Drawing.Size(145, 28);
            this._ctrlHandshakes.TabIndex = 33;
            // 
            // _ctrlStopBits
            // 
            this._ctrlStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlStopBits.FormattingEnabled = true;
            this._ctrlStopBits.Items.AddRange(new object[] {
            "None",
            "One",
            "Two",
            "OnePointFive"});
            this._ctrlStopBits.Location = new System.Drawing.Point(420, 116);
            this._ctrlStopBits.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlStopBits.Name = "_ctrlStopBits";
            this._ctrlStopBits.Size = new System.Drawing.Size(145, 28);
            this._ctrlStopBits.TabIndex = 34;
            // 
            // _ctrlDataBits
            // 
            this._ctrlDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlDataBits.FormattingEnabled = true;
            this._ctrlDataBits.Items.AddRange(new object[] {
            "7",
            "8",
            "9"});
            this._ctrlDataBits.Location = new System.Drawing.Point(420, 157);
            this._ctrlDataBits.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlDataBits.Name = "_ctrlDataBits";
            this._ctrlDataBits.Size = new System.Drawing.Size(145, 28);
            this._ctrlDataBits.TabIndex = 35;
            // 
            // _ctrlBaudrate
            // 
            this._ctrlBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlBaudrate.FormattingEnabled = true;
            this._ctrlBaudrate.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this._ctrlBaudrate.Location = new System.Drawing.Point(130, 116);
            this._ctrlBaudrate.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlBaudrate.Name = "_ctrlBaudrate";
            this._ctrlBaudrate.Size = new System.Drawing.Size(145, 28);
            this._ctrlBaudrate.TabIndex = 31;
            // 
            // label20
            // 
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Location = new System.Drawing.Point(298, 63);
            this.label20.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(112, 43);
            this.label20.TabIndex = 37;
            this.label20.Text = "Handshakes";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label21
            // 
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Location = new System.Drawing.Point(9, 152);
            this.label21.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(112, 43);
            this.label21.TabIndex = 36;
            this.label21.Text = "Parity";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label22
            // 
            this.label22.ForeColor = System.Drawing.Color.Black;
            this.label22.Location = new System.Drawing.Point(298, 109);
            this.label22.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(112, 43);
            this.label22.TabIndex = 38;
            this.label22.Text = "Stop Bits";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label23
            // 
            this.label23.ForeColor = System.Drawing.Color.Black;
            this.label23.Location = new System.Drawing.Point(298, 152);
            this.label23.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(112, 43);
            this.label23.TabIndex = 39;
            this.label23.Text = "Data Bits";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label24
            // 
            this.label24.ForeColor = System.Drawing.Color.Black;
            this.label24.Location = new System.Drawing.Point(9, 109);
            this.label24.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(112, 43);
            this.label24.TabIndex = 40;
            this.label24.Text = "Baudrate";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(9, 77);
            this.label25.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(78, 20);
            this.label25.TabIndex = 30;
            this.label25.Text = "COM Port";
            // 
            // _ctrlTcpConnectionGroup
            // 
            this._ctrlTcpConnectionGroup.Controls.Add(this._ctrlTcpPort);
            this._ctrlTcpConnectionGroup.Controls.Add(this.label17);
            this._ctrlTcpConnectionGroup.Controls.Add(this._ctrlIPAddress);
            this._ctrlTcpConnectionGroup.Controls.Add(this._btnIPAddrMenu);
            this._ctrlTcpConnectionGroup.Controls.Add(this.label26);
            this._ctrlTcpConnectionGroup.Location = new System.Drawing.Point(36, 207);
            this._ctrlTcpConnectionGroup.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlTcpConnectionGroup.Name = "_ctrlTcpConnectionGroup";
            this._ctrlTcpConnectionGroup.Padding = new System.Windows.Forms.Padding(4);
            this._ctrlTcpConnectionGroup.Size = new System.Drawing.Size(602, 141);
            this._ctrlTcpConnectionGroup.TabIndex = 13;
            this._ctrlTcpConnectionGroup.TabStop = false;
            this._ctrlTcpConnectionGroup.Text = "TCP Connection";
            // 
            // _ctrlTcpPort
            // 
            this._ctrlTcpPort.Location = new System.Drawing.Point(130, 77);
            this._ctrlTcpPort.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlTcpPort.Name = "_ctrlTcpPort";
            this._ctrlTcpPort.Size = new System.Drawing.Size(118, 26);
            this._ctrlTcpPort.TabIndex = 10;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(10, 81);
            this.label17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(38, 20);
            this.label17.TabIndex = 9;
            this.label17.Text = "Port";
            // 
            // _ctrlIPAddress
            // 
            this._ctrlIPAddress.AllowInternalTab = false;
            this._ctrlIPAddress.AutoHeight = true;
            this._ctrlIPAddress.BackColor = System.Drawing.SystemColors.Window;
            this._ctrlIPAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ctrlIPAddress.Cursor = System.Windows.Forms.Cursors.IBeam;
            this._ctrlIPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._ctrlIPAddress.Location = new System.Drawing.Point(130, 32);
            this._ctrlIPAddress.Margin = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this._ctrlIPAddress.MinimumSize = new System.Drawing.Size(153, 30);
            this._ctrlIPAddress.Name = "_ctrlIPAddress";
            this._ctrlIPAddress.ReadOnly = false;
            this._ctrlIPAddress.Size = new System.Drawing.Size(164, 30);
            this._ctrlIPAddress.TabIndex = 8;
            this._ctrlIPAddress.Text = "192.168.1.240";
            // 
            // _btnIPAddrMenu
            // 
            this._btnIPAddrMenu.Location = new System.Drawing.Point(420, 32);
            this._btnIPAddrMenu.Margin = new System.Windows.Forms.Padding(4);
            this._btnIPAddrMenu.Name = "_btnIPAddrMenu";
            this._btnIPAddrMenu.Size = new System.Drawing.Size(48, 36);
            this._btnIPAddrMenu.TabIndex = 7;
            this._btnIPAddrMenu.Text = "...";
            this._btnIPAddrMenu.UseVisualStyleBackColor = true;
            this._btnIPAddrMenu.Click += new System.EventHandler(this._btnIPAddrMenu_Click);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(9, 40);
            this.label26.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(87, 20);
            this.label26.TabIndex = 6;
            this.label26.Text = "IP Address";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label16.Location = new System.Drawing.Point(33, 35);
            this.label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(691, 20);
            this.label16.TabIndex = 9;
            this.label16.Text = "These settings will be used for any other operations to communicate with connected" +
    " sensor";
            // 
            // _tabGenearl
            // 
            this._tabGenearl.BackColor = System.Drawing.SystemColors.Control;
            this._tabGenearl.Controls.Add(this.groupBox1);
            this._tabGenearl.Controls.Add(this.groupBox5);
            this._tabGenearl.Location = new System.Drawing.Point(4, 29);
            this._tabGenearl.Margin = new System.Windows.Forms.Padding(4);
            this._tabGenearl.Name = "_tabGenearl";
            this._tabGenearl.Padding = new System.Windows.Forms.Padding(4);
            this._tabGenearl.Size = new System.Drawing.Size(1027, 790);
            this._tabGenearl.TabIndex = 0;
            this._tabGenearl.Text = "General";
            // 
            // _tabFirmwareUpgrade
            // 
            this._tabFirmwareUpgrade.BackColor = System.Drawing.SystemColors.Control;
            this._tabFirmwareUpgrade.Controls.Add(this.groupBox2);
            this._tabFirmwareUpgrade.Controls.Add(this.groupBox4);
            this._tabFirmwareUpgrade.Location = new System.Drawing.Point(4, 29);
            this._tabFirmwareUpgrade.Margin = new System.Windows.Forms.Padding(4);
            this._tabFirmwareUpgrade.Name = "_tabFirmwareUpgrade";
            this._tabFirmwareUpgrade.Padding = new System.Windows.Forms.Padding(4);
            this._tabFirmwareUpgrade.Size = new System.Drawing.Size(1027, 790);
            this._tabFirmwareUpgrade.TabIndex = 1;
            this._tabFirmwareUpgrade.Text = "Firmware Upgrade";
            // 
            // _tabConfiguration
            // 
            this._tabConfiguration.BackColor = System.Drawing.SystemColors.Control;
            this._tabConfiguration.Controls.Add(this._btnWriteCfg);
            this._tabConfiguration.Controls.Add(this._btnReadCfg);
            this._tabConfiguration.Controls.Add(this._grpAlarms);
            this._tabConfiguration.Controls.Add(this._grpFilters);
            this._tabConfiguration.Controls.Add(this._ctrlMode);
            this._tabConfiguration.Controls.Add(this.label7);
            this._tabConfiguration.Location = new System.Drawing.Point(4, 29);
            this._tabConfiguration.Margin = new System.Windows.Forms.Padding(4);
            this._tabConfiguration.Name = "_tabConfiguration";
            this._tabConfiguration.Size = new System.Drawing.Size(1027, 790);
            this._tabConfiguration.TabIndex = 2;
            this._tabConfiguration.Text = "Configuration";
            // 
            // _btnWriteCfg
            // 
            this._btnWriteCfg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnWriteCfg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnWriteCfg.ForeColor = System.Drawing.Color.Crimson;
            this._btnWriteCfg.Location = new System.Drawing.Point(846, 68);
            this._btnWriteCfg.Margin = new System.Windows.Forms.Padding(4);
            this._btnWriteCfg.Name = "_btnWriteCfg";
            this._btnWriteCfg.Size = new System.Drawing.Size(165, 41);
            this._btnWriteCfg.TabIndex = 12;
            this._btnWriteCfg.Text = "Write Config";
            this._btnWriteCfg.UseVisualStyleBackColor = true;
            this._btnWriteCfg.Click += new System.EventHandler(this.WriteCfg_OnClick);
            // 
            // _btnReadCfg
            // 
            this._btnReadCfg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnReadCfg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnReadCfg.ForeColor = System.Drawing.Color.DarkGreen;
            this._btnReadCfg.Location = new System.Drawing.Point(846, 13);
            this._btnReadCfg.Margin = new System.Windows.Forms.Padding(4);
            this._btnReadCfg.Name = "_btnReadCfg";
            this._btnReadCfg.Size = new System.Drawing.Size(165, 41);
            this._btnReadCfg.TabIndex = 11;
            this._btnReadCfg.Text = "Read Config";
            this._btnReadCfg.UseVisualStyleBackColor = true;
            this._btnReadCfg.Click += new System.EventHandler(this.ReadCfg_OnClick);
            // 
            // _grpAlarms
            // 
            this._grpAlarms.Controls.Add(this._ctrlAlarmPanel);
            this._grpAlarms.Location = new System.Drawing.Point(14, 183);
            this._grpAlarms.Margin = new System.Windows.Forms.Padding(4);
            this._grpAlarms.Name = "_grpAlarms";
            this._grpAlarms.Padding = new System.Windows.Forms.Padding(4);
            this._grpAlarms.Size = new System.Drawing.Size(999, 589);
            this._grpAlarms.TabIndex = 10;
            this._grpAlarms.TabStop = false;
            this._grpAlarms.Text = "Alarms";
            // 
            // _ctrlAlarmPanel
            // 
            this._ctrlAlarmPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ctrlAlarmPanel.Location = new System.Drawing.Point(9, 29);
            this._ctrlAlarmPanel.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlAlarmPanel.Name = "_ctrlAlarmPanel";
            this._ctrlAlarmPanel.Size = new System.Drawing.Size(981, 551);
            this._ctrlAlarmPanel.TabIndex = 9;
            // 
            // _grpFilters
            // 
            this._grpFilters.Controls.Add(this._ctrlLowPassFilter);
            this._grpFilters.Controls.Add(this.label9);
            this._grpFilters.Controls.Add(this._ctrlHighPassFilter);
            this._grpFilters.Controls.Add(this.label14);
            this._grpFilters.Controls.Add(this.label13);
            this._grpFilters.Controls.Add(this.label8);
            this._grpFilters.Location = new System.Drawing.Point(14, 51);
            this._grpFilters.Margin = new System.Windows.Forms.Padding(4);
            this._grpFilters.Name = "_grpFilters";
            this._grpFilters.Padding = new System.Windows.Forms.Padding(4);
            this._grpFilters.Size = new System.Drawing.Size(305, 123);
            this._grpFilters.TabIndex = 10;
            this._grpFilters.TabStop = false;
            this._grpFilters.Text = "Filters";
            // 
            // _ctrlLowPassFilter
            // 
            this._ctrlLowPassFilter.Location = new System.Drawing.Point(123, 72);
            this._ctrlLowPassFilter.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlLowPassFilter.MaxLength = 8;
            this._ctrlLowPassFilter.Name = "_ctrlLowPassFilter";
            this._ctrlLowPassFilter.Size = new System.Drawing.Size(109, 26);
            this._ctrlLowPassFilter.TabIndex = 13;
            this._ctrlLowPassFilter.Text = "0";
            this._ctrlLowPassFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlLowPassFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            this._ctrlLowPassFilter.Validating += new System.ComponentModel.CancelEventHandler(this.LowPass_OnValidating);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 72);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 20);
            this.label9.TabIndex = 6;
            this.label9.Text = "Low Pass";
            // 
            // _ctrlHighPassFilter
            // 
            this._ctrlHighPassFilter.Location = new System.Drawing.Point(123, 28);
            this._ctrlHighPassFilter.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlHighPassFilter.MaxLength = 8;
            this._ctrlHighPassFilter.Name = "_ctrlHighPassFilter";
            this._ctrlHighPassFilter.Size = new System.Drawing.Size(109, 26);
            this._ctrlHighPassFilter.TabIndex = 13;
            this._ctrlHighPassFilter.Text = "0";
            this._ctrlHighPassFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighPassFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            this._ctrlHighPassFilter.Validating += new System.ComponentModel.CancelEventHandler(this.HighPass_OnValidating);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(243, 72);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(29, 20);
            this.label14.TabIndex = 6;
            this.label14.Text = "Hz";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(243, 32);
            this.label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(29, 20);
            this.label13.TabIndex = 6;
            this.label13.Text = "Hz";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 32);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(81, 20);
            this.label8.TabIndex = 6;
            this.label8.Text = "High Pass";
            // 
            // _ctrlMode
            // 
            this._ctrlMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlMode.FormattingEnabled = true;
            this._ctrlMode.Items.AddRange(new object[] {
            "Vibration",
            "Extended Impact ",
            "Detonation"});
            this._ctrlMode.Location = new System.Drawing.Point(132, 9);
            this._ctrlMode.Margin = new System.Windows.Forms.Padding(4);
            this._ctrlMode.Name = "_ctrlMode";
            this._ctrlMode.Size = new System.Drawing.Size(184, 28);
            this._ctrlMode.TabIndex = 8;
            this._ctrlMode.SelectedIndexChanged += new System.EventHandler(this.Mode_OnSelecetdIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 13);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(49, 20);
            this.label7.TabIndex = 6;
            this.label7.Text = "Mode";
            // 
            // _ctrlContextMenuStoredDevices
            // 
            this._ctrlContextMenuStoredDevices.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._ctrlContextMenuStoredDevices.Name = "_cmStoredDevices";
            this._ctrlContextMenuStoredDevices.Size = new System.Drawing.Size(61, 4);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 832);
            this.Controls.Add(this._ctrlMainTabs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ELSAVIA RS485 Configurator v.1.13 Date: 29 April 2024";
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ctrlElsaviaRS485_NewRtu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ctrlElsaviaRS485_CurRtu)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this._ctrlMainTabs.ResumeLayout(false);
            this._tabCommunication.ResumeLayout(false);
            this._tabCommunication.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this._ctrlSerialConnectionGroup.ResumeLayout(false);
            this._ctrlSerialConnectionGroup.PerformLayout();
            this._ctrlTcpConnectionGroup.ResumeLayout(false);
            this._ctrlTcpConnectionGroup.PerformLayout();
            this._tabGenearl.ResumeLayout(false);
            this._tabFirmwareUpgrade.ResumeLayout(false);
            this._tabConfiguration.ResumeLayout(false);
            this._tabConfiguration.PerformLayout();
            this._grpAlarms.ResumeLayout(false);
            this._grpFilters.ResumeLayout(false);
            this._grpFilters.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Fills the COM port combo with the port names present when it is called; the list is not
        /// refreshed later in the shown code.
        /// </summary>
        private void DetectCommPorts()
        {
            // GetPortNames returns whatever ports the system reports; they are sorted with the
            // numeric comparer so the drop-down order is stable.
            string[] ports = SerialPort.GetPortNames();
            var c = new GalroRa.WinMLib.Comparers.NumericComparer();
            Array.Sort(ports, c);

            // Clearing first keeps repeated calls from duplicating entries.
            _ctrlComPort.Items.Clear();
            
            // With no ports the combo stays empty, so its SelectedIndex remains -1 and
            // VerifyInputData rejects a serial connection with "Invalid COM Port!".
            if( ports.Length > 0)
                _ctrlComPort.Items.AddRange( ports);
        }
        
        /// <summary>
        /// Copies the stored connection settings into the Communication tab, then pushes the
        /// default sensor model into the Configuration tab.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Ports must be listed before the stored port name is looked up at the selection
            // below, otherwise IndexOf would always return -1.
            this.DetectCommPorts();

            // Setting the radio buttons fires ConnectionChannelChanged, which enables the matching
            // group and, for serial, forces the protocol to RTU.
            _ctrlTcpConnection.Checked = Program.Cfg.ConnSettings.IsModbusTcpClient;
            _ctrlSerialConnection.Checked = !Program.Cfg.ConnSettings.IsModbusTcpClient;

            _ctrlIPAddress.Text = Program.Cfg.ConnSettings.IPAddress;
            // NumericUpDown throws if the value lies outside its 1..255 range, so the stored RTU
            // number must stay within that range.
            _ctrlElsaviaRS485_CurRtu.Value = Program.Cfg.ConnSettings.RtuNumber;

            // IndexOf returns -1 for a port that no longer exists, which leaves the combo with no
            // selection rather than failing.
            _ctrlComPort.SelectedIndex = _ctrlComPort.Items.IndexOf( Program.Cfg.ConnSettings.SerialPortName);
            // Serial values are matched by their text: the baud rate as a number string and parity
            // and stop bits by enum name, which equal the combo items such as "Even" or
            // "OnePointFive".
            _ctrlBaudrate.SelectedIndex = _ctrlBaudrate.Items.IndexOf(Program.Cfg.ConnSettings.SerialBaudRate.ToString());
            _ctrlParity.SelectedIndex = _ctrlParity.Items.IndexOf(Program.Cfg.ConnSettings.SerialParity.ToString());
            _ctrlDataBits.SelectedIndex = _ctrlDataBits.Items.IndexOf(Program.Cfg.ConnSettings.SerialDataBits.ToString());
            _ctrlStopBits.SelectedIndex = _ctrlStopBits.Items.IndexOf(Program.Cfg.ConnSettings.SerialStopBits.ToString());

            // Handshake is mapped back to the three combo entries: RequestToSend shows as
            // "Hardware", RequestToSendXOnXOff as "Xon/Xoff", and any other value as "None".
            string hMode = "None";
            if (Program.Cfg.ConnSettings.SerialHandshakeMode == Handshake.RequestToSend)
            {
                hMode = "Hardware";
            }
            if (Program.Cfg.ConnSettings.SerialHandshakeMode == Handshake.RequestToSendXOnXOff)
            {
                hMode = "Xon/Xoff";
            }
            _ctrlHandshakes.SelectedIndex = _ctrlHandshakes.Items.IndexOf(hMode);

            _ctrlTcpPort.Text = Program.Cfg.ConnSettings.TcpPort.ToString();
            _ctrlConnTimeout.Text = Program.Cfg.ConnSettings.ConnectionTimeout.ToString();
            _ctrlReadTimeout.Text = Program.Cfg.ConnSettings.ReadTimeout.ToString();
            // The stored protocol is used directly as the combo index; it must be 0 or 1 because
            // the combo has two items.
            _ctrlModbusProtocol.SelectedIndex = Program.Cfg.ConnSettings.ModbusProtocol;

            _btnBootloaderSearchFile.Tag = "BOOTLOADER";
            _btnFirmwareSearchFile.Tag = "FIRMWARE";

            // Selecting the model's mode fires Mode_OnSelecetdIndexChanged, which builds the alarm
            // panel for that mode; when the mode is not one of the three known values, the index
            // becomes -1.
            UpdateControls(_SensorCfg);
        }

        /// <summary>
        /// Lets only digits and control keys (such as Backspace) reach the text box; other keys are
        /// swallowed by marking the event handled.
        /// </summary>
        private void OnEditKeyPress_OnlyInteger(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar))
                return;
            e.Handled = true;
        }
        /// <summary>
        /// After a Yes confirmation, connects with the shared settings and writes the reset command
        /// to the system control register, then disconnects.
        /// </summary>
        private void Reboot_OnClick( object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show( "You are about to reboot the ELSAVIA-RS485 Sensor.\nContinue?", this.Title,
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Hand ) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            SerialPort port = null;
            
            try
            {
                // A null client is treated as "no valid serial port selected" and ends the action
                // before anything is sent.
                IModbusClient client = FirmwareUpgrader.CreateMBClient(port, Program.Cfg.ConnSettings, null);
                if (client == null)
                {
                    System.Windows.Forms.MessageBox.Show(  "You must select valid serial port before reboot the ELSAVIA-RS485 Sensor.", this.Title, 
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                client.Connect();
                // The reset value is written without reading any reply, so success here only means
                // the write call returned without throwing.
                client.WriteBatchRegister( ModbusMap.SystemControlAddress, new List<int>{ ModbusMap.SystemControlReset}, false);
                client.Disconnect();

                System.Windows.Forms.MessageBox.Show( "Sensor RTU updated", this.Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(  "Sensor RTU was NOT updated.\nError: " + ex.Message, this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            finally
            {
                if (port != null)
                    port.Close();
                port = null;
            }

            return;
        }

        /// <summary>
        /// Changes the device's RTU address with a fixed sequence of register writes, checks a
        /// status register, reboots the device, and then updates the local settings.
        /// </summary>
        private void SetNewRtu_OnClick( object sender, EventArgs e)
        {
            // Both RTU values come from the NumericUpDown text; the designer ranges (1..250 and
            // 1..255) keep byte.Parse from overflowing.
            byte newRtu = byte.Parse(_ctrlElsaviaRS485_NewRtu.Text); // as unsigned

            byte rtu = byte.Parse(_ctrlElsaviaRS485_CurRtu.Text); // as unsigned
            // Writing the same address would be a no-op, so it is rejected before any connection
            // is opened.
            if (rtu == newRtu)
            {
                MessageBox.Show( "New RTU should be different than current RTU.", this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            SerialPort port = null;
            IModbusClient client = null;
            List<int> data = null;

            try
            {
                client = FirmwareUpgrader.CreateMBClient( port, Program.Cfg.ConnSettings, null);
                if (client == null)
                {
                    MessageBox.Show("You must select valid serial port before set new Rtu for ELSAVIA-RS485 Sensor.", 
                        this.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                client.Connect();

                //Add rtu to the command
                data = new List<int>();
                // The change is wrapped in two command writes to 40002: the approve code before
                // the new RTU is written to 40368, and the save code after it.
                data.Add(0xB1F3);   // approve
                client.WriteBatchRegister( 40002, data, false);

                data.Clear();
                data.Add( newRtu);
                client.WriteBatchRegister( 40368, data, false);

                data.Clear();
                data.Add(0xB1F4);   // save
                client.WriteBatchRegister( 40002, data, false);
                //result contains information about command execution result;
                data = client.ReadBatchRegisters( 40003, 1, false);
                // Register 40003 must read back 1; any other value throws, which lands in the
                // catch block, so the reboot below is skipped and the local RTU stays unchanged.
                if ((int)data[0] != 1)
                {
                    throw new System.InvalidOperationException("Command was not executed correctly.");
                }
				
	            // Reset is sent only after the save was confirmed; the device then answers at the
	            // new address.
	            client.WriteBatchRegister(ModbusMap.SystemControlAddress, new List<int>{ ModbusMap.SystemControlReset}, false);
                client.Disconnect();

                // Updates the in-memory settings only; this method does not call SaveConfig, so
                // the file is rewritten when the Communication tab is next left.
                Program.Cfg.ConnSettings.RtuNumber = newRtu;
                _ctrlElsaviaRS485_CurRtu.Value = newRtu;    // else leaving the Communication tab puts the old RTU back
                MessageBox.Show( "Sensor RTU updated", this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(  "Sensor RTU was NOT updated.\nError: " + ex.Message, this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            finally
            {
                if (port != null)
                    port.Close();
                port = null;
            }
        }
        
        /// <summary>
        /// Shared by all five "..." buttons; the button's Tag string decides which read-only path
        /// box receives the chosen file.
        /// </summary>
        private void SearchHexFile_OnClick( object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
                return;

            // The dialog only accepts existing files, and the filter limits the choice to .hex
            // files.
            var dlg = new OpenFileDialog();
            dlg.AddExtension = true;
            dlg.CheckFileExists = true;
            dlg.DefaultExt = "hex";
            dlg.Filter = "HEX Files (*.hex)|*.hex";

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            
            // Tags are compared as exact strings, so a button with an unknown Tag opens the dialog
            // but changes no field.
            string btnTag = (string)btn.Tag;
            if (btnTag == "BOOTLOADER")
            {
                _ctrlBootloaderHexFile.Text = dlg.FileName;
            }

            if (btnTag == "FIRMWARE")
            {
                _ctrlFirmwareHexFile.Text = dlg.FileName;
            }

            if (btnTag == "USER BOOTLOADER")
            {
                _ctrlUserBootloaderHexFileForSerial.Text = dlg.FileName;
            }

            if (btnTag == "SECONDARY BOOTLOADER")
            {
                _ctrlSecondaryBootloaderHexFileForSerial.Text = dlg.FileName;
            }

            if (btnTag == "FIRMWARE FOR SERIAL")
            {
                _ctrlFirmwareHexFileForSerial.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Bootloader upgrade is gated by the admin password dialog; only an OK result lets the
        /// checks and the upgrade go ahead.
        /// </summary>
        private void BootloaderUpgrade_OnClick( object sender, EventArgs e)
        {
            var frm = new FormAdminPassword();
            if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // The path box is read-only and filled by the file dialog, but the file can still
            // vanish before the click, so its existence is checked here.
            if (System.IO.File.Exists( _ctrlBootloaderHexFile.Text) == false)
            {
                System.Windows.Forms.MessageBox.Show( "Selected HEX file is missing.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            // Only the current RTU is passed; unlike the firmware path, NewRtu is left unset on
            // this upgrader.
            byte rtu = byte.Parse(_ctrlElsaviaRS485_CurRtu.Text); // as unsigned

            var upgrader = new FirmwareUpgrader();
            upgrader.FirmwareType = FirmwareType.BOOTLOADER;
            upgrader.HexFilePath = _ctrlBootloaderHexFile.Text;
            upgrader.Rtu = rtu;
            upgrader.SetRtuInUaiib = _ctrlBootloaderSetNewRtu.Checked;
            upgrader.CommSettings = Program.Cfg.ConnSettings;

            // FormUpdateFirmware receives the fully configured upgrader and runs modally, so this
            // handler returns only after that dialog closes.
            var dlg = new FormUpdateFirmware(upgrader);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Firmware upgrade does not ask for a password. It passes the current RTU to address the
        /// device, plus the new RTU and the checkbox that tells the upgrader whether to apply it.
        /// </summary>
        private void FirmwareUpgrade_OnClick( object sender, EventArgs e)
        {
            if (System.IO.File.Exists( _ctrlFirmwareHexFile.Text) == false)
            {
                System.Windows.Forms.MessageBox.Show( "Selected HEX file is missing.", Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            var newRtu = byte.Parse(_ctrlElsaviaRS485_NewRtu.Text); // as unsigned
            var currentRtu = byte.Parse(_ctrlElsaviaRS485_CurRtu.Text); // as unsigned

            var upgrader = new FirmwareUpgrader();
            upgrader.FirmwareType = FirmwareType.FIRMWARE;
            upgrader.HexFilePath = _ctrlFirmwareHexFile.Text;
            upgrader.Rtu = currentRtu;
            upgrader.NewRtu = newRtu;
            upgrader.SetRtuInUaiib = _ctrlFirmwareSetNewRtu.Checked;
            upgrader.CommSettings = Program.Cfg.ConnSettings;

            var dlg = new FormUpdateFirmware(upgrader);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Serial-number upgrade needs three hex files: user bootloader, secondary bootloader and
        /// firmware. Each is checked first for an empty path and then for existence, and the first
        /// failure stops with its own message.
        /// </summary>
        private void SerialUpgrade_OnClick( object sender, EventArgs e)
        {
            if (_ctrlUserBootloaderHexFileForSerial.Text == null || _ctrlUserBootloaderHexFileForSerial.Text.Length <= 0)
            {
                System.Windows.Forms.MessageBox.Show( "User Bootloader HEX file is not provided.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            if (_ctrlSecondaryBootloaderHexFileForSerial.Text == null || _ctrlSecondaryBootloaderHexFileForSerial.Text.Length <= 0)
            {
                System.Windows.Forms.MessageBox.Show( "Secondary Bootloader HEX file is not provided.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            
            if (_ctrlFirmwareHexFileForSerial.Text == null || _ctrlFirmwareHexFileForSerial.Text.Length <= 0)
            {
                System.Windows.Forms.MessageBox.Show( "Firmware HEX file is not provided.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            
            if (System.IO.File.Exists(_ctrlUserBootloaderHexFileForSerial.Text) == false)
            {
                System.Windows.Forms.MessageBox.Show( "Selected User Bootloader HEX file is missing.", Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            if (System.IO.File.Exists(_ctrlSecondaryBootloaderHexFileForSerial.Text) == false)
            {
                System.Windows.Forms.MessageBox.Show( "Selected Seconday Bootloader HEX file is missing.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            
            if (System.IO.File.Exists( _ctrlFirmwareHexFileForSerial.Text) == false)
            {
                System.Windows.Forms.MessageBox.Show( "Selected Firmware HEX file is missing.", Title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }

            var newRtu = byte.Parse(_ctrlElsaviaRS485_NewRtu.Text); // as unsigned
            var currentRtu = byte.Parse(_ctrlElsaviaRS485_CurRtu.Text); // as unsigned
            // The serial box accepts only digits and at most 8 characters, so its largest value,
            // 99999999, fits in a uint; an empty box would make uint.Parse throw.
            var newSerial = uint.Parse(_ctrlNewSerial.Text); // as unsigned

            var upgrader = new FirmwareUpgrader();
            // UpdateRS485Serial selects the serial-number flow; FirmwareType is not set here, and
            // the new RTU is taken from the Common section's New RTU field, as the form's label
            // states.
            upgrader.UpdateRS485Serial = true;
            upgrader.HexFilePath = _ctrlFirmwareHexFileForSerial.Text;
            upgrader.UserBootloaderHexFilePath = _ctrlUserBootloaderHexFileForSerial.Text;
            upgrader.SecondaryBootloaderHexFilePath = _ctrlSecondaryBootloaderHexFileForSerial.Text;
            upgrader.Rtu = currentRtu;
            upgrader.NewRtu = newRtu;
            upgrader.SetRtuInUaiib = _ctrlSerialSetNewRtu.Checked;
            upgrader.NewSerial = newSerial;
            upgrader.CommSettings = Program.Cfg.ConnSettings;

            var dlg = new FormUpdateFirmware(upgrader);
            dlg.ShowDialog();
        }
        
        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-enters itself through Invoke,
        /// which blocks the caller until the box is closed; on the UI thread it shows the box
        /// directly.
        /// </summary>
        public void ShowMessageBox( string msg, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                this.Invoke( new MethodInvoker( delegate{ 
                    ShowMessageBox( msg, buttons, icon);
                }));
                return;
            }
 	        System.Windows.Forms.MessageBox.Show( msg, this.Title, buttons, icon);
        }

        private void CommPort_OnSelectedindexChanged( object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the current RTU control but does nothing; the value reaches the settings only
        /// when the Communication tab is left.
        /// </summary>
        private void RTU_OnValueChanged( object sender, EventArgs e)
        {
        }
        
        
        /// <summary>
        /// Rebuilds the alarm area for the selected mode: it swaps in a new panel, shows or hides
        /// the filter group, and moves and resizes the alarm group to fill the space left.
        /// </summary>
        private void Mode_OnSelecetdIndexChanged(object sender, EventArgs e)
        {
            int idx = this._ctrlMode.SelectedIndex;
            // An index of -1 maps to mode 0, which matches no case below, so the alarm area is
            // left empty.
            int mode = this.GetModeFromIndex(idx);

            // The previous panel is removed and a new one is created on each change, so edits made
            // in the old panel and not yet merged into _SensorCfg are lost.
            this._ctrlAlarmPanel.Controls.Clear();
            bool show_HP_LP = true;

            System.Windows.Forms.UserControl newPanel = null;
            
            switch (mode)
            {
                case Modes.ELSAVIA_VIBRO_MODE:
                    newPanel = new Vibration();
                    break;
                case Modes.ELSAVIA_IMPACT_MODE:
                    newPanel = new Impact();
                    show_HP_LP = false;
                    break;
                case Modes.ELSAVIA_DETONATION_MODE:
                    newPanel = new Detonation();
                    show_HP_LP = false;
                    break;
            }
            // put at top under mode
            if (show_HP_LP)
            {
                // With filters visible the alarm group starts 5 pixels below them: with the
                // designer values Y = 51 + 123 + 5 = 179.
                Point newPoint = _grpAlarms.Location;
                newPoint.Y = _grpFilters.Location.Y + _grpFilters.Size.Height + 5;
                _grpAlarms.Location = newPoint;
            }
            else
            { // put at top
                // Without filters the alarm group moves up under the Write button: 68 + 41 + 5 =
                // 114.
                Point newPoint = _grpAlarms.Location;
                newPoint.Y = _btnWriteCfg.Location.Y + _btnWriteCfg.Size.Height + 5;
                _grpAlarms.Location = newPoint;
            }
            Size sz = _grpAlarms.Size;
            // The height is stretched to the bottom of the tab area, minus the new top and a
            // 5-pixel margin, so moving the group up also makes it taller.
            sz.Height = _ctrlMainTabs.DisplayRectangle.Height - _grpAlarms.Location.Y - 5;
            _grpAlarms.Size = sz;

            this._grpFilters.Visible = show_HP_LP;

            if (newPanel != null)
            {
                newPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                // The panel is filled from the current _SensorCfg, which is why ReadCfg_OnClick
                // stores the read config before it reselects the mode.
                _ctrlAlarmPanel.Controls.Add( newPanel);
                // initialize new panel
                (newPanel as IAlarmCfgPanel).Initialize(_SensorCfg);
            }
        }

        /// <summary>
        /// Pushes mode and filter values from a config into the main Configuration controls; the
        /// alarm panel is updated separately.
        /// </summary>
        private void UpdateControls(SensorConfig cfg)
        {
            this._ctrlMode.SelectedIndex = this.GetIndexFromMode(cfg.Mode);
            // Filter values outside 0.5..6500 Hz are shown as an empty box; for example a register
            // holding 0xffff reads back as 6553.5 and is displayed empty.
            if (cfg.LowPassFilter < 0.5 || cfg.LowPassFilter > 6500)
                _ctrlLowPassFilter.Text = "";
            else
                _ctrlLowPassFilter.Text = cfg.LowPassFilter.ToString("0.0");
            if (cfg.HighPassFilter < 0.5 || cfg.HighPassFilter > 6500)
                _ctrlHighPassFilter.Text = "";
            else
                _ctrlHighPassFilter.Text = cfg.HighPassFilter.ToString("0.0");
        }

        /// <summary>
        /// Inverse of GetModeFromIndex; an unknown mode returns -1, which clears the combo
        /// selection.
        /// </summary>
        private int GetIndexFromMode( int mode)
        {
            if (mode == Modes.ELSAVIA_VIBRO_MODE)
                return 0;
            if (mode == Modes.ELSAVIA_IMPACT_MODE)
                return 1;
            if (mode == Modes.ELSAVIA_DETONATION_MODE)
                return 2;
            return -1;
        }
        /// <summary>
        /// Copies mode and filters from the controls into the given config and returns it. An empty
        /// filter box becomes 0, which WriteSensorCfg sends as 0xffff; so a filter read as 6553.5
        /// survives a read-then-write round trip unchanged.
        /// </summary>
        private SensorConfig UpdateSensorConfig(SensorConfig cfg)
        {
            cfg.Mode = this.GetModeFromIndex(_ctrlMode.SelectedIndex);
            if (_ctrlLowPassFilter.Text.Trim() == "")
                cfg.LowPassFilter = 0;
            else
                cfg.LowPassFilter = float.Parse(_ctrlLowPassFilter.Text);
            if (_ctrlHighPassFilter.Text.Trim() == "")
                cfg.HighPassFilter = 0;
            else
                cfg.HighPassFilter = float.Parse(_ctrlHighPassFilter.Text);
            return cfg;
        }

        /// <summary>
        /// Maps combo positions 0..2 to the three mode constants; any other index gives 0.
        /// </summary>
        private int GetModeFromIndex(int selectedIndex)
        {
            if (selectedIndex == 0)
                return Modes.ELSAVIA_VIBRO_MODE;
            if (selectedIndex == 1)
                return Modes.ELSAVIA_IMPACT_MODE;
            if (selectedIndex == 2)
                return Modes.ELSAVIA_DETONATION_MODE;
            return 0; // undefined
        }

        /// <summary>
        /// Needs an alarm panel to exist, that is, a mode must already be selected; otherwise the
        /// click does nothing.
        /// </summary>
        private void ReadCfg_OnClick(object sender, EventArgs e)
        {
            if (this._ctrlAlarmPanel.Controls.Count <= 0)
                return;

            IAlarmCfgPanel panel;
            panel = this._ctrlAlarmPanel.Controls[0] as IAlarmCfgPanel;
            if (panel == null)
                return;

            // read config from device
            var readCfg = this.ReadSensorCfg();
            if (readCfg == null)
                return;
            // The read config is stored before UpdateControls runs because changing the mode
            // rebuilds the panel, and the new panel initialises from _SensorCfg.
            this._SensorCfg = readCfg;
            this.UpdateControls(this._SensorCfg);
            panel.UpdateControls(this._SensorCfg);
            // From now on Write Config no longer asks for confirmation.
            this._IsCfgRead = true;
        }

        /// <summary>
        /// Write flow: warn if nothing was read yet, validate the main fields and the panel, merge
        /// the panel and then the main fields into _SensorCfg, and send it to the device.
        /// </summary>
        private void WriteCfg_OnClick( object sender, EventArgs e)
        {
            if (this._IsCfgRead == false)
            {
                var res = System.Windows.Forms.MessageBox.Show("You are about to write configuration to device.\n" +
                        "But you never read configuration from device before.\n" +
                        "It will overwrite existing device configuration.\n" +
                        "Do you want to continue and overwrite device configuration?", "ELSAVIA RS485 Configurator",
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
                if (res == DialogResult.No)
                    return;
            }
            string errmsg = null;
            // Errors from the main fields are collected first and shown together with the panel's
            // errors, so the user sees every problem in one box.
            var dataRes = this.IsDataValid();
            if (dataRes.IsValid == false)
            {
                errmsg = "Entered data is not valid!\n";
                errmsg += "Please fix following issues before write to device:\n";
                if (dataRes.IsValid == false)
                {
                    foreach (string msg in dataRes.errs)
                    {
                        errmsg += "\n";
                        errmsg += msg;
                    }
                }
            }

            // With no panel nothing can be written; only the collected main-field errors, if any,
            // are shown.
            if (this._ctrlAlarmPanel.Controls.Count <= 0)
            {   // UI error!!!!
                if (errmsg != null)
                    System.Windows.Forms.MessageBox.Show(errmsg, "ELSAVIA RS485 Configurator", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            IAlarmCfgPanel panel = this._ctrlAlarmPanel.Controls[0] as IAlarmCfgPanel;
            if (panel == null)
            {   // UI error!!!!
                System.Windows.Forms.MessageBox.Show( "Alarm UI has unexcpected type.\nCritical Error.\nCannot Write Config.", "ELSAVIA RS485 Configurator", 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // verify panel data
            (bool IsValid, List<string> errs) dataPanelRes;
            // Panel validation may parse text; a FormatException is turned into a single error
            // line so the write is refused rather than crashing.
            try
            {
                dataPanelRes = panel.IsDataValid();
            }
            catch (FormatException)
            {
                dataPanelRes = (false, new List<string> { "One or more values are not valid numbers." });
            }
            if (dataRes.IsValid == false || dataPanelRes.IsValid == false)
            {
                if (errmsg == null)
                {
                    errmsg = "Entered data is not valid!\n";
                    errmsg += "Please fix following issues before write to device:\n";
                }
                if (dataPanelRes.IsValid == false)
                {
                    foreach (string msg in dataPanelRes.errs)
                    {
                        errmsg += "\n";
                        errmsg += msg;
                    }
                }
                System.Windows.Forms.MessageBox.Show(errmsg, "ELSAVIA RS485 Configurator", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // The panel's alarm values are merged before the mode and filters; both update the
            // same _SensorCfg instance.
            _SensorCfg = panel.UpdateSensorConfig(_SensorCfg);
            _SensorCfg = this.UpdateSensorConfig(this._SensorCfg);
            this.WriteSensorCfg(this._SensorCfg);
        }

        /// <summary>
        /// Checks mode and filters without touching the device. Both filters empty is allowed; an
        /// empty box counts as 0, and a 0 value skips its own range check.
        /// </summary>
        private (bool IsValid, List<string> errs) IsDataValid()
        {
            bool valid = true;
            List<string> errs = new List<string>();
            if (this._ctrlMode.SelectedIndex < 0)
            {
                valid = false;
                errs.Add("You have to select sensor Mode before write config to device.");
            }
            if (_ctrlHighPassFilter.Text.Trim() == "" && _ctrlLowPassFilter.Text.Trim() == "")
            {   // set 0 in settings
            }
            else
            {
                double highPass = 0;
                double lowPass = 0;
                if (_ctrlHighPassFilter.Text.Trim() != "")
                    highPass = double.Parse(_ctrlHighPassFilter.Text);
                if (_ctrlLowPassFilter.Text.Trim() != "")
                    lowPass = double.Parse(_ctrlLowPassFilter.Text);
                // A non-zero filter must lie in 0.5..6500 Hz; for example 0.3 or 7000 adds an
                // error line.
                if (lowPass != 0)
                {
                    if ((lowPass < 0.5) || (lowPass > 6500))
                    {
                        valid = false;
                        errs.Add("Low Pass Filter value must be in range [0.5 .. 6500].");
                    }
                }
                if (highPass != 0)
                {
                    if ((highPass < 0.5) || (highPass > 6500))
                    {
                        valid = false;
                        errs.Add("High Pass Filter value must be in range [0.5 .. 6500].");
                    }
                }
                // When both are set, low pass must be strictly above high pass: LP 100 with HP 200
                // fails, and so does LP 200 with HP 200.
                if (lowPass != 0 && highPass != 0)
                {
                    if (lowPass <= highPass)
                    {
                        valid = false;
                        errs.Add("Low Pass filter value must be larger than High Pass filter value.");
                    }
                }
            }
            return (valid, errs);
        }

        /// <summary>
        /// Reads mode, filters, impact thresholds, trip delay and the alarm blocks for the device's
        /// mode. It returns null on a communication error, after showing the error.
        /// </summary>
        private SensorConfig ReadSensorCfg()
        {
            var cfg = new SensorConfig();

            SerialPort port = null;

            try
            {
                IModbusClient client = FirmwareUpgrader.CreateMBClient( port, Program.Cfg.ConnSettings, null);
                if (client == null)
                {
                    MessageBox.Show( "You must select serial port before write sensor configurationto ELSAVIA-RS485 Sensor.", this.Title,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return cfg;
                }
                
                client.Connect();
                // system level (common for all modes)
                cfg.Mode = client.ReadRegister(ModbusMap.SystemModeAddress, false);
                // Filters are stored in tenths of a hertz: a register value of 1234 becomes 123.4
                // Hz.
                cfg.LowPassFilter = ((float)client.ReadRegister( ModbusMap.MODBUS_LOWPASS_FILTER_REGISTER, false))/10f;
                cfg.HighPassFilter = ((float)client.ReadRegister( ModbusMap.MODBUS_HIGHPASS_FILTER_REGISTER, false))/10f;
                // Alert and danger thresholds and machine speed exist only for impact mode; in
                // other modes those fields keep their defaults.
                if (cfg.Mode == Modes.ELSAVIA_IMPACT_MODE)
                {   // alert
                    cfg.AlertThreshold = client.ReadRegister( ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, FloatValueFormat.CdabSwapped, false);
                    cfg.DangerThreshold = client.ReadRegister( ModbusMap.ELSAVIA_SPROTO_DANGER_THRESHOLD, FloatValueFormat.CdabSwapped, false);
                    cfg.MachineSpeed = client.ReadRegister(ModbusMap.ELSAVIA_SPROTO_MACHINE_SPEED, false);
                }
                // Alarm Settings
                //trip delay
                cfg.TripDelay = client.ReadRegister( ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, false);
                int offset = 0;
                // Each alarm block holds axis, type and then four floats (low, high, high-high,
                // deadband). Each float takes two registers, so the offsets within a block are +0,
                // +1, +2, +4, +6 and +8.
                if (cfg.Mode == Modes.ELSAVIA_VIBRO_MODE || cfg.Mode == Modes.ELSAVIA_IMPACT_MODE)
                {
                    // alarm 1
                    offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS;
                    cfg.Axis1.Axis = client.ReadRegister( offset++, false);
                    cfg.Axis1.Type = client.ReadRegister( offset++, false);
                    cfg.Axis1.Low = client.ReadRegister( offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis1.High = client.ReadRegister( offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis1.HighHigh = client.ReadRegister( offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis1.Deadband = client.ReadRegister( offset, FloatValueFormat.CdabSwapped, false);
                    // alarm 2
                    offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT;
                    cfg.Axis2.Axis = client.ReadRegister( offset++, false);
                    cfg.Axis2.Type = client.ReadRegister( offset++, false);
                    cfg.Axis2.Low = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis2.High = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis2.HighHigh = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis2.Deadband = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    // alarm 3
                    offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * 2;
                    cfg.Axis3.Axis = client.ReadRegister(offset++, false);
                    cfg.Axis3.Type = client.ReadRegister(offset++, false);
                    cfg.Axis3.Low = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis3.High = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis3.HighHigh = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Axis3.Deadband = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                }
                // Detonation mode reads only block 0 into the detonation settings; WriteSensorCfg
                // copies them into blocks 0..2.
                if (cfg.Mode == Modes.ELSAVIA_DETONATION_MODE)
                {
                    offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS;
                    cfg.Detonation.Axis = client.ReadRegister(offset++, false);
                    cfg.Detonation.Type = client.ReadRegister(offset++, false);
                    cfg.Detonation.Low = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Detonation.High = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Detonation.HighHigh = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                    offset += 2;
                    cfg.Detonation.Deadband = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                }
                // The temperature block is read in every mode.
                offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * 3;
                cfg.Temperature.Axis = client.ReadRegister(offset++, false);
                cfg.Temperature.Type = client.ReadRegister(offset++, false);
                cfg.Temperature.Low = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                offset += 2;
                cfg.Temperature.High = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                offset += 2;
                cfg.Temperature.HighHigh = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);
                offset += 2;
                cfg.Temperature.Deadband = client.ReadRegister(offset, FloatValueFormat.CdabSwapped, false);

                // The device values are converted with the Celsius-to-Fahrenheit formula: 25
                // becomes 25 × 1.8 + 32 = 77. The deadband is a difference, so it is only
                // multiplied: 2 becomes 3.6.
                cfg.Temperature.Low = (cfg.Temperature.Low * 1.8f) + 32;
                cfg.Temperature.High = (cfg.Temperature.High * 1.8f) + 32;
                cfg.Temperature.HighHigh = (cfg.Temperature.HighHigh * 1.8f) + 32;
                cfg.Temperature.Deadband *= 1.8f;

                client.Disconnect();
                client = null;

                System.Windows.Forms.MessageBox.Show("Sensor Configuration Read", this.Title, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Sensor Configuration was NOT read.\nError: " + ex.Message, this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return null;
            }
            finally
            {
                if (port != null)
                    port.Close();
                port = null;
            }
            return cfg;
        }

        /// <summary>
        /// Writes the config in two phases, each opened with an unlock command and closed with a
        /// save command: first the mode, filters and impact settings, then all alarm registers.
        /// </summary>
        private void WriteSensorCfg( SensorConfig cfg)
        {
            SerialPort port = null;

            try
            {
                IModbusClient client = FirmwareUpgrader.CreateMBClient( port, Program.Cfg.ConnSettings, null);
                if (client == null)
                {
                    MessageBox.Show( "You must select serial port before write sensor configurationto ELSAVIA-RS485 Sensor.", this.Title,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }
            
                client.Connect();

                // unlock registers
                client.WriteBatchRegister( ModbusMap.SystemControlAddress,
                        new List<int> { ModbusMap.UnlockRegistersValue}, false);

                // The mode is written both to the system mode register and to the sensor-mode
                // register.
                client.WriteBatchRegister(ModbusMap.SystemModeAddress, new List<int> { cfg.Mode}, false);
                client.WriteBatchRegister(ModbusMap.ELSAVIA_SPROTO_SENSOR_MODE, new List<int> { cfg.Mode}, false);
                // A filter of 0 is sent as 0xffff; any other value is sent in tenths and
                // truncated, so 123.4 Hz becomes 1234.
                if (cfg.LowPassFilter == 0)
                    client.WriteBatchRegister( ModbusMap.MODBUS_LOWPASS_FILTER_REGISTER, new List<int>{ 0xffff}, false);
                else
                    client.WriteBatchRegister(ModbusMap.MODBUS_LOWPASS_FILTER_REGISTER, new List<int>{ (int)(cfg.LowPassFilter * 10)}, false);
                if( cfg.HighPassFilter == 0)
                    client.WriteBatchRegister( ModbusMap.MODBUS_HIGHPASS_FILTER_REGISTER, new List<int>{ 0xffff}, false);
                else
                    client.WriteBatchRegister(ModbusMap.MODBUS_HIGHPASS_FILTER_REGISTER, new List<int>{ (int)(cfg.HighPassFilter * 10)}, false);

                // Alert and danger thresholds form one consecutive float write starting at the
                // alert register, so they occupy four registers in that order.
                if (cfg.Mode == Modes.ELSAVIA_IMPACT_MODE)
                {
                    var regs = new List<float>();
                    regs.Add( cfg.AlertThreshold);
                    regs.Add( cfg.DangerThreshold);
                    client.WriteBatchRegister(ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, regs, FloatValueFormat.CdabSwapped, false);
                    client.WriteBatchRegister(ModbusMap.ELSAVIA_SPROTO_MACHINE_SPEED, new List<int> { cfg.MachineSpeed}, false);
                }

                // save registers
                client.WriteBatchRegister( ModbusMap.SystemControlAddress,
                    new List<int> { ModbusMap.SaveRegistersValue}, false);

                // write unlock for alarms and set all alarms to IDLE
                client.WriteBatchRegister( ModbusMap.SystemControlAddress, 
                    new List<int> { ModbusMap.UnlockAlarmRegistersValue}, false);
                // All four alarm blocks are first reset to idle axis and not-set type, with limits
                // -100000, 100000, 100000 and deadband 0, so blocks not written below don't keep
                // stale alarms.
                for (int i = 0; i < 4; i++)
                {
                    int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * i;
                    client.WriteBatchRegister(offset++, new List<int> { AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE}, false);
                    client.WriteBatchRegister(offset++, new List<int> { AlarmType.ELSAVIA_ALARM_NOT_SET}, false);
                    var regs = new List<float>();
                    regs.Add( -100000); // low
                    regs.Add( 100000); // high
                    regs.Add( 100000); // HH
                    regs.Add( 0); // db
                    client.WriteBatchRegister( offset, regs, FloatValueFormat.CdabSwapped, false);
                }
                // Alarm Settings
                //trip delay
                client.WriteBatchRegister( ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, new List<int> { cfg.TripDelay}, false);
                // Only alarms whose type is set are written; the others stay in the reset state
                // written above.
                if (cfg.Mode == Modes.ELSAVIA_VIBRO_MODE || cfg.Mode == Modes.ELSAVIA_IMPACT_MODE)
                {
                    // alarm 1
                    if (cfg.Axis1.Type != AlarmType.ELSAVIA_ALARM_NOT_SET)
                    {
                        int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS;
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis1.Axis}, false);
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis1.Type }, false);
                        var regs = new List<float>();
                        regs.Add(cfg.Axis1.Low);
                        regs.Add(cfg.Axis1.High);
                        regs.Add(cfg.Axis1.HighHigh);
                        regs.Add(cfg.Axis1.Deadband);
                        client.WriteBatchRegister(offset, regs, FloatValueFormat.CdabSwapped, false);
                    }
                    // alarm 2
                    if( cfg.Axis2.Type != AlarmType.ELSAVIA_ALARM_NOT_SET)
                    {
                        int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT;
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis2.Axis}, false);
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis2.Type }, false);
                        var regs = new List<float>();
                        regs.Add(cfg.Axis2.Low);
                        regs.Add(cfg.Axis2.High);
                        regs.Add(cfg.Axis2.HighHigh);
                        regs.Add(cfg.Axis2.Deadband);
                        client.WriteBatchRegister(offset, regs, FloatValueFormat.CdabSwapped, false);
                    }
                    // alarm 3
                    if(cfg.Axis3.Type != AlarmType.ELSAVIA_ALARM_NOT_SET)
                    {
                        int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * 2;
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis3.Axis}, false);
                        client.WriteBatchRegister(offset++, new List<int> { cfg.Axis3.Type }, false);
                        var regs = new List<float>();
                        regs.Add(cfg.Axis3.Low);
                        regs.Add(cfg.Axis3.High);
                        regs.Add(cfg.Axis3.HighHigh);
                        regs.Add(cfg.Axis3.Deadband);
                        client.WriteBatchRegister(offset, regs, FloatValueFormat.CdabSwapped, false);
                    }
                }
                if (cfg.Mode == Modes.ELSAVIA_DETONATION_MODE)
                {   // same for all
                    if( cfg.Detonation.Type != AlarmType.ELSAVIA_ALARM_NOT_SET)
                    {
                        // Detonation settings are copied into blocks 0..2, with the axis value
                        // rising by one per block: Axis, Axis + 1, Axis + 2.
                        for (int i = 0; i < 3; i++)
                        {
                            int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * i;
                            client.WriteBatchRegister(offset++, new List<int> { cfg.Detonation.Axis + i}, false);
                            client.WriteBatchRegister(offset++, new List<int> { cfg.Detonation.Type }, false);
                            var regs = new List<float>();
                            regs.Add(cfg.Detonation.Low);
                            regs.Add(cfg.Detonation.High);
                            regs.Add(cfg.Detonation.HighHigh);
                            regs.Add(cfg.Detonation.Deadband);
                            client.WriteBatchRegister(offset, regs, FloatValueFormat.CdabSwapped, false);
                        }
                    }
                }
                // Temperature limits are converted back from Fahrenheit before writing: 77 becomes
                // (77 - 32) / 1.8 = 25, and a deadband of 3.6 becomes 2.
                if( cfg.Temperature.Type != AlarmType.ELSAVIA_ALARM_NOT_SET)
                {
                    int offset = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT * 3;
                    client.WriteBatchRegister(offset++, new List<int> { cfg.Temperature.Axis}, false);
                    client.WriteBatchRegister(offset++, new List<int> { cfg.Temperature.Type }, false);
                    var regs = new List<float>();
                    regs.Add((cfg.Temperature.Low - 32f)/1.8f);
                    regs.Add((cfg.Temperature.High - 32f) / 1.8f);
                    regs.Add((cfg.Temperature.HighHigh - 32f) / 1.8f);
                    regs.Add(cfg.Temperature.Deadband / 1.8f);
                    client.WriteBatchRegister(offset, regs, FloatValueFormat.CdabSwapped, false);
                }
                // save alarm registers
                client.WriteBatchRegister(ModbusMap.SystemControlAddress,
                    new List<int> { ModbusMap.SaveAlarmRegistersValue }, false);
                client.Disconnect();
                client = null;

                System.Windows.Forms.MessageBox.Show("Sensor Configuration Updated", this.Title, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Sensor Configuration was NOT updated.\nError: " + ex.Message, this.Title, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            finally
            {
                if (port != null)
                    port.Close();
                port = null;
            }
        }

        /// <summary>
        /// Allows digits, control keys and '.', so more than one dot can be typed; the Validating
        /// handlers below catch text that does not parse.
        /// </summary>
        private void EditFloat_OnKeyPress( object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar) || e.KeyChar == '.')
                return;
            e.Handled = true;
        }

        /// <summary>
        /// An empty box is left alone (it stands for "not set"). Text that does not parse, or lies
        /// outside 0.5..6500, is replaced by the last known config value; focus is not kept,
        /// because e.Cancel is never set.
        /// </summary>
        private void HighPass_OnValidating( object sender, CancelEventArgs e)
        {
            if (_ctrlHighPassFilter.Text.Trim() == "")
                return;

            double val;
            if (!double.TryParse(_ctrlHighPassFilter.Text, out val) || val < 0.5 || val > 6500)
            {
                _ctrlHighPassFilter.Text = _SensorCfg.HighPassFilter.ToString("0.0");
            }
        }
        /// <summary>
        /// Same rule as the high pass handler, applied to the low pass box and
        /// _SensorCfg.LowPassFilter.
        /// </summary>
        private void LowPass_OnValidating( object sender, CancelEventArgs e)
        {
            if (_ctrlLowPassFilter.Text.Trim() == "")
                return;
            double val;
            if (!double.TryParse(_ctrlLowPassFilter.Text, out val) || val < 0.5 || val > 6500)
            {
                _ctrlLowPassFilter.Text = _SensorCfg.LowPassFilter.ToString("0.0");
            }
        }

        /// <summary>
        /// The sensor model shared by read, write, the filter validators and every alarm panel; it
        /// starts as a default SensorConfig until a successful read replaces it.
        /// </summary>
        private SensorConfig _SensorCfg = new SensorConfig();// current config dailog use as default;

        /// <summary>
        /// Checks only what the selected channel needs: the RTU range, then the IP address for TCP
        /// or a selected COM port for serial. On failure it shows a message and focuses the bad
        /// control.
        /// </summary>
        private bool VerifyInputData()
        {
            if (_ctrlElsaviaRS485_CurRtu.Value < 0 || _ctrlElsaviaRS485_CurRtu.Value > 255)
            {
                MessageBox.Show(  "Invalid RTU Number!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                _ctrlElsaviaRS485_CurRtu.Focus();
                return false;
            }

            if (this._ctrlTcpConnection.Checked)
            {
                IPAddress addr;
                if (!IPAddress.TryParse( this._ctrlIPAddress.Text, out addr))
                {
                    MessageBox.Show(  "Invalid IP Address!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _ctrlIPAddress.Focus();
                    return false;
                }
            }
            else
            {
                if (_ctrlComPort.SelectedIndex < 0)
                {
                    MessageBox.Show(  "Invalid COM Port!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _ctrlComPort.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the Communication tab into the shared settings each time the tab loses focus. Any
        /// check failure leaves the previous settings untouched.
        /// </summary>
        private void _tabCommunication_Leave( object sender, EventArgs e)
        {
            if (!this.VerifyInputData())
                return;

            int baudRate, dataBits, tcpPort, connTimeout, readTimeout;
            // All five numbers must parse whichever channel is chosen; for example, with TCP
            // selected but no baud rate picked, the empty baud text fails and nothing is saved.
            if (!int.TryParse(this._ctrlBaudrate.Text, out baudRate) || !int.TryParse(this._ctrlDataBits.Text, out dataBits) ||
                !int.TryParse(this._ctrlTcpPort.Text, out tcpPort) || !int.TryParse(this._ctrlConnTimeout.Text, out connTimeout) ||
                !int.TryParse(this._ctrlReadTimeout.Text, out readTimeout))
            {
                MessageBox.Show(  "Invalid communication settings!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            Program.Cfg.ConnSettings.IsModbusTcpClient = this._ctrlTcpConnection.Checked;
            Program.Cfg.ConnSettings.IPAddress = this._ctrlIPAddress.Text;
            Program.Cfg.ConnSettings.RtuNumber = (int)this._ctrlElsaviaRS485_CurRtu.Value;
            Program.Cfg.ConnSettings.SerialPortName = this._ctrlComPort.Text;
            Program.Cfg.ConnSettings.SerialBaudRate = baudRate;
            // Parity and stop bits are cast straight from the combo position. This works because
            // the items are listed in the enum order: None, Odd, Even, Mark, Space and None, One,
            // Two, OnePointFive.
            Program.Cfg.ConnSettings.SerialParity = (Parity)this._ctrlParity.SelectedIndex;
            Program.Cfg.ConnSettings.SerialDataBits = dataBits;
            Program.Cfg.ConnSettings.SerialStopBits = (StopBits)this._ctrlStopBits.SelectedIndex;
            Program.Cfg.ConnSettings.SerialHandshakeMode = Handshake.None;

            // Index 1 maps to RequestToSend and index 2 to RequestToSendXOnXOff; any other index
            // keeps None, which mirrors the mapping in OnLoad.
            if (this._ctrlHandshakes.SelectedIndex == 1)
            {
                Program.Cfg.ConnSettings.SerialHandshakeMode = Handshake.RequestToSend;
            }
            if (this._ctrlHandshakes.SelectedIndex == 2)
            {
                Program.Cfg.ConnSettings.SerialHandshakeMode = Handshake.RequestToSendXOnXOff;
            }
            Program.Cfg.ConnSettings.ModbusProtocol = this._ctrlModbusProtocol.SelectedIndex;
            Program.Cfg.ConnSettings.TcpPort = tcpPort;
            Program.Cfg.ConnSettings.ConnectionTimeout = connTimeout;
            Program.Cfg.ConnSettings.ReadTimeout = readTimeout;
            // The current IP is added to the stored device list before saving, which is how
            // addresses appear in the "..." menu.
            Program.Cfg.AddIPAddressToList(this._ctrlIPAddress.Text);

            Program.Cfg.SaveConfig();
        }

        /// <summary>
        /// Rebuilds the stored-devices menu on every press; with no stored addresses it shows a
        /// single placeholder item that has no click handler.
        /// </summary>
        private void _btnIPAddrMenu_Click( object sender, EventArgs e)
        {
            _ctrlContextMenuStoredDevices.Items.Clear();
            this.StoredDeviceAddresses = Program.Cfg.StoredDeviceAddresses;

            if (this.StoredDeviceAddresses == null || this.StoredDeviceAddresses.Count <= 0)
            {
                _ctrlContextMenuStoredDevices.Items.Add("No stored devices");
            }
            else
            {
                foreach (string addr in this.StoredDeviceAddresses)
                {
                    _ctrlContextMenuStoredDevices.Items.Add( addr, null, new EventHandler(this.OnAddrClick));
                }
            }
            // Point (0, button height) converted to screen coordinates is the button's bottom-left
            // corner, so the menu opens right under it.
            var pt = new Point(0, _btnIPAddrMenu.Height);
            pt = _btnIPAddrMenu.PointToScreen(pt);
            _ctrlContextMenuStoredDevices.Show(pt);
        }

        /// <summary>
        /// Copies the clicked menu item's text into the IP address control; the address reaches the
        /// settings only when the Communication tab is left.
        /// </summary>
        private void OnAddrClick( object sender, EventArgs e)
        {
            var itm = sender as ToolStripItem;
            _ctrlIPAddress.Text = itm.Text;
        }

        /// <summary>
        /// Enables only the group for the chosen channel. TCP leaves the protocol selectable, while
        /// serial locks it.
        /// </summary>
        private void ConnectionChannelChanged(object sender, EventArgs e)
        {
            if (this._ctrlTcpConnection.Checked)
            {
                this._ctrlSerialConnectionGroup.Enabled = false;
                this._ctrlTcpConnectionGroup.Enabled = true;
                this._ctrlModbusProtocol.Enabled = true;
            }
            else
            {
                this._ctrlSerialConnectionGroup.Enabled = true;
                this._ctrlTcpConnectionGroup.Enabled = false;

                // Serial forces the protocol combo to the position given by
                // ModbusProtocol.ModbusRTU. Because the items are "Modbus TCP" then "Modbus RTU",
                // that enum value and the item order must stay aligned.
                this._ctrlModbusProtocol.SelectedIndex = ((int)ModbusProtocol.ModbusRTU);
                this._ctrlModbusProtocol.Enabled = false;
            }
        }
    }
}
