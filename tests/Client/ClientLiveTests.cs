/*
 * Drives the WinForms client end to end against a simulated sensor, with each test building a
 * fresh ClientStand inside ClientStand.RunSta and disposing it when done. Every test after the
 * first connects through c.Connect(). It then acts on controls the stand looks up by name, either
 * by clicking or by setting combo, check box and text values. It checks the visible result on
 * labels, charts and combos. Where settings are involved, it also checks the register values the
 * sensor receives, read from c.Sensor.App. Timing-dependent checks poll with WaitFor or Pump,
 * using timeouts of up to 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using GalroRa.ElsaviaComClient.Forms;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice.Constants;
using Xunit;

namespace ElsaviaCom.Tests.Client
{
    /// <summary>ElsaviaComClient (003): connect, live polling, charts, pause, disconnect, poll settings.</summary>
    [Collection("ElsaviaComClient")]
    public class ClientLiveTests
    {
        /// <summary>
        /// Single throws unless exactly one Chart directly on the tab has this name, so a renamed
        /// or duplicated chart fails the test here instead of returning the wrong series.
        /// </summary>
        static Chart ChartOn(ClientStand c, string tab, string name) =>
            c.Get<TabPage>(tab).Controls.OfType<Chart>().Single(ch => ch.Name == name);

        /// <summary>
        /// Reads the form's private chart buffer and counts the points stored for sensor 2's X
        /// acceleration; the Dictionary indexer throws KeyNotFoundException if no data for that key
        /// has been stored yet.
        /// </summary>
        static int AvdCount(ClientStand c) =>
            c.Get<Dictionary<ChartDataKey, List<ChartItem>>>("_ChartData")[new ChartDataKey(2, ChartInfo.ChartId.XAcceleration)].Count;

        [Fact]
        public void StartsAndConnectsOverTcpThroughFormConnect()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    Assert.StartsWith("ELSAVIA-COM Client - ver. 1.0.0.0", c.Form.Text);
                    Assert.Equal("Disconnected", c.Get<ToolStripStatusLabel>("_ctrlStatus").Text);
                    // Answer clicks Connect and then handles the dialogs in order: first it blanks
                    // the IP address and presses OK, then it dismisses the resulting message box,
                    // then it cancels the same dialog.
                    ClientStand.Answer(() => c.Get<ToolStripButton>("toolStripConnect").PerformClick(),
                        ClientStand.On<FormConnect>(f => { ClientStand.Find<ComboBox>(f, "_ctrlIPAddress").Text = ""; ClientStand.Click(f, "_btnOK"); }),
                        ClientStand.OnMessageBox("OK"),
                        ClientStand.On<FormConnect>(f => ClientStand.Click(f, "_btnCancel")));   // the refused entry left the dialog open
                    // Cancelling after the refused address must leave the client with no device.
                    Assert.Null(c.Device);
                    c.Connect();
                    Assert.Equal("TriVibe", c.Get<Label>("ctrlDeviceType").Text);
                    Assert.Equal("01000002", c.Get<Label>("ctrlSerialNumber").Text);
                    Assert.Equal("Connected", c.Get<ToolStripStatusLabel>("_ctrlStatus").Text);
                    Assert.True(c.Get<ToolStripButton>("toolStripDisconnect").Enabled);
                    // The register is only written after the connection is made, so this also
                    // proves that polling configuration reached the sensor.
                    Assert.Equal(5, c.Sensor.App[32]);                 // 40033: all axes of sensor #1 polled
                    // The address used for the connection is saved to the configuration's list of
                    // stored addresses.
                    Assert.Contains("127.0.0.1", c.Cfg.StoredDeviceAddresses);
                }
            });
        }

        [Fact]
        public void ConnectsOverSerialThroughFormConnect()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand(serial: true))
                {
                    c.Connect();
                    // With serial: true the connection must use the UART and not Modbus TCP.
                    Assert.False(c.Device.CommSettings.IsModbusTcpClient);
                    Assert.True(c.Device.UartPort.IsOpen);
                    Assert.Equal("01000002", c.Get<Label>("ctrlSerialNumber").Text);
                    // A non-empty Z acceleration label shows that live values arrived over the
                    // serial link, not just the identification read.
                    Assert.NotEqual("", c.Get<Label>("_ctrlZAccel").Text);
                }
            });
        }

        [Fact]
        public void LiveDataFillsRawAvdFftAnalyzerChartsAndTemperature()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    var tabs = c.Get<TabControl>("_ctrlTabs");

                    tabs.SelectedTab = c.Get<TabPage>("_ctrlTabRawData");
                    // A full raw frame is 1024 points; the wait ends as soon as the first chart
                    // shows one complete frame.
                    Assert.True(ClientStand.WaitFor(() => ChartOn(c, "_ctrlTabRawData", "Axis1Raw").Series[0].Points.Count == 1024));
                    var raw = ChartOn(c, "_ctrlTabRawData", "Axis1Raw").Series[0].Points.Select(p => p.YValues[0]).ToList();
                    // An amplitude of 4000 gives a peak-to-peak of about 8000 counts, and the
                    // range allows for sampling missing the exact crests.
                    Assert.InRange(raw.Max() - raw.Min(), 7000, 8400);  // the stand-in's axis 1 sine: 4000 counts amplitude

                    tabs.SelectedTab = c.Get<TabPage>("_ctrlTabFftData");
                    var fft = ChartOn(c, "_ctrlTabFftData", "XFftAccel").Series[0];
                    Assert.True(ClientStand.WaitFor(() => fft.Points.Count > 100));
                    var peak = fft.Points.OrderByDescending(p => p.YValues[0]).First();
                    // The label of the tallest FFT bin is parsed as its frequency, and the window
                    // of plus or minus 2.5 Hz tolerates bin spacing.
                    Assert.InRange(double.Parse(peak.AxisLabel), 97.5, 102.5);   // axis 1 sine is 100 Hz
                    var peakZ = ChartOn(c, "_ctrlTabFftData", "ZFftAccel").Series[0].Points.OrderByDescending(p => p.YValues[0]).First();
                    // The Z axis peak is checked the same way around 300 Hz, which proves the axes
                    // are not mixed up.
                    Assert.InRange(double.Parse(peakZ.AxisLabel), 297.5, 302.5);

                    tabs.SelectedTab = c.Get<TabPage>("_ctrlTabOveralls");
                    Assert.True(ClientStand.WaitFor(() => ChartOn(c, "_ctrlTabOveralls", "YVelocity").Series[0].Points.Count > 0));

                    tabs.SelectedTab = c.Get<TabPage>("_ctrlTabSignalAnalyzer1");
                    var panel = c.Get<Panel>("_ctrlAlgoPanel1");
                    // All() is true for an empty panel, so this only checks the charts that the
                    // analyzer panel actually contains.
                    Assert.True(ClientStand.WaitFor(() => panel.Controls.OfType<Chart>().All(ch => ch.Series[0].Points.Count > 0)));

                    // The temperature wait is given 12 seconds instead of the default.
                    Assert.True(ClientStand.WaitFor(() => c.Get<TextBox>("_ctrlTemperature").Text.Length > 0, 12000));
                    // For example, 23.5 × 9/5 + 32 = 74.3, which falls inside 73 to 76.
                    Assert.InRange(double.Parse(c.Get<TextBox>("_ctrlTemperature").Text), 73.0, 76.0);   // 23.5 °C shown in °F
                }
            });
        }

        [Fact]
        public void PauseStopsAndStartResumesPolling()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    var pause = c.Get<ToolStripButton>("toolStripPause");
                    // Clicking the same button toggles between pausing and resuming, and its
                    // caption shows the action the next click will perform.
                    pause.PerformClick();
                    Assert.True(c.Device.IsPollingPaused);
                    Assert.Equal("Start", pause.Text);
                    // The first 2.5 s pump lets any poll already in progress land before the
                    // baseline count is taken, so it is not mistaken for polling after the pause.
                    ClientStand.Pump(2500);
                    int n = AvdCount(c);
                    ClientStand.Pump(3000);
                    Assert.Equal(n, AvdCount(c));
                    pause.PerformClick();
                    Assert.Equal("Pause", pause.Text);
                    // After resuming, the count must grow within 15 s.
                    Assert.True(ClientStand.WaitFor(() => AvdCount(c) > n, 15000));
                }
            });
        }

        [Fact]
        public void SimulateDataToggleTurnsTheSimulatorOnAndOff()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    var simulate = c.Get<CheckBox>("_btnSimulateData");
                    // Setting Checked raises the toggle's handler directly, so the device mode can
                    // be asserted right away without pumping.
                    simulate.Checked = true;
                    Assert.Equal(OperationMode.Simulator, c.Device.Mode);
                    simulate.Checked = false;
                    Assert.Equal(OperationMode.Real, c.Device.Mode);
                }
            });
        }

        [Fact]
        public void DisconnectStopsPollingAndClearsTheSensor()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    // The disconnect click is expected to take effect synchronously: the device
                    // reference is cleared and the status and buttons are reset before the next
                    // line runs.
                    c.Get<ToolStripButton>("toolStripDisconnect").PerformClick();
                    Assert.Null(c.Device);
                    Assert.Equal("Disconnected", c.Get<ToolStripStatusLabel>("_ctrlStatus").Text);
                    Assert.Equal("", c.Get<Label>("ctrlSerialNumber").Text);
                    Assert.True(c.Get<ToolStripButton>("toolStripConnect").Enabled);
                    // Pumping first lets a capture that was already requested settle, so that the
                    // timestamp taken next is the final one.
                    ClientStand.Pump(1500);
                    var started = c.Sensor.CaptureReadyAt;
                    ClientStand.Pump(3000);
                    Assert.Equal(started, c.Sensor.CaptureReadyAt);   // no new capture was started
                }
            });
        }

        [Fact]
        public void FftSettingsDialogSetsFmaxAndFresPolled()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    // Clicking FFT Settings opens the settings dialog, and Answer sets Fmax 200
                    // and Fres 0.5 in it and then presses OK.
                    ClientStand.Answer(() => c.Get<Button>("_btnFFTSettings").PerformClick(), ClientStand.On<FormFFtsettings>(f =>
                    {
                        ClientStand.Find<ComboBox>(f, "_ctrlFmax").SelectedItem = "200";
                        ClientStand.Find<ComboBox>(f, "_ctrlFres").SelectedItem = "0.5";
                        ClientStand.Click(f, "_btnOK");
                    }));
                    // The dialog's choices are copied back to the main form's combos when OK is
                    // pressed.
                    Assert.Equal("200", c.Get<ComboBox>("_ctrlFmax").SelectedItem);
                    Assert.Equal("0.5", c.Get<ComboBox>("_ctrlFres").SelectedItem);
                    // Registers 36 and 37 are combined as the high and low 16-bit words of one
                    // value, so 1024 means App[36] = 0 and App[37] = 1024.
                    Assert.True(ClientStand.WaitFor(() => (c.Sensor.App[36] << 16 | c.Sensor.App[37]) == 1024 && c.Sensor.App[35] == 2000, 15000));
                }
            });
        }

        [Fact]
        public void Fmax5000And10000ListTheirFresAndArePolled()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    c.Get<ComboBox>("_ctrlFmax").SelectedItem = "5000";
                    // Selecting Fmax 5000 on the main form refills the Fres list with exactly
                    // these five strings, in this order.
                    Assert.Equal(new[] { "0.195", "0.391", "0.781", "1.563", "3.125" }, c.Get<ComboBox>("_ctrlFres").Items.Cast<string>());
                    // Here the combined value of 65536 means App[36] = 1 and App[37] = 0; the
                    // failure message prints all three registers to help diagnosis.
                    Assert.True(ClientStand.WaitFor(() => (c.Sensor.App[36] << 16 | c.Sensor.App[37]) == 65536 && c.Sensor.App[35] == 5120, 20000),
                        $"40036-38 = {c.Sensor.App[35]} {c.Sensor.App[36]} {c.Sensor.App[37]}");

                    string samples = null;
                    ClientStand.Answer(() => c.Get<Button>("_btnFFTSettings").PerformClick(), ClientStand.On<FormFFtsettings>(f =>
                    {
                        ClientStand.Find<ComboBox>(f, "_ctrlFmax").SelectedItem = "10000";
                        // The samples label is read while the dialog is still open, after Fmax
                        // changes to 10000, so it reflects the new Fmax.
                        samples = ClientStand.Find<Label>(f, "_lbSamples").Text;
                        ClientStand.Click(f, "_btnOK");
                    }));
                    Assert.Equal("Samples: 65536, Time: 2560 ms", samples);
                    // After the dialog closes, the main form's Fres shows 0.391.
                    Assert.Equal("0.391", c.Get<ComboBox>("_ctrlFres").SelectedItem);
                }
            });
        }

        [Fact]
        public void SensorAxisFmaxFresAndAverageChangeWhatIsPolled()
        {
            ClientStand.RunSta(() =>
            {
                using (var c = new ClientStand())
                {
                    c.Connect();
                    c.Get<ComboBox>("_ctrlSensor").SelectedItem = "Sen. #2";
                    // Changing the sensor alone is enough to change which axes are polled.
                    Assert.True(ClientStand.WaitFor(() => c.Sensor.App[32] == 6, 15000));   // 40033: all axes of sensor #2

                    // The sensor is switched back to #1 before the axis is narrowed, so the
                    // expected register value combines sensor 1 with axis 2.
                    c.Get<ComboBox>("_ctrlSensor").SelectedItem = "Sen. #1";
                    c.Get<ComboBox>("_ctrlAxis").SelectedIndex = 1;                          // axis 2 only
                    Assert.True(ClientStand.WaitFor(() => c.Sensor.App[32] == 7, 15000), "40033 = " + c.Sensor.App[32]);   // 40033 = A2S1

                    // Fres is set after Fmax because choosing Fmax refills the Fres list, and the
                    // order is required for 0.625 to be one of its items.
                    c.Get<ComboBox>("_ctrlFmax").SelectedItem = "1000";
                    c.Get<ComboBox>("_ctrlFres").SelectedItem = "0.625";
                    // In this case the combined value of 4096 means App[36] = 0 and App[37] =
                    // 4096.
                    Assert.True(ClientStand.WaitFor(() => (c.Sensor.App[36] << 16 | c.Sensor.App[37]) == 4096 && c.Sensor.App[35] == 1600, 15000),
                        $"40036-38 = {c.Sensor.App[35]} {c.Sensor.App[36]} {c.Sensor.App[37]}");

                    c.Get<TextBox>("_ctrlAvgNumber").Text = "4";
                    // Setting Text in code does not raise Leave, so the form's leave handler is
                    // invoked by name to commit the average count.
                    c.Call("AvgNumber_OnLeave", null, EventArgs.Empty);
                    Assert.Equal(4, c.Device.SensorToPoll.AvgNumber);
                }
            });
        }
    }
}
