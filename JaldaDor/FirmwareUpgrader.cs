/*
 * Flashes an Intel HEX firmware image into a device over Modbus (TCP, or RTU on a serial port) on
 * a background task, and reports progress, messages, errors and completion through events. Upgrade
 * picks one of two flows: a single image write, or a three-stage chain (user loader, secondary
 * loader, sensor firmware) where each stage runs through DownloadHexFile. Every write keeps the
 * same order: connect, read system info, unblock the loader, load the HEX into a 1 MB buffer, read
 * the flash geometry, check bounds, erase sectors, patch a 64-byte info block (UAIIB) into the
 * buffer, write the data blocks after it with read-back, write the info block, then compare a
 * whole-image CRC16. Fields such as _HexData, _ChipGeometry, _BytesToWrite, _CurrentAddress,
 * _CurrentSize and _ModbusClient carry state from one step to the next, so the steps cannot be
 * reordered freely.
 */
using GalroRa.Modbus;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.WinMLib;
using GalroRa.WinMLib.Attributes;
using GalroRa.WinMLib.Loaders;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using JaldaDor.Exceptions;
using JaldaDor.Helpers;

namespace JaldaDor
{
    /// <summary>
    /// Holds one upgrade job: callers set the public fields, subscribe to the events, call Upgrade,
    /// and may call Cancel while the worker task runs.
    /// </summary>
    public class FirmwareUpgrader
    {
        #region "Events"

        /// <summary>
        /// Signatures for the five upgrade events; each passes the upgrader (or null, for messages
        /// raised from CreateMBClient) plus a specific EventArgs type.
        /// </summary>
        public delegate void AfterUpgradeDelegate(object Sender, AfterUpgradeEventArgs args);
        public delegate void BeforeUpgradeDelegate(object Sender, EventArgs args);
        public delegate void UpgradeErrorDelegate(object Sender, UpgradeErrorEventArgs args);
        public delegate void UpgradeMessageDelegate(object Sender, UpgradeMessageEventArgs args);
        public delegate void UpgradeProgressDelegate(object Sender, UpgradeProgressEventArgs args);

        /// <summary>
        /// These events are raised from inside the worker task started by Upgrade, so handlers run
        /// on a thread-pool thread, not on the thread that called Upgrade.
        /// </summary>
        public event BeforeUpgradeDelegate BeforeUpgrade;
        public event AfterUpgradeDelegate AfterUpgrade;
        public event UpgradeProgressDelegate UpgradeProgress;
        public event UpgradeMessageDelegate UpgradeMessage;
        public event UpgradeErrorDelegate UpgradeError;

        /// <summary>
        /// Each raiser checks for subscribers before invoking; the overloads without a ready-made
        /// EventArgs build one from their argument.
        /// </summary>
        protected virtual void OnBeforeUpgrade(EventArgs e)
        {
            if (BeforeUpgrade != null)
                BeforeUpgrade(this, e);
        }
        protected virtual void OnBeforeUpgrade()
        {
            if (BeforeUpgrade != null)
                BeforeUpgrade(this, new EventArgs());
        }

        protected virtual void OnAfterUpgrade(AfterUpgradeEventArgs e)
        {
            if (AfterUpgrade != null)
                AfterUpgrade(this, e);
        }
        protected virtual void OnAfterUpgrade()
        {
            if (AfterUpgrade != null)
                AfterUpgrade(this, new AfterUpgradeEventArgs());
        }

        protected virtual void OnUpgradeProgress(UpgradeProgressEventArgs e)
        {
            if (UpgradeProgress != null)
                UpgradeProgress(this, e);
        }
        protected virtual void OnUpgradeProgress(int progress)
        {
            if (UpgradeProgress != null)
                UpgradeProgress(this, new UpgradeProgressEventArgs(progress));
        }

        protected virtual void OnUpgradeMessage(UpgradeMessageEventArgs e)
        {
            if (UpgradeMessage != null)
                UpgradeMessage(this, e);
        }
        protected virtual void OnUpgradeMessage(string msg)
        {
            if (UpgradeMessage != null)
                UpgradeMessage(this, new UpgradeMessageEventArgs(msg));
        }

        protected virtual void OnUpgradeError(UpgradeErrorEventArgs e)
        {
            if (UpgradeError != null)
                UpgradeError(this, e);
        }
        protected virtual void OnUpgradeError(string msg)
        {
            if (UpgradeError != null)
                UpgradeError(this, new UpgradeErrorEventArgs(msg));
        }
        #endregion

        /// <summary>
        /// Upper bound on registers per Modbus batch in WriteDataBlock and ReadDataBlock; a
        /// 256-byte block is 128 registers, sent as 16 batches of 8.
        /// </summary>
        private const int RegistersPerTransfer = 8;

        /// <summary>
        /// Selects the firmware-ID check in UpgradeFirmware: secondary bootloader expects ID 1,
        /// RS485 firmware expects ID 2, and any other type skips the check.
        /// </summary>
        public FirmwareType FirmwareType;
        public string HexFilePath;
        /// <summary>
        /// Connection parameters handed to CreateMBClient each time a client is created; its
        /// RtuNumber is overridden by the rtu passed to CreateModbusClient.
        /// </summary>
        public ConnectionSettings CommSettings;
        /// <summary>
        /// Device address used to connect in the single-image flow and in the first stage of the
        /// three-stage flow.
        /// </summary>
        public int Rtu;
        /// <summary>
        /// Written into the UAIIB rtu and ecu fields only when AddUaiib receives
        /// SetRtuOptions.SetNewRtu.
        /// </summary>
        public int NewRtu;
        public int RebootDelay;
        public bool IsCompleted;
        /// <summary>
        /// When true, the final image's UAIIB gets NewRtu; when false, the rtu and ecu fields stay
        /// as a new Uaiib has them.
        /// </summary>
        public bool SetRtuInUaiib;
        /// <summary>
        /// Chooses the three-stage flow in Upgrade and also makes AddUaiib put NewSerial into the
        /// uidl field.
        /// </summary>
        public bool UpdateRS485Serial;
        public string UserBootloaderHexFilePath;
        public string SecondaryBootloaderHexFilePath;

