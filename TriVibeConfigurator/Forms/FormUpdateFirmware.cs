/*
 * Updates a device's firmware over a Modbus RTU serial link from an Intel HEX file, showing
 * progress and a log in a dialog. When the form loads, a background task loads the image,
 * connects, resets the device into its loader if needed, reads the flash geometry, erases sectors,
 * patches a 64-byte UAIIB header into the image, writes and reads back each block, writes the
 * header block last, compares whole-image CRC16 values and starts the application. The steps share
 * state through fields (_HexData, _BytesToWrite, _ChipGeometry, _CurrentAddress/_CurrentSize and
 * one _ModbusClient), so their order matters. UI work from the task is marshalled with Invoke, and
 * the Cancel button either closes the dialog or signals the token the task checks between steps.
 */
using GalroRa.WinMLib.Loaders;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroRa.WinMLib;
using TriVibeConfigurator.Configuration;
using TriVibeConfigurator.Models;
using JaldaDor;
using JaldaDor.Exceptions;

namespace TriVibeConfigurator.Forms
{
	public class FormUpdateFirmware : Form
	{
		#region Variables
		/// <summary>
		/// Size of the 0xFF-filled buffer handed to the HEX reader before LoadHexFile trims it to
		/// the image's end address.
		/// </summary>
		private const int FLASH_SIZE                 = 1024 * 1024;
		private const int FLASH_BASE_ADDRESS         = 0;
		/// <summary>
		/// Upper bound on registers per Modbus batch when moving a data block: 8 registers carry 16
		/// bytes, so a 256-byte block takes 16 requests.
		/// </summary>
		private const int RegistersPerTransfer		 = 8;
		private const uint CAN_LOADER_UAIIB_SIGNATURE = 0xA500FF5A;
		private int _StartAddr;
		private int _EndAddr;
		private byte[] _HexData;
		private SerialPort _SerialPort;
		private GalroRa.Modbus.ModbusRtuClient _ModbusClient;
		private ChipGeometry _ChipGeometry;
		/// <summary>
		/// Address and length that GetCrc16 sends to the device; callers set both before asking for
		/// a CRC.
		/// </summary>
		private uint _CurrentAddress;
		private uint _CurrentSize;
		/// <summary>
		/// Starts as the HEX end address; VerifyHexFileSize then reduces it to the byte count from
		/// the flash start to that end.
		/// </summary>
		private uint _BytesToWrite;
		private int _FirmwareId;
		private int _Revision;
		private Task _Task;
		private CancellationTokenSource _CancellationToken;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label _ctrlMessage;
		private System.Windows.Forms.ProgressBar _ctrlProgress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.ListBox _ctrlLog;
		#endregion

		#region Contructor/Destructor
		public FormUpdateFirmware()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Both must be set before the form loads, because the background task reads them.
		/// </summary>
		public string HexFilePath;
		public Device TargetDevice;
		#endregion

