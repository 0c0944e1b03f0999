using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GalroRa.Modbus
{
	/// <summary>
	/// Modbus TCP full client implementation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This implementation supports both synchron and asynchron calls to all supported Modbus functions.
	/// </para>
	/// <para>
	/// Remember that this class implements IDisposable and always call Dispose, disconnect from the device
	/// or wrap instance of the class into <see langword="using" /> block.
	/// </para>
	/// </remarks>
	public class ModbusTcpClient : IModbusClient, IDisposable
	{
		/// <summary>
		/// All timeouts are in milliseconds: 30 s to connect, 15 s for each send and receive.
		/// </summary>
		private static readonly int DefaultConnectTimeout = 30000;
		private static readonly int DefaultWriteTimeout = 15000;
		private static readonly int DefaultReadTimeout = 15000;
		/// <summary>
		/// Device TCP network port (by default Modbus TCP devices listen on port 502)
		/// </summary>
		public int Port { get; set; }
		/// <summary>
		/// Device TCP network address.
		/// </summary>
		public string DevAddr { get; set; }
		/// <summary>
		/// Network connect timeout
		/// </summary>
		public int ConnectTimeout { get; set; }
		/// <summary>
		/// Network write timeout
		/// </summary>
		public int WriteTimeout { get; set; }
		/// <summary>
		/// Socket receive timeout. In Modbus as a rule, devices send reply to all request, so it used as time to device detection.
		/// </summary>
		public int ReadTimeout
		{
			get { return _ReadTimeout; }
			set
			{
				// Setting the value also updates a live socket, so a change takes effect without
				// reconnecting.
				_ReadTimeout = value;
				if (_Client != null)
					_Client.ReceiveTimeout = _ReadTimeout;
			}
		}
		/// <summary>
		/// Time interval between sequent requests
		/// </summary>
		public int InterpacketDelay { get; set; }
		/// <summary>
		/// Value batch writing interpretation
		/// </summary>
		public BytesWriteMode BytesWriteMode { get; set; }
		/// <summary>
		/// Time interval between data chars
		/// </summary>
		public int InterCharacterDelay { get; set; }
		#region Constructors, destructors
		/// <summary>
		/// Default trivial constructor.
		/// </summary>
		public ModbusTcpClient()
		{
			_Client = null;
			_RequestId = 0;
			_LastRequestLen = 0;
			_LastReplyLen = 0;

			// This device id is passed into every request built by ModbusCore.
			Rtu = 1;

			DevAddr = "127.0.0.1";
			Port = 502;

			ConnectTimeout = DefaultConnectTimeout;
			WriteTimeout = DefaultWriteTimeout;
			_ReadTimeout = DefaultReadTimeout;
			RetriesOnCommFailure = 0;

			RequestCount = 0;
		}
		/// <summary>
		/// Special constructor to open network connection to device with defined TCP port number.
		/// </summary>
		/// <param name="DeviceId">Device address to use in Modbus requests</param>
		/// <param name="DevAddr">Device network address</param>
		/// <param name="Port">Device network port number</param>
		public ModbusTcpClient(byte DeviceId, string DevAddr, int Port)

		{
			_Client = null;
			_RequestId = 0;
			_LastRequestLen = 0;
			_LastReplyLen = 0;

			Rtu = DeviceId;

			this.DevAddr = DevAddr;
			this.Port = Port;

			ConnectTimeout = DefaultConnectTimeout;
			WriteTimeout = DefaultWriteTimeout;
			_ReadTimeout = DefaultReadTimeout;
			RetriesOnCommFailure = 0;
		}
		/// <summary>
		/// Calls Disconnect
		/// </summary>
		public void Dispose()
		{
			Disconnect();
		}
		#endregion
		#region Connection managment
		/// <summary>
		/// Attempts to connect to the client.
		/// </summary>
		/// <exception cref="System.Net.Sockets.SocketException">thrown when network error occurres.</exception>
		public void Connect()
		{
			// Any previous socket is closed first. Errors are ignored because that socket may
			// already be broken.
			if (_Client != null)
			{
				try
				{
					_Client.Shutdown(SocketShutdown.Both);
					_Client.Close();
				}
				catch { }
				_Client = null;
			}
			// The socket is IPv4, so DevAddr must be or resolve to an IPv4 address.
			_Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				_Client.Connect(DevAddr, Port);
			}
			catch
			{
				// On failure the new socket is released and _Client is nulled, so Connected
				// reports false. The original exception is rethrown unchanged.
				this._Client.Close();
				this._Client = null;
				throw;
			}
			// The timeouts are applied only after a successful connect, because the socket did not
			// exist before.
			_Client.ReceiveTimeout = this._ReadTimeout;
			this._Client.SendTimeout = this.WriteTimeout;
		}
		/// <summary>
		/// Attempts to connect to the client asynchronously.
		/// </summary>		
		public async Task ConnectAsync()
		{
			try
			{
				if (_Client != null)
				{
					try
					{
						_Client.Shutdown(SocketShutdown.Both);
						_Client.Close();
					}
					catch { }
					_Client = null;
				}
				this._Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				// Socket.Connect has no timeout of its own, so the connect is raced against
				// ConnectTimeout. Only this asynchronous path uses ConnectTimeout.
				Task connectTask = Task.Factory.FromAsync(_Client.BeginConnect, _Client.EndConnect, DevAddr, Port, null);
				if (connectTask == await Task.WhenAny(connectTask, Task.Delay(ConnectTimeout)).ConfigureAwait(false))
					await connectTask.ConfigureAwait(false);
				else
					throw new TimeoutException();
			}
			catch (SocketException e)
			{
				if (_Client.Connected)
					_Client.Disconnect(true);
				_Client.Close();
				throw e;
			}
			catch (TimeoutException)
			{
				// On timeout the socket is closed, which ends the still pending connect attempt.
				// The caller sees InvalidOperationException rather than TimeoutException.
				if (_Client.Connected)
					_Client.Disconnect(true);
				_Client.Close();
				throw new InvalidOperationException("Socket was not connected by timeout.");
			}
			_Client.ReceiveTimeout = this.ReadTimeout;
			_Client.SendTimeout = this.WriteTimeout;
		}
		/// <summary>
		/// Closes network connection.
		/// </summary>
		public void Disconnect()
		{
			// A null socket means already disconnected, so Disconnect and Dispose can be called
			// repeatedly.
			if (this._Client == null)
				return;
			try
			{
				if (_Client.Connected)
					_Client.Shutdown(SocketShutdown.Both);
			}
			finally
			{
				// Close runs in finally, so the socket is released even if Shutdown throws.
				_Client.Close();
				_Client = null;
			}
		}
		/// <summary>
		/// Gets a Boolean value that indicates whether the client is using network connection.
		/// </summary>
		public bool Connected
		{
			get
			{
				if (this._Client == null)
					return false;
				else
					return this._Client.Connected;
			}
		}
		/// <summary>
		/// Gets or sets flag, that indicates that TCP client supports or not writing for multiple registers.
		/// </summary>
		/// <remarks>
		/// This property allows to prevent an exceptions with common TCP clients, because they do not support writing for multiple registers.
		/// </remarks>
		public bool BatchWriteSupport { get; set; }
		/// <summary>
		/// Device address.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This field is not used in Modbus TCP protocol, but used in chains of custom protocol commands,
		/// where is some devices was accessed by TCP bridge 
		/// </para>
		/// </remarks>
		public byte Rtu { get; set; }
		/// <summary>
		/// Gets or sets number of attempts to execute Modbus request in case of transport problems.
		/// </summary>

		public int RetriesOnCommFailure { get; set; }
		/// <summary>
		/// Gets or sets flag to reopen the connection in case of communication failure.
		/// </summary>
		public bool ReopenPortOnCommFailure { get; set; }
		/// <summary>
		/// Gets request frame length in bytes.
		/// </summary>
		public int LastRequestLen { get { return _LastRequestLen; } }
		/// <summary>
		/// Gets reply frame length in bytes from the last executed Modbus function.
		/// </summary>
		public int LastReplyLen { get { return _LastReplyLen; } }
		/// <summary>
		/// Gets raw request frame data.
		/// </summary>
		public byte[] LastRequest { get { return _LastRequest; } }
		/// <summary>
		/// Gets raw reply frame data from the last executed Modbus function.
		/// </summary>
		public byte[] LastReply { get { return _LastReply; } }

		/// <summary>
		/// Gets time consumed by last read execute in msecs.
		/// </summary>
		public int LastReplyReadTime { get { return _LastReplyReadTime; } }
		/// <summary>
		/// Gets time for the last request sent
		/// </summary>
		public DateTime LastRequestSentTime { get { return _LastRequestSentTime; } }
		/// <summary>
		/// Get time for the last reply received
		/// </summary>
		public DateTime LastReplyReceivedTime { get { return _LastReplyReceivedTime; } }
		/// <summary>
		/// Gets and sets count of all requests executed
		/// </summary>
		public long RequestCount { get; set; }
		/// <summary>
		/// Gets and sets count of all replies executed
		/// </summary>
		public long ReplyCount { get; set; }
		#endregion
		#region Synchron methods
		/// <summary>
		/// Executes Modbus function 3 to read content of single 16-bit device registry.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>16-bit register value</returns>
		public int ReadRegister(int RegAddr, bool digits6 = false)
		{
			// Clearing these first means a failed call never leaves the previous request's frames
			// or times visible.
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildReadRequestData(Rtu, RegAddr, digits6);
			SendRequestAndGetReply(CmdData);
			ModbusCore.ParseReply(CmdData);
			return CmdData.ReadValue;
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of single 16-bit device registry asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is the 16-bit register value</returns>
		public async Task<int> ReadRegisterAsync(int RegAddr, bool digits6 = false)
		{
			// This source is never cancelled, so this overload cannot be cancelled. It only
			// forwards to the token overload.
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			return await ReadRegisterAsync(RegAddr, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of single 16-bit device registry asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="cancellationToken">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is the 16-bit register value</returns>
		public async Task<int> ReadRegisterAsync(int RegAddr, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildReadRequestData(Rtu, RegAddr, digits6);
			await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
			ModbusCore.ParseReply(CmdData);
			return CmdData.ReadValue;
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of 2 registers and interprets their content as float value according to the selected data format.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>Readed float value</returns>
		public float ReadRegister(int RegAddr, FloatValueFormat Format, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegAddr, 2, digits6);
			SendRequestAndGetReply(CmdData);
			ModbusCore.ParseReply(CmdData);
			// The first register is the high word and the second the low word. For example, 0x4148
			// and 0x0000 give 0x41480000 before Format is applied. The mask keeps only 16 bits of
			// the second value so it cannot set the upper half.
			uint temp = (uint)((CmdData.ReadBatchValues[0] << 16) | (CmdData.ReadBatchValues[1] & 0xFFFF));
			return FloatCast.Int2Float(temp, Format);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of 2 registers and interprets their content as float value according to the selected data format asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is the 16-bit register value</returns>
		public async Task<float> ReadRegisterAsync(int RegAddr, FloatValueFormat Format, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			return await ReadRegisterAsync(RegAddr, Format, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of 2 registers and interprets their content as float value according to the selected data format asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register address (from 0 to 65535)</param>
		/// <param name="Format">Float value format</param>
		/// <param name="cancellationToken">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is the 16-bit register value</returns>
		public async Task<float> ReadRegisterAsync(int RegAddr, FloatValueFormat Format, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegAddr, 2, digits6);
			await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
			ModbusCore.ParseReply(CmdData);
			uint temp = (uint)((CmdData.ReadBatchValues[0] << 16) | (CmdData.ReadBatchValues[1] & 0xFFFF));
			return FloatCast.Int2Float(temp, Format);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> 16-bit registers.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>List of 16-bit readed registers</returns>
		public System.Collections.Generic.List<int> ReadBatchRegisters(int RegStartAddr, int Count, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegStartAddr, Count, digits6);
			this.SendRequestAndGetReply(CmdData);
			ModbusCore.ParseReply(CmdData);
			return CmdData.ReadBatchValues;
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> 16-bit registers asynchronically.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is <see cref="System.Collections.Generic.List{T}"/> of readed registers data</returns>
		public async Task<System.Collections.Generic.List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			return await ReadBatchRegistersAsync(RegStartAddr, Count, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> 16-bit registers asynchronically.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="cancellationToken">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is <see cref="System.Collections.Generic.List{T}"/> of readed registers data</returns>
		public async Task<System.Collections.Generic.List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegStartAddr, Count, digits6);
			await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
			ModbusCore.ParseReply(CmdData);
			return CmdData.ReadBatchValues;
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> float registers interpretting content of registers according to the float value format.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="Format">Float value format in registers</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>List of readed float values</returns>
		public System.Collections.Generic.List<float> ReadBatchRegisters(int RegStartAddr, int Count, FloatValueFormat Format, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			System.Collections.Generic.List<float> Values = new System.Collections.Generic.List<float>();
			// Each float takes two registers, so Count 3 requests 6 registers and yields 3 values.
			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegStartAddr, Count * 2, digits6);
			this.SendRequestAndGetReply(CmdData);
			ModbusCore.ParseReply(CmdData);
			// Registers are consumed in pairs, high word first, in the same order as the
			// single-float read.
			for (int i = 0; i < CmdData.ReadBatchValues.Count; i += 2)
			{
				uint temp = (uint)((CmdData.ReadBatchValues[i] << 16) | (CmdData.ReadBatchValues[i + 1] & 0xFFFF));
				Values.Add(FloatCast.Int2Float(temp, Format));
			}
			return Values;
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> float registers interpretting content of registers according to the float value format asynchronically.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="Format">Float value format in registers</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is <see cref="System.Collections.Generic.List{T}"/> of readed float values</returns> 
		public async Task<System.Collections.Generic.List<float>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			return await ReadBatchRegistersAsync(RegStartAddr, Count, Format, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 3 to read content of defined <paramref name="Count"/> float registers interpretting content of registers according to the float value format asynchronically.
		/// </summary>
		/// <param name="RegStartAddr">Start register address  (from 0 to 65535)</param>
		/// <param name="Count">Count of registers</param>
		/// <param name="Format">Float value format in registers</param>
		/// <param name="cancellationToken">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		/// <returns>A task that represent an asynchronous operation, which value is <see cref="System.Collections.Generic.List{T}"/> of readed float values</returns> 

		public async Task<System.Collections.Generic.List<float>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, System.Threading.CancellationToken cancellationToken, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			System.Collections.Generic.List<float> Values = new System.Collections.Generic.List<float>();
			ModbusCmdData CmdData = ModbusCore.BuildBatchReadRequestData(Rtu, RegStartAddr, Count * 2, digits6);
			await SendRequestAndGetReplyAsync(CmdData, cancellationToken).ConfigureAwait(false);
			ModbusCore.ParseReply(CmdData);
			for (int i = 0; i < CmdData.ReadBatchValues.Count; i += 2)
			{
				uint temp = (uint)((CmdData.ReadBatchValues[i] << 16) | (CmdData.ReadBatchValues[i + 1] & 0xFFFF));
				Values.Add(FloatCast.Int2Float(temp, Format));
			}
			return Values;
		}
		/// <summary>
		/// Executes Modbus function 6 to write content of defined 16-bit value to the device registry.
		/// </summary>
		/// <param name="RegAddr">Register number (from 0 to 65535)</param>
		/// <param name="Value">16-bit register value</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public void WriteRegister(int RegAddr, int Value, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegAddr, Value, digits6);
			SendRequestAndGetReply(CmdData);
		}
		/// <summary>
		/// Executes Modbus function 6 to write content defined 16-bit value to the device registry asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register number (from 0 to 65535)</param>
		/// <param name="Value">16-bit register value</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public async Task WriteRegisterAsync(int RegAddr, int Value, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			await WriteRegisterAsync(RegAddr, Value, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 6 to write content defined 16-bit value to the device registry asynchronically.
		/// </summary>
		/// <param name="RegAddr">Register number (from 0 to 65535)</param>
		/// <param name="Value">16-bit register value</param>
		/// <param name="token">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		public async Task WriteRegisterAsync(int RegAddr, int Value, System.Threading.CancellationToken token, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegAddr, Value, digits6);
			await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of defined 16-bit registers values to the device starting at specified address increasing by 1 every register.
		/// </summary>
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of 16-bit register values to write</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public void WriteBatchRegister(int RegStartAddr, System.Collections.Generic.List<int> Values, bool digits6 = false)
		{
			// BatchWriteSupport defaults to false, so unless it is set, batch writes go out as one
			// function 6 request per register.
			if (this.BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegStartAddr, Values, digits6);
				SendRequestAndGetReply(CmdData);
			}
			else
			{
				// Each register is a separate request. If one fails, the registers before it have
				// already been written and the rest are not.
				foreach (int Value in Values)
				{
					// The post-increment sends the first value to RegStartAddr itself, then to
					// each following address.
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegStartAddr++, Value, digits6);
					SendRequestAndGetReply(CmdData);
				}
			}
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of defined 16-bit registers values to the device byte address starting at specified address increasing by 1 every register.
		/// </summary>
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of 16-bit register values to write</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public async Task WriteBatchRegisterAsync(int RegStartAddr, System.Collections.Generic.List<int> Values, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			await WriteBatchRegisterAsync(RegStartAddr, Values, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of defined 16-bit registers values to the device byte address starting at specified address increasing by 1 every register.
		/// </summary>
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of 16-bit register values to write</param>
		/// <param name="token">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		public async Task WriteBatchRegisterAsync(int RegStartAddr, System.Collections.Generic.List<int> Values, System.Threading.CancellationToken token, bool digits6 = false)
		{
			if (this.BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegStartAddr, Values, digits6);
				await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
			}
			else
			{
				foreach (int Value in Values)
				{
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegStartAddr++, Value, digits6);
					await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
				}
			}
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of specified 2 16-bit registers to interpretting float value as content of these registers according to specified format 
		/// </summary>		
		/// <param name="RegAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Value">Float value</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public void WriteRegister(int RegAddr, float Value, FloatValueFormat Format, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			uint temp = FloatCast.Float2Int(Value, Format);
			// The split is the reverse of the read: high word first. For example, 0x41480000
			// becomes 0x4148 followed by 0x0000, written to RegAddr and RegAddr + 1.
			System.Collections.Generic.List<int> Values = new System.Collections.Generic.List<int>
			{
				(int)(temp >> 16),
				(int)temp & 0xFFFF
			};
			if (BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegAddr, Values, digits6);
				SendRequestAndGetReply(CmdData);
			}
			else
			{
				foreach (int value in Values)
				{
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegAddr++, value, digits6);
					SendRequestAndGetReply(CmdData);
				}
			}
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of specified 2 16-bit registers to interpretting float value as content of these registers according to specified format asychronically.
		/// </summary>		
		/// <param name="RegAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Value">Float value</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public async Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			await WriteRegisterAsync(RegAddr, Value, Format, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of specified 2 16-bit registers to interpretting float value as content of these registers according to specified format asychronically.
		/// </summary>		
		/// <param name="RegAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Value">Float value</param>
		/// <param name="Format">Float value format</param>
		/// <param name="token">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		public async Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format, System.Threading.CancellationToken token, bool digits6 = false)
		{
			_LastReply = null;
			_LastRequest = null;
			_LastReplyReceivedTime = DateTime.MinValue;
			_LastRequestSentTime = DateTime.MinValue;

			uint temp = FloatCast.Float2Int(Value, Format);
			System.Collections.Generic.List<int> Values = new System.Collections.Generic.List<int>
			{
				(int)(temp >> 16),
				(int)temp & 0xFFFF
			};
			if (BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegAddr, Values, digits6);
				await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
			}
			else
			{
				foreach (int value in Values)
				{
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegAddr++, value, digits6);
					await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
				}
			}
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of list of float values as content of 16-bit device registers starting with address from specified start address by increasing address by every 2 registers.
		/// </summary>		
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of float values</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public void WriteBatchRegister(int RegStartAddr, System.Collections.Generic.List<float> Values, FloatValueFormat Format, bool digits6 = false)
		{
			System.Collections.Generic.List<int> ModbusValues = new System.Collections.Generic.List<int>();
			foreach (float Value in Values)
			{
				// Each float adds two registers, high word first. A list of n floats therefore
				// covers 2n consecutive registers from RegStartAddr.
				uint temp = FloatCast.Float2Int(Value, Format);
				ModbusValues.Add((int)(temp >> 16));
				ModbusValues.Add((int)temp & 0xFFFF);
			}
			if (BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegStartAddr, ModbusValues, digits6);
				SendRequestAndGetReply(CmdData);
			}
			else
			{
				foreach (int Value in ModbusValues)
				{
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegStartAddr++, Value, digits6);
					SendRequestAndGetReply(CmdData);
				}
			}
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of list of float values as content of 16-bit device registers starting with address from specified start address by increasing address by every 2 registers asynchronically.
		/// </summary>		
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of float values</param>
		/// <param name="Format">Float value format</param>
		/// <param name="digits6">If true, address starts at the value of 400001, otherwise at the value of 40001</param>
		public async Task WriteBatchRegisterAsync(int RegStartAddr, System.Collections.Generic.List<float> Values, FloatValueFormat Format, bool digits6 = false)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			await WriteBatchRegisterAsync(RegStartAddr, Values, Format, cancellationTokenSource.Token, digits6).ConfigureAwait(false);
		}
		/// <summary>
		/// Executes Modbus function 16 to write content of list of float values as content of 16-bit device registers starting with address from specified start address by increasing address by every 2 registers asynchronically.
		/// </summary>		
		/// <param name="RegStartAddr">Start register number (from 0 to 65535)</param>
		/// <param name="Values">List of float values</param>
		/// <param name="Format">Float value format</param>
		/// <param name="token">The cancellation token to be checked during read.</param>
		/// <param name="digits6">If true, address starts at value of 400001, otherwise at the value of 40001</param>
		public async Task WriteBatchRegisterAsync(int RegStartAddr, System.Collections.Generic.List<float> Values, FloatValueFormat Format, System.Threading.CancellationToken token, bool digits6 = false)
		{
			System.Collections.Generic.List<int> ModbusValues = new System.Collections.Generic.List<int>();
			foreach (float Value in Values)
			{
				uint temp = FloatCast.Float2Int(Value, Format);
				ModbusValues.Add((int)(temp >> 16));
				ModbusValues.Add((int)temp & 0xFFFF);
			}
			if (BatchWriteSupport)
			{
				ModbusCmdData CmdData = ModbusCore.BuildBatchWriteRequestData(Rtu, RegStartAddr, ModbusValues, digits6);
				await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
			}
			else
			{
				foreach (int Value in ModbusValues)
				{
					ModbusCmdData CmdData = ModbusCore.BuildWriteRequestData(Rtu, RegStartAddr++, Value, digits6);
					await SendRequestAndGetReplyAsync(CmdData, token).ConfigureAwait(false);
				}
			}
		}
		/// <summary>
		/// Executes Modbus custom function to represent transparent connection to the another device.
		/// </summary>
		/// <param name="RequestData">Data to send to device</param>
		/// <param name="ReplyData">Reply data from the device</param>
		public void ExecuteCommand(byte[] RequestData, out byte[] ReplyData)
		{
			ReplyData = new byte[0];
			ModbusCmdData CmdData = ModbusCore.BuildExecuteCmdData(Rtu, RequestData);
			int RequestFrameLen = CmdData.RequestLength + HeaderLength;
			_LastRequestLen += RequestFrameLen;
			byte[] RequestPacket = new byte[RequestFrameLen];
			// The reply size is not known before the header is read, so the buffer is sized for
			// the largest allowed frame.
			byte[] ReplayPacket = new byte[ModbusConstants.MB_MAX_DATA_LEN + 6];

			_RequestId++;
			int DataPos = 0;
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF));
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF));
			foreach (byte RequestDatum in CmdData.RequestData)
				RequestPacket[DataPos++] = RequestDatum;
			int AvailLen = this._Client.Available;
			byte[] temp = new byte[AvailLen];
			if (AvailLen > 0)
				this._Client.Receive(temp, 0, AvailLen, SocketFlags.None);
			this._Client.Send(RequestPacket);
			// The first loop reads exactly the 6 header bytes, so the length field can be read
			// before the rest of the frame.
			int Len = 0, Left = 6, Total = Left, Readed = 0;
			while (Len != Total)
			{
				int current = this._Client.Receive(ReplayPacket, Len, Left, SocketFlags.None);
				if (current <= 0)
				{
					throw new System.Exception("Couldn't read data from the socket.");
				}
				Len += current;
				Left -= current;
				Readed += current;
			}
			// The reply length comes from header bytes 4 and 5, high byte first. For example, 0x00
			// 0x10 means 16 bytes follow the 6-byte header, so the full frame is 22 bytes.
			int PacketDataToRead = (ReplayPacket[4] << 8) | (ReplayPacket[5]);
			// Rejecting lengths above MB_MAX_DATA_LEN keeps the rest of the frame within
			// ReplayPacket, which holds at most MB_MAX_DATA_LEN plus 6 bytes.
			if (PacketDataToRead > ModbusConstants.MB_MAX_DATA_LEN)
			{
				throw new InvalidOperationException(string.Format("Device return unexpected data length: {0}", (int)PacketDataToRead));
			}
			int FullPacketToRead = PacketDataToRead + 6;
			_LastReplyLen += FullPacketToRead;
			// Len already counts the 6 header bytes, so only the remainder of the frame is
			// requested.
			Left = FullPacketToRead - Len;
			Total = Left;
			Readed = 0;
			while (Readed != Total)
			{
				int current = this._Client.Receive(ReplayPacket, Len, Left, SocketFlags.None);
				if (current <= 0)
				{
					throw new System.Exception("Couldn't read data from the socket.");
				}
				Len += current;
				Left -= current;
				Readed += current;
			}
			if (ModbusCore.IsTcpException(ReplayPacket, _RequestId, CmdData.Id))
				throw new ModbusExceptionException(string.Format("Device return EXCEPTION code #{0}", (int)ReplayPacket[8]), (int)ReplayPacket[8]);
			ModbusCore.CheckTcpReply(ReplayPacket, PacketDataToRead, _RequestId, Rtu, CmdData.Id);

			ReplyData = new byte[PacketDataToRead];
			// The copy skips the TCP header and the custom command header, so ReplyData holds only
			// the payload. This path does not update LastRequest, LastReply or RequestCount.
			for (int i = 0; i < PacketDataToRead; i++)
				ReplyData[i] = ReplayPacket[ModbusConstants.MB_TCP_HEADER_LEN + ModbusConstants.MB_CUSTOM_CMD_HEADER_LEN + i];
		}
		#endregion
		#region Support code
		/// <summary>
		/// Executes Modbus function with prepared data and waits for the end of the execution.
		/// </summary>
		/// <param name="CmdData"><see cref="ModbusCmdData"/>Modbus command frame data</param>
		private void SendRequestAndGetReply(ModbusCmdData CmdData)
		{
			int RequestFrameLen = CmdData.RequestLength + HeaderLength;
			int ReplyFrameLen = CmdData.ReplyLength + HeaderLength;
			// These are running totals added on every request. Only the constructors reset them.
			_LastRequestLen += RequestFrameLen;
			_LastReplyLen += ReplyFrameLen;
			byte[] RequestPacket = new byte[RequestFrameLen];
			byte[] ReplayPacket = new byte[ReplyFrameLen];

			// _RequestId is a ushort, so it wraps to 0 after 65535 unless the build enables
			// overflow checking. The same value goes into the header and is passed to the reply
			// checks, which tie the reply to this request.
			_RequestId++;
			int DataPos = 0;
			// The six header bytes are the transaction id, a protocol id of 0, and the length of
			// CmdData.RequestData, each high byte first. For example, RequestLength 6 with id
			// 0x0102 gives 01 02 00 00 00 06 followed by six data bytes, 12 bytes in total.
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF));
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF));
			foreach (byte RequestDatum in CmdData.RequestData)
				RequestPacket[DataPos++] = RequestDatum;
			this._LastRequest = new byte[RequestPacket.Length];
			RequestPacket.CopyTo(this._LastRequest, 0);
			// Any bytes already waiting are read and discarded before sending, for example a late
			// reply to an earlier timed-out request. Otherwise they would be taken as the start of
			// this reply and misalign the frame.
			int AvailLen = this._Client.Available;
			byte[] temp = new byte[AvailLen];
			if (AvailLen > 0)
				this._Client.Receive(temp, 0, AvailLen, SocketFlags.None);
			this._Client.Send(RequestPacket);
			RequestCount++;
			this._LastReplyReadTime = 0;
			this._LastRequestSentTime = DateTime.Now;
			DateTime ReadingStart = this._LastRequestSentTime;
			int Len = 0, Left = ReplyFrameLen;
			// Receive may return fewer bytes than requested, so reading repeats until the whole
			// fixed-size reply has arrived. A return of 0 means the peer closed the connection.
			while (Left > 0)
			{
				int current =
					this._Client.Receive(ReplayPacket, Len, Left, SocketFlags.None);
				if (current <= 0)
				{
					// RequestAck is raised on every path that reaches the read phase, including
					// failures, just before throwing. It is not raised if Send itself throws.
					this.RequestAck?.Invoke(this, new EventArgs());
					throw new System.Exception("Couldn't read data from the socket.");
				}
				Len += current;
				Left -= current;
				// A Modbus exception reply is shorter than the expected reply. Without this check
				// the loop would wait for bytes the device never sends and fail only on the
				// receive timeout. The partial frame is kept in LastReply so callers can inspect
				// it.
				if ((Len == ModbusConstants.MB_TCP_EXCEPTION_REPLY_LEN) && ModbusCore.IsTcpException(ReplayPacket, this._RequestId, CmdData.Id))
				{
					this._LastReply = new byte[Len];
					for (int i = 0; i < Len; i++)
						this._LastReply[i] = ReplayPacket[i];
					this.RequestAck?.Invoke(this, new EventArgs());
					throw new ModbusExceptionException(string.Format("Device return EXCEPTION code #{0}", (int)ReplayPacket[ModbusConstants.MB_TCP_EXCEPTION_CODE_POS]), (int)ReplayPacket[8]);
				}
			}
			this._LastReplyReceivedTime = DateTime.Now;
			var TimeToRead = (this._LastReplyReceivedTime - ReadingStart);
			this._LastReplyReadTime = (int)TimeToRead.TotalMilliseconds;
			// The reply is copied, so the array returned by LastReply is not the buffer used for
			// receiving.
			this._LastReply = new byte[ReplayPacket.Length];
			ReplayPacket.CopyTo(this._LastReply, 0);
			// The event fires before CheckTcpReply, so subscribers are notified even when the
			// reply then fails validation.
			this.RequestAck?.Invoke(this, new EventArgs());
			// The reply is validated against the id, device id and function just sent, before any
			// data is handed to the caller.
			ModbusCore.CheckTcpReply(ReplayPacket, CmdData.ReplyLength, _RequestId, Rtu, CmdData.Id);

			// CmdData.ReplyData receives the frame without its TCP header. ParseReply reads the
			// values from there.
			for (int i = 0; i < CmdData.ReplyLength; i++)
				CmdData.ReplyData[i] = ReplayPacket[ModbusConstants.MB_TCP_HEADER_LEN + i];
		}
		/// <summary>
		/// Executes Modbus function with prepared data and waits for the end of the execution.
		/// </summary>
		/// <param name="CmdData"><see cref="ModbusCmdData"/>Modbus command frame data</param>
		private async Task SendRequestAndGetReplyAsync(ModbusCmdData CmdData)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			await SendRequestAndGetReplyAsync(CmdData, cancellationTokenSource.Token);
		}
		/// <summary>
		/// Executes Modbus function with prepared data asynchronously using the socket receive timeout and waits for the end of the execution using cancelation token.
		/// </summary>
		/// <param name="CmdData"><see cref="ModbusCmdData"/>Modbus command frame data</param>
		/// <param name="cancellationToken">The cancellation token to be checked during read.</param>
		private async Task SendRequestAndGetReplyAsync(ModbusCmdData CmdData, System.Threading.CancellationToken cancellationToken)
		{
			int RequestFrameLen = CmdData.RequestLength + HeaderLength;
			int ReplyFrameLen = CmdData.ReplyLength + HeaderLength;
			_LastRequestLen += RequestFrameLen;
			_LastReplyLen += ReplyFrameLen;
			byte[] RequestPacket = new byte[RequestFrameLen];
			byte[] ReplayPacket = new byte[ReplyFrameLen];

			_RequestId++;
			int DataPos = 0;
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((_RequestId & 0xFF));
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)(0);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF00) >> 8);
			RequestPacket[DataPos++] = (byte)((CmdData.RequestLength & 0xFF));
			foreach (byte RequestDatum in CmdData.RequestData)
				RequestPacket[DataPos++] = RequestDatum;
			this._LastRequest = new byte[RequestPacket.Length];
			RequestPacket.CopyTo(this._LastRequest, 0);
			// Stale bytes are discarded before the send, as in the synchronous path, so the reply
			// read starts on a frame boundary.
			int AvailLen = this._Client.Available;
			byte[] AvailableData = new byte[AvailLen];
			var ReceiveStream = new ArraySegment<byte>(AvailableData);
			if (AvailLen > 0)
				await this._Client.ReceiveAsync(ReceiveStream, SocketFlags.None).ConfigureAwait(false);
			var SendStream = new ArraySegment<byte>(RequestPacket);
			await this._Client.SendAsync(SendStream, SocketFlags.None).ConfigureAwait(false);
			RequestCount++;
			this._LastReplyReadTime = 0;
			DateTime ReadingStart = DateTime.Now;
			int BytesReceived = 0;
			int BytesToRead = ReplyFrameLen;
			int Offset = 0;
			do
			{
				// Cancellation is checked before each receive, so a cancelled token stops the
				// request between partial reads.
				cancellationToken.ThrowIfCancellationRequested();
				ReceiveStream = new ArraySegment<byte>(ReplayPacket, offset: Offset, count: BytesToRead);
				var ReadTask = this._Client.ReceiveAsync(ReceiveStream, SocketFlags.None);
				// Task.Delay stands in for the socket timeout here because Socket.ReceiveTimeout
				// only applies to synchronous Receive calls. A cancellation during the wait also
				// completes TimeoutTask, so it takes the same branch as a timeout.
				var TimeoutTask = Task.Delay(this._Client.ReceiveTimeout, cancellationToken);
				if (ReadTask == await Task.WhenAny(ReadTask, TimeoutTask).ConfigureAwait(true))
					BytesReceived = await ReadTask;
				else
				{
					// Closing the socket abandons the pending ReceiveAsync. The zero byte count
					// then ends in the IOException below. _Client stays non-null but closed, so
					// Connect or ConnectAsync must be called before the next request.
					this._Client.Close();
					BytesReceived = 0;
				}
				// The full-frame test comes before the zero-byte test, so a read that exactly
				// completes the frame leaves the loop without further checks.
				if (Offset + BytesReceived == ReplyFrameLen)
					break;
				if (BytesReceived <= 0)
				{
					this.RequestAck?.Invoke(this, new EventArgs());
					throw new System.IO.IOException("Couldn't read data from the socket.");
				}
				Offset += BytesReceived;
				BytesToRead -= BytesReceived;
				// Same short exception-reply check as the synchronous path. Offset has already
				// been advanced, so it counts every byte received so far.
				if ((Offset == ModbusConstants.MB_TCP_EXCEPTION_REPLY_LEN) && ModbusCore.IsTcpException(ReplayPacket, this._RequestId, CmdData.Id))
				{
					this._LastReply = new byte[Offset];
					for (int i = 0; i < Offset; i++)
						this._LastReply[i] = ReplayPacket[i];
					this.RequestAck?.Invoke(this, new EventArgs());
					throw new ModbusExceptionException(string.Format("Device return EXCEPTION code #{0}", (int)ReplayPacket[ModbusConstants.MB_TCP_EXCEPTION_CODE_POS]), (int)ReplayPacket[8]);
				}
			} while (true);
			// Unlike the synchronous path, only the elapsed read time is recorded here.
			// LastRequestSentTime and LastReplyReceivedTime are left as the caller set them.
			var TimeToRead = (DateTime.Now - ReadingStart);
			this._LastReplyReadTime = (int)TimeToRead.TotalMilliseconds;
			this._LastReply = new byte[ReplayPacket.Length];
			ReplayPacket.CopyTo(this._LastReply, 0);
			this.RequestAck?.Invoke(this, new EventArgs());
			ModbusCore.CheckTcpReply(ReplayPacket, CmdData.ReplyLength, _RequestId, Rtu, CmdData.Id);

			for (int i = 0; i < CmdData.ReplyLength; i++)
				CmdData.ReplyData[i] = ReplayPacket[ModbusConstants.MB_TCP_HEADER_LEN + i];
		}
		#endregion
		/// <summary>
		/// Socket, that represents device network TCP client connection
		/// </summary>
		private Socket _Client;
		/// <summary>
		/// Last request id
		/// </summary>
		private ushort _RequestId;
		/// <summary>
		/// Request packet of the last executed function
		/// </summary>
		private byte[] _LastRequest;
		/// <summary>
		/// Reply packet of the last executed function
		/// </summary>
		private byte[] _LastReply;
		/// <summary>
		/// Time to read the last reply in ms
		/// </summary>
		private int _LastReplyReadTime;
		/// <summary>
		/// Request packet length of the last executed function
		/// </summary>
		private int _LastRequestLen;
		/// <summary>
		/// Reply packet length of the last executed function
		/// </summary>
		private int _LastReplyLen;
		/// <summary>
		/// Time of the last request sent
		/// </summary>
		private DateTime _LastRequestSentTime;
		/// <summary>
		/// Time of the last reply received
		/// </summary>
		private DateTime _LastReplyReceivedTime;
		/// <summary>
		/// Reply timeout
		/// </summary>
		public int _ReadTimeout;
		/// <summary>
		/// This is the number of bytes written in front of CmdData.RequestData in every request
		/// frame. The reply frame lengths are computed with the same value.
		/// </summary>
		private static readonly int HeaderLength = 6;
		public event EventHandler RequestAck;
	}
}
