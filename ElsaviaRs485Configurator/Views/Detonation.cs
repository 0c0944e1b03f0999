/*
 * Edits the detonation alarm, the temperature alarm and the trip delay of a SensorConfig.
 * UpdateControls, also reached through Initialize, copies a config into the text boxes.
 * UpdateSensorConfig writes the boxes back into a given config, and IsDataValid runs that write on
 * a scratch config to check the limits. A limit of 100000 marks an unset value in both directions:
 * ToText shows it as an empty box, and ToValue turns an empty box into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElsaviaRs485Configurator.Models;

namespace ElsaviaRs485Configurator.Views
{
    /// <summary>
    /// Alarm panel of the Detonation mode: one detonation alarm (written by FormMain to axes 1..3),
    /// the temperature alarm and the trip delay. Built like the Vibration and Impact panels.
    /// </summary>
    public class Detonation : UserControl, IAlarmCfgPanel
    {
        SensorConfig _Cfg;

        private ComboBox _ctrlAlarmTypeDetonation;
        private TextBox _ctrlHighDetonation;
        private TextBox _ctrlHighHighDetonation;
        private TextBox _ctrlDeadbandDetonation;
        private TextBox _ctrlHighAxisT;
        private TextBox _ctrlHighHighAxisT;
        private TextBox _ctrlDeadbandAxisT;
        private TextBox _ctrlTripDelay;

        public Detonation()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AddLabel("Axis", 3, 9);
            AddLabel("Alarm Type", 109, 9);
            AddLabel("High", 284, 9);
            AddLabel("High High", 404, 9);
            AddLabel("Deadband", 524, 9);

            AddLabel("1, 2, 3", 3, 40);
            _ctrlAlarmTypeDetonation = new ComboBox();
            _ctrlAlarmTypeDetonation.DropDownStyle = ComboBoxStyle.DropDownList;
            _ctrlAlarmTypeDetonation.Items.AddRange(new object[] { "NOT SET", "Detonation" });
            _ctrlAlarmTypeDetonation.Location = new Point(109, 37);
            _ctrlAlarmTypeDetonation.Name = "_ctrlAlarmTypeDetonation";
            _ctrlAlarmTypeDetonation.Size = new Size(160, 28);
            _ctrlAlarmTypeDetonation.SelectedIndexChanged += new EventHandler(AlarmTypeDetonation_OnSelectedIndexChanged);
            Controls.Add(_ctrlAlarmTypeDetonation);
            _ctrlHighDetonation = AddFloatBox("_ctrlHighDetonation", 284, 37, "g");
            _ctrlHighHighDetonation = AddFloatBox("_ctrlHighHighDetonation", 404, 37, "g");
            _ctrlDeadbandDetonation = AddFloatBox("_ctrlDeadbandDetonation", 524, 37, "g");

            AddLabel("Temperature", 3, 75);
            _ctrlHighAxisT = AddFloatBox("_ctrlHighAxisT", 284, 72, "°F");
            _ctrlHighHighAxisT = AddFloatBox("_ctrlHighHighAxisT", 404, 72, "°F");
            _ctrlDeadbandAxisT = AddFloatBox("_ctrlDeadbandAxisT", 524, 72, "°F");

            AddLabel("Trip Delay", 3, 122);
            _ctrlTripDelay = new TextBox();
            _ctrlTripDelay.Location = new Point(108, 119);
            _ctrlTripDelay.Name = "_ctrlTripDelay";
            _ctrlTripDelay.Size = new Size(60, 26);
            _ctrlTripDelay.Text = "0";
            _ctrlTripDelay.KeyPress += new KeyPressEventHandler(EditInt_OnKeyPress);
            Controls.Add(_ctrlTripDelay);
            AddLabel("milliseconds", 175, 122);

            AddLabel("Detonation: High and High High limits set in g. Deadband set in g.", 3, 165);
            AddLabel("Temperature: High, High High limits and Deadband set in F.", 3, 188);

            Name = "Detonation";
            Size = new Size(650, 350);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLabel(string text, int x, int y)
        {
            var lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new Point(x, y);
            lbl.Text = text;
            Controls.Add(lbl);
        }

        /// <summary>
        /// Adds a 90-pixel box with its units label just to its right (x + 94) and 3 pixels lower,
        /// so the text lines up.
        /// </summary>
        private TextBox AddFloatBox(string name, int x, int y, string units)
        {
            var box = new TextBox();
            box.Location = new Point(x, y);
            box.Name = name;
            box.Size = new Size(90, 26);
            box.KeyPress += new KeyPressEventHandler(EditFloat_OnKeyPress);
            Controls.Add(box);
            AddLabel(units, x + 94, y + 3);
            return box;
        }

        public void Initialize(SensorConfig cfg)
        {
            UpdateControls(cfg);
        }

        public void UpdateControls(SensorConfig cfg)
        {
            _Cfg = cfg;

            _ctrlTripDelay.Text = cfg.TripDelay.ToString();

            // Temperature limits are shown only for a temperature alarm; any other type empties
            // the boxes.
            if (cfg.Temperature.Type != AlarmType.ELSAVIA_ALARM_TEMPERATURE)
            {
                _ctrlHighAxisT.Text = "";
                _ctrlHighHighAxisT.Text = "";
                _ctrlDeadbandAxisT.Text = "";
            }
            else
            {
                _ctrlHighAxisT.Text = ToText(cfg.Temperature.High);
                _ctrlHighHighAxisT.Text = ToText(cfg.Temperature.HighHigh);
                _ctrlDeadbandAxisT.Text = ToText(cfg.Temperature.Deadband);
            }

            if (cfg.Detonation.Type != AlarmType.ELSAVIA_ALARM_TYPE_DETONATION)
            {
                // A change to index 0 fires AlarmTypeDetonation_OnSelectedIndexChanged, which
                // empties and disables the limit boxes.
                _ctrlAlarmTypeDetonation.SelectedIndex = 0;
            }
            else
            {
                _ctrlAlarmTypeDetonation.SelectedIndex = 1;
                _ctrlHighDetonation.Text = ToText(cfg.Detonation.High);
                _ctrlHighHighDetonation.Text = ToText(cfg.Detonation.HighHigh);
                _ctrlDeadbandDetonation.Text = ToText(cfg.Detonation.Deadband);
            }
        }

        private static string ToText(float value)
        {
            // Negative values and values from 100000 up show as empty; e.g. 12.5f gives "12.500".
            if (value < 100000.0f && value >= 0)
                return value.ToString("0.000");
            return "";
        }

        /// <summary>
        /// Mutates and returns the same cfg object; an empty trip delay box means 0.
        /// </summary>
        public SensorConfig UpdateSensorConfig(SensorConfig cfg)
        {
            // Trip Delay
            if (_ctrlTripDelay.Text.Length == 0)
                cfg.TripDelay = 0;
            else
                cfg.TripDelay = int.Parse(_ctrlTripDelay.Text);

            // Temperature
            if (_ctrlHighAxisT.Text.Length == 0 && _ctrlHighHighAxisT.Text.Length == 0)
            {
                // Neither limit entered: the alarm is switched off, with both limits at the 100000
                // marker and no deadband; a deadband entered alone is dropped.
                cfg.Temperature.Type = AlarmType.ELSAVIA_ALARM_NOT_SET;
                cfg.Temperature.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
                cfg.Temperature.High = 100000.0f;
                cfg.Temperature.HighHigh = 100000.0f;
                cfg.Temperature.Deadband = 0.0f;
            }
            else
            {
                cfg.Temperature.Type = AlarmType.ELSAVIA_ALARM_TEMPERATURE;
                cfg.Temperature.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_T;
                // Each empty box falls back on its own: High "" with High High "80" gives High
                // 100000 and High High 80.
                cfg.Temperature.High = ToValue(_ctrlHighAxisT.Text, 100000.0f);
                cfg.Temperature.HighHigh = ToValue(_ctrlHighHighAxisT.Text, 100000.0f);
                cfg.Temperature.Deadband = ToValue(_ctrlDeadbandAxisT.Text, 0.0f);
            }

            // Detonation (the same alarm for axes 1..3)
            if (_ctrlAlarmTypeDetonation.SelectedIndex <= 0)
            {
                cfg.Detonation.Type = AlarmType.ELSAVIA_ALARM_NOT_SET;
                cfg.Detonation.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
                cfg.Detonation.High = 100000.0f;
                cfg.Detonation.HighHigh = 100000.0f;
                cfg.Detonation.Deadband = 0.0f;
            }
            else
            {
                cfg.Detonation.Type = AlarmType.ELSAVIA_ALARM_TYPE_DETONATION;
                cfg.Detonation.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_1_D;
                cfg.Detonation.High = ToValue(_ctrlHighDetonation.Text, 100000.0f);
                cfg.Detonation.HighHigh = ToValue(_ctrlHighHighDetonation.Text, 100000.0f);
                cfg.Detonation.Deadband = ToValue(_ctrlDeadbandDetonation.Text, 0.0f);
            }

            return cfg;
        }

        private static float ToValue(string text, float empty)
        {
            if (text.Length == 0)
                return empty;
            return float.Parse(text);
        }

        /// <summary>
        /// Validates the current entries without touching any caller's config; returns false plus
        /// one message for each rule that fails.
        /// </summary>
        public (bool, List<string>) IsDataValid()
        {
            bool valid = true;
            List<string> errors = new List<string>();

            SensorConfig tmp = new SensorConfig();
            tmp = UpdateSensorConfig(tmp);

            // Checked only when both limits are set: High 80 with Deadband 5 needs High High above
            // 85, so 85 fails and 86 passes.
            if (tmp.Temperature.High != 100000.0f && tmp.Temperature.HighHigh != 100000.0f &&
                (tmp.Temperature.High + tmp.Temperature.Deadband >= tmp.Temperature.HighHigh))
            {
                valid = false;
                errors.Add("Temperature [High High] must be larger then [High + Deadband].");
            }

            // A selected detonation alarm needs at least one limit.
            if (_ctrlAlarmTypeDetonation.SelectedIndex > 0 && tmp.Detonation.High == 100000.0f && tmp.Detonation.HighHigh == 100000.0f)
            {
                valid = false;
                errors.Add("Detonation [High] or [High High] must be set.");
            }

            // The same spacing rule as for temperature, applied only while the alarm is selected.
            if (_ctrlAlarmTypeDetonation.SelectedIndex > 0 && tmp.Detonation.High != 100000.0f && tmp.Detonation.HighHigh != 100000.0f &&
                (tmp.Detonation.High + tmp.Detonation.Deadband >= tmp.Detonation.HighHigh))
            {
                valid = false;
                errors.Add("Detonation [High High] must be larger then [High + Deadband].");
            }

            return (valid, errors);
        }

        /// <summary>
        /// Lets digits and control characters such as Backspace through and drops every other key.
        /// </summary>
        private void EditInt_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Also lets '.' through; there is no minus sign, so negative limits can't be typed.
        /// </summary>
        private void EditFloat_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
                e.Handled = true;
        }

        /// <summary>
        /// The limit boxes are editable only while Detonation is selected.
        /// </summary>
        private void AlarmTypeDetonation_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            bool enabled = _ctrlAlarmTypeDetonation.SelectedIndex > 0;
            _ctrlHighDetonation.Enabled = enabled;
            _ctrlHighHighDetonation.Enabled = enabled;
            _ctrlDeadbandDetonation.Enabled = enabled;
            // Cleared, so reselecting Detonation starts with empty limits instead of the old ones.
            if (!enabled)
            {
                _ctrlHighDetonation.Text = "";
                _ctrlHighHighDetonation.Text = "";
                _ctrlDeadbandDetonation.Text = "";
            }
        }
    }
}
