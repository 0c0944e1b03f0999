/*
 * Starts the device executable under mono as a separate process. It serves Modbus TCP on a free
 * port and dumps its flash to files in a temporary folder. The port is read from the process's
 * first line of output. Each test builds a FirmwareUpgrader for RTU 2, runs Upgrade, and waits for
 * AfterUpgrade. One test checks the written image and its 64-byte header in flash_2.bin; the other
 * checks that an image outside the flash fails and nothing is written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalroRa.ElsaviaComDevice.Helpers;
using JaldaDor;
using JaldaDor.Helpers;
using Xunit;

namespace ElsaviaCom.Tests.Libs
{
    /// <summary>JaldaDor.FirmwareUpgrader over Modbus TCP against the device stand-in (bin/ElsaviaDevice.exe) and its bootloader.</summary>
    public sealed class FirmwareUpgraderTests : IDisposable
    {
        const uint FlashStart = 0x8000;     // the stand-in's chip geometry
        readonly string _dir = Path.Combine(Path.GetTempPath(), "libs_fw_" + Guid.NewGuid().ToString("N"));
        readonly Process _device;
        readonly int _port;

        public FirmwareUpgraderTests()
        {
            Directory.CreateDirectory(_dir);
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The search walks up from the test binaries to the folder holding the solution file;
            // if none is found, the fixed fallback path is used.
            while (root != null && !File.Exists(Path.Combine(root.FullName, "ElsaviaCom.slnx")))
                root = root.Parent;
            string exe = Path.Combine(root != null ? root.FullName : "/work/main", "bin", "ElsaviaDevice.exe");
            // The dump file name contains {unit}; the tests read flash_2.bin for RTU 2.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" --tcp 0 --flash-dump " + Path.Combine(_dir, "flash_{unit}.bin"))
            {
                UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true
            };
            _device = Process.Start(psi);
            // The read runs as a task with a 20 s wait, so a device process that prints nothing
            // cannot hang the test.
            var read = new System.Threading.Tasks.Task<string>(() => _device.StandardOutput.ReadLine());
            read.Start();
            Assert.True(read.Wait(20000) && read.Result != null && read.Result.Contains("127.0.0.1:"), "device stand-in did not start");
            _port = int.Parse(read.Result.Substring(read.Result.LastIndexOf(':') + 1).Trim());
        }

        public void Dispose()
        {
            // The process is killed only if it is still running; errors during teardown are
            // ignored.
            try { if (!_device.HasExited) { _device.Kill(); _device.WaitForExit(5000); } } catch (Exception) { }
            try { Directory.Delete(_dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// The one-element array hands the AfterUpgrade arguments out of the handler, and the event
        /// is set once they are stored.
        /// </summary>
        FirmwareUpgrader Upgrader(string hexPath, List<string> errors, ManualResetEventSlim after, AfterUpgradeEventArgs[] result)
        {
            var settings = new ConnectionSettings { IsModbusTcpClient = true, IPAddress = "127.0.0.1", TcpPort = _port, RtuNumber = 2,
                                                    ConnectionTimeout = 3000, ReadTimeout = 3000, WriteTimeout = 3000 };
            var upgrader = new FirmwareUpgrader { FirmwareType = FirmwareType.FIRMWARE, HexFilePath = hexPath, Rtu = 2, NewRtu = 2, CommSettings = settings };
            // The list is locked because the test reads it after AfterUpgrade, while the errors
            // come from the upgrader's handler.
            upgrader.UpgradeError += (s, e) => { lock (errors) errors.Add(e.Message); };
            upgrader.AfterUpgrade += (s, e) => { result[0] = e; after.Set(); };
            return upgrader;
        }

        [Fact]
        public void UpgradeWritesTheImageWithItsUaiibIntoTheFlash()
        {
            var image = new byte[1500];
            new Random(3).NextBytes(image);
            // The fixed seed 3 makes the image repeatable. The first 64 bytes are the header area,
            // which the test compares separately from the payload.
            for (int i = 0; i < 64; i++) image[i] = 0xFF;                    // room for the UAIIB header
            string hex = Hex.Write(image, (int)FlashStart);
            var errors = new List<string>();
            var after = new ManualResetEventSlim();
            var result = new AfterUpgradeEventArgs[1];

            // Upgrade returns before it is done, so the test waits up to 60 s for AfterUpgrade.
            Upgrader(hex, errors, after, result).Upgrade();
            Assert.True(after.Wait(60000), "no AfterUpgrade");
            File.Delete(hex);
            Assert.Empty(errors);
            Assert.False(result[0].IsFailed);

            byte[] flash = File.ReadAllBytes(Path.Combine(_dir, "flash_2.bin"));
            int s = (int)FlashStart;
            // The payload after the header must match exactly: 1500 - 64 = 1436 bytes from
            // FlashStart + 64.
            Assert.Equal(image.Skip(64), flash.Skip(s + 64).Take(image.Length - 64));
            Assert.Equal(0xA500FF5Au, BitConverter.ToUInt32(flash, s));                                   // signature
            // The image size is 1436, the payload alone without the header.
            Assert.Equal((uint)(image.Length - 64), BitConverter.ToUInt32(flash, s + 4));                 // image size
            // The image address is 0x8000 + 64 = 0x8040.
            Assert.Equal(FlashStart + 64, BitConverter.ToUInt32(flash, s + 12));                          // image address
            // The CRC at header offset 8 covers the 1436 payload bytes. The CRC at offset 62
            // covers header bytes 0–61.
            Assert.Equal(GalroRa.Modbus.ModbusCore.Crc16(flash, image.Length - 64, s + 64), BitConverter.ToUInt16(flash, s + 8));
            Assert.Equal(GalroRa.Modbus.ModbusCore.Crc16(flash, 62, s), BitConverter.ToUInt16(flash, s + 62));
        }

        [Fact]
        public void AnImageOutsideTheFlashRaisesUpgradeError()
        {
            // 256 bytes from 0x100 end at 0x200, far below FlashStart at 0x8000.
            string hex = Hex.Write(new byte[256], 0x100);                     // ends below the flash start
            var errors = new List<string>();
            var after = new ManualResetEventSlim();
            var result = new AfterUpgradeEventArgs[1];

            Upgrader(hex, errors, after, result).Upgrade();
            Assert.True(after.Wait(60000), "no AfterUpgrade");
            File.Delete(hex);
            Assert.True(result[0].IsFailed);
            Assert.Contains(errors, e => e.Contains("Nothing to write"));
            Assert.False(File.Exists(Path.Combine(_dir, "flash_2.bin")));     // nothing erased or written
        }
    }
}
