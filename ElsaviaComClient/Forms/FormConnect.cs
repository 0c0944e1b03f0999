/*
 * Edits a ConnectionSettings object for either a Modbus TCP or a Modbus RTU serial connection,
 * plus the sensor's RTU number. The caller may set ConnSettings and StoredDeviceAddresses before
 * showing the dialog. OnLoad copies them into the controls, and the radio buttons enable one group
 * of inputs through UpdateEnabled. OK_OnClick validates the active group and writes the values
 * back into ConnSettings before closing with OK, while Cancel closes without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using GalroRa.ElsaviaComDevice.Helpers;

namespace GalroRa.ElsaviaComClient.Forms
{
    /// <summary>
    /// Connection dialog: Modbus TCP (address, port) or Modbus RTU on a serial port (port, baud rate), and the sensor RTU
    /// </summary>
    public class FormConnect : Form
    {
        /// <summary>
        /// Set by the caller to prefill the controls, or created empty in OnLoad; on Connect the
        /// chosen values are written into this same object, which the caller reads afterwards.
        /// </summary>
        public ConnectionSettings ConnSettings;
        /// <summary>
        /// Optional earlier device addresses listed in the address drop-down; may be null.
        /// </summary>
        public List<string> StoredDeviceAddresses;

        private RadioButton _ctrlTcp, _ctrlSerial;
        private ComboBox _ctrlIPAddress, _ctrlSerialPort, _ctrlBaudRate;
        private NumericUpDown _ctrlTcpPort, _ctrlRtu;
        private Button _btnOK, _btnCancel;

        public FormConnect()
        {
            Text = "Connect";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 200);

            _ctrlTcp = new RadioButton { Name = "_ctrlTcp", Text = "Modbus TCP", AutoSize = true, Location = new Point(12, 10) };
            _ctrlIPAddress = new ComboBox { Name = "_ctrlIPAddress", Location = new Point(110, 34), Width = 120 };
            _ctrlTcpPort = new NumericUpDown { Name = "_ctrlTcpPort", Location = new Point(240, 34), Width = 75, Maximum = 65535 };
            _ctrlSerial = new RadioButton { Name = "_ctrlSerial", Text = "Modbus RTU (serial)", AutoSize = true, Location = new Point(12, 66) };
            _ctrlSerialPort = new ComboBox { Name = "_ctrlSerialPort", Location = new Point(110, 90), Width = 120 };
            _ctrlBaudRate = new ComboBox { Name = "_ctrlBaudRate", Location = new Point(240, 90), Width = 75 };
            // 1..247 is the Modbus slave address range.
            _ctrlRtu = new NumericUpDown { Name = "_ctrlRtu", Location = new Point(110, 126), Width = 60, Minimum = 1, Maximum = 247 };
            // No DialogResult here, so a failed check in OK_OnClick keeps the dialog open.
            _btnOK = new Button { Name = "_btnOK", Text = "Connect", Location = new Point(154, 164) };
            _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(240, 164) };
            Controls.AddRange(new Control[] {
                _ctrlTcp, new Label { Text = "Address / port:", AutoSize = true, Location = new Point(28, 37) }, _ctrlIPAddress, _ctrlTcpPort,
                _ctrlSerial, new Label { Text = "Port / baud:", AutoSize = true, Location = new Point(28, 93) }, _ctrlSerialPort, _ctrlBaudRate,
                new Label { Text = "Sensor RTU:", AutoSize = true, Location = new Point(28, 129) }, _ctrlRtu,
                _btnOK, _btnCancel });
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;

            _ctrlBaudRate.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200" });
            // Only the TCP radio is watched: the two radios share one container, so checking
            // either one changes the TCP radio's state and raises this event.
            _ctrlTcp.CheckedChanged += (s, e) => UpdateEnabled();
            _btnOK.Click += OK_OnClick;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ConnSettings == null)
                ConnSettings = new ConnectionSettings();

            if (StoredDeviceAddresses != null)
                foreach (var a in StoredDeviceAddresses)
                    _ctrlIPAddress.Items.Add(a);
            _ctrlIPAddress.Text = ConnSettings.IPAddress;
            _ctrlTcpPort.Value = ConnSettings.TcpPort;
            // Ports are listed as found at load time; a saved port name is still shown as text
            // even if it is not in the list.
            _ctrlSerialPort.Items.AddRange(SerialPort.GetPortNames());
            _ctrlSerialPort.Text = ConnSettings.SerialPortName;
            _ctrlBaudRate.Text = ConnSettings.SerialBaudRate.ToString();
            // Clamped because NumericUpDown.Value throws outside Minimum..Maximum; a stored 0
            // shows as 1, a stored 300 as 247.
            _ctrlRtu.Value = Math.Max(1, Math.Min(247, ConnSettings.RtuNumber));
            _ctrlTcp.Checked = ConnSettings.IsModbusTcpClient;
            _ctrlSerial.Checked = !ConnSettings.IsModbusTcpClient;
            // Called directly because the TCP radio's CheckedChanged does not fire when it stays
            // unchecked, e.g. for a serial setting, where both radios start unchecked.
            UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            _ctrlIPAddress.Enabled = _ctrlTcpPort.Enabled = _ctrlTcp.Checked;
            _ctrlSerialPort.Enabled = _ctrlBaudRate.Enabled = !_ctrlTcp.Checked;
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            int baudRate;
            // && binds tighter than ||: TCP needs a non-blank address, serial needs a non-blank
            // port and an integer baud rate; baudRate is only the TryParse target.
            if (_ctrlTcp.Checked && _ctrlIPAddress.Text.Trim().Length == 0 ||
                !_ctrlTcp.Checked && (_ctrlSerialPort.Text.Trim().Length == 0 || !int.TryParse(_ctrlBaudRate.Text, out baudRate)))
            {
                MessageBox.Show("Please enter the device address or the serial port and baud rate.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only the active transport's fields are overwritten, so the other transport keeps its
            // previous values.
            ConnSettings.IsModbusTcpClient = _ctrlTcp.Checked;
            ConnSettings.RtuNumber = (int)_ctrlRtu.Value;
            if (_ctrlTcp.Checked)
            {
                ConnSettings.IPAddress = _ctrlIPAddress.Text.Trim();
                ConnSettings.TcpPort = (int)_ctrlTcpPort.Value;
            }
            else
            {
                ConnSettings.SerialPortName = _ctrlSerialPort.Text.Trim();
                ConnSettings.SerialBaudRate = int.Parse(_ctrlBaudRate.Text);
            }
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
