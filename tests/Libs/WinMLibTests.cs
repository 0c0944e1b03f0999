/*
 * Checks the Intel HEX reader, the XML configuration helpers and the ISP loader's download against
 * HEX files built on the fly in the temp folder. Hex builds single records and whole files with
 * correct checksums. The loader test feeds it a 100-byte image, so the number of progress
 * callbacks follows from the number of records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using GalroRa.WinMLib;
using GalroRa.WinMLib.Loaders;
using Xunit;

namespace ElsaviaCom.Tests.Libs
{
    public static class Hex
    {
        /// <summary>One Intel HEX record line with its checksum.</summary>
        public static string Record(int type, int address, params byte[] data)
        {
            // The record layout is length, address high byte, address low byte, type, then the
            // data; only the low 16 bits of address are kept.
            var bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            bytes.AddRange(data);
            // The checksum is the two's complement of the byte sum, cut to its low byte: for the
            // end record 00 00 00 01 the sum is 1 and the checksum 0xFF, giving :00000001FF.
            bytes.Add((byte)(-bytes.Sum(b => b)));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>A HEX file of the image bytes at address 0, 16 bytes a record.</summary>
        public static string Write(byte[] image, int address = 0)
        {
            var lines = new List<string>();
            for (int i = 0; i < image.Length; i += 16)
            {
                int a = address + i;
                // A type 4 record carrying the upper 16 address bits goes before the first data
                // record and again each time the address reaches a 64 KiB boundary, so data past
                // 0xFFFF still lands at the right place.
                if (i == 0 || (a & 0xFFFF) == 0)
                    lines.Add(Record(4, 0, (byte)(a >> 24), (byte)(a >> 16)));
                // The last record takes whatever is left, so 100 bytes give six records of 16
                // bytes and one of 4 bytes.
                lines.Add(Record(0, a & 0xFFFF, image.Skip(i).Take(16).ToArray()));
            }
            lines.Add(Record(1, 0));
            // A fresh GUID name keeps tests from sharing a file; the caller deletes it.
            string path = Path.Combine(Path.GetTempPath(), "libs_" + Guid.NewGuid().ToString("N") + ".hex");
            File.WriteAllLines(path, lines);
            return path;
        }
    }

    public class WinMLibTests
    {
        [Fact]
        public void IntelHexReaderFillsTheBufferAndTheRange()
        {
            string path = Path.Combine(Path.GetTempPath(), "libs_known.hex");
            File.WriteAllLines(path, new[]
            {
                Hex.Record(4, 0, 0, 0),
                Hex.Record(0, 0x0010, 0xDE, 0xAD, 0xBE, 0xEF),
                Hex.Record(2, 0, 0x00, 0x10),           // segment 0x10 -> base 0x100
                Hex.Record(0, 0x0001, 0x12, 0x34),
                Hex.Record(1, 0),
            });
            // The buffer is prefilled with 0xFF so the asserts can tell written bytes from
            // untouched ones, such as the 0xFF after 0xEF and the one before 0x12.
            var buffer = Enumerable.Repeat((byte)0xFF, 0x200).ToArray();
            int start = 0, end = 0;
            IntelHexReader.Read(path, buffer, 0, ref start, ref end);
            Assert.Equal(0x10, start);
            // Start is the lowest written address and end is one past the highest: the last data
            // byte sits at 0x100 + 0x0001 + 1 = 0x102, so end is 0x103.
            Assert.Equal(0x103, end);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF, 0xFF }, buffer.Skip(0x10).Take(5).ToArray());
            Assert.Equal(new byte[] { 0xFF, 0x12, 0x34, 0xFF }, buffer.Skip(0x100).Take(4).ToArray());

            // a checksum error or a line that is not a record stops the reading
            string bad = Hex.Record(0, 0, 1, 2);
            // The correct checksum of 01 02 at address 0 is 0xFB (0x100 minus the sum 5), so
            // replacing the last two hex digits with 00 makes the record fail its check.
            File.WriteAllLines(path, new[] { bad.Substring(0, bad.Length - 2) + "00", Hex.Record(1, 0) });
            Assert.Throws<InvalidDataException>(() => IntelHexReader.Read(path, buffer, 0, ref start, ref end));
            File.WriteAllLines(path, new[] { "not a record" });
            Assert.Throws<InvalidDataException>(() => IntelHexReader.Read(path, buffer, 0, ref start, ref end));
            File.Delete(path);
        }

        [Fact]
        public void XmlHelpersRoundTripAListAndValues()
        {
            var root = new XElement("Configuration",
                Xml.ListToXml(new List<string> { "127.0.0.1", "10.0.0.7" }, "StoredDeviceAddresses"),
                new XElement("TcpPort", 1502), new XElement("IsModbusTcpClient", false), new XElement("SerialParity", Parity.Even));
            // Parsing the printed XML back tests the helpers against real text rather than the
            // in-memory tree.
            var back = XElement.Parse(root.ToString());

            Assert.Equal(new List<string> { "127.0.0.1", "10.0.0.7" }, Xml.GetListValue<string>(back, "StoredDeviceAddresses"));
            Assert.Equal(1502, back.GetNumberValue<int>("TcpPort", 502));
            // A bool is read through GetNumberValue as well.
            Assert.False(back.GetNumberValue<bool>("IsModbusTcpClient", true));
            Assert.Equal(Parity.Even, back.GetEnumValue<Parity>("SerialParity", Parity.None));
            // missing elements give the default, a missing list an empty one
            Assert.Equal(502, back.GetNumberValue<int>("Missing", 502));
            Assert.Equal("x", back.GetStringValue("Missing", "x"));
            Assert.Empty(back.GetListValue<string>("Missing"));
        }

        [Fact]
        public void IspLoaderDownloadReportsProgressAndErrors()
        {
            string path = Hex.Write(Enumerable.Range(0, 100).Select(i => (byte)i).ToArray());
            var loader = new MMARM7ISPLoader(1, 20);
            var progress = new List<int>();
            // The handler keeps each reported percentage in call order.
            loader.CallbackLoader += (int p, ref LoaderCallback d) => progress.Add(p);
            int error;
            loader.Download(path, out error);
            File.Delete(path);
            Assert.Equal(0, error);
            Assert.Equal(7, progress.Count);                  // 7 data records
            Assert.Equal(100, progress.Last());
            // Sorting must leave the list unchanged, so the percentages never go down.
            Assert.Equal(progress.OrderBy(p => p), progress);

            loader.Download(path, out error);                 // the file is gone now
            // A missing file is reported through the error code; the test would fail if Download
            // threw instead.
            Assert.NotEqual(0, error);
        }
    }
}