		#region Methodss
		/// <summary>
		/// Runs the whole update on a background task so the dialog stays responsive; log, progress
		/// and message boxes reach the UI only through Invoke.
		/// </summary>
		private void OnLoad(Object sender, EventArgs e)
		{
			_ctrlProgress.Minimum = 0;
			_ctrlProgress.Maximum = 100;
			_ctrlProgress.Value = 0;

			_CancellationToken = new System.Threading.CancellationTokenSource();
			
			// The task is created unstarted so the faulted continuation is attached before Start;
			// the token goes in both as the state object and as the task's cancellation token.
			_Task = new Task(
				(state) =>
				{
					var token = (CancellationToken)state;
					try
					{
						_ChipGeometry = new ChipGeometry();
						_CurrentAddress = 0;
						_CurrentSize = 0;

						LoadHexFile(HexFilePath);

						VerifyCancelation(token);

						if (TargetDevice == Device.TriVibe)
						{
							AddMessage("Processing TriVibe ...");

							CreateModbusClient(TargetDevice);

							GetSystemInfo();

							// Any ID other than the loader's leads to a reset, closing the port,
							// waiting Program.Cfg.RebootDelay and reopening it.
							if (_FirmwareId != Config.LoaderTriVibeId)
							{
								RebootBoard();

								ReleaseModbusClient();

								Thread.Sleep(Program.Cfg.RebootDelay);

								VerifyCancelation(token);

								CreateModbusClient(TargetDevice);
							}
						}
						else
						{
							AddMessage("Processing ELSAVIA DB Sensor ...");

							// The sensor is reached through the TriVibe board: the client starts
							// at the board's RTU address, the board gets master mode for 30 s,
							// then the same client is pointed at the sensor's RTU address.
							CreateModbusClient(Device.TriVibe);

							SetMasterModeOnTriVibe(30);

							_ModbusClient.Rtu = (byte)Config.ElsaviaDBSensorRtu;

							GetSystemInfo();

							if (_FirmwareId != Config.LoaderElsaviaDbSensorId)
							{
								// Here the port stays open across the reset; the SET ARP command
								// afterwards leaves the client addressed to the board, hence the
								// master-mode write and RTU restore below.
								RebootBoard();

								Thread.Sleep(Program.Cfg.RebootDelay);

								RunSetArpCommand();
							}

							// Set MASTER MODE again because it will be reset by 
							// ARP protocol.
							SetMasterModeOnTriVibe(600);

							// Restore RTU address to ELSAVIA DB Sensor
							_ModbusClient.Rtu = (byte)Config.ElsaviaDBSensorRtu;
						}

						// Re-reads ID and revision after any reset into the loader.
						GetSystemInfo();

						VerifyCancelation(token);

						// Later steps depend on this order: VerifyHexFileSize needs the geometry
						// and turns _BytesToWrite into a length that EraseSectors, WriteData,
						// WriteUaiib and VerifyCrc16 all use; it must run once, since it
						// subtracts.
						GetGeometry();

						VerifyCancelation(token);

						VerifyHexFileSize();

						EraseSectors(token);

						// The header is patched into _HexData before any write, so the header
						// block and the whole-image CRC in VerifyCrc16 include it.
						AddUaiib();

						WriteData(token);
						WriteUaiib();

						VerifyCancelation(token);

						VerifyCrc16();

						VerifyCancelation(token);

						RunUserApplication();

						if (TargetDevice == Device.ElsaviaDbSensor)
						{
							// Release TriVibe Master Mode
							UnsetMasterModeOnTriVibe();
						}
						
						ReleaseModbusClient();

						ShowMsgBoxOnMainThread("Firmware Updated Successfully.", "Firmware Update",
							MessageBoxButtons.OK, MessageBoxIcon.Information);

						CloseWindow();
					}
					catch (OperationCanceledByUserException)
					{
						string msg = "Downloading firmware canceled.";
						ShowMsgBoxOnMainThread(msg, "Firmware Update",
							MessageBoxButtons.OK, MessageBoxIcon.Information);
						CloseWindow();
					}
					catch (Exception ex)
					{
						// This path does not close the dialog, so the log stays visible;
						// Cancel_OnClick closes it once the task has completed.
						string msg = String.Format("Update Firmware Failed.\nError: {0}", ex.Message);
						ShowMsgBoxOnMainThread(msg, "Firmware Update",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					finally
					{
						// Runs on every exit; master mode is cleared only while the client still
						// reports a connection, and ReleaseModbusClient does nothing if the
						// success path already released it.
						if (TargetDevice == Device.ElsaviaDbSensor && _ModbusClient != null && _ModbusClient.Connected)
						{
							// Release Master Mode on TriVibe
							try { UnsetMasterModeOnTriVibe(); } catch { /* Ignore */ }
						}
						// Release Modbus Client
						ReleaseModbusClient();
					}
				}, _CancellationToken.Token);

			// Runs only if the task ends faulted, that is, when an exception escapes the body's
			// own handlers.
			_Task.ContinueWith(t2 =>
            {
				string msg = "Update Firmware Failed.";
				ShowMsgBoxOnMainThread(msg, "Firmware Update",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}, TaskContinuationOptions.OnlyOnFaulted);

			_Task.Start();
		}

		/// <summary>
		/// Writes the timeout in seconds to the board's master timeout register and leaves the
		/// client addressed to the board; a caller that talks to the sensor next must set Rtu back.
		/// </summary>
		private void SetMasterModeOnTriVibe(int seconds)
		{
			AddMessage("Set MASTER MODE on TriVibe");
			_ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;
			var timeoutRegValues = new System.Collections.Generic.List<int>() { seconds };
			_ModbusClient.WriteBatchRegister(ModbusMap.MasterTimeoutAddress, timeoutRegValues, false);
		}

		/// <summary>
		/// Writing 0 to the same register clears master mode.
		/// </summary>
		private void UnsetMasterModeOnTriVibe()
		{
			AddMessage("Release MASTER MODE on TriVibe");
			_ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;
			var timeoutRegValues = new System.Collections.Generic.List<int>() { 0 };
			_ModbusClient.WriteBatchRegister(ModbusMap.MasterTimeoutAddress, timeoutRegValues, false);
		}

		/// <summary>
		/// Sends SET ARP to the board, waits a fixed 2 s and only logs the status register; no
		/// status value, Error included, throws here.
		/// </summary>
		private void RunSetArpCommand()
		{
			AddMessage("Running SET ARP command ...");

			_ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;

			var cmd = new System.Collections.Generic.List<int> { ModbusMap.SystemControlRunSetArp };
			_ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, cmd, false);

			System.Threading.Thread.Sleep(2000);

			int status = _ModbusClient.ReadRegister(ModbusMap.SystemStatusAddress, false);

			if (status == ModbusMap.SystemStatusIdle)
				AddMessage("System Status : Idle");
			else if (status == ModbusMap.SystemStatusDone)
				AddMessage("System Status : Done");
			else if (status == ModbusMap.SystemStatusError)
				AddMessage("System Status : Error");
			else if (status == ModbusMap.SystemStatusInProgress)
				AddMessage("System Status : In Progress");
			else
				AddMessage("System Status : Unknown [" + status.ToString() + "]");
		}

		/// <summary>
		/// Setting DialogResult on the UI thread closes the dialog; calls from the worker are
		/// re-invoked there first.
		/// </summary>
		private void CloseWindow()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => { CloseWindow(); }));
				return;
			}

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Turns a cancel request into OperationCanceledByUserException, which EraseSectors and
		/// WriteData rethrow unwrapped so OnLoad can tell cancellation from failure.
		/// </summary>
		private void VerifyCancelation(CancellationToken token)
        {
			if (token.IsCancellationRequested)
			{
				throw new OperationCanceledByUserException();
			}
		}