        public uint NewSerial;

        /// <summary>
        /// Task and token source are replaced on every Upgrade call, so Cancel acts on the most
        /// recent run.
        /// </summary>
        private Task _Task;
        private CancellationTokenSource _CancellationToken;
        private SerialPort _SerialPort;
        private IModbusClient _ModbusClient;

        /// <summary>
        /// Flash layout reported by the device; filled by GetGeometry and read by every later step
        /// for block size, sector size and address range.
        /// </summary>
        private ChipGeometry _ChipGeometry;
        private Int32 _StartAddr;
        private Int32 _EndAddr;
        /// <summary>
        /// 1 MB image buffer indexed directly by flash address; AddUaiib overwrites its first 64
        /// bytes at the flash start.
        /// </summary>
        private byte[] _HexData;
        /// <summary>
        /// Address and length of the current flash range; GetCrc16 reads both, so callers set them
        /// before asking the device for a CRC.
        /// </summary>
        private UInt32 _CurrentAddress;
        private UInt32 _CurrentSize;
        /// <summary>
        /// Set to the HEX end address by LoadHexFile, then turned into a byte count from the flash
        /// start by VerifyHexFileSize.
        /// </summary>
        private UInt32 _BytesToWrite;
        private int _FirmwareId;
        private int _Revision;
        private UInt32 _SerialNumber;

        public FirmwareUpgrader()
        {
            IsCompleted = false;
            RebootDelay = 2500;
            HexFilePath = null;
            FirmwareType = FirmwareType.Unknown;
            UpdateRS485Serial = false;
            _SerialPort = null;
        }

        #region "Public Methods"

        /// <summary>
        /// Returns as soon as the worker task is started; completion is signalled by the
        /// AfterUpgrade event and by IsCompleted turning true.
        /// </summary>
        public void Upgrade()
        {
            IsCompleted = false;
            if (UpdateRS485Serial)
            {
                UpgradeElsaviaRS485Serial();
            }
            else
            {
                UpgradeFirmware();
            }
        }

        /// <summary>
        /// Runs three DownloadHexFile stages in a row on a worker task; the first uses Rtu and the
        /// next two use the fixed address 254, and a failure in any stage skips the rest.
        /// </summary>
        private void UpgradeElsaviaRS485Serial()
        {
            _CancellationToken = new CancellationTokenSource();
            // The token is passed both as task state, where the body reads it for
            // VerifyCancelation, and as the task's own cancellation token.
            _Task = new Task(state =>
            {
                CancellationToken _locToken = (CancellationToken)state;
                bool _IsPoveJoySerial = false;
                bool _IsOperationCanceled = false;

                try
                {
                    OnBeforeUpgrade();

                    // The second argument is the wait after the initial reboot: 2000 ms for the
                    // first and third stages, 15000 ms for the second.
                    DownloadHexFile(Rtu, 2000, UserBootloaderHexFilePath, SetRtuOptions.UseDefaultRtu, "Download the user loader ...", _locToken);
                    DownloadHexFile(254, 15000, SecondaryBootloaderHexFilePath, SetRtuOptions.UseDefaultRtu, "Download the secondary loader ...", _locToken);

                    // A further fixed 15 s pause before the last stage; cancellation is not
                    // checked during this wait.
                    System.Threading.Thread.Sleep(15000);
                    // Only this last stage can write NewRtu into the UAIIB; the two loader stages
                    // keep the default.
                    DownloadHexFile(254, 2000, HexFilePath, SetRtuInUaiib ? SetRtuOptions.SetNewRtu : SetRtuOptions.UseDefaultRtu, "Download the sensor firmware ...", _locToken);
                }
                catch (OperationCanceledByUserException ex)
                {
                    // A user cancel raises no error event; it is reported only through the second
                    // flag of AfterUpgradeEventArgs.
                    _IsOperationCanceled = true;
                }
                catch (Exception ex)
                {
                    // This flag is set on any other failure and becomes the first argument of
                    // AfterUpgradeEventArgs.
                    _IsPoveJoySerial = true;
                    var errorMsg = String.Format("Update Serial Number Failed.\nError: {0}", ex.Message);
                    OnUpgradeError(errorMsg);
                }
                finally
                {
                    // Runs on success, cancel and error alike, so the port and client are let go
                    // before AfterUpgrade fires.
                    ReleaseModbusClient();
                }

                // AfterUpgrade is raised on every path that gets past the try block, with the two
                // flags telling success, failure and cancel apart.
                OnAfterUpgrade(new AfterUpgradeEventArgs(_IsPoveJoySerial, _IsOperationCanceled));
                IsCompleted = true;

            }, _CancellationToken.Token);

            // The body catches every exception inside its try, so this continuation runs only when
            // something outside it throws, such as an event handler called from the catch, finally
            // or AfterUpgrade step.
            _Task.ContinueWith(t2 =>
            {
                OnUpgradeError("Update Firmware Failed.");

            }, TaskContinuationOptions.OnlyOnFaulted);

            _Task.Start();
        }

