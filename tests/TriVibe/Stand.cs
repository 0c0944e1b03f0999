// Test harness for 002 TriVibeConfigurator: a socat pty pair (one end linked as /dev/ttyUSBn, so that
// SerialPort.GetPortNames lists it), the device stand-in (stubs/ElsaviaDevice: TriVibe board 252 + DB sensor 253,
// RTU on the pty, Modbus TCP on 127.0.0.1 for reading results back), and a child mono process that runs
// TriVibeConfigurator's Program.Main with the pty shim preloaded (Mono's SerialPort needs it on a pty and
// LD_PRELOAD only works from a process start) while a script from TriVibeScripts drives the forms.
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using GalroRa.Modbus;

namespace TriVibeTests
{
    /// <summary>
    /// Sets up, for one test, a socat pseudo-terminal pair and a device process that serves Modbus
    /// RTU on one end of the pair and Modbus TCP on a loopback port, then runs scripted jobs in
    /// child mono processes against the other end. The constructor starts socat, waits for both
    /// links, starts the device and reads its TCP port from its first output line; Run needs the
    /// resulting Port, Tcp and Dir. Static helpers read and write the device's registers over TCP,
    /// addressing unit 252 first, and convert floats to and from register pairs. Dispose stops the
    /// device before socat, then removes the port link and the temporary directory.
    /// </summary>
    public sealed class Stand : IDisposable
    {
        /// <summary>
        /// The path comes from CallerFilePath, which is fixed at compile time, so Root points two
        /// folders above this source file's folder and needs the source tree to still be at that
        /// place.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", ".."));
        static string Here([CallerFilePath] string f = "") { return f; }
        /// <summary>
        /// The lock makes parallel tests in one process share one compiled launcher instead of each
        /// building its own.
        /// </summary>
        static readonly object LauncherLock = new object();
        static string _Launcher;

        public readonly string Dir, Port;
        public readonly int Tcp;
        readonly Process _Socat, _Device;

