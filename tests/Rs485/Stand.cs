using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalroRa.Modbus;

namespace ElsaviaCom.Tests.Rs485
{
    /// <summary>
    /// The device stand-in (bin/ElsaviaDevice.exe) on a free TCP port of 127.0.0.1 and, through a socat pty pair, on a
    /// serial port the configurator lists (/dev/ttyUSB6xx). Its flash is dumped to a temp file per unit.
    /// The configurator's Config.xml is saved on start and put back on Dispose.
    /// </summary>
    public sealed class Stand : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly int Port;
        public readonly string SerialPort;
        readonly string _devicePty, _dir;
        readonly Process _device, _socat;
        // The configurator's own Config.xml path (Configuration.LoadConfig/SaveConfig build it the same way).
        static readonly string ConfigDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ElsaviaRS485Configurator";
        static readonly string ConfigFile = ConfigDir + "\\Config.xml";
        /// <summary>
        /// Holds the bytes of Config.xml as they were before the tests, or null when there was no
        /// file; Dispose writes them back.
        /// </summary>
        readonly byte[] _savedConfig;
        readonly bool _configDirExisted;

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "ElsaviaCom.slnx")))
                dir = dir.Parent;
            // Falls back to a fixed path when no parent folder holds the solution file.
            return dir != null ? dir.FullName : "/work/main";
        }

        public Stand()
        {
            // Captured before any test writes the file, so Dispose can undo both the file and the
            // folder.
            _configDirExisted = Directory.Exists(ConfigDir);
            if (File.Exists(ConfigFile))
                _savedConfig = File.ReadAllBytes(ConfigFile);

            // The process id plus the tick count keeps separate runs from sharing a folder.
            _dir = Path.Combine(Path.GetTempPath(), "rs485_" + Process.GetCurrentProcess().Id + "_" + Environment.TickCount);
            Directory.CreateDirectory(_dir);
            _devicePty = Path.Combine(_dir, "device");
            var rnd = new Random();
            // Next(10, 99) gives 10 to 98, so names run from /dev/ttyUSB610 to /dev/ttyUSB698; a
            // name that already exists is drawn again.
            do SerialPort = "/dev/ttyUSB6" + rnd.Next(10, 99); while (File.Exists(SerialPort));
            _socat = Start("socat", "pty,raw,echo=0,link=" + _devicePty + " pty,raw,echo=0,link=" + SerialPort);
            // socat creates its links while it starts up, and both must exist before the device
            // can open its end.
            if (!SpinWait.SpinUntil(() => File.Exists(_devicePty) && File.Exists(SerialPort), 10000))
                throw new InvalidOperationException("socat made no pty pair");

            _device = Start("mono", "\"" + Path.Combine(Root, "bin", "ElsaviaDevice.exe") + "\" --tcp 0 --rtu " + _devicePty +
                                    " --loader-window 4000 --flash-dump " + Path.Combine(_dir, "flash_{unit}.bin"));
            // Reading starts after the process has started, but redirected output waits in the
            // pipe, so early lines are not lost.
            var portLine = new TaskCompletionLine(_device);
            string line = portLine.Wait("Modbus TCP on 127.0.0.1:", 20000);
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1).Trim());
            // Waiting for the RTU line as well means the serial side is up before any test runs.
            portLine.Wait("Modbus RTU on", 10000);
        }

        static Process Start(string file, string args)
        {
            var psi = new ProcessStartInfo(file, args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            };
            // Child processes do not inherit any library preloaded into the test process.
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            return Process.Start(psi);
        }

        /// <summary>Reads holding registers of one unit of the stand-in over Modbus TCP.</summary>
        public List<int> Read(int unit, int reg, int count)
        {
            // The cast to byte keeps the unit within 0 to 255. A new connection is made for each
            // call and closed in finally, even when the read throws.
            var c = new ModbusTcpClient((byte)unit, "127.0.0.1", Port) { ReadTimeout = 3000, ConnectTimeout = 3000 };
            c.Connect();
            try { return c.ReadBatchRegisters(reg, count); }
            finally { c.Disconnect(); }
        }

        public float ReadFloat(int unit, int reg)
        {
            var c = new ModbusTcpClient((byte)unit, "127.0.0.1", Port) { ReadTimeout = 3000, ConnectTimeout = 3000 };
            c.Connect();
            // Reads one float across two registers in CDAB word order, the same order WriteFloat
            // uses.
            try { return c.ReadRegister(reg, FloatValueFormat.CdabSwapped); }
            finally { c.Disconnect(); }
        }

        public void Write(int unit, int reg, params int[] values)
        {
            var c = new ModbusTcpClient((byte)unit, "127.0.0.1", Port) { ReadTimeout = 3000, ConnectTimeout = 3000 };
            c.Connect();
            try { c.WriteBatchRegister(reg, values.ToList()); }
            finally { c.Disconnect(); }
        }

        public void WriteFloat(int unit, int reg, float value)
        {
            var c = new ModbusTcpClient((byte)unit, "127.0.0.1", Port) { ReadTimeout = 3000, ConnectTimeout = 3000 };
            c.Connect();
            try { c.WriteBatchRegister(reg, new List<float> { value }, FloatValueFormat.CdabSwapped); }
            finally { c.Disconnect(); }
        }

        /// <summary>The stand-in's flash of one unit, or null when nothing was written to it.</summary>
        public byte[] Flash(int unit)
        {
            string f = Path.Combine(_dir, "flash_" + unit + ".bin");
            // The dump file appears only after the device writes to that unit's flash.
            return File.Exists(f) ? File.ReadAllBytes(f) : null;
        }

        public string TempFile(string name) { return Path.Combine(_dir, name); }

        public void Dispose()
        {
            // Each process is killed inside its own try, so a failure on one still lets the other
            // and the rest of the cleanup run.
            foreach (var p in new[] { _device, _socat })
                try { if (!p.HasExited) { p.Kill(); p.WaitForExit(5000); } } catch (Exception) { }
            try { File.Delete(SerialPort); } catch (Exception) { }                    // socat leaves its links when killed
            try
            {
                // Restores the saved bytes; when there were none, removes the file the tests
                // created.
                if (_savedConfig != null) File.WriteAllBytes(ConfigFile, _savedConfig);
                else if (File.Exists(ConfigFile)) File.Delete(ConfigFile);
                // The folder is removed only if the tests created it; a folder that is not empty
                // makes Delete throw, and that exception is swallowed.
                if (!_configDirExisted && Directory.Exists(ConfigDir)) Directory.Delete(ConfigDir);
            }
            catch (Exception) { }
            // The recursive delete removes the flash dumps, the HEX files and the device pty link
            // with the folder.
            try { Directory.Delete(_dir, true); } catch (Exception) { }
        }

        /// <summary>Collects a process's output lines and waits for one that holds a text.</summary>
        sealed class TaskCompletionLine
        {
            readonly List<string> _lines = new List<string>();
            public TaskCompletionLine(Process p)
            {
                // Both streams go into one list under a lock, since the events arrive on other
                // threads; the null Data at end of stream is skipped.
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
            }
            public string Wait(string text, int ms)
            {
                string found = null;
                // Searches every line seen so far, not only new ones, so the second Wait finds a
                // line that arrived before it was called.
                SpinWait.SpinUntil(() => { lock (_lines) found = _lines.FirstOrDefault(l => l.Contains(text)); return found != null; }, ms);
                // On timeout the message lists everything the device printed, to show why the line
                // never came.
                if (found == null)
                    lock (_lines) throw new InvalidOperationException("device stand-in: no '" + text + "' in: " + string.Join(" | ", _lines));
                return found;
            }
        }
    }
}
