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

namespace ElsaviaCom.Tests.Client
{
    /// <summary>
    /// ElsaviaComClient's main window as Program starts it, with the device stand-in (TCP on a free loopback port,
    /// or RTU on a socat pty pair) and the program's own Config.xml pointing at it (the previous file is put back).
    /// Everything runs on one STA thread of the test that pumps the window's messages.
    /// </summary>
    public sealed class ClientStand : IDisposable
    {
        public readonly StandIn Stand = new StandIn();
        public FormMain Form;
        readonly string _cfgPath = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            ElsaviaComClientConfig.AppFolder, ElsaviaComClientConfig.ConfigFileName);
        readonly string _savedCfg;
        PtyPair _pty;
        RtuServer _rtu;

        public ClientStand(bool serial = false, bool airVibe = false, Action<ElsaviaComClientConfig> configure = null)
        {
            Stand.Device.AirVibe = airVibe;
            _savedCfg = File.Exists(_cfgPath) ? File.ReadAllText(_cfgPath) : null;
            var cfg = new ElsaviaComClientConfig(typeof(FormMain).Assembly);
            cfg.SetDefaults();
            cfg.ConnSettings.IPAddress = "127.0.0.1";
            cfg.ConnSettings.TcpPort = Stand.Port;
            cfg.ConnSettings.ReadTimeout = cfg.ConnSettings.WriteTimeout = cfg.ConnSettings.ConnectionTimeout = 3000;
            if (serial)
            {
                _pty = new PtyPair();
                _rtu = new RtuServer(Stand.Device, _pty.A);
                cfg.ConnSettings.IsModbusTcpClient = false;
                cfg.ConnSettings.SerialPortName = _pty.B;
            }
            configure?.Invoke(cfg);
            cfg.Save();

            Form = new FormMain();          // as Program.Main does
            Form.Show();
            Pump(300);
        }

        public Unit Sensor => Stand.Device.Get(2);

        public T Get<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

        public object Call(string name, params object[] args) =>
            typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);

        public ElsaviaComClientConfig Cfg => Get<ElsaviaComClientConfig>("_Cfg");

        public GalroRa.ElsaviaComDevice.ElsaviaComDevice Device => Get<GalroRa.ElsaviaComDevice.ElsaviaComDevice>("_ElsaviaComDevice");

        /// <summary>Runs the window's messages for a while.</summary>
        public static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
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
            return condition();
        }

        /// <summary>While the action runs, answers the first modal window of type T with the handler (e.g. a button's PerformClick).</summary>
        public static void WithDialog<T>(Action<T> handler, Action action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            bool done = false;
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dlg == null || done) return;
                done = true;
                timer.Stop();
                handler(dlg);
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
        }

        public static void Click(Form form, string buttonName) => ((Button)form.Controls.Find(buttonName, true)[0]).PerformClick();

        /// <summary>Connects through the toolbar and FormConnect (its OK), then waits until data was received.</summary>
        public void Connect()
        {
            WithDialog<FormConnect>(f => Click(f, "_btnOK"), () => Get<ToolStripButton>("toolStripConnect").PerformClick());
            if (!WaitFor(() => Get<Label>("ctrlSerialNumber").Text.Length > 0 && Get<Label>("_ctrlXAccel").Text.Length > 0, 30000))
                throw new TimeoutException("no data after connecting: " + string.Join(" | ", Messages().Skip(Math.Max(0, Messages().Count - 8))));
        }

        public List<string> Messages() =>
            Get<System.Collections.IList>("_MessageBuffer").Cast<object>().Select(m => (string)m.GetType().GetProperty("Text").GetValue(m)).ToList();

        public void Dispose()
        {
            try
            {
                if (Device != null)
                    Get<ToolStripButton>("toolStripDisconnect").PerformClick();
                Form.Close();
                Form.Dispose();
                Pump(100);
            }
            finally
            {
                _rtu?.Dispose();
                _pty?.Dispose();
                Stand.Dispose();
                if (_savedCfg != null) File.WriteAllText(_cfgPath, _savedCfg);
                else if (File.Exists(_cfgPath)) File.Delete(_cfgPath);
            }
        }

        /// <summary>Runs a test body on its own STA thread (as the program's UI thread), bounded in time.</summary>
        public static void RunSta(Action body, int timeoutMs = 120000)
        {
            Exception error = null;
            var t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            if (!t.Join(timeoutMs)) throw new TimeoutException("test body did not finish");
            if (error != null) throw new Exception(error.Message, error);
        }
    }
}
