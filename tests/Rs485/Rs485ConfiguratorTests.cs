/*
 * Drives the configurator's main form through its controls and checks the results on the device
 * process that Stand runs. A typical test writes register values into one device unit and points
 * Config.xml at that unit over TCP or serial with UseStand. It then runs the form, shows tabs and
 * clicks buttons by control name, and compares the list each run yields and the device's registers
 * or flash with expected values. All tests share one Stand, so each test uses its own unit number
 * and its registers stay apart from the others'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElsaviaRs485Client;
using ElsaviaRs485Configurator;
using ElsaviaRs485Configurator.Models;
using Xunit;

namespace ElsaviaCom.Tests.Rs485
{
    /// <summary>Runs alone: other tests answer every MessageBoxForm they find, and these tests read the program's boxes.</summary>
    [CollectionDefinition("Rs485", DisableParallelization = true)]
    public class Rs485Collection { }

    /// <summary>
    /// The jobs of ElsaviaRs485Configurator (006) through its FormMain against the device stand-in, over Modbus TCP
    /// (127.0.0.1) and Modbus RTU (pty pair; Mono needs bin/libptyshim.so preloaded to open a pty as a SerialPort).
    /// </summary>
    [Collection("Rs485")]
    public class Rs485ConfiguratorTests : IClassFixture<Stand>
    {
        /// <summary>
        /// These are holding register addresses on the device. Alarm slot n starts at Alarm1 + 10 *
        /// n, so slot 3 begins at 40343.
        /// </summary>
        const int Mode = 40015, LowPass = 40376, Alert = 40369, Danger = 40371, Speed = 40373;
        const int TripDelay = 40312, Alarm1 = 40313, SensorMode = 40374, SerialReg = 40039;
        /// <summary>
        /// xUnit creates one instance for the whole class before the first test and disposes it
        /// after the last.
        /// </summary>
        readonly Stand _stand;

        public Rs485ConfiguratorTests(Stand stand) { _stand = stand; }

        /// <summary>The program's own settings (Config.xml) pointing at the stand-in, written by its Configuration.</summary>
        void UseStand(bool tcp, int rtu)
        {
            // Loading first keeps the settings this method does not touch; the tests rely on the
            // form picking up the saved file when it starts.
            var cfg = new Configuration();
            cfg.LoadConfig();
            cfg.ConnSettings.IsModbusTcpClient = tcp;
            cfg.ConnSettings.IPAddress = "127.0.0.1";
            cfg.ConnSettings.TcpPort = _stand.Port;
            cfg.ConnSettings.SerialPortName = _stand.SerialPort;
            // Protocol index 0 goes with TCP and 1 with serial, the same pairing the form keeps
            // when serial is chosen.
            cfg.ConnSettings.ModbusProtocol = tcp ? 0 : 1;
            cfg.ConnSettings.RtuNumber = rtu;
            cfg.SaveConfig();
        }

        /// <summary>
        /// Shorthand that forwards the owner and the control name to Ui.Get.
        /// </summary>
        static T C<T>(object owner, string name) { return Ui.Get<T>(owner, name); }

        /// <summary>Shows the button's tab, as a user does, and clicks the button.</summary>
        static void Click(FormMain f, string button)
        {
            var b = C<Button>(f, button);
            // Climbs the parents to the TabPage holding the button. The page is selected first
            // because Button.PerformClick only clicks a button that can be selected, which a
            // button on a hidden tab cannot.
            Control page = b;
            while (!(page is TabPage)) page = page.Parent;
            C<TabControl>(f, "_ctrlMainTabs").SelectedTab = (TabPage)page;
            // Lets the tab change and its handlers run before the click.
            Application.DoEvents();
            b.PerformClick();
        }

        /// <summary>
        /// Takes the first child of the alarm panel, the panel for the current mode; the read test
        /// expects an Impact panel there for mode 2.
        /// </summary>
        static Control Panel(FormMain f) { return C<Panel>(f, "_ctrlAlarmPanel").Controls[0]; }

        [Fact]
        public void CommunicationSettingsAreKeptInConfigXmlAcrossARestart()
        {
            // Starts from serial on unit 1, so every value the first run sets is a change.
            UseStand(false, 1);
            // Three separate runs of the form stand for restarts: the first changes the settings,
            // the second checks them and changes them again, and the third checks again.
            Ui.Run(f =>
            {
                var tabs = C<TabControl>(f, "_ctrlMainTabs");
                C<RadioButton>(f, "_ctrlTcpConnection").Checked = true;
                C<Control>(f, "_ctrlIPAddress").Text = "127.0.0.1";
                C<TextBox>(f, "_ctrlTcpPort").Text = "5502";
                C<NumericUpDown>(f, "_ctrlElsaviaRS485_CurRtu").Value = 17;
                // Focus rests in the edited box when the tab changes, as it would after typing.
                C<TextBox>(f, "_ctrlTcpPort").Focus();
                tabs.SelectedIndex = 1;                         // leaving the Communication tab saves Config.xml
                Application.DoEvents();
            });
            Ui.Run(f =>
            {
                Assert.True(C<RadioButton>(f, "_ctrlTcpConnection").Checked);
                Assert.Equal("127.0.0.1", C<Control>(f, "_ctrlIPAddress").Text);
                Assert.Equal("5502", C<TextBox>(f, "_ctrlTcpPort").Text);
                Assert.Equal(17, (int)C<NumericUpDown>(f, "_ctrlElsaviaRS485_CurRtu").Value);
                Click(f, "_btnIPAddrMenu");                      // the stored-address menu lists the saved address
                Assert.Contains("127.0.0.1", C<ContextMenuStrip>(f, "_ctrlContextMenuStoredDevices").Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Closes the menu opened by the click so it does not stay open over the rest of
                // the run.
                C<ContextMenuStrip>(f, "_ctrlContextMenuStoredDevices").Close();

                C<RadioButton>(f, "_ctrlSerialConnection").Checked = true;
                Assert.Equal(1, C<ComboBox>(f, "_ctrlModbusProtocol").SelectedIndex);   // serial forces Modbus RTU
                var ports = C<ComboBox>(f, "_ctrlComPort");
                // Picks the pty link Stand made, which must appear among the listed ports.
                ports.SelectedIndex = ports.Items.IndexOf(_stand.SerialPort);
                C<ComboBox>(f, "_ctrlBaudrate").SelectedIndex = C<ComboBox>(f, "_ctrlBaudrate").Items.IndexOf("38400");
                ports.Focus();
                // Any tab other than Communication will do; this one is tab 3.
                C<TabControl>(f, "_ctrlMainTabs").SelectedIndex = 3;
                Application.DoEvents();
            });
            Ui.Run(f =>
            {
                Assert.True(C<RadioButton>(f, "_ctrlSerialConnection").Checked);
                Assert.Equal(_stand.SerialPort, C<ComboBox>(f, "_ctrlComPort").Text);
                Assert.Equal("38400", C<ComboBox>(f, "_ctrlBaudrate").Text);
                Assert.Equal(1, C<ComboBox>(f, "_ctrlModbusProtocol").SelectedIndex);
            });
        }

        [Fact]
        public void ReadConfigurationOverSerialFillsModeFiltersThresholdsTripDelayAndAlarms()
        {
            const int rtu = 11;
            // Mode 2 should select combo index 1 and the Impact panel.
            _stand.Write(rtu, Mode, 2);
            // The two filters are stored in tenths, so 12345 and 25 read back as 1234.5 and 2.5.
            _stand.Write(rtu, LowPass, 12345, 25);
            _stand.WriteFloat(rtu, Alert, 2.5f);
            _stand.WriteFloat(rtu, Danger, 7.25f);
            _stand.Write(rtu, Speed, 1500);
            _stand.Write(rtu, TripDelay, 42);
            for (int i = 0; i < 4; i++)
            {
                // Slots 0 to 2 get axes 13, 14 and 15 with type 5; slot 3 gets axis 4 and type 4,
                // the temperature alarm checked at the end.
                _stand.Write(rtu, Alarm1 + 10 * i, i == 3 ? 4 : 13 + i, i == 3 ? 4 : 5);
                _stand.WriteFloat(rtu, Alarm1 + 10 * i + 4, 10 + i);                     // high
                _stand.WriteFloat(rtu, Alarm1 + 10 * i + 6, 20 + i);                     // high high
            }
            // Serial, so the read goes over Modbus RTU through the pty pair.
            UseStand(false, rtu);
            SensorConfig cfg = null;
            var texts = Ui.Run(f =>
            {
                Click(f, "_btnReadCfg");
                cfg = C<SensorConfig>(f, "_SensorCfg");
                Assert.Equal(1, C<ComboBox>(f, "_ctrlMode").SelectedIndex);
                Assert.Equal("Impact", Panel(f).GetType().Name);
                // In Impact mode the filter group is hidden.
                Assert.False(C<GroupBox>(f, "_grpFilters").Visible);
                // The danger threshold is shown with three decimals.
                Assert.Equal("7.250", C<TextBox>(Panel(f), "_ctrlDangerThreshold").Text);
            });
            // Only the read's message is expected.
            Assert.Equal(new[] { "Sensor Configuration Read" }, texts);
            Assert.Equal(2, cfg.Mode);
            Assert.Equal(1234.5f, cfg.LowPassFilter);
            Assert.Equal(2.5f, cfg.HighPassFilter);
            Assert.Equal(2.5f, cfg.AlertThreshold);
            Assert.Equal(7.25f, cfg.DangerThreshold);
            Assert.Equal(1500, cfg.MachineSpeed);
            Assert.Equal(42, cfg.TripDelay);
            var slots = new[] { cfg.Axis1, cfg.Axis2, cfg.Axis3 };
            for (int i = 0; i < 3; i++)
                Assert.Equal((13 + i, 5, 10f + i, 20f + i), (slots[i].Axis, slots[i].Type, slots[i].High, slots[i].HighHigh));
            Assert.Equal((4, 4), (cfg.Temperature.Axis, cfg.Temperature.Type));
            // 13 degC shows as 13 * 1.8 + 32 = 55.4 degF, compared to three decimals.
            Assert.Equal(13 * 1.8f + 32, cfg.Temperature.High, 3);                       // degC on the sensor, degF shown
        }

        /// <summary>Fills one alarm row of the Vibration panel (type index, high, high high, deadband).</summary>
        static void Row(Control panel, string axis, int type, string high, string highHigh, string deadband)
        {
            // A negative type leaves the combo as it is, for rows such as the temperature row that
            // get no type here.
            if (type >= 0) C<ComboBox>(panel, "_ctrlAlarmType" + axis).SelectedIndex = type;
            C<TextBox>(panel, "_ctrlHigh" + axis).Text = high;
            C<TextBox>(panel, "_ctrlHighHigh" + axis).Text = highHigh;
            C<TextBox>(panel, "_ctrlDeadband" + axis).Text = deadband;
        }

        /// <summary>
        /// Reads the sensor first so the form holds the device's values, then sets the mode, lets
        /// the caller fill the panel and writes; this helper always goes over TCP.
        /// </summary>
        List<string> WriteConfig(int rtu, int modeIndex, Action<Control, FormMain> fill)
        {
            UseStand(true, rtu);
            // Skip(1) drops the first entry, which belongs to the read (as the read test shows),
            // so the caller gets only what follows the write.
            return Ui.Run(f =>
            {
                Click(f, "_btnReadCfg");
                C<ComboBox>(f, "_ctrlMode").SelectedIndex = modeIndex;
                fill(Panel(f), f);
                Click(f, "_btnWriteCfg");
            }).Skip(1).ToList();
        }

        void AssertAlarm(int rtu, int slot, int axis, int type, float high, float highHigh, float deadband)
        {
            // Axis and type are the first two registers of the slot; high, high high and deadband
            // are CDAB floats at offsets 4, 6 and 8.
            int reg = Alarm1 + 10 * slot;
            Assert.Equal(new List<int> { axis, type }, _stand.Read(rtu, reg, 2));
            Assert.Equal((high, highHigh, deadband),
                (_stand.ReadFloat(rtu, reg + 4), _stand.ReadFloat(rtu, reg + 6), _stand.ReadFloat(rtu, reg + 8)));
        }

        [Fact]
        public void WriteVibrationConfiguration()
        {
            const int rtu = 12;
            // Mode index 0 is written as 1 to both the mode register and the sensor mode register.
            var texts = WriteConfig(rtu, 0, (p, f) =>
            {
                C<TextBox>(f, "_ctrlLowPassFilter").Text = "2500";
                C<TextBox>(f, "_ctrlHighPassFilter").Text = "5";
                C<TextBox>(p, "_ctrlTripDelay").Text = "7";
                Row(p, "Axis1", 1, "0.3", "0.5", "0.05");
                // An empty deadband is written as 0.
                Row(p, "Axis3", 2, "1.5", "3", "");
                // 149 and 185 degF become (149 - 32) / 1.8 = 65 and 85 degC; the 9 degF deadband
                // is a difference, so it is only scaled: 9 / 1.8 = 5.
                Row(p, "AxisT", -1, "149", "185", "9");
            });
            Assert.Equal(new[] { "Sensor Configuration Updated" }, texts);
            Assert.Equal(new List<int> { 1 }, _stand.Read(rtu, Mode, 1));
            Assert.Equal(new List<int> { 1 }, _stand.Read(rtu, SensorMode, 1));
            // 2500 and 5 are written in tenths, as 25000 and 50.
            Assert.Equal(new List<int> { 25000, 50 }, _stand.Read(rtu, LowPass, 2));
            Assert.Equal(new List<int> { 7 }, _stand.Read(rtu, TripDelay, 1));
            AssertAlarm(rtu, 0, 1, 1, 0.3f, 0.5f, 0.05f);
            // Axis 2 was left empty, so its slot gets axis 0, type 0 and 100000 for both
            // thresholds.
            AssertAlarm(rtu, 1, 0, 0, 100000f, 100000f, 0f);
            AssertAlarm(rtu, 2, 3, 2, 1.5f, 3f, 0f);
            AssertAlarm(rtu, 3, 4, 4, 65f, 85f, 5f);                                       // degF written as degC
        }

        [Fact]
        public void WriteImpactConfiguration()
        {
            const int rtu = 13;
            // Mode index 1 is written as sensor mode 2.
            var texts = WriteConfig(rtu, 1, (p, f) =>
            {
                C<TextBox>(p, "_ctrlTripDelay").Text = "250";
                C<TextBox>(p, "_ctrlMachineSpeed").Text = "1200";
                // The type index chosen on each row decides both the axis and the type written:
                // index 1 on row 1 gives axis 13 with type 5, and index 3 on row 2 gives axis 11
                // with type 5.
                C<ComboBox>(p, "_ctrlAlarmTypeAxis1").SelectedIndex = 1;
                C<TextBox>(p, "_ctrlAlertThreshold").Text = "2.5";
                C<TextBox>(p, "_ctrlDangerThreshold").Text = "6";
                C<TextBox>(p, "_ctrlHighAxis1").Text = "4";
                C<TextBox>(p, "_ctrlHighHighAxis1").Text = "8";
                C<ComboBox>(p, "_ctrlAlarmTypeAxis2").SelectedIndex = 3;
                C<TextBox>(p, "_ctrlHighAxis2").Text = "1.5";
                C<TextBox>(p, "_ctrlHighHighAxis2").Text = "2.5";
            });
            Assert.Equal(new[] { "Sensor Configuration Updated" }, texts);
            Assert.Equal(new List<int> { 2 }, _stand.Read(rtu, SensorMode, 1));
            Assert.Equal((2.5f, 6f), (_stand.ReadFloat(rtu, Alert), _stand.ReadFloat(rtu, Danger)));
            Assert.Equal(new List<int> { 1200 }, _stand.Read(rtu, Speed, 1));
            Assert.Equal(new List<int> { 250 }, _stand.Read(rtu, TripDelay, 1));
            AssertAlarm(rtu, 0, 13, 5, 4f, 8f, 0f);
            AssertAlarm(rtu, 1, 11, 5, 1.5f, 2.5f, 0f);
            // Slot 2 was not filled and gets the empty-slot values.
            AssertAlarm(rtu, 2, 0, 0, 100000f, 100000f, 0f);
        }

        [Fact]
        public void WriteDetonationConfiguration()
        {
            const int rtu = 14;
            // Mode index 2 is written as mode 4.
            var texts = WriteConfig(rtu, 2, (p, f) =>
            {
                C<TextBox>(p, "_ctrlTripDelay").Text = "30";
                Row(p, "Detonation", 1, "3", "6", "0.5");
                // The temperature row's empty high is taken as 100000 degF and converted to
                // (100000 - 32) / 1.8; 212 degF becomes 100 degC.
                Row(p, "AxisT", -1, "", "212", "");
            });
            Assert.Equal(new[] { "Sensor Configuration Updated" }, texts);
            Assert.Equal(new List<int> { 4 }, _stand.Read(rtu, Mode, 1));
            Assert.Equal(new List<int> { 30 }, _stand.Read(rtu, TripDelay, 1));
            // The single Detonation row is copied to slots 0 to 2, axes 7, 8 and 9, each with type
            // 7.
            for (int i = 0; i < 3; i++)
                AssertAlarm(rtu, i, 7 + i, 7, 3f, 6f, 0.5f);                                // one alarm on axes 1..3
            AssertAlarm(rtu, 3, 4, 4, (100000f - 32f) / 1.8f, 100f, 0f);
        }

        [Fact]
        public void ABadThresholdIsRefusedWithThePanelsMessageAndNothingIsWritten()
        {
            const int rtu = 15;
            // A known value set beforehand shows whether the refused write changed anything.
            _stand.Write(rtu, TripDelay, 99);
            var texts = WriteConfig(rtu, 0, (p, f) =>
            {
                C<TextBox>(p, "_ctrlTripDelay").Text = "7";
                // High 0.5 plus an empty deadband (0) is above the high high of 0.3, which the
                // check refuses.
                Row(p, "Axis2", 1, "0.5", "0.3", "");
            });
            // Only the panel's message is expected, with no update message.
            Assert.Single(texts);
            Assert.Contains("Axis #2 [High High] must be larger then [High + Deadband].", texts[0]);
            Assert.Equal(new List<int> { 99 }, _stand.Read(rtu, TripDelay, 1));
            // Slot 1 of this unit is still 0, 0.
            Assert.Equal(new List<int> { 0, 0 }, _stand.Read(rtu, Alarm1 + 10, 2));

            texts = WriteConfig(rtu, 0, (p, f) => Row(p, "Axis2", 1, ".", "", ""));   // a lone point, which the key filter lets in
            Assert.Single(texts);
            Assert.Contains("One or more values are not valid numbers.", texts[0]);
            // Still 99, so the second refusal wrote nothing either.
            Assert.Equal(new List<int> { 99 }, _stand.Read(rtu, TripDelay, 1));
        }

        [Fact]
        public void SetNewRtuThenRebootOverSerial()
        {
            const int rtu = 30, newRtu = 31;
            UseStand(false, rtu);
            var texts = Ui.Run(f =>
            {
                C<NumericUpDown>(f, "_ctrlElsaviaRS485_NewRtu").Value = newRtu;
                Click(f, "_btnSetRtu");
                // The test expects the configured RTU to follow the new address at once.
                Assert.Equal(newRtu, Ui.Cfg.ConnSettings.RtuNumber);
                // the sensor (told by its serial number) restarts with the new RTU in 40368
                Assert.True(Ui.Wait(() => Serial(newRtu) == 1000000 + rtu && _stand.Read(newRtu, 40368, 1)[0] == newRtu, 10000));
                var tabs = C<TabControl>(f, "_ctrlMainTabs");                               // a visit to the Communication tab
                tabs.SelectedIndex = 0;
                C<TextBox>(f, "_ctrlReadTimeout").Focus();
                tabs.SelectedIndex = 1;
                Application.DoEvents();
                // The RTU must still be the new one after leaving the Communication tab.
                Assert.Equal(newRtu, Ui.Cfg.ConnSettings.RtuNumber);
                Click(f, "_btnReboot");
            });
            // Three texts are expected in this order: the address message, the reboot
            // confirmation, then the address message again.
            Assert.Equal(new[] { "Sensor RTU updated", "You are about to reboot the ELSAVIA-RS485 Sensor.\nContinue?", "Sensor RTU updated" }, texts);
            Assert.Equal(2, _stand.Read(newRtu, 40001, 1)[0] >> 8);                      // rebooted: the loader answers
        }

        int Serial(int unit)
        {
            // The high word comes first, so a serial of 1000030 reads as registers 15 and 16990
            // (15 * 65536 + 16990). Any failure, such as no answer while the sensor restarts,
            // gives -1 so the polling goes on.
            try { var r = _stand.Read(unit, SerialReg, 2); return r[0] << 16 | r[1]; }
            catch (Exception) { return -1; }
        }

        /// <summary>An Intel HEX image at the stand-in's flash start (0x8000); returns its bytes.</summary>
        byte[] HexFile(string name, int length, int seed)
        {
            var data = new byte[length];
            // A fixed seed gives the same image on every run.
            new Random(seed).NextBytes(data);
            var hex = new StringBuilder();
            for (int at = 0; at < length; at += 16)
            {
                // The last record is shorter: 1500 bytes make 93 records of 16 bytes and one of
                // 12. For the sizes used here the addresses stay within 16 bits, so no extended
                // address record is needed.
                int n = Math.Min(16, length - at), addr = 0x8000 + at;
                var rec = new List<byte> { (byte)n, (byte)(addr >> 8), (byte)addr, 0 };
                rec.AddRange(data.Skip(at).Take(n));
                // This uses the same two's-complement checksum as Hex.Record.
                rec.Add((byte)(-rec.Sum(b => b)));
                hex.AppendLine(":" + string.Concat(rec.Select(b => b.ToString("X2"))));
            }
            hex.AppendLine(":00000001FF");
            File.WriteAllText(_stand.TempFile(name), hex.ToString());
            return data;
        }

        /// <summary>The image is in the flash after the 64-byte UAIIB (signature 0xA500FF5A) that the upgrader puts first.</summary>
        static void AssertFlashHolds(byte[] flash, byte[] image)
        {
            Assert.NotNull(flash);
            Assert.Equal(0xA500FF5Au, BitConverter.ToUInt32(flash, 0x8000));
            // Bytes 64 onward of the image must match the flash from 0x8000 + 64; the first 64 are
            // taken by the UAIIB.
            Assert.Equal(image.Skip(64), flash.Skip(0x8000 + 64).Take(image.Length - 64));
        }

        [Fact]
        public void FirmwareUpgradeOverTcpPutsTheImageInTheFlash()
        {
            const int rtu = 20;
            byte[] image = HexFile("fw.hex", 1500, 1);
            UseStand(true, rtu);
            var texts = Ui.Run(f =>
            {
                C<TextBox>(f, "_ctrlFirmwareHexFile").Text = _stand.TempFile("fw.hex");
                Click(f, "_btnFirmwareUpgrade");
                Ui.Wait(() => Ui.Messages.Count > 0, 10000);                               // the result box comes after the dialog
            });
            Assert.Equal(new[] { "Firmware Updated Successfully." }, texts);
            // The flash of the unit addressed over TCP must hold the new image.
            AssertFlashHolds(_stand.Flash(rtu), image);
        }

        [Fact]
        public void SerialNumberUpgradeOverSerialWritesLoadersFirmwareAndTheNewSerial()
        {
            const int rtu = 21;
            // Three images of different sizes and seeds, so each flash can be told apart.
            byte[] user = HexFile("user.hex", 700, 2), secondary = HexFile("second.hex", 900, 3), firmware = HexFile("fw2.hex", 1100, 4);
            UseStand(false, rtu);
            var texts = Ui.Run(f =>
            {
                C<TextBox>(f, "_ctrlUserBootloaderHexFileForSerial").Text = _stand.TempFile("user.hex");
                C<TextBox>(f, "_ctrlSecondaryBootloaderHexFileForSerial").Text = _stand.TempFile("second.hex");
                C<TextBox>(f, "_ctrlFirmwareHexFileForSerial").Text = _stand.TempFile("fw2.hex");
                C<TextBox>(f, "_ctrlNewSerial").Text = "12345678";
                Click(f, "_btnSerialUpgrade");
                Ui.Wait(() => Ui.Messages.Count > 0, 10000);
            }, 240000);
            Assert.Equal(new[] { "Firmware Updated Successfully." }, texts);
            AssertFlashHolds(_stand.Flash(rtu), user);                                     // user loader on the sensor's RTU
            AssertFlashHolds(_stand.Flash(254), firmware);                                 // then loader and firmware on 254
            // The new serial is read as a 32-bit value at offset 28 of the UAIIB in unit 254's
            // flash.
            Assert.Equal(12345678u, BitConverter.ToUInt32(_stand.Flash(254), 0x8000 + 28));
        }

        [Fact]
        public void BootloaderUpgradeStopsAtThePasswordGate()
        {
            const int rtu = 22;
            // Only the file is needed; its bytes are never compared, since nothing may reach the
            // flash.
            HexFile("boot.hex", 600, 5);
            UseStand(true, rtu);
            var dialogs = new List<string>();
            Ui.OnDialog = d =>
            {
                dialogs.Add(d.GetType().Name);
                // Only the first dialog is answered: a wrong password, a check of the error text,
                // then Cancel.
                if (d is FormAdminPassword && dialogs.Count == 1)
                {
                    C<TextBox>(d, "_ctrlPassword").Text = "0000";
                    C<Button>(d, "_btnOk").PerformClick();
                    Assert.Equal("Invalid password.", C<Label>(d, "_lblError").Text);
                    C<Button>(d, "_btnCancel").PerformClick();
                }
            };
            // The handler is cleared in finally, even when an assertion fails, so it cannot act on
            // dialogs in later tests.
            try
            {
                var texts = Ui.Run(f =>
                {
                    C<TextBox>(f, "_ctrlBootloaderHexFile").Text = _stand.TempFile("boot.hex");
                    Click(f, "_btnBootloaderUpgrade");
                });
                Assert.Empty(texts);
            }
            finally { Ui.OnDialog = null; }
            // Every dialog seen was the password form.
            Assert.Equal("FormAdminPassword", dialogs.Distinct().Single());
            // No flash dump for the unit means nothing was written to it.
            Assert.Null(_stand.Flash(rtu));
        }
    }
}
