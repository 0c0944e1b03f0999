using System;
using System.Runtime.InteropServices;

namespace GalroRa.WinMLib.Loaders
{
    /// <summary>
    /// A loader that downloads a HEX file to a target board.
    /// </summary>
    public interface ILoader
    {
    }

    /// <summary>
    /// Progress callback the native loader calls while it downloads.
    /// </summary>
    public delegate void CallbackLoaderDelegate(int progress, ref LoaderCallback callbackData);

    /// <summary>
    /// Additional info the native loader passes with each progress call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LoaderCallback
    {
        /// <summary>
        /// Sequential layout keeps these three Int32 fields in this order (12 bytes), which is how
        /// the native loader fills them.
        /// </summary>
        public Int32 bytesDone;
        public Int32 bytesTotal;
        public Int32 status;
    }

    /// <summary>
    /// Serial port settings of the native loader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COMM_SETTINGS
    {
        public Int32 port;
        public Int32 databits;
        public Int32 echo;
        public Int32 flow;
        public Int32 parity;
        public Int32 stopbits;
    }

    /// <summary>
    /// Settings passed to MMARM7ISP_Download.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LOADER_SETTINGS
    {
        public COMM_SETTINGS commSettings;
        /// <summary>
        /// Marshalled inline as exactly five Int32 values, after the six Int32 fields of
        /// commSettings.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public Int32[] reserved;
    }
}
