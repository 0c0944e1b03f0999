/*
 * Handles the main window's toolbar, menu, tab and sensor-setting events, and loads saved CSV
 * recordings. Toolbar and menu handlers change the shared configuration in _Cfg and then refresh
 * the affected views. A loaded recording is parsed into three value lists and written into
 * _RawDataBuffer under chart key -1. It then goes through the same filtering and axis-processing
 * path as live data. Acceleration-level and hardware-filter choices are copied to _CurrentSensor
 * and, when a device is polling, flagged on SensorToPoll with the control disabled until the
 * matching completion handler re-enables it.
 */
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using GalroRa.Modbus;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static GalroRa.ElsaviaComClient.Helpers.ChartInfo;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Opens the same options dialog as the Tools &gt; Options menu entry by calling its
        /// handler with the same arguments.
        /// </summary>
        private void toolStripFilterSignal_Click(object sender, System.EventArgs e)
        {
            MainMenu_Tools_Options_OnClick(sender, e);
        }

        private void toolStripDisplacement_Click(object sender, System.EventArgs e)
        {
            // The flag is flipped first because SetVisibleDisplacementControls reads it, and the
            // layout update comes last so it sizes charts for the new visibility.
            _Cfg.HideDisplacementViewes = !_Cfg.HideDisplacementViewes;
            SetVisibleDisplacementControls();
            UpdateAVDChartsLayout();
        }

        private void toolStripUnits_Changed(object sender, System.EventArgs e)
        {
            // Only a sender whose text is exactly "English" selects English units; any other
            // sender, including the metric item, falls through to metric. Both check marks are set
            // explicitly so exactly one stays checked.
            if ((sender as ToolStripMenuItem).Text.Equals("English"))
            {
                metricUnitsToolStripMenuItem.Checked = false;
                englishUnitsToolStripMenuItem.Checked = true;
                _Cfg.Units = Units.English;
            }
            else
            {
                metricUnitsToolStripMenuItem.Checked = true;
                englishUnitsToolStripMenuItem.Checked = false;
                _Cfg.Units = Units.Metric;
            }
            OnUnitsChanged();
        }

        private void FormMain_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Persists the configuration, including unit and view toggles changed here, when the
            // window closes.
            _Cfg.Save();
        }

        private void toolStripDisplacement_MouseEnter(object sender, System.EventArgs e)
        {
            // The label is refreshed on hover so it names the action a click would perform, based
            // on the current flag.
            toolStripDisplacement.Text = _Cfg.HideDisplacementViewes ? "Show displacement view" : "Hide displacement view";
        }

        private void toolStripEnableRaw_MouseEnter(object sender, System.EventArgs e)
        {
            toolStripEnableRaw.Text = _Cfg.ShowGValueRawData ? "Disable raw chart mode" : "Enable raw chart mode";
        }

        private void _ctrlTabs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Refreshes only the tab that just became visible, so hidden tabs are not redrawn on
            // each change. The overalls tab recomputes its periods before drawing, and each
            // signal-analyzer tab passes its own identifier string.
            if (_ctrlTabs.SelectedTab == _ctrlTabRawData)
                UpdateRawDataCharts();
            else if (_ctrlTabs.SelectedTab == _ctrlTabOveralls)
            {
                UpdateAVDPeriods();
                UpdateAVDCharts(true);
            }
            else if (_ctrlTabs.SelectedTab == _ctrlTabFftData)
                UpdateFFTCharts();
            else if (_ctrlTabs.SelectedTab == _ctrlTabSignalAnalyzer1)
                UpdateAlgoAnalizeCharts("1");
            else if (_ctrlTabs.SelectedTab == _ctrlTabSignalAnalyzer2)
                UpdateAlgoAnalizeCharts("2");
            else if (_ctrlTabs.SelectedTab == _ctrlTabSignalAnalyzer3)
                UpdateAlgoAnalizeCharts("3");
            else if (_ctrlTabs.SelectedTab == _ctrlTabMessages)
                SyncMessages();
        }

        private void dumpToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Each buffered message becomes one "timestamp:text" line, joined with CRLF; an empty
            // buffer produces an empty file.
            var text = string.Join("\r\n", _MessageBuffer.Select(x => $"{x.TimeStamp.ToString("MM/dd/yyyy hh:mm:ss")}:{x.Text}"));
            var savefile = new SaveFileDialog()
            {
                FileName = "log.txt",
                AddExtension = true,
                DefaultExt = "txt",
                Filter = "Text Files (*.txt)|*.txt"
            };
            if (savefile.ShowDialog() == DialogResult.OK)
            {
                // CreateText overwrites an existing file of the same name; cancelling the dialog
                // writes nothing.
                using (var fs = File.CreateText(savefile.FileName))
                {
                    fs.Write(text);
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Parses a saved recording where fields are split on tabs or commas. Row index 1 holds the
        /// header values: max frequency in field 4, resolution in field 7 and sensor name in field
        /// 10. Rows 0 and 2 are skipped, and rows from index 3 on hold samples in fields 0, 5 and
        /// 10 for the X, Y and Z lists. Example: the data row "1.2,,,,,0.5,,,,,-0.3" adds 1.2 to X,
        /// 0.5 to Y and -0.3 to Z.
        /// </summary>
        private bool LoadFromLogfile(string logfile, List<double> dataXs, List<double> dataYs, List<double> dataZs, out int fMax, out float fRes, out string sensorName)
        {
            dataXs.Clear();
            dataYs.Clear();
            dataZs.Clear();
            // Out values are set before the try so they hold defaults when parsing fails and false
            // is returned.
            fMax = 0;
            fRes = 0;
            sensorName = "";
            try
            {
                using (TextReader tr = File.OpenText(logfile))
                {
                    string line;
                    int cnt = 0;
                    while ((line = tr.ReadLine()) != null)
                    {
                        // Because commas and tabs both separate fields, a row with fewer than 11
                        // fields throws on indexing, and the catch reports it as a format error.
                        var vals = line.Split(new char[] { '\t', ',' });
                        if (cnt == 1)
                        {
                            fMax = int.Parse(vals[4].Trim());
                            fRes = float.Parse(vals[7].Trim());
                            sensorName = vals[10].Trim();
                        }
                        if (cnt > 2)
                        {
                            // Blank fields are skipped, so the three lists can end up with
                            // different lengths; numbers are parsed with the current culture's
                            // format.
                            if (vals[0].Trim().Length > 0)
                                dataXs.Add(double.Parse(vals[0]));
                            if (vals[5].Trim().Length > 0)
                                dataYs.Add(double.Parse(vals[5]));
                            if (vals[10].Trim().Length > 0)
                                dataZs.Add(double.Parse(vals[10]));
                        }
                        cnt++;
                    }
                    tr.Close();
                }
                return true;
            }
            catch (Exception exc)
            {
                // On failure, the lists may still hold the rows read before the error, but the
                // caller ignores them because false is returned.
                MessageBox.Show("Invalid CVS file format.\n" + exc.Message, _Cfg.Title);
            }
            return false;
        }

        private void LoadSaved_Click(object sender, System.EventArgs e)
        {
            string pathString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            pathString += "\\ElsaviaComClient";
            OpenFileDialog openfile = new OpenFileDialog()
            {
                InitialDirectory = pathString,
                DefaultExt = "csv",
                Filter = "CSV Files (*.csv)|*.csv" // Filter files by extension
            };
            if (openfile.ShowDialog() == DialogResult.OK)
            {
                List<double> dataXs = new List<double>();
                List<double> dataYs = new List<double>();
                List<double> dataZs = new List<double>();
                // Header values are checked before any state changes: fMax must be a known FFT
                // maximum, and fRes must match a resolution item by its string form. For example,
                // 0.5 must appear as the text "0.5".
                if (LoadFromLogfile(openfile.FileName, dataXs, dataYs, dataZs, out int fMax, out float fRes, out string sName))
                {
                    try
                    {
                        if (!ElsaviaComDevice.Constants.FftParameters.fmax_arr.Contains(fMax))
                            throw new Exception("Invalid Freq Max value!");
                        _ctrlFmax.SelectedItem = fMax.ToString();
                        if (!_ctrlFres.Items.Contains(fRes.ToString()))
                            throw new Exception("Invalid Freq Res value!");
                        _ctrlFres.SelectedItem = fRes.ToString();

                        // Any sensor name containing "2" selects the second sensor entry; all
                        // other names select the first.
                        _ctrlSensor.SelectedIndex = (sName.Contains("2")) ? 1 : 0;
                        _RawDataBuffer.time = DateTime.Now;
                        // The axis selector follows which lists have data: all three selects 3,
                        // otherwise Z selects 2, then X selects 1, else 0. For example, X and Z
                        // without Y gives 2.
                        if (dataXs.Count > 0 && dataYs.Count > 0 && dataZs.Count > 0)
                            _ctrlAxis.SelectedIndex = 3;
                        else if (dataZs.Count > 0)
                            _ctrlAxis.SelectedIndex = 2;
                        else if (dataXs.Count > 0)
                            _ctrlAxis.SelectedIndex = 1;
                        else
                            _ctrlAxis.SelectedIndex = 0;

                        if (dataXs.Count > 0)
                        {
                            // The sensor text read here already reflects the index set above. The
                            // file's first column is stored under axis A2, the second under A1 and
                            // the third under A3.
                            var axis = _ctrlSensor.Text == "Sen. #1" ? Axis.A2S1 : Axis.A2S2;
                            _RawDataBuffer.data[axis] = dataXs;
                        }
                        if (dataYs.Count > 0)
                        {
                            var axis = _ctrlSensor.Text == "Sen. #1" ? Axis.A1S1 : Axis.A1S2;
                            _RawDataBuffer.data[axis] = dataYs;
                        }
                        if (dataZs.Count > 0)
                        {
                            var axis = _ctrlSensor.Text == "Sen. #1" ? Axis.A3S1 : Axis.A3S2;
                            _RawDataBuffer.data[axis] = dataZs;
                        }
                        // Filtering settings are applied to the object returned by Clone, not to
                        // _CurrentSensor itself.
                        SensorPollInfo spi = (SensorPollInfo)_CurrentSensor.Clone();
                        UpdatePollSensorFilterringSettings(spi);
                        // Chart entries for key -1 are created only on the first load; later loads
                        // reuse them.
                        if (!IsLogDataLoading())
                            AddChartsData(-1);
                        ProcessAxisDataReceived(spi);
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message);
                    }
                }
            }
        }

        private bool IsLogDataLoading()
        {
            // Chart key -1 is the one used for loaded recordings, so an existing Axis1Raw entry
            // under it means a log was loaded earlier.
            if (_ChartData.ContainsKey(new ChartDataKey(-1, ChartInfo.ChartId.Axis1Raw)))
                return true;
            return false;
        }

        private void AccLevel_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            Int32 old_lev = _CurrentSensor.AirVibeAccLevel;
            int indx = _ctrlAccLevel.SelectedIndex;
            Int32 new_lev = -1;
            // Selector positions 0 to 3 map to levels 2, 4, 8 and 16; any other index, such as -1
            // with no selection, maps to -1.
            switch (indx)
            {
                case 0:
                    {
                        new_lev = (Int32)2;
                        break;
                    }
                case 1:
                    {
                        new_lev = (Int32)4;
                        break;
                    }
                case 2:
                    {
                        new_lev = (Int32)8;
                        break;
                    }
                case 3:
                    {
                        new_lev = (Int32)16;
                        break;
                    }
                default:
                    new_lev = -1;
                    break;
            }

            // Re-selecting the current level does nothing. Without a device or sensor being
            // polled, only _CurrentSensor changes and the control stays enabled.
            if (new_lev != old_lev)
            {
                _CurrentSensor.AirVibeAccLevel = new_lev;

                if (_ElsaviaComDevice != null && _ElsaviaComDevice.SensorToPoll != null)
                {
                    // The control stays disabled until OnAccLevelUpdateCompleted runs, which
                    // prevents a second change while the flagged update is pending.
                    _ctrlAccLevel.Enabled = false;
                    _ElsaviaComDevice.SensorToPoll.AirVibeAccLevel = new_lev;
                    _ElsaviaComDevice.SensorToPoll.UpdateAirVibeAccLevel = true;
                }
            }
        }

        private void OnAccLevelUpdateCompleted(object sender, System.EventArgs arg)
        {
            _ctrlAccLevel.Enabled = true;
        }

        private void HwFilter_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            Int32 old_filt = _CurrentSensor.AirVibeHardwareFilter;
            int indx = _ctrlHwFilter.SelectedIndex;
            Int32 new_filt = -1;
            // Position 0 maps to 0, positions 1 to 7 map to 23 down to 17, positions 8 to 15 map
            // to 135 down to 128, and anything else maps to -1.
            switch (indx)
            {
                case 0:
                    {
                        new_filt = (Int32)0;
                        break;
                    }
                case 1:
                    {
                        new_filt = (Int32)23;
                        break;
                    }
                case 2:
                    {
                        new_filt = (Int32)22;
                        break;
                    }
                case 3:
                    {
                        new_filt = (Int32)21;
                        break;
                    }
                case 4:
                    {
                        new_filt = (Int32)20;
                        break;
                    }
                case 5:
                    {
                        new_filt = (Int32)19;
                        break;
                    }
                case 6:
                    {
                        new_filt = (Int32)18;
                        break;
                    }
                case 7:
                    {
                        new_filt = (Int32)17;
                        break;
                    }
                case 8:
                    {
                        new_filt = (Int32)135;
                        break;
                    }
                case 9:
                    {
                        new_filt = (Int32)134;
                        break;
                    }
                case 10:
                    {
                        new_filt = (Int32)133;
                        break;
                    }
                case 11:
                    {
                        new_filt = (Int32)132;
                        break;
                    }
                case 12:
                    {
                        new_filt = (Int32)131;
                        break;
                    }
                case 13:
                    {
                        new_filt = (Int32)130;
                        break;
                    }
                case 14:
                    {
                        new_filt = (Int32)129;
                        break;
                    }
                case 15:
                    {
                        new_filt = (Int32)128;
                        break;
                    }
                default:
                    new_filt = (Int32)(-1);
                    break;
            }

            // As with the acceleration level, the value is sent only when it changes. The control
            // remains disabled until OnHwFilterUpdateCompleted re-enables it.
            if (new_filt != old_filt)
            {
                _CurrentSensor.AirVibeHardwareFilter = new_filt;

                if (_ElsaviaComDevice != null && _ElsaviaComDevice.SensorToPoll != null)
                {
                    _ctrlHwFilter.Enabled = false;
                    _ElsaviaComDevice.SensorToPoll.AirVibeHardwareFilter = new_filt;
                    _ElsaviaComDevice.SensorToPoll.UpdateAirVibeHardwareFilter = true;
                }
            }
        }

        private void OnHwFilterUpdateCompleted(object sender, System.EventArgs arg)
        {
            _ctrlHwFilter.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not during
            // finalization; the base form then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
