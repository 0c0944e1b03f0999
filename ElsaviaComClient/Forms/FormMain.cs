/*
 * Main window of the client: it loads the configuration and builds the charts on start-up, shows
 * the sensor's poll settings, revision and overall vibration readouts, and keeps a log of
 * messages. Poll settings live in the shared _CurrentSensor object. The controls fill from it, and
 * changes made on the form go back to it, with a Clone handed to the device when one exists. Much
 * of the UI switches on whether _DeviceType equals FirmwareId.AirVibeSensor, which hides the
 * sensor type and mode boxes and shows the AirVibe settings group. OnLoad creates _Cfg, so the
 * helpers that read configuration depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;

using System.Reflection;
using System.Windows.Forms;
using System.Globalization;

using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComClient.Configuration;
using System.Linq;
using GalroRa.ElsaviaComDevice.Constants;
using System.Windows.Forms.DataVisualization.Charting;
using Axis = GalroRa.ElsaviaComDevice.Constants.Axis;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : Form
    {
        private const double AirVibeTimePerSample = 5e-05;
        private const int ChartPaddingWidth = 4;
        private const int ChartPaddingHeight = 4;

        /// <summary>
        /// Created and loaded in OnLoad; every method here that reads a setting from it assumes
        /// OnLoad has already run.
        /// </summary>
        private ElsaviaComClientConfig _Cfg;
        private GalroRa.ElsaviaComDevice.ElsaviaComDevice _ElsaviaComDevice;
        /// <summary>
        /// Chart series keyed by ChartDataKey, one list of ChartItem per key.
        /// </summary>
        private Dictionary<ChartDataKey, List<ChartItem>> _ChartData;
        private Dictionary<ChartDataKey, RawChartData> _RawChartData;
        private VibrationAndTemperatureValues _VibrationAndTempValues;
        private List<double>[] _AccelFFTData;
        private double _MaxFrequency;
        private SensorPollInfo _CurrentSensor;
        private RawDataBuffer _RawDataBuffer;
        private List<double> _AccelRaw;
        private List<double> _AccelIFFT;
        private List<double> _AccelFFT;
        private List<double> _VelocityRaw;
        private List<double> _VelocityFFT;
        private List<double> _VelocityIFFT;
        private List<double> _DisplRaw;
        private List<double> _DisplFFT;
        private List<double> _DisplIFFT;
        /// <summary>
        /// Holds every logged message in order. The Messages list view only ever shows a prefix of
        /// this list, which SyncMessages tops up later.
        /// </summary>
        private List<MessageBuffer> _MessageBuffer;
        /// <summary>
        /// Compared against FirmwareId.AirVibeSensor to choose between the AirVibe layout and the
        /// two-sensor layout of the form.
        /// </summary>
        private int _DeviceType;
        /// <summary>
        /// For AirVibe devices the high byte is shown as the major number and the low byte as the
        /// minor number (see UpdateSensorRevisionControls). A value of zero or less leaves the
        /// revision blank.
        /// </summary>
        private int _FirmwareRevision;
        private int _FirmwareBuild;
        private int _SerialNumber;
        /// <summary>
        /// -1 means no sensor is selected. While it holds that value,
        /// OnUnitsChanged_UpdateChartsLabels leaves the chart titles alone.
        /// </summary>
        private int _SelectedSensorRtu = -1;

        private IContainer components;
        private MenuStrip _ctrlMainMenu;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem _ctrlMainMenu_File_Exit;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem _ctrlMainMenu_Help_About;
        private CheckBox _btnSimulateData;
        private Label label3;
        private TextBox _ctrlTemperature;
        private Label _ctrlTemperatureLabel;
        private TabControl _ctrlTabs;
        private TabPage _ctrlTabOveralls;
        private TabPage _ctrlTabRawData;
        private Label _lbSamples;
        private Label label8;
        private GroupBox groupBox3;
        private Label _ctrlYDisplacementNameLabel;
        private Label label13;
        private Label _ctrlYDisplacement;
        private Label _ctrlYVelocity;
        private Label _ctrlYAccel;
        private Label label17;
        private GroupBox groupBox4;
        private Label _ctrlZDisplacementNameLabel;
        private Label label19;
        private Label _ctrlZDisplacement;
        private Label _ctrlZVelocity;
        private Label _ctrlZAccel;
        private Label label23;
        private TabPage _ctrlTabMessages;
        private ListView _ctrlMessages;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ContextMenuStrip _ctrlContextMenuMessages;
        private ToolStripMenuItem _cmMessages_Clear;
        private Label label9;
        private Label _ctrlXAccel;
        private Label _ctrlXVelocity;
        private Label _ctrlXDisplacement;
        private Label label10;
        private Label _ctrlXDisplacementNameLabel;
        private GroupBox groupBox2;
        private Label label14;
        private Label _ctrlYDisplacementLabel;
        private Label _ctrlYVelocityLabel;
        private Label _ctrlYAccelLabel;
        private Label _ctrlZDisplacementLabel;
        private Label _ctrlZAccelLabel;
        private Label _ctrlZVelocityLabel;
        private Label _ctrlXDisplacementLabel;
        private Label _ctrlXVelocityLabel;
        private Label _ctrlXAccelLabel;
        private ToolStripMenuItem deviceToolStripMenuItem;
        private ToolStripMenuItem _ctrlMainMenu_Device_Connect;
        private ToolStripMenuItem _ctrlMainMenu_Device_Disconnect;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem _ctrlMainMenu_Tools_Options;
        private Label label1;
        private TextBox _ctrlHighPassFrequency;
        private Label label4;
        private TabPage _ctrlTabFftData;
        private Label _ctrlSensorTypeLabel;
        private TextBox _ctrlSensorType;
        private StatusStrip _ctrlStatusBar;
        private ToolStripStatusLabel _ctrlStatus;
        private ToolStripStatusLabel _ctrlFirStatus;
        private ToolStripProgressBar _ctrlReadDataProgress;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private Label _ctrlCurrentSensorLabel;
        private TextBox _ctrlCurrentSensor;
        private ToolStripStatusLabel _ctrlLPStatus;
        private ToolStripStatusLabel _ctrlHPStatus;
        private ToolStripStatusLabel _ctrlDecStatus;
        private Label _ctrlSensorModeLabel;
        private TextBox _ctrlSensorMode;
        private Label label15;
        private TextBox _ctrlLowPassFrequency;
        private Label label16;
        private GroupBox groupBox1;
        private GroupBox grpFftSettings;
        private Label label21;
        private Label label18;
        private Label _lbTime;
        private TextBox _ctrlAvgNumber;
        private Label label20;
        private Button _btnFFTSettings;
        private Label label5;
        private Label label2;
        private ComboBox _ctrlFres;
        private ComboBox _ctrlFmax;
        private GroupBox groupBox7;
        private ComboBox _ctrlSensor;
        private Label label7;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripOpenDataFolder;
        private ToolStripButton toolStripEnableRaw;
        private ToolStripButton toolStripFilterSignal;
        private ToolStripButton toolStripDisplacement;
        private ToolStripDropDownButton toolStripUnits;
        private ToolStripMenuItem englishUnitsToolStripMenuItem;
        private ToolStripMenuItem metricUnitsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButton1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripConnect;
        private ToolStripButton toolStripDisconnect;
        private ToolStripButton toolStripPause;
        private TabPage _ctrlTabSignalAnalyzer1;
        private Panel _ctrlAlgoPanel1;
        private TabPage _ctrlTabSignalAnalyzer2;
        private TabPage _ctrlTabSignalAnalyzer3;
        private Panel _ctrlAlgoPanel3;
        private Panel _ctrlAlgoPanel2;
        private ToolStripMenuItem dumpToolStripMenuItem;
        private Button _ctrlApplyFilters;
        private ToolStripStatusLabel _ctrlFiltersRange;
        private ToolStripMenuItem _ctrlMainMenu_File_LoadData;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem _ctrlMainMenu_File_OpenDataFolder;
        private ToolStripButton toolStripLoadData;
        private Label label22;
        private Label ctrlDeviceType;
        private Label label25;
        private Label ctrlSerialNumber;
        private GroupBox grpAirVibeSettings;
        private ComboBox _ctrlAccLevel;
        private Label label24;
        private Label _ctrlSensorRevision;
        private ComboBox _ctrlAxis;
        private Label label6;
        private GroupBox grpFftSettings_Airvibe;
        private ComboBox _ctrlSamples;
        private Label label11;
        private Label _lbFres;
        private Label label26;
        private Label label12;
        private Label _lbTimeMs;
        private Label label27;
        private Label label28;
        private Label label29;
        private ComboBox _ctrlHwFilter;

        public FormMain()
        {
            InitializeComponent();
            // Created here rather than in OnLoad because OnLoad reads _CurrentSensor.Fmax when it
            // fills the resolution list.
            _CurrentSensor = new SensorPollInfo();
            _MessageBuffer = new List<MessageBuffer>();
        }
        #region Stuffs
        private void OnLoad(object sender, EventArgs e)
        {
            // Fixes the culture to en-US before anything is parsed or formatted. This keeps
            // decimal strings such as "1.25" and the "0.0" filter texts using a dot, and lets
            // SetTitle parse the build date the same way on every machine.
            CultureInfo ui = new CultureInfo("en-us");
            Thread.CurrentThread.CurrentCulture = ui;
            Thread.CurrentThread.CurrentUICulture = ui;


            // Defaults are applied before Load, so any setting missing from the stored
            // configuration keeps its default value.
            _Cfg = new ElsaviaComClientConfig(Assembly.GetExecutingAssembly());
            _Cfg.SetDefaults();
            _Cfg.Load();

            _VibrationAndTempValues = new VibrationAndTemperatureValues();

            this.OnUnitsChanged_UpdateFormLabels();

            this.SetTitle();
            this.UpdateMainMenu();

            this.InitChartsData();
            this.SetupAVDCharts();
            this.SetupRawDataCharts();
            this.SetupFftCharts();
            this.SetupAlgoAnalizeCharts();
            this.UpdateShowAxisesControls();

            // Fills the Fmax box with one entry per value in FftParameters.fmax_arr, as strings,
            // so that selections elsewhere can be made by string, for example "500" or "2000".
            _ctrlFmax.Items.AddRange(FftParameters.fmax_arr.Select(o=>o.ToString()).ToArray());
            this.FillFresDropList(_CurrentSensor.Fmax);
            _ctrlFres.SelectedItem = "1.25";

            // Runs while the Fmax and Fres handlers are still detached, so filling the controls
            // from _CurrentSensor does not count as a user change.
            this.UpdateSensorPollInfoControls();

            // These handlers are attached only after the boxes have their first values; attached
            // any earlier, the initial fill would fire them.
            _ctrlFmax.SelectedIndexChanged += Fmax_SelectedIndexChanged;
            _ctrlFres.SelectedIndexChanged += Fres_SelectedIndexChanged;

            this.UpdateFreqFilterControls();

            _ctrlStatus.Text = "Disconnected";
            _ctrlStatus.BackColor = Color.Tomato;

            toolStripPause.Enabled = false;

            this.AddMessage("ELSAVIA COM Client Started");
            this.AddMessage("Charts Initialized");

            // Selects the second tab at start-up. The Messages tab is not the one selected, so
            // messages logged so far stay in the buffer until that tab is shown.
            _ctrlTabs.SelectedIndex = 1;

        }

        private void OnClosing(object sender, FormClosingEventArgs e)
        {

        }

        /// <summary>
        /// All nine displacement controls (name label, unit label and value for X, Y and Z) follow
        /// the single HideDisplacementViewes flag.
        /// </summary>
        private void SetVisibleDisplacementControls()
        {
            _ctrlXDisplacementNameLabel.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlYDisplacementNameLabel.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlZDisplacementNameLabel.Visible = !_Cfg.HideDisplacementViewes;

            _ctrlXDisplacementLabel.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlYDisplacementLabel.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlZDisplacementLabel.Visible = !_Cfg.HideDisplacementViewes;

            _ctrlXDisplacement.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlYDisplacement.Visible = !_Cfg.HideDisplacementViewes;
            _ctrlZDisplacement.Visible = !_Cfg.HideDisplacementViewes;
        }

        private void UpdateFreqFilterControls()
        {
            // Both filter frequencies are shown with one decimal; for example 10 becomes "10.0".
            _ctrlHighPassFrequency.Text = _Cfg.HighPassFrequency.ToString("0.0");
            _ctrlLowPassFrequency.Text = _Cfg.LowPassFrequency.ToString("0.0");
        }

        private void UpdateShowAxisesControls()
        {
            // The handler is detached while the index is set from configuration, so loading the
            // saved setting does not run Axis_OnSelectedValueChanged as if the user had chosen it.
            // It is attached again at the end.
            _ctrlAxis.SelectedIndexChanged -= Axis_OnSelectedValueChanged;
            // ShowAxises maps to the axis box as 7 → index 3, 1 → index 2, 2 → index 1, and any
            // other value → index 0.
            if (_Cfg.ShowAxises == 7)
                _ctrlAxis.SelectedIndex = 3;
            else if (_Cfg.ShowAxises == 1)
                _ctrlAxis.SelectedIndex = 2;
            else if (_Cfg.ShowAxises == 2)
                _ctrlAxis.SelectedIndex = 1;
            else
                _ctrlAxis.SelectedIndex = 0;

            // The samples list depends on the axis index just set, so it has to be rebuilt before
            // the handler goes back on.
            FillSamplesOption();
            _ctrlAxis.SelectedIndexChanged += Axis_OnSelectedValueChanged;
        }
        #endregion

        #region AirVibeSetttings

        /// <summary>
        /// Rebuilds the samples list for the current axis choice but keeps the same position where
        /// it can. Index 3 of the axis box gets four options up to 4096; every other index gets six
        /// options up to 12288. If nothing was selected, the first entry is chosen.
        /// </summary>
        private void FillSamplesOption()
        {
            string[] xyz_opt = { "512", "1024", "2048", "4096"};
            string[] z_opt = { "512", "1024", "2048", "4096", "8192", "12288" };
            // The old index is read before Items.Clear, because clearing resets the selection.
            int idx = _ctrlSamples.SelectedIndex;
            if (idx == -1)
                idx = 0;
            if (_ctrlAxis.SelectedIndex == 3)
            {
                //xyz
                _ctrlSamples.Items.Clear();
                _ctrlSamples.Items.AddRange(xyz_opt);
            }
            else
            {
                _ctrlSamples.Items.Clear();
                _ctrlSamples.Items.AddRange(z_opt);
            }
            // Clamps the old index to the new list. For example, with "12288" (index 5) selected,
            // switching to the four-entry list selects index 3, "4096". Setting SelectedIndex here
            // also raises SelectedIndexChanged on the samples box.
            if (idx < _ctrlSamples.Items.Count)
                _ctrlSamples.SelectedIndex = idx;
            else
                _ctrlSamples.SelectedIndex = _ctrlSamples.Items.Count - 1;
        }
        /// <summary>
        /// Works out the capture time and frequency resolution from the sample count and fosc. It
        /// then stores the count in _CurrentSensor.RawSamples and pushes a Clone of the poll info
        /// to the device if one is connected.
        /// </summary>
        private void AirVibeSamples_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ctrlSamples.SelectedItem == null || _DeviceType != FirmwareId.AirVibeSensor) // the samples choice is AirVibe's only
                return;
            // Items are the numeric strings added by FillSamplesOption, so int.Parse receives one
            // of those values.
            int num = int.Parse(_ctrlSamples.SelectedItem.ToString());
            double fosc = 14_285.0;
            // Time in microseconds: samples × 1e6 / fosc. For 512 samples this gives 512e6 / 14285
            // ≈ 35841.8 µs.
            double time = (((double)num) * 1.0E6) / ((double)fosc);
            // Whole milliseconds; 35841.8 µs gives 35.
            int mSec = (int)(time / 1000.0);
            // The remainder below a millisecond, divided by 10 to give two digits. 841.8 gives 84,
            // so the label reads "35.84 ms". A remainder under 100 µs gives a single digit after
            // the dot.
            int us = (int)((time % 1000.0) / 10.0);
            // Resolution is fosc divided by the sample count; 14285 / 512 ≈ 27.90 Hz.
            double fres = fosc / ((double)num);
            _lbFres.Text = string.Format("{0:0.00 Hz}", fres);
            _lbTimeMs.Text = string.Format($"{mSec}.{us} ms");
            _CurrentSensor.RawSamples = num;
            // The device receives its own Clone instead of the shared _CurrentSensor instance that
            // the form goes on editing.
            SensorPollInfo _localSenssor = (SensorPollInfo)_CurrentSensor.Clone();
            if (_ElsaviaComDevice != null)
                _ElsaviaComDevice.SensorToPoll = _localSenssor;
        }
        #endregion

        #region Others
        /// <summary>
        /// Builds an Axis value from the sensor box text ("Sen. #1" or "Sen. #2") and the axis box
        /// index. Indices 0, 1 and 2 map to the single-axis values and any other index maps to the
        /// A123 value.
        /// </summary>
        private Axis GetAxisFromText()
        {
            string selSenText = (string)_ctrlSensor.SelectedItem;

            if (selSenText == "Sen. #1")
            {
                if (_ctrlAxis.SelectedIndex == 0) return Axis.A1S1;
                else if (_ctrlAxis.SelectedIndex == 1) return Axis.A2S1;
                else if (_ctrlAxis.SelectedIndex == 2) return Axis.A3S1;
                else return Axis.A123_S1;
            }
            else if (selSenText == "Sen. #2")
            {
                if (_ctrlAxis.SelectedIndex == 0) return Axis.A1S2;
                else if (_ctrlAxis.SelectedIndex == 1) return Axis.A2S2;
                else if (_ctrlAxis.SelectedIndex == 2) return Axis.A3S2;
                else return Axis.A123_S2;
            }
            // Any other text, including no selection, falls back to Axis.A123_S2.
            return Axis.A123_S2;
        }

        /// <summary>
        /// The reverse of GetAxisFromText for the sensor part only: each S1 value gives "Sen. #1"
        /// and each S2 value gives "Sen. #2". Any other Axis value gives an empty string, which
        /// selects nothing in the sensor box.
        /// </summary>
        public string GetAxisText(Axis a)
        {
            string aText = "";
            switch (a)
            {
                case Axis.A3S1:
                case Axis.A2S1:
                case Axis.A1S1:
                case Axis.A123_S1:
                    aText = "Sen. #1";
                    break;
                case Axis.A3S2:
                case Axis.A2S2:
                case Axis.A1S2:
                case Axis.A123_S2:
                    aText = "Sen. #2";
                    break;
            }
            return aText;
        }

        private void SetTitle()
        {
            // BuildDate is a resource string parsed under the en-US culture that OnLoad set; the
            // title shows it as day, short month name and year.
            DateTime bDt = DateTime.Parse(Properties.Resources.BuildDate);
            string caption = string.Format("{0} - ver. {1} - {2}", _Cfg.ProductName, _Cfg.ProductVersion, bDt.ToString("dd MMM yyyy"));
            this.Text = caption;
        }

        /// <summary>
        /// Puts the menu and toolbar into the disconnected state: Connect enabled, Disconnect
        /// disabled.
        /// </summary>
        private void UpdateMainMenu()
        {
            _ctrlMainMenu_Device_Connect.Enabled = true;
            toolStripConnect.Enabled = true;
            _ctrlMainMenu_Device_Disconnect.Enabled = false;
            toolStripDisconnect.Enabled = false;
            _ctrlMainMenu_Help_About.Text = string.Format("About {0} ...", _Cfg.ProductName);
        }

        public void AddMessage(string message)
        {
            AddMessage(message, false);
        }

        /// <summary>
        /// Every message goes into _MessageBuffer first. The list view is updated only if the
        /// Messages tab is showing at that moment.
        /// </summary>
        public void AddMessage(string message, bool isError)
        {
            _MessageBuffer.Add(new MessageBuffer() { Iserror = isError, Text = message, TimeStamp = DateTime.Now });
            this.SyncMessages();
        }

        public void SyncMessages()
        {
            // When the Messages tab is not showing, nothing is drawn. The buffer keeps the
            // messages, and a later call adds them all at once.
            if (_ctrlTabs.SelectedTab != _ctrlTabMessages)
                return;
            // Starts at the number of rows already shown, so each buffered message is added once.
            // This relies on the list view rows matching the first entries of _MessageBuffer in
            // the same order.
            for (int i = _ctrlMessages.Items.Count; i < _MessageBuffer.Count; i++)
            {
                MessageBuffer msg = _MessageBuffer[i];
                ListViewItem lvi = new ListViewItem() { Text = string.Format("{0:MM/dd/yyyy HH:mm:ss}", msg.TimeStamp) };
                lvi.SubItems.Add(msg.Text);
                // Error messages get a salmon background so they stand out in the log.
                if (msg.Iserror)
                    lvi.BackColor = Color.LightSalmon;
                _ctrlMessages.Items.Add(lvi);
            }
            // Scrolls to the newest row after the new rows are added.
            _ctrlMessages.Items[_ctrlMessages.Items.Count - 1].EnsureVisible();
        }

        private void UpdateSensorTypeControls(SensorTypes st)
        {
            // AirVibe devices have no sensor type or sub-sensor, so these controls are hidden and
            // the method returns before any text is filled in.
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                _ctrlSensorType.Visible = false;
                _ctrlSensorTypeLabel.Visible = false;

                _ctrlCurrentSensor.Visible = false;
                _ctrlCurrentSensorLabel.Visible = false;
                return;
            }
            else
            {
                _ctrlSensorType.Visible = true;
                _ctrlSensorTypeLabel.Visible = true;

                _ctrlCurrentSensor.Visible = true;
                _ctrlCurrentSensorLabel.Visible = true;
            }

            _ctrlSensorType.Text = GetSensorTypeName(st);
            // The sub-sensor name depends on the sensor currently picked in the sensor and axis
            // boxes as well as on the sensor type.
            Axis ax = GetAxisFromText();
            _ctrlCurrentSensor.Text = GetSubSensorName(st, ax);
        }

        private void UpdateSensorRevisionControls()
        {
            _ctrlSensorRevision.Text = "";
            // A revision of zero or less leaves the label blank.
            if (_FirmwareRevision <= 0)
                return;
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                // For example, revision 0x0103 gives major 1 and minor 3, shown as "1.03 B"
                // followed by the build number.
                int major = (_FirmwareRevision >> 8);
                int minor = (_FirmwareRevision & 0x00FF);
                _ctrlSensorRevision.Text = string.Format("{0}.{1:D2} B{2}", major, minor, _FirmwareBuild);
            }
            else
            {
                _ctrlSensorRevision.Text = _FirmwareRevision.ToString();
            }
        }

        /// <summary>
        /// Mode, like type, is hidden for AirVibe devices; for the others the mode name is shown.
        /// </summary>
        private void UpdateSensorModeControls(SensorModes mode)
        {
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                _ctrlSensorMode.Visible = false;
                _ctrlSensorModeLabel.Visible = false;
                return;
            }
            else
            {
                _ctrlSensorMode.Visible = true;
                _ctrlSensorModeLabel.Visible = true;
            }

            _ctrlSensorMode.Text = GetSensorModeName(mode);
        }

        /// <summary>
        /// Names the three known modes. Any other value shows "UNKNOWN".
        /// </summary>
        private string GetSensorModeName(SensorModes mode)
        {
            if (mode == SensorModes.COLLECT)
                return "COLLECT";
            else if (mode == SensorModes.IMPACT)
                return "IMPACT";
            else if (mode == SensorModes.DETONATION)
                return "DETONATION";
            return "UNKNOWN";
        }

        /// <summary>
        /// Display labels for sensor types. The 832M members are shown as "25G" in the label (for
        /// example ST_2G832M → "2G25G"). Any value not listed gives "Unknown".
        /// </summary>
        private string GetSensorTypeName(SensorTypes st)
        {
            string result = "";
            switch (st)
            {
                case SensorTypes.ST_UNDEFINED:
                    result = "Undefined";
                    break;
                case SensorTypes.ST_2G4G:
                    result = "2G4G";
                    break;
                case SensorTypes.ST_2G2G:
                    result = "2G2G";
                    break;
                case SensorTypes.ST_4G2G:
                    result = "4G2G";
                    break;
                case SensorTypes.ST_2G832M:
                    result = "2G25G";
                    break;
                case SensorTypes.ST_4G832M:
                    result = "4G25G";
                    break;
                case SensorTypes.ST_832M2G:
                    result = "25G2G";
                    break;
                case SensorTypes.ST_832M4G:
                    result = "25G4G";
                    break;
                case SensorTypes.ST_4G10G:
                    result = "4G10G";
                    break;
                case SensorTypes.ST_100G10G:
                    result = "100G10G";
                    break;

                default:
                    result = "Unknown";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Copies _CurrentSensor into the poll-setting controls, or uses fixed defaults when it is
        /// null. The AirVibe group is hidden first and shown again only for an AirVibe device.
        /// </summary>
        private void UpdateSensorPollInfoControls()
        {
            this.AddMessage("UpdateSensorPollInfoControls :: Start");
            grpAirVibeSettings.Visible = false;

            if (_CurrentSensor == null)
            {
                _lbTime.Text = "1.00";
                _ctrlSensor.SelectedItem = GetAxisText(ElsaviaComClientConfig.DefaultAxis);
                _lbSamples.Text = "512";
                _ctrlFmax.SelectedItem = "500";
                _ctrlFres.SelectedItem = "1.25";
                _ctrlAvgNumber.Text = "1";
            }
            else
            {
                // Time is divided by 1000 and shown with two decimals; for example 1000 becomes
                // "1.00".
                _lbTime.Text = string.Format("{0:0.00}", ((double)_CurrentSensor.Time) / 1000.0);
                _ctrlSensor.SelectedItem = GetAxisText(_CurrentSensor.Axis);
                _lbSamples.Text = string.Format("{0}", _CurrentSensor.Samples);
                _ctrlFmax.SelectedItem = _CurrentSensor.Fmax.ToString();
                _ctrlFres.SelectedItem = _CurrentSensor.Fres.ToString();
                _ctrlAvgNumber.Text = _CurrentSensor.AvgNumber.ToString();

                // For AirVibe the generic values just set are partly overwritten: the sensor box
                // is locked to its first entry, Fmax is forced to "2000" and Fres to "1.25",
                // whatever _CurrentSensor holds.
                if (_DeviceType == FirmwareId.AirVibeSensor)
                {
                    this.AddMessage("UpdateSensorPollInfoControls :: Update AirVibe");
                    grpAirVibeSettings.Visible = true;
                    _ctrlAccLevel.SelectedIndex = GetAirVIbeAccelerationLevelIndex();
                    _ctrlHwFilter.SelectedIndex = GetAirVibeHardwareFilterIndex();
                    _ctrlSensor.Enabled = false;
                    _ctrlSensor.SelectedIndex = 0;
                    _ctrlFmax.SelectedItem = "2000";
                    _ctrlFres.SelectedItem = "1.25";
                }
                else
                {
                    _ctrlSensor.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Maps AirVibeAccLevel to a box index: 16 → 3, 8 → 2, 4 → 1. Any other value, including
        /// the lowest level, gives index 0.
        /// </summary>
        private int GetAirVIbeAccelerationLevelIndex()
        {
            if (_CurrentSensor.AirVibeAccLevel == 16)
                return 3;
            else if (_CurrentSensor.AirVibeAccLevel == 8)
                return 2;
            else if (_CurrentSensor.AirVibeAccLevel == 4)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Maps the stored AirVibeHardwareFilter byte to a position in the filter box. The
        /// 0x80–0x87 codes fill indices 15 down to 8 and 0x11–0x17 fill indices 7 down to 1. Any
        /// other byte selects index 0.
        /// </summary>
        private int GetAirVibeHardwareFilterIndex()
        {
            if (_CurrentSensor.AirVibeHardwareFilter == 0x80)
                return 15;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x81)
                return 14;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x82)
                return 13;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x83)
                return 12;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x84)
                return 11;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x85)
                return 10;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x86)
                return 9;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x87)
                return 8;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x11)
                return 7;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x12)
                return 6;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x13)
                return 5;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x14)
                return 4;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x15)
                return 3;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x16)
                return 2;
            else if (_CurrentSensor.AirVibeHardwareFilter == 0x17)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Blanks all nine readouts (acceleration, velocity and displacement for each axis) so that
        /// stale values are not left on show.
        /// </summary>
        private void ClearSignalValuesOnForm()
        {
            _ctrlXAccel.Text = "";
            _ctrlXVelocity.Text = "";
            _ctrlXDisplacement.Text = "";

            _ctrlYAccel.Text = "";
            _ctrlYVelocity.Text = "";
            _ctrlYDisplacement.Text = "";

            _ctrlZAccel.Text = "";
            _ctrlZVelocity.Text = "";
            _ctrlZDisplacement.Text = "";
        }

        /// <summary>
        /// The order matters: numbers and form labels change first, then the chart data is
        /// converted, and last the chart axis titles are renamed to match.
        /// </summary>
        private void OnUnitsChanged()
        {
            OnUnitsChanged_UpdateFormValues();
            OnUnitsChanged_UpdateFormLabels();
            OnUnitsChanged_UpdateChartsData();
            OnUnitsChanged_UpdateChartsLabels();
        }

        private void OnUnitsChanged_UpdateChartsLabels()
        {
            // With no sensor selected there are no chart titles to update.
            if (_SelectedSensorRtu == -1)
                return;


            // Only controls placed directly on the Overalls and FFT tabs are checked. A chart
            // takes a new Y-axis title only if its Tag holds a ChartInfo, whose Id GetAxisYTitle
            // uses.
            foreach (Control ctrl in _ctrlTabOveralls.Controls)
            {
                Chart chart = ctrl as Chart;
                if (chart != null)
                {
                    ChartInfo ci = chart.Tag as ChartInfo;
                    if (ci != null)
                    {
                        chart.ChartAreas[0].AxisY.Title = GetAxisYTitle(ci.Id);
                    }
                }
            }

            foreach (Control ctrl in _ctrlTabFftData.Controls)
            {
                Chart chart = ctrl as Chart;
                if (chart != null)
                {
                    ChartInfo ci = chart.Tag as ChartInfo;
                    if (ci != null)
                    {
                        chart.ChartAreas[0].AxisY.Title = GetAxisYTitle(ci.Id);
                    }
                }
            }
        }

        #endregion
    }
}