		/// <summary>
		/// Invoke waits until the box is dismissed, so the worker pauses on each message.
		/// </summary>
		private void ShowMsgBoxOnMainThread(string msg, string title, MessageBoxButtons btn, MessageBoxIcon icon)
        {
			if (InvokeRequired)
            {
				Invoke(new System.Windows.Forms.MethodInvoker(() => { ShowMsgBoxOnMainThread(msg, title, btn, icon); }));
				return;
            }

			MessageBox.Show(msg, title, btn, icon);
        }

		/// <summary>
		/// Converts _BytesToWrite from an end address into a length from the flash start: an end of
		/// 0x12000 with a flash start of 0x2000 gives 0x10000 bytes. It then rejects images ending
		/// before the flash start or past flashFinishAddress.
		/// </summary>
		private void VerifyHexFileSize()
		{
			_BytesToWrite -= _ChipGeometry.flashStartAddress;

            AddMessage("Data to write: " + _BytesToWrite.ToString() + " bytes");
			AddMessage("Start Address: " + _StartAddr.ToString());
			AddMessage("End Address  : " + _EndAddr.ToString());

			if (_EndAddr < _ChipGeometry.flashStartAddress)
			{
				throw new InvalidOperationException("Nothing to write. End address lower then FLASH start address.");
			}

			if (_EndAddr > _ChipGeometry.flashFinishAddress)
			{
				throw new InvalidOperationException("HEX file too big. End address larger then FLASH size.");
			}
		}

