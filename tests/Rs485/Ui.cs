using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElsaviaRs485Client;
using ElsaviaRs485Configurator;

namespace ElsaviaCom.Tests.Rs485
{
    /// <summary>
    /// Runs ElsaviaRs485Configurator's FormMain the way Program.Main joins it (Program.Cfg = new Configuration + LoadConfig,
    /// Program.MainForm = new FormMain()) on an STA thread. The program reports through modal MessageBoxes; a timer on
    /// the same thread records their texts and answers them (Yes/OK), so the code runs unchanged.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Program is reached by reflection; Run sets its _Cfg and MainForm fields the way
        /// Program.Main does.
        /// </summary>
        static readonly Type ProgramType = typeof(FormMain).Assembly.GetType("ElsaviaRs485Client.Program");

        /// <summary>Other modal forms (FormAdminPassword, FormUpdateFirmware) are handed to this callback.</summary>
        public static Action<Form> OnDialog;

        /// <summary>The texts of the message boxes of the current run.</summary>
        public static List<string> Messages = new List<string>();

        public static List<string> Run(Action<FormMain> act, int timeoutMs = 120000)
        {
            // Messages and the returned list are the same object, fresh for each run.
            var texts = Messages = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                // A Forms timer ticks from this thread's message loop, including the nested loop
                // of a modal box. It can therefore answer boxes while act is blocked in one.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                FormMain form = null;
                try
                {
                    var cfg = new Configuration();
                    cfg.LoadConfig();
                    ProgramType.GetField("_Cfg", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, cfg);
                    form = new FormMain();
                    ProgramType.GetField("MainForm").SetValue(null, form);
                    timer.Tick += (s, e) => Answer(form, texts);
                    timer.Start();
                    form.Show();
                    // Lets the form finish showing before act touches it.
                    Application.DoEvents();
                    act(form);
                }
                catch (Exception ex) { error = ex; }
                finally
                {
                    timer.Stop();
                    // Runs even when act throws, so no form outlives the run.
                    if (form != null) { form.Close(); form.Dispose(); }
                    Application.DoEvents();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;                               // a stuck form must not keep the test host alive
            thread.Start();
            // Both a timeout and a failure report the box texts seen so far.
            if (!thread.Join(timeoutMs))
                throw new TimeoutException("FormMain did not finish; messages: " + string.Join(" | ", texts));
            if (error != null)
                throw new Exception("FormMain failed; messages: " + string.Join(" | ", texts), error);
            return texts;
        }

        static void Answer(FormMain main, List<string> texts)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // A form with InvokeRequired belongs to another thread and cannot be touched from
                // this one.
                if (f == main || f.IsDisposed || f.InvokeRequired)
                    continue;
                if (f.GetType().Name == "MessageBoxForm")
                {
                    string text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    // A box still open on the next tick is neither recorded nor clicked a second
                    // time.
                    if ((f.Tag as string) == "seen")
                        continue;
                    f.Tag = "seen";
                    texts.Add(text);
                    // A box with neither Yes nor OK stays open until Run times out.
                    var button = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Yes" || b.Text == "OK");
                    button?.PerformClick();
                }
                else if (f.GetType().Name == "FormUpdateFirmware" && texts.Any(t => t.Contains("Failed")))
                    Get<Button>(f, "_btnCancel").PerformClick();      // after a failed upgrade a user closes the dialog
                else
                    OnDialog?.Invoke(f);
            }
        }

        /// <summary>A designer field of a form or control.</summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        public static Configuration Cfg
        {
            get { return (Configuration)ProgramType.GetProperty("Cfg").GetValue(null); }
        }

        /// <summary>Pumps messages until the condition holds or the time is over.</summary>
        public static bool Wait(Func<bool> done, int ms)
        {
            // The final check of done means a condition met right at the deadline still counts.
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }
    }
}