        public Stand()
        {
            // Each stand gets its own random directory, so parallel tests keep their pty link and
            // flash dumps apart.
            Dir = Path.Combine(Path.GetTempPath(), "trivibe_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Dir);
            var rnd = new Random();
            // Random.Next(100, 999) excludes its upper bound, so names run from ttyUSB100 to
            // ttyUSB998; the loop tries again while a file of that name exists.
            do Port = "/dev/ttyUSB" + rnd.Next(100, 999); while (File.Exists(Port));
            // One pty end is linked inside Dir for the device and the other at Port for the
            // program; raw with echo=0 passes bytes through unchanged.
            _Socat = Start("socat", $"pty,raw,echo=0,link={Dir}/dev pty,raw,echo=0,link={Port}", null);
            // Both links have to exist before the device opens its end and before any job looks
            // for Port.
            Wait(() => File.Exists(Dir + "/dev") && File.Exists(Port), 5000, "socat pty pair");
            // With --tcp 0 the device picks its own port; the doubled braces put a literal {unit}
            // into the path, and the tests later open flash_252.bin and flash_253.bin in Dir.
            _Device = Start("mono", $"{Root}/bin/ElsaviaDevice.exe --tcp 0 --rtu {Dir}/dev --flash-dump {Dir}/flash_{{unit}}.bin", null);
            var m = Regex.Match(ReadLineTimeout(_Device, 20000) ?? "", @"127\.0\.0\.1:(\d+)");
            if (!m.Success) throw new Exception("device stand-in did not start");
            Tcp = int.Parse(m.Groups[1].Value);
        }

        /// <summary>Runs TriVibeScripts.&lt;job&gt; in a child process; returns its output, fails the test on a bad exit.</summary>
        public string Run(string job, int timeoutMs = 90000)
        {
            // Written as NAME=value; Start splits it at the first '='.
            string env = "LD_PRELOAD=" + Root + "/bin/libptyshim.so";
            // CodeBase gives the assembly's build location, and the launcher resolves the
            // dependencies it needs from that folder.
            string dll = new Uri(typeof(Stand).Assembly.CodeBase).LocalPath;       // not the shadow copy
            // In the launcher and in TriVibeScripts.Run these become a[0]..a[6]: dll, type,
            // method, job, port, TCP port, directory.
            var p = Start("mono", $"{Launcher()} \"{dll}\" TriVibeTests.TriVibeScripts Run {job} {Port} {Tcp} {Dir}", env);
            // Both streams are drained asynchronously before any wait, so a child that fills one
            // pipe is never blocked waiting for a reader.
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            // Killing the child on timeout closes its pipes, which lets the pending reads complete
            // so their partial output can go into the message.
            if (!p.WaitForExit(timeoutMs)) { Kill(p); throw new Exception(job + " timed out:\n" + output.Result + err.Result); }
            p.WaitForExit();
            // The script exits with 1 on any exception, so a nonzero code fails the test with both
            // outputs attached.
            if (p.ExitCode != 0) throw new Exception(job + " failed:\n" + output.Result + err.Result);
            return output.Result;
        }

        /// <summary>A child entry point: loads the test assembly and calls a static method (compiled once with mcs).</summary>
        static string Launcher()
        {
            lock (LauncherLock)
            {
                if (_Launcher != null) return _Launcher;
                // The process id in the name keeps concurrent test processes from overwriting each
                // other's launcher.
                string exe = Path.Combine(Path.GetTempPath(), "trivibe_launcher_" + Process.GetCurrentProcess().Id + ".exe");
                var cp = new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe };
                // The launcher loads a[0], resolves missing assemblies from that file's folder as
                // .dll or .exe, and calls static method a[2] of type a[1] with the whole argument
                // array; the doubled quotes are literal quotes inside the verbatim string.
                var res = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(cp, @"
using System; using System.IO; using System.Reflection;
static class Launcher {
  [STAThread] static void Main(string[] a) {
    string dir = Path.GetDirectoryName(Path.GetFullPath(a[0]));
    AppDomain.CurrentDomain.AssemblyResolve += (s, e) => {
      foreach (var ext in new[] { "".dll"", "".exe"" }) {
        string p = Path.Combine(dir, new AssemblyName(e.Name).Name + ext);
        if (File.Exists(p)) return Assembly.LoadFrom(p);
      }
      return null;
    };
    Assembly.LoadFrom(a[0]).GetType(a[1]).GetMethod(a[2]).Invoke(null, new object[] { a });
  }
}");
                if (res.Errors.HasErrors) throw new Exception("launcher: " + string.Join("\n", res.Errors.Cast<CompilerError>()));
                // Errors are swallowed because the file may still be locked or already removed.
                EventHandler remove = (s, e) => { try { File.Delete(exe); } catch (Exception) { } };
                AppDomain.CurrentDomain.DomainUnload += remove;
                AppDomain.CurrentDomain.ProcessExit += remove;
                return _Launcher = exe;
            }
        }

        // ---- the stand-in's registers over Modbus TCP ----

        public static int[] Regs(int tcp, int unit, int addr, int count)
        {
            // The client always starts on unit 252; reaching unit 253 means writing to the board
            // first and then switching Rtu.
            using (var c = new ModbusTcpClient((byte)252, "127.0.0.1", tcp))
            {
                c.Connect();
                // Writing 30 to the board's register 40013 happens before switching to unit 253;
                // unlike Write, Regs does not set 40013 back to 0 afterwards.
                if (unit == 253) c.WriteRegister(40013, 30);             // the DB sensor answers in master mode only
                c.Rtu = (byte)unit;
                return c.ReadBatchRegisters(addr, count).ToArray();
            }
        }

        public static void Write(int tcp, int unit, int addr, params int[] values)
        {
            using (var c = new ModbusTcpClient((byte)252, "127.0.0.1", tcp))
            {
                c.Connect();
                if (unit == 253) c.WriteRegister(40013, 30);
                c.Rtu = (byte)unit;
                // Each value goes to the next address: Write(tcp, 252, 40043, 0, 0x1000) sets
                // 40043 to 0 and 40044 to 0x1000.
                for (int i = 0; i < values.Length; i++) c.WriteRegister(addr + i, values[i]);
                // The Rtu is switched back to 252 because register 40013 belongs to the board, not
                // the sensor.
                if (unit == 253) { c.Rtu = 252; c.WriteRegister(40013, 0); }
            }
        }

        /// <summary>
        /// r[i] is the high word and r[i+1] the low word; the uint bits are reinterpreted as a
        /// float, so words 0x3F80 and 0x0000 give 1.0f.
        /// </summary>
        public static float Float(int[] r, int i) { return BitConverter.ToSingle(BitConverter.GetBytes((uint)(r[i] << 16 | r[i + 1])), 0); }
        /// <summary>
        /// This is the inverse of Float: 2.5f has bits 0x40200000, which gives { 0x4020, 0x0000 }.
        /// </summary>
        public static int[] Words(float f) { uint b = BitConverter.ToUInt32(BitConverter.GetBytes(f), 0); return new[] { (int)(b >> 16), (int)(b & 0xFFFF) }; }

        // ---- processes ----

        static Process Start(string file, string args, string env)
        {
            // Shell execute is turned off, which redirection and a custom environment both need.
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // The value is everything after the first '=', so it may itself contain '='.
            if (env != null) psi.EnvironmentVariables[env.Split('=')[0]] = env.Substring(env.IndexOf('=') + 1);
            return Process.Start(psi);
        }

        static string ReadLineTimeout(Process p, int ms)
        {
            var t = p.StandardOutput.ReadLineAsync();
            // On timeout the read task is left running and null is returned.
            return t.Wait(ms) ? t.Result : null;
        }

        public static void Wait(Func<bool> cond, int ms, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                // The condition is checked every 50 ms; once ms has passed, the what text becomes
                // the TimeoutException message.
                if (sw.ElapsedMilliseconds > ms) throw new TimeoutException(what);
                Thread.Sleep(50);
            }
        }

        static void Kill(Process p)
        {
            try
            {
                if (p.HasExited) return;
                // A SIGTERM is sent first so the process can shut down on its own; after 2 s Kill
                // forces it, and any error, such as the process already being gone, is ignored.
                Process.Start("kill", "-TERM " + p.Id).WaitForExit(2000);
                if (!p.WaitForExit(2000)) p.Kill();
                p.WaitForExit(2000);
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            // The device is stopped before socat so it never sees its pty vanish while still
            // running.
            Kill(_Device);
            Kill(_Socat);
            // The Port link is deleted in case socat left it behind.
            try { File.Delete(Port); } catch (Exception) { }
            try { Directory.Delete(Dir, true); } catch (Exception) { }
        }
    }
}
