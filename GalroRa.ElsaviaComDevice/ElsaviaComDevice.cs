using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using GalroRa.Modbus;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Events;
using GalroRa.ElsaviaComDevice.Exceptions;
using GalroRa.ElsaviaComDevice.Helpers;

namespace GalroRa.ElsaviaComDevice
{
    /// <summary>
    /// Holds at most one Modbus client at a time in _MBClient; Connect replaces it and Disconnect
    /// drops it, so every register helper reads the field anew on each call and needs a client that
    /// Connect has created.
    /// </summary>
    public class ElsaviaComDevice
    {
        /// <summary>
        /// Values for AlarmCfg.Type: 0 marks an unused slot and 1 to 4 name the measured quantity;
        /// WriteAlarmInfo and ReadAlarmInfo convert thresholds between Fahrenheit and Celsius only
        /// when Type is 4.
        /// </summary>
        public const int ELSAVIA_ALARM_NOT_SET = 0;
        public const int ELSAVIA_ALARM_VELOCITY = 1;
        public const int ELSAVIA_ALARM_ACCELERATION = 2;
        public const int ELSAVIA_ALARM_DISPLACEMENT = 3;
        public const int ELSAVIA_ALARM_TEMPERATURE = 4;
        /// <summary>
        /// Types 5 to 7 are not taken from the caller; WriteAlarmInfos sets them itself in its
        /// second mode and in its fallback mode.
        /// </summary>
        public const int ELSAVIA_ALARM_TYPE_ALERT = 5;
        public const int ELSAVIA_ALARM_TYPE_DANGER = 6;
        public const int ELSAVIA_ALARM_TYPE_DETONATION = 7;
        /// <summary>
        /// Values for AlarmCfg.Axis; axis T goes with temperature alarms, IC with the mode-2 alert
        /// and danger slots, and WriteAlarmInfos numbers detonation alarms 7, 8 and 9 upward from
        /// AXIS_1_D.
        /// </summary>
        public const int ELSAVIA_ALARM_AXIS_1 = 1;
        public const int ELSAVIA_ALARM_AXIS_T = 4;
        public const int ELSAVIA_ALARM_AXIS_IC = 6;
        public const int ELSAVIA_ALARM_AXIS_1_D = 7;
        /// <summary>
        /// Number of alarm slots on the device; ClearAlarmInfos and the mode-1 loops iterate over
        /// the literal 4, which equals this value.
        /// </summary>
        public const int ELSAVIA_DEV_ALARM_SLOT_COUNT = 4;

        /// <summary>
        /// SendMessage carries progress text and, when the second argument is set, the exception
        /// behind a failure; the polling loop reports everything through it, including the warnings
        /// it builds after consecutive failures.
        /// </summary>
        public event SendMessageDelegate      SendMessage;
        public event DataReceivedDelegate     DataReceived;
        public event BeforeReadingDelegate    BeforeReading;
        public event AfterReadingDelegate     AfterReading;
        /// <summary>
        /// Raised by the polling loop with a value in degrees Celsius from ReadTemperatureAsync, or
        /// with a fixed 25.5 in Simulator mode.
        /// </summary>
        public event TemperatureReceivedDelegate  TemperatureReceived;
        /// <summary>
        /// Raised by ReadDataWithRetries once with zero samples received and then after each chunk,
        /// so a subscriber can show received out of samplesCount.
        /// </summary>
        public event DataReadingProgressDelegate  DataReadingProgress;
        /// <summary>
        /// Both are raised by the polling loop after it has handled the matching AirVibe update
        /// flag, whether the write succeeded or failed.
        /// </summary>
        public event EventHandler                 AccLevelUpdateCompleted;
        public event EventHandler                 HwFilterUpdateCompleted;
        #region EventMehods

        /// <summary>
        /// Each On method raises its event only when there is a subscriber; because the methods are
        /// protected virtual, a derived class can override them to observe or filter events before
        /// raising them.
        /// </summary>
        protected virtual void OnDataReadingProgress(DataReadingProgressEventArgs e)
        {
            if (DataReadingProgress != null)
                DataReadingProgress(this, e);
        }

        protected virtual void OnSendMessage(SendMessageEventArgs e)
        {
            if (SendMessage != null)
                SendMessage(this, e);
        }

        protected virtual void OnDataReceived(DataReceivedEventArgs e)
        {
            if (DataReceived != null)
                DataReceived(this, e);
        }

        protected virtual void OnBeforeReading(BeforeReadingEventArgs e)
        {
            if (BeforeReading != null)
                BeforeReading(this, e);
        }

        protected virtual void OnAfterReading(AfterReadingEventArgs e)
        {
            if (AfterReading != null)
                AfterReading(this, e);
        }

        protected virtual void OnTemperatureReceived(TemperatureReceivedEventArgs e)
        {
            if (TemperatureReceived != null)
                TemperatureReceived(this, e);
        }
        #endregion


		/// <summary>
		/// Worker that runs DoComm; StartPolling creates it, KillPolling disposes it and sets it
		/// back to null, and IsBusy reads it.
		/// </summary>
		private BackgroundWorker _CommThread;
        private SerialPort _SerialPort;
        /// <summary>
        /// Current Modbus client, TCP or RTU; null before Connect and after Disconnect, and rebuilt
        /// on every Connect.
        /// </summary>
        private IModbusClient _MBClient;
        /// <summary>
        /// Set by PausePolling and cleared by ResumePolling; the polling loop checks it once per
        /// iteration and sleeps one second while it is set.
        /// </summary>
        private bool _IsCommPaused;
        private SensorPollInfo _SensorToPoll;
        private OperationMode _Mode;

        /// <summary>
        /// Counts Modbus exceptions with code 4 since the last successful helper read or write; the
        /// polling loop reports it and resets it once it exceeds ModbusFailureLimit.
        /// </summary>
        private int _mbFailureCount;
        /// <summary>
        /// Counts polling cycles that failed while a client existed but was not connected; a
        /// successful Connect resets it, and so does the polling loop's warning once it exceeds
        /// TcpFailureLimit.
        /// </summary>
        private int _commFailureCount;

        /// <summary>
        /// Besides capping consecutive code-4 failures, this value 10 is used in this class as the
        /// Modbus exception code that stops retries, the minimum capture time in milliseconds, the
        /// idle-poll limit and sleep length in WaitDataIsReady, and the cap on reloads and
        /// block-read attempts.
        /// </summary>
        private const int ModbusFailureLimit = 10;
        private const int TcpFailureLimit = 3;


        /// <summary>
        /// Firmware id assumed until ReadSensorFirmwareIdAndRev or its async form stores the id
        /// read from the device; StartCapturingData, ReadData and ReadTemperatureAsync branch on
        /// whether it equals AirVibeSensor.
        /// </summary>
        private int _FirmwareId = FirmwareId.TriVibeSensor;

        /// <summary>
        /// Monitor lock taken by the sync register helpers and ReadDataBlock around setting Rtu and
        /// issuing the request, so two threads cannot interleave an address change with another
        /// thread's request.
        /// </summary>
        private Object _ModbusClientLock;
        /// <summary>
        /// Semaphore with one slot that plays the same role for the async helpers; it guards only
        /// the async paths, while the sync paths use _ModbusClientLock, so the two kinds of call do
        /// not exclude each other.
        /// </summary>
        private readonly SemaphoreSlim _asynModbusClientLock;

        // Define an instance variable 
        private System.Guid _InternalId = System.Guid.NewGuid();

        /// <summary>
        /// Random identifier created once per instance and returned in string form, so two objects
        /// stay distinguishable even when their settings are equal.
        /// </summary>
        public string InternalId 
        {
            get { return _InternalId.ToString(); }
        }

        #region Constructor

        /// <summary>
        /// Leaves _SerialPort, CommSettings and SensorToPoll null; CommSettings must be set before
        /// Connect, and the polling loop idles until SensorToPoll is set.
        /// </summary>
        public ElsaviaComDevice()
        {
            _MBClient = null;
            _IsCommPaused = false;
            _mbFailureCount = 0;
            _commFailureCount = 0;
            _ModbusClientLock = new Object();
            _asynModbusClientLock = new SemaphoreSlim(1);
        }

        #endregion

        /// <summary>
        /// In Simulator mode Connected always reports true and the polling loop generates data
        /// instead of opening a connection.
        /// </summary>
        public OperationMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        /// <summary>
        /// Read by the polling loop at the start of every cycle and cloned there, so a new value
        /// takes effect with the next capture; the loop writes back only the two AirVibe update
        /// flags.
        /// </summary>
        public SensorPollInfo SensorToPoll
        {
            get { return _SensorToPoll; }
            set { _SensorToPoll = value; }
        }

        /// <summary>
        /// Signal definitions that the simulator sums per axis; a null list makes that axis all
        /// zeros, and GenDataForAxis advances each Phase in place, so the lists carry state from
        /// one snapshot to the next.
        /// </summary>
        public List<SignalParameters> SimulatedSignalsForA2 { get; set; }
        public List<SignalParameters> SimulatedSignalsForA1 { get; set; }
        public List<SignalParameters> SimulatedSignalsForA3 { get; set; }

        // Communication
        public SerialPort UartPort
        {
            // A port set here is reused by Connect instead of one built from CommSettings; Connect
            // opens it when it is closed and applies timeouts and handshake only in that case.
            get { return _SerialPort; }
            set { _SerialPort = value; }
        }


        /// <summary>
        /// Must be set before Connect, which throws InvalidOperationException when it is null;
        /// IsModbusTcpClient chooses between TCP and serial RTU.
        /// </summary>
        public ConnectionSettings CommSettings { get; set; }

        /// <summary>
        /// Exposes the monitor object of the sync helpers so outside code can hold it across
        /// several calls; the setter replaces it for all later sync calls.
        /// </summary>
        public object Lock
        {
            get { return _ModbusClientLock; }
            set { _ModbusClientLock = value; }
        }

        /// <summary>
        /// False when polling was never started or was killed; otherwise true while DoComm is still
        /// running.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (_CommThread == null)
                    return false;

