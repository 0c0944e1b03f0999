// Jobs of 002 TriVibeConfigurator, each run from Program's start (a child process, see Stand.cs) against the device
// stand-in over a serial pty; results are read back from the stand-in's registers.
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace TriVibeTests
{
    /// <summary>
    /// Each test builds a fresh Stand, may seed the device's registers over Modbus TCP, runs one
    /// named script in a child process and then checks registers or the device's flash dump. Block
    /// and Limits build and read the sensor's 10-word alarm blocks. WriteHex writes an Intel HEX
    /// file of seeded random data into the stand's directory and returns the same bytes, so the
    /// firmware tests can compare them with the flash dump.
    /// </summary>
    public class TriVibeConfiguratorTests
    {
        /// <summary>
        /// As a limit, +Off means no upper limit and -Off means no lower one; the AlarmInfo test
        /// expects an empty low limit to come back as -Off.
        /// </summary>
        static readonly float Off = 1000000f;                                       // Config.InvalidAlarmValueHigh

        /// <summary>Alarm block of the DB sensor: axis, type, low, high, highhigh, hysteresis (ABCD floats).</summary>
        static int[] Block(int src, int type, float low, float high, float hh, float hyst)
        {
            // Ten words are produced: source, type, then four floats of two words each; Block(1,
            // 1, -Off, 0.2f, Off, 0) is axis 1, type 1, no low limit, high 0.2, no highhigh and no
            // hysteresis.
            return new[] { src, type }.Concat(new[] { low, high, hh, hyst }.SelectMany(Stand.Words)).ToArray();
        }

        /// <summary>
        /// The floats sit at words 2, 4, 6 and 8 of a block, in the order low, high, highhigh,
        /// hysteresis.
        /// </summary>
        static float[] Limits(int[] r) { return new[] { Stand.Float(r, 2), Stand.Float(r, 4), Stand.Float(r, 6), Stand.Float(r, 8) }; }

        [Fact]
        public void Connect_ReadsBothConfigurations_PollsLiveData_AndReconnects()
        {
            using (var s = new Stand())
            {
                // The seeded axis-1 high limit of 0.2 is what the Connect script expects to see as
                // "0.20 ips (RMS)".
                Stand.Write(s.Tcp, 253, 40313, Block(1, 1, -Off, 0.2f, Off, 0));
                Stand.Write(s.Tcp, 252, 40043, 0, 0x1000);                          // relay 1: Axis1 Velocity High
                s.Run("Connect");
            }
        }

        [Fact]
        public void AlarmInfo_RefusesOutOfRangeTripDelay_ThenWritesTypesLimitsAndUnitsToSensor()
        {
            using (var s = new Stand())
            {
                s.Run("AlarmInfo");
                // 40312 holds the trip delay: 7 is the value accepted after 20 was refused.
                Assert.Equal(7, Stand.Regs(s.Tcp, 253, 40312, 1)[0]);
                // The blocks lie 10 registers apart: axis 1 at 40313, axis 2 at 40323 and
                // temperature at 40343.
                int[] axis1 = Stand.Regs(s.Tcp, 253, 40313, 10), temp = Stand.Regs(s.Tcp, 253, 40343, 10);
                Assert.Equal(new[] { 1, 1 }, axis1.Take(2));
                // Rounding to 4 places removes float noise left by the unit conversions.
                Assert.Equal(new[] { 0.1f, 0.3f, 0.6f, 0f }, Limits(axis1).Select(v => (float)Math.Round(v, 4)));
                // °F in the program, °C on the sensor; Metric shows whole degrees, so 170 °F (76.7 °C) went back as 77 °C
                Assert.Equal(new[] { 4, 4 }, temp.Take(2));
                // 140 °F became 60 °C; the empty low limit became -Off; a 2 °F hysteresis, which
                // is 1.1 °C, went back as 1.
                Assert.Equal(new[] { -Off, 60f, 77f, 1f }, Limits(temp).Select(v => (float)Math.Round(v, 3)));
                Assert.Equal(new[] { 0, 0 }, Stand.Regs(s.Tcp, 253, 40323, 2));     // axis 2 stays disabled
            }
        }

        [Fact]
        public void LiveData_InMetric_IsShownInTheLimitsUnits()
        {
            using (var s = new Stand())
            {
                Stand.Write(s.Tcp, 253, 40313, Block(1, 1, -Off, 0.2f, Off, 0));
                Stand.Write(s.Tcp, 253, 40343, Block(4, 4, -Off, 60f, Off, 1f));
                Stand.Write(s.Tcp, 252, 40043, 0x8, 0x1000);                        // relay 1: Axis1 Velocity High, Temperature High
                s.Run("LiveMetric");
            }
        }

        [Fact]
        public void Relays_AddAndDeleteConditions_StartupDelay_And4To20mAOutput()
        {
            using (var s = new Stand())
            {
                // Axis 1 gets both a High and a HighHigh limit, and the Relays script expects
                // exactly those two axis-1 conditions to be offered.
                Stand.Write(s.Tcp, 253, 40313, Block(1, 1, -Off, 0.3f, 0.6f, 0));
                s.Run("Relays");
            }
        }

        [Fact]
        public void ProgramSensor_WritesAndSavesBothConfigurations()
        {
            using (var s = new Stand())
            {
                s.Run("ProgramSensor");
                // 12 and 3.25 are the startup delay and the 20 mA level that the script types
                // before pressing Program.
                Assert.Equal(12, Stand.Regs(s.Tcp, 252, 40041, 1)[0]);
                Assert.Equal(3.25f, Stand.Float(Stand.Regs(s.Tcp, 252, 40051, 2), 0));
                Assert.Equal(45556, Stand.Regs(s.Tcp, 252, 40002, 1)[0]);           // TriVibe: save to flash
                Assert.Equal(42075, Stand.Regs(s.Tcp, 253, 40002, 1)[0]);           // sensor: save alarms
            }
        }

        /// <summary>An image for the stand-in's flash (0x8000..): 64 bytes left for the UAIIB, then data.</summary>
        static byte[] WriteHex(string path, int length)
        {
            var data = new byte[length];
            new Random(7).NextBytes(data);
            // The first 64 bytes are set to 0xFF; the tests compare only what follows them.
            for (int i = 0; i < 64; i++) data[i] = 0xFF;
            using (var w = new StreamWriter(path))
            {
                // Each record carries 16 bytes, so length must be a multiple of 16; the callers
                // pass 1024, 1536 and 8192.
                for (int off = 0; off < length; off += 16)
                {
                    // The checksum covers the byte count, both address bytes, record type 0 and
                    // the data; for address 0x8000 it starts at 16 + 0x80 + 0 = 144.
                    int addr = 0x8000 + off, sum = 16 + (addr >> 8) + (addr & 0xFF);
                    string line = string.Format(":10{0:X4}00", addr);
                    for (int i = 0; i < 16; i++) { line += data[off + i].ToString("X2"); sum += data[off + i]; }
                    // (-sum) & 0xFF is the two's complement of the low byte, so all bytes of a
                    // record add up to 0 modulo 256.
                    w.WriteLine(line + ((-sum) & 0xFF).ToString("X2"));
                }
                // This is the end-of-file record.
                w.WriteLine(":00000001FF");
            }
            return data;
        }

        [Fact]
        public void FirmwareUpdate_LeavesTheImageInTheBoardsFlashAndRunsIt()
        {
            using (var s = new Stand())
            {
                // 1536 bytes make 96 data records.
                byte[] image = WriteHex(s.Dir + "/fw.hex", 1536);
                s.Run("FirmwareUpdate", 180000);
                byte[] flash = File.ReadAllBytes(s.Dir + "/flash_252.bin");
                Assert.Equal(0xA500FF5Au, BitConverter.ToUInt32(flash, 0x8000));    // UAIIB written last
                // The dump is indexed by flash address, so the image's data after its 64-byte
                // header is at 0x8040.
                Assert.Equal(image.Skip(64), flash.Skip(0x8040).Take(image.Length - 64));
                Assert.Equal(0x0105, Stand.Regs(s.Tcp, 252, 40001, 1)[0]);          // application runs again
            }
        }

        [Fact]
        public void FirmwareUpdate_ReachesTheDbSensorThroughTheBoardsMasterMode()
        {
            using (var s = new Stand())
            {
                byte[] image = WriteHex(s.Dir + "/fw.hex", 1024);
                s.Run("FirmwareUpdateSensor", 180000);
                // The sensor's flash goes to its own dump, flash_253.bin.
                byte[] flash = File.ReadAllBytes(s.Dir + "/flash_253.bin");
                Assert.Equal(0xA500FF5Au, BitConverter.ToUInt32(flash, 0x8000));
                Assert.Equal(image.Skip(64), flash.Skip(0x8040).Take(image.Length - 64));
                Assert.Equal(0, Stand.Regs(s.Tcp, 252, 40013, 1)[0]);              // master mode released
            }
        }

        [Fact]
        public void FirmwareUpdate_CancelStopsBeforeTheImageIsComplete()
        {
            using (var s = new Stand())
            {
                // An 8192-byte image makes the write last long enough for the script to cancel in
                // the middle.
                WriteHex(s.Dir + "/fw.hex", 8192);
                s.Run("FirmwareCancel", 180000);
                byte[] flash = File.ReadAllBytes(s.Dir + "/flash_252.bin");
                Assert.Equal(0xFFFFFFFFu, BitConverter.ToUInt32(flash, 0x8000));    // no UAIIB: image not valid
            }
        }

        [Fact]
        public void SerialNumber_StopsAtThePasswordGate_FormSerialWritesTheNumber()
        {
            using (var s = new Stand())
            {
                s.Run("SerialNumber");
                // 424242 is stored as a high word and a low word: 424242 >> 16 = 6 and 424242 &
                // 0xFFFF = 31026.
                Assert.Equal(new[] { 424242 >> 16, 424242 & 0xFFFF }, Stand.Regs(s.Tcp, 252, 40039, 2));
            }
        }

        [Fact]
        public void About_ShowsTheAssemblyAttributes()
        {
            // All the checks for this job run inside the script.
            using (var s = new Stand())
                s.Run("About");
        }
    }
}
