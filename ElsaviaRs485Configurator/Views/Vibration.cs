/*
 * Binds a sensor's alarm settings to a form with three vibration axes and a temperature row,
 * converting between SensorConfig values and text boxes in both directions. UpdateControls fills
 * the controls from a config and keeps it in _Cfg. UpdateSensorConfig reads the controls back into
 * a config, and IsDataValid runs that read-back on a scratch config to check the order of the
 * limits. Throughout, 100000.0f marks a limit with no value and shows as an empty box, while an
 * empty deadband is stored as 0. Each axis combo's change handler swaps the unit labels, enables
 * or disables the row, and refills it from _Cfg.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElsaviaRs485Configurator.Models;

namespace ElsaviaRs485Configurator.Views
{
    public partial class Vibration : UserControl, IAlarmCfgPanel
    {
        /// <summary>
        /// Last config passed to UpdateControls, held by reference. The axis combo handlers read it
        /// to refill a row when its alarm type changes; it is null until UpdateControls runs.
        /// </summary>
        SensorConfig _Cfg;

        public Vibration()
        {
            // The designer gives the combos no selection, so until UpdateControls sets an index
            // the axis boxes are enabled and their unit labels read ips.
            InitializeComponent();
        }

        /// <summary>
        /// Initial-load entry point; it only forwards to UpdateControls, so the two have the same
        /// effect.
        /// </summary>
        public void Initialize(SensorConfig cfg)
        {
            UpdateControls(cfg);
        }

        /// <summary>
        /// Fills every control from cfg. A limit is shown with three decimals only when it lies in
        /// [0, 100000); the sentinel and negative values show as an empty box. For example, High
        /// 1.5 shows "1.500" and High 100000 shows "". A row whose stored type doesn't fit it is
        /// blanked.
        /// </summary>
        public void UpdateControls(SensorConfig cfg)
        {
            // Must be stored before the combo indexes are set below. Setting SelectedIndex to a
            // new value raises SelectedIndexChanged, and that handler refills the row from _Cfg,
            // so it has to see this config and not the previous one.
            _Cfg = cfg;

            _ctrlTripDelay.Text = cfg.TripDelay.ToString();

            // The temperature row has no type combo. Its only switch is whether the stored type is
            // TEMPERATURE; any other type clears all three boxes.
            if (cfg.Temperature.Type != AlarmType.ELSAVIA_ALARM_TEMPERATURE)
            {
                _ctrlHighAxisT.Text = "";
                _ctrlHighHighAxisT.Text = "";
                _ctrlDeadbandAxisT.Text = "";
            }
            else
            {
                // Uses the same display range as the axes, so a negative or sentinel limit appears
                // empty and, if saved back untouched, becomes the sentinel (limits) or 0
                // (deadband).
                if (cfg.Temperature.High < 100000.0f && cfg.Temperature.High >= 0)
                    _ctrlHighAxisT.Text = cfg.Temperature.High.ToString("0.000");
                else
                    _ctrlHighAxisT.Text = "";

                if (cfg.Temperature.HighHigh < 100000.0f  && cfg.Temperature.HighHigh >= 0)
                    _ctrlHighHighAxisT.Text = cfg.Temperature.HighHigh.ToString("0.000");
                else
                    _ctrlHighHighAxisT.Text = "";

                if (cfg.Temperature.Deadband < 100000.0f  && cfg.Temperature.Deadband >= 0)
                    _ctrlDeadbandAxisT.Text = cfg.Temperature.Deadband.ToString("0.000");
                else
                    _ctrlDeadbandAxisT.Text = "";
            }

            // Any axis type other than acceleration or velocity maps to index 0, "Not Set". If
            // that changes the index, the handler also disables the row's boxes.
            if (cfg.Axis1.Type != AlarmType.ELSAVIA_ALARM_ACCELERATION && cfg.Axis1.Type != AlarmType.ELSAVIA_ALARM_VELOCITY)
            {
                _ctrlAlarmTypeAxis1.SelectedIndex = 0;
                _ctrlHighAxis1.Text = "";
                _ctrlHighHighAxis1.Text = "";
                _ctrlDeadbandAxis1.Text = "";
            }
            else
            {
                // The combo order comes from the designer list: 0 Not Set, 1 Velocity, 2
                // Acceleration. UpdateSensorConfig and the three handlers use the same indexes.
                if (cfg.Axis1.Type == AlarmType.ELSAVIA_ALARM_ACCELERATION)
                    _ctrlAlarmTypeAxis1.SelectedIndex = 2; // Acceleration
                else
                    _ctrlAlarmTypeAxis1.SelectedIndex = 1; // Velocity

                // These boxes are written here even though the combo handler may already have
                // filled them, because the handler runs only when the index actually changes. When
                // it stays the same, this is the only refresh the row gets.
                if (cfg.Axis1.High < 100000.0f && cfg.Axis1.High >= 0)
                    _ctrlHighAxis1.Text = cfg.Axis1.High.ToString("0.000");
                else
                    _ctrlHighAxis1.Text = "";

                if (cfg.Axis1.HighHigh < 100000.0f && cfg.Axis1.HighHigh >= 0)
                    _ctrlHighHighAxis1.Text = cfg.Axis1.HighHigh.ToString("0.000");
                else
                    _ctrlHighHighAxis1.Text = "";

                if (cfg.Axis1.Deadband < 100000.0f && cfg.Axis1.Deadband >= 0)
                    _ctrlDeadbandAxis1.Text = cfg.Axis1.Deadband.ToString("0.000");
                else
                    _ctrlDeadbandAxis1.Text = "";
            }

            // Same mapping and display rules as axis 1, applied to Axis2 and its controls.
            if (cfg.Axis2.Type != AlarmType.ELSAVIA_ALARM_ACCELERATION && cfg.Axis2.Type != AlarmType.ELSAVIA_ALARM_VELOCITY)
            {
                _ctrlAlarmTypeAxis2.SelectedIndex = 0;
                _ctrlHighAxis2.Text = "";
                _ctrlHighHighAxis2.Text = "";
                _ctrlDeadbandAxis2.Text = "";
            }
            else
            {
                if (cfg.Axis2.Type == AlarmType.ELSAVIA_ALARM_ACCELERATION)
                    _ctrlAlarmTypeAxis2.SelectedIndex = 2; // Acceleration
                else
                    _ctrlAlarmTypeAxis2.SelectedIndex = 1; // Velocity

                if (cfg.Axis2.High < 100000.0f && cfg.Axis2.High >= 0)
                    _ctrlHighAxis2.Text = cfg.Axis2.High.ToString("0.000");
                else
                    _ctrlHighAxis2.Text = "";

                if (cfg.Axis2.HighHigh < 100000.0f && cfg.Axis2.HighHigh >= 0)
                    _ctrlHighHighAxis2.Text = cfg.Axis2.HighHigh.ToString("0.000");
                else
                    _ctrlHighHighAxis2.Text = "";

                if (cfg.Axis2.Deadband < 100000.0f && cfg.Axis2.Deadband >= 0)
                    _ctrlDeadbandAxis2.Text = cfg.Axis2.Deadband.ToString("0.000");
                else
                    _ctrlDeadbandAxis2.Text = "";
            }

            // Same mapping and display rules as axis 1, applied to Axis3 and its controls.
            if (cfg.Axis3.Type != AlarmType.ELSAVIA_ALARM_ACCELERATION && cfg.Axis3.Type != AlarmType.ELSAVIA_ALARM_VELOCITY)
            {
                _ctrlAlarmTypeAxis3.SelectedIndex = 0;
                _ctrlHighAxis3.Text = "";
                _ctrlHighHighAxis3.Text = "";
                _ctrlDeadbandAxis3.Text = "";
            }
            else
            {
                if (cfg.Axis3.Type == AlarmType.ELSAVIA_ALARM_ACCELERATION)
                    _ctrlAlarmTypeAxis3.SelectedIndex = 2; // Acceleration
                else
                    _ctrlAlarmTypeAxis3.SelectedIndex = 1; // Velocity

                if (cfg.Axis3.High < 100000.0f && cfg.Axis3.High >= 0)
                    _ctrlHighAxis3.Text = cfg.Axis3.High.ToString("0.000");
                else
                    _ctrlHighAxis3.Text = "";

                if (cfg.Axis3.HighHigh < 100000.0f && cfg.Axis3.HighHigh >= 0)
                    _ctrlHighHighAxis3.Text = cfg.Axis3.HighHigh.ToString("0.000");
                else
                    _ctrlHighHighAxis3.Text = "";

                if (cfg.Axis3.Deadband < 100000.0f && cfg.Axis3.Deadband >= 0)
                    _ctrlDeadbandAxis3.Text = cfg.Axis3.Deadband.ToString("0.000");
                else
                    _ctrlDeadbandAxis3.Text = "";
            }
        }

        /// <summary>
        /// Writes the control values into cfg in place and reads trip delay and each row
        /// independently. An empty limit becomes the 100000.0f sentinel and an empty deadband
        /// becomes 0. float.Parse throws FormatException on text the key filters still admit, such
        /// as "." or "1.2.3". This method, and IsDataValid through it, can therefore throw on such
        /// input.
        /// </summary>
        public SensorConfig UpdateSensorConfig(SensorConfig cfg)
        {
            // Trip Delay
            if (_ctrlTripDelay.Text.Length == 0)
            {
                cfg.TripDelay = 0;
            }
            else
            {
                // The box accepts only digits and at most 8 characters, so a typed value reaches
                // at most 99,999,999 and fits in an int.
                cfg.TripDelay = int.Parse(_ctrlTripDelay.Text);
            }

            // Temperature
            if (_ctrlHighAxisT.Text.Length == 0 && _ctrlHighHighAxisT.Text.Length == 0)
            {
                // Temperature is enabled by either limit. A deadband typed while both limits are
                // empty is dropped and stored as 0.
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

                // When only one limit is given, the other gets the sentinel. For example, High
                // "80" with HighHigh empty stores 80 and 100000.
                if (_ctrlHighAxisT.Text.Length == 0)
                {
                    cfg.Temperature.High = 100000.0f;
                }
                else
                {
                    cfg.Temperature.High = float.Parse(_ctrlHighAxisT.Text);
                }

                if (_ctrlHighHighAxisT.Text.Length == 0)
                {
                    cfg.Temperature.HighHigh = 100000.0f;
                }
                else
                {
                    cfg.Temperature.HighHigh = float.Parse(_ctrlHighHighAxisT.Text);
                }

                if (_ctrlDeadbandAxisT.Text.Length == 0)
                {
                    cfg.Temperature.Deadband = 0.0f;
                }
                else
                {
                    cfg.Temperature.Deadband = float.Parse(_ctrlDeadbandAxisT.Text);
                }
            }

            // Axis 1
            if (_ctrlAlarmTypeAxis1.SelectedIndex == 0 || (_ctrlHighAxis1.Text.Length == 0 && _ctrlHighHighAxis1.Text.Length == 0))
            {
                // The axis is stored as not set either when "Not Set" is chosen or when both limit
                // boxes are empty. In the second case the selected type and any deadband are
                // discarded.
                cfg.Axis1.Type = AlarmType.ELSAVIA_ALARM_NOT_SET;
                cfg.Axis1.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
                cfg.Axis1.High = 100000.0f;
                cfg.Axis1.HighHigh = 100000.0f;
                cfg.Axis1.Deadband = 0.0f;
            }
            else
            {
                if (_ctrlAlarmTypeAxis1.SelectedIndex == 2)
                    cfg.Axis1.Type = AlarmType.ELSAVIA_ALARM_ACCELERATION;
                else
                    cfg.Axis1.Type = AlarmType.ELSAVIA_ALARM_VELOCITY;

                // Enabled rows get their own axis value (AXIS_1 here); rows stored as not set get
                // AXIS_IDLE above.
                cfg.Axis1.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_1;

                if (_ctrlHighAxis1.Text.Length == 0)
                {
                    cfg.Axis1.High = 100000.0f;
                }
                else
                {
                    cfg.Axis1.High = float.Parse(_ctrlHighAxis1.Text);
                }

                if (_ctrlHighHighAxis1.Text.Length == 0)
                {
                    cfg.Axis1.HighHigh = 100000.0f;
                }
                else
                {
                    cfg.Axis1.HighHigh = float.Parse(_ctrlHighHighAxis1.Text);
                }

                if (_ctrlDeadbandAxis1.Text.Length == 0)
                {
                    cfg.Axis1.Deadband = 0.0f;
                }
                else
                {
                    cfg.Axis1.Deadband = float.Parse(_ctrlDeadbandAxis1.Text);
                }
            }

            // Axis 2
            if (_ctrlAlarmTypeAxis2.SelectedIndex == 0 || (_ctrlHighAxis2.Text.Length == 0 && _ctrlHighHighAxis2.Text.Length == 0))
            {
                // Axis 2 follows the axis 1 rules, with AXIS_2 as its axis value.
                cfg.Axis2.Type = AlarmType.ELSAVIA_ALARM_NOT_SET;
                cfg.Axis2.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
                cfg.Axis2.High = 100000.0f;
                cfg.Axis2.HighHigh = 100000.0f;
                cfg.Axis2.Deadband = 0.0f;
            }
            else
            {
                if (_ctrlAlarmTypeAxis2.SelectedIndex == 2)
                    cfg.Axis2.Type = AlarmType.ELSAVIA_ALARM_ACCELERATION;
                else
                    cfg.Axis2.Type = AlarmType.ELSAVIA_ALARM_VELOCITY;

                cfg.Axis2.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_2;

                if (_ctrlHighAxis2.Text.Length == 0)
                {
                    cfg.Axis2.High = 100000.0f;
                }
                else
                {
                    cfg.Axis2.High = float.Parse(_ctrlHighAxis2.Text);
                }

                if (_ctrlHighHighAxis2.Text.Length == 0)
                {
                    cfg.Axis2.HighHigh = 100000.0f;
                }
                else
                {
                    cfg.Axis2.HighHigh = float.Parse(_ctrlHighHighAxis2.Text);
                }

                if (_ctrlDeadbandAxis2.Text.Length == 0)
                {
                    cfg.Axis2.Deadband = 0.0f;
                }
                else
                {
                    cfg.Axis2.Deadband = float.Parse(_ctrlDeadbandAxis2.Text);
                }
            }

            // Axis 3
            if (_ctrlAlarmTypeAxis3.SelectedIndex == 0 || (_ctrlHighAxis3.Text.Length == 0 && _ctrlHighHighAxis3.Text.Length == 0))
            {
                // Axis 3 follows the axis 1 rules, with AXIS_3 as its axis value.
                cfg.Axis3.Type = AlarmType.ELSAVIA_ALARM_NOT_SET;
                cfg.Axis3.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
                cfg.Axis3.High = 100000.0f;
                cfg.Axis3.HighHigh = 100000.0f;
                cfg.Axis3.Deadband = 0.0f;
            }
            else
            {
                if (_ctrlAlarmTypeAxis3.SelectedIndex == 2)
                    cfg.Axis3.Type = AlarmType.ELSAVIA_ALARM_ACCELERATION;
                else
                    cfg.Axis3.Type = AlarmType.ELSAVIA_ALARM_VELOCITY;

                cfg.Axis3.Axis = AlarmAxis.ELSAVIA_ALARM_AXIS_3;

                if (_ctrlHighAxis3.Text.Length == 0)
                {
                    cfg.Axis3.High = 100000.0f;
                }
                else
                {
                    cfg.Axis3.High = float.Parse(_ctrlHighAxis3.Text);
                }

                if (_ctrlHighHighAxis3.Text.Length == 0)
                {
                    cfg.Axis3.HighHigh = 100000.0f;
                }
                else
                {
                    cfg.Axis3.HighHigh = float.Parse(_ctrlHighHighAxis3.Text);
                }

                if (_ctrlDeadbandAxis3.Text.Length == 0)
                {
                    cfg.Axis3.Deadband = 0.0f;
                }
                else
                {
                    cfg.Axis3.Deadband = float.Parse(_ctrlDeadbandAxis3.Text);
                }
            }

            // Returns the same object it was given, so callers may ignore the result or assign it
            // back, as IsDataValid does.
            return cfg;
        }

        /// <summary>
        /// Validates the form without touching any caller's config: the controls are read into a
        /// fresh SensorConfig. Each row must satisfy HighHigh &gt; High + Deadband whenever both of
        /// its limits are set. Every failing row adds a message, so the list holds up to four, and
        /// valid is false exactly when the list is non-empty.
        /// </summary>
        public (bool, List<string>) IsDataValid()
        {
            bool valid = true;
            List<string> errors = new List<string>();

            SensorConfig tmp = new SensorConfig();
            tmp = UpdateSensorConfig(tmp);

            // Skipped when either limit equals the sentinel, which also covers a typed value of
            // exactly 100000. Example: High 10, Deadband 2, HighHigh 12 gives 12 >= 12 and fails;
            // HighHigh 13 passes.
            if (tmp.Temperature.High != 100000.0f && tmp.Temperature.HighHigh != 100000.0f && 
                (tmp.Temperature.High + tmp.Temperature.Deadband >= tmp.Temperature.HighHigh))
            {
                valid = false;
                errors.Add("Temperature [High High] must be larger then [High + Deadband].");
            }

            // Axis rows are also checked only when a type is selected. Temperature has no such
            // switch and is judged on its limits alone.
            if (_ctrlAlarmTypeAxis1.SelectedIndex > 0 && tmp.Axis1.High != 100000.0f && tmp.Axis1.HighHigh != 100000.0f &&
                 (tmp.Axis1.High + tmp.Axis1.Deadband >= tmp.Axis1.HighHigh))
            {
                valid = false;
                errors.Add("Axis #1 [High High] must be larger then [High + Deadband].");
            }

            if (_ctrlAlarmTypeAxis2.SelectedIndex > 0 && tmp.Axis2.High != 100000.0f && tmp.Axis2.HighHigh != 100000.0f &&
                 (tmp.Axis2.High + tmp.Axis2.Deadband >= tmp.Axis2.HighHigh))
            {
                valid = false;
                errors.Add("Axis #2 [High High] must be larger then [High + Deadband].");
            }

            if (_ctrlAlarmTypeAxis3.SelectedIndex > 0 && tmp.Axis3.High != 100000.0f && tmp.Axis3.HighHigh != 100000.0f &&
                 (tmp.Axis3.High + tmp.Axis3.Deadband >= tmp.Axis3.HighHigh))
            {
                valid = false;
                errors.Add("Axis #3 [High High] must be larger then [High + Deadband].");
            }

            return (valid, errors);
        }

        /// <summary>
        /// Rejects every key that is neither a digit nor a control character such as Backspace.
        /// Setting Handled stops the character from reaching the box.
        /// </summary>
        private void EditInt_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter as for integers, but it also admits '.', and any number of them. '.' is the
        /// only separator it lets through.
        /// </summary>
        private void EditFloat_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps axis 1's row in step with its combo. Units follow the type: ips for velocity, g
        /// for acceleration, blank otherwise. A selected type enables the boxes, and "Not Set"
        /// clears and disables them. Runs both on a user choice and when UpdateControls changes the
        /// index.
        /// </summary>
        private void AlarmTypeA1_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _lbUnitsHi1.Text = "";
            _lbUnitsHiHi1.Text = "";
            _lbUnitsD1.Text = "";

            // Index -1 (no selection) matches no case and leaves all three unit labels blank.
            switch (_ctrlAlarmTypeAxis1.SelectedIndex)
            {
                case 1: // Velocity
                    _lbUnitsHi1.Text = "ips";
                    _lbUnitsHiHi1.Text = "ips";
                    _lbUnitsD1.Text = "ips";
                    break;

                case 2: // Acceleration
                    _lbUnitsHi1.Text = "g";
                    _lbUnitsHiHi1.Text = "g";
                    _lbUnitsD1.Text = "g";
                    break;
            }

            // Selecting either type refills the boxes from _Cfg whatever type that config stored.
            // Any text typed since the last UpdateControls is replaced, and the same numbers are
            // shown whether the units read ips or g.
            if (_ctrlAlarmTypeAxis1.SelectedIndex > 0)
            {
                _ctrlHighAxis1.Enabled = true;
                _ctrlHighHighAxis1.Enabled = true;
                _ctrlDeadbandAxis1.Enabled = true;

                // Load the previous saved settings if exist, this is for
                // when the user wants to switch between units.

                if (_Cfg != null)
                {
                    if (_Cfg.Axis1.High < 100000.0f && _Cfg.Axis1.High >= 0)
                        _ctrlHighAxis1.Text = _Cfg.Axis1.High.ToString("0.000");
                    else
                        _ctrlHighAxis1.Text = "";

                    if (_Cfg.Axis1.HighHigh < 100000.0f && _Cfg.Axis1.HighHigh >= 0)
                        _ctrlHighHighAxis1.Text = _Cfg.Axis1.HighHigh.ToString("0.000");
                    else
                        _ctrlHighHighAxis1.Text = "";

                    if (_Cfg.Axis1.Deadband < 100000.0f && _Cfg.Axis1.Deadband >= 0)
                        _ctrlDeadbandAxis1.Text = _Cfg.Axis1.Deadband.ToString("0.000");
                    else
                        _ctrlDeadbandAxis1.Text = "";
                }
            }
            else
            {
                // Clearing the texts also makes UpdateSensorConfig store the axis as not set,
                // since both limits are then empty.
                _ctrlHighAxis1.Text = "";
                _ctrlHighHighAxis1.Text = "";
                _ctrlDeadbandAxis1.Text = "";

                _ctrlHighAxis1.Enabled = false;
                _ctrlHighHighAxis1.Enabled = false;
                _ctrlDeadbandAxis1.Enabled = false;
            }
        }

        /// <summary>
        /// Same behaviour as the axis 1 handler, driven by _ctrlAlarmTypeAxis2 and _Cfg.Axis2.
        /// </summary>
        private void AlarmTypeA2_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _lbUnitsHi2.Text = "";
            _lbUnitsHiHi2.Text = "";
            _lbUnitsD2.Text = "";

            switch (_ctrlAlarmTypeAxis2.SelectedIndex)
            {
                case 1: // Velocity
                    _lbUnitsHi2.Text = "ips";
                    _lbUnitsHiHi2.Text = "ips";
                    _lbUnitsD2.Text = "ips";
                    break;

                case 2: // Acceleration
                    _lbUnitsHi2.Text = "g";
                    _lbUnitsHiHi2.Text = "g";
                    _lbUnitsD2.Text = "g";
                    break;
            }

            if (_ctrlAlarmTypeAxis2.SelectedIndex > 0)
            {
                _ctrlHighAxis2.Enabled = true;
                _ctrlHighHighAxis2.Enabled = true;
                _ctrlDeadbandAxis2.Enabled = true;

                // Load the previous saved settings if exist, this is for
                // when the user wants to switch between units.

                if (_Cfg != null)
                {
                    if (_Cfg.Axis2.High < 100000.0f && _Cfg.Axis2.High >= 0)
                        _ctrlHighAxis2.Text = _Cfg.Axis2.High.ToString("0.000");
                    else
                        _ctrlHighAxis2.Text = "";

                    if (_Cfg.Axis2.HighHigh < 100000.0f && _Cfg.Axis2.HighHigh >= 0)
                        _ctrlHighHighAxis2.Text = _Cfg.Axis2.HighHigh.ToString("0.000");
                    else
                        _ctrlHighHighAxis2.Text = "";

                    if (_Cfg.Axis2.Deadband < 100000.0f && _Cfg.Axis2.Deadband >= 0)
                        _ctrlDeadbandAxis2.Text = _Cfg.Axis2.Deadband.ToString("0.000");
                    else
                        _ctrlDeadbandAxis2.Text = "";
                }

            }
            else
            {
                _ctrlHighAxis2.Text = "";
                _ctrlHighHighAxis2.Text = "";
                _ctrlDeadbandAxis2.Text = "";

                _ctrlHighAxis2.Enabled = false;
                _ctrlHighHighAxis2.Enabled = false;
                _ctrlDeadbandAxis2.Enabled = false;
            }
        }

        /// <summary>
        /// Same behaviour as the axis 1 handler, driven by _ctrlAlarmTypeAxis3 and _Cfg.Axis3.
        /// </summary>
        private void AlarmTypeA3_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _lbUnitsHi3.Text = "";
            _lbUnitsHiHi3.Text = "";
            _lbUnitsD3.Text = "";

            switch (_ctrlAlarmTypeAxis3.SelectedIndex)
            {
                case 1: // Velocity
                    _lbUnitsHi3.Text = "ips";
                    _lbUnitsHiHi3.Text = "ips";
                    _lbUnitsD3.Text = "ips";
                    break;

                case 2: // Acceleration
                    _lbUnitsHi3.Text = "g";
                    _lbUnitsHiHi3.Text = "g";
                    _lbUnitsD3.Text = "g";
                    break;
            }

            if (_ctrlAlarmTypeAxis3.SelectedIndex > 0)
            {
                _ctrlHighAxis3.Enabled = true;
                _ctrlHighHighAxis3.Enabled = true;
                _ctrlDeadbandAxis3.Enabled = true;

                // Load the previous saved settings if exist, this is for
                // when the user wants to switch between units.

                if (_Cfg != null)
                {
                    if (_Cfg.Axis3.High < 100000.0f && _Cfg.Axis3.High >= 0)
                        _ctrlHighAxis3.Text = _Cfg.Axis3.High.ToString("0.000");
                    else
                        _ctrlHighAxis3.Text = "";

                    if (_Cfg.Axis3.HighHigh < 100000.0f && _Cfg.Axis3.HighHigh >= 0)
                        _ctrlHighHighAxis3.Text = _Cfg.Axis3.HighHigh.ToString("0.000");
                    else
                        _ctrlHighHighAxis3.Text = "";

                    if (_Cfg.Axis3.Deadband < 100000.0f && _Cfg.Axis3.Deadband >= 0)
                        _ctrlDeadbandAxis3.Text = _Cfg.Axis3.Deadband.ToString("0.000");
                    else
                        _ctrlDeadbandAxis3.Text = "";
                }

            }
            else
            {
                _ctrlHighAxis3.Text = "";
                _ctrlHighHighAxis3.Text = "";
                _ctrlDeadbandAxis3.Text = "";

                _ctrlHighAxis3.Enabled = false;
                _ctrlHighHighAxis3.Enabled = false;
                _ctrlDeadbandAxis3.Enabled = false;
            }
        }
    }
}