		/// <summary>
		/// High byte of the info register is the firmware ID and low byte the revision, so 0x0312
		/// gives ID 3, revision 18. As in the other steps, a failure is logged and rethrown as an
		/// Exception whose message names the step.
		/// </summary>
		private void GetSystemInfo()
		{
			try
			{
				AddMessage("Reading System Information ...");

				int info = _ModbusClient.ReadRegister(ModbusMap.SystemInfoAddress, false);
				_FirmwareId = info >> 8;
				_Revision = (info & 0xFF);

				AddMessage("Firmware ID  : " + _FirmwareId.ToString());
				AddMessage("Firmware REV : " + _Revision.ToString());
			}
			catch (Exception ex)
			{
				AddMessage("Reading System Information Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Reading System Information Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Requests the geometry, then reads 32 registers and unpacks them low byte first into a
		/// 64-byte structure. The CRC16 over its first 60 bytes must equal the crc16 field that
		/// Parse took from it.
		/// </summary>
		private void GetGeometry()
		{
			try
			{
				AddMessage("Reading Disk Geometry Information ...");

				int status;

				_ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
												 new System.Collections.Generic.List<int>() { ModbusMap.MODBUS_GET_GEOMETRY }, false);

				status = ModbusMap.MODBUS_IN_PROGRESS;
				int loop = 5; // Wait for up to 5 seconds
				// The post-decrement allows exactly five status reads one second apart.
				while (loop-- > 0)
				{
					status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);

					if (status == ModbusMap.MODBUS_COMPLETE)
						break;

					Thread.Sleep(1000);
				}

				if (status != ModbusMap.MODBUS_COMPLETE)
				{
					throw new InvalidOperationException("Status of reading geometry operation is invalid. Status = " + status.ToString());
				}

				System.Collections.Generic.List<int> values = _ModbusClient.ReadBatchRegisters(ModbusMap.MODBUS_FLASH_DATA_REGISTER, 32, false);

				// Create 64-bytes structure
				Byte[] data = new Byte[64];
				int index = 0;

				foreach (var u16 in values)
				{
					Byte lo = (Byte)(u16 & 0xFF);
					Byte hi = (Byte)((u16 >> 8) & 0xFF);
					data[index++] = lo;
					data[index++] = hi;
				}

				_ChipGeometry.Parse(data);

				UInt16 crc16;
				crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(data, (data.Length - 4));

				if (_ChipGeometry.crc16 != crc16)
				{
					throw new InvalidOperationException("Geometry structur has invalid CRC16 value");
				}

				AddMessage("DISK GEOMETRY INFO");
				AddMessage("Data Block Size      : " + _ChipGeometry.dataBlockSize.ToString());
				AddMessage("FLASH Start Address  : " + _ChipGeometry.flashStartAddress.ToString());
				AddMessage("FLASH Finish Address : " + _ChipGeometry.flashFinishAddress.ToString());
			}
			catch (Exception ex)
			{
				AddMessage("Reading Disk Geometry Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Reading Disk Geometry Failed.\n" + ex.Message);
			}
		}

		private void EraseSectors(CancellationToken token)
		{
			try
			{
				AddMessage("Erasing Sectors ...");

				// Ceiling division: 10000 bytes with 4096-byte sectors is 2 remainder 1808, so 3
				// sectors.
				int sectorsToErase = (int)(_BytesToWrite / _ChipGeometry.flashEraseSectorSize);
				if (_BytesToWrite % _ChipGeometry.flashEraseSectorSize != 0)
					sectorsToErase++;
				AddMessage("Sectors to erase : " + sectorsToErase.ToString());

				for (int i = 0; i < sectorsToErase; ++i)
				{
					VerifyCancelation(token);

					// Numbering starts at the sector holding flashStartAddress: a start of 0x8000
					// with 4096-byte sectors gives sectors 8, 9, 10 for the example above.
					int sectorNo = i + (int)(_ChipGeometry.flashStartAddress /_ChipGeometry.flashEraseSectorSize);
					EraseFlashSector(sectorNo);
					AddMessage("Sectors #" + sectorNo.ToString() + " erased.");
				}
			}
			catch (OperationCanceledByUserException e)
			{
				throw e;
			}
			catch (Exception ex)
			{
				AddMessage("Erasing Sectors Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Erasing Sectors Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// The address is sector number times sector size (sector 8 gives 0x8000). Status is read
		/// once right after the command with no polling, and anything but complete fails the
		/// update.
		/// </summary>
		private void EraseFlashSector(int flashCurrentSector)
		{
			uint flashAddress = (uint)(flashCurrentSector * _ChipGeometry.flashEraseSectorSize);
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, flashAddress);
			_ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
											 new System.Collections.Generic.List<int>() { ModbusMap.MODBUS_ERASE_SECTOR }, false);

			int status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);
			if (status != ModbusMap.MODBUS_COMPLETE)
			{
				throw new InvalidOperationException("Erasing sector #" + flashCurrentSector.ToString() + " failed. Bad status : " + status.ToString());
			}
		}

		/// <summary>
		/// Builds the UAIIB header and copies its 64 bytes over _HexData at flashStartAddress. The
		/// image it describes runs from flashStartAddress + dataBlockOffset up to _EndAddr, with
		/// all four uid fields set to all ones.
		/// </summary>
		private void AddUaiib()
		{
			Uaiib uaiibData = new Uaiib();

			// The data block define image except UAIIB
			int dataBlockStart = (int)(_ChipGeometry.flashStartAddress + _ChipGeometry.dataBlockOffset);
			int uaiibStart = (int)_ChipGeometry.flashStartAddress;

			uaiibData.uaiib_signature = CAN_LOADER_UAIIB_SIGNATURE;
			uaiibData.image_size = (uint)(_EndAddr - dataBlockStart);
			uaiibData.image_address = _ChipGeometry.dataBlockOffset + _ChipGeometry.flashStartAddress;
			uaiibData.uidh = uint.MaxValue;
			uaiibData.uidmh = uint.MaxValue;
			uaiibData.uidml = uint.MaxValue;
			uaiibData.uidl = uint.MaxValue;

			int index = (int)(uaiibStart + _ChipGeometry.dataBlockOffset);

			// image_crc16 covers image_size bytes of _HexData from the image start, so the header
			// itself is excluded.
			uaiibData.image_crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(_HexData, (int)uaiibData.image_size, index);

			// Serialized twice: the first copy feeds the header CRC over its first 62 bytes, then
			// the header is serialized again with that CRC in place before copying.
			Byte[] buffer = uaiibData.ToByteArray();

			uaiibData.uaiib_crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(buffer, 62);

			buffer = uaiibData.ToByteArray();

			int localIdx = 0;
			int hexIdx = uaiibStart;
			while (localIdx < 64)
            {
				_HexData[hexIdx++] = buffer[localIdx++];
            }
        }

		/// <summary>
		/// Writes every block except the first, each with read-back verification; currentAddress is
		/// relative to the flash start, while byteAddrInHex is both the _HexData index and the
		/// device address.
		/// </summary>
		private void WriteData(CancellationToken token)
		{
			try
			{
				AddMessage("Writing Data ...");

				// Starting one block in skips the block holding the header; WriteUaiib writes it
				// after all other blocks.
				uint currentAddress = _ChipGeometry.dataBlockSize;
				uint byteAddrInHex = _ChipGeometry.flashStartAddress + currentAddress;

				Byte[] txDataBuffer = new Byte[_ChipGeometry.dataBlockSize];
				Byte[] rxDataBuffer = new Byte[_ChipGeometry.dataBlockSize];
				int retries = 0;

				while (currentAddress < _BytesToWrite)
                {
					VerifyCancelation(token);

					_CurrentAddress = byteAddrInHex;

					uint bytesRemaining;
					bool success;
					int loop;

					// Padding with 0xFF lets a short final block go out as a full dataBlockSize
					// block.
					for (loop = 0; loop < txDataBuffer.Length; ++loop)
						txDataBuffer[loop] = 0xFF;

					bytesRemaining = _BytesToWrite - currentAddress;
					if (bytesRemaining > _ChipGeometry.dataBlockSize)
                    {
						bytesRemaining = _ChipGeometry.dataBlockSize;
                    }

					AddMessage(String.Format("Write data at address 0x{0:X}", _CurrentAddress));

					var addrLimit = byteAddrInHex + bytesRemaining;
					uint addr = byteAddrInHex;
					uint i = 0;
					while (addr < addrLimit)
                    {
						txDataBuffer[i] = _HexData[addr];
						addr++;
						i++;
                    }
					WriteDataBlock(_CurrentAddress, txDataBuffer);

					for (loop = 0; loop < rxDataBuffer.Length; ++loop)
						rxDataBuffer[loop] = 0xFF;

					ReadDataBlock(_CurrentAddress, rxDataBuffer);

					success = true;
					for (loop = 0; loop < txDataBuffer.Length; loop++)
					{
						if (txDataBuffer[loop] != rxDataBuffer[loop])
							success = false;
					}

					// A read-back mismatch retries the same block, and the eleventh consecutive
					// mismatch aborts; exceptions from WriteDataBlock or ReadDataBlock, such as
					// CRC or status errors, are not retried.
					if (!success)
					{
						retries++;
						if (retries > 10)
						{
							throw new InvalidOperationException("Writing data failed.");
						}
					}
					else
					{
						retries = 0;
						currentAddress += _ChipGeometry.dataBlockSize;
						byteAddrInHex += _ChipGeometry.dataBlockSize;

						// Computed after advancing, so it runs one block ahead: 1024 bytes in
						// 256-byte blocks gives 100*(512+256)/1024 = 75 after the first block;
						// UpdateProgress clamps overshoot to 100.
						int progress = (int)((100 * (currentAddress + bytesRemaining)) / _BytesToWrite);
						UpdateProgress(progress);
					}
				}
			}
			catch (OperationCanceledByUserException e)
			{
				throw e;
			}
			catch (Exception ex)
			{
				AddMessage("Writing Data Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Writing Data Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Clamps to the 0 to 100 range OnLoad set on the bar.
		/// </summary>
		private void UpdateProgress(int progress)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => { UpdateProgress(progress); }));
				return;
			}

			if (progress < 0) progress = 0;
			if (progress > 100) progress = 100;

			_ctrlProgress.Value = progress;
		}