        /// <summary>
        /// Reboots the board at rtu, waits delay ms, reconnects and writes one HEX image, then
        /// reboots again and releases the client so the next stage starts from a fresh connection.
        /// The geometry and position state are reset here because each stage may target a different
        /// loader with its own layout.
        /// </summary>
        private void DownloadHexFile(int rtu, int delay, string hexPath, SetRtuOptions setRtu, string message, CancellationToken token)
        {
            CreateModbusClient(rtu);
            // RebootBoard swallows write errors, so a board that drops the link while resetting
            // does not stop the stage.
            RebootBoard();
            ReleaseModbusClient();
            System.Threading.Thread.Sleep(delay);

            VerifyCancelation(token);

            CreateModbusClient(rtu);
            GetSystemInfo();

            UnblockLoader();
            VerifyCancelation(token);

            // The serial number is read and logged before the fixed 5 s pause that follows.
            ReadSerialNumber();
            VerifyCancelation(token);
            System.Threading.Thread.Sleep(5000);

            _ChipGeometry = new ChipGeometry();
            _CurrentAddress = 0;
            _CurrentSize = 0;

            OnUpgradeMessage("Loading HEX File: " + hexPath);
            LoadHexFile(hexPath);
            GetGeometry();

            VerifyCancelation(token);
            VerifyHexFileSize();
            // Erasing must come after VerifyHexFileSize, which turns _BytesToWrite into the byte
            // count used to size the erase.
            EraseSectors(token);

            // Patches the info block into _HexData before WriteData, because WriteData and
            // VerifyCrc16 both read the patched buffer.
            AddUaiib(setRtu);

            OnUpgradeMessage(message);
            WriteData(token);

            // The first block, holding the info block, is written only after all data blocks have
            // been written and read back.
            WriteUaiib();
            VerifyCancelation(token);
            VerifyCrc16();
            VerifyCancelation(token);

            RebootBoard();
            ReleaseModbusClient();
        }

