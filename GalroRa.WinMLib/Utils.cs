using System;
using GalroRa.Modbus;

namespace GalroRa.WinMLib
{
    /// <summary>
    /// Small shared helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// CRC-16/MODBUS of data (the one CRC of GalroRa.Modbus).
        /// </summary>
        public static UInt16 ModbusCrc16(byte[] data)
        {
            return ModbusCore.Crc16(data, data.Length);
        }

        public static UInt16 ModbusCrc16(byte[] data, int len)
        {
            return ModbusCore.Crc16(data, len);
        }

        /// <summary>
        /// The CRC covers data[offset .. offset+len-1]. These wrappers do no range check of their
        /// own.
        /// </summary>
        public static UInt16 ModbusCrc16(byte[] data, int len, int offset)
        {
            return ModbusCore.Crc16(data, len, offset);
        }
    }
}