		/// <summary>
		/// Fills the device's data registers in batches of up to RegistersPerTransfer, two bytes
		/// per register low byte first (256 bytes become 128 registers in 16 batches). It then sets
		/// address and length, checks the device's CRC of its buffer against the local one,
		/// commands the flash write, checks status and checks the CRC again over flash.
		/// </summary>
		private void WriteDataBlock(uint currentAddress, Byte[] txDataBuffer)
		{
			uint blockLenRegister = (_ChipGeometry.dataBlockSize / 2);

			uint offset;
			uint blockLen;
			for (offset = 0; offset < blockLenRegister; offset += blockLen)
			{
				blockLen = (blockLenRegister - offset);
				if (blockLen > RegistersPerTransfer)
					blockLen = RegistersPerTransfer;

				int holdAddr = ModbusMap.MODBUS_FLASH_DATA_REGISTER + (int)offset;
				System.Collections.Generic.List<int> batchRegs = new System.Collections.Generic.List<int>();
				uint index = (uint)(offset * 2);

				for (int i = 0; i < (int)blockLen; ++i)
				{
                    int value = txDataBuffer[index++];
                    value |= (txDataBuffer[index++] << 8);
                    batchRegs.Add(value);
				}

				_ModbusClient.WriteBatchRegister(holdAddr, batchRegs, false);
			}

			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, currentAddress);
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _ChipGeometry.dataBlockSize);

			ushort crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(txDataBuffer);

			// GetCrc16 takes the address from _CurrentAddress, which callers have already set to
			// currentAddress; only the size is set here.
			_CurrentSize = _ChipGeometry.dataBlockSize;
			ushort localCrc16;
			localCrc16 = GetCrc16(ModbusMap.MODBUS_CALCULATE_DATA_CRC);

			if (crc16 != localCrc16)
			{
				throw new InvalidOperationException("Writing Data Failed. CRC are wrong.");
			}

			_ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
											 new System.Collections.Generic.List<int>() { ModbusMap.MODBUS_WRITE_FLASH }, false);

			int wrStatus;
			wrStatus = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);
			if (wrStatus != ModbusMap.MODBUS_COMPLETE)
			{
				throw new InvalidOperationException("Writing Data Failed. Write Operation bad Status " + wrStatus.ToString());
			}

			// Same expected CRC, now computed by the device from flash rather than from its
			// buffer.
			localCrc16 = GetCrc16(ModbusMap.MODBUS_CALCULATE_CRC);
			if (crc16 != localCrc16)
			{
				throw new InvalidOperationException("Writing Data Failed. CRC are wrong (2).");
			}
		}

		/// <summary>
		/// The read command moves the block from flash into the data registers, which are fetched
		/// in batches of up to eight and unpacked low byte first into rxDataBuffer.
		/// </summary>
		private void ReadDataBlock(uint currentAddress, Byte[] rxDataBuffer)
		{
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, currentAddress);
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _ChipGeometry.dataBlockSize);

			_ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
											 new System.Collections.Generic.List<int>() { ModbusMap.MODBUS_READ_FLASH }, false);
			var wrStatus = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);

			if (wrStatus != ModbusMap.MODBUS_COMPLETE)
			{
				throw new InvalidOperationException("Reading Data Failed. Read Operation bad Status " + wrStatus.ToString());
			}

			uint blockLenRegister = (_ChipGeometry.dataBlockSize / 2);

			uint blockLen;
			for (uint offset = 0; offset < blockLenRegister; offset += blockLen)
			{
				blockLen = (blockLenRegister - offset);
				if (blockLen > RegistersPerTransfer)
					blockLen = RegistersPerTransfer;

				int wrAddr = ModbusMap.MODBUS_FLASH_DATA_REGISTER + (int)offset;

				var values = _ModbusClient.ReadBatchRegisters(wrAddr, (int)blockLen, false);
				int index = (int)offset * 2;
				foreach (var value in values)
				{
					rxDataBuffer[index++] = (byte)(value & 0xFF);
					rxDataBuffer[index++] = (byte)((value & 0xFF00) >> 8);
				}
			}
		}

		/// <summary>
		/// Writes and reads back the block at the flash start carrying the header; unlike
		/// WriteData, a mismatch fails at once with no retry. Only min(_BytesToWrite,
		/// dataBlockSize) bytes come from _HexData and the rest stay 0xFF.
		/// </summary>
		private void WriteUaiib()
		{
			try
			{
				AddMessage("Writing UAIIB ...");

				var currentAddress = _ChipGeometry.flashStartAddress;

				_CurrentAddress = currentAddress;

				byte[] txDataBuffer = new byte[_ChipGeometry.dataBlockSize];
				byte[] rxDataBuffer = new byte[_ChipGeometry.dataBlockSize];
				int loop;
				for (loop = 0; loop < txDataBuffer.Length; ++loop)
					txDataBuffer[loop] = 0xFF;

				uint bytesRemaining = _BytesToWrite;
				if (_ChipGeometry.dataBlockSize < bytesRemaining)
					bytesRemaining = _ChipGeometry.dataBlockSize;

				AddMessage(String.Format("Info Block Address : 0x{0:X}", _CurrentAddress));

				var addrLimit = _CurrentAddress + bytesRemaining;
				uint addr = _CurrentAddress;
				uint i = 0;
				while (addr < addrLimit)
				{
					txDataBuffer[i] = _HexData[addr];
					addr++;
					i++;
				}

				WriteDataBlock(currentAddress, txDataBuffer);

				for (loop = 0; loop < rxDataBuffer.Length; ++loop)
					rxDataBuffer[loop] = 0xFF;

				ReadDataBlock(currentAddress, rxDataBuffer);

				bool success = true;
				for (loop = 0; loop < txDataBuffer.Length; loop++)
				{
					if (txDataBuffer[loop] != rxDataBuffer[loop])
						success = false;
				}

				if (!success)
				{
					throw new InvalidOperationException("Writing UAIIB failed. Data is not matched.");
				}
			}
			catch (Exception ex)
			{
				AddMessage("Writing UAIIB Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Writing UAIIB Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Compares the local CRC of the whole image, header included, with the device's CRC over
		/// the same range; the same number serves as _HexData index and device address because
		/// LoadHexFile keeps them aligned.
		/// </summary>
		private void VerifyCrc16()
		{
			try
			{
				AddMessage("Verifying CRC16 ...");

				_CurrentAddress = (uint)_ChipGeometry.flashStartAddress;

				_CurrentSize = _BytesToWrite;

				UInt16 localCrc16 = GalroRa.WinMLib.Utils.ModbusCrc16(_HexData, (int)_CurrentSize, (int)_CurrentAddress);
				UInt16 remoteCrc16 = GetCrc16(ModbusMap.MODBUS_CALCULATE_CRC);

				if (localCrc16 != remoteCrc16)
				{
					throw new Exception("Local and Remote CRC are different. Uploaded image is wrong.");
				}
			}
			catch (Exception ex)
			{
				AddMessage("Verify CRC16 Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Verify CRC16 Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// The read timeout is raised to 120 s only around the command write and restored before
		/// the status read; a status other than complete throws. The CRC register is then read up
		/// to five times, and only the fifth failure is rethrown.
		/// </summary>
		private ushort GetCrc16(int cmd)
		{
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, _CurrentAddress);
			WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _CurrentSize);

			int oldTimeout = _ModbusClient.ReadTimeout;
			_ModbusClient.ReadTimeout = 120000;
			_ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
				new System.Collections.Generic.List<int>() { cmd }, false);
			_ModbusClient.ReadTimeout = oldTimeout;

			int wrStatus;
			wrStatus = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);
			if (wrStatus != ModbusMap.MODBUS_COMPLETE)
			{
				throw new InvalidOperationException("Calculating CRC on remote side timed out.");
			}

			ushort remote = 0;
			int retry = 0;
			while (++retry <= 5)
			{
				try
				{
					remote = (ushort)_ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_CRC_REGISTER, false);
				}
				catch (Exception ex)
				{
					if (retry >= 5)
						throw ex;
					continue;
				}
				break;
			}

			return remote;
		}

		/// <summary>
		/// Like RebootBoard, but first writes flashStartAddress to the address register before the
		/// reset command.
		/// </summary>
		private void RunUserApplication()
		{
			try
			{
				AddMessage("Running User Application ...");

				WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, _ChipGeometry.flashStartAddress);

				_ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress,
												 new System.Collections.Generic.List<int>() { ModbusMap.SystemControlReset },
												 false);
			}
			catch (Exception ex)
			{
				AddMessage("Running User Application Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Running User Application Failed.\n" + ex.Message);
			}
		}

		private void RebootBoard()
		{
			try
			{
				AddMessage("Reboot Board ...");

				_ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress,
												 new System.Collections.Generic.List<int>() { ModbusMap.SystemControlReset },
												 false);
			}
			catch (Exception ex)
			{
				AddMessage("Reboot Board Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Reboot Board Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Splits a 32-bit value into two registers, high word at addr and low at addr + 1, so
		/// 0x00012345 writes 0x0001 then 0x2345; the Int16 cast puts words of 0x8000 and above into
		/// the list as negative ints.
		/// </summary>
		private void WriteDoubleRegister(int addr, uint value)
		{
			Int16 v1 = (Int16)((value >> 16) & 0xFFFF);
			_ModbusClient.WriteBatchRegister(addr, new System.Collections.Generic.List<int>() { v1 }, false);

			Int16 v2 = (Int16)(value & 0xFFFF);
			_ModbusClient.WriteBatchRegister(addr + 1, new System.Collections.Generic.List<int>() { v2 }, false);
		}

		/// <summary>
		/// Inverse of WriteDoubleRegister: high word from addr, low word from addr + 1.
		/// </summary>
		private uint ReadDoubleRegister(int addr)
		{
			var v1 = _ModbusClient.ReadRegister(addr, false);
			var v2 = _ModbusClient.ReadRegister(addr + 1, false);

			var r = ((uint)(v1 << 16) | ((uint)v2));

			return r;
		}

		private void CreateModbusClient()
		{
			CreateModbusClient(TargetDevice);
		}

		/// <summary>
		/// Opens the configured COM port with 500 ms read and 100 ms write timeouts and optional
		/// RTS handshake, then picks the board or sensor RTU address. A client is created only when
		/// _ModbusClient is null, so callers release the old one first.
		/// </summary>
		private void CreateModbusClient(Device targetDevice)
		{
			try
			{
				_SerialPort = new SerialPort(Program.Cfg.ComPort,
					Config.DefaultBaudrate, Config.DefaultParity, Config.DefaultDataBits, Config.DefaultStopBits);

				if (Program.Cfg.UseRTSHandshake)
				{
					_SerialPort.DtrEnable = true;
					_SerialPort.RtsEnable = true;
					_SerialPort.Handshake = Handshake.RequestToSend;
				}

				_SerialPort.ReadTimeout = 500;
				_SerialPort.WriteTimeout = 100;

				if (!_SerialPort.IsOpen)
					_SerialPort.Open();

				var rtuAddr = Config.TriVibeBoardRtu;
				if (targetDevice == Device.ElsaviaDbSensor)
					rtuAddr = Config.ElsaviaDBSensorRtu;

				if (_ModbusClient == null)
				{
					_ModbusClient = new GalroRa.Modbus.ModbusRtuClient(_SerialPort, (byte)rtuAddr);
				}
            }
			catch (Exception ex)
			{
				AddMessage("Create Modbus Client Failed.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("Create Modbus Client Failed.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Closes the port and disconnects the client, ignoring errors and nulling both fields; a
		/// second call with both null does nothing.
		/// </summary>
		private void ReleaseModbusClient()
		{
			try
			{
				if (_SerialPort != null && _SerialPort.IsOpen)
				{
					_SerialPort.Close();
				}
			}
			catch
			{
				// Ignore
			}
			finally
			{
				_SerialPort = null;
			}

			try
			{
				if (_ModbusClient != null)
					_ModbusClient.Disconnect();
			}
			catch
			{
				// Ignore
			}
			finally
			{
				_ModbusClient = null;
			}
		}

		/// <summary>
		/// Appends trimmed, non-blank text to the log on the UI thread and scrolls to the newest
		/// entry; Application.DoEvents processes pending UI messages so the list repaints.
		/// </summary>
		private void AddMessage(String msg)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => { AddMessage(msg); }));
				return;
			}

			if (msg == null) return;

			msg = msg.Trim();

			if (msg == "")
				return;

			_ctrlLog.Items.Add(msg);
			_ctrlLog.TopIndex = _ctrlLog.Items.Count - 1;

			Application.DoEvents();
		}

		/// <summary>
		/// Reads the HEX file into a 0xFF-filled buffer indexed by address, then trims it to
		/// _EndAddr bytes. _HexData.Length then equals the end address and indices equal flash
		/// addresses; with appOffset 0 the padding loop runs zero times and the copy is one-to-one.
		/// </summary>
		private void LoadHexFile(string filePath)
		{
			try
			{
				AddMessage("Loading HEX File ...");

				_StartAddr = _EndAddr = 0;

				_HexData = new Byte[FLASH_SIZE];
				for (int i = 0; i < FLASH_SIZE; ++i)
					_HexData[i] = 0xFF;

				IntelHexReader.Read(filePath, _HexData, 0, ref _StartAddr, ref _EndAddr);

				_BytesToWrite = (uint)_EndAddr;

				int appOffset = 0;
				int lastAddr = _EndAddr;
				AddMessage("Original [last address] " + lastAddr.ToString());
                byte[] newHexData = new byte[lastAddr];

                for (int i = 0; i < appOffset; ++i)
                    newHexData[i] = 0xFF;

                    for (int i = 0; i < lastAddr; ++i)
                        newHexData[i + appOffset] = _HexData[i];

                _HexData = newHexData;
					AddMessage($"HEX data padded up to {_HexData.Length} bytes");

					_EndAddr += appOffset;
					_BytesToWrite = (uint)_EndAddr;
            }
			catch (Exception ex)
			{
				AddMessage("HEX File Not Loaded.");
				AddMessage("Error: " + ex.Message);
				throw new Exception("HEX File Not Loaded.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Once the task has finished, for example after a failure left the dialog open, Cancel
		/// closes it. Otherwise it only signals the token; the worker stops at its next
		/// VerifyCancelation and shows the cancel message.
		/// </summary>
		private void Cancel_OnClick(object sender, EventArgs e)
		{
			if (_Task.IsCompleted)
			{
				CloseWindow();
				return;
			}

			_CancellationToken.Cancel();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Wires the Cancel button to Cancel_OnClick and the form's Load event to OnLoad, which
		/// starts the update.
		/// </summary>
		private void InitializeComponent()
		{
			this._ctrlMessage = new System.Windows.Forms.Label();
			this._ctrlProgress = new System.Windows.Forms.ProgressBar();
			this.label2 = new System.Windows.Forms.Label();
			this._btnCancel = new System.Windows.Forms.Button();
			this._ctrlLog = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// _ctrlMessage
			// 
			this._ctrlMessage.Location = new System.Drawing.Point(10, -7);
			this._ctrlMessage.Name = "_ctrlMessage";
			this._ctrlMessage.Size = new System.Drawing.Size(492, 34);
			this._ctrlMessage.TabIndex = 11;
			this._ctrlMessage.Text = "Updating firmware can take time. Please wait...";
			this._ctrlMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _ctrlProgress
			// 
			this._ctrlProgress.Location = new System.Drawing.Point(10, 53);
			this._ctrlProgress.Name = "_ctrlProgress";
			this._ctrlProgress.Size = new System.Drawing.Size(492, 23);
			this._ctrlProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this._ctrlProgress.TabIndex = 9;
			this._ctrlProgress.Value = 50;
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.Red;
			this.label2.Location = new System.Drawing.Point(10, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(492, 23);
			this.label2.TabIndex = 10;
			this.label2.Text = "Do NOT turn off power to the board during firmware upgrade";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _btnCancel
			// 
			this._btnCancel.Location = new System.Drawing.Point(219, 417);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 13;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this.Cancel_OnClick);
			// 
			// _ctrlLog
			// 
			this._ctrlLog.FormattingEnabled = true;
			this._ctrlLog.Location = new System.Drawing.Point(10, 82);
			this._ctrlLog.Name = "_ctrlLog";
			this._ctrlLog.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this._ctrlLog.Size = new System.Drawing.Size(492, 329);
			this._ctrlLog.TabIndex = 12;
			// 
			// FormUpdateFirmware
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(513, 448);
			this.Controls.Add(this._ctrlMessage);
			this.Controls.Add(this._ctrlProgress);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._ctrlLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormUpdateFirmware";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Update Firmware ...";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
