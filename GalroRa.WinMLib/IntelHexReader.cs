using System;
using System.Globalization;
using System.IO;

namespace GalroRa.WinMLib
{
    /// <summary>
    /// Reads an Intel HEX file into a memory image.
    /// </summary>
    public static class IntelHexReader
    {
        /// <summary>
        /// Copies the data records of the Intel HEX file at path into buffer, the byte at address A
        /// going to buffer[A - baseAddress]. Handles record types 00 (data), 01 (end of file),
        /// 02 (extended segment address) and 04 (extended linear address); 03 and 05 (start address)
        /// are skipped. start is the lowest and end the highest data address + 1.
        /// Throws InvalidDataException on a malformed line, a checksum error or data outside buffer.
        /// </summary>
        public static void Read(string path, byte[] buffer, int baseAddress, ref int start, ref int end)
        {
            // Base from the last type 02 or 04 record, added to each data record's 16-bit offset.
            int upperAddress = 0;
            // Until the first data byte lowest and highest are unset; with no data both outputs
            // stay 0.
            bool anyData = false;
            int lowest = 0, highest = 0;
            int lineNumber = 0;

            foreach (string rawLine in File.ReadAllLines(path))
            {
                lineNumber++;
                string line = rawLine.Trim();
                if (line.Length == 0)
                    continue;
                // A colon, then whole hex pairs, at least 5 bytes: count, two address bytes, type
                // and checksum.
                if (line[0] != ':' || line.Length < 11 || (line.Length - 1) % 2 != 0)
                    throw new InvalidDataException(String.Format("Malformed HEX record at line {0}.", lineNumber));

                byte[] record = new byte[(line.Length - 1) / 2];
                for (int i = 0; i < record.Length; i++)
                {
                    if (!Byte.TryParse(line.Substring(1 + i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out record[i]))
                        throw new InvalidDataException(String.Format("Malformed HEX record at line {0}.", lineNumber));
                }

                int count = record[0];
                // Example: count 0x10 needs 21 bytes, 16 data plus the 5 framing bytes.
                if (record.Length != count + 5)
                    throw new InvalidDataException(String.Format("Wrong HEX record length at line {0}.", lineNumber));

                // Byte addition wraps, so a valid record, checksum included, sums to 0 modulo 256.
                byte sum = 0;
                foreach (byte b in record)
                    sum += b;
                if (sum != 0)
                    throw new InvalidDataException(String.Format("HEX record checksum error at line {0}.", lineNumber));

                int offset = (record[1] << 8) | record[2];
                int type = record[3];
                switch (type)
                {
                    case 0x00:
                        for (int i = 0; i < count; i++)
                        {
                            // Example: after a 04 record holding 0x0001, offset 0x1234 gives
                            // address 0x11234.
                            int address = upperAddress + offset + i;
                            int index = address - baseAddress;
                            if (index < 0 || index >= buffer.Length)
                                throw new InvalidDataException(String.Format("HEX data address 0x{0:X} at line {1} is outside the buffer.", address, lineNumber));
                            buffer[index] = record[4 + i];
                            if (!anyData || address < lowest)
                                lowest = address;
                            // end is exclusive.
                            if (!anyData || address + 1 > highest)
                                highest = address + 1;
                            anyData = true;
                        }
                        break;
                    // Lines after the end-of-file record are never read.
                    case 0x01:
                        start = lowest;
                        end = highest;
                        return;
                    case 0x02:
                        // Segment base is the value times 16, e.g. 0x1200 gives 0x12000.
                        upperAddress = ((record[4] << 8) | record[5]) << 4;
                        break;
                    case 0x04:
                        upperAddress = ((record[4] << 8) | record[5]) << 16;
                        break;
                    case 0x03:
                    case 0x05:
                        break;
                    default:
                        throw new InvalidDataException(String.Format("Unknown HEX record type {0:X2} at line {1}.", type, lineNumber));
                }
            }

            start = lowest;
            end = highest;
        }
    }
}