                return _CommThread.IsBusy;
            }
        }

        /// <summary>
        /// Outside Simulator mode this reflects the client's own state, so it is false before the
        /// first Connect, after Disconnect and whenever the client reports a lost link.
        /// </summary>
        public Boolean Connected
        {
            get
            {
                if (Mode == OperationMode.Simulator)
                    return true;

                if (_MBClient == null)
                    return false;
                return _MBClient.Connected;
            }
        }

        /// <summary>
        /// Both read the last request and reply lengths from the current client, so they need a
        /// client that Connect has created.
        /// </summary>
        public int TXBytes { get => _MBClient.LastRequestLen; }
        public int RXBytes { get => _MBClient.LastReplyLen; }

        /// <summary>
        /// Drops any existing client, builds a new TCP or RTU client from CommSettings, connects it
        /// and turns on batch writes; on success the connection failure count is reset. Exceptions
        /// from opening the port or from the last TCP address tried reach the caller, which in the
        /// polling loop counts and reports them.
        /// </summary>
        public void Connect()
        {
            OnSendMessage(new SendMessageEventArgs("Connect ..."));

            // The old client is disconnected first so a reused serial port or socket is not still
            // held by it when the new client is built.
            if (_MBClient != null)
            {
                if (_MBClient.Connected)
                {
                    _MBClient.Disconnect();
                    OnSendMessage(new SendMessageEventArgs("Device Disconnected (in connect)", null));
                }
                OnSendMessage(new SendMessageEventArgs("Release Modbus Client"));
                _MBClient = null;
            }

            if(CommSettings == null)
            {
                throw new InvalidOperationException("Communication Settings was not set.");
            }

            if (CommSettings.IsModbusTcpClient)
            {
                OnSendMessage(new SendMessageEventArgs("Create Modbus TCP Client"));

                // The client is created with the whole address setting; the connect loop below
                // overwrites DevAddr with each semicolon-separated part in turn.
                _MBClient = new ModbusTcpClient(
                    (byte) CommSettings.RtuNumber, 
                    CommSettings.IPAddress,
                    CommSettings.TcpPort
                )
                {
                    ConnectTimeout      = CommSettings.ConnectionTimeout,
                    ReadTimeout         = CommSettings.ReadTimeout,
                    WriteTimeout        = CommSettings.WriteTimeout
                };              
            }
            else
            {

                OnSendMessage(new SendMessageEventArgs("Check Serial Port"));

                // A port is created only when none was given through UartPort, so an existing port
                // keeps its own name, baud rate, parity and framing.
                if (_SerialPort == null)
                {
                    OnSendMessage(new SendMessageEventArgs("Create Serial Port"));

                    _SerialPort = new SerialPort(
                        CommSettings.SerialPortName,
                        CommSettings.SerialBaudRate,
                        CommSettings.SerialParity,
                        CommSettings.SerialDataBits,
                        CommSettings.SerialStopBits
                    );
                }

                // Timeouts and handshake are applied only when this call opens the port; a port
                // that is already open keeps whatever settings it had.
                if (!_SerialPort.IsOpen)
                {
                    OnSendMessage(new SendMessageEventArgs("Open Serial Port"));

                    _SerialPort.Open();
                    _SerialPort.ReadTimeout  = CommSettings.ReadTimeout;
                    _SerialPort.WriteTimeout = CommSettings.WriteTimeout;
                    
                    // None clears DTR and RTS; RequestToSend raises both; every other value also
                    // raises both and is mapped to RequestToSendXOnXOff.
                    if (CommSettings.SerialHandshakeMode == Handshake.None)
                    {
                        _SerialPort.DtrEnable   = false;
                        _SerialPort.RtsEnable   = false;
                        _SerialPort.Handshake   = Handshake.None;
                    }
                    else if (CommSettings.SerialHandshakeMode == Handshake.RequestToSend)
                    {
                        _SerialPort.DtrEnable = true;
                        _SerialPort.RtsEnable = true;
                        _SerialPort.Handshake = Handshake.RequestToSend;
                    }
                    else //Handshake.RequestToSendXOnXOff
                    {
                        _SerialPort.DtrEnable = true;
                        _SerialPort.RtsEnable = true;
                        _SerialPort.Handshake = Handshake.RequestToSendXOnXOff;
                    }

                }

                OnSendMessage(new SendMessageEventArgs("Create Modbus RTU Client"));

                // The RTU client wraps the port and starts with the configured Rtu; its read
                // timeout is fixed at 1000 ms, independent of CommSettings.ReadTimeout, which goes
                // only to the port.
                _MBClient = new ModbusRtuClient(_SerialPort, (byte) CommSettings.RtuNumber);
                _MBClient.ReadTimeout = 1000;
                // Both delays come straight from CommSettings and are in milliseconds.
                _MBClient.InterpacketDelay = CommSettings.InterPacketDelay; //ms
                _MBClient.InterCharacterDelay = CommSettings.InterCharacterDelay; //ms
            }

            OnSendMessage(new SendMessageEventArgs("Connecting to device ..."));

            // The RTU path makes no connect call here and relies on the port opened above; only
            // TCP needs an explicit connection attempt.
            if (CommSettings.IsModbusTcpClient)
            {
                Exception ConnectionException = null;
                var Client = (ModbusTcpClient)_MBClient;

                // Addresses are tried in order and the first that reports Connected is kept; with
                // a setting "a;b" where a fails, the exception from a is stored and b is tried
                // next.
                string[] Adresses = CommSettings.IPAddress.Split(';');
                foreach (var IP in Adresses)
                {
                    try
                    {
                        Client.DevAddr = IP;
                        Client.Connect();
                        if (Client.Connected) break;
                    }
                    catch (Exception ex)
                    {
                        ConnectionException = ex;
                    }

                }

                // When no address connected, the last stored exception is rethrown to the caller.
                if (!Client.Connected)
                {
                    throw ConnectionException;
                }
            }
            
            // Set for both client kinds, after the connection is made.
            _MBClient.BatchWriteSupport = true;

            OnSendMessage(new SendMessageEventArgs("Connected"));
            
            _commFailureCount = 0;
        }

        /// <summary>
        /// Can be called repeatedly: with no client it returns at once, otherwise it disconnects a
        /// connected client and drops it, so the next Connect or polling cycle builds a new one.
        /// </summary>
        public void Disconnect()
        {
            if (_MBClient == null)
            {
                return;
            }

            if (_MBClient.Connected)
            {
                _MBClient.Disconnect();
                OnSendMessage(new SendMessageEventArgs("Device Disconnected (in disconnect)", null));
            }

            _MBClient = null;
        }
      
        /// <summary>
        /// Reads one register; 0xFFFF maps to ST_BLANK, and any other value is cast to SensorTypes
        /// without a range check, so an unknown code comes back as an unnamed enum value.
        /// </summary>
        public SensorTypes ReadSensorType(int SensorRtu)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_BOARD_TYPE_REGISTER, 1);
            if (Vals[0] == 0xFFFF)
                return SensorTypes.ST_BLANK;
            else
                return (SensorTypes) Vals[0];
        }

        public async Task<SensorTypes> ReadSensorTypeAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_BOARD_TYPE_REGISTER, 1);
            if (Vals[0] == 0xFFFF)
                return SensorTypes.ST_BLANK;
            else
                return (SensorTypes)Vals[0];
        }

        /// <summary>
        /// Reads the SPROTO config mode register, the second of the two registers WriteSensorMode
        /// writes.
        /// </summary>
        public SensorModes ReadSensorMode(int SensorRtu)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_CFG_SYS_MODE, 1);
            return (SensorModes) Vals[0];
        }

        public async Task<SensorModes> ReadSensorModeAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_CFG_SYS_MODE, 1);
            return (SensorModes) Vals[0];
        }

        /// <summary>
        /// Returns the raw 16-bit state register without decoding it.
        /// </summary>
        public int ReadSensorState(int SensorRtu)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_SYS_STATE2, 1);
            return Vals[0];
        }

        public async Task<int> ReadSensorStateAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_SYS_STATE2, 1);
            return Vals[0];
        }

        /// <summary>
        /// Returns the two raw registers in register order; combining them into one count is left
        /// to the caller.
        /// </summary>
        public List<int> ReadSensorResetCounter(int SensorRtu)
        {
            List<int> Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_RESET_COUNTER, 2);
            return Vals;
        }

        public async Task<List<int>> ReadSensorResetCounterAsync(int SensorRtu)
        {
            return await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_RESET_COUNTER, 2);
        }

        /// <summary>
        /// Returns three raw registers starting at the minutes-since-power-on register, without
        /// combining them.
        /// </summary>
        public List<int> ReadSensorUptime(int SensorRtu)
        {
            List<int> Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_MINUTES_SINCE_POWER_ON, 3);
            return Vals;
        }

        public async Task<List<int>> ReadSensorUptimeAsync(int SensorRtu)
        {
            return await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_MINUTES_SINCE_POWER_ON, 3);
        }

        /// <summary>
        /// Returns the single raw DDR reinit counter register.
        /// </summary>
        public int ReadSensorDDRResetCounter(int SensorRtu)
        {
            List<int> Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_DDR_REINIT, 1);
            return Vals[0];
        }

        public async Task<int> ReadSensorDDRResetCounterAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_DDR_REINIT, 1);
            return Vals[0];
        }

        #region Service Methods for work with FLOAT type sensitivity vars

        /// <summary>
        /// Reads four registers holding two 32-bit floats, high word first: registers 0x3F80 and
        /// 0x0000 give bytes 00 00 80 3F and, with BitConverter on a little-endian machine, 1.0.
        /// Unlike ReadImpactAlarmInfo it does not turn a 0xFFFF pair into 0; it returns whatever
        /// float those bits form.
        /// </summary>
        public void ReadImpactThresholds(int SensorRtu, out float AlertThreshold, out float DangerThreshold)
        {
            List<int> Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, 4);
            int i = 0;
            // Reconstruct Alert and Danger thresholds as float
            byte[] values = new byte[4];
            // i advances once per register, so the alert float uses Vals[0] and Vals[1] and the
            // danger float Vals[2] and Vals[3].
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            AlertThreshold = BitConverter.ToSingle(values, 0);
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            DangerThreshold = BitConverter.ToSingle(values, 0);
        }

        /// <summary>
        /// Same decoding as ReadImpactThresholds, returning the alert threshold as Item1 and the
        /// danger threshold as Item2.
        /// </summary>
        public async Task<Tuple<float, float>> ReadImpactThresholdsAsync(int SensorRtu)
        {
            List<int> Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, 4);
            int i = 0;
            // Reconstruct Alert and Danger thresholds as float
            byte[] values = new byte[4];
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            float alertThreshold = BitConverter.ToSingle(values, 0);
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            float dangerThreshold = BitConverter.ToSingle(values, 0);

            return new Tuple<float, float>(alertThreshold, dangerThreshold);
        }
        #endregion


        /// <summary>
        /// Unlocks all registers, then writes the erase code first to the security register and
        /// then to the system control register, with a status check after the unlock and after the
        /// erase. Each check throws on the error state, so a failed unlock stops the sequence
        /// before any erase code is sent.
        /// </summary>
        public void EraseConfiguration(int SensorRtu)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock write access to all registers
            /// First Write 0x68 to register 0x00A0. 
            /// Within 1 second write 0x6F to register 0x00A6, 
            /// this will unlock writing to all registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_ALL_REGISTERS);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);

            /// <summary>
            /// Erase flash memory to default values
            /// This command is to be preceded by unlocking writing to all addresses by writing 
            /// 0x68 to register 0x00A0 and 0x6F to register 0x00A6. 
            /// To with Within 1 second erase the flash memory write 0x67 to register 0x00A6.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_ERASE_EEPROM);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_SEQURITY_REGISTER, Vals);

            // The read timeout is raised to 30000 ms for this one write, which can take far longer
            // to answer than a normal request, and the previous value is put back right after it.
            int OldTimeout = _MBClient.ReadTimeout;
            _MBClient.ReadTimeout = 30000;
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            _MBClient.ReadTimeout = OldTimeout;

            CheckStatusRegister(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Async form of EraseConfiguration with the same order of writes, status checks and 30000
        /// ms timeout window, using the semaphore-guarded helpers.
        /// </summary>
        public async Task EraseConfigurationAsync(int SensorRtu)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock write access to all registers
            /// First Write 0x68 to register 0x00A0. 
            /// Within 1 second write 0x6F to register 0x00A6, 
            /// this will unlock writing to all registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_ALL_REGISTERS);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            /// <summary>
            /// Erase flash memory to default values
            /// This command is to be preceded by unlocking writing to all addresses by writing 
            /// 0x68 to register 0x00A0 and 0x6F to register 0x00A6. 
            /// To with Within 1 second erase the flash memory write 0x67 to register 0x00A6.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_ERASE_EEPROM);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_SEQURITY_REGISTER, Vals);

            int oldTimeout = _MBClient.ReadTimeout;
            _MBClient.ReadTimeout = 30000;
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            _MBClient.ReadTimeout = oldTimeout;

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Unlocks the configuration registers, writes the board type, writes the algorithm
        /// register for the two 20G types, saves, and checks the status after the unlock and after
        /// the save; the board type written here is what ReadSensorType later reads.
        /// </summary>
        public void WriteSensorType(int SensorRtu, SensorTypes sensorType)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock configuration registers 
            /// Write the code 0x57 to the system control register (0xA0) to unlock the configuration registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);

            /// <summary>
            /// Configure type of device (0x0221 is the V-Link firmware that supports 100G standard, 
            /// 0x1221 28G3G 65531 (0xFFFB) 20G2G 65534 (0xFFFE) 20G4G)
            /// </summary>
            Vals.Clear();
            Vals.Add((int)sensorType);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_BOARD_TYPE_REGISTER, Vals);

            // Only ST_20G2G and ST_20G4G also get 0xFFFB in the algorithm register; for every
            // other type that register is left as it was.
            if (sensorType == SensorTypes.ST_20G2G || sensorType == SensorTypes.ST_20G4G)
            {
                Vals.Clear();
                Vals.Add(0xFFFB);
                WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALGORITHM_REGISTER, Vals);
            }

            /// <summary>
            /// Save configuration registers
            /// This command is to be preceded by unlocking writing all the configuration registers by writing 0x57 to the system control register (0xA0). 
            /// Within 1 second write 0x50 to the system control register to save the configurations.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Async form of WriteSensorType with the same unlock, type, optional algorithm, save
        /// order.
        /// </summary>
        public async Task WriteSensorTypeAsync(int SensorRtu, SensorTypes sensorType)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock configuration registers 
            /// Write the code 0x57 to the system control register (0xA0) to unlock the configuration registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            /// <summary>
            /// Configure type of device (0x0221 is the V-Link firmware that supports 100G standard, 
            /// 0x1221 28G3G 65531 (0xFFFB) 20G2G 65534 (0xFFFE) 20G4G)
            /// </summary>
            Vals.Clear();
            Vals.Add((int)sensorType);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_BOARD_TYPE_REGISTER, Vals);

            if (sensorType == SensorTypes.ST_20G2G || sensorType == SensorTypes.ST_20G4G)
            {
                Vals.Clear();
                Vals.Add(0xFFFB);
                await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALGORITHM_REGISTER, Vals);
            }

            /// <summary>
            /// Save configuration registers
            /// This command is to be preceded by unlocking writing all the configuration registers by writing 0x57 to the system control register (0xA0). 
            /// Within 1 second write 0x50 to the system control register to save the configurations.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Unlocks calibration, writes the six sensitivities as twelve registers starting at
        /// A1S1_SENS_HIGH, then saves. The dictionary must contain all six axes; a missing one
        /// makes the indexer throw KeyNotFoundException after the unlock has been sent but before
        /// any sensitivity is written.
        /// </summary>
        public void WriteSensitivityInfo(int SensorRtu, Dictionary<Axis, float> NewSensitivities)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock calibration registers to program sensitivity 
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to write new sensitivities.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);

            /// <summary>
            /// Write sensitivities to corresponding registers
            /// </summary>
            Vals.Clear();
            // Each call appends two registers, so the batch is 12 registers, in the order A1S1,
            // A2S1, A3S1, A1S2, A2S2, A3S2 that ReadSensitivityInfo decodes.
            AddSensitivity(Vals, NewSensitivities[Axis.A1S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A2S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A3S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A1S2]);
            AddSensitivity(Vals, NewSensitivities[Axis.A2S2]);
            AddSensitivity(Vals, NewSensitivities[Axis.A3S2]);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_SENS_HIGH, Vals);

            /// <summary>
            /// Save calibration registers
            /// This command is to be preceded by unlocking writing all the calibration registers by writing 0x58 to the system control register (0xA0). 
            /// Within 1 second write 0x59 to the system control register to save the calibration.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CALIBRATION);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Async form of WriteSensitivityInfo; the same six axes must be present and the same
        /// register order is used.
        /// </summary>
        public async Task WriteSensitivityInfoAsync(int SensorRtu, Dictionary<Axis, float> NewSensitivities)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock calibration registers to program sensitivity 
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to write new sensitivities.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            /// <summary>
            /// Write sensitivities to corresponding registers
            /// </summary>
            Vals.Clear();
            AddSensitivity(Vals, NewSensitivities[Axis.A1S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A2S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A3S1]);
            AddSensitivity(Vals, NewSensitivities[Axis.A1S2]);
            AddSensitivity(Vals, NewSensitivities[Axis.A2S2]);
            AddSensitivity(Vals, NewSensitivities[Axis.A3S2]);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_SENS_HIGH, Vals);

            /// <summary>
            /// Save calibration registers
            /// This command is to be preceded by unlocking writing all the calibration registers by writing 0x58 to the system control register (0xA0). 
            /// Within 1 second write 0x59 to the system control register to save the calibration.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CALIBRATION);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Splits a float into two 16-bit registers, high word first, the inverse of the decoding
        /// in the read methods: 1.0f gives bytes 00 00 80 3F from BitConverter on a little-endian
        /// machine, so it appends 0x3F80 and then 0x0000.
        /// </summary>
        private void AddSensitivity(List<int> Vals, float Sesivity)
        {
            byte[] values;
            int h, l;
            values = BitConverter.GetBytes(Sesivity);
            h = 0;
            h |= values[3] << 8;
            h |= values[2];
            l = 0;
            l |= values[1] << 8;
            l |= values[0];
            Vals.Add(h);
            Vals.Add(l);
        }

        /// <summary>
        /// Unlocks calibration, checks status and reads twelve registers, each step wrapped in
        /// RunOperationWithRetries, so with maxRetries 1 every write or read is tried up to twice
        /// and IsCancelled is checked before each try. Returns a new dictionary holding all six
        /// axes.
        /// </summary>
        public Dictionary<Axis, float> ReadSensitivityInfo(int SensorRtu, int maxRetries = 1, 
            Func<bool> IsCancelled = null, int delay = 500)
        {
            List<int> Vals = new List<int>();


            /// <summary>
            /// Unlock calibration registers to read sensitivities
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to read sensitivities.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            RunOperationWithRetries(() => {
                WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            }, maxRetries, IsCancelled, "Unlocking Calibration", delay);

            CheckStatusRegister(SensorRtu, maxRetries, IsCancelled, delay);

            /// <summary>
            /// Read sensitivities from device
            /// </summary>
            Dictionary<Axis, float> SsInfo = new Dictionary<Axis, float>();
            // The lambda assigns the captured Vals, so after it returns Vals holds the twelve
            // registers from the successful attempt rather than the one-value unlock list.
            RunOperationWithRetries(() => {
                Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_SENS_HIGH, 12);
            }, maxRetries, IsCancelled, "Reading Calibration", delay);
            
            // Floats are decoded in the order they were written, two registers each, so i runs
            // from 0 to 12.
            int i = 0;
            // Reconstruct sensitivities

            byte[] values = new byte[4];
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A1S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A2S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A3S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A1S2, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A2S2, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A3S2, BitConverter.ToSingle(values, 0));

            return SsInfo;
        }

        /// <summary>
        /// Async form of ReadSensitivityInfo with the same retries, cancellation checks and
        /// decoding order.
        /// </summary>
        public async Task<Dictionary<Axis, float>> ReadSensitivityInfoAsync(int SensorRtu, int maxRetries = 1,
            Func<bool> IsCancelled = null, int delay = 500)
        {
            List<int> Vals = new List<int>();


            /// <summary>
            /// Unlock calibration registers to read sensitivities
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to read sensitivities.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            // The lambda is awaited inside RunOperationWithRetriesAsync, so a failed write is
            // caught there and retried after delay.
            await RunOperationWithRetriesAsync(async () => {
                await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            }, maxRetries, IsCancelled, "Unlocking Calibration", delay);

            await CheckStatusRegisterAsync(SensorRtu, maxRetries, IsCancelled, delay);

            /// <summary>
            /// Read sensitivities from device
            /// </summary>
            Dictionary<Axis, float> SsInfo = new Dictionary<Axis, float>();
            await RunOperationWithRetriesAsync(async () => {
                Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_SENS_HIGH, 12);
            }, maxRetries, IsCancelled, "Reading Calibration", delay);

            int i = 0;
            // Reconstruct sensitivities

            byte[] values = new byte[4];
            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A1S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A2S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A3S1, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A1S2, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A2S2, BitConverter.ToSingle(values, 0));

            values[3] = (byte)(Vals[i] >> 8);
            values[2] = (byte)(Vals[i++]);
            values[1] = (byte)(Vals[i] >> 8);
            values[0] = (byte)(Vals[i++]);
            SsInfo.Add(Axis.A3S2, BitConverter.ToSingle(values, 0));

            return SsInfo;
        }

        /// <summary>
        /// Same unlock, write, save sequence as WriteSensitivityInfo, but each zero level takes one
        /// register, so six registers are written starting at A1S1_ZERO_LEVEL; all six axes must be
        /// in the dictionary.
        /// </summary>
        public void WriteZeroLevelsInfo(int SensorRtu, Dictionary<Axis, int> NewZeroLevels)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock calibration registers to program Zero levels 
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to write new zero levels.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);

            /// <summary>
            /// Write Zero levels to corresponding registers
            /// </summary>
            Vals.Clear();
            // The order must match ReadZeroLevelsInfo, which maps registers 0 to 5 back to the
            // same six axes.
            Vals.Add(NewZeroLevels[Axis.A1S1]);
            Vals.Add(NewZeroLevels[Axis.A2S1]);
            Vals.Add(NewZeroLevels[Axis.A3S1]);
            Vals.Add(NewZeroLevels[Axis.A1S2]);
            Vals.Add(NewZeroLevels[Axis.A2S2]);
            Vals.Add(NewZeroLevels[Axis.A3S2]);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_ZERO_LEVEL, Vals);

            /// <summary>
            /// Save calibration registers
            /// This command is to be preceded by unlocking writing all the calibration registers by writing 0x58 to the system control register (0xA0). 
            /// Within 1 second write 0x59 to the system control register to save the calibration.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CALIBRATION);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            CheckStatusRegister(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Async form of WriteZeroLevelsInfo with the same register order.
        /// </summary>
        public async Task WriteZeroLevelsInfoAsync(int SensorRtu, Dictionary<Axis, int> NewZeroLevels)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock calibration registers to program Zero levels 
            /// Write the code 0x58 to the system control register (0xA0) to unlock the calibration registers to write new zero levels.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            /// <summary>
            /// Write Zero levels to corresponding registers
            /// </summary>
            Vals.Clear();
            Vals.Add(NewZeroLevels[Axis.A1S1]);
            Vals.Add(NewZeroLevels[Axis.A2S1]);
            Vals.Add(NewZeroLevels[Axis.A3S1]);
            Vals.Add(NewZeroLevels[Axis.A1S2]);
            Vals.Add(NewZeroLevels[Axis.A2S2]);
            Vals.Add(NewZeroLevels[Axis.A3S2]);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_ZERO_LEVEL, Vals);

            /// <summary>
            /// Save calibration registers
            /// This command is to be preceded by unlocking writing all the calibration registers by writing 0x58 to the system control register (0xA0). 
            /// Within 1 second write 0x59 to the system control register to save the calibration.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CALIBRATION);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);

            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Reads the six zero-level registers and maps them by position to the axes in the order
        /// they are written.
        /// </summary>
        public Dictionary<Axis, int> ReadZeroLevelsInfo(int SensorRtu)
        {
            var ZeroLevelsInfo = new Dictionary<Axis, int>();
            List<int> Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_ZERO_LEVEL, 6);
            ZeroLevelsInfo.Add(Axis.A1S1, Vals[0]);
            ZeroLevelsInfo.Add(Axis.A2S1, Vals[1]);
            ZeroLevelsInfo.Add(Axis.A3S1, Vals[2]);
            ZeroLevelsInfo.Add(Axis.A1S2, Vals[3]);
            ZeroLevelsInfo.Add(Axis.A2S2, Vals[4]);
            ZeroLevelsInfo.Add(Axis.A3S2, Vals[5]);
            return ZeroLevelsInfo;
        }

        public async Task<Dictionary<Axis, int>> ReadZeroLevelsInfoAsync(int SensorRtu)
        {
            var ZeroLevelsInfo = new Dictionary<Axis, int>();
            List<int> Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_A1S1_ZERO_LEVEL, 6);
            ZeroLevelsInfo.Add(Axis.A1S1, Vals[0]);
            ZeroLevelsInfo.Add(Axis.A2S1, Vals[1]);
            ZeroLevelsInfo.Add(Axis.A3S1, Vals[2]);
            ZeroLevelsInfo.Add(Axis.A1S2, Vals[3]);
            ZeroLevelsInfo.Add(Axis.A2S2, Vals[4]);
            ZeroLevelsInfo.Add(Axis.A3S2, Vals[5]);
            return ZeroLevelsInfo;
        }

        /// <summary>
        /// The register's high byte is the id and the low byte the revision, printed with two
        /// digits: 0x0312 gives "3.18" and 0x0305 gives "3.05".
        /// </summary>
        public string ReadSensorFirmwareVersion(int SensorRtu)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_INFO, 1);
            int Id = Vals[0] >> 8;
            int Rev = Vals[0] & 0xFF;
            return String.Format("{0}.{1:00}", Id, Rev);
        }

        public async Task<string> ReadSensorFirmwareVersionAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_INFO, 1);
            int Id = Vals[0] >> 8;
            int Rev = Vals[0] & 0xFF;
            return String.Format("{0}.{1:00}", Id, Rev);
        }

        /// <summary>
        /// Same split as ReadSensorFirmwareVersion, but the id is also stored in _FirmwareId, which
        /// changes how later captures, sample offsets and async temperature reads are handled.
        /// </summary>
        public void ReadSensorFirmwareIdAndRev(int SensorRtu, out int Id, out int Rev)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_INFO, 1);
            Id = Vals[0] >> 8;
            Rev = Vals[0] & 0xFF;
            _FirmwareId = Id;
        }

        /// <summary>
        /// Async form returning (Id, Rev) and likewise storing the id in _FirmwareId.
        /// </summary>
        public async Task<Tuple<int, int>> ReadSensorFirmwareIdAndRevAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_INFO, 1);
            int Id = Vals[0] >> 8;
            int Rev = Vals[0] & 0xFF;
            _FirmwareId = Id;
            return new Tuple<int, int>(Id, Rev);
        }

        public async Task<int> ReadAirVibeSoftwareRevisionAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.AIRVIBE_MBMAP_REG_SOFTWARE_REVISION, 1);
            return Vals[0];
        }

        public async Task<int> ReadAirVibeSoftwareBuildAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.AIRVIBE_MBMAP_REG_SOFTWARE_BUILD, 1);
            return Vals[0];
        }

        /// <summary>
        /// Combines two registers with the first as the upper 16 bits: 0x0001 and 0x0002 give
        /// 0x00010002, which is 65538; a first register of 0x8000 or more yields a negative int.
        /// </summary>
        public void ReadSensorSerial(int SensorRtu, out int Serial)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_HUIDL, 2);
            Serial = 0;
            Serial |= Vals[0] << 16;
            Serial |= Vals[1];
        }

        public async Task<int> ReadSensorSerialAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_HUIDL, 2);
            int Serial = 0;
            Serial |= Vals[0] << 16;
            Serial |= Vals[1];
            return Serial;
        }

        /// <summary>
        /// Only sets the flag; a cycle already running completes, and the loop starts sleeping in
        /// one-second steps from its next iteration.
        /// </summary>
        public void PausePolling()
        {
            _IsCommPaused = true;
        }

        public void ResumePolling()
        {
            _IsCommPaused = false;
        }

        public Boolean IsPollingPaused
        {
            get { return _IsCommPaused; }
        }

        /// <summary>
        /// Creates and starts a new worker running DoComm each time it is called; cancellation
        /// support is enabled so StopPolling and KillPolling can request it.
        /// </summary>
        public void StartPolling()
        {
            _CommThread = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
            };

            _CommThread.DoWork += new DoWorkEventHandler(DoComm);
            _CommThread.RunWorkerAsync();
        }

        /// <summary>
        /// Only requests cancellation; the loop notices it at the top of an iteration or at a
        /// CheckCancelation call, and disconnects as it exits.
        /// </summary>
        public void StopPolling()
        {
            if (_CommThread == null)
                return;

            if (_CommThread.IsBusy)
                _CommThread.CancelAsync();
        }

        /// <summary>
        /// Requests cancellation, detaches DoComm, disposes and forgets the worker and disconnects
        /// at once, without waiting for a running cycle to finish.
        /// </summary>
        public void KillPolling()
        {
            if (_CommThread == null)
                return;

            _CommThread.CancelAsync();

            _CommThread.DoWork -= new DoWorkEventHandler(DoComm);

            _CommThread.Dispose();
            _CommThread = null;

            Disconnect();
        }

        /// <summary>
        /// BackgroundWorker needs a synchronous handler, so this blocks the worker thread until the
        /// async loop ends; exceptions that escape the loop reach the worker wrapped in an
        /// AggregateException.
        /// </summary>
        void DoComm(object sender, DoWorkEventArgs e) => DoCommAsync(sender, e).Wait();

        /// <summary>
        /// Main polling loop: it runs until cancellation, performs one capture per cycle and
        /// reaches the device only through the helper methods.
        /// </summary>
        async Task DoCommAsync(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker Worker = sender as BackgroundWorker;
            List<Axis> AxisInWave = new List<Axis>();
           

            // Start of the current temperature interval; temperature is read once more than five
            // seconds have passed, and the interval then restarts.
            DateTime StartTime = DateTime.Now;
            string MsgString = "";

            while (true)
            {
                // Cancellation is checked first, so a paused or idle loop still exits within about
                // a second.
                if (Worker.CancellationPending)
                {
                    OnSendMessage(new SendMessageEventArgs("Cancellation of comm thread."));
                    e.Cancel = true;
                    break;
                }

                // While paused the loop only sleeps and rechecks cancellation and the flag each
                // second; it sends nothing to the device.
                if (_IsCommPaused)
                {
                    await Task.Delay(1000);
                    continue;
                }

                // A 50 ms pause separates each active cycle from the one before.
                await Task.Delay(50);

                // With no sensor chosen yet the loop idles in one-second steps.
                if (SensorToPoll == null)
                {
                    await Task.Delay(1000);
                    continue;
                }

                // Works on a clone so changes another thread makes to SensorToPoll mid-cycle
                // cannot mix old and new parameters within one capture.
                SensorPollInfo spi = (SensorPollInfo)SensorToPoll.Clone();

                if (Mode == OperationMode.Simulator)
                {
                    try
                    {
                        CheckCancelation(Worker);

                        // A negative Rtu means no valid sensor is set: the loop reports it and
                        // waits a second before checking again.
                        if (spi.Rtu < 0)
                        {
                            OnSendMessage(new SendMessageEventArgs("Bad RTU. Wait...."));
                            await Task.Delay(1000);
                            continue;
                        }

                        /// <summary>
                        /// Simulate data for time waveform
                        /// </summary>
                        List<double> simulatedData = GenData(spi);

                        /// <summary>
                        /// Process simulated data
                        /// </summary>
                        OnDataReceived(new DataReceivedEventArgs(spi, DateTime.Now, simulatedData));

                        /// <summary>
                        /// Simulate temperature
                        /// </summary>
                        double ValueC = 25.5;

                        OnTemperatureReceived(new TemperatureReceivedEventArgs(ValueC));
                    }
                    catch (ElsaviaComCommThreadCanceledException)
                    {
                        e.Cancel = true;
                        return;
                    }
                    catch (Exception ex)
                    {
                        string ExceptionText = string.Format("Reading Data for Sensor RTU #{0} failed.", spi.Rtu);
                        OnSendMessage(new SendMessageEventArgs(ExceptionText, ex));
                    }

                    // Each simulator cycle ends with a one-second pause, whether generation
                    // succeeded or failed.
                    await Task.Delay(1000);
                }
                else // Real Device Mode
                {
                    try
                    {
                        // Reconnects lazily: after any Disconnect in the catch blocks below, the
                        // next cycle builds a new client here, and a failure here is handled by
                        // the general catch.
                        if (_MBClient == null || !_MBClient.Connected)
                        {
                            Connect();
                        }

                        if (spi.Rtu < 0)
                        {
                            OnSendMessage(new SendMessageEventArgs("Bad RTU. Wait...."));
                            await Task.Delay(1000);
                            continue;
                        }

                        #region Update AirVibe interface things
                        // A pending acceleration-level write runs before the capture; its flag is
                        // cleared on both the clone and SensorToPoll so it runs once, and the
                        // completion event fires whether the write succeeded or not.
                        if (spi.UpdateAirVibeAccLevel)
                        {
                            OnSendMessage(new SendMessageEventArgs("Update AirVibe Acceleration Level ...."));
                            try
                            {
                                await WriteAirVibeAccelerationLevelAsync(spi);
                                OnSendMessage(new SendMessageEventArgs("Update AirVibe Acceleration Completed"));
                            }
                            catch
                            {
                                OnSendMessage(new SendMessageEventArgs("ERROR: Update AirVibe Acceleration failed"));
                            }

                            spi.UpdateAirVibeAccLevel = false;
                            SensorToPoll.UpdateAirVibeAccLevel = false;
                            AccLevelUpdateCompleted?.Invoke(this, new EventArgs());
                        }
                        // Same one-shot handling for the hardware filter, with a failure only
                        // reported as a message.
                        if (spi.UpdateAirVibeHardwareFilter)
                        {
                            try { await WriteAirVibeHardwareFilterAsync(spi); }
                            catch { OnSendMessage(new SendMessageEventArgs("ERROR: Update AirVibe Hardware Filter failed")); }
                            spi.UpdateAirVibeHardwareFilter = false;
                            SensorToPoll.UpdateAirVibeHardwareFilter = false;
                            HwFilterUpdateCompleted?.Invoke(this, new EventArgs());
                        }
                        #endregion

                        MsgString = String.Format("Setup polling for sensor RTU #{0}", spi.Rtu);
                        OnSendMessage(new SendMessageEventArgs(MsgString));

                        MsgString = string.Format("Time = {0}ms, Samples = {1}, Axis = #{2}", spi.Time, spi.Samples, spi.Axis);
                        OnSendMessage(new SendMessageEventArgs(MsgString));

                        // Set Time and Samples
                        OnSendMessage(new SendMessageEventArgs("Set capturing parameters ...."));
                        // The order is required: capture parameters, then axis and start command,
                        // then waiting for the done status, then reading the samples.
                        await SetCapturingParametersAsync(spi);

                        // Start Capturing Data For Specified Axis
                        OnSendMessage(new SendMessageEventArgs("Starting capturing data ...."));
                        await StartCapturingDataAsync(spi);

                        // Taken after the start command has been sent and passed with the data as
                        // the capture's timestamp.
                        DateTime ReqStart = DateTime.Now;

                        // Wait while Data is ready
                        OnSendMessage(new SendMessageEventArgs("Wait when data is ready ...."));
                        // Waits until the capture status reports done; an idle status more than
                        // ten times throws, and the general catch reports it and disconnects.
                        await WaitDataIsReadyAsync(spi.Rtu);

                        // Read Data
                        OnSendMessage(new SendMessageEventArgs("Reading data ...."));
                        // Reads the samples ReadDataAsync selects for the axis; the worker is
                        // passed so a pending cancellation stops the read between chunks.
                        List<double> RxedData = await ReadDataAsync(Worker, spi);

                        // Process Data
                        OnSendMessage(new SendMessageEventArgs("Process data ....")); 
                        OnDataReceived(new DataReceivedEventArgs(spi, ReqStart, RxedData));
                        // Temperature is read only when more than five seconds have passed since
                        // StartTime, which is first set when the loop starts.
                        if ((DateTime.Now - StartTime).TotalSeconds > 5)
                        {
                            // Read Temperature
                            OnSendMessage(new SendMessageEventArgs("Reading temperature ...."));
                            float tempC = await ReadTemperatureAsync(spi.Rtu);

                            // Process Temperature
                            OnSendMessage(new SendMessageEventArgs("Processing temperature ...."));
                            OnTemperatureReceived(new TemperatureReceivedEventArgs(tempC));
                            StartTime = DateTime.Now;
                        }

                        OnSendMessage(new SendMessageEventArgs("Time Waveform Snapshot capturing finished."));

                        // A one-second pause ends each successful cycle.
                        await Task.Delay(1000);

                    }
                    catch (ElsaviaComCommThreadCanceledException)
                    {
                        // A cancellation raised from inside a cycle disconnects and ends the loop;
                        // e.Cancel marks the worker's result as cancelled.
                        OnSendMessage(new SendMessageEventArgs("ElsaviaComCommThreadCanceledException catched."));
                        Disconnect();
                        e.Cancel = true;
                        return;
                    }
                    catch (ModbusExceptionException mb)
                    {
                        string ExceptionText = "";

                        // Code 6 is handled as the sensor being busy with another client: the loop
                        // waits 150 steps of 100 ms, about 15 seconds, checking cancellation at
                        // each step, and then starts a new cycle without disconnecting.
                        if(mb.Code == 0x06)
                        {
                            // Try to Read Again
                            ExceptionText = string.Format("Sensor is busy by another client. Wait and try again ...");
                            OnSendMessage(new SendMessageEventArgs(ExceptionText, mb));

                            int Count = 0;
                            while(Count++ < 150)
                            {
                                CheckCancelation(Worker);
                                await Task.Delay(100);
                            }

                            continue;
                        }                        
                        // Any other Modbus exception is reported and the client is dropped, so the
                        // next cycle reconnects.
                        ExceptionText = string.Format("Reading Data for Sensor RTU #{0} failed.", spi.Rtu);
                        OnSendMessage(new SendMessageEventArgs(ExceptionText, mb));
                        Disconnect();
                    }
                    catch (Exception ex)
                    {
                        // Only failures that leave an existing client not connected count toward
                        // the connection limit; a failed Connect leaves the new client set but not
                        // connected, so it counts too.
                        if (_MBClient != null && !_MBClient.Connected)
                            _commFailureCount++;

                        string ExceptionText = string.Format("Reading Data for Sensor RTU #{0} failed.", spi.Rtu);
                        OnSendMessage(new SendMessageEventArgs(ExceptionText, ex));
                        Disconnect();
                    }

                    // Checked after every real-device cycle: more than 10 consecutive code-4
                    // failures produce one warning carrying an exception whose Code is 1, and the
                    // count starts over.
                    if (_mbFailureCount > ModbusFailureLimit) // Consecutive modbus failures
                    {
                        var ex = new ElsaviaComCommException
                        {
                            Code = 1
                        };
                        string MsgText = String.Format("Sensor with RTU #{0} returned {1} consecutive Modbus exceptions.\n", spi.Rtu, _mbFailureCount);
                        MsgText += "It is possible that polled sensor is not reachable or CAN interface not reliable.\n";
                        MsgText += "Please check sensor with RTU #" + spi.Rtu;
                        OnSendMessage(new SendMessageEventArgs(MsgText, ex));
                        _mbFailureCount = 0;
                    }

                    // The fourth counted connection failure, one more than TcpFailureLimit,
                    // produces a message that asks the user to choose; the loop itself keeps
                    // retrying and only resets the count.
                    if (_commFailureCount > TcpFailureLimit) // Consecutive connection failures
                    {
                        string MsgText = String.Format("Couldn't connect to device after {0} attempts.\n", _commFailureCount);
                        MsgText += "Possible reasons:\n";
                        MsgText += "- the device is not powered\n";
                        MsgText += "- Ethernet cable is not plugged\n";
                        MsgText += "- ELSAVIA Server failed\n";
                        MsgText += "\n";
                        MsgText += "Do you want to continue try to connect device or stop communication?\n";
                        MsgText += "Yes - continue try to connect\n";
                        MsgText += "No - disconnect and stop communication";

                        OnSendMessage(new SendMessageEventArgs(MsgText, new ElsaviaComConnectException()));
                        _commFailureCount = 0;
                    }

                } // Real Device Mode End
            }

            OnSendMessage(new SendMessageEventArgs("DoComm thread exited."));
            Disconnect();
        }

        #region AirVibe

        /// <summary>
        /// Both AirVibe reads return the raw single register.
        /// </summary>
        public async Task<int> ReadAirVibeAccelerationLevelAsync(int Rtu)
        {
            var Vals = await ReadBatchRegistersAsync(Rtu, ModbusMap.AIRVIBE_MBMAP_REG_ACC_LEVEL, 1);
            return Vals[0];
        }

        public async Task<int> ReadAirVibeHardwareFilterAsync(int Rtu)
        {
            var Vals = await ReadBatchRegistersAsync(Rtu, ModbusMap.AIRVIBE_MBMAP_REG_HARDWARE_FILTER, 1);
            return Vals[0];
        }

        /// <summary>
        /// Unlocks the configuration registers, writes the acceleration level from spi and saves,
        /// with a status check after the unlock and after the save; the unlock and level writes are
        /// awaited, while the save and the checks use the sync helpers.
        /// </summary>
        public async Task WriteAirVibeAccelerationLevelAsync(SensorPollInfo spi)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock configuration registers 
            /// Write the code 0x57 to the system control register (0xA0) to unlock the configuration registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS);
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(spi.Rtu, 1, null, 500);

            // Write the Configuration
            Vals.Clear();
            Vals.Add(spi.AirVibeAccLevel);
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.AIRVIBE_MBMAP_REG_ACC_LEVEL, Vals);

            // Save configuration
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS);
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(spi.Rtu, 1, null, 500);
        }

        /// <summary>
        /// Same unlock, write, save sequence as WriteAirVibeAccelerationLevelAsync, writing
        /// spi.AirVibeHardwareFilter to the hardware filter register.
        /// </summary>
        public async Task WriteAirVibeHardwareFilterAsync(SensorPollInfo spi)
        {
            List<int> Vals = new List<int>();

            /// <summary>
            /// Unlock configuration registers 
            /// Write the code 0x57 to the system control register (0xA0) to unlock the configuration registers.
            /// This sequence is followed to avoid unintentional erasing of calibration and configuration data.
            /// </summary>
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS);
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(spi.Rtu, 1, null, 500);

            // Write the Configuration
            Vals.Clear();
            Vals.Add(spi.AirVibeHardwareFilter);
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.AIRVIBE_MBMAP_REG_HARDWARE_FILTER, Vals);

            // Save configuration
            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS);
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(spi.Rtu, 1, null, 500);
        }
        #endregion

        #region Capturing Data
        /// <summary>
        /// Writes the capture time, then the sample count split into high and low 16-bit registers.
        /// The minimum time is taken from ModbusFailureLimit, so a Time below 10 throws before
        /// anything is written. For 100000 samples the high register gets 1 and the low register
        /// 34464, since 65536 + 34464 = 100000.
        /// </summary>
        public void SetCapturingParameters(SensorPollInfo spi)
        {
            if (spi.Time < ModbusFailureLimit)
                throw new ArgumentOutOfRangeException("Requested Time is too small (less then 10 milliseconds)");

            // One list is reused for all three writes, with its single value replaced before each.
            List<int> Vals = new List<int>() { spi.Time };
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_TIME, Vals);

            Vals[0] = spi.Samples >> 16;
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_SIZE_HIGH, Vals);

            Vals[0] = spi.Samples & 0xFFFF;
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_SIZE_LOW, Vals);
        }

        /// <summary>
        /// Async form of SetCapturingParameters with the same minimum time and high and low split.
        /// </summary>
        public async Task SetCapturingParametersAsync(SensorPollInfo spi)
        {
            if (spi.Time < ModbusFailureLimit)
                throw new ArgumentOutOfRangeException("Requested Time is too small (less then 10 milliseconds)");

            List<int> vals = new List<int>() { spi.Time };
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_TIME, vals);

            vals[0] = spi.Samples >> 16;
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_SIZE_HIGH, vals);

            vals[0] = spi.Samples & 0xFFFF;
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CAPTURE_SIZE_LOW, vals);
        }


        /// <summary>
        /// Writes the axis number and then the start command. For firmware other than AirVibe, axis
        /// values of 8 or more become A123_S1 and values of 3 or less become A123_S2, while values
        /// in between are written unchanged; AirVibe gets the axis as requested.
        /// </summary>
        public void StartCapturingData(SensorPollInfo spi)
        {
            Axis Ax = spi.Axis;

            if (_FirmwareId != FirmwareId.AirVibeSensor)
            {
                if ((int)Ax >= 8) Ax = Axis.A123_S1;
                if ((int)Ax <= 3) Ax = Axis.A123_S2;
            }

            List<int> Vals = new List<int>() { (int)Ax };
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_AXIS_NUMBER, Vals);

            Vals[0] = ModbusMap.ELSAVIA_MBMAP_START_CAPTURE;
            WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CONTROL_CAPTURE, Vals);
        }

        /// <summary>
        /// Async form of StartCapturingData with the same axis remapping.
        /// </summary>
        public async Task StartCapturingDataAsync(SensorPollInfo spi)
        {
            Axis Ax = spi.Axis;

            if (_FirmwareId != FirmwareId.AirVibeSensor)
            {
                if ((int)Ax >= 8) Ax = Axis.A123_S1;
                if ((int)Ax <= 3) Ax = Axis.A123_S2;
            }

            List<int> WriteValue = new List<int>() { (int)Ax };
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_AXIS_NUMBER, WriteValue);

            WriteValue[0] = ModbusMap.ELSAVIA_MBMAP_START_CAPTURE;
            await WriteBatchRegistersAsync(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_CONTROL_CAPTURE, WriteValue);
        }

        /// <summary>
        /// Polls the capture status until it is neither in progress nor idle. In progress is polled
        /// again at once; idle is tolerated up to 10 times with a 10 ms sleep each, and the 11th
        /// idle reading throws. Any other value ends the loop and must be the done value, or an
        /// InvalidOperationException names it.
        /// </summary>
        public void WaitDataIsReady(int Rtu)
        {
            List<int> Vals = new List<int>();
            int IdleCounter = 0;

            while (true)
            {
                Vals = ReadBatchRegisters(Rtu, ModbusMap.ELSAVIA_MBMAP_REG_STATUS_CAPTURE, 1);
                if (Vals[0] == ModbusMap.ELSAVIA_MBMAP_CAPTURING_INPROGRESS)
                continue;

                if (Vals[0] == ModbusMap.ELSAVIA_MBMAP_CAPTURING_IDLE)
                {
                    IdleCounter++;

                    if (IdleCounter > ModbusFailureLimit)
                    {
                        throw new InvalidOperationException(String.Format("Invalid Capturing Status Value [{0}]", Vals[0]));
                    }

                    Thread.Sleep(ModbusFailureLimit);
                    continue;
                }

                break; // DONE

            }

            if (Vals[0] != ModbusMap.ELSAVIA_MBMAP_CAPTURING_DONE)
                throw new InvalidOperationException(String.Format("Invalid Capturing Status Value [{0}]", Vals[0]));
        }

        /// <summary>
        /// Async form of WaitDataIsReady; the idle sleeps use Task.Delay so the thread is not
        /// blocked.
        /// </summary>
        public async Task WaitDataIsReadyAsync(int Rtu)
        {
            List<int> Vals = new List<int>();
            Int32 IdleCounter = 0;

            while (true)
            {
                Vals = await ReadBatchRegistersAsync(Rtu, ModbusMap.ELSAVIA_MBMAP_REG_STATUS_CAPTURE, 1);
                if (Vals[0] == ModbusMap.ELSAVIA_MBMAP_CAPTURING_INPROGRESS)
                    continue;

                if (Vals[0] == ModbusMap.ELSAVIA_MBMAP_CAPTURING_IDLE)
                {
                    IdleCounter++;

                    if (IdleCounter > ModbusFailureLimit)
                    {
                        throw new InvalidOperationException(String.Format("Invalid Capturing Status Value [{0}]", Vals[0]));
                    }

                    await Task.Delay(ModbusFailureLimit);
                    continue;
                }

                break; // DONE

            }

            if (Vals[0] != ModbusMap.ELSAVIA_MBMAP_CAPTURING_DONE)
                throw new InvalidOperationException(String.Format("Invalid Capturing Status Value [{0}]", Vals[0]));
        }

        /// <summary>
        /// Chooses how many samples to read and where they start. A123_S1 and A123_S2 read all
        /// three axes, 3 x Samples from the beginning. For firmware other than AirVibe, a single
        /// axis 2 or 3 starts at Samples or 2 x Samples: with 2048 samples, A3S1 reads 2048 values
        /// from offset 4096. Axis 1, and every single axis on AirVibe, starts at 0.
        /// </summary>
        public List<double> ReadData(BackgroundWorker Worker, SensorPollInfo spi)
        {
            int SamplesToRead = spi.Samples;
            int offset = 0;

            if ((spi.Axis == Axis.A123_S1) || (spi.Axis == Axis.A123_S2))
            {
                SamplesToRead = SamplesToRead * 3;
            }
            else
            {
                if (_FirmwareId != FirmwareId.AirVibeSensor)
                {
                    if ((spi.Axis == Axis.A2S2) || (spi.Axis == Axis.A2S1) || (spi.Axis == Axis.A2))
                        offset = SamplesToRead;
                    else if ((spi.Axis == Axis.A3S2) || (spi.Axis == Axis.A3S1) || (spi.Axis == Axis.A3))
                        offset = 2 * SamplesToRead;
                }
            }

            return ReadData(Worker, spi, offset, SamplesToRead);
        }

        /// <summary>
        /// Async form of ReadData with the same sample count and offset choice, passing only
        /// spi.Rtu onward.
        /// </summary>
        public async Task<List<double>> ReadDataAsync(BackgroundWorker Worker, SensorPollInfo spi)
        {
            int SamplesToRead = spi.Samples;
            int offset = 0;

            if ((spi.Axis == Axis.A123_S1) || (spi.Axis == Axis.A123_S2))
            {
                SamplesToRead = SamplesToRead * 3;
            }
            else
            {
                if (_FirmwareId != FirmwareId.AirVibeSensor)
                {
                    if ((spi.Axis == Axis.A2S2) || (spi.Axis == Axis.A2S1) || (spi.Axis == Axis.A2))
                        offset = SamplesToRead;
                    else if ((spi.Axis == Axis.A3S2) || (spi.Axis == Axis.A3S1) || (spi.Axis == Axis.A3))
                        offset = 2 * SamplesToRead;
                }
            }

            return await ReadDataAsync(Worker, spi.Rtu, offset, SamplesToRead);
        }


        /// <summary>
        /// Runs each step once, with a cancellation callback that never cancels and a 500 ms delay.
        /// </summary>
        public List<double> ReadData(BackgroundWorker worker, SensorPollInfo spi, int offset, int samplesCount)
        {
            return ReadDataWithRetries(worker, spi, offset, samplesCount, 1 , () => { return false; }, 500);
        }

        public Task<List<double>> ReadDataAsync(BackgroundWorker worker, int rtu, Int32 offset, int samplesCount)
        {
            return ReadDataWithRetriesAsync(worker, rtu, offset, samplesCount, 1, () => { return false; }, 500);
        }

        /// <summary>
        /// Runs operation until it succeeds, trying it maxRetries + 1 times in all. With maxRetries
        /// 1, attempt 1 fails and sleeps for delay; attempt 2 fails and, now greater than
        /// maxRetries, rethrows. IsCancelled is checked before each attempt and throws
        /// OperationCanceledException.
        /// </summary>
        private void RunOperationWithRetries(Action operation, int maxRetries = 1, 
            Func<bool>IsCancelled  = null,
            string description = null,
            int delay = 500)
        {
            int currentAttempt = 0;
            // currentAttempt is incremented in the loop test, so inside the body it is 1 on the
            // first try.
            while (currentAttempt++ <= maxRetries)
            {
                if (IsCancelled != null  && IsCancelled())
                    throw new OperationCanceledException();

                try
                {
                    if (description != null)
                    {
                        OnSendMessage(new SendMessageEventArgs($"{description}. [Attempt #{currentAttempt}]..."));
                    }
                    operation();
                }
                catch (Exception ex)
                {
                    if (currentAttempt > maxRetries)
                        throw ex;

                    if (delay > 0)
                        Thread.Sleep(delay);
                    continue;
                }
                // Reached only after operation returns normally.
                break;
            }
        }

        /// <summary>
        /// Async form with the same counting and cancellation check; a successful attempt returns
        /// at once, and a failed one waits with Task.Delay before the next try.
        /// </summary>
        private async Task RunOperationWithRetriesAsync(
            Func<Task> operation, 
            int maxRetries = 1,
            Func<bool> isCancelled = null,
            string description = null,
            int delay = 500)
        {
            int currentAttempt = 0;
            while (currentAttempt++ <= maxRetries)
            {
                if (isCancelled?.Invoke() ?? false)
                    throw new OperationCanceledException();

                try
                {
                    if (description != null)
                    {
                        OnSendMessage(new SendMessageEventArgs($"{description}. [Attempt #{currentAttempt}]..."));
                    }
                    await operation();
                    return;
                }
                catch (Exception ex)
                {
                    if (currentAttempt > maxRetries)
                        throw ex;

                    await Task.Delay(delay);
                }
            }
        }

        /// <summary>
        /// Reads samplesCount samples starting at sample offset. When offset is above 0 it first
        /// sets the data address and loads data, then checks the status. The body reads chunks of
        /// at most ELSAVIA_MBMAP_REG_DATA_COUNT values through ReadDataBlock. On Modbus code 4 it
        /// points the data address at the first sample not yet received, reloads and retries the
        /// same chunk; more than 10 such reloads in a row rethrow. Any other Modbus exception,
        /// including code 10, rethrows at once.
        /// </summary>
        public List<double> ReadDataWithRetries(BackgroundWorker worker, SensorPollInfo spi, Int32 offset, int samplesCount, 
            int maxRetries, Func<bool> IsCancelled, int delay = 500)
        {

            int reloadAttempts = 0;
            List<double> Values = new List<double>();
            List<int> RetValues = new List<int>();

            // Progress starts at zero of samplesCount and is raised again after each successful
            // chunk.
            OnDataReadingProgress(new DataReadingProgressEventArgs(samplesCount, 0));

            // Check the offset
            if (offset > 0)
            {
                /// <summary>
                /// Set DATA ADDRESS
                /// Write the RAM address of the first data of the captured block too look into to the 
                /// data address registers (0x00A1, 0x00A2). The higher 16 bits of the address are written to 
                /// register 0x00A1 and the lower 16 bits of the address are written to register 0x00A2.
                /// </summary>
                var WriteValue = new List<int> { (offset >> 16) & 0xFFFF, offset & 0xFFFF };
                // High and low words go out in one two-register write starting at the high
                // register: offset 70000 writes 1 and then 4464.
                RunOperationWithRetries(() => { 
                    WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_HIGH, WriteValue);
                }, maxRetries, IsCancelled, "Set DATA ADDRESS");

                /// <summary>
                /// LOAD DATA
                /// Write 0x04 to the system control register (0x00A0). This ensures the required data is loaded around
                /// the data address pointed address. The time to load data can vary upto 10s of milli 
                /// seconds depending on the amount of data this was configured to capture.
                /// To check the successful completion of loading the data write 0x03 to 
                /// 0x00A6 (0x00A6 is a read only address). If the loading is not complete then the value at 
                /// register 0x00A6 will be 0x02 else the value will be 0x01.
                /// </summary>
                WriteValue.Clear();
                WriteValue.Add(ModbusMap.ELSAVIA_SYS_CONTROL_LOAD_DATA);
                RunOperationWithRetries(() => {
                    WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, WriteValue);
                }, maxRetries, IsCancelled, "Loading DATA");

                CheckStatusRegister(spi.Rtu, maxRetries, IsCancelled, delay);
            }


            // ------------------------ BODY ---------------------

            // Retrieve the data values
            while (Values.Count < samplesCount)
            {
                // Check for Cancellation first
                if (worker != null)
                    CheckCancelation(worker);

                // The last chunk is whatever remains, so the received count reaches exactly
                // samplesCount.
                int ValuesLeft = samplesCount - Values.Count;
                if (ValuesLeft > ModbusMap.ELSAVIA_MBMAP_REG_DATA_COUNT)
                    ValuesLeft = ModbusMap.ELSAVIA_MBMAP_REG_DATA_COUNT;

                bool NeedReload = false;

                try
                {
                    // Apply correct modbus address 
                    _MBClient.Rtu = (byte)spi.Rtu;

                    // Reads this chunk from the start of the data register window in packets;
                    // failures are not retried inside and reach the catch below.
                    RetValues = ReadDataBlock(ValuesLeft, maxRetries, IsCancelled, delay);
                }
                catch (ModbusExceptionException ex)
                {
                    // Code 10 and every code other than 4 end the read; code 4 asks for a reload
                    // and also counts toward _mbFailureCount, which the polling loop reports on.
                    if (ex.Code == ModbusFailureLimit)
                        throw ex;

                    // Memory read error (modbus exeption code 4)
                    if (ex.Code == 0x04)
                    {
                        if (++reloadAttempts > ModbusFailureLimit)
                            throw ex;
                        NeedReload = true;
                        _mbFailureCount++;
                    }
                    else
                        throw ex;
                }

                /// <summary>
                /// Set DATA ADDRESS
                /// Write the RAM address of the first data of the captured block too look into to the 
                /// data address registers (0x00A1, 0x00A2). The higher 16 bits of the address are written to 
                /// register 0x00A1 and the lower 16 bits of the address are written to register 0x00A2.
                /// </summary>
                if (NeedReload)
                {
                    // The reload writes the high and low address words separately, using offset,
                    // which has already advanced past every chunk received.
                    var WriteValue = new List<int> { (offset >> 16) & 0xFFFF };
                    RunOperationWithRetries(() => {
                        WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_HIGH, WriteValue);
                    }, maxRetries, IsCancelled, "Set DATA ADDRESS HIGH [RELOAD]");

                    WriteValue.Clear();
                    WriteValue.Add(offset & 0xFFFF);
                    RunOperationWithRetries(() => {
                        WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_LOW, WriteValue);
                    }, maxRetries, IsCancelled, "Set DATA ADDRESS LOW [RELOAD]");

                    /// <summary>
                    /// LOAD DATA
                    /// Write 0x04 to the system control register (0x00A0). This ensures the required data is loaded around
                    /// the data address pointed address. The time to load data can vary upto 10s of milli 
                    /// seconds depending on the amount of data this was configured to capture.
                    /// To check the successful completion of loading the data write 0x03 to 
                    /// 0x00A6 (0x00A6 is a read only address). If the loading is not complete then the value at 
                    /// register 0x00A6 will be 0x02 else the value will be 0x01.
                    /// </summary>

                    WriteValue.Clear();
                    WriteValue.Add(ModbusMap.ELSAVIA_SYS_CONTROL_LOAD_DATA);                        
                    RunOperationWithRetries(() => {
                        WriteBatchRegisters(spi.Rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, WriteValue);
                    }, maxRetries, IsCancelled, "LOAD DATA [RELOAD]");

                    CheckStatusRegister(spi.Rtu, maxRetries, IsCancelled, delay);
                }
                else
                {
                    // A successful chunk resets the reload counter, advances offset by the chunk
                    // size and appends the values as doubles.
                    reloadAttempts = 0;
                    offset += ValuesLeft;
                    Values.AddRange(RetValues.ConvertAll(o => (double)(o)));

                    OnDataReadingProgress(new DataReadingProgressEventArgs(samplesCount, Values.Count));
                }
            }

            return Values;
        }

        /// <summary>
        /// Async form of ReadDataWithRetries that takes the Rtu directly; each address, load and
        /// status step is awaited through RunOperationWithRetriesAsync.
        /// </summary>
        public async Task<List<double>> ReadDataWithRetriesAsync(BackgroundWorker worker, int rtu, Int32 offset, int samplesCount, 
            int maxRetries, Func<bool> IsCancelled, int delay = 500)
        {
            int reloadAttempts = 0;
            List<double> Values = new List<double>();
            List<int> RetValues = new List<int>();

            OnDataReadingProgress(new DataReadingProgressEventArgs(samplesCount, 0));

            // Check the offset
            if (offset > 0)
            {
                /// <summary>
                /// Set DATA ADDRESS
                /// Write the RAM address of the first data of the captured block too look into to the 
                /// data address registers (0x00A1, 0x00A2). The higher 16 bits of the address are written to 
                /// register 0x00A1 and the lower 16 bits of the address are written to register 0x00A2.
                /// </summary>
                var WriteValue = new List<int> { (offset >> 16) & 0xFFFF, offset & 0xFFFF };
                await RunOperationWithRetriesAsync(async () => {
                    await WriteBatchRegistersAsync(rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_HIGH, WriteValue);
                }, maxRetries, IsCancelled, "Set DATA ADDRESS");

                /// <summary>
                /// LOAD DATA
                /// Write 0x04 to the system control register (0x00A0). This ensures the required data is loaded around
                /// the data address pointed address. The time to load data can vary upto 10s of milli 
                /// seconds depending on the amount of data this was configured to capture.
                /// To check the successful completion of loading the data write 0x03 to 
                /// 0x00A6 (0x00A6 is a read only address). If the loading is not complete then the value at 
                /// register 0x00A6 will be 0x02 else the value will be 0x01.
                /// </summary>
                WriteValue.Clear();
                WriteValue.Add(ModbusMap.ELSAVIA_SYS_CONTROL_LOAD_DATA);
                await RunOperationWithRetriesAsync(async () => {
                    await WriteBatchRegistersAsync(rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, WriteValue);
                }, maxRetries, IsCancelled, "Loading DATA");

                await CheckStatusRegisterAsync(rtu, maxRetries, IsCancelled, delay);
            }


            // ------------------------ BODY ---------------------

            // Retrieve the data values
            while (Values.Count < samplesCount)
            {
                // Check for Cancellation first
                if (worker != null)
                    CheckCancelation(worker);

                int ValuesLeft = samplesCount - Values.Count;
                if (ValuesLeft > ModbusMap.ELSAVIA_MBMAP_REG_DATA_COUNT)
                    ValuesLeft = ModbusMap.ELSAVIA_MBMAP_REG_DATA_COUNT;

                bool NeedReload = false;

                try
                {
                    // Apply correct modbus address 
                    _MBClient.Rtu = (byte)rtu;

                    RetValues = await ReadDataBlockAsync(ValuesLeft, maxRetries, IsCancelled, delay);
                }
                catch (ModbusExceptionException ex)
                {
                    if (ex.Code == ModbusFailureLimit)
                        throw ex;

                    // Memory read error (modbus exeption code 4)
                    if (ex.Code == 0x04)
                    {
                        if (++reloadAttempts > ModbusFailureLimit)
                            throw ex;
                        NeedReload = true;
                        _mbFailureCount++;
                    }
                    else
                        throw ex;
                }

                /// <summary>
                /// Set DATA ADDRESS
                /// Write the RAM address of the first data of the captured block too look into to the 
                /// data address registers (0x00A1, 0x00A2). The higher 16 bits of the address are written to 
                /// register 0x00A1 and the lower 16 bits of the address are written to register 0x00A2.
                /// </summary>
                if (NeedReload)
                {
                    var WriteValue = new List<int> { (offset >> 16) & 0xFFFF };
                    await RunOperationWithRetriesAsync(async () => {
                        await WriteBatchRegistersAsync(rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_HIGH, WriteValue);
                    }, maxRetries, IsCancelled, "Set DATA ADDRESS HIGH [RELOAD]");

                    WriteValue.Clear();
                    WriteValue.Add(offset & 0xFFFF);
                    await RunOperationWithRetriesAsync(async () => {
                        await WriteBatchRegistersAsync(rtu, ModbusMap.ELSAVIA_MBMAP_REG_DATA_ADDR_LOW, WriteValue);
                    }, maxRetries, IsCancelled, "Set DATA ADDRESS LOW [RELOAD]");

                    /// <summary>
                    /// LOAD DATA
                    /// Write 0x04 to the system control register (0x00A0). This ensures the required data is loaded around
                    /// the data address pointed address. The time to load data can vary upto 10s of milli 
                    /// seconds depending on the amount of data this was configured to capture.
                    /// To check the successful completion of loading the data write 0x03 to 
                    /// 0x00A6 (0x00A6 is a read only address). If the loading is not complete then the value at 
                    /// register 0x00A6 will be 0x02 else the value will be 0x01.
                    /// </summary>
                    WriteValue.Clear();
                    WriteValue.Add(ModbusMap.ELSAVIA_SYS_CONTROL_LOAD_DATA);
                    await RunOperationWithRetriesAsync(async () => {
                        await WriteBatchRegistersAsync(rtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, WriteValue);
                    }, maxRetries, IsCancelled, "LOAD DATA [RELOAD]");

                    await CheckStatusRegisterAsync(rtu, maxRetries, IsCancelled, delay);
                }
                else
                {
                    reloadAttempts = 0;
                    offset += ValuesLeft;
                    Values.AddRange(RetValues.ConvertAll(o => (double)(o)));

                    OnDataReadingProgress(new DataReadingProgressEventArgs(samplesCount, Values.Count));
                }
            }

            return Values;
        }

        /// <summary>
        /// Reads toReadValues registers starting at ELSAVIA_MBMAP_REG_DATA in packets of at most
        /// 122, each under the sync lock: 300 values go as 122, 122 and 56 from data offsets 0, 122
        /// and 244. Any failure is rethrown, or replaced by a plain Exception when the client has
        /// become null in the meantime.
        /// </summary>
        private List<int> ReadDataBlock(int toReadValues, int maxRetries, Func<bool> IsCancelled, int delay = 500)
        {
            var data = new List<int>();
            int packetSize = 122; // Max passed per PDU
            int offset = 0;

            int leftToRead = toReadValues;
            int readAttempts = 0;
            while (leftToRead > 0 && readAttempts < ModbusFailureLimit)
            {
                int addr = ModbusMap.ELSAVIA_MBMAP_REG_DATA + offset;
                int toRead = leftToRead > packetSize ? packetSize : leftToRead;

                try
                {
                    readAttempts++;

                    lock (_ModbusClientLock)
                    {
                        List<int> ret = _MBClient.ReadBatchRegisters(addr, toRead, false);
                        data.AddRange(ret);
                    }
                }
                catch (Exception ex)
                {
                    // If device disconnected during reading
                    if (_MBClient == null)
                        throw new Exception("Modbus Client was disconnected.");

                    throw ex; // If something other throw ex again
                }

                // Reaching here means the packet succeeded, so the attempt counter starts over.
                readAttempts = 0;
                offset += toRead;
                leftToRead -= toRead;
            }

            return data;
        }

        /// <summary>
        /// Async form of ReadDataBlock with the same packet sizes, taking the semaphore around each
        /// packet.
        /// </summary>
        private async Task<List<int>> ReadDataBlockAsync(int toReadValues, int maxRetries, Func<bool> IsCancelled, int delay = 500)
        {
            var data = new List<int>();
            int packetSize = 122; // Max passed per PDU
            int offset = 0;

            int leftToRead = toReadValues;
            int readAttempts = 0;
            while (leftToRead > 0 && readAttempts < ModbusFailureLimit)
            {
                int addr = ModbusMap.ELSAVIA_MBMAP_REG_DATA + offset;
                int toRead = leftToRead > packetSize ? packetSize : leftToRead;

                try
                {
                    readAttempts++;

                    // Released in finally so a failing read does not keep the semaphore and block
                    // every later async call.
                    await _asynModbusClientLock.WaitAsync();
                    try
                    {
                        List<int> ret = await _MBClient.ReadBatchRegistersAsync(addr, toRead, false);
                        data.AddRange(ret);
                    }
                    finally
                    {
                        _asynModbusClientLock.Release();
                    }
                }
                catch (Exception ex)
                {
                    // If device disconnected during reading
                    if (_MBClient == null)
                        throw new Exception("Modbus Client was disconnected.");

                    throw ex; // If something other throw ex again
                }

                readAttempts = 0;
                offset += toRead;
                leftToRead -= toRead;
            }

            return data;
        }

        /// <summary>
        /// Decodes sign and magnitude: bit 15 is the sign and the low 15 bits are tenths of a
        /// degree, so 0x00FA gives 25.0 and 0x80FA gives -25.0. This decoding is applied whatever
        /// _FirmwareId holds.
        /// </summary>
        public float ReadTemperature(int Rtu)
        {
            List<int> RetValues = new List<int>();
            RetValues = ReadBatchRegisters(Rtu, ModbusMap.ELSAVIA_MBMAP_REG_TEMPERATURE, 1);
            
            float ValueC = 0;

            ValueC = RetValues[0] & 0x7FFF;
            ValueC /= 10f;

            if ((RetValues[0] & 0x8000) != 0)
                ValueC *= -1f;

            return ValueC;
        }

        public async Task<float> ReadTemperatureAsync(int Rtu)
        {
            List<int> RetValues = new List<int>();
            RetValues = await ReadBatchRegistersAsync(Rtu, ModbusMap.ELSAVIA_MBMAP_REG_TEMPERATURE, 1);

            float FTemp = 0;

           
            // AirVibe sends a two's-complement value: casting the register to Int16 turns 0xFF06
            // into -250, which gives -25.0.
            if (_FirmwareId == FirmwareId.AirVibeSensor)
            {
                FTemp = (Int16)RetValues[0] / 10f;
            }
            else 
            {
                /// <summary>
                /// Converting the Temperature value to floating point
                /// The MSB (4th HEX digit) represents the sign bit. Therefore we need to clear the MSB idigit before conversion.
                /// The float value is then determined by dividing the HEX number by 10.
                /// </summary>
                FTemp = RetValues[0] & 0x7FFF;
                FTemp /= 10f;

                if ((RetValues[0] & 0x8000) != 0)
                    FTemp *= -1f;
           }

            return FTemp;
        }

        /// <summary>
        /// Turns a pending cancellation into ElsaviaComCommThreadCanceledException so calls deep
        /// inside a cycle can abort it; the polling loop catches it, disconnects and exits.
        /// </summary>
        private void CheckCancelation(BackgroundWorker Worker)
        {
            if (Worker.CancellationPending)
            {
                throw new ElsaviaComCommThreadCanceledException();
            }
        }

        /// <summary>
        /// Sync register read used by most public sync methods. Under the monitor lock it sets the
        /// client's Rtu and reads, making up to 3 attempts. A success resets _mbFailureCount. A
        /// Modbus exception is reported and retried, except code 10, which ends the retries; code 4
        /// also increments _mbFailureCount. Any other exception is reported and rethrown at once.
        /// </summary>
        private List<int> ReadBatchRegisters(int Rtu, int RegStartAddr, int Count)
        {
            List<int> ReadValues = new List<int>();
            // Attempts is tested before it is decremented, so 3 gives three tries: after the third
            // failure it is 0 and the exception is rethrown.
            int Attempts = 3;

            while (Attempts-- > 0)
            {
                try
                {
                    // Apply correct modbus address 
                    lock (_ModbusClientLock)
                    {
                        _MBClient.Rtu = (byte) Rtu;
                        ReadValues = _MBClient.ReadBatchRegisters(RegStartAddr, Count, false);
                    }
                    // A success clears the consecutive code-4 count, so the polling loop's limit
                    // is reached only when no helper read or write succeeds in between.
                    _mbFailureCount = 0;
                    break;
                }
                // If modbus error
                catch (ModbusExceptionException ex)
                {
                    // Code 10 sets Attempts to 0, so this failure is rethrown without further
                    // tries.
                    if (ex.Code == ModbusFailureLimit)
                        Attempts = 0;

                    // Memory read error (modbus exeption code 4)
                    if (ex.Code == 0x04)
                    {
                        _mbFailureCount++;
                    }

                    String Msg = String.Format("Read Register #{0} (count = {1}) Failed", RegStartAddr, Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex)); // Raise app event with this exception

                    if (Attempts <= 0)
                        throw ex; // Throw exception outside if we failed
                }
                // If smth other error
                catch (Exception ex)
                {
                    String Msg = String.Format("Read Register #{0} (count = {1}) Failed", RegStartAddr, Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex));
                    throw ex;
                }
            }
            return ReadValues;
        }

        /// <summary>
        /// Async form of ReadBatchRegisters with 5 attempts under the semaphore; unlike the sync
        /// form it reports only non-Modbus failures through SendMessage.
        /// </summary>
        private async Task<List<int>> ReadBatchRegistersAsync(int Rtu, int RegStartAddr, int Count)
        {
            List<int> ReadValues = new List<int>();
            int Attempts = 5;

            while (Attempts-- > 0)
            {
                try
                {
                    // Apply correct modbus address 
                    await _asynModbusClientLock.WaitAsync();
                    try
                    {
                        _MBClient.Rtu = (byte)Rtu;
                        ReadValues = await _MBClient.ReadBatchRegistersAsync(RegStartAddr, Count, false);
                    }
                    finally
                    {
                        _asynModbusClientLock.Release();
                    }
                    
                    _mbFailureCount = 0;
                    break;
                }
                // If modbus error
                catch (ModbusExceptionException ex)
                {
                    if (ex.Code == ModbusFailureLimit)
                        Attempts = 0;

                    if (ex.Code == 0x04)
                    {
                        _mbFailureCount++;
                    }

                    if (Attempts <= 0)
                        throw ex; // Throw exception outside if we failed
                }
                // If smth other error
                catch (Exception ex)
                {
                    String Msg = String.Format("Read Register #{0} (count = {1}) Failed", RegStartAddr, Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex));
                    throw ex;
                }
            }
            return ReadValues;
        }

        /// <summary>
        /// Sync register write with the same rules as ReadBatchRegisters: up to 3 attempts, code 10
        /// stops the retries, code 4 is counted, and other exceptions are rethrown at once. Values
        /// is sent as one batch starting at RegStartAddr.
        /// </summary>
        private void WriteBatchRegisters(int Rtu, int RegStartAddr, List<int> Values)
        {
            int Attempts = 3;
            while (Attempts-- > 0)
            {
                try
                {
                    // Apply correct modbus address
                    lock (_ModbusClientLock)
                    {
                        _MBClient.Rtu = (byte) Rtu;
                        _MBClient.WriteBatchRegister(RegStartAddr, Values, false);
                    }
                    _mbFailureCount = 0;
                    break;
                }
                // If modbus error
                catch (ModbusExceptionException ex)
                {
                    if (ex.Code == ModbusFailureLimit)
                        Attempts = 0;

                    if (ex.Code == 0x04)
                    {
                        _mbFailureCount++;
                    }

                    String Msg = String.Format("Write Register #{0} (count = {1}) Failed", RegStartAddr, Values.Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex)); // Raise app event

                    if (Attempts <= 0)
                        throw ex; // Throw exception outside if we failed
                }
                // If smth other error
                catch (Exception ex)
                {
                    String Msg = String.Format("Write Register #{0} (count = {1}) Failed", RegStartAddr, Values.Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex));
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Async form of WriteBatchRegisters with 5 attempts under the semaphore, reporting only
        /// non-Modbus failures.
        /// </summary>
        private async Task WriteBatchRegistersAsync(int Rtu, int RegStartAddr, List<int> Values)
        {
            int Attempts = 5;
            while (Attempts-- > 0)
            {
                try
                {
                    // Apply correct modbus address
                    await _asynModbusClientLock.WaitAsync();
                    try
                    {
                        _MBClient.Rtu = (byte)Rtu;
                        await _MBClient.WriteBatchRegisterAsync(RegStartAddr, Values, false);
                    }
                    finally
                    {
                        _asynModbusClientLock.Release();
                    }
                    
                    _mbFailureCount = 0;
                    break;
                }
                // If modbus error
                catch (ModbusExceptionException ex)
                {
                    if (ex.Code == ModbusFailureLimit)
                        Attempts = 0;

                    if (ex.Code == 0x04)
                    {
                        _mbFailureCount++;
                    }

                    if (Attempts <= 0)
                        throw ex; // Throw exception outside if we failed
                }
                // If smth other error
                catch (Exception ex)
                {
                    String Msg = String.Format("Write Register #{0} (count = {1}) Failed", RegStartAddr, Values.Count);
                    OnSendMessage(new SendMessageEventArgs(Msg, ex));
                    throw ex;
                }
            }
        }

        private void DoCommCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Disconnect();
        }

        #region Simulate Data
        /// <summary>
        /// Simulated counterpart of ReadData: an A123 axis gives three blocks of Samples values
        /// each, for A1, A2 and A3; a single axis in either set uses the S1 signal list; any other
        /// axis throws ArgumentOutOfRangeException, which the loop reports.
        /// </summary>
        private List<double> GenData(SensorPollInfo spi)
        {
            var Simulation = new List<double>();

            if ((spi.Axis == Axis.A123_S1) || (spi.Axis == Axis.A123_S2))
            {
                Simulation.AddRange(GenDataForAxis(Axis.A1S1, spi.Samples, spi.Time));
                Simulation.AddRange(GenDataForAxis(Axis.A2S1, spi.Samples, spi.Time));
                Simulation.AddRange(GenDataForAxis(Axis.A3S1, spi.Samples, spi.Time));
                return Simulation;
            }

            if ((spi.Axis == Axis.A1S1) || (spi.Axis == Axis.A1S2))
            {
                Simulation.AddRange(GenDataForAxis(Axis.A1S1, spi.Samples, spi.Time));
                return Simulation;
            }

            if ((spi.Axis == Axis.A2S1) || (spi.Axis == Axis.A2S2))
            {
                Simulation.AddRange(GenDataForAxis(Axis.A2S1, spi.Samples, spi.Time));
                return Simulation;
            }

            if ((spi.Axis == Axis.A3S1) || (spi.Axis == Axis.A3S2))
            {
                Simulation.AddRange(GenDataForAxis(Axis.A3S1, spi.Samples, spi.Time));
                return Simulation;
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Builds Samples points as the sum of every configured signal. F is the number of cycles
        /// in the capture window and delta the phase step per sample: 50 Hz over a Time of 1000 ms
        /// gives F = 50, and with 1000 samples delta = 2 x pi x 50 / 1000, about 0.314 rad.
        /// </summary>
        private List<double> GenDataForAxis(Axis Axis, int Samples, int Time)
        {
            var Data = new List<double>();

            List<SignalParameters> Params = null;
            switch (Axis)
            {
                case Axis.A1S1:
                    Params = SimulatedSignalsForA1;
                    break;
                case Axis.A2S1:
                    Params = SimulatedSignalsForA2;
                    break;
                case Axis.A3S1:
                    Params = SimulatedSignalsForA3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Without a signal list the axis is a flat line of Samples zeros.
            if (Params == null)
            {
                while (Samples-- > 0)
                    Data.Add(0);

                return Data;
            }

            double[] F = new double[Params.Count];
            double[] delta = new double[Params.Count];
            // Seeded from the current millisecond, so two calls made while that value is the same
            // produce the same noise.
            Random rnd = new Random(DateTime.Now.Millisecond);

            for (int i = 0; i < Params.Count; i++)
            {
                F[i] = Params[i].Frequency * Time / 1000.0; //Time in ms
                delta[i] = 2 * Math.PI * F[i] / Samples;
            }

            for (int i = 0; i < Samples; i++)
            {
                double Y = 0;

                for (int j = 0; j < Params.Count; j++)
                {
                    // Each term is sin(phase) x amplitude scaled by a random factor from 1 to 999,
                    // plus the signal's base; Phase is stored back into the SignalParameters
                    // object, so the next snapshot continues from where this one stopped.
                    Y += Math.Sin(Params[j].Phase) * Params[j].Amplitude * rnd.Next(1, 1000) + Params[j].Base;
                    Params[j].Phase += delta[j];
                }

                Data.Add(Y);
            }

            return Data;
        }
        #endregion

        #endregion

        #region Filter settings

        /// <summary>
        /// Writes low-pass then high-pass as two consecutive registers in tenths: lopass 1000.5
        /// becomes 10005. Convert.ToInt32 rounds to the nearest integer, with halves going to the
        /// even value.
        /// </summary>
        public void WriteSensorFilterValues(int SensorRtu, double hipass, double lopass)
        {
            List<int> Vals = new List<int>() {
                Convert.ToInt32(lopass * 10.0),
                Convert.ToInt32(hipass * 10.0)
            };

            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_FILTER_VALUES, Vals);
        }

        /// <summary>
        /// Async form with the same order and scaling.
        /// </summary>
        public async Task WriteSensorFilterValuesAsync(int SensorRtu, double hipass, double lopass)
        {
            List<int> Vals = new List<int>() {
                Convert.ToInt32(lopass * 10.0),
                Convert.ToInt32(hipass * 10.0)
            };

            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_FILTER_VALUES, Vals);
        }

        /// <summary>
        /// Reads the same two registers and divides by 10, so 10005 returns 1000.5; the register
        /// order is lopass first, the reverse of the parameter order.
        /// </summary>
        public void ReadSensorFilterValues(int SensorRtu, out Double hipass, out Double lopass)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_FILTER_VALUES, 2);
            lopass = Vals[0] / 10.0;
            hipass = Vals[1] / 10.0;
        }

        /// <summary>
        /// Returns lopass as Item1 and hipass as Item2, in register order.
        /// </summary>
        public async Task<Tuple<double, double>> ReadSensorFilterValuesAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_FILTER_VALUES, 2);
            double lopass = Vals[0] / 10.0;
            double hipass = Vals[1] / 10.0;
            return new Tuple<double, double>(lopass, hipass);
        }
        #endregion

        #region Status register

        /// <summary>
        /// True only when the system status register holds exactly 1.
        /// </summary>
        public Boolean ReadStatusRegister(int SensorRtu)
        {
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_STATUS, 1);
            return (Vals[0] == 0x0001);
        }

        public async Task<bool> ReadStatusRegisterAsync(int SensorRtu)
        {
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_STATUS, 1) ;
            return (Vals[0] == 0x0001);
        }
        #endregion

        #region Configuration Block
        /// <summary>
        /// Unlocks the configuration registers and then the alarm registers, checking the status
        /// after each; LockConfigRegisters saves both groups in the same order.
        /// </summary>
        public void UnlockConfigRegisters(int SensorRtu)
        {
            List<int> Vals = new List<int>() { ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS };
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(SensorRtu, 1, null, 500);

            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_ALARMS_REGS);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(SensorRtu, 1, null, 500);
        }

        public async Task UnlockConfigRegistersAsync(int SensorRtu)
        {
            List<int> Vals = new List<int>() { ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS };
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_UNLOCK_ALARMS_REGS);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Saves configuration, then alarm registers, each followed by a status check that throws
        /// on the error state.
        /// </summary>
        public void LockConfigRegisters(int SensorRtu)
        {
            List<int> Vals = new List<int>() { ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS };
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(SensorRtu, 1, null, 500);

            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_ALARMS_REGS);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            CheckStatusRegister(SensorRtu, 1, null, 500);
        }


        public async Task LockConfigRegistersAsync(int SensorRtu)
        {
            List<int> Vals = new List<int>() { ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS };
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);

            Vals.Clear();
            Vals.Add(ModbusMap.ELSAVIA_SYS_CONTROL_SAVE_ALARMS_REGS);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_CONTROL, Vals);
            await CheckStatusRegisterAsync(SensorRtu, 1, null, 500);
        }

        /// <summary>
        /// Writes the same mode value to two registers, SYS_MODE first and then the SPROTO config
        /// register that ReadSensorMode reads.
        /// </summary>
        public void WriteSensorMode(int SensorRtu, int Mode)
        {
            List<int> Vals = new List<int>() { Mode };
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_MODE, Vals);
            Vals.Clear();
            Vals.Add(Mode);
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_CFG_SYS_MODE, Vals);
        }


        public async Task WriteSensorModeAsync(int SensorRtu, int Mode)
        {
            List<int> Vals = new List<int>() { Mode };
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_MODE, Vals);
            Vals.Clear();
            Vals.Add(Mode);
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_CFG_SYS_MODE, Vals);
        }

        /// <summary>
        /// Writes five registers from ALERT_THRESHOLD: alert as two registers, danger as two, then
        /// machine speed. A threshold of exactly 0 is stored as 0xFFFF, 0xFFFF, which
        /// ReadImpactAlarmInfo maps back to 0; other values are split high word first.
        /// </summary>
        public void WriteImpactAlarmInfo(int SensorRtu, ImpactAlarmInfo imAlarmInfo)
        {
            List<int> Vals = new List<int>();

            if (imAlarmInfo.Alert == 0)
            {
                Vals.Add(0xFFFF);
                Vals.Add(0xFFFF);
            }
            else
            {
                byte[] values = new byte[4];
                values = BitConverter.GetBytes(imAlarmInfo.Alert);
                Vals.Add((values[3] << 8) | values[2]);
                Vals.Add((values[1] << 8) | values[0]);
            }

            if (imAlarmInfo.Danger == 0)
            {
                Vals.Add(0xFFFF);
                Vals.Add(0xFFFF);
            }
            else
            {
                byte[] values = new byte[4];
                values = BitConverter.GetBytes(imAlarmInfo.Danger);
                Vals.Add((values[3] << 8) | values[2]);
                Vals.Add((values[1] << 8) | values[0]);
            }

            Vals.Add(imAlarmInfo.MachineSpeed);

            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, Vals);
        }

        /// <summary>
        /// Async form of WriteImpactAlarmInfo with the same five-register layout and zero handling.
        /// </summary>
        public async Task WriteImpactAlarmInfoAsync(int SensorRtu, ImpactAlarmInfo imAlarmInfo)
        {
            List<int> Vals = new List<int>();

            if (imAlarmInfo.Alert == 0)
            {
                Vals.Add(0xFFFF);
                Vals.Add(0xFFFF);
            }
            else
            {
                byte[] values = new byte[4];
                values = BitConverter.GetBytes(imAlarmInfo.Alert);
                Vals.Add((values[3] << 8) | values[2]);
                Vals.Add((values[1] << 8) | values[0]);
            }

            if (imAlarmInfo.Danger == 0)
            {
                Vals.Add(0xFFFF);
                Vals.Add(0xFFFF);
            }
            else
            {
                byte[] values = new byte[4];
                values = BitConverter.GetBytes(imAlarmInfo.Danger);
                Vals.Add((values[3] << 8) | values[2]);
                Vals.Add((values[1] << 8) | values[0]);
            }

            Vals.Add(imAlarmInfo.MachineSpeed);

            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, Vals);
        }

        /// <summary>
        /// Reads the five registers WriteImpactAlarmInfo writes, turning a 0xFFFF pair back into 0
        /// and decoding other pairs as floats; machine speed is the fifth register.
        /// </summary>
        public ImpactAlarmInfo ReadImpactAlarmInfo(int SensorRtu)
        {
            var imAlarmInfo = new ImpactAlarmInfo();
            var Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, 5);
            if (Vals[0] == 0xFFFF && Vals[1] == 0xFFFF)
                imAlarmInfo.Alert = 0;
            else
            {
                // Reconstruct Alert and Danger thresholds as float
                byte[] values = new byte[4];
                values[3] = (byte)(Vals[0] >> 8);
                values[2] = (byte)(Vals[0]);
                values[1] = (byte)(Vals[1] >> 8);
                values[0] = (byte)(Vals[1]);
                imAlarmInfo.Alert = BitConverter.ToSingle(values, 0);
            }
            if (Vals[2] == 0xFFFF && Vals[3] == 0xFFFF)
                imAlarmInfo.Danger = 0;
            else
            {
                // Reconstruct Alert and Danger thresholds as float
                byte[] values = new byte[4];
                values[3] = (byte)(Vals[2] >> 8);
                values[2] = (byte)(Vals[2]);
                values[1] = (byte)(Vals[3] >> 8);
                values[0] = (byte)(Vals[3]);
                imAlarmInfo.Danger = BitConverter.ToSingle(values, 0);
            }
            
            imAlarmInfo.MachineSpeed = Vals[4];

            return imAlarmInfo;
        }

        /// <summary>
        /// Async form of ReadImpactAlarmInfo with the same decoding.
        /// </summary>
        public async Task<ImpactAlarmInfo> ReadImpactAlarmInfoAsync(int SensorRtu)
        {
            var imAlarmInfo = new ImpactAlarmInfo();
            var Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_ALERT_THRESHOLD, 5);
            if (Vals[0] == 0xFFFF && Vals[1] == 0xFFFF)
                imAlarmInfo.Alert = 0;
            else
            {
                // Reconstruct Alert and Danger thresholds as float
                byte[] values = new byte[4];
                values[3] = (byte)(Vals[0] >> 8);
                values[2] = (byte)(Vals[0]);
                values[1] = (byte)(Vals[1] >> 8);
                values[0] = (byte)(Vals[1]);
                imAlarmInfo.Alert = BitConverter.ToSingle(values, 0);
            }
            if (Vals[2] == 0xFFFF && Vals[3] == 0xFFFF)
                imAlarmInfo.Danger = 0;
            else
            {
                // Reconstruct Alert and Danger thresholds as float
                byte[] values = new byte[4];
                values[3] = (byte)(Vals[2] >> 8);
                values[2] = (byte)(Vals[2]);
                values[1] = (byte)(Vals[3] >> 8);
                values[0] = (byte)(Vals[3]);
                imAlarmInfo.Danger = BitConverter.ToSingle(values, 0);
            }

            imAlarmInfo.MachineSpeed = Vals[4];

            return imAlarmInfo;
        }

        /// <summary>
        /// Writes the neutral config to all four slots: unused type and axis, Low -100000, High and
        /// HighHigh 100000 and no deadband, the same values WriteAlarmInfos gives an unset mode-1
        /// slot.
        /// </summary>
        public void ClearAlarmInfos(int SensorRtu)
        {
            var Alarm = new AlarmCfg
            {
                Axis = 0,
                Type = 0,
                Low = -100000,
                High = 100000,
                HighHigh = 100000,
                Deadband = 0  
            };

            for (int i = 0; i < 4; i++)
                WriteAlarmInfo(SensorRtu, i, Alarm);
        }

        public async Task ClearAlarmInfosAsync(int SensorRtu)
        {
            var Alarm = new AlarmCfg
            {
                Axis = 0,
                Type = 0,
                Low = -100000,
                High = 100000,
                HighHigh = 100000,
                Deadband = 0
            };
            for (int i = 0; i < 4; i++)
                await WriteAlarmInfoAsync(SensorRtu, i, Alarm);
        }

        /// <summary>
        /// Writes one slot: axis, type, then Low, High, HighHigh and Deadband as float pairs, high
        /// word first, 10 registers in all. Temperature thresholds arrive in Fahrenheit and are
        /// stored in Celsius: 212 becomes 100, and a deadband of 18 becomes 10, with no 32 offset
        /// because it is a difference.
        /// </summary>
        private void WriteAlarmInfo(int SensorRtu, int AlarmIdx, AlarmCfg Alarm)
        {
            Single hh = Alarm.HighHigh;
            Single h = Alarm.High;
            Single l = Alarm.Low;
            Single db = Alarm.Deadband;

            // Convert Temperature alarm values to Celsius
            if(Alarm.Type == ELSAVIA_ALARM_TEMPERATURE)
            {
                hh = (Single)(((Alarm.HighHigh - 32f) / 1.8));
                h = (Single)(((Alarm.High - 32f) / 1.8));
                l = (Single)(((Alarm.Low - 32f) / 1.8));
                db = (Single)(Alarm.Deadband / 1.8);
            }

            // Slots lie ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT registers apart, so slot 3 starts
            // three slot lengths after ALARM1_AXIS.
            int StartReg = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + (AlarmIdx * ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            List<int> Vals = new List<int>() { Alarm.Axis, Alarm.Type };

            Byte[] values = new Byte[4];

            // Low
            values = BitConverter.GetBytes(l);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // High
            values = BitConverter.GetBytes(h);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // HighHigh
            values = BitConverter.GetBytes(hh);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // Deadband
            values = BitConverter.GetBytes(db);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);

            WriteBatchRegisters(SensorRtu, StartReg, Vals);
        }

        /// <summary>
        /// Async form of WriteAlarmInfo with the same layout and temperature conversion.
        /// </summary>
        private async Task WriteAlarmInfoAsync(int SensorRtu, int AlarmIdx, AlarmCfg Alarm)
        {
            Single hh = Alarm.HighHigh;
            Single h = Alarm.High;
            Single l = Alarm.Low;
            Single db = Alarm.Deadband;

            // Convert Temperature alarm values to Celsius
            if (Alarm.Type == ELSAVIA_ALARM_TEMPERATURE)
            {
                hh = (Single)(((Alarm.HighHigh - 32f) / 1.8));
                h = (Single)(((Alarm.High - 32f) / 1.8));
                l = (Single)(((Alarm.Low - 32f) / 1.8));
                db = (Single)(Alarm.Deadband / 1.8);
            }

            int StartReg = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + (AlarmIdx * ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            List<int> Vals = new List<int>() { Alarm.Axis, Alarm.Type };

            Byte[] values = new Byte[4];

            // Low
            values = BitConverter.GetBytes(l);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // High
            values = BitConverter.GetBytes(h);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // HighHigh
            values = BitConverter.GetBytes(hh);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);
            // Deadband
            values = BitConverter.GetBytes(db);
            Vals.Add((values[3] << 8) | values[2]);
            Vals.Add((values[1] << 8) | values[0]);

            await WriteBatchRegistersAsync(SensorRtu, StartReg, Vals);
        }

        /// <summary>
        /// Writes the trip delay and then alarm slots according to Mode, changing the AlarmCfg
        /// objects in the caller's list as it goes. Mode 1 needs four entries, Mode 2 three, and
        /// any other mode one.
        /// </summary>
        public void WriteAlarmInfos(int SensorRtu, int Mode, List<AlarmCfg> Alarms, int TripDelay)
        {
            List<int> Vals = new List<int>() { TripDelay };
            WriteBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, Vals);

            // Mode 1: unset slots are reset to the neutral config, temperature alarms use axis T,
            // and every other alarm gets the next axis number from 1 in slot order, so types
            // velocity, temperature, acceleration, unset give axes 1, 4, 2 and 0.
            if (Mode == 1)
            {
                int AxisCnt = 1;
                for (int i = 0; i < 4; i++)
                {
                    if (Alarms[i].Type == ELSAVIA_ALARM_NOT_SET)
                    {
                        Alarms[i].Axis = 0;
                        Alarms[i].Low = -100000;
                        Alarms[i].High = 100000;
                        Alarms[i].HighHigh = 100000;
                        Alarms[i].Deadband = 0;
                    }
                    else if (Alarms[i].Type == ELSAVIA_ALARM_TEMPERATURE)
                        Alarms[i].Axis = ELSAVIA_ALARM_AXIS_T;
                    else Alarms[i].Axis = AxisCnt++;

                    WriteAlarmInfo(SensorRtu, i, Alarms[i]);
                }
            } else if (Mode == 2)
            {
                /// <summary>
                /// In this mode all automatic alarm configs before were automatically converted to new manual alarm configs:
                /// 'Velocity RMS' --> 'Alert Config',
                /// 'Acceleration Peak' --> 'Danger Config',
                /// 'Temperature' --> 'Protection for electric motors'
                /// </summary>

                // Alert alarm configuration (Velocity RMS)
                Alarms[0].Axis = ELSAVIA_ALARM_AXIS_IC;
                // Mode 2 sets axis and type itself: slot 0 becomes an alert and slot 1 a danger
                // alarm on axis IC, and the third entry is written as a temperature alarm on axis
                // T into slot 3, leaving slot 2 unwritten; ReadAlarmInfos reads the same slots 0,
                // 1 and 3.
                Alarms[0].Type = ELSAVIA_ALARM_TYPE_ALERT;
                WriteAlarmInfo(SensorRtu, 0, Alarms[0]);

                // Danger alarm configuration (Acceleration Peak)
                Alarms[1].Axis = ELSAVIA_ALARM_AXIS_IC;
                Alarms[1].Type = ELSAVIA_ALARM_TYPE_DANGER;
                WriteAlarmInfo(SensorRtu, 1, Alarms[1]);

                // Protection for electric motors (Temperature)
                Alarms[2].Axis = ELSAVIA_ALARM_AXIS_T;
                Alarms[2].Type = ELSAVIA_ALARM_TEMPERATURE;
                WriteAlarmInfo(SensorRtu, 3, Alarms[2]);

            } else
            {
                //In this mode we always need to write three automatic alarm configs
                // - 'Detonation' for each axis from 1 to 3
                for (int axis = 0; axis < 3; axis++)
                {
                    // Any other mode writes the first entry three times as detonation alarms on
                    // axes 7, 8 and 9 into slots 0 to 2; HighHigh keeps the caller's value while
                    // Low, High and Deadband are reset, and the entry is left holding the last
                    // axis.
                    Alarms[0].Axis = ELSAVIA_ALARM_AXIS_1_D + axis;
                    Alarms[0].Type = ELSAVIA_ALARM_TYPE_DETONATION;
                    Alarms[0].Low = -100000;
                    Alarms[0].High = 100000;
                    Alarms[0].Deadband = 0;
                    WriteAlarmInfo(SensorRtu, axis, Alarms[0]);
                }
            }
        }
        
        /// <summary>
        /// Async form of WriteAlarmInfos with the same modes, slot choices and changes to the
        /// caller's entries.
        /// </summary>
        public async Task WriteAlarmInfosAsync(int SensorRtu, int Mode, List<AlarmCfg> Alarms, int TripDelay)
        {
            List<int> Vals = new List<int>() { TripDelay };
            await WriteBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, Vals);

            // Mode 1 assigns axes as in the sync form: T for temperature, 0 for unset, and a
            // running number from 1 for the rest.
            if (Mode == 1)
            {
                int AxisCnt = 1;
                for (int i = 0; i < 4; i++)
                {
                    if (Alarms[i].Type == ELSAVIA_ALARM_NOT_SET)
                    {
                        Alarms[i].Axis = 0;
                        Alarms[i].Low = -100000;
                        Alarms[i].High = 100000;
                        Alarms[i].HighHigh = 100000;
                        Alarms[i].Deadband = 0;
                    }
                    else if (Alarms[i].Type == ELSAVIA_ALARM_TEMPERATURE)
                        Alarms[i].Axis = ELSAVIA_ALARM_AXIS_T;
                    else Alarms[i].Axis = AxisCnt++;

                    await WriteAlarmInfoAsync(SensorRtu, i, Alarms[i]);
                }
            }
            else if (Mode == 2)
            {
                /// <summary>
                /// In this mode all automatic alarm configs before were automatically converted to new manual alarm configs:
                /// 'Velocity RMS' --> 'Alert Config',
                /// 'Acceleration Peak' --> 'Danger Config',
                /// 'Temperature' --> 'Protection for electric motors'
                /// </summary>

                // Alert alarm configuration (Velocity RMS)
                Alarms[0].Axis = ELSAVIA_ALARM_AXIS_IC;
                // Mode 2 writes slots 0, 1 and 3, as in the sync form.
                Alarms[0].Type = ELSAVIA_ALARM_TYPE_ALERT;
                await WriteAlarmInfoAsync(SensorRtu, 0, Alarms[0]);

                // Danger alarm configuration (Acceleration Peak)
                Alarms[1].Axis = ELSAVIA_ALARM_AXIS_IC;
                Alarms[1].Type = ELSAVIA_ALARM_TYPE_DANGER;
                await WriteAlarmInfoAsync(SensorRtu, 1, Alarms[1]);

                // Protection for electric motors (Temperature)
                Alarms[2].Axis = ELSAVIA_ALARM_AXIS_T;
                Alarms[2].Type = ELSAVIA_ALARM_TEMPERATURE;
                await WriteAlarmInfoAsync(SensorRtu, 3, Alarms[2]);

            }
            else
            {
                //In this mode we always need to write three automatic alarm configs
                // - 'Detonation' for each axis from 1 to 3
                for (int axis = 0; axis < 3; axis++)
                {
                    // Fallback mode writes the first entry as detonation alarms on axes 7 to 9
                    // into slots 0 to 2.
                    Alarms[0].Axis = ELSAVIA_ALARM_AXIS_1_D + axis;
                    Alarms[0].Type = ELSAVIA_ALARM_TYPE_DETONATION;
                    Alarms[0].Low = -100000;
                    Alarms[0].High = 100000;
                    Alarms[0].Deadband = 0;
                    await WriteAlarmInfoAsync(SensorRtu, axis, Alarms[0]);
                }
            }
        }

        /// <summary>
        /// Reads one slot and decodes axis, type and four float pairs in the order WriteAlarmInfo
        /// writes them; temperature thresholds are converted back to Fahrenheit, so a stored 100
        /// returns as 212.
        /// </summary>
        private AlarmCfg ReadAlarmInfo(int SensorRtu, int AlarmIdx)
        {
            int StartReg = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + (AlarmIdx * ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            var Vals = ReadBatchRegisters(SensorRtu, StartReg, ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            AlarmCfg Alarm = new AlarmCfg();

            int Indx = 0;
            Alarm.Axis = Vals[Indx++];
            Alarm.Type = Vals[Indx++];

            byte[] values = new byte[4];
            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.Low = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.High = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.HighHigh = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.Deadband = BitConverter.ToSingle(values, 0);

            // Convert Temperature alarm values to Fahrenheit
            if(Alarm.Type == ELSAVIA_ALARM_TEMPERATURE)
            {
                Alarm.HighHigh = (Single)((Alarm.HighHigh * 1.8) + 32);
                Alarm.High = (Single)((Alarm.High * 1.8) + 32);
                Alarm.Low = (Single)((Alarm.Low * 1.8) + 32);
                Alarm.Deadband = (Single)((Alarm.Deadband * 1.8));
            }

            return Alarm;
        }

        /// <summary>
        /// Async form of ReadAlarmInfo with the same decoding and conversion.
        /// </summary>
        private async Task<AlarmCfg> ReadAlarmInfoAsync(int SensorRtu, int AlarmIdx)
        {
            int StartReg = ModbusMap.ELSAVIA_SPROTO_REG_ALARM1_AXIS + (AlarmIdx * ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            var Vals = await ReadBatchRegistersAsync(SensorRtu, StartReg, ModbusMap.ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT);
            AlarmCfg Alarm = new AlarmCfg();

            int Indx = 0;
            Alarm.Axis = Vals[Indx++];
            Alarm.Type = Vals[Indx++];

            byte[] values = new byte[4];
            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.Low = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.High = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.HighHigh = BitConverter.ToSingle(values, 0);

            values[3] = (byte)(Vals[Indx] >> 8);
            values[2] = (byte)(Vals[Indx++]);
            values[1] = (byte)(Vals[Indx] >> 8);
            values[0] = (byte)(Vals[Indx++]);
            Alarm.Deadband = BitConverter.ToSingle(values, 0);

            // Convert Temperature alarm values to Fahrenheit
            if (Alarm.Type == ELSAVIA_ALARM_TEMPERATURE)
            {
                Alarm.HighHigh = (Single)((Alarm.HighHigh * 1.8) + 32);
                Alarm.High = (Single)((Alarm.High * 1.8) + 32);
                Alarm.Low = (Single)((Alarm.Low * 1.8) + 32);
                Alarm.Deadband = (Single)((Alarm.Deadband * 1.8));
            }

            return Alarm;
        }

        /// <summary>
        /// Appends the slots for Mode to the caller's list, 0 to 3 for Mode 1, 0, 1 and 3 for Mode
        /// 2, only 0 otherwise, and returns the raw trip delay register.
        /// </summary>
        public int ReadAlarmInfos(int SensorRtu, int Mode, List<AlarmCfg> Alarms)
        {
            if (Mode == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    AlarmCfg a = ReadAlarmInfo(SensorRtu, i);
                    Alarms.Add(a);
                }
            }
            else if (Mode == 2)
            {
                AlarmCfg a = new AlarmCfg();
                a = ReadAlarmInfo(SensorRtu, 0);
                Alarms.Add(a);
                a = ReadAlarmInfo(SensorRtu, 1);
                Alarms.Add(a);
                a = ReadAlarmInfo(SensorRtu, 3);
                Alarms.Add(a);
            }
            else
            {
                AlarmCfg a = ReadAlarmInfo(SensorRtu, 0);
                Alarms.Add(a);
            }

            return ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, 1)[0];
        }

        /// <summary>
        /// Async form of ReadAlarmInfos with the same slot choice per mode.
        /// </summary>
        public async Task<int> ReadAlarmInfosAsync(int SensorRtu, int Mode, List<AlarmCfg> Alarms)
        {
            if (Mode == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    AlarmCfg a = await ReadAlarmInfoAsync(SensorRtu, i);
                    Alarms.Add(a);
                }
            }
            else if (Mode == 2)
            {
                AlarmCfg a = await ReadAlarmInfoAsync(SensorRtu, 0);
                Alarms.Add(a);
                a = await ReadAlarmInfoAsync(SensorRtu, 1);
                Alarms.Add(a);
                a = await ReadAlarmInfoAsync(SensorRtu, 3);
                Alarms.Add(a);
            }
            else
            {
                AlarmCfg a = await ReadAlarmInfoAsync(SensorRtu, 0);
                Alarms.Add(a);
            }

            var res = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, 1) ;
            return res[0];
        }

        /// <summary>
        /// Polls the system status register until it leaves the in-progress and idle states or
        /// until 3000 ms have passed, and throws when the final value is the error state. There is
        /// no pause between polls; each read goes through RunOperationWithRetries with the caller's
        /// maxRetries and IsCancelled.
        /// </summary>
        private void CheckStatusRegister(int SensorRtu, int maxRetries = 1, Func<bool> IsCancelled = null, int delay = 500)
        {
            List<int> Vals = null;
            DateTime start = DateTime.Now;
            do
            {
                // After the time limit the loop ends with the last reading; a value still in
                // progress or idle does not throw, so callers carry on to their next step.
                if ((DateTime.Now - start).TotalMilliseconds >= 3000) break;
                RunOperationWithRetries(() => {
                    Vals = ReadBatchRegisters(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_STATUS, 1);
                }, maxRetries, IsCancelled);
            } while ((Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_INPROGRESS) || (Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_IDLE));

            if (Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_ERROR)
            {
                throw new Exception($"System Status Register returned error value #{Vals[0]}");
            }
        }

        /// <summary>
        /// Async form of CheckStatusRegister with the same 3000 ms limit and error check.
        /// </summary>
        private async Task CheckStatusRegisterAsync(int SensorRtu, int maxRetries = 1, Func<bool> IsCancelled = null, int delay = 500)
        {
            List<int> Vals = null;
            DateTime start = DateTime.Now;
            do
            {
                if ((DateTime.Now - start).TotalMilliseconds >= 3000) break;
                await RunOperationWithRetriesAsync(async () => {
                    Vals = await ReadBatchRegistersAsync(SensorRtu, ModbusMap.ELSAVIA_MBMAP_REG_SYS_STATUS, 1);
                    }, maxRetries, IsCancelled);
            } while ((Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_INPROGRESS) || (Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_IDLE));

            if (Vals[0] == ModbusMap.ELSAVIA_SYS_STATE_ERROR)
            {
                throw new Exception($"System Status Register returned error value #{Vals[0]}");
            }
        }

        #endregion

        /// <summary>
        /// Each delegate takes the sender and a typed argument, matching how the On methods raise
        /// the events.
        /// </summary>
        public delegate void SendMessageDelegate(object Sender, SendMessageEventArgs args);
        public delegate void DataReceivedDelegate(object Sender, DataReceivedEventArgs args);
        public delegate void BeforeReadingDelegate(object Sender, BeforeReadingEventArgs args);
        public delegate void AfterReadingDelegate(object Sender, AfterReadingEventArgs args);
        public delegate void TemperatureReceivedDelegate(object Sender, TemperatureReceivedEventArgs args);
        public delegate void DataReadingProgressDelegate(object Sender, DataReadingProgressEventArgs args);
    }
}
