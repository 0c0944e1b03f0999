/*
 * Draws the raw-data and overall (AVD) chart tabs of the main form and handles connecting to and
 * disconnecting from the device. The chart methods read samples from _ChartData, keyed by the
 * selected RTU and each chart's ChartInfo tag, and they clear the charts when no sensor is
 * selected and no log is loading. Connecting runs in this order: the settings dialog, saving the
 * config, ConnectToDevice, then PrepareToPollingSensor, and only after that StartPolling.
 * Disconnecting reverses this and sets _SelectedSensorRtu to -1, which later chart updates read as
 * the signal to clear the charts.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Net;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using GalroRa.WinMLib;

using GalroRa.ElsaviaComClient.Properties;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComClient.Forms;

using GalroRa.ElsaviaComSignalProcessing;

using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;

using Axis = GalroRa.ElsaviaComDevice.Constants.Axis;

namespace GalroRa.ElsaviaComClient.Forms {
	public partial class FormMain : Form {

		private void UpdateAVDChartsLayout() {
			if (_ctrlTabOveralls.Controls.Count == 0) {
				return;
			}
			int RowCount = 3;
			int ColCount = 3;
			if (_Cfg.HideDisplacementViewes) {
				// currently we can only hide the bottom row of 3 Displacement viewes
				RowCount = 2;
			}
			// The tab is split into equal cells with a 4-pixel gap around and between them, e.g.
			// height 600 with 3 rows gives (600-16)/3 = 194, and with displacement views hidden, 2
			// rows give (600-12)/2 = 294. Hidden charts are still placed, so they keep a valid
			// position for when they are shown again.
			int ChartHeight = (_ctrlTabOveralls.Height - ((RowCount + 1) * 4)) / RowCount;
			int ChartWidth = (_ctrlTabOveralls.Width - ((ColCount + 1) * 4)) / ColCount;
			foreach (Control Ctrl in _ctrlTabOveralls.Controls) {
				Chart Chart = Ctrl as Chart;
				if (Chart != null) {
					ChartInfo Info = Chart.Tag as ChartInfo;
					// Only the three displacement charts can be hidden, which matches the bottom
					// row being the one dropped when RowCount is 2.
					if (Info.Id == ChartInfo.ChartId.XDisplacement || Info.Id == ChartInfo.ChartId.YDisplacement || Info.Id == ChartInfo.ChartId.ZDisplacement) {
						if (_Cfg.HideDisplacementViewes) {
							Chart.Visible = false;
						} else {
							Chart.Visible = true; // no harm to show a "normal" viewe that way
						}
					} else {
						Chart.Visible = true;
					}
					PlaceAVDChart(Chart, ChartHeight, ChartWidth);
				}
			}
		}

		private void PlaceAVDChart(Chart Chart, int ChartHeight, int ChartWidth) {
			if (Chart == null) {
				return;
			}
			ChartInfo Info = Chart.Tag as ChartInfo;
			if (Info == null) {
				return;
			}
			int x = 0;
			int y = 0;
			// Each column or row adds one cell size plus one more 4-pixel gap, so x and y take the
			// values 4, 8+size and 12+2*size. A position outside these nine cases leaves the chart
			// at (0,0).
			switch (Info.Position) {
				case ChartInfo.ChartPosition.TopLeft:
					x = 4;
					y = 4;
					break;
				case ChartInfo.ChartPosition.TopMiddle:
					x = 8 + ChartWidth;
					y = 4;
					break;
				case ChartInfo.ChartPosition.TopRight:
					x = 12 + (ChartWidth * 2);
					y = 4;
					break;
				case ChartInfo.ChartPosition.MiddleLeft:
					x = 4;
					y = 8 + ChartHeight;
					break;
				case ChartInfo.ChartPosition.MiddleMiddle:
					x = 8 + ChartWidth;
					y = 8 + ChartHeight;
					break;
				case ChartInfo.ChartPosition.MiddleRight:
					x = 12 + (ChartWidth * 2);
					y = 8 + ChartHeight;
					break;
				case ChartInfo.ChartPosition.BottomLeft:
					x = 4;
					y = 12 + (ChartHeight * 2);
					break;
				case ChartInfo.ChartPosition.BottomMiddle:
					x = 8 + ChartWidth;
					y = 12 + (ChartHeight * 2);
					break;
				case ChartInfo.ChartPosition.BottomRight:
					x = 12 + (ChartWidth * 2);
					y = 12 + (ChartHeight * 2);
					break;
			}
			Chart.Location = new Point(x, y);
			// The chart gets 20 pixels less than its cell so that the control in Info.ps fits
			// directly under it, at the chart's bottom edge and with the same width.
			Chart.Height = ChartHeight - 20;
			Chart.Width = ChartWidth;
			if (Info.ps != null) {
				Info.ps.Location = new Point(x, y + Chart.Height);
				Info.ps.Width = ChartWidth;
				Info.ps.Visible = true;
			}
		}

		/// <summary>
		/// Takes the fractional part of the total milliseconds and scales it to whole microseconds,
		/// truncating the result, e.g. 1.2345 ms gives 1 ms and (0.2345*1000) = 234 µs.
		/// </summary>
		private int getMicroSeconds(TimeSpan ts) {
			long milliseconds = (long)ts.TotalMilliseconds;
			return (int)((ts.TotalMilliseconds - milliseconds) * 1000);
		}

		private void UpdateRawDataCharts() {
			if (_ctrlTabs.SelectedTab != _ctrlTabRawData) {
				return;
			}
			// A value of -1 means no sensor is selected. During log loading the charts are still
			// drawn from the stored data.
			if (_SelectedSensorRtu == -1 && !IsLogDataLoading()) {
				// clear all charts
				ClearCharts(_ctrlTabRawData);
				return;
			}
			// These collect the widest g range over all charts, so that at the end every raw chart
			// can share one Y scale.
			double MinRaw = double.MaxValue;
			double MaxRaw = double.MinValue;
			// when G-value option is selected or we have an airvibe sensor (because airvibe acceleration is allways g-value !)
			bool IsGValue = _DeviceType == FirmwareId.AirVibeSensor || _Cfg.ShowGValueRawData;
			foreach (Control Ctrl in _ctrlTabRawData.Controls) {
				Chart Chart = Ctrl as Chart;
				if (Chart  != null) {
					ChartInfo Info = Chart.Tag as ChartInfo;
					if (Info != null) {
						ChartInfo.ChartId ChartId = Info.Id;
						ChartDataKey DataKey = new ChartDataKey(_SelectedSensorRtu, ChartId);
						// The indexer expects an entry for this RTU and chart id.
						// PrepareToPollingSensor creates these entries through AddChartsData
						// before it calls this method.
						List<ChartItem> ChartData = _ChartData[DataKey];

						Chart.Series[0].Points.Clear();
						// In impact mode, series 2 to 6 hold the zero line and the alert and
						// danger threshold lines, so they are refilled on each update.
						if (_CurrentSensor.SensorMode == SensorModes.IMPACT) {
							for (int i = 2; i < 7; i++) {
								Chart.Series[i].Points.Clear();
							}
						}
						if (ChartData.Count > 0) {
							Chart.ChartAreas[0].AxisX.Maximum = ChartData.Count;
							// The interval uses integer division and aims at about 20 X-axis
							// labels, e.g. 1000 samples give a label every 50 points, while fewer
							// than 20 samples give 0.
							Chart.ChartAreas[0].AxisX.Interval = (ChartData.Count / 20);
							Chart.Series[0].YValueType = IsGValue ? ChartValueType.Double : ChartValueType.Int32;
							Chart.ChartAreas[0].AxisX.Title = IsGValue ? "time" : "Sample Number";
							Chart.ChartAreas[0].AxisY.LabelStyle.Format = IsGValue ? "0.000" : "0";
							Chart.ChartAreas[0].AxisY.Title = IsGValue ? "Acc. (g)" : "Raw ADC Value";
							if (IsGValue) {
								// calculate g-axis min-max
								// set y axis "autoscale" to false -> manual scale 
								List<double> Accs = SignalProcessing.ConvertToAcceleration(ChartData.Select(o => o.Value).ToList());
								double yMin;
								double yMax;
								SignalProcessing.FindMinMax(Accs, out yMin, out yMax);
								if (_CurrentSensor.SensorMode == SensorModes.IMPACT) {
									// add alert and danger threshold to min-max calculation (for supervisory)
									yMin = (yMin < (_CurrentSensor.DangerThreshold * (-1.0))) ? yMin : (_CurrentSensor.DangerThreshold * (-1.00));
									yMax = (yMax > (_CurrentSensor.DangerThreshold * (+1.0))) ? yMax : (_CurrentSensor.DangerThreshold * (+1.00));
								}
								double yInterval = SignalProcessing.GetAxisYInterval(yMin, yMax, 10);
								Chart.ChartAreas[0].AxisY.Minimum = yMin;
								Chart.ChartAreas[0].AxisY.Maximum = yMax;
								Chart.ChartAreas[0].AxisY.Interval = yInterval;
								if (yMin<MinRaw) {
									MinRaw = yMin;
								}
								if (yMax>MaxRaw) {
									MaxRaw = yMax;
								}
								Chart.ChartAreas[0].AxisX.Title = "Time (Seconds : Milliseconds)";
								if (_DeviceType == FirmwareId.AirVibeSensor) {
									Chart.ChartAreas[0].AxisX.Title = "Time (Milliseconds : Microseconds)";
								}
								for (int i = 0; i < Accs.Count; i++) {
									// Labels show time relative to the first sample. AirVibe
									// labels use milliseconds and microseconds instead, because
									// its samples are spaced more closely.
									TimeSpan Diff = ChartData[i].Time - ChartData[0].Time;
									int idx = Chart.Series[0].Points.AddY(Accs[i]);
									Chart.Series[0].Points[idx].AxisLabel = Diff.ToString("ss\\:fff"); // seconds:milliseconds
									if (_DeviceType == FirmwareId.AirVibeSensor) {
										int MicroSeconds = getMicroSeconds(Diff);
										Chart.Series[0].Points[idx].AxisLabel = string.Format("{0}:{1}",Diff.ToString("fff"),MicroSeconds);
									}
									Chart.Series[0].Points[idx].ToolTip = String.Format("{0:0.000}", Accs[i]); // xx.yyy
									if (_CurrentSensor.SensorMode == SensorModes.IMPACT) {
										// Supervisory - add Alert/Danger Threshold
										Chart.Series[2].Points.AddY(0.00);
										Chart.Series[3].Points.AddY(_CurrentSensor.AlertThreshold);
										Chart.Series[4].Points.AddY(_CurrentSensor.AlertThreshold * (-1.0));
										Chart.Series[5].Points.AddY(_CurrentSensor.DangerThreshold);
										Chart.Series[6].Points.AddY(_CurrentSensor.DangerThreshold * (-1.0));
									}
								}
							} else {
								List<double> Raws = ChartData.Select(x => x.Value).ToList();
								double yMin;
								double yMax;
								SignalProcessing.FindMinMax(Raws, out yMin, out yMax);
								// For combined three-axis sensors each raw chart is mapped to the
								// axis whose sensitivity converts the thresholds: Axis2Raw to A1,
								// Axis1Raw to A2 and Axis3Raw to A3, with the S1 or S2 suffix
								// following the sensor's setting. Other sensors use their own axis
								// directly.
								Axis ChartAxis = Axis.A1S1;
								if (_CurrentSensor.Axis == Axis.A123_S1 || _CurrentSensor.Axis == Axis.A123_S2) {
									switch (ChartId) {
										case ChartInfo.ChartId.Axis2Raw:
											if (_CurrentSensor.Axis == Axis.A123_S1) {
												ChartAxis = Axis.A1S1;
											} else {
												ChartAxis = Axis.A1S2;
											}
											break;
										case ChartInfo.ChartId.Axis1Raw:
											if (_CurrentSensor.Axis == Axis.A123_S1) {
												ChartAxis = Axis.A2S1;
											} else {
												ChartAxis = Axis.A2S2;
											}
											break;
										case ChartInfo.ChartId.Axis3Raw:
											if (_CurrentSensor.Axis == Axis.A123_S1) {
												ChartAxis = Axis.A3S1;
											} else {
												ChartAxis = Axis.A3S2;
											}
											break;
									}
								} else {
									ChartAxis = _CurrentSensor.Axis;
								}
								int SprvDangerThr = 0;
								if (_CurrentSensor.SensorMode == SensorModes.IMPACT) {
									// Supervisory - include the Danger Threshold in the range
									int SprvAlertThr = SignalProcessing.ConvertGToRaw(_CurrentSensor.AlertThreshold, _CurrentSensor.Sensities[ChartAxis]);
									SprvDangerThr = SignalProcessing.ConvertGToRaw(_CurrentSensor.DangerThreshold, _CurrentSensor.Sensities[ChartAxis]);
									yMax = yMax < SprvDangerThr ? SprvDangerThr : yMax;
									// In raw mode with impact, the Y axis starts at 0 and reaches
									// at least the danger threshold converted to ADC counts.
									yMin = 0;
								}
								// line check max
								yMax = (yMax <= UInt16.MaxValue) ? UInt16.MaxValue : yMax; // the maximum of ADC of all sensors cannot be lower than 65535
								yMin = (yMin >= 0) ? 0 : yMin; // the minimum of ADC of all sensors cannot be higher than zero
								
								Chart.ChartAreas[0].AxisY.Maximum = yMax;
								Chart.ChartAreas[0].AxisY.Minimum = yMin;
								
								double yInterval = SignalProcessing.GetAxisYInterval(yMin, yMax, 10);
								Chart.ChartAreas[0].AxisY.Interval = yInterval;

								for (int i = 0; i < Raws.Count; i++) {
									int idx = Chart.Series[0].Points.AddY(Raws[i]);
									DataPoint P = Chart.Series[0].Points[idx];
									P.ToolTip = Raws[i].ToString();
								}
							}

							Chart.Series[1].Points.Clear(); // we have no specific trend data, it's all log-data
							// Outside impact mode the threshold series are emptied and removed
							// from the legend.
							if (_CurrentSensor.SensorMode != SensorModes.IMPACT) {
								for (int i = 2; i < 7; i++) {
									Chart.Series[i].Points.Clear();
									Chart.Series[i].IsVisibleInLegend = false;
								}
							}
						}
					}
				}
			} // controls
			// The check MinRaw <= MaxRaw holds only if at least one chart supplied a g range. It
			// then replaces the scale set per chart, so that all axes can be compared directly.
			if (IsGValue && MinRaw <= MaxRaw) {
				double yAxisInterval = SignalProcessing.GetAxisYInterval(MinRaw, MaxRaw, 10);
				foreach (Control Ctrl in _ctrlTabRawData.Controls) {
					Chart Chart = Ctrl as Chart;
					if (Chart != null) {
						Chart.ChartAreas[0].AxisY.Minimum = MinRaw;
						Chart.ChartAreas[0].AxisY.Maximum = MaxRaw;
						Chart.ChartAreas[0].AxisY.Interval = yAxisInterval;
					}
				}
			}
		}

		/// <summary>
		/// With OnlyAddNew true, only samples past the last plotted one are appended. With false,
		/// the series is rebuilt from the start of the stored data.
		/// </summary>
		private void UpdateAVDCharts(bool OnlyAddNew=true) {
			if (_ctrlTabs.SelectedTab != _ctrlTabOveralls) {
				return;
			}
			if (_SelectedSensorRtu == -1 && !IsLogDataLoading()) {
				// clear all charts
				ClearCharts(_ctrlTabOveralls);
				return;
			}

			foreach (Control Ctrl in _ctrlTabOveralls.Controls) {
				Chart Chart = Ctrl as Chart;
				if (Chart != null) {
					ChartInfo Info = Chart.Tag as ChartInfo;
					if (Info != null) {
						ChartDataKey DataKey = new ChartDataKey(_SelectedSensorRtu, Info.Id);
						List<ChartItem> ChartData = _ChartData[DataKey];
						if (ChartData.Count > 0) {
							if (!OnlyAddNew) {
								Chart.Series[0].Points.Clear();
							}

							int LastOffsetIndex = Chart.Series[0].Points.Count;
							// Each point's Tag holds its index in ChartData. Because old points
							// get trimmed, the point count no longer equals the source index, so
							// the code resumes at the last tag + 1, e.g. a last tag of 149 gives
							// 150.
							if (LastOffsetIndex > 0 && Chart.Series[0].Points[LastOffsetIndex - 1].Tag is int) {
								LastOffsetIndex = (int)Chart.Series[0].Points[LastOffsetIndex - 1].Tag + 1;
							}
							int TotalData = ChartData.Count;
							double yMin;
							double yMax;
							SignalProcessing.FindMinMax(ChartData.Select(o => o.Value).ToList(), out yMin, out yMax);
							double yAxisInterval = SignalProcessing.GetAxisYInterval(yMin, yMax, 10);
							int MaxTime = TotalData;
							int MinTime = 0;
							// MinTime becomes the first index dated on or after the range start,
							// and MaxTime the last index dated on or before the range end. The
							// loop stops at the first sample past the end.
							for (int i = 0; i < TotalData; i++) {
								if (ChartData[i].Time.Date >= Info.ps.MinDate.Date && MinTime == 0) {
									MinTime = i;
								}
								if (ChartData[i].Time.Date <= Info.ps.MaxDate.Date) {
									MaxTime = i;
								} else {
									break;
								}
							}
							// When the range ends today, the X maximum is rounded up to the next
							// multiple of 100 to leave room for new samples, e.g. 1234 gives 1300
							// and 1300 gives 1400.
							if (Info.ps.MaxDate.Date == DateTime.Now.Date) {
								// if maximum is our latest X tick, take 100 bigger than the last
								Chart.ChartAreas[0].AxisX.Maximum = TotalData + (100 - TotalData % 100);
							} else {
								Chart.ChartAreas[0].AxisX.Maximum = MaxTime;
							}
							Chart.ChartAreas[0].AxisX.Minimum = MinTime;
							// About five X-axis labels, measured from zero up to the maximum.
							Chart.ChartAreas[0].AxisX.Interval = Chart.ChartAreas[0].AxisX.Maximum / 5;
							Chart.ChartAreas[0].AxisY.Minimum = yMin;
							Chart.ChartAreas[0].AxisY.Maximum = yMax;
							Chart.ChartAreas[0].AxisY.Interval = yAxisInterval;
							for (int i = LastOffsetIndex; i < TotalData; i++) {
								int pi = Chart.Series[0].Points.AddY(ChartData[i].Value);
								Chart.Series[0].Points[pi].Tag = i;
								Chart.Series[0].Points[pi].AxisLabel = String.Format("{0:HH:mm:ss}", ChartData[i].Time); // hh:mm:ss
								Chart.Series[0].Points[pi].ToolTip = String.Format("{0:0.000}", ChartData[i].Value); // xx.yyy
							}

							// keep at most 4000 chart points
							while (Chart.Series[0].Points.Count > 4000) {
								Chart.Series[0].Points.RemoveAt(0);
							}
						}
					}
				}
			} // controls
		}

		/// <summary>
		/// With a control given, only its charts and the charts inside its panels are emptied. With
		/// null, the method calls itself for every tab page.
		/// </summary>
		private void ClearCharts(Control parentCtrl = null) {
			// empty all series (from current parent control) 
			if (parentCtrl != null) {
				foreach (Control rc in parentCtrl.Controls) {
					if (rc != null) {
						if (rc is Chart) {
							(rc as Chart).Series[0].Points.Clear();
						}
						else if (rc is System.Windows.Forms.Panel) {
							foreach (Control c in rc.Controls) {
								(c as Chart).Series[0].Points.Clear();
							}
						}
					}
				}
			} else {
				// empty all series (from all tabs)
				foreach (TabPage p in _ctrlTabs.TabPages) {
					ClearCharts(p);
				}
			}
		}

		private void OnClick_DeviceDisconnect(object sender, EventArgs e) {
			if (_ElsaviaComDevice != null) {
				// Exceptions from StopPolling are ignored, so that the port is still closed and
				// the UI is still reset.
				try {
					StopPolling(true);
				}
				catch {
				}
				if(_ElsaviaComDevice.UartPort!=null && _ElsaviaComDevice.UartPort.IsOpen) {
					_ElsaviaComDevice.UartPort.Close();
				}
				_ElsaviaComDevice = null;
			}
			ClearDeviceSerialAndType();
			_ctrlReadDataProgress.Value = 0;
			_btnSimulateData.Checked = false;

			_ctrlMainMenu_Device_Connect.Enabled = true;
			toolStripConnect.Enabled = true;
			_ctrlMainMenu_Device_Disconnect.Enabled = false;
			toolStripDisconnect.Enabled = false;
			_ctrlStatus.Text = "Disconnected";
			_ctrlStatus.BackColor = Color.Tomato;
			toolStripPause.Enabled = false;
			_ctrlMainMenu_File_LoadData.Enabled = true;
			toolStripLoadData.Enabled = true;
			_btnSimulateData.Enabled = false;

			_ctrlTemperature.Text = "";
			_ctrlSensorType.Text = "";
			_ctrlCurrentSensor.Text = "";
			_ctrlSensorMode.Text = "";
			_ctrlSensorRevision.Text = "";

			// This makes the next chart updates clear the charts instead of reading data for a
			// disconnected sensor.
			_SelectedSensorRtu = -1;
		}

		/// <summary>
		/// This is an async void event handler, so PrepareToPollingSensor is awaited on the UI
		/// thread and controls are updated only after it finishes.
		/// </summary>
		private async void OnClick_DeviceConnect(object sender, EventArgs e) {
			FormConnect FormConnect = new FormConnect();
			FormConnect.ConnSettings = _Cfg.ConnSettings;
			FormConnect.StoredDeviceAddresses = _Cfg.StoredDeviceAddresses;
			if (FormConnect.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
				return;
			}
			Cursor = Cursors.WaitCursor;
			// Lets the wait cursor appear before the connection attempt, which blocks the UI
			// thread.
			Application.DoEvents();
			// Settings are saved, with a TCP address added to the stored list, before the
			// connection attempt, so they persist even if it fails.
			_Cfg.ConnSettings = FormConnect.ConnSettings;
			if (_Cfg.ConnSettings.IsModbusTcpClient) {
				_Cfg.AddIPAddressToList(_Cfg.ConnSettings.IPAddress);
			}
			_Cfg.Save();
			ConnectToDevice();
			// ConnectToDevice reports its own errors and does not throw, so success is judged only
			// by the Connected flag.
			if (_ElsaviaComDevice == null || _ElsaviaComDevice.Connected==false) {
				_ElsaviaComDevice = null;
				Cursor = Cursors.Default;
				return;
			}
			// Device is connected. Read device's data and start polling
			if (await PrepareToPollingSensor() == false) {
				_ElsaviaComDevice.Disconnect();
				_ElsaviaComDevice = null;
				Cursor = Cursors.Default;
				return;
			}
			StartPolling();
			_ctrlStatus.Text = "Connected";
			_ctrlStatus.BackColor = Color.LightGreen;
			toolStripPause.Image = Resources.pause;
			toolStripPause.Enabled = true;
			_ctrlMainMenu_File_LoadData.Enabled = false;
			toolStripLoadData.Enabled = false;
			_btnSimulateData.Enabled = true;
						
			// Connect and disconnect buttons mirror the Connected state, so only one of each pair
			// is enabled.
			_ctrlMainMenu_Device_Connect.Enabled = !_ElsaviaComDevice.Connected;
			toolStripConnect.Enabled = !_ElsaviaComDevice.Connected;
			_ctrlMainMenu_Device_Disconnect.Enabled = _ElsaviaComDevice.Connected;
			toolStripDisconnect.Enabled = _ElsaviaComDevice.Connected;
			Cursor = Cursors.Default;
		}

		private void ConnectToDevice() {
			// An existing device object is reused; only its communication settings are replaced.
			if (_ElsaviaComDevice == null) {
				_ElsaviaComDevice = new ElsaviaComDevice.ElsaviaComDevice();
			}
			_ElsaviaComDevice.CommSettings = _Cfg.ConnSettings;
			string Msg = "";
			try {
				if (_ElsaviaComDevice.CommSettings.IsModbusTcpClient) {
					Msg = string.Format("Connecting [{0}:{1}] ...", _ElsaviaComDevice.CommSettings.IPAddress, _ElsaviaComDevice.CommSettings.TcpPort);
				} else {
					Msg = string.Format("Connecting [{0}] ...", _ElsaviaComDevice.CommSettings.SerialPortName);
				}
				AddMessage(Msg, false);
				_ElsaviaComDevice.Connect();
				// On success the form selects the RTU from the connection settings, which the
				// chart updates use as their data key.
				_SelectedSensorRtu = _ElsaviaComDevice.CommSettings.RtuNumber;
			} catch (Exception Exc) {
				if (_ElsaviaComDevice.CommSettings.IsModbusTcpClient) {
					Msg += "Couldn't connect to device [" + _ElsaviaComDevice.CommSettings.IPAddress + "].";
				} else {
					Msg += "Couldn't connect to device on " + _ElsaviaComDevice.CommSettings.SerialPortName + ".";
				}
				AddMessage(Msg, true);
				AddMessage(Exc.Message, true);
				Msg += "\nPlease check if the ethernet cable is connected and make sure that ELSAVIA-COM is powered.";
				MessageBox.Show(Msg, _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private async Task<bool> PrepareToPollingSensor() {
			AddMessage("[DBG] PrepareToPollingSensor :: Start", false);
			// Stored data and all displays are emptied first, so no values from an earlier sensor
			// or device remain.
			RemoveChartsData(-1);
			ClearCharts();
			ClearSignalValuesOnForm();
			ClearDeviceSerialAndType();

			// Creates the chart data entries for this RTU. The chart updates further down index
			// _ChartData with this key.
			AddChartsData(_ElsaviaComDevice.CommSettings.RtuNumber);
			if (await ReadDeviceTypeAndSerial() == false) {
				AddMessage("[DBG] PrepareToPollingSensor :: Exit", false);
				return false;
			}
			await UpdateSensorsInfo();

			UpdateSensorPollInfoControls();
			UpdateRawDataCharts();
			UpdateAVDCharts();
			// The selection handlers are called with null arguments to apply the current UI
			// choices to the new sensor.
			Fmax_SelectedIndexChanged(null, null);
			Axis_OnSelectedValueChanged(null, null);
			Fres_SelectedIndexChanged(null, null);
			SwitchFftSetting();
			if (_DeviceType == FirmwareId.AirVibeSensor) {
                FillSamplesOption();
				AirVibeSamples_SelectedIndexChanged(null, null);
            }


			// The device receives a cloned snapshot of the sensor settings, not _CurrentSensor
			// itself.
			SensorPollInfo spi = (SensorPollInfo)_CurrentSensor.Clone();

			if (_DeviceType != FirmwareId.Unknown &&
				_DeviceType != FirmwareId.AirVibeSensor &&	// PMC-3149 airvibe has always a valid calibration, actually.
				spi.SensitiesAreValid == false) {
				DialogResult result = MessageBox.Show(String.Format("Selected sensor is not calibrated.\n\nDo you want to continue with default calibration ?\n\nIn this case acceleration and velocity will be calculated not accurately and maybe totally wrong.\nRaw charts will show correct signal waveform."), "ELSAVIA-COM Calibrator", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
				if (result == System.Windows.Forms.DialogResult.No) {
					// Declining leaves the connection open but sets no sensor to poll. The method
					// still returns true, so the caller does not disconnect.
					_CurrentSensor.Rtu = -1;
					if (_ElsaviaComDevice != null) _ElsaviaComDevice.SensorToPoll= null;
					_ElsaviaComDevice?.ResumePolling();
					return true;
				}
			}
			
			UpdateDeviceTypeAndSerialControls();
			UpdateSensorTypeControls(spi.SensorType);
			UpdateSensorModeControls(spi.SensorMode);
			UpdateSensorRevisionControls();
			UpdatePollSensorFilterringSettings(spi);

			if (_ElsaviaComDevice != null) _ElsaviaComDevice.SensorToPoll = spi;
			_ElsaviaComDevice?.ResumePolling();
			AddMessage("[DBG] PrepareToPollingSensor :: End", false);
			return true;
		}

		private void UpdateDeviceTypeAndSerialControls() {
			this.ctrlDeviceType.Text = GetDeviceTypeName();
			// Format SerialNumber
			ctrlSerialNumber.Text = _SerialNumber.ToString("D8");
		}

		/// <summary>
		/// Any firmware id other than the two sensor types, including Unknown, is shown as
		/// "Unknown".
		/// </summary>
		private string GetDeviceTypeName() {
			if (_DeviceType == FirmwareId.AirVibeSensor) {
				return "AirVibe";
			} else if (_DeviceType == FirmwareId.TriVibeSensor) {
				return "TriVibe";
			}
			return "Unknown";
		}

	} // class
} // namespace
