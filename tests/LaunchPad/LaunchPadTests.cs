// Tests of 008 ElsaviaComLaunchPad: each job of FormMain (as Program.Main runs it) from a click, checking which
// program it starts with which arguments. The programs come from the folder named by the registry value
// HKLM\Software\BrimeNia\ELSAVIA-COM\InstallPath, set here to this folder (where the build copies the launch pad,
// ElsaviaComClient.exe, ElsaviaRs485Configurator.exe and the ModbusRTUClient.exe stand-in); registry values are
// restored afterwards and every started process is killed by its id.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ElsaviaComLaunchPad;
using Microsoft.Win32;
using Xunit;

namespace ElsaviaCom.Tests.LaunchPad
{
    public class LaunchPadTests : IDisposable
    {
        const string InstallKey = @"Software\BrimeNia\ELSAVIA-COM";
        const string ModbusKey = @"Software\ModbusRTUClient"; // RegistryPath in the ModbusRTUClient.exe stand-in
        /// <summary>
        /// Dir is where the test assembly sits beside the launch pad and the programs it starts.
        /// </summary>
        static readonly string Dir = Path.GetDirectoryName(typeof(FormMain).Assembly.Location);
        // A trailing "/" keeps "<InstallPath>\X.exe" inside Dir for Mono (see the README).
        static readonly string InstallPath = Dir + "/";

        /// <summary>
        /// This sentinel separates "key absent" from "value absent" (null) when saving and
        /// restoring.
        /// </summary>
        static readonly object NoKey = new object();
        /// <summary>
        /// Field initializers run before the constructor, so the values are saved before being
        /// overwritten.
        /// </summary>
        readonly object _savedInstallPath = Get(Registry.LocalMachine, InstallKey, "InstallPath");
        readonly object _savedLastOpenfile = Get(Registry.CurrentUser, ModbusKey, "LastOpenfile");
        readonly string _log = Path.Combine(Path.GetTempPath(), "p008_" + Guid.NewGuid().ToString("N") + ".log");

        public LaunchPadTests()
        {
            Set(Registry.LocalMachine, InstallKey, "InstallPath", InstallPath);
            // Started processes inherit this variable, and ModbusRTUClient.exe logs its arguments
            // to this file.
            Environment.SetEnvironmentVariable("MODBUSRTUCLIENT_ARGS_LOG", _log);
        }

        public void Dispose()
        {
            Set(Registry.LocalMachine, InstallKey, "InstallPath", _savedInstallPath);
            Set(Registry.CurrentUser, ModbusKey, "LastOpenfile", _savedLastOpenfile);
            // File.Delete does not throw when the log was never written.
            File.Delete(_log);
        }

        static object Get(RegistryKey root, string path, string name)
        {
            using (var key = root.OpenSubKey(path))
                return key == null ? NoKey : key.GetValue(name);
        }

        // Sets a value, deletes it (null), or deletes the key (NoKey: it was not there before).
        static void Set(RegistryKey root, string path, string name, object value)
        {
            // With false, DeleteSubKey does not throw when the key is missing.
            if (value == NoKey) { root.DeleteSubKey(path, false); return; }
            using (var key = root.CreateSubKey(path))
            {
                // DeleteValue throws on a missing value, hence the check before it.
                if (value != null) key.SetValue(name, value);
                else if (key.GetValue(name) != null) key.DeleteValue(name);
            }
        }

        // Shows FormMain, clicks the named control, closes a message box the click opens (returning its caption
        // and text) and returns what ran: the command lines of the processes started with a file of Dir.
        static (List<string[]> started, string message) Click(string control, int waitMs = 10000)
        {
            // Snapshot first so only processes the click starts are counted.
            var before = Processes();
            string message = null;
            using (var form = new FormMain())
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // The timer ticks inside the message loop a message box runs, so closing it lets
                // the click return.
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (!f.InvokeRequired && !(f is FormMain))
                        {
                            // The private field is read by reflection. If it is absent, the text
                            // part comes out empty.
                            var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            message = f.Text + ": " + text?.GetValue(f);
                            f.Close();
                        }
                };
                form.Show();
                // DoEvents lets the form finish showing before the click.
                Application.DoEvents();
                timer.Start();
                var c = form.Controls[control];
                // LinkLabel has no PerformClick, so its protected OnLinkClicked is invoked with
                // the first link.
                if (c is LinkLabel link)
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                else
                    ((Button)c).PerformClick();
                timer.Stop();
                form.Close();
            }
            var started = new List<string[]>();
            // Poll every 250 ms until something starts or waitMs passes. With waitMs 0 nothing is
            // polled and the list stays empty.
            for (int t = 0; t < waitMs && started.Count == 0; t += 250)
            {
                Thread.Sleep(250);
                started = Processes().Where(p => !before.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            }
            return (started, message);
        }

