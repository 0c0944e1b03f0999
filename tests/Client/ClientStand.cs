using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Forms;
using ElsaviaCom.Tests.Device;
using ElsaviaDevice;
using Xunit;

namespace ElsaviaCom.Tests.Client
{
    /// <summary>
    /// ElsaviaComClient's main window as Program starts it, with the device stand-in (TCP on a free loopback port,
    /// or RTU on a socat pty pair) and the program's own Config.xml pointing at it (the previous file is put back).
    /// Everything runs on one STA thread of the test that pumps the window's messages.
    /// </summary>
    [CollectionDefinition("ElsaviaComClient", DisableParallelization = true)]
    public class ClientCollection { }

    /// <summary>
    /// One per test; Dispose puts back the config files and the synchronization context's control.
    /// </summary>
    public sealed class ClientStand : IDisposable
    {
        public readonly StandIn Stand = new StandIn();
        public FormMain Form;
        // the code's path (a literal file name with backslashes under plain Mono) and the same path mapped (MONO_IOMAP=all)
        static readonly string[] CfgPaths =
        {
            string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ElsaviaComClientConfig.AppFolder, ElsaviaComClientConfig.ConfigFileName),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ElsaviaComClientConfig.AppFolder, ElsaviaComClientConfig.ConfigFileName)
        };
        readonly string[] _savedCfg;
        PtyPair _pty;
        RtuServer _rtu;

        /// <summary>
        /// Null on a runtime without this field; both the swap and the restore are then skipped.
        /// </summary>
        static readonly FieldInfo InvokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic);
        readonly object _savedInvokeControl;

        public ClientStand(bool serial = false, bool airVibe = false, Action<ElsaviaComClientConfig> configure = null)
        {
            // Mono's WindowsFormsSynchronizationContext posts to one control made on the first thread that used it;
            // point it at this test's UI thread so the program's awaits continue here (put back in Dispose)
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            if (InvokeControl != null)
            {
                _savedInvokeControl = InvokeControl.GetValue(null);
                // CreateControl makes the handle on this thread, so invokes posted to it run in
                // this thread's message pump.
                var ctl = new Control();
                ctl.CreateControl();
                InvokeControl.SetValue(null, ctl);
            }
            Stand.Device.AirVibe = airVibe;
            // Read before cfg.Save overwrites them; null marks a file that did not exist and is
            // deleted in Dispose.
            _savedCfg = CfgPaths.Select(p => File.Exists(p) ? File.ReadAllText(p) : null).ToArray();
            var cfg = new ElsaviaComClientConfig(typeof(FormMain).Assembly);
            cfg.SetDefaults();
            cfg.ConnSettings.IPAddress = "127.0.0.1";
            cfg.ConnSettings.TcpPort = Stand.Port;
            // 3 s limits keep a failed connection well inside the test's time bound.
            cfg.ConnSettings.ReadTimeout = cfg.ConnSettings.WriteTimeout = cfg.ConnSettings.ConnectionTimeout = 3000;
            if (serial)
            {
                _pty = new PtyPair();
                // The RTU server serves one end of the pty pair; the client opens the other.
                _rtu = new RtuServer(Stand.Device, _pty.A);
                cfg.ConnSettings.IsModbusTcpClient = false;
                cfg.ConnSettings.SerialPortName = _pty.B;
            }
            // Applied before Save so FormMain loads the changes.
            configure?.Invoke(cfg);
            cfg.Save();

            Form = new FormMain();          // as Program.Main does
            Form.Show();
            // Lets Load and the startup messages run before the test acts.
            Pump(300);
        }

        public Unit Sensor => Stand.Device.Get(2);

        /// <summary>
        /// A wrong name makes GetField return null and GetValue throw.
        /// </summary>
        public T Get<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

        public object Call(string name, params object[] args) =>
            typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);

        public ElsaviaComClientConfig Cfg => Get<ElsaviaComClientConfig>("_Cfg");

        public GalroRa.ElsaviaComDevice.ElsaviaComDevice Device => Get<GalroRa.ElsaviaComDevice.ElsaviaComDevice>("_ElsaviaComDevice");

        /// <summary>Runs the window's messages for a while.</summary>
        public static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            // The short sleep keeps the loop from spinning while the window still gets its
            // messages.
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Runs the window's messages until the condition holds (false after the timeout).</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                if (condition()) return true;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // A final check, so a condition that becomes true at the deadline still counts.
            return condition();
        }

        /// <summary>
        /// While the action runs, answers the modal windows it opens, in order: each step acts once on the first
        /// visible window it matches (posted to that window, so a step may open the next modal window).
        /// </summary>
        public static void Answer(Action action, params (Func<Form, bool> match, Action<Form> act)[] steps)
        {
            int next = 0;
            Form seen = null;
            // A WinForms timer ticks on this thread only while messages are pumped, as in the
            // modal loop a dialog runs.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (next >= steps.Length) { timer.Stop(); return; }
                var step = steps[next];
                // The last open form is the one opened most recently.
                var dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !(f is FormMain));   // the topmost window
                // The same window on two ticks in a row gives it at least 100 ms to load before it
                // is answered.
                bool settled = dlg != null && dlg == seen;      // shown (and loaded) since the last tick
                seen = dlg;
                if (!settled || !step.match(dlg)) return;
                next++;
                // Reset so the next step also waits for its window to settle, even if it is the
                // same form.
                seen = null;
                // Posted so the tick returns at once; act may open a modal window whose own loop
                // keeps the timer ticking.
                dlg.BeginInvoke((Action)(() => step.act(dlg)));
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            // Steps left unanswered fail the test even though the action returned.
            if (next < steps.Length) throw new InvalidOperationException($"dialog step {next} was not reached");
        }

        public static (Func<Form, bool>, Action<Form>) On<T>(Action<T> act) where T : Form => (f => f is T, f => act((T)f));

        /// <summary>Answers a message box by the button with this text.</summary>
        public static (Func<Form, bool>, Action<Form>) OnMessageBox(string button) =>
            (f => f.GetType().Name == "MessageBoxForm", f => Buttons(f).First(b => b.Text.Replace("&", "") == button).PerformClick());

        /// <summary>Answers a file dialog with this full path and its Open/Save button.</summary>
        public static (Func<Form, bool>, Action<Form>) OnFileDialog(string path) =>
            (f => f.GetType().FullName.Contains("CommonDialog"), f =>
            {
                // The exact type test skips ComboBox subclasses; the editable box is the file name
                // field.
                var nameBox = f.Controls.OfType<ComboBox>().First(cb => cb.GetType() == typeof(ComboBox) && cb.DropDownStyle == ComboBoxStyle.DropDown);
                nameBox.Text = path;
                Buttons(f).First(b => b.Text == "Open" || b.Text == "Save" || b.Text == "&Open" || b.Text == "&Save").PerformClick();
            });

        /// <summary>
        /// Recurses through nested containers.
        /// </summary>
        static IEnumerable<Button> Buttons(Control c) =>
            c.Controls.OfType<Button>().Concat(c.Controls.Cast<Control>().SelectMany(Buttons));

        /// <summary>
        /// Searches all descendants; [0] throws when the name is absent.
        /// </summary>
        public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        /// <summary>Closes the window (which saves the config) and starts a new one, as a restart of the program.</summary>
        public void Restart()
        {
            CloseForm();
            Form = new FormMain();
            Form.Show();
            Pump(300);
        }

        public static void Click(Form form, string buttonName) => ((Button)form.Controls.Find(buttonName, true)[0]).PerformClick();

        /// <summary>Connects through the toolbar and FormConnect (its OK), then waits until data was received.</summary>
        public void Connect()
        {
            Answer(() => Get<ToolStripButton>("toolStripConnect").PerformClick(), On<FormConnect>(f => Click(f, "_btnOK")));
            // Both the serial and an acceleration must be shown; the error quotes the last 8
            // messages.
            if (!WaitFor(() => Get<Label>("ctrlSerialNumber").Text.Length > 0 && Get<Label>("_ctrlXAccel").Text.Length > 0, 30000))
                throw new TimeoutException("no data after connecting: " + string.Join(" | ", Messages().Skip(Math.Max(0, Messages().Count - 8))));
        }

        /// <summary>Closes the window and waits until it is closed (FormClosed saves the config), as the program ends.</summary>
        void CloseForm()
        {
            bool closed = false;
            // Subscribed before Close so the event cannot be missed.
            Form.FormClosed += (s, e) => closed = true;
            Form.Close();
            // Waits at most 5 s; the outcome is not checked.
            WaitFor(() => closed, 5000);
            Form.Dispose();
            Pump(100);
        }

        public List<string> Messages() =>
            Get<System.Collections.IList>("_MessageBuffer").Cast<object>().Select(m => (string)m.GetType().GetProperty("Text").GetValue(m)).ToList();

        public void Dispose()
        {
            try
            {
                if (Device != null)
                {
                    Get<ToolStripButton>("toolStripDisconnect").PerformClick();
                    Pump(2000);     // the polling thread ends (it shares the signal processing's static settings with the next test)
                }
                CloseForm();
            }
            finally
            {
                _rtu?.Dispose();
                _pty?.Dispose();
                Stand.Dispose();
                // Restored only after the form is closed.
                if (InvokeControl != null) InvokeControl.SetValue(null, _savedInvokeControl);
                // Each path gets its earlier text back, or is deleted if it did not exist before.
                for (int i = 0; i < CfgPaths.Length; i++)
                    if (_savedCfg[i] != null) File.WriteAllText(CfgPaths[i], _savedCfg[i]);
                    else if (File.Exists(CfgPaths[i])) File.Delete(CfgPaths[i]);
            }
        }

        /// <summary>Runs a test body on its own STA thread (as the program's UI thread), bounded in time.</summary>
        public static void RunSta(Action body, int timeoutMs = 120000)
        {
            Exception error = null;
            // The exception is caught here and rethrown on the calling thread, where xUnit sees
            // it.
            var t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive after a timeout.
            t.IsBackground = true;
            t.Start();
            if (!t.Join(timeoutMs)) throw new TimeoutException("test body did not finish");
            // The original exception is kept as the inner exception with its stack trace.
            if (error != null) throw new Exception(error.Message, error);
        }
    }
}
