/*
 * Holds a 64-byte chip geometry record decoded from raw bytes: Parse reads each 32-bit field as
 * little-endian from a fixed offset into the public fields.
 */
using System;

namespace JaldaDor
{
    public class ChipGeometry
    {
        /// <summary>
        /// Eight leading words, seven reserved words and one trailing word give (8 + 7 + 1) × 4 =
        /// 64 bytes.
        /// </summary>
        public const Int32 GEOMETRY_STRUCTURE_SIZE = 64;
        public const Int32 GEOMETRY_RESERVED_LOCATIONS = 7;

        public UInt32 signature;
        public UInt32 flashStartAddress;
        public UInt32 flashFinishAddress;
        public UInt32 flashEraseSectorSize;
        public UInt32 ramStartAddress;
        public UInt32 ramFinishAddress;
        public UInt32 dataBlockSize;         // Bytes transferred to device per one command
        public UInt32 dataBlockOffset;       // Data block offset in original image file
        /// <summary>
        /// Occupies bytes 32 to 59; Parse skips this span and leaves the array as allocated.
        /// </summary>
        public UInt32[] reserved = new UInt32[GEOMETRY_RESERVED_LOCATIONS];
        public UInt32 crc16;

        /// <summary>
        /// Data needs at least 64 bytes, or reading data[63] throws IndexOutOfRangeException.
        /// </summary>
        public void Parse(Byte[] data)
        {
            // Little-endian: bytes 01 00 00 00 give 1, since data[0] is the lowest byte.
            this.signature = ((UInt32)data[3] << 24 | (UInt32)data[2] << 16 | (UInt32)data[1] << 8 | (UInt32)data[0]);
            this.flashStartAddress = ((UInt32)data[7] << 24 | (UInt32)data[6] << 16 | (UInt32)data[5] << 8 | (UInt32)data[4]);
            this.flashFinishAddress = ((UInt32)data[11] << 24 | (UInt32)data[10] << 16 | (UInt32)data[9] << 8 | (UInt32)data[8]);
            this.flashEraseSectorSize = ((UInt32)data[15] << 24 | (UInt32)data[14] << 16 | (UInt32)data[13] << 8 | (UInt32)data[12]);
            this.ramStartAddress = ((UInt32)data[19] << 24 | (UInt32)data[18] << 16 | (UInt32)data[17] << 8 | (UInt32)data[16]);
            this.ramFinishAddress = ((UInt32)data[23] << 24 | (UInt32)data[22] << 16 | (UInt32)data[21] << 8 | (UInt32)data[20]);
            this.dataBlockSize = ((UInt32)data[27] << 24 | (UInt32)data[26] << 16 | (UInt32)data[25] << 8 | (UInt32)data[24]);
            this.dataBlockOffset = ((UInt32)data[31] << 24 | (UInt32)data[30] << 16 | (UInt32)data[29] << 8 | (UInt32)data[28]);
            // Read from the last four bytes, offsets 60 to 63.
            this.crc16 = ((UInt32)data[63] << 24 | (UInt32)data[62] << 16 | (UInt32)data[61] << 8 | (UInt32)data[60]);
        }
    }
}
