/*
 * Keeps the main form's per-sensor chart data and its handlers in step with the device and with
 * the user's settings. Chart series are held in two dictionaries keyed by ChartDataKey (an RTU
 * number plus a chart id): AddChartsData builds them for one RTU, GetChartKey maps an axis and a
 * signal characteristic to a key, and the units-change helpers convert the stored values and
 * relabel the form. The Options and axis handlers change _Cfg, then copy filter and decimation
 * settings from _Cfg onto a clone of _CurrentSensor and pass it to
 * ChangeElsaviaComDeviceSensorToPoll, which reprocesses data when the polled sensor's hash code
 * changes. Typed filter frequencies are parsed with en-US rules, clamped, confirmed and saved
 * before data is reprocessed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using Axis = GalroRa.ElsaviaComDevice.Constants.Axis;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain
    {
        #region Additional Functions

        /// <summary>
        /// Calculates the Key index which provides the chart data
        /// </summary>
        private ChartDataKey GetChartKey(int Rtu,
            Axis axis,
            SignalCharacteristic SignalCharacteristic)
        {
            // Placeholder only: every path that does not throw overwrites it below.
            var id = ChartInfo.ChartId.XAcceleration;

            // A1 maps to the Axis1Raw and X charts, A2 to Axis2Raw and Y, and A3 to Axis3Raw and
            // Z; any other axis or characteristic throws ArgumentException. For example, (A2,
            // Velocity) gives YVelocity.
            switch (axis)
            {
                case Axis.A1:

                    switch (SignalCharacteristic)
                    {
                        case SignalCharacteristic.RawData:
                            id = ChartInfo.ChartId.Axis1Raw;
                            break;
                        case SignalCharacteristic.Accelaration:
                            id = ChartInfo.ChartId.XAcceleration;
                            break;
                        case SignalCharacteristic.Velocity:
                            id = ChartInfo.ChartId.XVelocity;
                            break;
                        case SignalCharacteristic.Displacement:
                            id = ChartInfo.ChartId.XDisplacement;
                            break;
                        default:
                            throw new ArgumentException("Cannot build ChartDataKey from provided parameters");
                    }
                    break;
                case Axis.A2:
                    switch (SignalCharacteristic)
                    {
                        case SignalCharacteristic.RawData:
                            id = ChartInfo.ChartId.Axis2Raw;
                            break;
                        case SignalCharacteristic.Accelaration:
                            id = ChartInfo.ChartId.YAcceleration;
                            break;
                        case SignalCharacteristic.Velocity:
                            id = ChartInfo.ChartId.YVelocity;
                            break;
                        case SignalCharacteristic.Displacement:
                            id = ChartInfo.ChartId.YDisplacement;
                            break;
                        default:
                            throw new ArgumentException("Cannot build ChartDataKey from provided parameters");
                    }
                    break;
                case Axis.A3:
                    switch (SignalCharacteristic)
                    {
                        case SignalCharacteristic.RawData:
                            id = ChartInfo.ChartId.Axis3Raw;
                            break;
                        case SignalCharacteristic.Accelaration:
                            id = ChartInfo.ChartId.ZAcceleration;
                            break;
                        case SignalCharacteristic.Velocity:
                            id = ChartInfo.ChartId.ZVelocity;
                            break;
                        case SignalCharacteristic.Displacement:
                            id = ChartInfo.ChartId.ZDisplacement;
                            break;
                        default:
                            throw new ArgumentException("Cannot build ChartDataKey from provided parameters");
                    }
                    break;
                default:
                    throw new ArgumentException("Cannot build ChartDataKey from provided parameters");
            }

            return new ChartDataKey(Rtu, id);
        }
        /// <summary>
        /// Creates empty containers; AddChartsData must run before any lookup by key, since no keys
        /// exist yet.
        /// </summary>
        private void InitChartsData()
        {
            _RawChartData = new Dictionary<ChartDataKey, RawChartData>();
            _ChartData = new Dictionary<ChartDataKey, List<ChartItem>>();
            _RawDataBuffer = new RawDataBuffer();
            // One FFT list per axis, at indexes 0 to 2.
            _AccelFFTData = new List<double>[3];
            for (int k = 0; k < 3; k++)
            {
                _AccelFFTData[k] = new List<double>();
            }

        }
        private void AddChartsData(int Rtu)
        {
            // Clearing first means the dictionaries hold only this RTU's entries afterwards, and
            // the Add calls below cannot hit a key left from an earlier sensor.
            _ChartData.Clear();
            _RawChartData.Clear();

            // Every chart id gets a data list, raw ones included, so later lookups for this RTU
            // find a key.
            foreach (ChartInfo.ChartId id in Enum.GetValues(typeof(ChartInfo.ChartId)))
            {
                var cid = new ChartDataKey(Rtu, id);
                _ChartData.Add(cid, new List<ChartItem>());
            }

            // Only the three raw-axis ids get RawChartData entries.
            var cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis1Raw);
            _RawChartData.Add(cid2, new RawChartData());
            cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis2Raw);
            _RawChartData.Add(cid2, new RawChartData());
            cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis3Raw);
            _RawChartData.Add(cid2, new RawChartData());
        }

        /// <summary>
        /// Dictionary.Remove returns false for an absent key, so calling this for an RTU that was
        /// never added does nothing.
        /// </summary>
        private void RemoveChartsData(int Rtu)
        {
            foreach (ChartInfo.ChartId id in Enum.GetValues(typeof(ChartInfo.ChartId)))
            {
                var cid = new ChartDataKey(Rtu, id);
                _ChartData.Remove(cid);
            }

            var cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis1Raw);
            _RawChartData.Remove(cid2);
            cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis2Raw);
            _RawChartData.Remove(cid2);
            cid2 = new ChartDataKey(Rtu, ChartInfo.ChartId.Axis3Raw);
            _RawChartData.Remove(cid2);
        }

        /// <summary>
        /// Rewrites the selected sensor's acceleration, velocity and displacement series in place
        /// through Converter, using the new _Cfg.Units. Because the stored values themselves
        /// change, each call converts them once more. Raw-data charts are not touched.
        /// </summary>
        void OnUnitsChanged_UpdateChartsData()
        {
            foreach (var axis in new Axis[] { Axis.A1, Axis.A2, Axis.A3 })
            {
                {
                    // ContainsKey skips axes whose data was never created for this RTU.
                    var key = GetChartKey(_SelectedSensorRtu, axis, SignalCharacteristic.Accelaration);
                    if (_ChartData.ContainsKey(key))
                    {
                        int c = _ChartData[key].Count;

                        for (int k = 0; k < c; k++)
                        {
                            double value = _ChartData[key][k].Value;
                            _ChartData[key][k].Value = Converter.ConvertAcceleration(value, _Cfg.Units);
                        }
                    }
                }
                {
                    var key = GetChartKey(_SelectedSensorRtu, axis, SignalCharacteristic.Velocity);
                    if (_ChartData.ContainsKey(key))
                    {
                        int c = _ChartData[key].Count;

                        for (int k = 0; k < c; k++)
                        {
                            double value = _ChartData[key][k].Value;
                            _ChartData[key][k].Value = Converter.ConvertVelocity(value, _Cfg.Units);
                        }
                    }
                }
                {
                    var key = GetChartKey(_SelectedSensorRtu, axis, SignalCharacteristic.Displacement);

                    if (_ChartData.ContainsKey(key))
                    {
                        int c = _ChartData[key].Count;

                        for (int k = 0; k < c; k++)
                        {
                            double value = _ChartData[key][k].Value;
                            _ChartData[key][k].Value = Converter.ConvertDisplacement(value, _Cfg.Units);
                        }
                    }
                }
            }

            // OnlyAddNew false redraws every point, since the stored values have all changed, not
            // just been appended.
            UpdateAVDCharts(OnlyAddNew: false);
        }

        /// <summary>
        /// Sets the menu check marks and unit captions to match _Cfg.Units; any value other than
        /// English or Metric throws InvalidOperationException.
        /// </summary>
        void OnUnitsChanged_UpdateFormLabels()
        {
            if (_Cfg.Units == Units.English)
            {
                englishUnitsToolStripMenuItem.Checked = true;
                metricUnitsToolStripMenuItem.Checked = false;

                _ctrlTemperatureLabel.Text = "°F";
                _ctrlXAccelLabel.Text = "g RMS";
                _ctrlYAccelLabel.Text = "g RMS";
                _ctrlZAccelLabel.Text = "g RMS";
                _ctrlXVelocityLabel.Text = "in/s RMS";
                _ctrlYVelocityLabel.Text = "in/s RMS";
                _ctrlZVelocityLabel.Text = "in/s RMS";
                _ctrlXDisplacementLabel.Text = "mils Pk-Pk";
                _ctrlYDisplacementLabel.Text = "mils Pk-Pk";
                _ctrlZDisplacementLabel.Text = "mils Pk-Pk";
            }
            else if (_Cfg.Units == Units.Metric)
            {
                englishUnitsToolStripMenuItem.Checked = false;
                metricUnitsToolStripMenuItem.Checked = true;

                _ctrlTemperatureLabel.Text = "°C";
                _ctrlXAccelLabel.Text = "mm/ss RMS";
                _ctrlYAccelLabel.Text = "mm/ss RMS";
                _ctrlZAccelLabel.Text = "mm/ss RMS";
                _ctrlXVelocityLabel.Text = "mm/s RMS";
                _ctrlYVelocityLabel.Text = "mm/s RMS";
                _ctrlZVelocityLabel.Text = "mm/s RMS";
                _ctrlXDisplacementLabel.Text = "µm Pk-Pk";
                _ctrlYDisplacementLabel.Text = "µm Pk-Pk";
                _ctrlZDisplacementLabel.Text = "µm Pk-Pk";
            }
            else
                throw new InvalidOperationException("Unsupported target units");
        }

        /// <summary>
        /// Redisplays the last received readings in the current units. Temperature goes through
        /// Converter only when the units are English, and acceleration, velocity and displacement
        /// only when they are Metric; otherwise the stored value is shown as is.
        /// </summary>
        void OnUnitsChanged_UpdateFormValues()
        {
            var axises = new Axis[]
            {
                Axis.A1,
                Axis.A2,
                Axis.A3
            };

            // Each group is redrawn only if the last reading marked it valid, so stale or missing
            // values are left as they are on the form.
            if (_VibrationAndTempValues.IsTemperatureValid)
            {
                double t = _VibrationAndTempValues.Temperature;

                if (_Cfg.Units == Units.English)
                {
                    t = Converter.ConverTemperature(t, _Cfg.Units);
                }

                UpdateTemperatureValueOnForm(t);
            }

            if (_VibrationAndTempValues.IsAVDValid)
            {
                foreach (var axis in axises)
                {
                    var acceleration = _VibrationAndTempValues.Acceleration[axis];
                    var velocity     = _VibrationAndTempValues.Velocity[axis];
                    var displacement = _VibrationAndTempValues.Displacement[axis];

                    if (_Cfg.Units == Units.Metric)
                    {
                        acceleration = Converter.ConvertAcceleration(acceleration, _Cfg.Units);
                        velocity = Converter.ConvertVelocity(velocity, _Cfg.Units);
                        displacement = Converter.ConvertDisplacement(displacement, _Cfg.Units);
                    }

                    UpdateSignalValuesOnForm(axis, acceleration, velocity, displacement);
                }
            }
        }

        /// <summary>
        /// Clears the raw-data tab and adds the charts in display order: Axis2Raw at the top,
        /// Axis1Raw in the middle, Axis3Raw at the bottom.
        /// </summary>
        private void SetupRawDataCharts()
        {
            this._ctrlTabRawData.Controls.Clear();

            AddRawDataChart(ChartInfo.ChartId.Axis2Raw, ChartInfo.ChartPosition.TopLeft);
            AddRawDataChart(ChartInfo.ChartId.Axis1Raw, ChartInfo.ChartPosition.MiddleLeft);
            AddRawDataChart(ChartInfo.ChartId.Axis3Raw, ChartInfo.ChartPosition.BottomLeft);
            
            // Runs after all three charts are added, so the layout sees the full set.
            UpdateRawDataChartsLayout();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Highlights the toggle in green while simulation is on.
        /// </summary>
        private void OnCheckedChanged_SimulateData(object sender, EventArgs e)
        {
            if (_btnSimulateData.Checked == true)
            {
                _btnSimulateData.BackColor = System.Drawing.Color.LightGreen;
            }
            else
            {
                _btnSimulateData.BackColor = System.Drawing.SystemColors.Control;
            }

            // Setup simulated signals
            if (_ElsaviaComDevice != null)
            {
                // One fixed sine-like signal per axis at 50 Hz. The three lists are replaced on
                // every toggle, whether simulation is being switched on or off.
                var si1 = new SignalParameters()
                {
                    Frequency = 50.0,
                    Amplitude = 15000,
                    Base = 20000,
                    Phase = 0
                };

                var si2 = new SignalParameters()
                {
                    Frequency = 50.0,
                    Amplitude = 5000,
                    Base = 22000,
                    Phase = 0.45
                };

                var si3 = new SignalParameters()
                {
                    Frequency = 50.0,
                    Amplitude = 1000,
                    Base = 15000,
                    Phase = 0
                };

                _ElsaviaComDevice.SimulatedSignalsForA1 = new System.Collections.Generic.List<SignalParameters>();
                _ElsaviaComDevice.SimulatedSignalsForA2 = new System.Collections.Generic.List<SignalParameters>();
                _ElsaviaComDevice.SimulatedSignalsForA3 = new System.Collections.Generic.List<SignalParameters>();

                _ElsaviaComDevice.SimulatedSignalsForA1.Add(si1);
                _ElsaviaComDevice.SimulatedSignalsForA2.Add(si2);
                _ElsaviaComDevice.SimulatedSignalsForA3.Add(si3);

                // The mode follows the toggle state, so unchecking returns the device to real
                // data.
                _ElsaviaComDevice.Mode = _btnSimulateData.Checked ? OperationMode.Simulator : OperationMode.Real;
            }

            // Runs even without a device, so values from the previous mode never stay on screen.
            ClearSignalValuesOnForm();
        }

        private void MainMenu_File_Exit_OnClick(object sender, EventArgs e)
        {
            Close();
        }

        private void MainMenu_Help_About_OnClick(object sender, EventArgs e)
        {
            // Shown modally; this handler waits until the About dialog closes.
            Forms.FormAbout frm = new Forms.FormAbout(_Cfg);
            frm.ShowDialog();
        }

        private void MainMenu_Tools_Options_OnClick(object sender, EventArgs e)
        {
            // Snapshot of the settings FormOptions may change in _Cfg, so only the parts that
            // actually changed are redrawn after the dialog closes.
            var oldUnits = _Cfg.Units;
            var oldHide = _Cfg.HideDisplacementViewes;
            var oldShowGValue = _Cfg.ShowGValueRawData;

            FormOptions frm = new FormOptions(_Cfg);
            // Opened from the "Filter signal" toolbar button, the dialog starts on page 1 instead
            // of the default page.
            if(sender is ToolStripButton && (sender as ToolStripButton).Text == "Filter signal")
            {
                frm.SetPageIndex(1);
            }
            
            // Show the dialog as modal
            if (frm.ShowDialog() != DialogResult.OK)
                return;

            // Nothing below runs when the dialog is cancelled.
            if (_Cfg.Units != oldUnits)
                OnUnitsChanged();

            if (_Cfg.HideDisplacementViewes != oldHide)
            {
                UpdateAVDChartsLayout();
                SetVisibleDisplacementControls();
            }

            if (_Cfg.ShowGValueRawData != oldShowGValue)
            {
                UpdateRawDataCharts();
            }

            // Only while the device is polling a sensor: a fresh clone of _CurrentSensor gets the
            // possibly new filter settings and replaces the polled sensor.
            if (_ElsaviaComDevice != null && _ElsaviaComDevice.SensorToPoll != null)
            {
                var si = (SensorPollInfo)_CurrentSensor.Clone();
                UpdatePollSensorFilterringSettings(si);
                ChangeElsaviaComDeviceSensorToPoll(si);
            }
        }

        /// <summary>
        /// Swaps the sensor the device polls and reprocesses data only if the new object's hash
        /// code differs from the old one. With no previous sensor the old hash is taken as 0.
        /// </summary>
        private void ChangeElsaviaComDeviceSensorToPoll(SensorPollInfo si)
        {
            int hash1 = 0;

            if (_ElsaviaComDevice.SensorToPoll != null)
            {
                hash1 = _ElsaviaComDevice.SensorToPoll.GetHashCode();
            }

            _ElsaviaComDevice.SensorToPoll = si;

            int hash2 = si.GetHashCode();

            if (hash1 != hash2)
            {
                ProcessAxisDataReceived(si);
            }
        }

        /// <summary>
        /// Fits the chart's X axis to the period chosen in a PeriodSelect. The sender's Tag must be
        /// the Chart and the chart's Tag its ChartInfo; the chart data for the selected RTU must
        /// exist, or the dictionary lookup throws.
        /// </summary>
        private void AVDChart_onPeriodChanged(object sender, EventArgs e)
        {
            var periodSelect = sender as PeriodSelect;
            var chart = periodSelect.Tag as Chart;
            var info = chart.Tag as ChartInfo;

            if (info == null)
                return;

            var key = new ChartDataKey(_SelectedSensorRtu, info.Id);
            var chartData = _ChartData[key];

            if (chartData.Count <= 0)
                return;

            // Points are taken to be in ascending time order: the loop keeps the first index on or
            // after MinDate and the last on or before MaxDate, and stops at the first point past
            // MaxDate. Only calendar dates are compared, not times of day.
            int count = chartData.Count;
            int minVisibleIndex = -1;
            int maxVisibleIndex = count;

            for (int i = 0; i < count; i++)
            {
                if (chartData[i].Time.Date >= info.ps.MinDate.Date && minVisibleIndex < 0)
                    minVisibleIndex = i;

                if (chartData[i].Time.Date <= info.ps.MaxDate.Date)
                    maxVisibleIndex = i;
                else
                    break;
            }

            // No point on or after MinDate: the view starts at the first point.
            if (minVisibleIndex < 0)
                minVisibleIndex = 0;

            // A period ending today rounds the maximum up past the current count to the next
            // multiple of 100, leaving room for new points; for example, 250 points give 300 and
            // 300 points give 400.
            if (info.ps.MaxDate.Date == DateTime.Now.Date)
                chart.ChartAreas[0].AxisX.Maximum = count + (100 - count % 100);
            else
                chart.ChartAreas[0].AxisX.Maximum = (double)maxVisibleIndex;

            chart.ChartAreas[0].AxisX.Minimum = minVisibleIndex;
        }

        private void OnClick_cmMessagesClear(object sender, EventArgs e)
        {
            // Both the stored message buffer and the visible list are cleared, so a later refresh
            // of the list does not bring old messages back.
            _MessageBuffer.Clear();
            _ctrlMessages.Items.Clear();
        }

        /// <summary>
        /// Only digits and control keys such as Backspace reach the box; everything else is
        /// swallowed by setting Handled.
        /// </summary>
        private void AvgNumber_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Also lets '.' through for decimals. Several dots are not blocked here; such text fails
        /// parsing in ApplyFilters_OnClick, which shows an error.
        /// </summary>
        private void CutoffFrequency_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Checks both typed frequencies, clamps low-pass to 0 to 5000 and high-pass to 0 to 100,
        /// and demands low-pass at least 1 Hz above high-pass. For example, low 8 and high 3 give a
        /// gap of 5, so the user is asked to confirm; low 2 and high 1.5 give 0.5 and are rejected.
        /// </summary>
        private void ApplyFilters_OnClick(object sender, EventArgs e)
        {
            double? lowPass = GetDoubleValueFromText(_ctrlLowPassFrequency.Text);
            if (!lowPass.HasValue)
            {
                MessageBox.Show("Invalid LowPass Frequency!", _Cfg.Title);
                _ctrlLowPassFrequency.Focus();
                return;
            }

            if (lowPass > 5000)
                lowPass = 5000;
            if (lowPass < 0)
                lowPass = 0;

            double? highPass = GetDoubleValueFromText(_ctrlHighPassFrequency.Text);
            if (!highPass.HasValue)
            {
                MessageBox.Show("Invalid HighPass Frequency!", _Cfg.Title);
                _ctrlHighPassFrequency.Focus();
                return;
            }

            if (highPass > 100)
                highPass = 100;
            if (highPass < 0)
                highPass = 0;

            if (lowPass - highPass < 1)
            {
                MessageBox.Show("HighPass must be less then LowPass at least for 1Hz!", _Cfg.Title);
                _ctrlLowPassFrequency.Focus();
                return;
            }

            // A gap under 10 Hz is allowed only after the user answers Yes.
            if (lowPass - highPass < 10 &&
                MessageBox.Show("Difference between HighPass Frequency and LowPass Frequency less then 10Hz.\nAre you sure that filters value correct?", _Cfg.Title, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                _ctrlLowPassFrequency.Focus();
                return;
            }

            // Writes the clamped values back with one decimal place, so the boxes show what is
            // actually applied.
            _ctrlLowPassFrequency.Text = string.Format("{0:0.0}", lowPass);
            _ctrlHighPassFrequency.Text = string.Format("{0:0.0}", highPass);

            // Saving and reprocessing happen only when a value differs from the stored settings.
            if (_Cfg.LowPassFrequency != lowPass.Value || _Cfg.HighPassFrequency != highPass.Value)
            {
                _Cfg.LowPassFrequency = lowPass.Value;
                _Cfg.HighPassFrequency = highPass.Value;
                _Cfg.Save();

                if (_ElsaviaComDevice != null && _ElsaviaComDevice.SensorToPoll != null)
                {
                    // Reprocesses the current sensor's data so the new cut-offs take effect
                    // straight away.
                    ProcessAxisDataReceived(_ElsaviaComDevice.SensorToPoll);
                }
            }
        }

        /// <summary>
        /// Parses text as an en-US number, so '.' is always the decimal separator whatever the
        /// system culture. When three or more characters follow the dot, only the first is kept:
        /// "12.345" becomes "12.3", while "12.34" is kept whole. Returns null if the text is not a
        /// number.
        /// </summary>
        private double? GetDoubleValueFromText(string text)
        {
            int dotIndex = text.IndexOf('.');
            if (dotIndex >= 0 && text.Length - dotIndex - 2 >= 2)
            {
                text = text.Substring(0, dotIndex + 2);
            }

            var culture = new CultureInfo("en-us");
            double value;
            // NumberStyles.Float accepts a sign, surrounding whitespace and an exponent, but no
            // thousands separators.
            if (!double.TryParse(text, NumberStyles.Float, culture, out value))
                return null;

            return value;
        }

        #endregion

        #region ToolStrip Event Handlers

        /// <summary>
        /// Toggles polling. While polling is paused the button shows the play image and "Start";
        /// while it runs it shows pause and "Pause". Without a device the click does nothing.
        /// </summary>
        private void Pause_OnClick(object sender, EventArgs e)
        {
            if (_ElsaviaComDevice == null) return;

            if (_ElsaviaComDevice.IsPollingPaused == false)
            {
                _ElsaviaComDevice.PausePolling();
                toolStripPause.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.play;
                toolStripPause.Text = "Start";
            }
            else
            {
                _ElsaviaComDevice.ResumePolling();
                toolStripPause.Image = global::GalroRa.ElsaviaComClient.Properties.Resources.pause;
                toolStripPause.Text = "Pause";
            }
        }

        #endregion



        #region Tab "Harmonics" members

        /// <summary>
        /// Detaching all three pages first means the ones reattached below are added in 1, 2, 3
        /// order. Axis index 3 shows all three analyzer tabs; indexes 0, 1 and 2 show only the
        /// matching one.
        /// </summary>
        private void ResetAnalyzerTabs()
        {
            this._ctrlTabSignalAnalyzer1.Parent = null;
            this._ctrlTabSignalAnalyzer2.Parent = null;
            this._ctrlTabSignalAnalyzer3.Parent = null;

            this._ctrlTabSignalAnalyzer1.Parent = (this._ctrlAxis.SelectedIndex == 0) || (this._ctrlAxis.SelectedIndex == 3) ? this._ctrlTabs : null;
            this._ctrlTabSignalAnalyzer2.Parent = (this._ctrlAxis.SelectedIndex == 1) || (this._ctrlAxis.SelectedIndex == 3) ? this._ctrlTabs : null;
            this._ctrlTabSignalAnalyzer3.Parent = (this._ctrlAxis.SelectedIndex == 2) || (this._ctrlAxis.SelectedIndex == 3) ? this._ctrlTabs : null;
        }

        /// <summary>
        /// Records the axis choice in _Cfg.ShowAxises: index 0 gives 4, index 1 gives 2, index 2
        /// gives 1, and any other index keeps 7.
        /// </summary>
        private void Axis_OnSelectedValueChanged(object sender, EventArgs e)
        {
            _Cfg.ShowAxises = 7;
            
            if (_ctrlAxis.SelectedIndex == 0)
            {
                _Cfg.ShowAxises = 4;
            }
            else if (_ctrlAxis.SelectedIndex == 1)
            {
                _Cfg.ShowAxises = 2;
            }
            else if (_ctrlAxis.SelectedIndex == 2)
            {
                _Cfg.ShowAxises = 1;
            }

            // Sample options and tabs are refreshed before the sensor check, so they follow the
            // selection even with no current sensor.
            FillSamplesOption();

            ResetAnalyzerTabs();

            var axis = GetAxisFromText();

            if (_CurrentSensor == null)
            {
                _ctrlCurrentSensor.Text = "";
                return;
            }

            // _CurrentSensor keeps the new axis; the device gets a clone carrying the current
            // filter settings.
            _CurrentSensor.Axis = axis;
            var si = (SensorPollInfo)_CurrentSensor.Clone();
            UpdatePollSensorFilterringSettings(si);

            if (_ElsaviaComDevice != null)
            {
                ChangeElsaviaComDeviceSensorToPoll(si);
            }

            // The label shows the range name for the sensor type and the chosen axis.
            _ctrlCurrentSensor.Text = GetSubSensorName(_CurrentSensor.SensorType, _CurrentSensor.Axis);
        }

        /// <summary>
        /// Copies decimation, windowing and filter settings from _Cfg onto si. Decimation is turned
        /// off when si.Samples is not above DecimationSamples; for example, 1024 samples with
        /// DecimationSamples 1024 gives no decimation.
        /// </summary>
        private void UpdatePollSensorFilterringSettings(SensorPollInfo si)
        {
            si.DoDecimation = _Cfg.EnableDecimation;
            si.DecimationSamples = _Cfg.DecimationSamples;
            si.DoWindowing = _Cfg.EnableWindowFunction;
            si.WindowFunction = _Cfg.WindowFunction;

            if (si.Samples <= _Cfg.DecimationSamples)
            {
                si.DoDecimation = false;
            }

            // A filter is used only when it is enabled and has a name. When both are used,
            // FilterSamples is the sum of the two filters' sample counts.
            si.DoLowPassFiltering = false;
            if (_Cfg.EnableLowPassFilter && _Cfg.LowPassFilterName != null)
            {
                si.DoLowPassFiltering = true;
                si.FilterSamples = _Cfg.GetFilterSamplesByName(_Cfg.LowPassFilterName);
            }
            si.DoHighPassFiltering = false;
            if (_Cfg.EnableHighPassFilter && _Cfg.HighPassFilterName != null)
            {
                si.DoHighPassFiltering = true;
                si.FilterSamples += _Cfg.GetFilterSamplesByName(_Cfg.HighPassFilterName);
            }
        }

        /// <summary>
        /// Returns the first name when axis is A123_S1 and the second for any other axis; ST_2G2G
        /// gives "2G" for every axis, and a sensor type not listed gives an empty string.
        /// </summary>
        private string GetSubSensorName(SensorTypes sensorType, Axis axis)
        {
            string name = "";

            switch (sensorType)
            {
                case SensorTypes.ST_2G2G:
                    name = "2G";
                    break;
                case SensorTypes.ST_2G4G:
                    name = (axis == Axis.A123_S1) ? "2G" : "4G";
                    break;
                case SensorTypes.ST_2G832M:
                    name = (axis == Axis.A123_S1) ? "2G" : "25G";
                    break;
                case SensorTypes.ST_4G2G:
                    name = (axis == Axis.A123_S1) ? "$G" : "sG";
                    break;
                case SensorTypes.ST_4G832M:
                    name = (axis == Axis.A123_S1) ? "4G" : "25G";
                    break;
                case SensorTypes.ST_832M2G:
                    name = (axis == Axis.A123_S1) ? "25G" : "2G";
                    break;
                case SensorTypes.ST_832M4G:
                    name = (axis == Axis.A123_S1) ? "25G" : "4G";
                    break;
                case SensorTypes.ST_4G10G:
                    name = (axis == Axis.A123_S1) ? "4G" : "10G";
                    break;
                case SensorTypes.ST_100G10G:
                    name = (axis == Axis.A123_S1) ? "100G" : "10G";
                    break;
            }

            return name;
        }

        /// <summary>
        /// Opens the application's folder under the user's roaming ApplicationData in the shell.
        /// Any exception from Process.Start, such as a missing folder, becomes a warning box.
        /// </summary>
        private void OnClick_OpenDataFolder(object sender, EventArgs e)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            folder += "\\ElsaviaComClient";

            try
            {
                Process.Start(folder);
            }
            catch
            {
                MessageBox.Show("data folder is missing or cannot be opened.", _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
