/*
 * Identifies the connected sensor, reads its settings, and handles polling events that turn
 * received samples into per-axis chart data. ReadDeviceTypeAndSerial fills _DeviceType,
 * _FirmwareRevision and _SerialNumber. Those fields then decide which settings UpdateSensorsInfo
 * reads, which FFT panel SwitchFftSetting shows, and how received samples are processed.
 * StartPolling attaches the event handlers before it starts device polling, and StopPolling
 * detaches the reading handlers once polling has ended. Each handler marshals itself onto the UI
 * thread with Invoke. OnDataReceived splits each batch into _RawDataBuffer by axis, then
 * ProcessAxisDataReceived sets the SignalProcessing parameters and refreshes the charts.
 */
using GalroRa.Modbus;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Events;
using GalroRa.ElsaviaComDevice.Exceptions;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : Form
    {
        /*============ Identifiers, Serial Number, Version, AccLevel, HwFilter ============*/
        #region Identifiers

        /// <summary>
        /// Принудительное чтение DeviceType-SerialNumber
        /// </summary>
        private async Task<bool> ReadDeviceTypeAndSerial()
        {
            // Every failure in this method lands in the outer catch, including the exception
            // thrown after the tenth attempt. The error is logged and false is returned, so
            // callers only see a boolean.
            try
            {
                byte rtu = (byte)_ElsaviaComDevice.CommSettings.RtuNumber;
                // The counter is post-incremented in the loop condition, so the body runs with
                // Attempts equal to 1 through 10, at most ten times.
                int Attempts = 0;
                // Пытаемся открыть порт и считать Device Type (до 10 попыток)
                while (Attempts++ < 10)
                {
                    try
                    {
                        // The port is reopened only when a serial port object exists and is
                        // closed. When UartPort is null, the read is tried without any connect
                        // step.
                        if (_ElsaviaComDevice.UartPort != null && _ElsaviaComDevice.UartPort.IsOpen == false)
                        {
                            AddMessage("[DBG] Re-open COM port ...");
                            _ElsaviaComDevice.Connect();
                        }

                        // The returned pair holds the firmware id in Item1 and the firmware
                        // revision in Item2. The break below leaves the retry loop on the first
                        // successful read.
                        var Firmware = await _ElsaviaComDevice.ReadSensorFirmwareIdAndRevAsync(rtu);

                        _DeviceType = Firmware.Item1;
                        _FirmwareRevision = Firmware.Item2;
                        break;
                    }
                    catch (Exception e)
                    {
                        // Waits grow linearly: one second after the first failure, two after the
                        // second, up to nine after the ninth. That is 45 seconds of waiting in
                        // total before the tenth and last attempt.
                        if (Attempts < 10)
                        {
                            AddMessage("[DBG] Wait for device waking up ...");
                            await Task.Delay(Attempts * 1000);
                            continue;
                        }

                        // Msg is overwritten in both branches, so the rethrown exception names the
                        // TCP endpoint or serial port instead of carrying the original error text.
                        String Msg = e.Message;
                        if (_ElsaviaComDevice.CommSettings.IsModbusTcpClient)
                        {
                            Msg = String.Format("No sensor detected on {0}:{1}",
                                    _ElsaviaComDevice.CommSettings.IPAddress,
                                    _ElsaviaComDevice.CommSettings.TcpPort);
                        }
                        else
                        {
                            Msg = "No sensor detected on " + _ElsaviaComDevice.CommSettings.SerialPortName;
                        }
                        throw new Exception(Msg);
                    }
                }

                AddMessage(String.Format("[DBG] ReadDeviceTypeAndSerial :: _DeviceType = {0}", _DeviceType), false);

                // For AirVibe, the revision from the dedicated software-revision register replaces
                // the one returned with the firmware id. The build number is read only on this
                // path.
                if (_DeviceType == FirmwareId.AirVibeSensor)
                {
                    _FirmwareRevision = await _ElsaviaComDevice.ReadAirVibeSoftwareRevisionAsync(rtu);
                    _FirmwareBuild = await _ElsaviaComDevice.ReadAirVibeSoftwareBuildAsync(rtu);
                }

                // This check runs after the AirVibe branch above, so a device remapped here does
                // not get the AirVibe revision and build reads during this call.
                if (_DeviceType == 0 // Для AirVibe прошивка expander'a версии "0" не определяет DeviceType=FirmwareId.AirVibeSensor, делаем такое обходное решение
                    && _FirmwareRevision == 0)
                    _DeviceType = FirmwareId.AirVibeSensor;

                // The serial number is read last. If it fails, the method returns false even
                // though the type and revision fields have already been updated.
                _SerialNumber = await _ElsaviaComDevice.ReadSensorSerialAsync(rtu);
            }
            catch (Exception ex)
            {
                // Ошибка чтения информации
                String Msg = "Couldn't read sensor's information.";
                AddMessage(Msg, true);
                AddMessage(ex.Message, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the identification state when the device changes or disconnects. SwitchFftSetting
        /// runs right after _DeviceType becomes 0, so the standard FFT panel is shown and
        /// RawSamples is reset to 0.
        /// </summary>
        private void ClearDeviceSerialAndType()
        {
            _DeviceType = 0;
            SwitchFftSetting();

            _FirmwareRevision = 0;
            _SerialNumber = 0;

            ctrlDeviceType.Text = "";           // Clear
            ctrlSerialNumber.Text = "";         // Clear
        }
        
        /// <summary>
        /// Shows exactly one of the two FFT settings panels, depending on _DeviceType. The AirVibe
        /// panel is moved to the standard panel's location so both panels take the same place on
        /// the form.
        /// </summary>
        private void SwitchFftSetting()
        {
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                grpFftSettings_Airvibe.Visible = true;
                grpFftSettings_Airvibe.Location = grpFftSettings.Location;
                grpFftSettings.Visible = false;

                // AirVibe sensors get a RawSamples value of 512; every other device type gets 0.
                _CurrentSensor.RawSamples = 512;
            }
            else
            {
                grpFftSettings.Visible = true;
                grpFftSettings_Airvibe.Visible = false;

                _CurrentSensor.RawSamples = 0;
            }
        }

        /// <summary>
        /// Update sensor's info
        /// </summary>
        private async Task UpdateSensorsInfo()
        {
            // The order matters: UpdateSensorMode must run before the IMPACT check below, because
            // that check uses the SensorMode it has just stored. AirVibe devices read only their
            // acceleration level and hardware filter, then return.
            _CurrentSensor.Rtu = _ElsaviaComDevice.CommSettings.RtuNumber;

            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                await UpdateAirVIbeAccelerationLevel(); // AccLevel
                await UpdateAirVIbeHardwareFilter();    // HwHpFilter
                return;
            }

            await UpdateSensorType();
            await UpdateSensorMode();
            await UpdateSensitivityInfo();

            if (_CurrentSensor.SensorMode == SensorModes.IMPACT)
                await UpdateZeroLevelInfo();
        }
        
        /// <summary>
        /// Чтение #477 [Acceleration Level] (AirVibe only)
        /// </summary>
        private async Task UpdateAirVIbeAccelerationLevel()
        {
            AddMessage("[DBG] UpdateAirVIbeAccelerationLevel", false);

            // Returns quietly when there is no connected device, when the data comes from a
            // recorded event, or when the device is not AirVibe. In each case the previous
            // AirVibeAccLevel stays in _CurrentSensor.
            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;

            if (_ElsaviaComDevice.Mode == OperationMode.Event) return; // Не обновляем AirVIbe acceleration level на данных, полученных из записанного события
            if (_DeviceType != FirmwareId.AirVibeSensor) return; // Только для AirVIbe

            try
            {
                // A failed read shows an error box and is swallowed, so UpdateSensorsInfo goes on
                // to the hardware filter read.
                _CurrentSensor.AirVibeAccLevel = await _ElsaviaComDevice.ReadAirVibeAccelerationLevelAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                AddMessage(String.Format("Read AirVibeAccLevel = {0}", _CurrentSensor.AirVibeAccLevel));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Reading AirVibe Acceleration Level failed.\n" + ex.Message,
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Чтение #478 [High Pass Filter] (AirVibe only)
        /// </summary>
        private async Task UpdateAirVIbeHardwareFilter()
        {
            AddMessage("[DBG] UpdateAirVIbeHardwareFilter", false);

            // The same guards as the acceleration-level read. On failure, AirVibeHardwareFilter
            // keeps its previous value.
            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;
            if (_ElsaviaComDevice.Mode == OperationMode.Event) return; // Не обновляем AirVIbe hardware filter на данных, полученных из записанного события
            if (_DeviceType != FirmwareId.AirVibeSensor) return; // Только для AirVIbe

            try
            {
                _CurrentSensor.AirVibeHardwareFilter = await _ElsaviaComDevice.ReadAirVibeHardwareFilterAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                AddMessage(String.Format("Read AirVibeHardwareFilter = {0}", _CurrentSensor.AirVibeHardwareFilter));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Reading AirVibe Hardware Filter failed.\n" + ex.Message,
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Read Sensor Mode
        /// </summary>
        private async Task UpdateSensorMode()
        {
            AddMessage("[DBG] UpdateSensorMode", false);
            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;
            if (_ElsaviaComDevice.Mode == OperationMode.Event)  // Не обновляем Sensor Mode на данных, полученных из записанного события
                return;

            // Firmware revisions below 23 skip the read, leaving SensorMode and the thresholds as
            // they were.
            if (_FirmwareRevision < 23) return;

            // Attempts is post-decremented, so the body runs three times, with Attempts equal to
            // 2, 1 and 0 inside. The first two failures retry silently, and only the third shows
            // the error box.
            int Attempts = 3;
            while (Attempts-- > 0) {
                try
                {
                    SensorModes sensorMode = await _ElsaviaComDevice.ReadSensorModeAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                    // The mode is stored before the range check, so an out-of-range value still
                    // ends up in _CurrentSensor and no retry follows.
                    _CurrentSensor.SensorMode = sensorMode;

                    // This range check relies on the enum ordering from COLLECT to DETONATION.
                    if (sensorMode<SensorModes.COLLECT || sensorMode>SensorModes.DETONATION)
                    {
                        MessageBox.Show(String.Format("Sensor Mode is undefined.") +
                                "\nSensor RTU : " + _ElsaviaComDevice.CommSettings.RtuNumber,
                                _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }

                    // If the threshold read throws, the whole attempt is retried, including the
                    // mode read.
                    if (sensorMode == SensorModes.IMPACT) // Read alarm threshold
                    {
                        //
                        //  #470 Alarm Threshold
                        //  #471 Danger Threshold
                        //
                        var impactThresholds = await _ElsaviaComDevice.ReadImpactThresholdsAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                        _CurrentSensor.AlertThreshold = impactThresholds.Item1;
                        _CurrentSensor.DangerThreshold = impactThresholds.Item2;
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (Attempts > 0) continue;

                    MessageBox.Show("Reading sensor mode failed.\n" + ex.Message,
                        _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Read Sensor Type
        /// </summary>
        private async Task UpdateSensorType()
        {
            AddMessage("[DBG] UpdateSensorType", false);
            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;
            if (_ElsaviaComDevice.Mode == OperationMode.Event) // Не обновляем Sensor Type на данных, полученных из записанного события
                return;
            // Uses the same revision gate and three-attempt retry pattern as UpdateSensorMode.
            if (_FirmwareRevision < 23) return; // недопустимая версия firmware

            int Attempts = 3;
            while (Attempts-- > 0)
            {
                try
                {
                    SensorTypes sensorType = await _ElsaviaComDevice.ReadSensorTypeAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                    // An undefined type is still stored and reported once, and the loop then ends
                    // without retrying.
                    _CurrentSensor.SensorType = sensorType;

                    //--------- Show Sensor Type Messagebox if Undefined ---------
                    if (sensorType == SensorTypes.ST_UNDEFINED)
                    {
                        string Info = String.Format("Sensor Type is undefined.") +
                                "\nSensor RTU : " + _ElsaviaComDevice.CommSettings.RtuNumber;
                        MessageBox.Show(Info, _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;
                }
                catch (Exception ex)
                {
                    if (Attempts > 0) continue;

                    MessageBox.Show("Reading sensor type failed.\n" + ex.Message,
                        _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Read Zero-levels info
        /// </summary>
        private async Task UpdateZeroLevelInfo()
        {
            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;
            // zeroLevels stays null when the firmware revision is below 91, or when the read
            // returns null. The null check at the end depends on this.
            Dictionary<Axis, int> zeroLevels = null;

            if (_ElsaviaComDevice.Mode == OperationMode.Event) // Не обновляем Zero Levels на данных, полученных из записанного события
                return;

            int Attempts = 3;
            while (Attempts-- > 0)
            {
                try
                {
                    // ZeroLevels is cleared before each attempt, so firmware below revision 91
                    // always ends with ZeroLevels null.
                    _CurrentSensor.ZeroLevels = null;
                    if (_FirmwareRevision >= 91)
                    {
                        zeroLevels = await _ElsaviaComDevice.ReadZeroLevelsInfoAsync(_ElsaviaComDevice.CommSettings.RtuNumber);
                        _CurrentSensor.ZeroLevels = zeroLevels;
                    }
                    break;
                }
                catch
                {
                    // After the third failure, SensorToPoll is cleared and the method returns
                    // before the final null check, so only the error box is shown.
                    if (Attempts > 0) continue;

                    String TxtError = String.Format("Couldn't read Zero Levels info.") +
                                      "\nSensor RTU : " + _ElsaviaComDevice.CommSettings.RtuNumber;
                    MessageBox.Show(TxtError, "ELSAVIA-COM Calibrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (_ElsaviaComDevice != null) _ElsaviaComDevice.SensorToPoll = null;
                    return;
                }
            }
            
            if (zeroLevels == null)
                AddMessage("Device is Zero Level calibration.",true);
        }

        /// <summary>
        /// 2025-09-12 Чтение Сенситивности из устройства
        /// </summary>
        private async Task UpdateSensitivityInfo()
        {
            AddMessage("[DBG] UpdateSensitivityInfo :: Start", false);

            if (_ElsaviaComDevice == null || !_ElsaviaComDevice.Connected)
                return;

            Dictionary<Axis, float> sensities = null;
            if (_ElsaviaComDevice.Mode == OperationMode.Event) // Не обновляем Sensitivities на данных, полученных из записанного события
                return;

            // Only two attempts here: the first failure retries silently, and the second shows the
            // error box. After that, sensities is null and the missing-sensitivities message is
            // logged as well.
            int Attempts = 2;
            while (Attempts-- > 0)
            {
                try
                {
                    AddMessage("[DBG] UpdateSensitivityInfo :: Reading Sensitivity Info", false);
                    sensities = await _ElsaviaComDevice.ReadSensitivityInfoAsync(_ElsaviaComDevice.CommSettings.RtuNumber); // Sensitivities #240..#247
                    _CurrentSensor.Sensities = sensities;
                    // ProcessAxisDataReceived uses the calibrated per-axis values only while this
                    // flag is true; otherwise it falls back to its default coefficient.
                    _CurrentSensor.SensitiesAreValid = IsSensitiesValid(sensities); // Sensitivities #240..#247
                    break;
                }
                catch
                {
                    if (Attempts > 0) continue;

                    String TxtError = String.Format("Couldn't read sensor calibration info.") +
                                      "\nSensor RTU : " + _ElsaviaComDevice.CommSettings.RtuNumber;
                    MessageBox.Show(TxtError, "ELSAVIA-COM Calibrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (sensities == null)
                AddMessage("Device is missing sensitivities.", true);
        }
        /// <summary>
        /// Every value must be finite, greater than 0 and less than 65535. For example, {A1: 670,
        /// A2: 0} fails because of the zero. An empty dictionary passes, and null fails.
        /// </summary>
        private bool IsSensitiesValid(Dictionary<Axis, float> sensities)
        {
            if (sensities == null) return false;
            Axis[] axes = sensities.Keys.ToArray();
            foreach (Axis axis in axes)
            {
                float sensity = sensities[axis];
                if (Single.IsNaN(sensity) || Single.IsInfinity(sensity) || (sensity <= 0) || (sensity >= 65535))
                    return false;
            }
            return true;
        }

        #endregion


        /*============ Polling, Temperature ============*/
        #region Polling

        /// <summary>
        /// Start polling the device
        /// </summary>
        private void StartPolling()
        {
            // The handlers are attached before Mode is set and polling starts, so events raised by
            // the first poll reach the form.
            _ElsaviaComDevice.HwFilterUpdateCompleted += OnHwFilterUpdateCompleted;
            _ElsaviaComDevice.AccLevelUpdateCompleted += OnAccLevelUpdateCompleted;

            _ElsaviaComDevice.BeforeReading += OnBeforeReading;
            _ElsaviaComDevice.AfterReading += OnAfterReading;
            _ElsaviaComDevice.DataReceived += OnDataReceived;
            _ElsaviaComDevice.SendMessage += OnSendMessage;
            _ElsaviaComDevice.TemperatureReceived += OnTemperatureReceived;
            _ElsaviaComDevice.DataReadingProgress += OnDataReadingProgress;

            // In Real mode the Update* methods read from the device. In Event mode they skip
            // device reads.
            _ElsaviaComDevice.Mode = OperationMode.Real;
            _ElsaviaComDevice.StartPolling();
        }

        /// <summary>
        /// With immediately set, KillPolling is called and nothing waits. Otherwise StopPolling is
        /// requested and the UI thread pumps messages until IsBusy clears. Pumping lets a handler
        /// blocked in Invoke on the polling side finish, because that Invoke can only complete
        /// while the UI thread processes messages.
        /// </summary>
        private void StopPolling(bool immediately = false)
        {
            if (_ElsaviaComDevice == null)
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            Application.DoEvents();

            if (immediately)
                _ElsaviaComDevice.KillPolling();
            else
            {
                _ElsaviaComDevice.StopPolling();
                while (_ElsaviaComDevice.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            // The handlers are detached only after polling has ended or been killed.
            _ElsaviaComDevice.BeforeReading -= OnBeforeReading;
            _ElsaviaComDevice.AfterReading -= OnAfterReading;
            _ElsaviaComDevice.DataReceived -= OnDataReceived;
            _ElsaviaComDevice.SendMessage -= OnSendMessage;
            _ElsaviaComDevice.TemperatureReceived -= OnTemperatureReceived;
            _ElsaviaComDevice.DataReadingProgress -= OnDataReadingProgress;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// CurRecord 0 starts a new transfer and sets the bar's Maximum. Records beyond MaxRecords
        /// are ignored.
        /// </summary>
        private void OnDataReadingProgress(object Sender, DataReadingProgressEventArgs args)
        {
            // Invoke is synchronous, so the polling thread waits until this handler has run on the
            // UI thread.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => OnDataReadingProgress(Sender, args)));
                return;
            }

            if (_ElsaviaComDevice == null)
                return;

            if (args.CurRecord == 0)
                _ctrlReadDataProgress.Maximum = args.MaxRecords;

            if (args.MaxRecords < args.CurRecord)
                return;

            if (_ctrlReadDataProgress.Maximum == args.CurRecord)
            {
                _ctrlReadDataProgress.Maximum = args.CurRecord + 1;
                _ctrlReadDataProgress.Value = args.CurRecord + 1;
                _ctrlReadDataProgress.Maximum = args.CurRecord;
            }
            else
            {
                _ctrlReadDataProgress.Value = args.CurRecord + 1;
            }

            _ctrlReadDataProgress.Value = args.CurRecord;
        }
        
        private void OnTemperatureReceived(object Sender, TemperatureReceivedEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => OnTemperatureReceived(Sender, args)));
                return;
            }

            // A successful temperature clears any error shown in the status bar.
            SetStatusMessage(null);

            double Temp = args.Temperature;

            // The cached value keeps the unit it was received in. Only the displayed copy is
            // converted when the configured units are English.
            _VibrationAndTempValues.Temperature = Temp;
            _VibrationAndTempValues.IsTemperatureValid = true;

            if (_Cfg.Units == Units.English)
                Temp = Converter.ConverTemperature(Temp, _Cfg.Units);

            UpdateTemperatureValueOnForm(Temp);
        }
        
        private void UpdateTemperatureValueOnForm(double T)
        {
            // Shown with one decimal place, for example 23.456 displays as 23.5.
            _ctrlTemperature.Text = String.Format("{0:0.0}", T);
        }
        
        private void OnSendMessage(object Sender, SendMessageEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => OnSendMessage(Sender, args)));
                return;
            }

            // Plain messages without an exception are logged as non-errors and clear the status
            // bar.
            if (args.Exception == null)
            {
                AddMessage(args.Message, false);
                SetStatusMessage(null);
                return;
            }

            // A Modbus BUSY reply offers to disconnect, and Yes disconnects. No return follows
            // this branch, so execution continues and ends with the status and log lines at the
            // bottom.
            if (args.Exception is ModbusExceptionException ex && ex.Code == ModbusExceptionCodes.BUSY)
            {
                String Txt = String.Format("Sensor is busy by another client.");
                Txt += "\n\nDo you want to disconnect?";
                Txt += "\n\nYes - disconnect from device.";
                Txt += "\nNo - continue polling device.";
                var fm = new FormAutoCloseMessage();
                if (fm.Show(Txt, _Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, 5000) == DialogResult.Yes)
                {
                    OnClick_DeviceDisconnect(this, new EventArgs()); // Click [Disconnect button]
                }
            }

            // For connection errors, answering No disconnects, whereas the busy and failure-limit
            // prompts disconnect on Yes.
            if (args.Exception is ElsaviaComConnectException)
            {
                var fm = new FormAutoCloseMessage();
                if (fm.Show(args.Message, _Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, 5000) == DialogResult.No)
                {
                    OnClick_DeviceDisconnect(this, new EventArgs()); // Click [Disconnect button]
                }
                return;
            }

            if (args.Exception is ElsaviaComCommException x)
            {
                var fm = new FormAutoCloseMessage();
                // Communication errors below the failure limit show an OK-only message and polling
                // continues. Only ModbusFailureLimit asks whether to disconnect.
                if (x.Code != ElsaviaComCommException.ModbusFailureLimit)
                {
                    // Для диагностики в облаке, вывод сообщений без остановки
                    fm.Show(args.Message, _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, 5000);
                    return;
                }

                String Txt = args.Message;
                Txt += "\n\nDo you want to disconnect?";
                Txt += "\n\nYes - disconnect from device.";
                Txt += "\nNo - continue polling device.";
                if (fm.Show(Txt, _Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, 5000) == DialogResult.Yes)
                {
                    OnClick_DeviceDisconnect(this, new EventArgs()); // Click [Disconnect button]
                }
                
                return;
            }

            // Any other exception is shown in the status bar as message and exception text joined
            // by a colon. Both texts are logged, the second only when it is non-empty.
            SetStatusMessage(String.Format("{0}:{1}", 
              args.Message, args.Exception.Message));

            AddMessage(args.Message, true);
            if (args.Exception.Message != null && args.Exception.Message.Length > 0)
                AddMessage(args.Exception.Message, true);
        }
        
        /// <summary>
        /// This handler and the next are empty, so attaching and detaching them has no visible
        /// effect on the form.
        /// </summary>
        private void OnBeforeReading(object Sender, EventArgs args)
        {
        }
        
        private void OnAfterReading(object Sender, EventArgs args)
        {
        }
        #endregion

        /// <summary>
        /// Optimize number of buffers for analysis
        /// </summary>
        private Axis MapToSimpleAxis(Axis CurrAxis)
        {
            
            // Collapses the S1 and S2 variants onto one axis buffer. A1S1 and A1S2 map to A1, and
            // A2S1 and A2S2 map to A2. Every other value, including A3S1 and A3S2, maps to A3.
            if ((CurrAxis == Axis.A1S1) || (CurrAxis == Axis.A1S2))
                return Axis.A1;
            
            if ((CurrAxis == Axis.A2S1) || (CurrAxis == Axis.A2S2))
                return Axis.A2;
            
            return Axis.A3;
        }
        
        /// <summary>
        /// 2025-09-23
        /// Cache Data Received
        /// </summary>
        private void CacheDataReceived(List<double> Data, int StartIdx, int EndIdx, Axis CurrAxis)
        {
            // Copies the half-open range from StartIdx to EndIdx into a new list and replaces any
            // earlier entry for that axis. For example, 300 samples with StartIdx 100 and EndIdx
            // 200 give items 100 through 199.
            var ChartData = new List<double>();
            ChartData.AddRange(Data.Skip(StartIdx).Take(EndIdx - StartIdx));
            _RawDataBuffer.data[CurrAxis] = ChartData;
        }

        /// <summary>
        /// 1) Process Axis data received
        /// </summary>
        private void ProcessAxisDataReceived(SensorPollInfo Sensor)
        {
            // The method returns at once when no axis was cached, for example when the axis
            // selector excluded every slice of a three-axis batch.
            DateTime tmStart = _RawDataBuffer.time;

            if (_RawDataBuffer.data.Count == 0)
                return;

            try
            {
                // Samples per unit of Time, scaled by 1000. For example, Samples 2048 with Time
                // 500 gives 4096. AirVibe overrides this with a fixed 20000.
                int MaxSamples = (int)((Sensor.Samples * 1000.0) / Sensor.Time);

                if (_DeviceType == FirmwareId.AirVibeSensor)
                {
                    // SignalProcessing.Multiplier is shared static state, so it is set before any
                    // per-axis processing. AirVibe uses 0.001, and other devices clear it to null.
                    SignalProcessing.Multiplier = 0.001; // 2025-10-15
                    MaxSamples = 20000; // было 65536;
                }
                else
                {
                    SignalProcessing.Multiplier = null;
                }

                // All three raw-chart series for this sensor's RTU are emptied before the loop,
                // including axes that are not present in this batch.
                ChartDataKey rawKey1 = new ChartDataKey(Sensor.Rtu, ChartInfo.ChartId.Axis1Raw);
                _ChartData[rawKey1].Clear();
                ChartDataKey rawKey2 = new ChartDataKey(Sensor.Rtu, ChartInfo.ChartId.Axis2Raw);
                _ChartData[rawKey2].Clear();
                ChartDataKey rawKey3 = new ChartDataKey(Sensor.Rtu, ChartInfo.ChartId.Axis3Raw);
                _ChartData[rawKey3].Clear();

                // Each axis uses its calibrated sensitivity only when the dictionary has that axis
                // and the validity flag is set; otherwise it keeps the 670 default. SetParameters
                // is called per axis because the sensitivity can differ from one axis to the next.
                foreach (Axis CurrentAxis in _RawDataBuffer.data.Keys)
                {
                    // Default coefficient for ELSAVIA-01H
                    double Sensitivity = 670;
                    
                    // но если есть калибровка - то факт. значения
                    if ((Sensor.Sensities != null) && (Sensor.Sensities.ContainsKey(CurrentAxis)) && Sensor.SensitiesAreValid)
                        Sensitivity = Sensor.Sensities[CurrentAxis];
                    
                    // Параметры цифровой обработки
                    SignalProcessing.SetParameters(MaxSamples, Sensitivity, _Cfg.HighPassFrequency, _Cfg.LowPassFrequency);

                    // S1 and S2 data for the same axis are processed into the same simple-axis
                    // chart data.
                    Axis SimpleAxis = MapToSimpleAxis(CurrentAxis);

                    CalculateAndUpdateChartsData(Sensor, SimpleAxis, tmStart, _RawDataBuffer.data[CurrentAxis]);
                }
                
                // With decimation, the reported frequency range follows the decimated sample
                // count. _MaxFrequency is half the sample rate: for example, 20000 gives 10000,
                // and 4096 gives 2048.
                if (Sensor.DoDecimation)
                    MaxSamples = (int)(Sensor.DecimationSamples * 1000.0 / Sensor.Time);
                _MaxFrequency = MaxSamples / 2.0;

                AddMessage(String.Format("[DBG] ProcessAxisDataReceived :: _MaxFrequency = {0}", _MaxFrequency));

                // 2) Обновить текущие графики
                UpdateRawDataCharts();

                // Update AVD 
                UpdateAVDPeriods();

                // The chart refreshes run after all axes are processed, so each chart sees the
                // complete batch.
                UpdateAVDCharts(true);

                UpdateFFTCharts();

                UpdateAlgoAnalizeCharts("1");

                UpdateAlgoAnalizeCharts("2");

                UpdateAlgoAnalizeCharts("3");
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 2) Process Data Received
        /// </summary>
        private void OnDataReceived(object Sender, DataReceivedEventArgs args)
        {
            // Runs on the UI thread. Each batch replaces the contents of _RawDataBuffer before
            // processing.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => OnDataReceived(Sender, args)));
                return;
            }
            
            SetStatusMessage(null);

            Axis CurrAxis = args.Sensor.Axis;
            List<Double> RawData = args.Data;
            DateTime StartTime = args.RequestTime;
            int ChannelCount;

            // AirVIbe способен выдавать адельт-номер данных в оп-код 0xF8 (до 65536 отсчетов)
            // Удаляем из этого массива всё, что выше 32767
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                // This reinterprets unsigned 16-bit words as signed values: 65535 becomes -1,
                // 40000 becomes -25536, and 32767 and below stay unchanged.
                for (var i = 0; i < RawData.Count; i++)
                {
                    if (RawData[i] > 32767)
                        RawData[i] -= 65536;
                }
            }

            // A combined three-axis batch holds the X, Y and Z blocks one after another, so each
            // block is a third of the array. For example, 3072 samples give 1024 per axis. Integer
            // division drops any remainder.
            ChannelCount = RawData.Count;

            if ((CurrAxis == Axis.A123_S1) || (CurrAxis == Axis.A123_S2))
                ChannelCount /= 3;
            
            // An empty batch returns before the buffer is cleared, so the previous data and charts
            // stay as they were.
            if (RawData.Count == 0)
                return;

            _RawDataBuffer.data.Clear();
            _RawDataBuffer.time = StartTime;

            // Selector index 0, 1 or 2 caches only X, Y or Z, and index 3 caches all three. For
            // example, with 1024 samples per axis, Y is items 1024 through 2047. S1 or S2 is kept
            // according to the reported axis.
            if ((CurrAxis == Axis.A123_S1) || (CurrAxis == Axis.A123_S2)) // 3-axis ImpAct and NetAct
            {
                for (int j = 0; j < 3; j++)
                {
                    var startIdx = j * ChannelCount;
                    var endIdx = startIdx + ChannelCount;

                    if (j == 0) // X-axis
                        if ((_ctrlAxis.SelectedIndex == 0) || (_ctrlAxis.SelectedIndex == 3))
                        {
                            Axis axis1 = CurrAxis == Axis.A123_S1 ? Axis.A1S1 : Axis.A1S2;
                            CacheDataReceived(RawData, startIdx, endIdx, axis1);
                        }
                    if (j == 1) // Y-axis
                        if ((_ctrlAxis.SelectedIndex == 1) || (_ctrlAxis.SelectedIndex == 3))
                        {
                            Axis axis2 = CurrAxis == Axis.A123_S1 ? Axis.A2S1 : Axis.A2S2;
                            CacheDataReceived(RawData, startIdx, endIdx, axis2);
                        }
                    if (j == 2) // Z-axis
                        if ((_ctrlAxis.SelectedIndex == 2) || (_ctrlAxis.SelectedIndex == 3))
                        {
                            Axis axis3 = CurrAxis == Axis.A123_S1 ? Axis.A3S1 : Axis.A3S2;
                            CacheDataReceived(RawData, startIdx, endIdx, axis3);
                        }
                }
            }
            else
            {
                // A single-axis batch is cached whole under the axis reported by the sensor.
                CacheDataReceived(RawData, 0, ChannelCount, CurrAxis);
            }

            // Processing and charting run before the optional file log, which receives the
            // per-axis sample count.
            ProcessAxisDataReceived(args.Sensor);

            // Record results on file.
            if (_Cfg.LogToFile)
                SaveDataToFile(ChannelCount);
        }

        //----------------------------------------------------------------------------------------------

        private void UpdateAVDPeriods()
        {
            // Acts only while the Overalls tab is shown. Any PeriodSelect whose MaxDate is earlier
            // than today is moved up to today's date, so a period can end on the current day.
            if (_ctrlTabs.SelectedTab != _ctrlTabOveralls) return;

            foreach (Control ctrl in _ctrlTabOveralls.Controls) //2016-10-27
            {
                PeriodSelect period = ctrl as PeriodSelect;
                if (period == null)
                    return;
                if (period.MaxDate.Date < DateTime.Now.Date)
                    period.MaxDate = DateTime.Now.Date;
            }
        }
    }
}