        // Processes started as "<InstallPath>\\X.exe": pid -> arguments (argv[0] is mono).
        static Dictionary<int, string[]> Processes()
        {
            var found = new Dictionary<int, string[]>();
            // Processes are found through /proc, whose cmdline holds arguments separated by NULs.
            foreach (var d in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (!int.TryParse(Path.GetFileName(d), out int pid)) continue;
                    var args = File.ReadAllText(d + "/cmdline").TrimEnd('\0').Split('\0');
                    // The launch pad builds the path as "<InstallPath>\X.exe", and argv[1] holds
                    // it because argv[0] is mono.
                    if (args.Length > 1 && args[1].StartsWith(InstallPath + "\\")) found[pid] = args;
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return found;
        }

        // The one process the click started runs `exe` with `args`, is still running after a few seconds
        // (its window is up, it did not fail at start), and is then killed.
        static void AssertStartedAndKill(List<string[]> started, string exe, params string[] args)
        {
            Assert.Single(started);
            var cmd = started[0];
            // Look the pid up again by its exact command line.
            var pid = Processes().FirstOrDefault(p => p.Value.SequenceEqual(cmd)).Key;
            try
            {
                Assert.Equal(new[] { InstallPath + "\\" + exe }.Concat(args), cmd.Skip(1));
                // Still running after 3 s means the program did not fail at start.
                Thread.Sleep(3000);
                Assert.False(Process.GetProcessById(pid).HasExited);
            }
            finally
            {
                // GetProcessById throws ArgumentException once the process is gone.
                try { Process.GetProcessById(pid).Kill(); } catch (ArgumentException) { }
            }
        }

        // Clicks the control with the browser stand-in (stubs/browser/record-url) linked as <dir>/<url> on PATH,
        // the only way Mono 6.8's Process.Start(url) runs anything; returns the URLs it recorded.
        string ClickUrl(string control, string url, [CallerFilePath] string self = "")
        {
            var dir = Path.Combine(Path.GetTempPath(), "p008_urls_" + Guid.NewGuid().ToString("N"));
            // CallerFilePath locates the script from the source tree, not the build output.
            var script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(self), "../../stubs/browser/record-url"));
            // Wait for the script so the link exists before the click.
            Process.Start(new ProcessStartInfo("sh", $"\"{script}\" --link \"{dir}\" {url}") { UseShellExecute = false }).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepending makes the linked name found first on PATH.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            Environment.SetEnvironmentVariable("BROWSER_URL_LOG", _log);
            try
            {
                // Wait 0: the browser script lies outside Dir, so no process scan applies.
                Click(control, 0);
                // Wait up to 10 s for the log, then 250 ms more so its write is complete.
                for (int t = 0; t < 10000 && !File.Exists(_log); t += 250) Thread.Sleep(250);
                Thread.Sleep(250);
                return File.ReadAllText(_log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TriVibeClientStartsElsaviaComClient()
        {
            var (started, message) = Click("_btnElsaviaClient");
            Assert.Null(message);
            AssertStartedAndKill(started, "ElsaviaComClient.exe");
        }

        [Fact]
        public void TriVibeConfiguratorStartsElsaviaRs485Configurator()
        {
            var (started, message) = Click("_btnTriVibeConfiger");
            Assert.Null(message);
            AssertStartedAndKill(started, "ElsaviaRs485Configurator.exe");
        }

        [Fact]
        public void ModbusClientOpensTheLastOpenedFile()
        {
            // A bare file name: the launch pad prefixes "<InstallPath>\" to it.
            Set(Registry.CurrentUser, ModbusKey, "LastOpenfile", "demo.mbc");
            var (started, message) = Click("_btnModbusClient");
            AssertStartedAndKill(started, "ModbusRTUClient.exe", InstallPath + "\\demo.mbc");
            Assert.Equal(InstallPath + "\\demo.mbc" + Environment.NewLine, File.ReadAllText(_log));
        }

        [Fact]
        public void ModbusClientWithoutLastOpenedFileStartsWithoutArguments()
        {
            // null deletes the value while keeping the key.
            Set(Registry.CurrentUser, ModbusKey, "LastOpenfile", null);
            var (started, message) = Click("_btnModbusClient");
            AssertStartedAndKill(started, "ModbusRTUClient.exe");
        }

        [Fact]
        public void WithoutInstallPathAProgramButtonShowsTheErrorAndStartsNothing()
        {
            Set(Registry.LocalMachine, InstallKey, "InstallPath", null);
            // Nothing should start, so the whole 2 s wait runs before the check.
            var (started, message) = Click("_btnElsaviaClient", 2000);
            Assert.Empty(started);
            // Click joins the message box caption and text with ": ".
            Assert.Equal("ElsaviaCom Launch pad: Failed to read install path of ElsaviaCom system.\nPossible ElsaviaCom System is not installed.", message);
        }

        [Fact]
        public void WebPortalHandsItsUrlToTheBrowser()
        {
            Assert.Equal("https://www.portal.example\n", ClickUrl("_btnWebInterface", "https://www.portal.example"));
        }

        [Fact]
        public void VendorLinkHandsItsUrlToTheBrowser()
        {
            Assert.Equal("http://vendor.example\n", ClickUrl("_linkBrimeNia", "http://vendor.example"));
        }
    }
}