        /// <summary>
        /// Reads two registers, high word first, into a 32-bit value; for example [0x0001, 0x86A0]
        /// gives 0x000186A0, logged as 00100000.
        /// </summary>
        private void ReadSerialNumber()
        {
            try
            {
                _SerialNumber = 0;

                OnUpgradeMessage("Reading Serial Number ...");
                var tempList = _ModbusClient.ReadBatchRegisters(ModbusMap.MODBUS_HUIDL_REGISTER, 2);
                _SerialNumber |= ((UInt32)tempList[0] << 16);
                _SerialNumber |= (UInt32)tempList[1];
                OnUpgradeMessage("Current Serial Number: " + _SerialNumber.ToString("00000000"));

            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Reading Serial Number Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Reading Serial Number Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Writes a single image on a worker task, first making sure the device reports the
        /// firmware ID that matches FirmwareType.
        /// </summary>
        private void UpgradeFirmware()
        {
            _CancellationToken = new CancellationTokenSource();
            _Task = new Task(state =>
            {
                CancellationToken _locToken = (CancellationToken)state;
                bool _IsError = false;
                bool _IsOperationCanceled = false;

                try
                {
                    OnBeforeUpgrade();

                    // Geometry and position state are reset before each run so values left by an
                    // earlier run are not reused.
                    _ChipGeometry = new ChipGeometry();
                    _CurrentAddress = 0;
                    _CurrentSize = 0;

                    LoadHexFile(HexFilePath);
                    VerifyCancelation(_locToken);

                    CreateModbusClient(Rtu);
                    GetSystemInfo();


                    // On a firmware-ID mismatch the board is rebooted and a new client created
                    // after 2 s; the ID is then read again below.
                    if (((this.FirmwareType == FirmwareType.ElsaviaDbSecondaryBootloader) && (_FirmwareId != 1)) ||
                        ((this.FirmwareType == FirmwareType.ElsaviaRs485Firmware) && (_FirmwareId != 2)))
                    {
                        RebootBoard();
                        ReleaseModbusClient();
                        System.Threading.Thread.Sleep(2000);

                        VerifyCancelation(_locToken);

                        CreateModbusClient(Rtu);
                    }

                    // Runs in both paths; when no reboot happened it simply reads the same
                    // information a second time.
                    GetSystemInfo();

                    VerifyCancelation(_locToken);

                    // If the ID still does not match, the run ends with a message only: no error
                    // event, and AfterUpgrade gets both flags false.
                    if (((this.FirmwareType == FirmwareType.ElsaviaDbSecondaryBootloader) && (_FirmwareId != 1)) ||
                        ((this.FirmwareType == FirmwareType.ElsaviaRs485Firmware) && (_FirmwareId != 2)))
                    {
                        OnUpgradeMessage("Firmware ID is not valid. Exit.");
                    }
                    else
                    {
                        UnblockLoader();

                        VerifyCancelation(_locToken);

                        GetGeometry();

                        VerifyCancelation(_locToken);

                        VerifyHexFileSize();

                        EraseSectors(_locToken);

                        AddUaiib(SetRtuInUaiib ? SetRtuOptions.SetNewRtu : SetRtuOptions.UseDefaultRtu);

                        WriteData(_locToken);
                        WriteUaiib();

                        VerifyCancelation(_locToken);
                        VerifyCrc16();
                        VerifyCancelation(_locToken);

                        // RunUserApplication sends a reset with the flash start in HADDR, and a
                        // second reset follows right after.
                        RunUserApplication();
                        RebootBoard();
                    }
                }
                catch (OperationCanceledByUserException ex)
                {
                    _IsOperationCanceled = true;
                }
                catch (Exception ex)
                {
                    // Every exception that is not a user cancel lands here, already wrapped with a
                    // step-specific message by the helper that failed.
                    _IsError = true;
                    var errorMsg = String.Format("Update Firmware Failed.\nError: {0}", ex.Message);
                    OnUpgradeError(errorMsg);
                }
                finally
                {
                    ReleaseModbusClient();
                }

                OnAfterUpgrade(new AfterUpgradeEventArgs(_IsError, _IsOperationCanceled));
                IsCompleted = true;

            }, _CancellationToken.Token);

            _Task.ContinueWith(t2 =>
            {
                OnUpgradeError("Update Firmware Failed.");

            }, TaskContinuationOptions.OnlyOnFaulted);

            _Task.Start();
        }

        /// <summary>
        /// Only sets the token; the worker sees it at its next VerifyCancelation call, so a block
        /// transfer or sleep in progress finishes first.
        /// </summary>
        public void Cancel()
        {
            _CancellationToken.Cancel();
        }

        #endregion

        /// <summary>
        /// Throws the custom exception rather than OperationCanceledException so the task's catch
        /// blocks can tell a user cancel from a failure; EraseSectors and WriteData rethrow it
        /// unwrapped.
        /// </summary>
        private void VerifyCancelation(CancellationToken token)
        {
            if (token.IsCancellationRequested)
                throw new OperationCanceledByUserException();
        }

        /// <summary>
        /// Fills a 1 MB buffer with 0xFF before parsing, so any address the HEX file does not cover
        /// holds the same value as erased flash and is sent as such.
        /// </summary>
        private void LoadHexFile(string filePath)
        {
            try
            {
                OnUpgradeMessage("Loading HEX File ...");

                _StartAddr = 0;
                _EndAddr = 0;
                _HexData = new byte[1024*1024]; // 1 Mb
                for (int i = 0; i < 1024*1024; i++)
                {
                    _HexData[i] = 0xFF;
                }
                // Start and end addresses come back by reference; later code indexes _HexData by
                // flash address, so the image stays at its device addresses in the buffer.
                IntelHexReader.Read(filePath, _HexData, 0, ref _StartAddr, ref _EndAddr);

                // For now this holds the end address, not a length; VerifyHexFileSize later
                // subtracts the flash start.
                _BytesToWrite = (UInt32) _EndAddr;
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("HEX File Not Loaded.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("HEX File Not Loaded.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Replaces _ModbusClient with a new client whose address is forced to rtu, and connects
        /// it; the UpgradeMessage event delegate is handed over so creation messages reach
        /// subscribers.
        /// </summary>
        private void CreateModbusClient(int rtu)
        {
            try
            {
                _ModbusClient = CreateMBClient(_SerialPort, CommSettings, UpgradeMessage);
                _ModbusClient.Rtu = (byte)rtu;
                _ModbusClient.Connect();
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Create Modbus Client Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Create Modbus Client Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Both halves ignore their own exceptions and null the field in finally, so this can be
        /// called repeatedly and after partial failures without throwing.
        /// </summary>
        private void ReleaseModbusClient()
        {
            OnUpgradeMessage("Releasing Modbus Client.");
            try
            {
                if ((_SerialPort != null) && (_SerialPort.IsOpen))
                {
                    _SerialPort.Close();
                    _SerialPort.Dispose();
                }
            }
            catch
            {
            }
            finally
            {
                _SerialPort = null;
            }

            try
            {
                if (_ModbusClient != null)
                {
                    _ModbusClient.Disconnect();
                    _ModbusClient.Dispose();
                }
            }
            catch
            {
            }
            finally
            {
                _ModbusClient = null;
            }
        }

        /// <summary>
        /// Splits one register into a high-byte firmware ID and a low-byte revision; for example
        /// 0x0203 gives ID 2, revision 3.
        /// </summary>
        private void GetSystemInfo()
        {
            try
            {
                OnUpgradeMessage("Reading System Information ...");

                var x = _ModbusClient.ReadRegister(ModbusMap.SystemInfoAddress);
                _FirmwareId = x >> 8;
                _Revision = x & 255;

                OnUpgradeMessage("Firmware ID  : " + _FirmwareId.ToString());
                OnUpgradeMessage("Firmware REV : " + _Revision.ToString());
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Reading System Information Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                // On failure the raw bytes of the last request are logged as space-separated hex
                // to help trace the exchange.
                if (_ModbusClient.LastRequest == null)
                {
                    OnUpgradeMessage("Request : <missing>");
                }
                else
                {
                    string sRequest = BitConverter.ToString(_ModbusClient.LastRequest).Replace("-", " ");
                    OnUpgradeMessage("Request : " + sRequest);
                }
                throw new Exception("Reading System Information Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Sends the reset command; errors are logged but not rethrown, so callers carry on and
        /// rely on the following wait and reconnect.
        /// </summary>
        private void RebootBoard()
        {
            try
            {
                OnUpgradeMessage("Rebooting Board ...");
                _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, new List<int> { (int)ModbusMap.SystemControlReset });
            }
            catch
            {
                if (_ModbusClient.LastRequest == null)
                {
                    OnUpgradeMessage("Request : <missing>");
                }
                else
                {
                    string sRequest = BitConverter.ToString(_ModbusClient.LastRequest).Replace("-", " ");
                    OnUpgradeMessage("Request : " + sRequest);
                }
            }
        }

        /// <summary>
        /// Must succeed before the geometry and flash commands; a failure is wrapped and stops the
        /// run.
        /// </summary>
        private void UnblockLoader()
        {
            try
            {
                OnUpgradeMessage("Unblocking Loader Mode ...");
                _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, new List<int> { (int)ModbusMap.SystemControlUnblockLoader });
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Unblocking Loader Mode Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Unblocking Loader Mode Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Issues the geometry command, polls the status register up to 5 times 1 s apart, then
        /// reads 32 registers (64 bytes) and checks the CRC16 held in the structure.
        /// </summary>
        private void GetGeometry()
        {
            try
            {
                OnUpgradeMessage("Requesting Disk Geometry Information ...");
                _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER, new List<int> { ModbusMap.MODBUS_GET_GEOMETRY });

                int z_status = ModbusMap.MODBUS_IN_PROGRESS;
                for (int i = 5; i > 0; i--)
                {
                    OnUpgradeMessage("Reading Status Register ...");
                    z_status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER);
                    if (z_status == ModbusMap.MODBUS_COMPLETE)
                        break;

                    System.Threading.Thread.Sleep(1000);
                }

                if (z_status != ModbusMap.MODBUS_COMPLETE)
                {
                    OnUpgradeMessage("Status of reading geometry operation is invalid. Status = " + z_status.ToString());
                    throw new InvalidOperationException("Status of reading geometry operation is invalid. Status = " + z_status.ToString());
                }

                OnUpgradeMessage("Reading Disk Geometry Information ...");
                var z_toUshortList = _ModbusClient.ReadBatchRegisters(ModbusMap.MODBUS_FLASH_DATA_REGISTER, 64 / 2);

                byte[] z_Buffer = new byte[64];
                int pos = 0;
                // Each register is unpacked low byte first; a register of 0x1234 becomes bytes
                // 0x34 then 0x12.
                foreach (var u in z_toUshortList)
                {
                    z_Buffer[pos++] = (byte)((u >> 0) & 0xFF);
                    z_Buffer[pos++] = (byte)((u >> 8) & 0xFF);
                }

                _ChipGeometry.Parse(z_Buffer);

                // The CRC covers the first 60 bytes, leaving the last 4 bytes, which hold the
                // stored crc16 value parsed above.
                ushort z_Crc16_2 = GalroRa.WinMLib.Utils.ModbusCrc16(z_Buffer, z_Buffer.Length - 4);
                if (_ChipGeometry.crc16 != z_Crc16_2)
                {
                    OnUpgradeMessage("Geometry structur has invalid CRC16 value");
                    throw new InvalidOperationException("Geometry structur has invalid CRC16 value");
                }

                OnUpgradeMessage("DISK GEOMETRY INFO");
                OnUpgradeMessage("Data Block Size      : " + _ChipGeometry.dataBlockSize.ToString());
                OnUpgradeMessage("FLASH Start Address  : " + _ChipGeometry.flashStartAddress.ToString());
                OnUpgradeMessage("FLASH Finish Address : " + _ChipGeometry.flashFinishAddress.ToString());
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Reading Disk Geometry Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Reading Disk Geometry Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Turns _BytesToWrite into the byte count from the flash start, for example end 0x9000
        /// with flash start 0x1000 gives 0x8000, then rejects images outside the flash range.
        /// </summary>
        private void VerifyHexFileSize()
        {
            _BytesToWrite -= _ChipGeometry.flashStartAddress;

            OnUpgradeMessage("Data to write: " + _BytesToWrite.ToString() + " bytes");
            OnUpgradeMessage("Start Address: " + _StartAddr.ToString());
            OnUpgradeMessage("End Address  : " + _EndAddr.ToString());

            // If the end lies below the flash start, the unsigned subtraction above wraps, but
            // this check throws before the value is used.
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
        /// Erases just enough sectors to cover _BytesToWrite, rounding up, starting at the sector
        /// that holds the flash start.
        /// </summary>
        private void EraseSectors(CancellationToken token)
        {
            try
            {
                OnUpgradeMessage("Erasing Sectors ...");

                // Ceiling division: 0x8000 bytes with 0x1000-byte sectors gives 8, and 0x8100
                // bytes gives 9.
                int sectors = (int)(_BytesToWrite / _ChipGeometry.flashEraseSectorSize);
                if ((_BytesToWrite % _ChipGeometry.flashEraseSectorSize) != 0)
                    sectors++;
                OnUpgradeMessage("Sectors to erase : " + sectors.ToString());

                for (int i = 0; i < sectors; i++)
                {
                    VerifyCancelation(token);

                    // Sector index counts from address 0, so a flash start of 0x4000 with
                    // 0x1000-byte sectors makes the loop erase sectors 4, 5 and so on.
                    int flashCurrentSector = i + (int)(_ChipGeometry.flashStartAddress / _ChipGeometry.flashEraseSectorSize);
                    EraseFlashSector(flashCurrentSector);
                    OnUpgradeMessage("Sectors #" + flashCurrentSector.ToString() + " erased.");
                }
            }
            catch (OperationCanceledByUserException)
            {
                // User cancel passes through unwrapped so the task reports it as a cancel, not as
                // an erase failure.
                throw;
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Erasing Sectors Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Erasing Sectors Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Converts the sector index back to a byte address, sets HADDR and sends the erase
        /// command, then reads the status once without polling.
        /// </summary>
        private void EraseFlashSector(int flashCurrentSector)
        {
            uint addr = (uint)(flashCurrentSector * _ChipGeometry.flashEraseSectorSize);
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, addr);
            _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER, new List<int> { ModbusMap.MODBUS_ERASE_SECTOR });

            var status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER);
            if (status != ModbusMap.MODBUS_COMPLETE)
            {
                throw new InvalidOperationException("Erasing sector #" + flashCurrentSector.ToString() + " failed. Bad status : " + status.ToString());
            }
        }

        /// <summary>
        /// Builds the 64-byte UAIIB and copies it over the first 64 bytes of the image in _HexData
        /// at the flash start. It needs LoadHexFile and GetGeometry to have run, and must come
        /// before WriteData, WriteUaiib and VerifyCrc16.
        /// </summary>
        private void AddUaiib(SetRtuOptions setRtu)
        {
            Uaiib uaiib = new Uaiib();
            UInt32 sizeOfImageData = (UInt32)(_EndAddr - (int)_ChipGeometry.flashStartAddress);
            var currentAddress = _ChipGeometry.flashStartAddress;

            uaiib.uaiib_signature = 0xA500FF5A;
            // The described image starts dataBlockOffset past the flash start; with end 0x9000,
            // start 0x1000 and offset 0x100 this gives size 0x7F00 at address 0x1100.
            uaiib.image_size = sizeOfImageData - _ChipGeometry.dataBlockOffset;
            uaiib.image_address = _ChipGeometry.dataBlockOffset + _ChipGeometry.flashStartAddress;
            uaiib.uidh = 0xFFFFFFFF;
            uaiib.uidmh = 0xFFFFFFFF;
            uaiib.uidml = 0xFFFFFFFF;
            uaiib.uidl = 0xFFFFFFFF;
            if (setRtu == SetRtuOptions.SetNewRtu)
            {
                OnUpgradeMessage("Set New RTU : " + NewRtu.ToString());
                uaiib.rtu = (UInt16)NewRtu;
                uaiib.ecu = (UInt16)NewRtu;
            }
            if (setRtu == SetRtuOptions.SetCurrentRtu)
            {
                OnUpgradeMessage("Set Current RTU : " + Rtu.ToString());
                uaiib.rtu = (UInt16)Rtu;
                uaiib.ecu = (UInt16)Rtu;
            }
            if (UpdateRS485Serial)
            {
                OnUpgradeMessage("Set New Serial : " + NewSerial.ToString());
                uaiib.uidl = NewSerial;
            }
            int dataCalcAddr = (int)(currentAddress + _ChipGeometry.dataBlockOffset);
            // Image CRC is computed over the HEX buffer before the block is copied in, using the
            // same address and size written into the block.
            uaiib.image_crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(_HexData, (int)uaiib.image_size, dataCalcAddr);
            var buffer = uaiib.ToByteArray();
            // The block is serialized once to compute a CRC over its first 62 bytes, then
            // serialized again so the final bytes include that CRC.
            uaiib.uaiib_crc16 = GalroRa.WinMLib.Utils.ModbusCrc16(buffer, 62);
            buffer = uaiib.ToByteArray();

            int i = 0;
            int sourceOffset = (int)currentAddress;
            while (i < 64)
            {
                _HexData[sourceOffset] = buffer[i];
                i++;
                sourceOffset++;
            }
        }

        /// <summary>
        /// Writes every data block after the first, pads the last partial block with 0xFF, and
        /// reads each block back to compare it. A mismatched block is retried in place; an 11th
        /// mismatch in a row throws, and the counter resets after each good block.
        /// </summary>
        private void WriteData(CancellationToken token)
        {
            try
            {
                OnUpgradeMessage("Writing Data ...");

                // Starting one block past the flash start leaves the first block, which holds the
                // UAIIB, for WriteUaiib.
                UInt32 offsetCopyFromSrc = _ChipGeometry.dataBlockSize;
                UInt32 currOffsetInBytes = _ChipGeometry.flashStartAddress + _ChipGeometry.dataBlockSize;
                byte[] bufferForSend = new byte[_ChipGeometry.dataBlockSize];
                byte[] recvBuffer = new byte[_ChipGeometry.dataBlockSize];
                int attempts = 0;
                while (offsetCopyFromSrc < _BytesToWrite)
                {
                    VerifyCancelation(token);
                    // Set before WriteDataBlock because GetCrc16 reads _CurrentAddress when it
                    // asks the device for CRCs.
                    _CurrentAddress = currOffsetInBytes;
                    for (int i = 0; i < bufferForSend.Length; i++)
                    {
                        bufferForSend[i] = 0xFF;
                    }
                    UInt32 oCurrentSize = _BytesToWrite - offsetCopyFromSrc;
                    if (oCurrentSize > _ChipGeometry.dataBlockSize)
                    {
                        oCurrentSize = _ChipGeometry.dataBlockSize;
                    }

                    OnUpgradeMessage(String.Format("Write data at address 0x{0:X}", _CurrentAddress));
                    UInt32 copyToOffset = currOffsetInBytes + oCurrentSize;
                    UInt32 copyFromOffset = currOffsetInBytes;
                    UInt32 outOffset = 0;
                    while (copyFromOffset < copyToOffset)
                    {
                        bufferForSend[outOffset] = _HexData[copyFromOffset];
                        copyFromOffset++;
                        outOffset++;
                    }
                    WriteDataBlock(_CurrentAddress, bufferForSend);

                    for (int i = 0; i < recvBuffer.Length; i++)
                    {
                        recvBuffer[i] = 0xFF;
                    }
                    ReadDataBlock(_CurrentAddress, recvBuffer);

                    bool dataMatch = true;
                    for (int i = 0; i < bufferForSend.Length; i++)
                    {
                        if (bufferForSend[i] != recvBuffer[i])
                            dataMatch = false;
                    }
                    if (!dataMatch)
                    {
                        attempts++;
                        if (attempts > 10)
                            throw new InvalidOperationException("Writing data failed.");
                    }
                    else
                    {
                        attempts = 0;
                        offsetCopyFromSrc += _ChipGeometry.dataBlockSize;
                        currOffsetInBytes += _ChipGeometry.dataBlockSize;

                        // Progress is computed in 32-bit unsigned arithmetic as a percentage of
                        // _BytesToWrite.
                        int progress = (int)(100 * (offsetCopyFromSrc + oCurrentSize) / _BytesToWrite);
                        OnUpgradeProgress(progress);
                    }
                }
            }
            catch (OperationCanceledByUserException)
            {
                // User cancel is rethrown as it is so the task does not treat it as a write
                // failure.
                throw;
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Writing Data Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Writing Data Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Sends one full block into the data register window in batches of up to 8 registers,
        /// packing two bytes per register low byte first. It then sets the address and length,
        /// checks the buffered CRC, commits to flash, and checks the CRC of the flash range. It
        /// reads _CurrentAddress through GetCrc16, so the caller must have set it to
        /// currentAddress.
        /// </summary>
        private void WriteDataBlock(UInt32 currentAddress, byte[] parTxDataBuffer)
        {
            uint z_max16BitRegs = _ChipGeometry.dataBlockSize / 2U;
            for (uint i = 0; i < z_max16BitRegs;)
            {
                uint copyLen = z_max16BitRegs - i;
                if (copyLen > RegistersPerTransfer)
                {
                    copyLen = RegistersPerTransfer;
                }
                int addr = (int)(ModbusMap.MODBUS_FLASH_DATA_REGISTER + i);
                List<int> z_toUshortList = new List<int>();
                uint z_idx = i * 2;
                for (int k = 0; k < copyLen; k++)
                {
                    int val = parTxDataBuffer[z_idx++];
                    // Bytes 0x34 and 0x12 become register value 0x1234, the reverse of the
                    // unpacking in GetGeometry and ReadDataBlock.
                    val |= (int)(parTxDataBuffer[z_idx++] << 8);
                    z_toUshortList.Add(val);
                }
                _ModbusClient.WriteBatchRegister(addr, z_toUshortList);
                i += copyLen;
            }

            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, currentAddress);
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _ChipGeometry.dataBlockSize);

            var curCrc16_1 = GalroRa.WinMLib.Utils.ModbusCrc16(parTxDataBuffer);
            // Makes GetCrc16 cover exactly one block, for both the buffer CRC and the flash CRC.
            _CurrentSize = _ChipGeometry.dataBlockSize;

            //  Проверяем целостность данных по контролькой сумме
            var curCrc16_2 = GetCrc16(ModbusMap.MODBUS_CALCULATE_DATA_CRC);

            if (curCrc16_1 != curCrc16_2)
            {
                throw new InvalidOperationException("Writing Data Failed. CRC are wrong.");
            }

            // The commit is sent only after the buffered data has passed its CRC check.
            _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
                                       new List<int> { ModbusMap.MODBUS_WRITE_FLASH });

            //  Проверяем результат выполнения операции
            int z_status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER);
            if (z_status != ModbusMap.MODBUS_COMPLETE)
            {
                throw new InvalidOperationException("Writing Data Failed. Write Operation bad Status " + z_status.ToString());
            }

            //  Контролируем целостность записываемых данных геттингом контролькой суммы
            curCrc16_2 = GetCrc16(ModbusMap.MODBUS_CALCULATE_CRC);
            if (curCrc16_1 != curCrc16_2)
            {
                throw new InvalidOperationException("Writing Data Failed. CRC are wrong (2).");
            }
        }

        /// <summary>
        /// Asks the device to load one full block from flash into the data register window, then
        /// reads it out in batches of up to 8 registers and unpacks each register low byte first.
        /// </summary>
        private void ReadDataBlock(UInt32 currentAddress, byte[] rxDataBuffer)
        {
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, currentAddress);
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _ChipGeometry.dataBlockSize);

            _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER,
                                       new List<int> { ModbusMap.MODBUS_READ_FLASH });

            //  Проверяем результат выполнения операции
            int z_status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER);
            if (z_status != ModbusMap.MODBUS_COMPLETE)
            {
                throw new InvalidOperationException("Reading Data Failed. Read Operation bad Status " + z_status.ToString());
            }

            uint z_max16BitRegs = _ChipGeometry.dataBlockSize / 2U;
            uint i = 0;

            while (z_max16BitRegs > i)
            {
                uint copyLen = z_max16BitRegs - i;
                if (copyLen > RegistersPerTransfer)
                {
                    copyLen = RegistersPerTransfer;
                }
                int addr = (int)(ModbusMap.MODBUS_FLASH_DATA_REGISTER + i);
                var z_toUshortList = _ModbusClient.ReadBatchRegisters(addr, (int)copyLen);

                int k = (int)(i * 2);
                foreach (int val in z_toUshortList)
                {
                    rxDataBuffer[k++] = (byte)((val >> 0) & 0xFF);
                    rxDataBuffer[k++] = (byte)((val & 0xFF00) >> 8);
                }

                i += copyLen;
            }
        }

        /// <summary>
        /// Writes the first block, holding the patched UAIIB, then reads it back; unlike WriteData
        /// there is no retry, and a mismatch throws at once.
        /// </summary>
        private void WriteUaiib()
        {
            try
            {
                OnUpgradeMessage("Writing UAIIB ...");

                _CurrentAddress = _ChipGeometry.flashStartAddress;
                byte[] bufferForSend = new byte[_ChipGeometry.dataBlockSize];
                byte[] recvBuffer = new byte[_ChipGeometry.dataBlockSize];
                for (int i = 0; i < bufferForSend.Length; i++)
                {
                    bufferForSend[i] = 0xFF;
                }
                // A block is copied only as far as _BytesToWrite; for a short image the rest of
                // the block stays 0xFF.
                UInt32 oCurrentSize = _BytesToWrite;
                if (_ChipGeometry.dataBlockSize < oCurrentSize)
                {
                    oCurrentSize = _ChipGeometry.dataBlockSize;
                }

                OnUpgradeMessage(String.Format("Info Block Address : 0x{0:X}", _CurrentAddress));
                UInt32 copyToOffset = _CurrentAddress + oCurrentSize;
                UInt32 copyFromOffset = _CurrentAddress;
                UInt32 outOffset = 0;
                while (copyFromOffset < copyToOffset)
                {
                    bufferForSend[outOffset] = _HexData[copyFromOffset];
                    copyFromOffset++;
                    outOffset++;
                }
                WriteDataBlock(_CurrentAddress, bufferForSend);

                for (int i = 0; i < recvBuffer.Length; i++)
                {
                    recvBuffer[i] = 0xFF;
                }
                ReadDataBlock(_CurrentAddress, recvBuffer);

                bool dataMatch = true;
                for (int i = 0; i < bufferForSend.Length; i++)
                {
                    if (bufferForSend[i] != recvBuffer[i])
                        dataMatch = false;
                }
                if (!dataMatch)
                {
                    throw new InvalidOperationException("Writing UAIIB failed. Data is not matched.");
                }
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Writing UAIIB Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Writing UAIIB Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Compares a CRC16 of the patched _HexData from the flash start over _BytesToWrite bytes
        /// with the CRC the device computes over the same range.
        /// </summary>
        private void VerifyCrc16()
        {
            try
            {
                OnUpgradeMessage("Verifying CRC16 ...");
                _CurrentAddress = _ChipGeometry.flashStartAddress;
                _CurrentSize = _BytesToWrite;
                var localCrc16 = GalroRa.WinMLib.Utils.ModbusCrc16(_HexData, (int)_CurrentSize, (int)_CurrentAddress);
                var remoteCrc16 = GetCrc16(ModbusMap.MODBUS_CALCULATE_CRC);

                if (localCrc16 != remoteCrc16)
                {
                    throw new Exception("Local and Remote CRC are different. Uploaded image is wrong.");
                }
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Verify CRC16 Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Verify CRC16 Failed.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Sends the CRC command for the range in _CurrentAddress and _CurrentSize, raising the
        /// read timeout to 120000 ms while the command is written and restoring it before the
        /// status read. The CRC register is read up to 5 times, and the last error is rethrown.
        /// </summary>
        private UInt16 GetCrc16(int cmd)
        {
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, _CurrentAddress);
            WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HLEN_REGISTER, _CurrentSize);

            var prevTimeout = _ModbusClient.ReadTimeout;
            _ModbusClient.ReadTimeout = 120000;
            _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_FLASH_CONTROL_REGISTER, new List<int> { cmd });
            _ModbusClient.ReadTimeout = prevTimeout;

            int status = _ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_STATUS_REGISTER);
            if (status != ModbusMap.MODBUS_COMPLETE)
            {
                throw new InvalidOperationException("Calculating CRC on remote side timed out.");
            }

            UInt16 returnCrc = 0;
            int j = 0;
            while (++j <= 5)
            {
                try
                {
                    returnCrc = (UInt16)_ModbusClient.ReadRegister(ModbusMap.MODBUS_FLASH_CRC_REGISTER);
                    break;
                }
                catch (Exception ex)
                {
                    if (j >= 5)
                        throw ex;
                }
            }

            return returnCrc;
        }

        /// <summary>
        /// Splits a 32-bit value into two single-register writes, high word at addr and low word at
        /// addr + 1; 0x00012345 becomes 0x0001 then 0x2345.
        /// </summary>
        private void WriteDoubleRegister(int addr, UInt32 value)
        {
            var reg = (Int16)((value >> 16) & 0xFFFF);
            _ModbusClient.WriteBatchRegister(addr, new List<int> { reg });

            reg = (Int16)(value & 0xFFFF);
            _ModbusClient.WriteBatchRegister(addr + 1, new List<int> { reg });
        }

        /// <summary>
        /// Inverse of WriteDoubleRegister: high word from addr, low word from addr + 1.
        /// </summary>
        private UInt32 ReadDoubleRegister(int addr)
        {
            int regHi = _ModbusClient.ReadRegister(addr + 0);
            int regLo = _ModbusClient.ReadRegister(addr + 1);
            return (UInt32)((regHi << 16) | regLo);
        }

        /// <summary>
        /// Points HADDR at the flash start, then sends the reset command.
        /// </summary>
        private void RunUserApplication()
        {
            try
            {
                OnUpgradeMessage("Running User Application ...");
                WriteDoubleRegister(ModbusMap.MODBUS_FLASH_HADDR_REGISTER, _ChipGeometry.flashStartAddress);
                _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, new List<int> { ModbusMap.SystemControlReset });
            }
            catch (Exception ex)
            {
                OnUpgradeMessage("Running User Application Failed.");
                OnUpgradeMessage("Error: " + ex.Message);
                throw new Exception("Running User Application Failed.\n" + ex.Message);
            }
        }

        #region "Static MB client"

        /// <summary>
        /// Builds a TCP client when the settings request one; otherwise opens a serial port and
        /// wraps it in an RTU client. Returns null when no serial port name is set. The port is
        /// opened before timeouts and handshake are applied.
        /// </summary>
        public static IModbusClient CreateMBClient(SerialPort _SerialPort, ConnectionSettings commSettings, UpgradeMessageDelegate onUpgradeMessage = null)
        {
            if (commSettings.IsModbusTcpClient)
            {
                ModbusTcpClient z_tcp_client = new ModbusTcpClient((byte)commSettings.RtuNumber,
                                                                   commSettings.IPAddress,
                                                                   commSettings.TcpPort);
                z_tcp_client.ConnectTimeout = commSettings.ConnectionTimeout;
                z_tcp_client.ReadTimeout = commSettings.ReadTimeout;
                z_tcp_client.WriteTimeout = commSettings.WriteTimeout;

                if (onUpgradeMessage != null)
                    onUpgradeMessage(null, new UpgradeMessageEventArgs("Create Modbus Client with RTU = " + commSettings.RtuNumber.ToString()));

                return z_tcp_client;
            }

            if (String.IsNullOrEmpty(commSettings.SerialPortName))
            {
                return null;
            }

            _SerialPort = new SerialPort(commSettings.SerialPortName,
                                        commSettings.SerialBaudRate,
                                        commSettings.SerialParity,
                                        commSettings.SerialDataBits,
                                        commSettings.SerialStopBits);

            if (onUpgradeMessage != null)
                onUpgradeMessage(null, new UpgradeMessageEventArgs("Opening Serial Port " + commSettings.SerialPortName));

            _SerialPort.Open();
            _SerialPort.ReadTimeout = commSettings.ReadTimeout;
            _SerialPort.WriteTimeout = commSettings.WriteTimeout;
            // Handshake None turns DTR and RTS off; RequestToSend turns them on; any other mode
            // turns them on and uses RequestToSendXOnXOff.
            if (commSettings.SerialHandshakeMode == Handshake.None)
            {
                _SerialPort.DtrEnable = false;
                _SerialPort.RtsEnable = false;
                _SerialPort.Handshake = Handshake.None;
            }
            else if (commSettings.SerialHandshakeMode == Handshake.RequestToSend)
            {
                _SerialPort.DtrEnable = true;
                _SerialPort.RtsEnable = true;
                _SerialPort.Handshake = Handshake.RequestToSend;
            }
            else
            {
                _SerialPort.DtrEnable = true;
                _SerialPort.RtsEnable = true;
                _SerialPort.Handshake = Handshake.RequestToSendXOnXOff;
            }

            if (onUpgradeMessage != null)
                onUpgradeMessage(null, new UpgradeMessageEventArgs("Create Modbus Client with RTU = " + commSettings.RtuNumber.ToString()));

            return new ModbusRtuClient(_SerialPort, (byte)commSettings.RtuNumber);
        }
        #endregion
    }
}
