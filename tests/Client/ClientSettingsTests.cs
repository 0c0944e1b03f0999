/*
 * Checks the client's options dialog and config persistence, the FIR filter editor, the display
 * toolbar switches, the low and high pass fields, CSV logging and reloading, the message dump, the
 * AirVibe settings and the About box. `using static` lets RunSta, Answer, On, OnMessageBox,
 * OnFileDialog, Find, Click and WaitFor from ClientStand be called unqualified. Several tests pass
 * a configure callback that seeds the config the stand starts with. Several call Restart and then
 * check what the config kept, so a setting that shows on screen but is not saved fails there.
 * Polling values are awaited with WaitFor and long timeouts because they only change on a later
 * poll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using GalroRa.ElsaviaComClient.Forms;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using Xunit;
using static ElsaviaCom.Tests.Client.ClientStand;

namespace ElsaviaCom.Tests.Client
{
    /// <summary>ElsaviaComClient (003): options, FIR filters, display switches, filters, CSV logs, messages, AirVibe, About.</summary>
    [Collection("ElsaviaComClient")]
    public class ClientSettingsTests
    {
        static Chart ChartOn(ClientStand c, string tab, string name) =>
            c.Get<TabPage>(tab).Controls.OfType<Chart>().Single(ch => ch.Name == name);

        [Fact]
        public void OptionsAreSavedInConfigAndKeptAcrossRestart()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    // Metric units, displacement views shown, and the Hamming window enabled, all
                    // confirmed with OK.
                    Answer(() => c.Get<ToolStripMenuItem>("_ctrlMainMenu_Tools_Options").PerformClick(), On<FormOptions>(f =>
                    {
                        Find<RadioButton>(f, "_ctrlUnitsMetric").Checked = true;
                        Find<CheckBox>(f, "_ctrlHideDisplacementsView").Checked = false;
                        Find<CheckBox>(f, "_ctrlEnableWindowFunc").Checked = true;
                        Find<ComboBox>(f, "_ctrlWindowFunctions").SelectedItem = "Hamming";
                        Click(f, "_btnOK");
                    }));
                    // The temperature label switches to °C as soon as the dialog closes, with no
                    // reconnect.
                    Assert.Equal("°C", c.Get<Label>("_ctrlTemperatureLabel").Text);
                    c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabOveralls");
                    Assert.True(ChartOn(c, "_ctrlTabOveralls", "XDisplacement").Visible);

                    // After the restart, every option must come back from the saved config, and
                    // the velocity label must use metric text.
                    c.Restart();
                    Assert.Equal(Units.Metric, c.Cfg.Units);
                    Assert.False(c.Cfg.HideDisplacementViewes);
                    Assert.Equal(WindowFuncions.HammingWindow, c.Cfg.WindowFunction);
                    Assert.Equal("mm/s RMS", c.Get<Label>("_ctrlXVelocityLabel").Text);
                }
            });
        }

        [Fact]
        public void FirFilterSetIsAddedSavedAndUsedForLowPass()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    // Enabling the low pass and choosing entry 0 opens FormFilters on top of
                    // FormOptions. Saving there shows a message box, and then FormOptions comes
                    // back so that LP3 can be chosen from its list.
                    Answer(() => c.Get<ToolStripMenuItem>("_ctrlMainMenu_Tools_Options").PerformClick(),
                        On<FormOptions>(f =>
                        {
                            Find<CheckBox>(f, "_ctrlEnableLowPassFilter").Checked = true;
                            Find<ComboBox>(f, "_ctrlLowPassFilter").SelectedIndex = 0;     // "Add new FIR file ..."
                        }),
                        On<FormFilters>(f =>
                        {
                            Find<TextBox>(f, "_ctrlFilterName").Text = "LP3";
                            // One coefficient per line, separated by CRLF.
                            Find<TextBox>(f, "_ctrlFilterCoefficients").Text = "0.25\r\n0.5\r\n0.25";
                            Click(f, "_btnOK");
                        }),
                        OnMessageBox("OK"),
                        On<FormOptions>(f =>
                        {
                            Find<ComboBox>(f, "_ctrlLowPassFilter").SelectedItem = "LP3";
                            Click(f, "_btnOK");
                        }));
                    Assert.Equal("LP3", c.Cfg.LowPassFilterName);
                    Assert.Equal(new[] { 0.25, 0.5, 0.25 }, c.Cfg.GetFilterByName("LP3").Coefficients);
                    Assert.True(c.Device.SensorToPoll.DoLowPassFiltering);
                    // FilterSamples equals the number of coefficients: three here.
                    Assert.Equal(3, c.Device.SensorToPoll.FilterSamples);
                    // The low pass status turns dark green only once polling runs with the filter,
                    // hence the wait.
                    Assert.True(WaitFor(() => c.Get<ToolStripStatusLabel>("_ctrlLPStatus").BackColor == System.Drawing.Color.DarkGreen, 15000));

                    c.Restart();
                    Assert.Equal(new[] { 0.25, 0.5, 0.25 }, c.Cfg.GetFilterByName("LP3").Coefficients);
                }
            });
        }

        /// <summary>Answers a message box by the button with this text, noting the box's text.</summary>
        static (Func<Form, bool>, Action<Form>) Noted(List<string> texts, string button) => (OnMessageBox(button).Item1, f =>
        {
            // Reads the message box's private msgbox_text field by reflection before pressing the
            // button. If that field name is absent, GetField gives null and the GetValue call
            // throws. Item1 of OnMessageBox is reused so the same windows are matched.
            texts.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f));
            OnMessageBox(button).Item2(f);
        });

        [Fact]
        public void FirFilterSetsAreEditedAndRemovedAndOnesWithoutNameOrCoefficientsAreRefused()
        {
            RunSta(() =>
            {
                // Filter A is seeded so that there is an existing entry to rename and delete.
                using (var c = new ClientStand(configure: cfg => cfg.FirFilters.Add(new FirFilterInfo { Name = "A", Coefficients = new[] { 1.0 } })))
                {
                    var said = new List<string>();
                    var kept = new List<string>();
                    double[] edited = null;
                    int page = -1;
                    // Fills the name and coefficient boxes of FormFilters and clicks Save, and the
                    // tests then answer the message box that follows.
                    Action<FormFilters, string, string> save = (f, name, coefficients) =>
                    {
                        Find<TextBox>(f, "_ctrlFilterName").Text = name;
                        Find<TextBox>(f, "_ctrlFilterCoefficients").Text = coefficients;
                        Click(f, "_btnSaveFilter");
                    };
                    // The toolbar button opens Options, and Edit Filters opens FormFilters. Entry
                    // 0 there is <New Filter>. An empty name and then empty coefficients are each
                    // refused with a message. Saving A under the name B is reported as an update.
                    // Deleting B is confirmed with Yes. Then the filters window is closed and
                    // Options is cancelled.
                    Answer(() => c.Get<ToolStripButton>("toolStripFilterSignal").PerformClick(),
                        On<FormOptions>(f => { page = Find<TabControl>(f, "_ctrlTabs").SelectedIndex; Click(f, "btnEditFilters"); }),
                        On<FormFilters>(f => { Find<ListBox>(f, "_ctrlFilter").SelectedIndex = 0; save(f, "", "1"); }),    // <New Filter>
                        Noted(said, "OK"),
                        On<FormFilters>(f => save(f, "N", "")),
                        Noted(said, "OK"),
                        On<FormFilters>(f =>
                        {
                            // Taken after both refusals, so it shows that neither refused entry
                            // was added to the config.
                            kept.AddRange(c.Cfg.FirFilters.Select(i => i.Name));
                            Find<ListBox>(f, "_ctrlFilter").SelectedItem = "A";
                            // Lines separated by LF alone must still split into two coefficients.
                            save(f, "B", "0.5\n0.5");      // lines as typed into Mono's TextBox
                        }),
                        Noted(said, "OK"),
                        On<FormFilters>(f =>
                        {
                            edited = c.Cfg.GetFilterByName("B").Coefficients;
                            Find<ListBox>(f, "_ctrlFilter").SelectedItem = "B";
                            Click(f, "_btnDeleteFilter");
                        }),
                        Noted(said, "Yes"),
                        On<FormFilters>(f => Click(f, "_btnOK")),       // "Exit"
                        On<FormOptions>(f => Click(f, "button2")));    // Cancel
                    // SelectedIndex 1 shows that Options opened on its Filtering page.
                    Assert.Equal(1, page);          // the Filtering page
                    Assert.Equal(new[] { "Name is required", "You must eneter some Coefficients.", "FIR Filter [B] was updated.",
                        "FIR Filter [B] will be deleted.\nAre you sure?" }, said);
                    Assert.Equal(new[] { "A" }, kept);
                    // The renamed filter holds the new coefficients 0.5 and 0.5 rather than A's
                    // single 1.0.
                    Assert.Equal(new[] { 0.5, 0.5 }, edited);

                    // No filters remain after the restart, even though Options was cancelled, so
                    // the delete in FormFilters was saved on its own.
                    c.Restart();
                    Assert.Empty(c.Cfg.FirFilters);
                }
            });
        }

        [Fact]
        public void DisplaySwitchesDisplacementRawModeAndUnits()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabOveralls");
                    // One click on the toolbar button turns the displacement views on, in the
                    // config and on the Overalls page.
                    c.Get<ToolStripButton>("toolStripDisplacement").PerformClick();
                    Assert.False(c.Cfg.HideDisplacementViewes);
                    Assert.True(ChartOn(c, "_ctrlTabOveralls", "ZDisplacement").Visible);
                    Assert.True(c.Get<Label>("_ctrlZDisplacement").Visible);

                    c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabRawData");
                    // In this mode the raw chart is scaled to g: its axis title changes, and the
                    // peak lies between 1 and 10 rather than in the thousands of counts.
                    c.Get<ToolStripButton>("toolStripEnableRaw").PerformClick();
                    var raw = ChartOn(c, "_ctrlTabRawData", "Axis1Raw");
                    Assert.True(WaitFor(() => raw.ChartAreas[0].AxisY.Title == "Acc. (g)" && raw.Series[0].Points.Count > 0));
                    Assert.InRange(raw.Series[0].Points.Max(p => p.YValues[0]), 1.0, 10.0);   // in g, not raw counts

                    // Waits for a temperature to be shown first, so the unit switch has a value to
                    // convert.
                    Assert.True(WaitFor(() => c.Get<TextBox>("_ctrlTemperature").Text.Length > 0, 12000));
                    c.Get<ToolStripMenuItem>("metricUnitsToolStripMenuItem").PerformClick();
                    Assert.Equal(Units.Metric, c.Cfg.Units);
                    Assert.Equal("mm/ss RMS", c.Get<Label>("_ctrlXAccelLabel").Text);
                    // 23.5 °C is shown back in °C after switching to metric.
                    Assert.InRange(double.Parse(c.Get<TextBox>("_ctrlTemperature").Text), 22.5, 24.5);    // °C
                    double metric = double.Parse(c.Get<Label>("_ctrlXAccel").Text);                          // mm/s², from the last poll's g
                    Assert.True(metric > 100, "acceleration in mm/ss: " + metric);
                    c.Get<ToolStripMenuItem>("englishUnitsToolStripMenuItem").PerformClick();
                    // English units show acceleration in g: 9806.65 mm/s² is one standard gravity,
                    // so a metric 39226.6 must read 4.0, within 1%.
                    Assert.InRange(double.Parse(c.Get<Label>("_ctrlXAccel").Text), metric / 9806.65 * 0.99, metric / 9806.65 * 1.01);
                }
            });
        }

        [Fact]
        public void ApplyFiltersSetsLowAndHighPassOfTheProcessing()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    // The acceleration reading before any filtering, used as the reference for the
                    // drop.
                    double before = double.Parse(c.Get<Label>("_ctrlXAccel").Text);
                    c.Get<TextBox>("_ctrlLowPassFrequency").Text = "50";
                    c.Get<TextBox>("_ctrlHighPassFrequency").Text = "5";
                    c.Get<Button>("_ctrlApplyFilters").PerformClick();
                    Assert.Equal(50, c.Cfg.LowPassFrequency);
                    Assert.Equal(5, c.Cfg.HighPassFrequency);
                    // The status text gives the low pass frequency first, then the high pass.
                    Assert.True(WaitFor(() => c.Get<ToolStripStatusLabel>("_ctrlFiltersRange").Text == "50.0 Hz - 5.0 Hz", 15000));
                    // With a 5–50 Hz pass band, the 100 Hz sine lies outside it, so the reading
                    // must fall below half of what it was before.
                    Assert.True(WaitFor(() => double.Parse(c.Get<Label>("_ctrlXAccel").Text) < before / 2, 15000));   // the 100 Hz sine is cut
                }
            });
        }

        [Fact]
        public void CsvLogIsWrittenWhilePollingAndLoadedBack()
        {
            // A unique name under the temp folder. The finally block deletes every file and folder
            // there that starts with it, whether the log was written as folders or as one flat
            // name.
            string dir = Path.Combine(Path.GetTempPath(), "p003_log_" + Guid.NewGuid().ToString("N"));
            try
            {
                RunSta(() =>
                {
                    using (var c = new ClientStand(configure: cfg => { cfg.LogToFile = true; cfg.LogFilePath = dir; }))
                    {
                        c.Connect();
                        // {LogFilePath}\{serial}\{date}\{time}.csv: folders with MONO_IOMAP=all, one literal file name without it
                        Func<string[]> csvs = () => (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.csv", SearchOption.AllDirectories) : new string[0])
                            .Concat(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(dir) + "*.csv")).ToArray();
                        Assert.True(WaitFor(() => csvs().Length > 0, 15000), "no CSV");
                        // The path of the log contains the sensor's serial number.
                        Assert.Contains("01000002", csvs()[0]);
                        // Three header lines plus one row for each of the 1024 samples.
                        Assert.Equal(3 + 1024, File.ReadAllLines(csvs()[0]).Length);
                        // each axis' FFT beside its own raw data: "Axis 1" holds the sensor's axis 2 (200 Hz), "Axis 2" its axis 1 (100 Hz)
                        var rows = File.ReadAllLines(csvs()[0]).Skip(3).Select(l => l.Split('\t')).Where(r => r[4] != "").ToList();
                        // Takes the row with the largest value in column col and returns the
                        // frequency from the column just before it. Column 4 must peak near 200 Hz
                        // and column 9 near 100 Hz.
                        Func<int, double> peak = col => double.Parse(rows.OrderByDescending(r => double.Parse(r[col])).First()[col - 1]);
                        Assert.InRange(peak(4), 195, 205);
                        Assert.InRange(peak(9), 95, 105);
                        // The copy carries the same unique prefix, so the cleanup in finally
                        // removes it too.
                        string csv = dir + ".csv";
                        File.Copy(csvs()[0], csv);

                        c.Get<ToolStripButton>("toolStripDisconnect").PerformClick();
                        c.Restart();
                        // After a restart with no device, the saved CSV is loaded through the file
                        // dialog, and its FFT must again show the 100 Hz peak in the X chart.
                        Answer(() => c.Get<ToolStripButton>("toolStripLoadData").PerformClick(), OnFileDialog(csv));
                        c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabFftData");
                        var fft = ChartOn(c, "_ctrlTabFftData", "XFftAccel").Series[0];
                        Assert.True(WaitFor(() => fft.Points.Count > 100, 5000), "no FFT");
                        Assert.InRange(double.Parse(fft.Points.OrderByDescending(p => p.YValues[0]).First().AxisLabel), 97.5, 102.5);
                    }
                });
            }
            finally
            {
                foreach (var f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(dir) + "*")) File.Delete(f);
                foreach (var d in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(dir) + "*")) Directory.Delete(d, true);
            }
        }

        [Fact]
        public void MessagesAreDumpedToAFileAndCleared()
        {
            // The dump target is a file of its own in the temp folder, deleted in finally even
            // when the test fails.
            string file = Path.Combine(Path.GetTempPath(), "p003_log_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                RunSta(() =>
                {
                    using (var c = new ClientStand())
                    {
                        c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabMessages");
                        // The client logs at least two messages on its own at startup, so the dump
                        // has content without a connection.
                        Assert.True(c.Get<ListView>("_ctrlMessages").Items.Count >= 2);
                        Answer(() => c.Get<ToolStripMenuItem>("dumpToolStripMenuItem").PerformClick(), OnFileDialog(file));
                        Assert.Contains("ELSAVIA COM Client Started", File.ReadAllText(file));

                        c.Get<ToolStripMenuItem>("_cmMessages_Clear").PerformClick();
                        Assert.Empty(c.Get<ListView>("_ctrlMessages").Items);
                        // Clearing must empty both the list view and the stand's own copy of the
                        // messages.
                        Assert.Empty(c.Messages());
                    }
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AirVibeAccelerationLevelHardwareFilterAndSamplesAreWrittenToTheSensor()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand(airVibe: true))
                {
                    c.Connect();
                    Assert.Equal("AirVibe", c.Get<Label>("ctrlDeviceType").Text);
                    Assert.True(c.Get<GroupBox>("grpAirVibeSettings").Visible);

                    c.Get<ComboBox>("_ctrlAccLevel").SelectedIndex = 2;                    // 8g
                    // Index 2 of the level list must write 8 to register 41102 (App[1101]).
                    Assert.True(WaitFor(() => c.Sensor.App[1101] == 8, 15000));            // 41102
                    // The next change waits until the combo is enabled again after its write.
                    Assert.True(WaitFor(() => c.Get<ComboBox>("_ctrlAccLevel").Enabled, 5000));

                    c.Get<ComboBox>("_ctrlHwFilter").SelectedIndex = 3;                    // HP 134 Hz
                    // Index 3 of the filter list must write 21 to register 41103 (App[1102]).
                    Assert.True(WaitFor(() => c.Sensor.App[1102] == 21, 15000));           // 41103
                    Assert.True(WaitFor(() => c.Get<ComboBox>("_ctrlHwFilter").Enabled, 5000));

                    c.Get<ComboBox>("_ctrlSamples").SelectedItem = "2048";
                    // 2048 samples fit in the low word: App[36] 0 and App[37] 2048.
                    Assert.True(WaitFor(() => (c.Sensor.App[36] << 16 | c.Sensor.App[37]) == 2048, 15000));

                    // signed milli-g at 20 kHz: the raw chart shows the stand-in's 4 g sine around 0 (in g), the FFT its 100 Hz
                    c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabRawData");
                    var rawChart = ChartOn(c, "_ctrlTabRawData", "Axis1Raw");
                    Assert.True(WaitFor(() => rawChart.Series[0].Points.Count == 2048));
                    var raw = rawChart.Series[0].Points.Select(p => p.YValues[0]).ToList();
                    // The signed values in g must swing from about −4 to +4, within 0.1 g.
                    Assert.InRange(raw.Min(), -4.1, -3.9);
                    Assert.InRange(raw.Max(), 3.9, 4.1);
                    c.Get<TabControl>("_ctrlTabs").SelectedTab = c.Get<TabPage>("_ctrlTabFftData");
                    var fft = ChartOn(c, "_ctrlTabFftData", "XFftAccel").Series[0];
                    Assert.True(WaitFor(() => fft.Points.Count > 100));
                    // The bins are 20000 / 2048 ≈ 9.77 Hz wide, so the peak may land up to about
                    // 10 Hz from 100 Hz, hence the range 90–110.
                    Assert.InRange(double.Parse(fft.Points.OrderByDescending(p => p.YValues[0]).First().AxisLabel), 90, 110);      // bins of 20000 / 2048 Hz
                }
            });
        }

        [Fact]
        public void AboutShowsTheAssemblysProductAndVersion()
        {
            RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    string name = null, version = null;
                    Answer(() => c.Get<ToolStripMenuItem>("_ctrlMainMenu_Help_About").PerformClick(), On<FormAbout>(f =>
                    {
                        name = Find<Label>(f, "_ctrlProgramName").Text;
                        version = Find<Label>(f, "_ctrlProgramVersion").Text;
                        Click(f, "_btnClose");
                    }));
                    // Both labels come from the assembly's product name and version.
                    Assert.Equal("ELSAVIA-COM Client", name);
                    Assert.Equal("Version: 1.0.0.0", version);
                }
            });
        }
    }
}
