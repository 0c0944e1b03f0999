/*
 * Downloads a HEX file to a target board by calling the native MMARM7ISP_Download function in
 * mmarm7isp.dll. Download validates the file name, builds the LOADER_SETTINGS structure from the
 * two checked properties, and passes the native code a progress callback that is never null.
 * SetRunMode and SetProgramMode are separate helpers that switch the board's mode by toggling the
 * RTS and DTR lines of a SerialPort the caller supplies.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Threading;

namespace GalroRa.WinMLib.Loaders
{
    /// <summary>
    /// Loader that downloads a HEX file to the target board through mmarm7isp.dll.
    /// </summary>        
    public class MMARM7ISPLoader : ILoader
    {

        /// <summary>
        /// Holds the one-based port number checked by the PortNumber setter (1 to 65000).
        /// </summary>
        private int _PortNumber;
        private int _InterPacketDelay;

        /// <summary>
        /// Download passes this progress delegate to the native code, and the field keeps the
        /// delegate referenced while this object lives.
        /// </summary>
        public CallbackLoaderDelegate CallbackLoader;

        /// <summary>
        /// The file name is marshalled as an ANSI string, and the Int32 result is handed back to
        /// the caller as ErrorCode.
        /// </summary>
        [DllImport("mmarm7isp.dll", EntryPoint = "MMARM7ISP_Download", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = false)]
        static extern Int32 MMARM7ISP_Download(ref LOADER_SETTINGS pSettings,
                                                String filename,
                                                CallbackLoaderDelegate callbackData);

        public int PortNumber
        {
            get { return _PortNumber; }
            set
            {
                if (value <= 0 || value > 65000)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _PortNumber = value;
            }
        }

        public int InterPacketDelay
        {
            get { return _InterPacketDelay; }
            set
            {
                // Only values from 10 to 50 are accepted, and Download copies the value unchanged
                // into reserved[1].
                if (value < 10 || value > 50)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _InterPacketDelay = value;
            }
        }

        public MMARM7ISPLoader(int PortNumber, int InterPacketDelay)
        {
            // The properties are set instead of the fields, so out-of-range arguments throw
            // ArgumentOutOfRangeException here.
            this.PortNumber = PortNumber;
            this.InterPacketDelay = InterPacketDelay;
        }

        private void LoaderCallbackFuncDummy(int progress, ref LoaderCallback callbackData)
        {
            // You may check / use additional info from LoaderCallback structure ...
        }

        public void Download(String TargetFile, out int ErrorCode)
        {

            if (TargetFile == null || TargetFile.Length <= 0)
            {
                throw new ArgumentException("HEX file didn't specified.");
            }

            LOADER_SETTINGS pSettings = new LOADER_SETTINGS();
            // The native setting is one less than the property, so a PortNumber of 3 is passed as
            // 2.
            pSettings.commSettings.port = PortNumber - 1;
            pSettings.commSettings.databits = 8;
            pSettings.commSettings.echo = 0;        // let the lib do the echo checking
            pSettings.commSettings.flow = 0;        // no protocol
            pSettings.commSettings.parity = 0;      // no parity checking
            pSettings.commSettings.stopbits = 0;    // 1 stop bit
            // The other four reserved entries stay at zero.
            pSettings.reserved = new Int32[5];
            pSettings.reserved[1] = InterPacketDelay;

            // Add empty callback if none specified
            if (this.CallbackLoader == null || this.CallbackLoader.GetInvocationList().Length == 0)
            {
                // This attaches a handler that does nothing when no callback is set, so the native
                // call never gets a null delegate.
                this.CallbackLoader += LoaderCallbackFuncDummy;
            }

            // Call C/C++ dll...
            ErrorCode = MMARM7ISP_Download(ref pSettings, TargetFile, CallbackLoader);
        }

        /// <summary>
        /// Set device in Run / Boot mode ...
        /// </summary>
        public void SetRunMode(SerialPort ComPort)
        {
            // Leaves both DTR and RTS low after one DTR pulse, with a 20 ms hold after each
            // change, so the calling thread is blocked for about 60 ms.
            ComPort.RtsEnable = false;
            Thread.Sleep(20);
            ComPort.DtrEnable = true;
            Thread.Sleep(20);
            ComPort.DtrEnable = false;
            Thread.Sleep(20);
        }

        /// <summary>
        /// Set device in Programming mode ...
        /// </summary>
        public void SetProgramMode(SerialPort ComPort)
        {
            // Raises DTR, raises RTS while DTR is high, then lowers DTR and then RTS, with 20 ms
            // holds; both lines end low after about 120 ms of blocking.
            ComPort.RtsEnable = false;
            Thread.Sleep(20);
            ComPort.DtrEnable = false;
            Thread.Sleep(20);
            ComPort.DtrEnable = true;
            Thread.Sleep(20);
            ComPort.RtsEnable = true;
            Thread.Sleep(20);
            ComPort.DtrEnable = false;
            Thread.Sleep(20);
            ComPort.RtsEnable = false;
            Thread.Sleep(20);
        }
    }
}
