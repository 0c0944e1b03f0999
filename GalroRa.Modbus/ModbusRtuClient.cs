using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace GalroRa.Modbus
{
    /// <summary>
    /// Provides support for reading and writing Modbus RTU registers.
    /// </summary>
    public class ModbusRtuClient : IModbusClient, IDisposable
    {
        /// <summary>
        /// COM post descriptor.
        /// </summary>
        private SerialPort _ComPort;
        /// <summary>
        /// Modbus device ID (Rtu).
        /// </summary>
        private byte _DeviceId;

        /// <summary>
        /// Content of last sent packet.
        /// 
        /// Should be used for debug and diagnostic.
        /// </summary>
        private byte[] _LastRequest;
        /// <summary>
        /// Content of last received reply (ACK).
        /// 
        /// Should be used for debug and diagnostic.
        /// </summary>
        private byte[] _LastReply;
        /// <summary>
        /// Time (ms) that had taken to execute last request.
        /// </summary>
        private int _LastReplyReadTime;
        /// <summary>
        /// Last number of bytes sent in all requests.
        /// </summary>
        private int _LastRequestLen = 0;
        /// <summary>
        /// Last number of bytes received in all replies/acks.
        /// </summary>
        private int _LastReplyLen = 0;
        /// <summary>
        /// Move timestamp of last service request (read/write).
        /// </summary>        
        private DateTime _LastRequestSentTime;
        /// <summary>
        /// Move timestamp of last service reply (ACK).
        /// </summary>
        private DateTime _LastReplyReceivedTime;
        /// <summary>
        /// Use this event to track communication and debug.
        /// 
        /// It is fired when ACK was received from a device after read/write request.
        /// </summary>
        public event EventHandler RequestAck;


        /// <summary>
        /// Creates and initializes a new instance of the <see cref="ModbusRtuClient"/> class.  
        /// </summary>
        /// <param name="ComPort">Serial port used to communicate with a Modbus device.</param>
        /// <param name="DeviceId">Modbus device ID (Rtu).</param>
        public ModbusRtuClient(SerialPort ComPort,byte DeviceId)
        {
            // The port is taken as given and is not opened here. The caller opens it before the
            // first request, and Dispose leaves it alone. InterpacketDelay starts at zero.
            _ComPort = ComPort;
            _DeviceId = DeviceId;
            BytesWriteMode = BytesWriteMode.AllAtOnce;
            RetriesOnCommFailure = 0;
            InterCharacterDelay = 0;
        }


        /// <summary>
        /// Read timeout (ms).
        /// 
        /// Must be greater than InterCharacterDelay.
        /// </summary>
        public int ReadTimeout
        {
            get { return _ComPort.ReadTimeout; }
            // While no port is held, the setter does nothing.
            set { if (_ComPort == null) return;  _ComPort.ReadTimeout = value; }
        }
        /// <summary>
        /// Attempts to reopen COM port using the same settings.
        /// </summary>
        public void ReOpen()
        {
            if (_ComPort == null)
                throw new Exception("COM port is not initialized.");
            // These settings are captured before the old port is closed, because only they are
            // carried over. Handshake, encoding and other settings take SerialPort defaults on the
            // new instance.
            int baudrate = _ComPort.BaudRate;
            string portname = _ComPort.PortName;
            Parity parity = _ComPort.Parity;
            int databits = _ComPort.DataBits;
            StopBits stopbits = _ComPort.StopBits;
            int readtimeout = _ComPort.ReadTimeout;
            int writetimeout = _ComPort.WriteTimeout;
            try
            {
                if (_ComPort != null)
                {
                    _ComPort.Close();
                    _ComPort.Dispose();
                    _ComPort = null;
                }
            }
            catch { }
            _ComPort = new SerialPort(portname, baudrate, parity, databits, stopbits);
            _ComPort.ReadTimeout = readtimeout;
            _ComPort.WriteTimeout = writetimeout;
            // Open throws if the port cannot be opened. _ComPort then holds the new, unopened
            // instance and the old one is already disposed.
            _ComPort.Open();
        }
        /// <summary>
        /// A reference to Serial port class instance used.
        /// 
        /// Use this reference to change COM port settings after initialization.
        /// </summary>
        public SerialPort SerialPort
        {
            get { return _ComPort; }
        }
        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Connect()
        {
        }
        /// <summary>
        /// Does nothing.
        /// </summary>
        public System.Threading.Tasks.Task ConnectAsync()
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
        /// <summary>
        /// Releases the reference to the COM port.
        /// </summary>
        public void Disconnect()
        {
            // We didn't open COM port in constructor, so we should not close it here.
            _ComPort = null;
        }
        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Indicates whether the COM port is open.
        /// </summary>
        public bool Connected
        {
            get {
                if (_ComPort == null)
                    return false;
                // False after Disconnect, or after the port's stream was closed by an async read
                // timeout.
                return _ComPort.IsOpen; 
            }
        }

        /// <summary>
        /// Set to true if used device can distinct between writing one register via WriteRegister() and 
        /// multiple registers via WriteBatchRegister().
        /// 
        /// Few devices support UID distinction, but most do not.
        /// </summary>
        public bool BatchWriteSupport { get; set; }

        /// <summary>
        /// Modbus RTU ID.
        /// </summary>
        public byte Rtu
        {
            get { return _DeviceId; }
            set { _DeviceId = value; }
        }
        /// <summary>
        /// How many times re-try request when response fails due communication error.
        /// </summary>
        public int RetriesOnCommFailure { get; set; }
        /// <summary>
        /// If true, reopen port on each communication failure.
        /// </summary>
        public bool ReopenPortOnCommFailure { get; set; }

        /// <summary>
        /// Last known number of bytes sent in all requests.
        /// </summary>
        public int LastRequestLen { get { return _LastRequestLen; } }
        /// <summary>
        /// Last known number of bytes received in all replies/acks.
        /// </summary>
        public int LastReplyLen { get { return _LastReplyLen; } }
        /// <summary>
        /// Content of last sent packet.
        /// 
        /// Should be used for debug and diagnostic.
        /// </summary>
        public byte[] LastRequest { get { return _LastRequest; } }
        /// <summary>
        /// Content of last received reply (ACK).
        /// 
        /// Should be used for debug and diagnostic.
        /// </summary>
        public byte[] LastReply { get { return _LastReply; } }
        // Last time (in milliseconds) spent on reply read
        public int LastReplyReadTime { get { return _LastReplyReadTime; } }
        /// <summary>
        /// Move timestamp of last service request (read/write).
        /// Last time of sending request to a device.
        /// </summary>
        public DateTime LastRequestSentTime { get { return _LastRequestSentTime; } }
        /// <summary>
        /// Move timestamp of last reply.
        /// Last time of sending acknowledge(reply) from device.
        /// </summary>
        public DateTime LastReplyReceivedTime { get { return _LastReplyReceivedTime; } }
        /// <summary>
        /// Indicates whether to send bytes of request packet byte-by-byte or at one go.
        /// 
        /// You may need to set this parameter to constraint unwanted behavior imposed by hardware RS-485 converters.
        /// </summary>
        public BytesWriteMode BytesWriteMode { get; set; }
        /// <summary>
        /// This counter incremented after each request sent to device.
        /// </summary>
        public long RequestCount { get; set; }
        /// <summary>
        /// This counter incremented after ack(reply) received from device.
        /// </summary>
        public long ReplyCount { get; set; }
        /// <summary>
        /// Delay between packet transfer events. 
        /// 
        /// Time prior to client can send next packet (recommended value is 100 ms). 
        /// </summary>
        public int InterpacketDelay { get; set; }
        /// <summary>
        /// Delay between characters transfer events. 
        /// 
        /// Time between client sends to server two consecutive characters (recommended value is 1 ms).
        /// </summary>
        public int InterCharacterDelay { get; set; }

        /// <summary>
        /// Reads 16-bits register and converts it to integer.
        /// 
        /// Register can be interpreted as 3-digit or 6-digit value.
        /// </summary>
        /// <param name="RegAddr">Register address.</param>
        /// <param name="digits6">Set to true, if you expect function to read 6-digit value.</param>
        /// <returns></returns>
        public int ReadRegister(int RegAddr,bool digits6 = false)
        {
            ModbusCmdData CmdData = ModbusCore.BuildReadRequestData(_DeviceId, RegAddr, digits6);
            SendRequestAndGetReply(CmdData);
            ModbusCore.ParseReply(CmdData);
            return CmdData.ReadValue;
        }
        public async System.Threading.Tasks.Task<int> ReadRegisterAsync(int RegAddr, bool digits6 = false)
        {
            // This source is never cancelled, so the call ends only with a reply, a device error
            // or the read timeout.
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            int a = await ReadRegisterAsync(RegAddr, cts.Token, digits6).ConfigureAwait(false);
            return a;
        }
        public async System.Threading.Tasks.Task<int> ReadRegisterAsync(int RegAddr, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            ModbusCmdData CmdData = ModbusCore.BuildReadRequestData(_DeviceId, RegAddr, digits6);
            await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            ModbusCore.ParseReply(CmdData);
            return CmdData.ReadValue;
        }

        /// <summary>
        /// Reads 16-bits register and converts it to floating point number using two's complement.
        /// 
        /// Register can be interpreted as 3-digit or 6-digit value.
        /// </summary>
        /// <param name="RegAddr">Register address.</param>
        /// <param name="Format">Floating point number representation in bits (16,24 or 32).</param>
        /// <param name="digits6">Set to true, if you expect function to read 6-digit value.</param>
        /// <returns></returns>
        public float ReadRegister(int RegAddr, FloatValueFormat Format, bool digits6 = false)
        {
            // Two registers are read. The first becomes the high word: registers 0x4049, 0x0FDB
            // give 0x40490FDB, which FloatCast then turns into a float according to Format.
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegAddr, 2, digits6);
            SendRequestAndGetReply(CmdData);
            ModbusCore.ParseReply(CmdData);
            uint IntVal = (uint)(CmdData.ReadBatchValues[0] << 16 | (CmdData.ReadBatchValues[1] & 0xFFFF));
            return FloatCast.Int2Float(IntVal, Format);
        }
        public async System.Threading.Tasks.Task<float> ReadRegisterAsync(int RegAddr, FloatValueFormat Format, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            var a = await ReadRegisterAsync(RegAddr, Format, cts.Token, digits6).ConfigureAwait(false);
            return a;
        }
        public async System.Threading.Tasks.Task<float> ReadRegisterAsync(int RegAddr,  FloatValueFormat Format,System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegAddr, 2, digits6);
            await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            ModbusCore.ParseReply(CmdData);
            uint IntVal = (uint)(CmdData.ReadBatchValues[0] << 16 | (CmdData.ReadBatchValues[1] & 0xFFFF));
            return FloatCast.Int2Float(IntVal, Format);
        }

        /// <summary>
        /// Reads several registers and converts them to list of integers.
        /// 
        /// If second parameter, <paramref name="digits6" />, is not specified or equal to false then 
        /// each register returned as 3-digit value.
        /// If it is specified and set to true then each register returned as 6-digit value.
        /// </summary>
        /// <param name="RegStartAddr">Start address of registers to read.</param>
        /// <param name="Count">Number of registers to read.</param>
        /// <param name="digits6">Set to true, if you expect function to read 6-digit value from each read register.</param>
        /// <returns></returns>
        public List<int> ReadBatchRegisters(int RegStartAddr, int Count, bool digits6 = false)
        {
            List<int> Values = new List<int>();
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegStartAddr, Count, digits6);
            SendRequestAndGetReply(CmdData);
            ModbusCore.ParseReply(CmdData);
            return CmdData.ReadBatchValues;
        }
        public async System.Threading.Tasks.Task<List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            var a = await ReadBatchRegistersAsync(RegStartAddr, Count, cts.Token, digits6).ConfigureAwait(false);
            return a;
        }
        public async System.Threading.Tasks.Task<List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count,System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            List<int> Values = new List<int>();
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegStartAddr, Count, digits6);
            await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            ModbusCore.ParseReply(CmdData);
            return CmdData.ReadBatchValues;
        }

        /// <summary>
        /// Reads several registers and converts them to list of floating points values.
        /// 
        /// Each value represented by two registers. 
        /// V1 is a higher word and has lower address, V2 is a lower word and has higher address.
        /// Low byte is first byte in lower word of float value.
        /// High byte is second byte in lower word of float value.
        /// High byte is first byte in high word of float value.
        /// Low byte is second byte in high word of float value.
        /// If second parameter, <paramref name="digits6" />, is not specified or equal to false then 
        /// each register returned as 3-digit value.
        /// If it is specified and set to true then each register returned as 6-digit value.
        /// </summary>
        /// <param name="RegStartAddr">Start address of registers to read.</param>
        /// <param name="Count">Number of registers to read.</param>
        /// <param name="digits6">Set to true, if you expect function to read 6-digit value from each read register.</param>
        /// <returns></returns>
        public List<Single> ReadBatchRegisters(int RegStartAddr, int Count,FloatValueFormat Format, bool digits6 = false)
        {
            List<Single> Values = new List<Single>();
            // Count is the number of floats, so twice as many registers are requested. The reply
            // then always holds an even number of values for the pairing loop.
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegStartAddr, Count*2, digits6);
            SendRequestAndGetReply(CmdData);
            ModbusCore.ParseReply(CmdData);
            for (int i = 0; i < CmdData.ReadBatchValues.Count; i += 2)
            {
                uint IntVal = (uint)(CmdData.ReadBatchValues[i] << 16 | (CmdData.ReadBatchValues[i+1] & 0xFFFF));
                Values.Add(FloatCast.Int2Float(IntVal, Format));
            }
            return Values;
        }
        public async System.Threading.Tasks.Task<List<Single>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            var a = await ReadBatchRegistersAsync(RegStartAddr, Count, Format, cts.Token, digits6).ConfigureAwait(false);
            return a;
        }
        public async System.Threading.Tasks.Task<List<Single>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            List<Single> Values = new List<Single>();
            ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(_DeviceId, RegStartAddr, Count * 2, digits6);
            await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            ModbusCore.ParseReply(CmdData);
            for (int i = 0; i < CmdData.ReadBatchValues.Count; i += 2)
            {
                uint IntVal = (uint)(CmdData.ReadBatchValues[i] << 16 | (CmdData.ReadBatchValues[i + 1] & 0xFFFF));
                Values.Add(FloatCast.Int2Float(IntVal, Format));
            }
            return Values;
        }

        /// <summary>
        /// Writes integer to 16-bits register.
        /// 
        /// Register can be interpreted as 3-digit or 6-digit value.
        /// </summary>
        /// <param name="RegAddr">Register address.</param>
        /// <param name="Value">Integer value to write to register.</param>
        /// <param name="digits6">Set to true, if you want function to write 6-digit representation 
        /// of passed value to register.</param>
        public void WriteRegister(int RegAddr, int Value,bool digits6 = false)
        {
            ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegAddr, Value,digits6);
            SendRequestAndGetReply(CmdData);
        }
        /// <summary>
        /// Writes list of integer values to 16-bits registers.
        /// 
        /// Register can be interpreted as 3-digit or 6-digit value.
        /// </summary>
        /// <param name="RegStartAddr">First register address.</param>
        /// <param name="Values">List of integer values to write to registers.</param>
        /// <param name="digits6">Set to true, if you want function to write 6-digit representation 
        /// of passed values to registers.</param>
        public void WriteBatchRegister(int RegStartAddr, List<int> Values,bool digits6 = false)
        {
            // With batch support the whole list goes out as one function 16 request. Otherwise
            // each value is sent as its own function 06 request at the next address, and an error
            // part way leaves the earlier registers written.
            if (BatchWriteSupport)
            {
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegStartAddr, Values, digits6);
                SendRequestAndGetReply(CmdData);
                return;
            }
            foreach (int Value in Values)
            {
                // The post-increment sends the first value to RegStartAddr itself.
                ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegStartAddr++, Value, digits6);
                SendRequestAndGetReply(CmdData);
            }
        }

        /// <summary>
        /// Converts given floating-point number to 16-32 bits value and writes resulting value to register.
        /// </summary>
        /// <param name="RegAddr">Register address.</param>
        /// <param name="Value">Single precission floating-point number.</param>
        /// <param name="Format">Floating point number representation in bits (16,24 or 32).</param>
        /// <param name="digits6">Set to true, if you want function to write 6-digit representation 
        /// of passed value to registers.</param>
        public void WriteRegister(int RegAddr, float Value, FloatValueFormat Format,bool digits6 = false)
        {
            uint IntVal = FloatCast.Float2Int(Value, Format);
            // The high word goes to the lower address: 0x40490FDB becomes 0x4049 at RegAddr and
            // 0x0FDB at RegAddr + 1. The cast binds before the mask.
            List<int> Values = new List<int>() { (int)(IntVal >> 16), (int)IntVal & 0xFFFF };
            if (BatchWriteSupport)
            {
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegAddr, Values,digits6);
                SendRequestAndGetReply(CmdData);
                return;
            }
            foreach (int Val in Values)
            {
                ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegAddr++, Val, digits6);
                SendRequestAndGetReply(CmdData);
            }
        }
        /// <summary>
        /// Converts given list of floating-point values to list of 16-bits values and writes it to registers.
        /// </summary>
        /// <param name="RegStartAddr">First register address.</param>
        /// <param name="Values">List of single precision floating-point numbers.</param>
        /// <param name="Format">Floating point number representation in bits (16,24 or 32).</param>
        /// <param name="digits6">Set to true, if you want function to write 6-digit representation 
        /// of passed values to registers.</param>
        public void WriteBatchRegister(int RegStartAddr, List<float> Values, FloatValueFormat Format, bool digits6 = false)
        {
            List<int> ValuesToWrite = new List<int>();

            foreach (float Val in Values)
            {
                uint IntVal = FloatCast.Float2Int(Val, Format);
                // Each float becomes two registers, high word first, so n floats write 2n
                // registers.
                ValuesToWrite.Add((int)(IntVal >> 16));
                ValuesToWrite.Add((int)IntVal & 0xFFFF);
            }
            if (BatchWriteSupport)
            {
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegStartAddr, ValuesToWrite,digits6);
                SendRequestAndGetReply(CmdData);
                return;
            }
            foreach (int Val in ValuesToWrite)
            {
                ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegStartAddr++, Val, digits6);
                SendRequestAndGetReply(CmdData);
            }
        }

        public async System.Threading.Tasks.Task WriteRegisterAsync(int RegAddr, int Value, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            await WriteRegisterAsync(RegAddr, Value, cts.Token, digits6).ConfigureAwait(false); 
        }
        public async System.Threading.Tasks.Task WriteRegisterAsync(int RegAddr,  int Value, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegAddr, Value, digits6);
            await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
        }
        public async System.Threading.Tasks.Task WriteBatchRegisterAsync(int RegStartAddr, List<int> Values, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            await WriteBatchRegisterAsync(RegStartAddr, Values, cts.Token, digits6).ConfigureAwait(false);
        }
        public async System.Threading.Tasks.Task WriteBatchRegisterAsync(int RegStartAddr, List<int> Values,System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            if (BatchWriteSupport)
            {
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegStartAddr, Values, digits6);
                await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                foreach (int Value in Values)
                {
                    ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegStartAddr++, Value, digits6);
                    await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
                }
            }
        }
        public async System.Threading.Tasks.Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            await WriteRegisterAsync(RegAddr, Value, Format, cts.Token, digits6).ConfigureAwait(false);
        }
        public async System.Threading.Tasks.Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format,System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            uint IntVal = FloatCast.Float2Int(Value, Format);
            List<int> Values = new List<int>() { (int)(IntVal >> 16), (int)IntVal & 0xFFFF };
            if (BatchWriteSupport)
            {     
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegAddr, Values,digits6);
                await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                foreach (int Val in Values)
                {
                    ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegAddr++, Val, digits6);
                    await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
                }
            }
        }
        public async System.Threading.Tasks.Task WriteBatchRegisterAsync(int RegStartAddr, List<float> Values, FloatValueFormat Format, bool digits6 = false)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            await WriteBatchRegisterAsync(RegStartAddr, Values, Format, cts.Token, digits6).ConfigureAwait(false);
        }
        public async System.Threading.Tasks.Task WriteBatchRegisterAsync(int RegStartAddr, List<float> Values, FloatValueFormat Format, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
        {
            List<int> ValuesToWrite = new List<int>();

            foreach (float Val in Values)
            {
                uint IntVal = FloatCast.Float2Int(Val, Format);
                ValuesToWrite.Add((int)(IntVal >> 16));
                ValuesToWrite.Add((int)IntVal & 0xFFFF);
            }
            if (BatchWriteSupport)
            {
                ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(_DeviceId, RegStartAddr, ValuesToWrite,digits6);
                await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                foreach (int Val in ValuesToWrite)
                {
                    ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(_DeviceId, RegStartAddr++, Val, digits6);
                    await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Executes "execute command" function.
        /// </summary>
        /// <param name="RequestData">Array of parameters for command being executed.</param>
        /// <param name="ReplyData">Array of values returned in ack to command.</param>
        public void ExecuteCommand(byte[] RequestData, out byte[] ReplyData)
        {
            // This path builds its own RTU frame of unit, function, two length bytes, data and
            // CRC: six bytes around the data, so 3 data bytes make a 9-byte packet. LastRequest
            // and LastReply are cleared and stay null after this call.
            _LastReply = null;
            _LastRequest = null;
            // The counters are cumulative totals across calls and are added before sending, so
            // failed requests are counted too.
            _LastRequestLen += (RequestData.Length + 6);
            byte[] Packet = new byte[RequestData.Length + 6];
            int b = 0;
            Packet[b++] = _DeviceId;
            Packet[b++] = ModbusConstants.MB_FUNC_EXECUTE_CMD;
            Packet[b++] = (byte)(RequestData.Length >> 8);
            Packet[b++] = (byte)(RequestData.Length);
            foreach (byte val in RequestData)
            {
                Packet[b++] = val;
            }
            // The CRC covers every byte except the two it occupies and is stored low byte first.
            UInt16 crc = ModbusCore.Crc16(Packet, Packet.Length - 2);
            Packet[b++] = (byte)(crc);
            Packet[b++] = (byte)(crc >> 8);

            // Make sure there are not communication 
            if (_LastRequestSentTime > _LastReplyReceivedTime)
            {
                // The last request got no reply (its send time is later than the reply time), so
                // the full gap is kept.
                System.Threading.Thread.Sleep(InterpacketDelay);
            }
            else
            {
                // Only the rest of the gap is slept: with InterpacketDelay 100 and the last reply
                // 30 ms ago, the wait is 70 ms.
                TimeSpan ts = DateTime.Now - _LastReplyReceivedTime;
                if (ts.TotalMilliseconds < InterpacketDelay)
                    System.Threading.Thread.Sleep(InterpacketDelay - (int)ts.TotalMilliseconds);
            }
            // Both times are reset before sending. If the write throws, the next call sees two
            // equal MinValue stamps and does not wait. If the read fails after the send time is
            // stamped, the next call waits the full InterpacketDelay.
            _LastReplyReceivedTime = DateTime.MinValue;
            _LastRequestSentTime = DateTime.MinValue;
            // Stale bytes from an earlier reply that timed out are dropped so they are not parsed
            // as this reply.
            _ComPort.DiscardInBuffer();
            _ComPort.DiscardOutBuffer();
            if (this.BytesWriteMode == BytesWriteMode.AllAtOnce)
            {
                _ComPort.Write(Packet, 0, Packet.Length);
            }
            else
            {
                for (int i = 0; i < Packet.Length; i++)
                {
                    _ComPort.Write(Packet, i, 1);
                    if (InterCharacterDelay > 0)
                        System.Threading.Thread.Sleep(InterCharacterDelay);
                }
            }
            RequestCount++;

            //---------------------------- Read MSG start -----------------------------

            _LastReplyReadTime = 0;
            // The send time is stamped after the write, so LastReplyReadTime measures only the
            // wait for the reply.
            _LastRequestSentTime = DateTime.Now;
            DateTime RequestStartTime = _LastRequestSentTime;
            int Offset;
            int BytesRead;

            // The total length is unknown until the first bytes arrive. Two bytes (unit and
            // function) are read first to tell a normal reply from an exception reply.
            int BytesToRead = 2;
            int RemainingBytesRead = 2;
            Offset = 0;
            byte[] ReplayPacket = new byte[ModbusConstants.MB_MAX_DATA_LEN + 6];
            while (Offset < BytesToRead)
            {
                // SerialPort.Read blocks up to ReadTimeout and throws TimeoutException when
                // nothing arrives. Otherwise it returns at least one byte, possibly fewer than
                // asked.
                BytesRead = _ComPort.Read(ReplayPacket, Offset, RemainingBytesRead);
                // Adjust offset for next round, if any
                Offset += BytesRead;
                RemainingBytesRead -= BytesRead;
                if (Offset == 2)
                {
                    if (ReplayPacket[0] == _DeviceId &&
                        ReplayPacket[1] == (ModbusConstants.MB_FUNC_EXECUTE_CMD | 0x80))
                    {
                        BytesToRead = 9;
                        RemainingBytesRead = BytesToRead - Offset;
                    }
                    else if (ReplayPacket[0] == _DeviceId && ReplayPacket[1] == ModbusConstants.MB_FUNC_EXECUTE_CMD)
                    {
                        // A normal reply carries a two-byte length next, so four bytes are read
                        // before the total is known.
                        BytesToRead = 4;
                        RemainingBytesRead = BytesToRead - Offset;
                    }
                    else
                        throw new InvalidOperationException("Incorrect device ID and/or command ID byte(s) in response.");
                }
                if (Offset == 4)        // We have read already data length field
                {
                    int DataLength = (ReplayPacket[2] << 8) | (ReplayPacket[3] & 0xFF);
                    // The limit keeps the frame inside the MB_MAX_DATA_LEN + 6 byte buffer.
                    if (DataLength > ModbusConstants.MB_MAX_DATA_LEN)
                        throw new InvalidOperationException(String.Format("Device return unexpected data length: {0}", DataLength));
                    // Header 4 plus CRC 2: a data length of 10 means a 16-byte frame.
                    BytesToRead = DataLength + 6;
                    RemainingBytesRead = BytesToRead - Offset;
                }
                // An exception reply is unit, flagged function, code and two CRC bytes. It is
                // thrown as soon as five bytes are in, and its CRC is not checked.
                if (Offset == 5 && ModbusCore.IsRtuException(ReplayPacket, ModbusConstants.MB_FUNC_EXECUTE_CMD))
                {
                    ReplyCount++;
                    throw new ModbusExceptionException(
                        String.Format("Device return EXCEPTION code #{0}", ReplayPacket[2]),
                        ReplayPacket[2]);
                }
            }

            // The CRC and IDs are checked only once the whole frame has been read.
            ModbusCore.CheckRtuReply(ReplayPacket, BytesToRead, _DeviceId, ModbusConstants.MB_FUNC_EXECUTE_CMD);
            ReplyCount++;
            _LastReplyReceivedTime = DateTime.Now;
            TimeSpan diff = _LastReplyReceivedTime - RequestStartTime;
            _LastReplyReadTime = (int)diff.TotalMilliseconds;
            _LastReplyLen += BytesToRead;
            // Only the payload is returned: a 16-byte frame yields 10 bytes taken from positions 4
            // to 13.
            ReplyData = new byte[BytesToRead - 6];
            {
                for (int i = 4, j = 0; i < BytesToRead - 2; i++, j++)
                {
                    ReplyData[j] = ReplayPacket[i];
                }
            }
            return;
        }
        /// <summary>
        /// Sends read/write request to a device and tests for response.
        /// 
        /// Generic routine for all supported Modbus functions.
        /// 
        /// Throws exception one communication error and/or Modbus exception code responded from a device.
        /// </summary>
        private void SendRequestAndGetReply(ModbusCmdData CmdData)
        {
            // Sends one framed request and reads a reply of fixed length: the command's
            // ReplyLength plus two CRC bytes. Only one request may be in progress on a port, since
            // each call discards pending input before sending.
            _LastReply = null;
            _LastRequest = null;
            int ReadPacketLen = CmdData.RequestLength + ModbusConstants.MB_RTU_CRC16_LEN;
            int ReplyPacketLen = CmdData.ReplyLength + ModbusConstants.MB_RTU_CRC16_LEN;
            _LastRequestLen += ReadPacketLen;
            // The counters are cumulative and are added before sending, so they include requests
            // that fail.
            _LastReplyLen += ReplyPacketLen;
            byte[] RequestPacket = new byte[ReadPacketLen];
            byte[] ReplayPacket = new byte[ReplyPacketLen];
            int b = 0;
            foreach (byte val in CmdData.RequestData)
            {
                RequestPacket[b++] = val;
            }
            // The CRC is taken over RequestData itself. Commands from ModbusCore have
            // RequestLength equal to RequestData.Length, so the CRC lands in the last two bytes.
            UInt16 crc = ModbusCore.Crc16(CmdData.RequestData, CmdData.RequestData.Length);
            RequestPacket[b++] = (byte)(crc);
            RequestPacket[b++] = (byte)(crc >> 8);
            _LastRequest = new byte[RequestPacket.Length];
            RequestPacket.CopyTo(_LastRequest, 0);

            // Make sure there are not communication 
            if (_LastRequestSentTime > _LastReplyReceivedTime)
            {
                // Same pacing as in ExecuteCommand: a request left without a reply gets the full
                // delay, and otherwise only the part of the gap not yet elapsed is slept.
                System.Threading.Thread.Sleep(InterpacketDelay);
            }
            else
            {
                TimeSpan ts = DateTime.Now - _LastReplyReceivedTime;
                if(ts.TotalMilliseconds < InterpacketDelay)
                    System.Threading.Thread.Sleep(InterpacketDelay - (int)ts.TotalMilliseconds);
            }
            // Resetting both stamps makes a failed call force a full delay before the next one.
            _LastReplyReceivedTime = DateTime.MinValue;
            _LastRequestSentTime = DateTime.MinValue;
            _ComPort.DiscardInBuffer();
            _ComPort.DiscardOutBuffer();
            if (this.BytesWriteMode == BytesWriteMode.AllAtOnce)
            {
                _ComPort.Write(RequestPacket, 0, RequestPacket.Length);
            }
            else
            {
                for (int i=0;i<RequestPacket.Length;i++)
                {
                    _ComPort.Write(RequestPacket, i, 1);
                    if (InterCharacterDelay > 0)
                        System.Threading.Thread.Sleep(InterCharacterDelay);
                }
            }
            RequestCount++;

            //---------------------------- Read MSG start -----------------------------

            _LastReplyReadTime = 0;
            // Stamped after the write, so the reply read time excludes sending.
            _LastRequestSentTime = DateTime.Now;
            DateTime RequestStartTime = _LastRequestSentTime;
            int Offset;
            int BytesRead;

            int BytesToRead = ReplyPacketLen;
            int RemainingBytesRead = BytesToRead;
            Offset = 0;
            // Reads until the full expected length has arrived. Each Read may return fewer bytes
            // than requested.
            while (Offset < BytesToRead)
            {
                BytesRead = _ComPort.Read(ReplayPacket, Offset, RemainingBytesRead);
                // Adjust offset for next round, if any
                Offset += BytesRead;
                RemainingBytesRead -= BytesRead;
                // If we got Modbus exception?
                if (Offset == ModbusConstants.MB_RTU_EXCEPTION_REPLY_LEN && ModbusCore.IsRtuException(ReplayPacket,CmdData.Id))
                {
                    // An exception still counts as a reply, and LastReply holds the exception
                    // frame. _LastReplyReceivedTime stays MinValue, so the next request waits the
                    // full InterpacketDelay.
                    ReplyCount++;
                    _LastReply = new byte[Offset];
                    for (int i = 0; i < Offset; i++)
                        _LastReply[i] = ReplayPacket[i];
                    RequestAck?.Invoke(this, new EventArgs());
                    throw new ModbusExceptionException(
                        String.Format("Device return EXCEPTION code #{0}", ReplayPacket[ModbusConstants.MB_RTU_EXCEPTION_CODE_POS]),
                        ReplayPacket[2]);
                }
            }

            // The counter, timestamps, LastReply and RequestAck are all updated before the CRC and
            // ID check. Listeners therefore see replies that may then be rejected.
            ReplyCount++;
            _LastReplyReceivedTime = DateTime.Now;
            TimeSpan diff = _LastReplyReceivedTime - RequestStartTime;
            _LastReplyReadTime = (int)diff.TotalMilliseconds;
            _LastReply = new byte[ReplayPacket.Length];
            ReplayPacket.CopyTo(_LastReply, 0);
            RequestAck?.Invoke(this, new EventArgs());
            //---------------------------- Read MSG end -----------------------------

            ModbusCore.CheckRtuReply(ReplayPacket, ReplyPacketLen, _DeviceId, CmdData.Id);

            // The CRC bytes are not copied; ReplyData gets only the ReplyLength bytes that
            // ParseReply reads.
            for (int i = 0; i < CmdData.ReplyLength; i++)
                CmdData.ReplyData[i] = ReplayPacket[i];
        }

        private async System.Threading.Tasks.Task SendRequestAndGetReplyAsync(ModbusCmdData CmdData)
        {
            // This source is never cancelled; only the read timeout ends a silent wait.
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            await SendRequestAndGetReplyAsync(CmdData, cts.Token).ConfigureAwait(false);
        }
        private async System.Threading.Tasks.Task SendRequestAndGetReplyAsync(ModbusCmdData CmdData, System.Threading.CancellationToken cancellationToken)
        {
            _LastReply = null;
            _LastRequest = null;
            int RequestPacketLen = CmdData.RequestLength + ModbusConstants.MB_RTU_CRC16_LEN;
            int ReplyPacketLen = CmdData.ReplyLength + ModbusConstants.MB_RTU_CRC16_LEN;
            _LastRequestLen += RequestPacketLen;
            _LastReplyLen += ReplyPacketLen;
            byte[] RequestPacket = new byte[RequestPacketLen];
            byte[] ReplayPacket = new byte[ReplyPacketLen];
            int b = 0;
            foreach (byte val in CmdData.RequestData)
            {
                RequestPacket[b++] = val;
            }
            UInt16 crc = ModbusCore.Crc16(CmdData.RequestData, CmdData.RequestData.Length);
            RequestPacket[b++] = (byte)(crc);
            RequestPacket[b++] = (byte)(crc >> 8);
            _LastRequest = new byte[RequestPacket.Length];
            RequestPacket.CopyTo(_LastRequest, 0);

            // Make sure there are not communication 
            if (_LastRequestSentTime > _LastReplyReceivedTime)
            {
                // Pacing follows the same rules as the blocking version.
                await System.Threading.Tasks.Task.Delay(InterpacketDelay);
            }
            else
            {
                TimeSpan ts = DateTime.Now - _LastReplyReceivedTime;
                if (ts.TotalMilliseconds < InterpacketDelay)
                    await System.Threading.Tasks.Task.Delay(InterpacketDelay - (int)ts.TotalMilliseconds);
            }
            _LastReplyReceivedTime = DateTime.MinValue;
            _LastRequestSentTime = DateTime.MinValue;
            _ComPort.DiscardInBuffer();
            _ComPort.DiscardOutBuffer();
            if (this.BytesWriteMode == BytesWriteMode.AllAtOnce)
            {
                // Only the AllAtOnce write observes cancellationToken. OneByOne uses blocking
                // single-byte writes.
                await _ComPort.BaseStream.WriteAsync(RequestPacket, 0, RequestPacket.Length, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                for (int i = 0; i < RequestPacket.Length; i++)
                {
                    _ComPort.Write(RequestPacket, i, 1);
                    if (InterCharacterDelay > 0)
                        await System.Threading.Tasks.Task.Delay(InterCharacterDelay);
                }
            }
            RequestCount++;

            //---------------------------- Read MSG start -----------------------------

            _LastReplyReadTime = 0;
            _LastRequestSentTime = DateTime.Now;
            DateTime RequestStartTime = _LastRequestSentTime;
            int BytesToRead = ReplyPacketLen;
            int Offset = 0;
            while (Offset < ReplyPacketLen)
            {
                // The caller's token is checked only between reads. A read already pending is
                // ended by the timeout source below.
                cancellationToken.ThrowIfCancellationRequested();

                int BytesRead = 0;

                // A new timeout source is made for each read, so ReadTimeout limits each chunk
                // rather than the whole reply. With 1000 ms and three chunks, the reply can take
                // close to 3 s.
                using (System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource(ReadTimeout))
                {

                    // flag to detec if the cancellation is because of the timeout
                    bool isTimeout = false;

                    // On timeout the callback closes the port's stream to end the pending read.
                    // The port then has to be reopened, for example with ReOpen, before further
                    // requests.
                    try
                    {
                        // Register a delegate with the CancellationToken. delegate will get invoked when whenever
                        // the timeout interval is passed.
                        using (cts.Token.Register(() =>
                        {
                            // Mark as Timeout
                            isTimeout = true;

                            // Close port to cancel the ongoing Read.
                            _ComPort.BaseStream.Close();

                        }))
                        {
                            // Read from port asynchronusly.
                            BytesRead = await _ComPort.BaseStream.ReadAsync(ReplayPacket, Offset, BytesToRead, cts.Token).ConfigureAwait(false);
                        }
                    }
                    catch
                    {
                        // Any failure after the timer fired is reported as TimeoutException.
                        // Errors raised before that are rethrown unchanged.
                        if (isTimeout)
                        {
                            RequestAck?.Invoke(this, new EventArgs());
                            throw new System.TimeoutException();
                        }
                        else
                            throw;
                    }
                }

                Offset += BytesRead;
                // BytesToRead holds the bytes still missing and is the count asked of the next
                // ReadAsync.
                BytesToRead -= BytesRead;
                // If we got Modbus exception?
                if (Offset == ModbusConstants.MB_RTU_EXCEPTION_REPLY_LEN && ModbusCore.IsRtuException(ReplayPacket, CmdData.Id))
                {
                    // Unlike the blocking version, LastReply stays null on this path.
                    ReplyCount++;
                    RequestAck?.Invoke(this, new EventArgs());
                    throw new ModbusExceptionException(
                        String.Format("Device return EXCEPTION code #{0}", ReplayPacket[ModbusConstants.MB_RTU_EXCEPTION_CODE_POS]),
                        ReplayPacket[2]);
                }
            }


            ReplyCount++;
            _LastReplyReceivedTime = DateTime.Now;
            TimeSpan diff = _LastReplyReceivedTime - RequestStartTime;
            _LastReplyReadTime = (int)diff.TotalMilliseconds;
            // The counter, timestamps, LastReply and RequestAck are updated before the reply is
            // validated below.
            _LastReply = new byte[ReplayPacket.Length];
            ReplayPacket.CopyTo(_LastReply, 0);
            RequestAck?.Invoke(this, new EventArgs());
            //---------------------------- Read MSG end -----------------------------

            ModbusCore.CheckRtuReply(ReplayPacket, ReplyPacketLen, _DeviceId, CmdData.Id);

            for (int i = 0; i < CmdData.ReplyLength; i++)
                CmdData.ReplyData[i] = ReplayPacket[i];
        }
    }
    /// <summary>
    /// Type containing core fields used in Modbus read/write requests.
    /// </summary>
    public class ModbusCmdData
    {
        /// <summary>
        /// Default buffer size. It is also the least size NewCmdData gives to ReplyData.
        /// </summary>
        public const int MB_CMD_BUFFER_LEN = 256;

        /// <summary>
        /// The function code expected back in the reply; its high-bit form marks an exception
        /// reply.
        /// </summary>
        public Byte Id { get; set; }
        public byte[] RequestData { get; set; }
        public int RequestLength { get; set; }
        public byte[] ReplyData { get; set; }
        public int ReplyLength { get; set; }
        public int WriteValue { get; set; }
        public int ReadValue { get; set; }
        public List<int> ReadBatchValues { get; set; }
        /// <summary>
        /// Number of registers ParseReply decodes from ReplyData.
        /// </summary>
        public int RequestedValues { get; set; }

        /// <summary>
        /// The builders in ModbusCore replace these buffers with ones sized to the actual frame.
        /// </summary>
        public ModbusCmdData()
        {
            RequestData = new byte[MB_CMD_BUFFER_LEN];
            ReplyData = new byte[MB_CMD_BUFFER_LEN];
            ReadBatchValues = new List<int>();
        }
    }
}
