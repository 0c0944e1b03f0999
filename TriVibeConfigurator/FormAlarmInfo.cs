/*
 * Shows a dialog for editing four alarms (three axes and one temperature channel), the trip delay
 * and the display units held in Program.Cfg. On load the configured alarms are copied into a
 * working array and shown in the text boxes: as stored when English is selected, converted when
 * Metric is selected. Switching the units combo first writes the boxes back into the working array
 * in the old units, then redisplays them in the new units; _LastUsedUnits records which units the
 * boxes hold. OK validates every enabled alarm, writes the boxes back again, and copies the array,
 * trip delay and units into Program.Cfg before closing. Key-press and text-changed handlers limit
 * what can be typed into the numeric boxes.
 */
using GalroRa;
using GalroRa.ElsaviaComSignalProcessing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
    /// <summary>
    /// The dialog reads Program.Cfg in OnLoad and writes it in Save_OnClick; between those calls
    /// its state is the working array, the two unit fields and the controls built by
    /// InitializeComponent.
    /// </summary>
    public class FormAlarmInfo : Form
    {
        /// <summary>
        /// Working copy of Program.Cfg.Alarms, filled in OnLoad and copied back in Save_OnClick.
        /// Entries are visited by position, but each entry's controls are found through its
        /// AlarmSrc, not through its index.
        /// </summary>
        private AlarmParam[] _Alarms;
        /// <summary>
        /// Raised only while OnLoad sets the units combo, so Units_OnSelectedIndexChanged returns
        /// at once. Without it, that assignment could run a save-and-convert pass using
        /// _LastUsedUnits before that field has been set.
        /// </summary>
        private bool _DisableOnUnitsChangedEvent;
        /// <summary>
        /// Units that the limit text boxes currently show. Units_OnSelectedIndexChanged uses it as
        /// the source units when converting, and CheckValidate uses it to choose between the
        /// Fahrenheit and Celsius limits.
        /// </summary>
        private Units _LastUsedUnits;
        /// <summary>
        /// Designer container, released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The controls below are created and wired in InitializeComponent. Each alarm group has a
        /// type combo, four limit text boxes and four unit labels tagged "unit".
        /// </summary>
        private GroupBox _gbAlarm1;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label _ctrlAlarm1_Label3;
        private Label _ctrlAlarm1_Label2;
        private Label _ctrlAlarm1_Label1;
        private Label _ctrlAlarm1_Label4;
        private Label label1;
        private Button _btnSave;
        private Button _btnCancel;
        private ComboBox _ctrlAlarm1Type;
        private Label label9;
        private GroupBox _gbAlarm2;
        private ComboBox _ctrlAlarm2Type;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label _ctrlAlarm2_Label3;
        private Label _ctrlAlarm2_Label2;
        private Label _ctrlAlarm2_Label1;
        private Label _ctrlAlarm2_Label4;
        private Label label18;
        private TextBox _ctrlAlarm2_HighHigh;
        private TextBox _ctrlAlarm2_High;
        private TextBox _ctrlAlarm2_Low;
        private TextBox _ctrlAlarm2_Hysteresis;
        private GroupBox _gbAlarm3;
        private ComboBox _ctrlAlarm3Type;
        private Label label19;
        private Label label20;
        private Label label21;
        private Label label22;
        private Label _ctrlAlarm3_Label3;
        private Label _ctrlAlarm3_Label2;
        private Label _ctrlAlarm3_Label1;
        private Label _ctrlAlarm3_Label4;
        private Label label27;
        private TextBox _ctrlAlarm3_HighHigh;
        private TextBox _ctrlAlarm3_High;
        private TextBox _ctrlAlarm3_Low;
        private TextBox _ctrlAlarm3_Hysteresis;
        private GroupBox _gbAlarm4;
        private Label label28;
        private Label label29;
        private Label label31;
        private Label _ctrlAlarm4_Label3;
        private Label _ctrlAlarm4_Label2;
        private Label _ctrlAlarm4_Label1;
        private Label _ctrlAlarm4_Label4;
        private Label label36;
        private TextBox _ctrlAlarm4_HighHigh;
        private TextBox _ctrlAlarm4_High;
        private TextBox _ctrlAlarm4_Low;
        private TextBox _ctrlAlarm4_Hysteresis;
        private ComboBox _ctrlUnits;
        private Label label30;
        private TextBox _ctrlAlarm1_HighHigh;
        private TextBox _ctrlAlarm1_High;
        private TextBox _ctrlAlarm1_Low;
        private TextBox _ctrlAlarm1_Hysteresis;
        private Label label5;
        private TextBox _ctrlTripDelay;
        private Label label6;
        private ComboBox _ctrlAlarm4Type;
        private Label label7;

        /// <summary>
        /// Builds the controls only; OnLoad fills in the values when the Load event fires.
        /// </summary>
        public FormAlarmInfo()
        {
            this.InitializeComponent();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Copies into a fresh array so that edits go to this copy. The array length comes from
            // the configuration, while the loops elsewhere run to Config.AlarmsCount.
            this._Alarms = new AlarmParam[Program.Cfg.Alarms.Length];
            Program.Cfg.Alarms.CopyTo(this._Alarms, 0);
            // Type combos and boxes are filled first because SetUnitsTitle reads each type combo's
            // SelectedIndex to choose the unit text for its group.
            this.UpdateLimitValuesFromCfg(Program.Cfg.Units);
            this.SetUnitsTitle(Program.Cfg.Units);
            this._DisableOnUnitsChangedEvent = true;
            // English is item 0 and Metric is item 1 in the units combo; the guard flag is raised
            // only around this assignment.
            this._ctrlUnits.SelectedIndex = (Program.Cfg.Units == Units.English) ? 0 : 1;
            this._LastUsedUnits = Program.Cfg.Units;
            this._DisableOnUnitsChangedEvent = false;
            // Replaces the designer's default text of 3 with the configured delay.
            this._ctrlTripDelay.Text = Program.Cfg.TripDelay.ToString();

            this.OnValidating(null, new CancelEventArgs());
        }

        /// <summary>
        /// Writes the working array into the controls in units u. For each alarm it selects the
        /// type, converts the four values when u is Metric, and either shows each value or leaves
        /// its box blank when the value holds its sentinel. It relies on every AlarmSrc mapping to
        /// a group, because the text boxes are used without null checks.
        /// </summary>
        private void UpdateLimitValuesFromCfg(Units u)
        {
            // Runs Config.AlarmsCount times over _Alarms, so the working array must have at least
            // that many entries.
            for (int i = 0; i < Config.AlarmsCount; ++i)
            {
                AlarmParam param = this._Alarms[i];
                ComboBox ctrlType = this.GetAlarmTypeCtrl(param.AlarmSrc);
                TextBox ctrlLow = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.Low);
                TextBox ctrlHigh = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.High);
                TextBox ctrlHighHigh = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.HighHigh);
                TextBox ctrlHysteresis = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.Hysteresis);
                // Axis values show two decimals, so 1.5 becomes "1.50". Temperature values show
                // none, which matches their digit-only boxes.
                string toFmSpec = "{0:0.00}";
                if (param.AlarmSrc == AlarmSource.Temperature)
                {
                    toFmSpec = "{0:0.}";
                }
                // Changing SelectedIndex raises AlarmType_OnSelectedIndexChanged, which clears and
                // disables the boxes for index 0. That happens before the texts below are written,
                // so those writes are not wiped. For axes the stored Type is the combo index: 0
                // None, 1 Velocity, 2 Acceleration.
                if (ctrlType != null)
                {
                    if (param.AlarmSrc != AlarmSource.Temperature)
                    {
                        ctrlType.SelectedIndex = param.Type;
                    }
                    else
                    {
                        // The temperature combo has only None and Temperature, so any non-zero
                        // stored type is shown as item 1; SaveLimitValuesToCfg stores that item as
                        // 4.
                        if (param.Type == 0)
                        {
                            ctrlType.SelectedIndex = 0;
                        }
                        else
                        {
                            ctrlType.SelectedIndex = 1;
                        }
                    }
                }
                double low = (double)param.Low;
                double high = (double)param.High;
                double highHigh = (double)param.HighHigh;
                double hysteresis = (double)param.Hysteresis;
                // The converter is chosen by stored Type: 1 velocity, 2 acceleration, 4
                // temperature; values of any other type stay as they are. Sentinel values skip
                // conversion so the display checks below still recognise them. Hysteresis has no
                // sentinel test and is always converted.
                if (u == Units.Metric)
                {
                    if (param.Type == 1)
                    {
                        if (low != Config.InvalidAlarmValueLow)
                        {
                            low = Converter.ConvertVelocity(low, Units.Metric);
                        }
                        if (high != Config.InvalidAlarmValueHigh)
                        {
                            high = Converter.ConvertVelocity(high, Units.Metric);
                        }
                        if (highHigh != Config.InvalidAlarmValueHigh)
                        {
                            highHigh = Converter.ConvertVelocity(highHigh, Units.Metric);
                        }
                        hysteresis = Converter.ConvertVelocity(hysteresis, Units.Metric);
                    }
                    else
                    {
                        if (param.Type == 2)
                        {
                            if (low != Config.InvalidAlarmValueLow)
                            {
                                low = Converter.ConvertAcceleration(low, Units.Metric);
                            }
                            if (high != Config.InvalidAlarmValueHigh)
                            {
                                high = Converter.ConvertAcceleration(high, Units.Metric);
                            }
                            if (highHigh != Config.InvalidAlarmValueHigh)
                            {
                                highHigh = Converter.ConvertAcceleration(highHigh, Units.Metric);
                            }
                            hysteresis = Converter.ConvertAcceleration(hysteresis, Units.Metric);
                        }
                        else
                        {
                            if (param.Type == 4)
                            {
                                if (low != Config.InvalidAlarmValueLow)
                                {
                                    low = Converter.ConverTemperature(low, Units.Metric);
                                }
                                if (high != Config.InvalidAlarmValueHigh)
                                {
                                    high = Converter.ConverTemperature(high, Units.Metric);
                                }
                                if (highHigh != Config.InvalidAlarmValueHigh)
                                {
                                    highHigh = Converter.ConverTemperature(highHigh, Units.Metric);
                                }
                                // Hysteresis is a width rather than a reading, so it uses the
                                // difference converter instead of the absolute temperature one.
                                hysteresis = Converter.ConverTemperatureDiff(hysteresis, Units.Metric);
                            }
                        }
                    }
                }
                // A box stays blank when its value is at or beyond its sentinel: Low must be above
                // InvalidAlarmValueLow, and High, HighHigh and Hysteresis must be below their high
                // sentinels.
                if (low > Config.InvalidAlarmValueLow)
                {
                    ctrlLow.Text = string.Format(toFmSpec, low);
                }
                else
                {
                    ctrlLow.Text = string.Empty;
                }
                if (high < Config.InvalidAlarmValueHigh)
                {
                    ctrlHigh.Text = string.Format(toFmSpec, high);
                }
                else
                {
                    ctrlHigh.Text = string.Empty;
                }
                if (highHigh < Config.InvalidAlarmValueHighHigh)
                {
                    ctrlHighHigh.Text = string.Format(toFmSpec, highHigh);
                }
                else
                {
                    ctrlHighHigh.Text = string.Empty;
                }
                if (hysteresis < Config.InvalidAlarmValueHigh)
                {
                    ctrlHysteresis.Text = string.Format(toFmSpec, hysteresis);
                }
                else
                {
                    ctrlHysteresis.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Reverse of UpdateLimitValuesFromCfg. It reads each alarm's controls into the fields of
        /// its entry, treating the text as units u, and converts metric values back so the entries
        /// use the same units that English display shows unchanged. Empty or unparseable text
        /// becomes that field's sentinel, except hysteresis, which becomes 0.
        /// </summary>
        private void SaveLimitValuesToCfg(Units u)
        {
            for (int i = 0; i < Config.AlarmsCount; ++i)
            {
                AlarmParam param = this._Alarms[i];
                ComboBox ctrlType = this.GetAlarmTypeCtrl(param.AlarmSrc);
                TextBox ctrlLow = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.Low);
                TextBox ctrlHigh = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.High);
                TextBox ctrlHighHigh = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.HighHigh);
                TextBox ctrlHysteresis = this.GetAlarmLimitCtrl(param.AlarmSrc, AlarmLimit.Hysteresis);
                float parsed;
                // Sources without a type combo are stored as type 0.
                if (ctrlType == null)
                {
                    param.Type = 0;
                }
                else
                {
                    param.Type = ctrlType.SelectedIndex;
                    // Item 1 of the temperature combo is stored as type 4, the value that
                    // UpdateLimitValuesFromCfg maps back to item 1.
                    if (param.AlarmSrc == AlarmSource.Temperature)
                    {
                        if (ctrlType.SelectedIndex == 1)
                        {
                            param.Type = 4;
                        }
                    }
                }
                if (ctrlLow.Text == string.Empty)
                {
                    param.Low = Config.InvalidAlarmValueLow;
                }
                else
                {
                    // A failed parse is treated like a blank box: text such as "-" or "." stores
                    // Low as InvalidAlarmValueLow.
                    param.Low = float.TryParse(ctrlLow.Text, out parsed) ? parsed : Config.InvalidAlarmValueLow;
                }
                if (ctrlHigh.Text == string.Empty)
                {
                    param.High = Config.InvalidAlarmValueHigh;
                }
                else
                {
                    param.High = float.TryParse(ctrlHigh.Text, out parsed) ? parsed : Config.InvalidAlarmValueHigh;
                }
                if (ctrlHighHigh.Text == string.Empty)
                {
                    param.HighHigh = Config.InvalidAlarmValueHighHigh;
                }
                else
                {
                    param.HighHigh = float.TryParse(ctrlHighHigh.Text, out parsed) ? parsed : Config.InvalidAlarmValueHighHigh;
                }
                if (ctrlHysteresis.Text == string.Empty)
                {
                    // Blank hysteresis is stored as zero width rather than as a sentinel, unlike
                    // the other three limits.
                    param.Hysteresis = 0f;
                }
                else
                {
                    param.Hysteresis = float.TryParse(ctrlHysteresis.Text, out parsed) ? parsed : 0f;
                }
                // Passing Units.English undoes, type by type, the Units.Metric conversion done in
                // UpdateLimitValuesFromCfg. Sentinels are skipped so they survive the round trip.
                if (u == Units.Metric)
                {
                    if (param.Type == 1)
                    {
                        if (param.Low != Config.InvalidAlarmValueLow)
                        {
                            param.Low = (float)Converter.ConvertVelocity((double)param.Low, Units.English);
                        }
                        if (param.High != Config.InvalidAlarmValueHigh)
                        {
                            param.High = (float)Converter.ConvertVelocity((double)param.High, Units.English);
                        }
                        if (param.HighHigh != Config.InvalidAlarmValueHighHigh)
                        {
                            param.HighHigh = (float)Converter.ConvertVelocity((double)param.HighHigh, Units.English);
                        }
                        param.Hysteresis = (float)Converter.ConvertVelocity((double)param.Hysteresis, Units.English);
                    }
                    else if (param.Type == 2)
                    {
                        if (param.Low != Config.InvalidAlarmValueLow)
                        {
                            param.Low = (float)Converter.ConvertAcceleration((double)param.Low, Units.English);
                        }
                        if (param.High != Config.InvalidAlarmValueHigh)
                        {
                            param.High = (float)Converter.ConvertAcceleration((double)param.High, Units.English);
                        }
                        if (param.HighHigh != Config.InvalidAlarmValueHighHigh)
                        {
                            param.HighHigh = (float)Converter.ConvertAcceleration((double)param.HighHigh, Units.English);
                        }
                        param.Hysteresis = (float)Converter.ConvertAcceleration((double)param.Hysteresis, Units.English);
                    }
                    else if (param.Type == 4)
                    {
                        if (param.Low != Config.InvalidAlarmValueLow)
                        {
                            param.Low = (float)Converter.ConverTemperature((double)param.Low, Units.English);
                        }
                        if (param.High != Config.InvalidAlarmValueHigh)
                        {
                            param.High = (float)Converter.ConverTemperature((double)param.High, Units.English);
                        }
                        if (param.HighHigh != Config.InvalidAlarmValueHighHigh)
                        {
                            param.HighHigh = (float)Converter.ConverTemperature((double)param.HighHigh, Units.English);
                        }
                        // As on display, temperature hysteresis goes through the difference
                        // converter.
                        param.Hysteresis = (float)Converter.ConverTemperatureDiff((double)param.Hysteresis, Units.English);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a source to its type combo: Axis1 to Axis3 go to groups 1 to 3 and Temperature goes
        /// to group 4. Any other source, such as General, gets null.
        /// </summary>
        private ComboBox GetAlarmTypeCtrl(AlarmSource alarmSource)
        {
            ComboBox ctrlType = null;
            switch (alarmSource)
            {
                case AlarmSource.Axis1:
                    {
                        ctrlType = this._ctrlAlarm1Type;
                        break;
                    }
                case AlarmSource.Axis2:
                    {
                        ctrlType = this._ctrlAlarm2Type;
                        break;
                    }
                case AlarmSource.Axis3:
                    {
                        ctrlType = this._ctrlAlarm3Type;
                        break;
                    }
                case AlarmSource.Temperature:
                    {
                        ctrlType = this._ctrlAlarm4Type;
                        break;
                    }
                default:
                    {
                        ctrlType = null;
                        break;
                    }
            }
            return ctrlType;
        }

        /// <summary>
        /// Uses the same source-to-group mapping as GetAlarmTypeCtrl, then picks the Low, High,
        /// HighHigh or Hysteresis box of that group. Any pair not matched returns null.
        /// </summary>
        private TextBox GetAlarmLimitCtrl(AlarmSource alarmSource, AlarmLimit alarmLimit)
        {
            TextBox ctrlLimit = null;
            switch (alarmSource)
            {
                case AlarmSource.Axis1:
                    {
                        switch (alarmLimit)
                        {
                            case AlarmLimit.Low:
                                {
                                    ctrlLimit = this._ctrlAlarm1_Low;
                                    break;
                                }
                            case AlarmLimit.High:
                                {
                                    ctrlLimit = this._ctrlAlarm1_High;
                                    break;
                                }
                            case AlarmLimit.HighHigh:
                                {
                                    ctrlLimit = this._ctrlAlarm1_HighHigh;
                                    break;
                                }
                            case AlarmLimit.Hysteresis:
                                {
                                    ctrlLimit = this._ctrlAlarm1_Hysteresis;
                                    break;
                                }
                            default:
                                {
                                    ctrlLimit = null;
                                    break;
                                }
                        }
                        break;
                    }
                case AlarmSource.Axis2:
                    {
                        switch (alarmLimit)
                        {
                            case AlarmLimit.Low:
                                {
                                    ctrlLimit = this._ctrlAlarm2_Low;
                                    break;
                                }
                            case AlarmLimit.High:
                                {
                                    ctrlLimit = this._ctrlAlarm2_High;
                                    break;
                                }
                            case AlarmLimit.HighHigh:
                                {
                                    ctrlLimit = this._ctrlAlarm2_HighHigh;
                                    break;
                                }
                            case AlarmLimit.Hysteresis:
                                {
                                    ctrlLimit = this._ctrlAlarm2_Hysteresis;
                                    break;
                                }
                            default:
                                {
                                    ctrlLimit = null;
                                    break;
                                }
                        }
                        break;
                    }
                case AlarmSource.Axis3:
                    {
                        switch (alarmLimit)
                        {
                            case AlarmLimit.Low:
                                {
                                    ctrlLimit = this._ctrlAlarm3_Low;
                                    break;
                                }
                            case AlarmLimit.High:
                                {
                                    ctrlLimit = this._ctrlAlarm3_High;
                                    break;
                                }
                            case AlarmLimit.HighHigh:
                                {
                                    ctrlLimit = this._ctrlAlarm3_HighHigh;
                                    break;
                                }
                            case AlarmLimit.Hysteresis:
                                {
                                    ctrlLimit = this._ctrlAlarm3_Hysteresis;
                                    break;
                                }
                            default:
                                {
                                    ctrlLimit = null;
                                    break;
                                }
                        }
                        break;
                    }
                case AlarmSource.Temperature:
                    {
                        switch (alarmLimit)
                        {
                            case AlarmLimit.Low:
                                {
                                    ctrlLimit = this._ctrlAlarm4_Low;
                                    break;
                                }
                            case AlarmLimit.High:
                                {
                                    ctrlLimit = this._ctrlAlarm4_High;
                                    break;
                                }
                            case AlarmLimit.HighHigh:
                                {
                                    ctrlLimit = this._ctrlAlarm4_HighHigh;
                                    break;
                                }
                            case AlarmLimit.Hysteresis:
                                {
                                    ctrlLimit = this._ctrlAlarm4_Hysteresis;
                                    break;
                                }
                            default:
                                {
                                    ctrlLimit = null;
                                    break;
                                }
                        }
                        break;
                    }
                default:
                    {
                        ctrlLimit = null;
                        break;
                    }
            }
            return ctrlLimit;
        }

        private void Save_OnClick(object sender, EventArgs e)
        {
            // Nothing is written to Program.Cfg unless every check passes. Because
            // IsTripDelayValid parsed this same text successfully, the int.Parse below cannot
            // throw.
            if (this.CheckValidate() == false)
            {
                return;
            }
            Program.Cfg.TripDelay = int.Parse(this._ctrlTripDelay.Text);
            // The cast relies on the units combo order matching the numeric values of Units, the
            // same order OnLoad uses for English and Metric.
            Program.Cfg.Units = (Units)this._ctrlUnits.SelectedIndex;
            // Program.Cfg.Units now equals the selection, and Units_OnSelectedIndexChanged has
            // already redisplayed the boxes in it. So the boxes are read in the units they
            // actually show.
            this.SaveLimitValuesToCfg(Program.Cfg.Units);
            // The copy happens only after the boxes have been written into the working array.
            // Cancel closes through its DialogResult without reaching this handler.
            this._Alarms.CopyTo(Program.Cfg.Alarms, 0);
            this.Close();
        }

        /// <summary>
        /// Checks the trip delay, then each alarm whose type is not None. At the first failure it
        /// shows a message box and returns false. Values are checked as typed, in the units the
        /// boxes display. On success it enables OK and returns true.
        /// </summary>
        private bool CheckValidate()
        {
            if (IsTripDelayValid(_ctrlTripDelay.Text) == false)
            {
                MessageBox.Show("Trip delay should be an integer value between 0 and 15.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this._ctrlTripDelay.Focus();
                return false;
            }

            for (int i = 0; i < Config.AlarmsCount; ++i)
            {
                // Loop index 0 to 3 selects Axis1, Axis2, Axis3 and Temperature, matching the four
                // groups.
                AlarmSource alarmSrc = AlarmSource.General;
                switch (i)
                {
                    case 0:
                        {
                            alarmSrc = AlarmSource.Axis1;
                            break;
                        }
                    case 1:
                        {
                            alarmSrc = AlarmSource.Axis2;
                            break;
                        }
                    case 2:
                        {
                            alarmSrc = AlarmSource.Axis3;
                            break;
                        }
                    case 3:
                        {
                            alarmSrc = AlarmSource.Temperature;
                            break;
                        }
                }
                ComboBox ctrlType = this.GetAlarmTypeCtrl(alarmSrc);
                TextBox ctrlLow = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.Low);
                TextBox ctrlHigh = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.High);
                TextBox ctrlHighHigh = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.HighHigh);
                TextBox ctrlHysteresis = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.Hysteresis);
                // Alarms set to None are skipped because the type handler has cleared and disabled
                // their boxes.
                if (ctrlType.SelectedIndex != 0)
                {
                    // Hysteresis alone does not count: at least one of Low, High or HighHigh must
                    // be filled.
                    if (ctrlLow.Text == string.Empty && ctrlHigh.Text == string.Empty && ctrlHighHigh.Text == string.Empty)
                    {
                        MessageBox.Show("Please fill in at least one value field for the selected alarm", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    // Every non-empty box must parse here, which is why the float.Parse calls
                    // below cannot throw.
                    foreach (TextBox ctrl in new[] { ctrlLow, ctrlHigh, ctrlHighHigh, ctrlHysteresis })
                    {
                        float value;
                        if (ctrl.Text != string.Empty && float.TryParse(ctrl.Text, out value) == false)
                        {
                            MessageBox.Show("Please enter a valid number in each value field for the selected alarm", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                    float low;
                    if (ctrlLow.Text == string.Empty)
                    {
                        low = Config.InvalidAlarmValueLow;
                    }
                    else
                    {
                        low = float.Parse(ctrlLow.Text);
                    }
                    float high;
                    if (ctrlHigh.Text == string.Empty)
                    {
                        high = Config.InvalidAlarmValueHigh;
                    }
                    else
                    {
                        high = float.Parse(ctrlHigh.Text);
                    }
                    float highHigh;
                    if (ctrlHighHigh.Text == string.Empty)
                    {
                        highHigh = Config.InvalidAlarmValueHighHigh;
                    }
                    else
                    {
                        highHigh = float.Parse(ctrlHighHigh.Text);
                    }
                    float hysteresis;
                    if (ctrlHysteresis.Text == string.Empty)
                    {
                        hysteresis = 0f;
                    }
                    else
                    {
                        hysteresis = float.Parse(ctrlHysteresis.Text);
                    }
                    // A Low equal to its sentinel is exempt from the negative check, because a
                    // blank Low is represented that way.
                    if ((low < 0f && low != Config.InvalidAlarmValueLow) || high < 0f || highHigh < 0f || hysteresis < 0f)
                    {
                        MessageBox.Show("You should not input negative numbers in fields for alarm", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    // Each temperature limit, widened by the hysteresis, must stay inside the
                    // allowed range. For example, Low 10 with Hysteresis 5 tests 5 against the low
                    // limit, and High 90 tests 95 against the high limit. In the messages {0} is
                    // the limit, {1} the unit text and {2} the computed value.
                    if (alarmSrc == AlarmSource.Temperature)
                    {
                        float tempLow = Config.LowTemperatureLimitF;
                        float tempHigh = Config.HighTemperatureLimitF;
                        // The limits are chosen from _LastUsedUnits because that field names the
                        // units the boxes currently hold.
                        if (this._LastUsedUnits == Units.Metric)
                        {
                            tempHigh = Config.HighTemperatureLimitC;
                            tempLow = Config.LowTemperatureLimitC;
                        }
                        if (low != Config.InvalidAlarmValueLow && low - hysteresis < tempLow)
                        {
                            string str = string.Format("Low - Hysteresis Temperature exceeds low temperature limit.\nSet Low Limit : {2} {1}\nTemperature Low Limit : {0} {1}", tempLow, Config.GetTemperatureUnits(this._LastUsedUnits), (low - hysteresis));
                            MessageBox.Show(str, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                        if (high != Config.InvalidAlarmValueHigh && high + hysteresis > tempHigh)
                        {
                            string str = string.Format("High + Hysteresis Temperature exceeds high temperature limit.\nSet Low Limit : {2} {1}\nTemperature High Limit : {0} {1}", tempHigh, Config.GetTemperatureUnits(this._LastUsedUnits), (high + hysteresis));
                            MessageBox.Show(str, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                        if (highHigh != Config.InvalidAlarmValueHighHigh && highHigh + hysteresis > tempHigh)
                        {
                            string str = string.Format("High High + Hysteresis Temperature exceeds high temperature limit.\nSet Low Limit : {2} {1}\nTemperature High Limit : {0} {1}", tempHigh, Config.GetTemperatureUnits(this._LastUsedUnits), (highHigh + hysteresis));
                            MessageBox.Show(str, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                    // Ordering check for axes only. With Low 1, High 3, HighHigh 5 and Hysteresis
                    // 0.5, the tests 1 < 2.5 and 3 < 4.5 both pass. If High is blank, Low is
                    // compared with HighHigh minus Hysteresis instead, here 1 < 4.5.
                    bool ok = true;
                    if (alarmSrc != AlarmSource.Temperature)
                    {
                        if (low != Config.InvalidAlarmValueLow)
                        {
                            float toHigh = high - hysteresis;
                            if (high == Config.InvalidAlarmValueHigh)
                            {
                                toHigh = highHigh - hysteresis;
                            }
                            if (low >= toHigh)
                            {
                                ok = false;
                            }
                        }
                        if (high != Config.InvalidAlarmValueHigh)
                        {
                            // When HighHigh is blank, High is compared with the HighHigh sentinel
                            // minus the hysteresis.
                            float toHighHigh = highHigh - hysteresis;
                            if (high >= toHighHigh)
                            {
                                ok = false;
                            }
                        }
                    }
                    if (ok == false)
                    {
                        MessageBox.Show("Low, High and High High values are not valid.\nPlease check following:\nLow < High - Hysteresis\nHigh < High High - Hysteresis", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
            }
            _btnSave.Enabled = true;
            return true;
        }

        /// <summary>
        /// Converts the displayed values when the units change. It returns early while OnLoad sets
        /// the combo, and when the selection already equals _LastUsedUnits.
        /// </summary>
        private void Units_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._DisableOnUnitsChangedEvent)
            {
                return;
            }
            Units selectedUnits = (Units)this._ctrlUnits.SelectedIndex;
            if (this._LastUsedUnits == selectedUnits)
            {
                return;
            }
            // The order matters. The boxes are first saved in _LastUsedUnits, then relabelled and
            // redisplayed in the new units, and only then is the field replaced. For example, if
            // velocity is shown in metric and English is chosen, the save converts the metric text
            // back and the update then shows the stored value unchanged.
            this.SaveLimitValuesToCfg(this._LastUsedUnits);
            this.SetUnitsTitle(selectedUnits);
            this.UpdateLimitValuesFromCfg(selectedUnits);
            this._LastUsedUnits = selectedUnits;
        }

        /// <summary>
        /// Rewrites every Label tagged "unit" in each group. An axis group takes its text from its
        /// type combo index: -1 gives blank, as does 0 in group 1; 1 gives velocity units, 2
        /// acceleration units and 3 displacement units, all taken from Config for units u. The
        /// temperature group always gets temperature units, whatever its type.
        /// </summary>
        private void SetUnitsTitle(Units u)
        {
            int nvalue = this._ctrlAlarm1Type.SelectedIndex;

            switch (nvalue)
            {
                case -1:
                    foreach (Control temp_loopVar_0 in this._gbAlarm1.Controls)
                    {
                        Control ctrl = temp_loopVar_0;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = "";
                            }
                        }
                    }
                    break;
                case 0:
                    foreach (Control temp_loopVar_1 in this._gbAlarm1.Controls)
                    {
                        Control ctrl = temp_loopVar_1;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = "";
                            }
                        }
                    }
                    break;
                case 2:
                    foreach (Control temp_loopVar_2 in this._gbAlarm1.Controls)
                    {
                        Control ctrl = temp_loopVar_2;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetAccelUnits(u);
                            }
                        }
                    }
                    break;

                case 1:
                    foreach (Control temp_loopVar_3 in this._gbAlarm1.Controls)
                    {
                        Control ctrl = temp_loopVar_3;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetVelocityUnits(u);
                            }
                        }
                    }
                    break;

                case 3:
                    foreach (Control temp_loopVar_4 in this._gbAlarm1.Controls)
                    {
                        Control ctrl = temp_loopVar_4;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetDisplacementUnits(u);
                            }
                        }
                    }
                    break;
            }
            // Groups 2 and 3 have no case 0, so selecting None there leaves their unit labels
            // showing their current text.
            nvalue = this._ctrlAlarm2Type.SelectedIndex;
            switch (nvalue)
            {
                case -1:
                    foreach (Control temp_loopVar_5 in this._gbAlarm2.Controls)
                    {
                        Control ctrl = temp_loopVar_5;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = "";
                            }
                        }
                    }
                    break;
                case 2:
                    foreach (Control temp_loopVar_6 in this._gbAlarm2.Controls)
                    {
                        Control ctrl = temp_loopVar_6;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetAccelUnits(u);
                            }
                        }
                    }
                    break;
                case 1:
                    foreach (Control temp_loopVar_7 in this._gbAlarm2.Controls)
                    {
                        Control ctrl = temp_loopVar_7;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetVelocityUnits(u);
                            }
                        }
                    }
                    break;
                case 3:
                    foreach (Control temp_loopVar_8 in this._gbAlarm2.Controls)
                    {
                        Control ctrl = temp_loopVar_8;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetDisplacementUnits(u);
                            }
                        }
                    }
                    break;
            }
            nvalue = this._ctrlAlarm3Type.SelectedIndex;
            switch (nvalue)
            {
                case -1:
                    foreach (Control temp_loopVar_9 in this._gbAlarm3.Controls)
                    {
                        Control ctrl = temp_loopVar_9;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = "";
                            }
                        }
                    }
                    break;
                case 2:
                    foreach (Control temp_loopVar_10 in this._gbAlarm3.Controls)
                    {
                        Control ctrl = temp_loopVar_10;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetAccelUnits(u);
                            }
                        }
                    }
                    break;
                case 1:
                    foreach (Control temp_loopVar_11 in this._gbAlarm3.Controls)
                    {
                        Control ctrl = temp_loopVar_11;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetVelocityUnits(u);
                            }
                        }
                    }
                    break;
                case 3:
                    foreach (Control temp_loopVar_12 in this._gbAlarm3.Controls)
                    {
                        Control ctrl = temp_loopVar_12;
                        if (ctrl is Label)
                        {
                            if ((string)ctrl.Tag == "unit")
                            {
                                ctrl.Text = Config.GetDisplacementUnits(u);
                            }
                        }
                    }
                    break;
            }
            foreach (Control temp_loopVar_13 in this._gbAlarm4.Controls)
            {
                Control ctrl = temp_loopVar_13;
                if (ctrl is Label)
                {
                    if ((string)ctrl.Tag == "unit")
                    {
                        ctrl.Text = Config.GetTemperatureUnits(u);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change in any type combo. It refreshes the unit labels, finds the group from
        /// the combo's Tag ("axis1" to "axis4"), then clears and disables the group's four boxes
        /// for None or enables them otherwise. A Tag outside those four leaves the source as Axis1.
        /// </summary>
        private void AlarmType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            AlarmSource alarmSrc = AlarmSource.Axis1;
            // Casts the units combo index to Units, relying on the same item order as
            // Save_OnClick.
            SetUnitsTitle((Units)this._ctrlUnits.SelectedIndex);

            ComboBox comboBox = sender as ComboBox;
            string str = comboBox.Tag as string;
            if (str == "axis1")
            {
                alarmSrc = AlarmSource.Axis1;
            }
            if (str == "axis2")
            {
                alarmSrc = AlarmSource.Axis2;
            }
            if (str == "axis3")
            {
                alarmSrc = AlarmSource.Axis3;
            }
            if (str == "axis4")
            {
                alarmSrc = AlarmSource.Temperature;
            }
            TextBox ctrlLow = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.Low);
            TextBox ctrlHigh = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.High);
            TextBox ctrlHighHigh = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.HighHigh);
            TextBox ctrlHysteresis = this.GetAlarmLimitCtrl(alarmSrc, AlarmLimit.Hysteresis);
            if ((comboBox.SelectedIndex == 0))
            {
                ctrlLow.Text = string.Empty;
                ctrlHigh.Text = string.Empty;
                ctrlHighHigh.Text = string.Empty;
                ctrlHysteresis.Text = string.Empty;
                ctrlLow.Enabled = false;
                ctrlHigh.Enabled = false;
                ctrlHighHigh.Enabled = false;
                ctrlHysteresis.Enabled = false;
            }
            else
            {
                ctrlLow.Enabled = true;
                ctrlHigh.Enabled = true;
                ctrlHighHigh.Enabled = true;
                ctrlHysteresis.Enabled = true;
            }
            this.OnValidating(comboBox, new CancelEventArgs());
        }

        /// <summary>
        /// Attached to the temperature boxes and the trip delay. Only the digits 0 to 9 get
        /// through; any other KeyChar, control characters included, is marked handled. So those
        /// values are typed as whole, non-negative numbers.
        /// </summary>
        private void IntValTextBox_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9'))
            {
                e.Handled = true;
            }
        }

        private void OnValidating(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// True only for text that parses as an int from 0 to 15 inclusive. "15" passes; "16", ""
        /// and "-1" fail.
        /// </summary>
        private bool IsTripDelayValid(string TxtVal)
        {
            bool IsValid = true;
            int tripDelay;
            bool result = int.TryParse(TxtVal, out tripDelay);
            if (TxtVal == "" || result == false || tripDelay < 0 || tripDelay > 15)
            {
                IsValid = false;
            }
            return IsValid;
        }

        /// <summary>
        /// Attached to the axis limit boxes. It lets through control characters, digits, '.' and
        /// '-'. A '.' is refused when the current text already contains one, whatever is selected.
        /// The position of a minus sign is tidied later by RealTextBox_OnTextChanged.
        /// </summary>
        private void RealValueTextBox_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar) == false && Char.IsDigit(e.KeyChar) == false && e.KeyChar != '.' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
            bool include = (sender as TextBox).Text.Contains(".");
            if (e.KeyChar == '.')
            {
                if (include == true)
                {
                    e.Handled = true;
                }
            }
            // Hysteresis boxes refuse '-', matching the rule in CheckValidate that hysteresis is
            // never negative.
            if (e.KeyChar == '-' && IsHysteresisControl((TextBox)sender))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares references against the four hysteresis boxes; the object casts make this plain
        /// reference equality. A null control returns false.
        /// </summary>
        private bool IsHysteresisControl(TextBox ctrl)
        {
            if (ctrl == null)
            {
                return false;
            }
            if ((object)ctrl == (object)_ctrlAlarm1_Hysteresis)
            {
                return true;
            }
            if ((object)ctrl == (object)_ctrlAlarm2_Hysteresis)
            {
                return true;
            }
            if ((object)ctrl == (object)_ctrlAlarm3_Hysteresis)
            {
                return true;
            }
            if ((object)ctrl == (object)_ctrlAlarm4_Hysteresis)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Normalises axis-limit text after each change: it keeps at most one minus sign, only at
        /// the front, and trims extra decimal digits. Assigning ctrl.Text raises TextChanged again,
        /// so the handler re-enters with the corrected text. Each pass trims one trailing character
        /// until no more than two digits follow the point.
        /// </summary>
        private void RealTextBox_OnTextChanged(object sender, EventArgs e)
        {
            TextBox ctrl = sender as TextBox;
            if (ctrl == null)
            {
                return;
            }
            string text = ctrl.Text;
            // An empty string returns here. This also prevents IndexOf('-', 1) from getting a
            // start index past the end of an empty string.
            if (text.Length <= 0)
            {
                return;
            }
            // Looks for a minus after the first character. For "-1-2" it finds one at 2; the first
            // minus is at 0, so all minus signs are removed ("12") and one is put back ("-12").
            // "1-2" becomes "12".
            int firstPos = text.IndexOf('-', 1);
            if (firstPos >= 0)
            {
                bool isNegative = false;
                firstPos = text.IndexOf('-');
                if (firstPos == 0)
                {
                    isNegative = true;
                }
                text = text.Replace("-", "");
                if (isNegative == true)
                {
                    text = "-" + text;
                }
                ctrl.Text = text;
            }
            firstPos = text.IndexOf('.');
            // For "1.234", the point is at 1 and 5 - 1 = 4 > 3, so the last character is dropped
            // to give "1.23" and the caret moves to the end. "1.23" gives 4 - 1 = 3 and is left
            // alone.
            if (firstPos >= 0 && (text.Length - firstPos) > 3)
            {
                ctrl.Text = text.Substring(0, text.Length - 1);
                ctrl.Select(ctrl.Text.Length, 0);
            }
            this.OnValidating(ctrl, new CancelEventArgs());
        }
        private void OnTextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the designer container when disposing, then lets the base form dispose itself
        /// and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, lays out and wires the controls. The item order of each type combo is the
        /// stored type: None 0, Velocity 1, Acceleration 2, with None and Temperature in group 4.
        /// The units combo lists English, then Metric. The Tags "axis1" to "axis4" and "unit" are
        /// the keys the handlers search for. Axis limit boxes get the real-value key and text
        /// handlers; temperature boxes and the trip delay get the digit-only handler. Cancel closes
        /// through DialogResult.Cancel, and the Load event runs OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this._gbAlarm1 = new GroupBox();
            this._ctrlAlarm1Type = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label9 = new Label();
            this.label2 = new Label();
            this._ctrlAlarm1_Label3 = new Label();
            this._ctrlAlarm1_Label2 = new Label();
            this._ctrlAlarm1_Label1 = new Label();
            this._ctrlAlarm1_Label4 = new Label();
            this.label1 = new Label();
            this._ctrlAlarm1_HighHigh = new TextBox();
            this._ctrlAlarm1_High = new TextBox();
            this._ctrlAlarm1_Low = new TextBox();
            this._ctrlAlarm1_Hysteresis = new TextBox();
            this._btnSave = new Button();
            this._btnCancel = new Button();
            this._gbAlarm2 = new GroupBox();
            this._ctrlAlarm2Type = new ComboBox();
            this.label10 = new Label();
            this.label11 = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this._ctrlAlarm2_Label3 = new Label();
            this._ctrlAlarm2_Label2 = new Label();
            this._ctrlAlarm2_Label1 = new Label();
            this._ctrlAlarm2_Label4 = new Label();
            this.label18 = new Label();
            this._ctrlAlarm2_HighHigh = new TextBox();
            this._ctrlAlarm2_High = new TextBox();
            this._ctrlAlarm2_Low = new TextBox();
            this._ctrlAlarm2_Hysteresis = new TextBox();
            this._gbAlarm3 = new GroupBox();
            this._ctrlAlarm3Type = new ComboBox();
            this.label19 = new Label();
            this.label20 = new Label();
            this.label21 = new Label();
            this.label22 = new Label();
            this._ctrlAlarm3_Label3 = new Label();
            this._ctrlAlarm3_Label2 = new Label();
            this._ctrlAlarm3_Label1 = new Label();
            this._ctrlAlarm3_Label4 = new Label();
            this.label27 = new Label();
            this._ctrlAlarm3_HighHigh = new TextBox();
            this._ctrlAlarm3_High = new TextBox();
            this._ctrlAlarm3_Low = new TextBox();
            this._ctrlAlarm3_Hysteresis = new TextBox();
            this._gbAlarm4 = new GroupBox();
            this._ctrlAlarm4Type = new ComboBox();
            this.label28 = new Label();
            this.label29 = new Label();
            this.label7 = new Label();
            this.label31 = new Label();
            this._ctrlAlarm4_Label3 = new Label();
            this._ctrlAlarm4_Label2 = new Label();
            this._ctrlAlarm4_Label1 = new Label();
            this._ctrlAlarm4_Label4 = new Label();
            this.label36 = new Label();
            this._ctrlAlarm4_HighHigh = new TextBox();
            this._ctrlAlarm4_High = new TextBox();
            this._ctrlAlarm4_Low = new TextBox();
            this._ctrlAlarm4_Hysteresis = new TextBox();
            this._ctrlUnits = new ComboBox();
            this.label30 = new Label();
            this.label5 = new Label();
            this._ctrlTripDelay = new TextBox();
            this.label6 = new Label();
            this._gbAlarm1.SuspendLayout();
            this._gbAlarm2.SuspendLayout();
            this._gbAlarm3.SuspendLayout();
            this._gbAlarm4.SuspendLayout();
            this.SuspendLayout();
            //
            //_gbAlarm1
            //
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1Type);
            this._gbAlarm1.Controls.Add(this.label4);
            this._gbAlarm1.Controls.Add(this.label3);
            this._gbAlarm1.Controls.Add(this.label9);
            this._gbAlarm1.Controls.Add(this.label2);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Label3);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Label2);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Label1);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Label4);
            this._gbAlarm1.Controls.Add(this.label1);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_HighHigh);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_High);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Low);
            this._gbAlarm1.Controls.Add(this._ctrlAlarm1_Hysteresis);
            this._gbAlarm1.Location = new Point(13, 13);
            this._gbAlarm1.Name = "_gbAlarm1";
            this._gbAlarm1.Size = new Size(204, 168);
            this._gbAlarm1.TabIndex = 1;
            this._gbAlarm1.TabStop = false;
            this._gbAlarm1.Text = "Axis #1";
            //
            //_ctrlAlarm1Type
            //
            this._ctrlAlarm1Type.DropDownStyle = ComboBoxStyle.DropDownList;
            this._ctrlAlarm1Type.FormattingEnabled = true;
            this._ctrlAlarm1Type.Items.AddRange(new object[] {
            "None",
            "Velocity",
            "Acceleration"});
            this._ctrlAlarm1Type.Location = new Point(74, 25);
            this._ctrlAlarm1Type.Name = "_ctrlAlarm1Type";
            this._ctrlAlarm1Type.Size = new Size(92, 21);
            this._ctrlAlarm1Type.TabIndex = 2;
            this._ctrlAlarm1Type.Tag = "axis1";
            this._ctrlAlarm1Type.SelectedIndexChanged += new EventHandler(this.AlarmType_OnSelectedIndexChanged);
            this._ctrlAlarm1Type.Validating += new CancelEventHandler(this.OnValidating);
            //
            //label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new Point(8, 107);
            this.label4.Name = "label4";
            this.label4.Size = new Size(54, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "High High";
            //
            //label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new Point(8, 81);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "High";
            //
            //label9
            //
            this.label9.AutoSize = true;
            this.label9.Location = new Point(8, 28);
            this.label9.Name = "label9";
            this.label9.Size = new Size(31, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "Type";
            //
            //label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(8, 55);
            this.label2.Name = "label2";
            this.label2.Size = new Size(27, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Low";
            //
            //_ctrlAlarm1_Label3
            //
            this._ctrlAlarm1_Label3.AutoSize = true;
            this._ctrlAlarm1_Label3.Location = new Point(131, 107);
            this._ctrlAlarm1_Label3.Name = "_ctrlAlarm1_Label3";
            this._ctrlAlarm1_Label3.Size = new Size(13, 13);
            this._ctrlAlarm1_Label3.TabIndex = 1;
            this._ctrlAlarm1_Label3.Tag = "unit";
            this._ctrlAlarm1_Label3.Text = "g";
            //
            //_ctrlAlarm1_Label2
            //
            this._ctrlAlarm1_Label2.AutoSize = true;
            this._ctrlAlarm1_Label2.Location = new Point(131, 81);
            this._ctrlAlarm1_Label2.Name = "_ctrlAlarm1_Label2";
            this._ctrlAlarm1_Label2.Size = new Size(13, 13);
            this._ctrlAlarm1_Label2.TabIndex = 1;
            this._ctrlAlarm1_Label2.Tag = "unit";
            this._ctrlAlarm1_Label2.Text = "g";
            //
            //_ctrlAlarm1_Label1
            //
            this._ctrlAlarm1_Label1.AutoSize = true;
            this._ctrlAlarm1_Label1.Location = new Point(131, 55);
            this._ctrlAlarm1_Label1.Name = "_ctrlAlarm1_Label1";
            this._ctrlAlarm1_Label1.Size = new Size(13, 13);
            this._ctrlAlarm1_Label1.TabIndex = 1;
            this._ctrlAlarm1_Label1.Tag = "unit";
            this._ctrlAlarm1_Label1.Text = "g";
            //
            //_ctrlAlarm1_Label4
            //
            this._ctrlAlarm1_Label4.AutoSize = true;
            this._ctrlAlarm1_Label4.Location = new Point(131, 133);
            this._ctrlAlarm1_Label4.Name = "_ctrlAlarm1_Label4";
            this._ctrlAlarm1_Label4.Size = new Size(13, 13);
            this._ctrlAlarm1_Label4.TabIndex = 1;
            this._ctrlAlarm1_Label4.Tag = "unit";
            this._ctrlAlarm1_Label4.Text = "g";
            //
            //label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 133);
            this.label1.Name = "label1";
            this.label1.Size = new Size(55, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Hysteresis";
            //
            //_ctrlAlarm1_HighHigh
            //
            this._ctrlAlarm1_HighHigh.Location = new Point(74, 104);
            this._ctrlAlarm1_HighHigh.Name = "_ctrlAlarm1_HighHigh";
            this._ctrlAlarm1_HighHigh.Size = new Size(52, 20);
            this._ctrlAlarm1_HighHigh.TabIndex = 5;
            this._ctrlAlarm1_HighHigh.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm1_HighHigh.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm1_HighHigh.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm1_HighHigh.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm1_High
            //
            this._ctrlAlarm1_High.Location = new Point(74, 78);
            this._ctrlAlarm1_High.Name = "_ctrlAlarm1_High";
            this._ctrlAlarm1_High.Size = new Size(52, 20);
            this._ctrlAlarm1_High.TabIndex = 4;
            this._ctrlAlarm1_High.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm1_High.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm1_High.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm1_High.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm1_Low
            //
            this._ctrlAlarm1_Low.Location = new Point(74, 52);
            this._ctrlAlarm1_Low.Name = "_ctrlAlarm1_Low";
            this._ctrlAlarm1_Low.Size = new Size(52, 20);
            this._ctrlAlarm1_Low.TabIndex = 3;
            this._ctrlAlarm1_Low.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm1_Low.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm1_Low.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm1_Low.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm1_Hysteresis
            //
            this._ctrlAlarm1_Hysteresis.Location = new Point(74, 130);
            this._ctrlAlarm1_Hysteresis.Name = "_ctrlAlarm1_Hysteresis";
            this._ctrlAlarm1_Hysteresis.Size = new Size(52, 20);
            this._ctrlAlarm1_Hysteresis.TabIndex = 6;
            this._ctrlAlarm1_Hysteresis.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm1_Hysteresis.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm1_Hysteresis.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm1_Hysteresis.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_btnSave
            //
            this._btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnSave.Location = new Point(477, 332);
            this._btnSave.Name = "_btnSave";
            this._btnSave.Size = new Size(75, 23);
            this._btnSave.TabIndex = 26;
            this._btnSave.Text = "OK";
            this._btnSave.UseVisualStyleBackColor = true;
            this._btnSave.Click += new EventHandler(this.Save_OnClick);
            //
            //_btnCancel
            //
            this._btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Location = new Point(558, 332);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new Size(75, 23);
            this._btnCancel.TabIndex = 27;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            //
            //_gbAlarm2
            //
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2Type);
            this._gbAlarm2.Controls.Add(this.label10);
            this._gbAlarm2.Controls.Add(this.label11);
            this._gbAlarm2.Controls.Add(this.label12);
            this._gbAlarm2.Controls.Add(this.label13);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Label3);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Label2);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Label1);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Label4);
            this._gbAlarm2.Controls.Add(this.label18);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_HighHigh);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_High);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Low);
            this._gbAlarm2.Controls.Add(this._ctrlAlarm2_Hysteresis);
            this._gbAlarm2.Location = new Point(223, 13);
            this._gbAlarm2.Name = "_gbAlarm2";
            this._gbAlarm2.Size = new Size(204, 168);
            this._gbAlarm2.TabIndex = 7;
            this._gbAlarm2.TabStop = false;
            this._gbAlarm2.Text = "Axis #2";
            //
            //_ctrlAlarm2Type
            //
            this._ctrlAlarm2Type.DropDownStyle = ComboBoxStyle.DropDownList;
            this._ctrlAlarm2Type.FormattingEnabled = true;
            this._ctrlAlarm2Type.Items.AddRange(new object[] {
            "None",
            "Velocity",
            "Acceleration"});
            this._ctrlAlarm2Type.Location = new Point(74, 25);
            this._ctrlAlarm2Type.Name = "_ctrlAlarm2Type";
            this._ctrlAlarm2Type.Size = new Size(92, 21);
            this._ctrlAlarm2Type.TabIndex = 8;
            this._ctrlAlarm2Type.Tag = "axis2";
            this._ctrlAlarm2Type.SelectedIndexChanged += new EventHandler(this.AlarmType_OnSelectedIndexChanged);
            this._ctrlAlarm2Type.Validating += new CancelEventHandler(this.OnValidating);
            //
            //label10
            //
            this.label10.AutoSize = true;
            this.label10.Location = new Point(8, 107);
            this.label10.Name = "label10";
            this.label10.Size = new Size(54, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "High High";
            //
            //label11
            //
            this.label11.AutoSize = true;
            this.label11.Location = new Point(8, 81);
            this.label11.Name = "label11";
            this.label11.Size = new Size(29, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "High";
            //
            //label12
            //
            this.label12.AutoSize = true;
            this.label12.Location = new Point(8, 28);
            this.label12.Name = "label12";
            this.label12.Size = new Size(31, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "Type";
            //
            //label13
            //
            this.label13.AutoSize = true;
            this.label13.Location = new Point(8, 55);
            this.label13.Name = "label13";
            this.label13.Size = new Size(27, 13);
            this.label13.TabIndex = 1;
            this.label13.Text = "Low";
            //
            //_ctrlAlarm2_Label3
            //
            this._ctrlAlarm2_Label3.AutoSize = true;
            this._ctrlAlarm2_Label3.Location = new Point(130, 107);
            this._ctrlAlarm2_Label3.Name = "_ctrlAlarm2_Label3";
            this._ctrlAlarm2_Label3.Size = new Size(13, 13);
            this._ctrlAlarm2_Label3.TabIndex = 1;
            this._ctrlAlarm2_Label3.Tag = "unit";
            this._ctrlAlarm2_Label3.Text = "g";
            //
            //_ctrlAlarm2_Label2
            //
            this._ctrlAlarm2_Label2.AutoSize = true;
            this._ctrlAlarm2_Label2.Location = new Point(130, 81);
            this._ctrlAlarm2_Label2.Name = "_ctrlAlarm2_Label2";
            this._ctrlAlarm2_Label2.Size = new Size(13, 13);
            this._ctrlAlarm2_Label2.TabIndex = 1;
            this._ctrlAlarm2_Label2.Tag = "unit";
            this._ctrlAlarm2_Label2.Text = "g";
            //
            //_ctrlAlarm2_Label1
            //
            this._ctrlAlarm2_Label1.AutoSize = true;
            this._ctrlAlarm2_Label1.Location = new Point(130, 55);
            this._ctrlAlarm2_Label1.Name = "_ctrlAlarm2_Label1";
            this._ctrlAlarm2_Label1.Size = new Size(13, 13);
            this._ctrlAlarm2_Label1.TabIndex = 1;
            this._ctrlAlarm2_Label1.Tag = "unit";
            this._ctrlAlarm2_Label1.Text = "g";
            //
            //_ctrlAlarm2_Label4
            //
            this._ctrlAlarm2_Label4.AutoSize = true;
            this._ctrlAlarm2_Label4.Location = new Point(130, 133);
            this._ctrlAlarm2_Label4.Name = "_ctrlAlarm2_Label4";
            this._ctrlAlarm2_Label4.Size = new Size(13, 13);
            this._ctrlAlarm2_Label4.TabIndex = 1;
            this._ctrlAlarm2_Label4.Tag = "unit";
            this._ctrlAlarm2_Label4.Text = "g";
            //
            //label18
            //
            this.label18.AutoSize = true;
            this.label18.Location = new Point(8, 133);
            this.label18.Name = "label18";
            this.label18.Size = new Size(55, 13);
            this.label18.TabIndex = 1;
            this.label18.Text = "Hysteresis";
            //
            //_ctrlAlarm2_HighHigh
            //
            this._ctrlAlarm2_HighHigh.Location = new Point(74, 104);
            this._ctrlAlarm2_HighHigh.Name = "_ctrlAlarm2_HighHigh";
            this._ctrlAlarm2_HighHigh.Size = new Size(52, 20);
            this._ctrlAlarm2_HighHigh.TabIndex = 11;
            this._ctrlAlarm2_HighHigh.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm2_HighHigh.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm2_HighHigh.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm2_HighHigh.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm2_High
            //
            this._ctrlAlarm2_High.Location = new Point(74, 78);
            this._ctrlAlarm2_High.Name = "_ctrlAlarm2_High";
            this._ctrlAlarm2_High.Size = new Size(52, 20);
            this._ctrlAlarm2_High.TabIndex = 10;
            this._ctrlAlarm2_High.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm2_High.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm2_High.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm2_High.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm2_Low
            //
            this._ctrlAlarm2_Low.Location = new Point(74, 52);
            this._ctrlAlarm2_Low.Name = "_ctrlAlarm2_Low";
            this._ctrlAlarm2_Low.Size = new Size(52, 20);
            this._ctrlAlarm2_Low.TabIndex = 9;
            this._ctrlAlarm2_Low.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm2_Low.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm2_Low.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm2_Low.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm2_Hysteresis
            //
            this._ctrlAlarm2_Hysteresis.Location = new Point(74, 130);
            this._ctrlAlarm2_Hysteresis.Name = "_ctrlAlarm2_Hysteresis";
            this._ctrlAlarm2_Hysteresis.Size = new Size(52, 20);
            this._ctrlAlarm2_Hysteresis.TabIndex = 12;
            this._ctrlAlarm2_Hysteresis.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm2_Hysteresis.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm2_Hysteresis.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm2_Hysteresis.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_gbAlarm3
            //
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3Type);
            this._gbAlarm3.Controls.Add(this.label19);
            this._gbAlarm3.Controls.Add(this.label20);
            this._gbAlarm3.Controls.Add(this.label21);
            this._gbAlarm3.Controls.Add(this.label22);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Label3);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Label2);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Label1);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Label4);
            this._gbAlarm3.Controls.Add(this.label27);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_HighHigh);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_High);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Low);
            this._gbAlarm3.Controls.Add(this._ctrlAlarm3_Hysteresis);
            this._gbAlarm3.Location = new Point(13, 187);
            this._gbAlarm3.Name = "_gbAlarm3";
            this._gbAlarm3.Size = new Size(204, 168);
            this._gbAlarm3.TabIndex = 13;
            this._gbAlarm3.TabStop = false;
            this._gbAlarm3.Text = "Axis #3";
            //
            //_ctrlAlarm3Type
            //
            this._ctrlAlarm3Type.DropDownStyle = ComboBoxStyle.DropDownList;
            this._ctrlAlarm3Type.FormattingEnabled = true;
            this._ctrlAlarm3Type.Items.AddRange(new object[] {
            "None",
            "Velocity",
            "Acceleration"});
            this._ctrlAlarm3Type.Location = new Point(74, 25);
            this._ctrlAlarm3Type.Name = "_ctrlAlarm3Type";
            this._ctrlAlarm3Type.Size = new Size(92, 21);
            this._ctrlAlarm3Type.TabIndex = 14;
            this._ctrlAlarm3Type.Tag = "axis3";
            this._ctrlAlarm3Type.SelectedIndexChanged += new EventHandler(this.AlarmType_OnSelectedIndexChanged);
            this._ctrlAlarm3Type.Validating += new CancelEventHandler(this.OnValidating);
            //
            //label19
            //
            this.label19.AutoSize = true;
            this.label19.Location = new Point(8, 107);
            this.label19.Name = "label19";
            this.label19.Size = new Size(54, 13);
            this.label19.TabIndex = 1;
            this.label19.Text = "High High";
            //
            //label20
            //
            this.label20.AutoSize = true;
            this.label20.Location = new Point(8, 81);
            this.label20.Name = "label20";
            this.label20.Size = new Size(29, 13);
            this.label20.TabIndex = 1;
            this.label20.Text = "High";
            //
            //label21
            //
            this.label21.AutoSize = true;
            this.label21.Location = new Point(8, 28);
            this.label21.Name = "label21";
            this.label21.Size = new Size(31, 13);
            this.label21.TabIndex = 1;
            this.label21.Text = "Type";
            //
            //label22
            //
            this.label22.AutoSize = true;
            this.label22.Location = new Point(8, 55);
            this.label22.Name = "label22";
            this.label22.Size = new Size(27, 13);
            this.label22.TabIndex = 1;
            this.label22.Text = "Low";
            //
            //_ctrlAlarm3_Label3
            //
            this._ctrlAlarm3_Label3.AutoSize = true;
            this._ctrlAlarm3_Label3.Location = new Point(130, 107);
            this._ctrlAlarm3_Label3.Name = "_ctrlAlarm3_Label3";
            this._ctrlAlarm3_Label3.Size = new Size(13, 13);
            this._ctrlAlarm3_Label3.TabIndex = 1;
            this._ctrlAlarm3_Label3.Tag = "unit";
            this._ctrlAlarm3_Label3.Text = "g";
            //
            //_ctrlAlarm3_Label2
            //
            this._ctrlAlarm3_Label2.AutoSize = true;
            this._ctrlAlarm3_Label2.Location = new Point(130, 81);
            this._ctrlAlarm3_Label2.Name = "_ctrlAlarm3_Label2";
            this._ctrlAlarm3_Label2.Size = new Size(13, 13);
            this._ctrlAlarm3_Label2.TabIndex = 1;
            this._ctrlAlarm3_Label2.Tag = "unit";
            this._ctrlAlarm3_Label2.Text = "g";
            //
            //_ctrlAlarm3_Label1
            //
            this._ctrlAlarm3_Label1.AutoSize = true;
            this._ctrlAlarm3_Label1.Location = new Point(130, 55);
            this._ctrlAlarm3_Label1.Name = "_ctrlAlarm3_Label1";
            this._ctrlAlarm3_Label1.Size = new Size(13, 13);
            this._ctrlAlarm3_Label1.TabIndex = 1;
            this._ctrlAlarm3_Label1.Tag = "unit";
            this._ctrlAlarm3_Label1.Text = "g";
            //
            //_ctrlAlarm3_Label4
            //
            this._ctrlAlarm3_Label4.AutoSize = true;
            this._ctrlAlarm3_Label4.Location = new Point(130, 133);
            this._ctrlAlarm3_Label4.Name = "_ctrlAlarm3_Label4";
            this._ctrlAlarm3_Label4.Size = new Size(13, 13);
            this._ctrlAlarm3_Label4.TabIndex = 1;
            this._ctrlAlarm3_Label4.Tag = "unit";
            this._ctrlAlarm3_Label4.Text = "g";
            //
            //label27
            //
            this.label27.AutoSize = true;
            this.label27.Location = new Point(8, 133);
            this.label27.Name = "label27";
            this.label27.Size = new Size(55, 13);
            this.label27.TabIndex = 1;
            this.label27.Text = "Hysteresis";
            //
            //_ctrlAlarm3_HighHigh
            //
            this._ctrlAlarm3_HighHigh.Location = new Point(74, 104);
            this._ctrlAlarm3_HighHigh.Name = "_ctrlAlarm3_HighHigh";
            this._ctrlAlarm3_HighHigh.Size = new Size(52, 20);
            this._ctrlAlarm3_HighHigh.TabIndex = 17;
            this._ctrlAlarm3_HighHigh.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm3_HighHigh.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm3_HighHigh.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm3_HighHigh.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm3_High
            //
            this._ctrlAlarm3_High.Location = new Point(74, 78);
            this._ctrlAlarm3_High.Name = "_ctrlAlarm3_High";
            this._ctrlAlarm3_High.Size = new Size(52, 20);
            this._ctrlAlarm3_High.TabIndex = 16;
            this._ctrlAlarm3_High.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm3_High.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm3_High.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm3_High.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm3_Low
            //
            this._ctrlAlarm3_Low.Location = new Point(74, 52);
            this._ctrlAlarm3_Low.Name = "_ctrlAlarm3_Low";
            this._ctrlAlarm3_Low.Size = new Size(52, 20);
            this._ctrlAlarm3_Low.TabIndex = 15;
            this._ctrlAlarm3_Low.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm3_Low.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm3_Low.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm3_Low.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm3_Hysteresis
            //
            this._ctrlAlarm3_Hysteresis.Location = new Point(74, 130);
            this._ctrlAlarm3_Hysteresis.Name = "_ctrlAlarm3_Hysteresis";
            this._ctrlAlarm3_Hysteresis.Size = new Size(52, 20);
            this._ctrlAlarm3_Hysteresis.TabIndex = 18;
            this._ctrlAlarm3_Hysteresis.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm3_Hysteresis.TextChanged += new EventHandler(this.RealTextBox_OnTextChanged);
            this._ctrlAlarm3_Hysteresis.KeyPress += new KeyPressEventHandler(this.RealValueTextBox_OnKeyPress);
            this._ctrlAlarm3_Hysteresis.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_gbAlarm4
            //
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4Type);
            this._gbAlarm4.Controls.Add(this.label28);
            this._gbAlarm4.Controls.Add(this.label29);
            this._gbAlarm4.Controls.Add(this.label7);
            this._gbAlarm4.Controls.Add(this.label31);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Label3);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Label2);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Label1);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Label4);
            this._gbAlarm4.Controls.Add(this.label36);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_HighHigh);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_High);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Low);
            this._gbAlarm4.Controls.Add(this._ctrlAlarm4_Hysteresis);
            this._gbAlarm4.Location = new Point(223, 187);
            this._gbAlarm4.Name = "_gbAlarm4";
            this._gbAlarm4.Size = new Size(204, 168);
            this._gbAlarm4.TabIndex = 19;
            this._gbAlarm4.TabStop = false;
            this._gbAlarm4.Text = "Temperature";
            //
            //_ctrlAlarm4Type
            //
            this._ctrlAlarm4Type.DropDownStyle = ComboBoxStyle.DropDownList;
            this._ctrlAlarm4Type.FormattingEnabled = true;
            this._ctrlAlarm4Type.Items.AddRange(new object[] {
	        "None",
	        "Temperature"});
            this._ctrlAlarm4Type.Location = new Point(74, 25);
            this._ctrlAlarm4Type.Name = "_ctrlAlarm4Type";
            this._ctrlAlarm4Type.Size = new Size(92, 21);
            this._ctrlAlarm4Type.TabIndex = 14;
            this._ctrlAlarm4Type.Tag = "axis4";
            this._ctrlAlarm4Type.SelectedIndexChanged += new EventHandler(this.AlarmType_OnSelectedIndexChanged);
            this._ctrlAlarm4Type.Validating += new CancelEventHandler(this.OnValidating);
            //
            //label28
            //
            this.label28.AutoSize = true;
            this.label28.Location = new Point(8, 107);
            this.label28.Name = "label28";
            this.label28.Size = new Size(54, 13);
            this.label28.TabIndex = 1;
            this.label28.Text = "High High";
            //
            //label29
            //
            this.label29.AutoSize = true;
            this.label29.Location = new Point(8, 81);
            this.label29.Name = "label29";
            this.label29.Size = new Size(29, 13);
            this.label29.TabIndex = 1;
            this.label29.Text = "High";
            //
            //label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new Point(8, 28);
            this.label7.Name = "label7";
            this.label7.Size = new Size(31, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Type";
            //
            //label31
            //
            this.label31.AutoSize = true;
            this.label31.Location = new Point(8, 55);
            this.label31.Name = "label31";
            this.label31.Size = new Size(27, 13);
            this.label31.TabIndex = 1;
            this.label31.Text = "Low";
            //
            //_ctrlAlarm4_Label3
            //
            this._ctrlAlarm4_Label3.AutoSize = true;
            this._ctrlAlarm4_Label3.Location = new Point(131, 107);
            this._ctrlAlarm4_Label3.Name = "_ctrlAlarm4_Label3";
            this._ctrlAlarm4_Label3.Size = new Size(17, 13);
            this._ctrlAlarm4_Label3.TabIndex = 1;
            this._ctrlAlarm4_Label3.Tag = "unit";
            this._ctrlAlarm4_Label3.Text = "°F";
            //
            //_ctrlAlarm4_Label2
            //
            this._ctrlAlarm4_Label2.AutoSize = true;
            this._ctrlAlarm4_Label2.Location = new Point(131, 81);
            this._ctrlAlarm4_Label2.Name = "_ctrlAlarm4_Label2";
            this._ctrlAlarm4_Label2.Size = new Size(17, 13);
            this._ctrlAlarm4_Label2.TabIndex = 1;
            this._ctrlAlarm4_Label2.Tag = "unit";
            this._ctrlAlarm4_Label2.Text = "°F";
            //
            //_ctrlAlarm4_Label1
            //
            this._ctrlAlarm4_Label1.AutoSize = true;
            this._ctrlAlarm4_Label1.Location = new Point(131, 55);
            this._ctrlAlarm4_Label1.Name = "_ctrlAlarm4_Label1";
            this._ctrlAlarm4_Label1.Size = new Size(17, 13);
            this._ctrlAlarm4_Label1.TabIndex = 1;
            this._ctrlAlarm4_Label1.Tag = "unit";
            this._ctrlAlarm4_Label1.Text = "°F";
            //
            //_ctrlAlarm4_Label4
            //
            this._ctrlAlarm4_Label4.AutoSize = true;
            this._ctrlAlarm4_Label4.Location = new Point(131, 133);
            this._ctrlAlarm4_Label4.Name = "_ctrlAlarm4_Label4";
            this._ctrlAlarm4_Label4.Size = new Size(17, 13);
            this._ctrlAlarm4_Label4.TabIndex = 1;
            this._ctrlAlarm4_Label4.Tag = "unit";
            this._ctrlAlarm4_Label4.Text = "°F";
            //
            //label36
            //
            this.label36.AutoSize = true;
            this.label36.Location = new Point(8, 133);
            this.label36.Name = "label36";
            this.label36.Size = new Size(55, 13);
            this.label36.TabIndex = 1;
            this.label36.Text = "Hysteresis";
            //
            //_ctrlAlarm4_HighHigh
            //
            this._ctrlAlarm4_HighHigh.Location = new Point(74, 104);
            this._ctrlAlarm4_HighHigh.Name = "_ctrlAlarm4_HighHigh";
            this._ctrlAlarm4_HighHigh.Size = new Size(52, 20);
            this._ctrlAlarm4_HighHigh.TabIndex = 22;
            this._ctrlAlarm4_HighHigh.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm4_HighHigh.KeyPress += new KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlAlarm4_HighHigh.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm4_High
            //
            this._ctrlAlarm4_High.Location = new Point(74, 78);
            this._ctrlAlarm4_High.Name = "_ctrlAlarm4_High";
            this._ctrlAlarm4_High.Size = new Size(52, 20);
            this._ctrlAlarm4_High.TabIndex = 21;
            this._ctrlAlarm4_High.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm4_High.KeyPress += new KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlAlarm4_High.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm4_Low
            //
            this._ctrlAlarm4_Low.Location = new Point(74, 52);
            this._ctrlAlarm4_Low.Name = "_ctrlAlarm4_Low";
            this._ctrlAlarm4_Low.Size = new Size(52, 20);
            this._ctrlAlarm4_Low.TabIndex = 20;
            this._ctrlAlarm4_Low.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm4_Low.TextChanged += new EventHandler(this.OnTextChanged);
            this._ctrlAlarm4_Low.KeyPress += new KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlAlarm4_Low.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlAlarm4_Hysteresis
            //
            this._ctrlAlarm4_Hysteresis.Location = new Point(74, 130);
            this._ctrlAlarm4_Hysteresis.Name = "_ctrlAlarm4_Hysteresis";
            this._ctrlAlarm4_Hysteresis.Size = new Size(52, 20);
            this._ctrlAlarm4_Hysteresis.TabIndex = 23;
            this._ctrlAlarm4_Hysteresis.TextAlign = HorizontalAlignment.Right;
            this._ctrlAlarm4_Hysteresis.KeyPress += new KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlAlarm4_Hysteresis.Validating += new CancelEventHandler(this.OnValidating);
            //
            //_ctrlUnits
            //
            this._ctrlUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            this._ctrlUnits.FormattingEnabled = true;
            this._ctrlUnits.Items.AddRange(new object[] {
                "English",
                "Metric"});
            this._ctrlUnits.Location = new Point(517, 41);
            this._ctrlUnits.Name = "_ctrlUnits";
            this._ctrlUnits.Size = new Size(67, 21);
            this._ctrlUnits.TabIndex = 25;
            this._ctrlUnits.SelectedIndexChanged += new EventHandler(this.Units_OnSelectedIndexChanged);
            //
            //label30
            //
            this.label30.AutoSize = true;
            this.label30.Location = new Point(438, 45);
            this.label30.Name = "label30";
            this.label30.Size = new Size(34, 13);
            this.label30.TabIndex = 26;
            this.label30.Text = "Units:";
            //
            //label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new Point(590, 12);
            this.label5.Name = "label5";
            this.label5.Size = new Size(32, 13);
            this.label5.TabIndex = 29;
            this.label5.Text = "secs.";
            //
            //_ctrlTripDelay
            //
            this._ctrlTripDelay.Location = new Point(517, 10);
            this._ctrlTripDelay.Name = "_ctrlTripDelay";
            this._ctrlTripDelay.Size = new Size(67, 20);
            this._ctrlTripDelay.TabIndex = 24;
            this._ctrlTripDelay.Text = "3";
            this._ctrlTripDelay.TextAlign = HorizontalAlignment.Right;
            this._ctrlTripDelay.KeyPress += new KeyPressEventHandler(this.IntValTextBox_OnKeyPress);
            this._ctrlTripDelay.Validating += new CancelEventHandler(this.OnValidating);
            //
            //label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new Point(438, 13);
            this.label6.Name = "label6";
            this.label6.Size = new Size(56, 13);
            this.label6.TabIndex = 28;
            this.label6.Text = "Trip delay:";
            //
            //FormAlarmInfo
            //
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(645, 366);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._ctrlTripDelay);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._ctrlUnits);
            this.Controls.Add(this.label30);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnSave);
            this.Controls.Add(this._gbAlarm4);
            this.Controls.Add(this._gbAlarm3);
            this.Controls.Add(this._gbAlarm2);
            this.Controls.Add(this._gbAlarm1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAlarmInfo";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Alarm Info";
            this.Load += new EventHandler(this.OnLoad);
            this._gbAlarm1.ResumeLayout(false);
            this._gbAlarm1.PerformLayout();
            this._gbAlarm2.ResumeLayout(false);
            this._gbAlarm2.PerformLayout();
            this._gbAlarm3.ResumeLayout(false);
            this._gbAlarm3.PerformLayout();
            this._gbAlarm4.ResumeLayout(false);
            this._gbAlarm4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
