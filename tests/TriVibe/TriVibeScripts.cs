// Child-process side of the 002 TriVibeConfigurator tests (see Stand.cs): starts the program through its own
// Program.Main and drives its forms from a script thread with PerformClick, control values and the forms' own
// event methods. Message boxes are read and answered as a user would (DialogResult of the open box).
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TriVibeConfigurator;
using TriVibeConfigurator.Forms;

namespace TriVibeTests
{
    /// <summary>
    /// Runs in the child process. Run starts a background script thread and then calls the
    /// configurator's entry point on the launcher's STA thread, which runs the forms. The script
    /// thread waits for FormMain's handle, invokes the named job, closes FormMain and ends the
    /// process with libc _exit, using exit code 0 or 1, which Stand.Run checks. Jobs touch controls
    /// only through Do, which waits on Invoke, or Post, which returns at once; Post is used when
    /// the action opens a modal form or message box, because Invoke would block until it closed.
    /// Private controls are reached through F by reflection, and Main, Port, Tcp and Dir are set
    /// once in Run.
    /// </summary>
    public static class TriVibeScripts
    {
        /// <summary>
        /// These flags match both private designer fields and Control's protected On* methods.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static Form Main;
        static string Port, Dir;
        static int Tcp;

        /// <summary>args: launcher args [dll, type, method, job, port, tcp, dir].</summary>
        public static void Run(string[] a)
        {
            string job = a[3];
            Port = a[4]; Tcp = int.Parse(a[5]); Dir = a[6];
            // The job name selects a static method of this class; an unknown name gives null, the
            // Invoke below throws, and the process exits with 1.
            MethodInfo script = typeof(TriVibeScripts).GetMethod(job, Any);
            new Thread(() =>
            {
                int code = 0;
                try
                {
                    // Besides locating FormMain, this waits for its handle, because Invoke and
                    // BeginInvoke need a created handle.
                    Stand.Wait(() => (Main = FindForm(f => f is FormMain, false)) != null && Main.IsHandleCreated, 30000, "FormMain");
                    script.Invoke(null, null);
                    Do(() => Main.Close());
                    Console.WriteLine("OK " + job);
                }
                catch (Exception ex)
                {
                    // Reflection wraps a job's exception in TargetInvocationException, so the
                    // inner exception is the one printed.
                    Console.Error.WriteLine(ex is TargetInvocationException ? ex.InnerException : ex);
                    code = 1;
                }
                // Both streams are flushed by hand because _exit ends the process without running
                // .NET's shutdown.
                Console.Out.Flush();
                Console.Error.Flush();
                _exit(code);                        // no finalizers: Mono's form finalizers crash once the display is gone
            }) { IsBackground = true }.Start();
            // The entry point is passed no arguments, so Program.Main has to take no parameters.
            typeof(FormMain).Assembly.EntryPoint.Invoke(null, new object[0]);      // Program.Main
            // If Program.Main returns first, this keeps the process alive until the script thread
            // calls _exit.
            Thread.Sleep(Timeout.Infinite);                                         // the script ends the process
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        static extern void _exit(int code);

        // ---- jobs ----

        static void Connect()
        {
            SelectPortAndConnect();
            // The revision labels are filled from what the device reports on connect.
            Expect(Do(() => F<Label>(Main, "_ctrlTriVibeRevision").Text) == "1.05", "TriVibe revision");
            Expect(Do(() => F<Label>(Main, "_ctrlElsaviaDbRevision").Text) == "3.12", "sensor revision");
            var lv = F<ListView>(Main, "_ctrlAlarmConditionsForRelay1");
            Expect(Cell(lv, 0) == "Axis1 Velocity High (Alert)" && Cell(lv, 1) == "0.20 ips (RMS)", "relay 1 condition read: " + Cell(lv, 0) + " " + Cell(lv, 1));
            // The first live value is kept so the next wait can prove that polling goes on and
            // values change.
            string live = WaitLive(lv);
            Stand.Wait(() => Cell(lv, 2) != live, 6000, "live data to change");
            Console.WriteLine("live data: " + live + " -> " + Cell(lv, 2));

            // The same button toggles between connecting and disconnecting.
            Click(F<Button>(Main, "_btnConnect"));                                  // Disconnect
            WaitStatus("Disconnected");
            Click(F<Button>(Main, "_btnConnect"));                                  // Connect again
            WaitStatus("Read successful");
            WaitLive(lv);
        }

        static void AlarmInfo()
        {
            SelectPortAndConnect();
            Click(F<Button>(Main, "_btnConfigAlarmInfo"));
            Form ai = WaitForm("FormAlarmInfo");
            Do(() => F<ComboBox>(ai, "_ctrlUnits").SelectedIndex = 0);             // English (the last run's units are kept in Config.xml)
            Do(() =>
            {
                // 20 is above the accepted range of 0 to 15, so Save has to refuse it.
                F<TextBox>(ai, "_ctrlTripDelay").Text = "20";
                F<ComboBox>(ai, "_ctrlAlarm1Type").SelectedIndex = 1;              // Velocity
                F<TextBox>(ai, "_ctrlAlarm1_Low").Text = "0.10";
                F<TextBox>(ai, "_ctrlAlarm1_High").Text = "0.30";
                F<TextBox>(ai, "_ctrlAlarm1_HighHigh").Text = "0.60";
                F<ComboBox>(ai, "_ctrlAlarm4Type").SelectedIndex = 1;              // Temperature (°F)
                // An empty low limit is saved as -Off on the sensor, which the test checks.
                F<TextBox>(ai, "_ctrlAlarm4_Low").Text = "";                     // no low limit
                F<TextBox>(ai, "_ctrlAlarm4_High").Text = "140";
                F<TextBox>(ai, "_ctrlAlarm4_HighHigh").Text = "170";
                F<TextBox>(ai, "_ctrlAlarm4_Hysteresis").Text = "2";
            });
            Click(F<Button>(ai, "_btnSave"));
            Answer(DialogResult.OK, "Trip delay should be an integer value between 0 and 15.");
            Expect(Do(() => ai.Visible), "alarm form stays open after a refused value");

            // In Metric, 0.30 ips × 25.4 gives 7.62 mm/s and 140 °F gives 60 °C.
            Do(() => F<ComboBox>(ai, "_ctrlUnits").SelectedIndex = 1);             // Metric: limits shown converted
            Expect(Do(() => F<TextBox>(ai, "_ctrlAlarm1_High").Text) == "7.62", "axis 1 high in mm/s: " + Do(() => F<TextBox>(ai, "_ctrlAlarm1_High").Text));
            Expect(Do(() => F<TextBox>(ai, "_ctrlAlarm4_High").Text) == "60", "temperature high in °C: " + Do(() => F<TextBox>(ai, "_ctrlAlarm4_High").Text));
            // 7 lies within range, so this Save writes and closes the form.
            Do(() => F<TextBox>(ai, "_ctrlTripDelay").Text = "7");
            Click(F<Button>(ai, "_btnSave"));
            WaitClosed(ai);
            WaitStatus("Auto save completed. Write successful");
        }

        static void LiveMetric()
        {
            SelectPortAndConnect();
            Click(F<Button>(Main, "_btnConfigAlarmInfo"));
            Form ai = WaitForm("FormAlarmInfo");
            Do(() => F<ComboBox>(ai, "_ctrlUnits").SelectedIndex = 1);             // Metric
            Click(F<Button>(ai, "_btnSave"));
            WaitClosed(ai);
            var lv = F<ListView>(Main, "_ctrlAlarmConditionsForRelay1");
            // The row is found by its first column's text, and column 2 holds the live value.
            Func<string, string> live = text => Do(() => lv.Items.Cast<ListViewItem>().Single(i => i.Text == text).SubItems[2].Text);
            string t = null, v = null;
            // the stand-in: 23.5 °C, axis 1 velocity 1.6-2.4 mm/s; shown in the limits' units
            try
            {
                // 23.5 °C is 74.3 °F, which is above 70, and 2.4 mm/s is 0.094 ips, which is below
                // 0.1; t and v keep the last readings for the error message.
                Stand.Wait(() => (t = live("Temperature High (Alert)")).EndsWith(" °F") && float.Parse(t.Split(' ')[0]) > 70
                    && (v = live("Axis1 Velocity High (Alert)")).EndsWith(" ips (RMS)") && float.Parse(v.Split(' ')[0]) < 0.1, 10000, "");
            }
            catch (TimeoutException) { throw new Exception("live data not in °F and ips: " + t + ", " + v); }
        }

        static void Relays()
        {
            SelectPortAndConnect();
            Click(F<Button>(Main, "Btn_AddAlarmCondition1"));
            Form sel = WaitForm("FormSelectAlarmConditions");
            var lvSel = F<ListView>(sel, "_ctrlAlarmConditions");
            string offered = Do(() => string.Join("|", lvSel.Items.Cast<ListViewItem>().Select(i => i.Text)));
            // Only the seeded axis-1 limits and the internal fault are offered; the other axes
            // have no limits and do not appear.
            Expect(offered == "Axis1 Velocity High (Alert)|Axis1 Velocity HighHigh (Danger)|Internal Fault (Faulty Sensor, Switch and/or Cable)", "offered: " + offered);
            Do(() => lvSel.Items[0].Checked = true);
            Click(F<Button>(sel, "_btnOK"));
            WaitClosed(sel);
            // The new condition has to show up on the board as relay 1's register pair.
            WaitRegs(252, 40043, 0, 0x1000);
            // The next step waits until the auto save has finished so it does not overlap with it.
            WaitIdle();

            var lv1 = F<ListView>(Main, "_ctrlAlarmConditionsForRelay1");
            Do(() => lv1.Items[0].Selected = true);
            Click(F<Button>(Main, "Btn_DeleteAlarmCondition1"));
            WaitRegs(252, 40043, 0, 0);
            WaitIdle();
            Expect(Do(() => lv1.Items.Count) == 0, "condition removed from the list");

            var delay1 = F<TextBox>(Main, "_ctrlStartupDelay1");
            // "" and "700" both lie outside 1 to 600; after each refusal, register 40041 still
            // holds its starting value of 1.
            foreach (string refused in new[] { "", "700" })
            {
                Tab(delay1, refused);
                Answer(DialogResult.OK, "Startup Delay should be integer value between 1 and 600.");
                // After a second's wait no further message box may be open, so the refusal is
                // shown only once.
                Thread.Sleep(1000);
                Expect(FindForm(f => f.GetType().Name == "MessageBoxForm", true) == null, "refusal shown once");
                WaitRegs(252, 40041, 1);
            }
            Tab(delay1, "45");
            WaitRegs(252, 40041, 45);
            WaitIdle();
            // disconnected, a new delay is written once the offer to connect is taken, and the program goes on connected
            Click(F<Button>(Main, "_btnConnect"));
            WaitStatus("Disconnected");
            Thread.Sleep(2000);                                                     // the live-data thread ends within its 1 s cycle
            Tab(delay1, "33");
            // Answering Yes connects and then writes the delay that was typed while disconnected.
            Answer(DialogResult.Yes, "Connect to sensor and program the new settings?");
            WaitRegs(252, 40041, 33);
            WaitStatus("Auto save completed. Write successful");
            Expect(Do(() => F<Label>(Main, "_ctrlTriVibeRevision").Text) == "1.05", "TriVibe revision after connecting");
            WaitIdle();

            var adc = F<CheckBox>(Main, "_ctrlUseAdcOutput");
            Expect(Do(() => adc.Checked), "4-20mA output read as on");
            // Post leaves the script thread free while the change handler writes to the device.
            Post(() => adc.Checked = false);
            WaitRegs(252, 40050, 0);
            WaitRegs(253, 40362, 3);                                                // dynamic buffer processing
            WaitIdle();

            var level = F<TextBox>(Main, "_ctrl20mALevel");
            // Setting Text alone is followed by the protected OnLeave method, called through
            // reflection, which runs the box's leave handling.
            Post(() => { level.Text = "2.5"; Raise(level, "OnLeave"); });
            WaitRegs(252, 40051, Stand.Words(2.5f));
            WaitIdle();
            // 150 is above the 100 ips limit, so the register must keep the words of 2.5.
            Post(() => { level.Text = "150"; Raise(level, "OnLeave"); });
            Answer(DialogResult.OK, "20mA Level should be value between 0.001ips and 100ips.");
            WaitRegs(252, 40051, Stand.Words(2.5f));
        }

        static void ProgramSensor()
        {
            SelectPortAndConnect();
            Do(() =>
            {
                F<TextBox>(Main, "_ctrlStartupDelay1").Text = "12";
                F<TextBox>(Main, "_ctrl20mALevel").Text = "3.25";
            });
            Click(F<Button>(Main, "_btnProgram"));
            // Every box is answered Yes until the success text appears; a "not saved" box fails
            // the job, and because i < 3 is checked before the success test, success has to come
            // within the first three boxes.
            for (int i = 0; ; i++)
            {
                string text = Answer(DialogResult.Yes, null);                     // Yes to the warnings
                Expect(!text.Contains("not saved") && i < 3, "program: " + text);
                if (text.Contains("Configuration saved successfully.")) break;
            }
        }

        /// <summary>
        /// The whole flash write may take up to 120 s before the success box appears.
        /// </summary>
        static void FirmwareUpdate() { StartFirmwareUpdate(0); Answer(DialogResult.OK, "Firmware Updated Successfully.", 120000); }

        static void FirmwareUpdateSensor() { StartFirmwareUpdate(1); Answer(DialogResult.OK, "Firmware Updated Successfully.", 120000); }

        static void FirmwareCancel()
        {
            Form fw = StartFirmwareUpdate(0);
            var log = F<ListBox>(fw, "_ctrlLog");
            // The script waits until the log shows that writing has started, so the cancel arrives
            // in the middle of the image.
            Stand.Wait(() => Do(() => log.Items.Contains("Writing Data ...")), 60000, "writing to start");
            Click(F<Button>(fw, "_btnCancel"));
            Answer(DialogResult.OK, "Downloading firmware canceled.", 60000);
            WaitClosed(fw);
        }

        static Form StartFirmwareUpdate(int device)
        {
            // The port is selected but not connected; the settings form takes the port from
            // FormMain, as the next check shows.
            SelectPort();
            Post(() => F<ToolStripMenuItem>(Main, "updateFirmwareToolStripMenuItem").PerformClick());
            Form st = WaitForm("FormUpdateFirmwareSettings");
            Expect(Do(() => F<TextBox>(st, "_ctrlComPort").Text) == Port, "settings show the COM port");
            Do(() =>
            {
                F<ComboBox>(st, "_ctrlTargetDevice").SelectedIndex = device;       // 0 TriVibe, 1 ELSAVIA DB sensor
                F<TextBox>(st, "_ctrlHexFilePath").Text = Dir + "/fw.hex";
                F<NumericUpDown>(st, "_ctrlRebootDelay").Value = 1000;
            });
            Click(F<Button>(st, "_btnOK"));
            // The relay warning is accepted with Yes so the upgrade goes ahead.
            Answer(DialogResult.Yes, "Firmware upgrade may turn off any active relays.");
            return WaitForm("FormUpdateFirmware");
        }

        static void SerialNumber()
        {
            SelectPort();
            Post(() => F<ToolStripMenuItem>(Main, "serialNumberToolStripMenuItem").PerformClick());
            Form pw = WaitForm("FormPasswd");
            Do(() => F<TextBox>(pw, "_ctrlPassword").Text = "service");
            Click(F<Button>(pw, "_btnOK"));
            // The password typed above is refused, and the form has to stay open afterwards.
            Answer(DialogResult.OK, "Wrong password.");
            Expect(Do(() => pw.Visible), "password form stays open");
            Click(F<Button>(pw, "_btnCancel"));
            WaitClosed(pw);
            Thread.Sleep(500);
            // After Cancel, no visible FormSerial may exist.
            Expect(FindForm(f => f is FormSerial, true) == null, "serial number form opened without the password");

            // behind the gate: the serial number form itself
            Post(() => new FormSerial().ShowDialog(Main));
            Form fs = WaitForm("FormSerial");
            // FormSerial fills in the current serial number that it reads from the device.
            Stand.Wait(() => Do(() => F<TextBox>(fs, "textSerialOld").Text) == "1000252", 10000, "current serial number");
            Do(() => F<TextBox>(fs, "textSerial").Text = "424242");
            Click(F<Button>(fs, "btnOK"));
            Answer(DialogResult.OK, "New Serial Number Set", 30000);
            WaitClosed(fs);
        }

        static void About()
        {
            Post(() => F<ToolStripMenuItem>(Main, "aboutToolStripMenuItem").PerformClick());
            Form ab = WaitForm("FormAbout");
            Assembly asm = typeof(FormMain).Assembly;
            string product = asm.GetCustomAttribute<AssemblyProductAttribute>().Product;
            // Requiring a non-empty product keeps the title check from passing when the attributes
            // are empty.
            Expect(product != "" && Do(() => ab.Text) == "About " + product && Do(() => F<Label>(ab, "_ctrlProgramName").Text) == product, "product name");
            Expect(Do(() => F<Label>(ab, "_ctrlProgramVersion").Text) == "Version: " + asm.GetName().Version, "version");
            Expect(Do(() => F<Label>(ab, "_ctrlCopyright").Text) == asm.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright + " " + asm.GetCustomAttribute<AssemblyCompanyAttribute>().Company, "copyright");
            Expect(Do(() => F<Label>(ab, "_ctrlDescription").Text) == asm.GetCustomAttribute<AssemblyDescriptionAttribute>().Description, "description");
            Click(F<Button>(ab, "_btnClose"));
            WaitClosed(ab);
        }

        // ---- helpers ----

        static void SelectPort()
        {
            var ports = F<ComboBox>(Main, "_ctrlPortList");
            // The port list is polled until it contains the /dev/ttyUSB link created by Stand.
            Stand.Wait(() => Do(() => ports.Items.Contains(Port)), 10000, "FormMain to list " + Port);
            Do(() => ports.SelectedItem = Port);
            Expect(Do(() => (string)ports.SelectedItem) == Port, "port listed: " + Do(() => string.Join(",", ports.Items.Cast<object>())));
        }

        static void SelectPortAndConnect()
        {
            SelectPort();
            Click(F<Button>(Main, "_btnConnect"));
            WaitStatus("Read successful");
        }

        static void WaitStatus(string text)
        {
            // The text inside the message is built once, at the call, so it shows the status at
            // that moment and not at the timeout.
            Stand.Wait(() => Do(() => F<Label>(Main, "_ctrlStatus").Text) == text, 30000, "status " + text + " (is " + Do(() => F<Label>(Main, "_ctrlStatus").Text) + ")");
        }

        /// <summary>Until an auto save has ended (it pumps events while it waits for the live-data thread).</summary>
        static void WaitIdle()
        {
            // Idle means Program is enabled again and the status no longer mentions writing.
            Stand.Wait(() => Do(() => F<Button>(Main, "_btnProgram").Enabled && !F<Label>(Main, "_ctrlStatus").Text.Contains("Writing")), 20000, "auto save to end");
        }

        static string WaitLive(ListView lv)
        {
            // Cell returns null while the list is empty, and ?? "" turns that into a plain
            // mismatch.
            Stand.Wait(() => (Cell(lv, 2) ?? "").EndsWith(" ips (RMS)"), 10000, "live data");
            return Cell(lv, 2);
        }

        static void WaitRegs(int unit, int addr, params int[] expected)
        {
            int[] got = null;
            // got keeps the last read, so the timeout message shows what the register actually
            // held.
            try { Stand.Wait(() => (got = Stand.Regs(Tcp, unit, addr, expected.Length)).SequenceEqual(expected), 15000, ""); }
            catch (TimeoutException) { throw new Exception($"{unit}:{addr} = {string.Join(",", got)}, expected {string.Join(",", expected)}"); }
        }

        static string Cell(ListView lv, int col)
        {
            // Only the first row is read; the result is null when there is no row or the column
            // does not exist.
            return Do(() => lv.Items.Count > 0 && lv.Items[0].SubItems.Count > col ? lv.Items[0].SubItems[col].Text : null);
        }

        /// <summary>Waits for a message box, checks its text, answers it and returns the text.</summary>
        static string Answer(DialogResult result, string expect, int ms = 20000)
        {
            Form box = WaitForm("MessageBoxForm", ms);
            // Every string field of the box, public or private, is joined, so the check finds the
            // message text in whichever field holds it.
            string text = Do(() => string.Join(" ", box.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
            Console.WriteLine("message box: " + text);
            Expect(expect == null || text.Contains(expect), "message box: " + text);
            // Setting DialogResult on a modal form closes it with that result.
            Do(() => box.DialogResult = result);
            WaitClosed(box);
            return text;
        }

        static Form WaitForm(string typeName, int ms = 20000)
        {
            Form f = null;
            Stand.Wait(() => (f = FindForm(x => x.GetType().Name == typeName, true)) != null, ms, typeName);
            return f;
        }

        static Form FindForm(Func<Form, bool> match, bool visible)
        {
            // LastOrDefault picks the most recently opened match; with visible set, hidden forms
            // are skipped.
            try { return Application.OpenForms.Cast<Form>().LastOrDefault(f => match(f) && (!visible || f.Visible)); }
            catch (InvalidOperationException) { return null; }                     // the list changed while read
        }

        /// <summary>
        /// A form counts as closed as soon as it is no longer visible.
        /// </summary>
        static void WaitClosed(Form f) { Stand.Wait(() => !Do(() => f.Visible), 20000, f.GetType().Name + " to close"); }

        static void Click(Button b)
        {
            // The wait also covers buttons that are hidden while an operation runs.
            Stand.Wait(() => Do(() => b.Enabled && b.Visible), 20000, b.Name + " enabled");   // PerformClick skips a disabled button
            Post(() => b.PerformClick());
        }

        /// <summary>Types into a box that has the focus, then moves on with Tab.</summary>
        static void Tab(TextBox box, string text)
        {
            // The box gets the focus first, so SelectNextControl moves the focus away from it and
            // triggers its leave handling.
            Do(() => box.Focus());
            Post(() => { box.Text = text; Main.SelectNextControl(box, true, true, true, true); });
        }

        /// <summary>
        /// Only methods of Control that take a single EventArgs argument can be raised this way.
        /// </summary>
        static void Raise(Control c, string onEvent) { typeof(Control).GetMethod(onEvent, Any).Invoke(c, new object[] { EventArgs.Empty }); }

        static void Expect(bool ok, string what) { if (!ok) throw new Exception("failed: " + what); }

        static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }

        /// <summary>
        /// Invoke blocks the script thread until the UI thread has run the action.
        /// </summary>
        static void Do(Action a) { Main.Invoke(a); }

        static T Do<T>(Func<T> f) { return (T)Main.Invoke(f); }

        /// <summary>
        /// BeginInvoke queues the action and returns at once, which is needed when the action opens
        /// a modal form.
        /// </summary>
        static void Post(Action a) { Main.BeginInvoke(a); }
    }
}
