/*
 * Shows a dialog that reads a board's serial number over a Modbus RTU serial link and writes a new
 * one. When the form is shown, GetSerialNumber opens a connection, reads two registers into a
 * 32-bit number and closes the connection. OK runs SetSerialNumber: it connects, reads the packed
 * firmware id, reboots the board if it isn't running the loader, reconnects after the configured
 * delay, writes the serial and the flash command, then polls the flash status. The serial port and
 * client are shared fields; each operation creates them with CreateModbusClient and always
 * releases them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using GalroRa.Modbus;
using TriVibeConfigurator.Configuration;
using JaldaDor;
using System.Threading;

namespace TriVibeConfigurator.Forms
{
    public class FormSerial : Form
    {
        public FormSerial()
        {
            InitializeComponent();
        }

        #region private variables

        /// <summary>
        /// Set by CreateModbusClient and nulled by ReleaseModbusClient, so it only holds a port
        /// during one read or write sequence.
        /// </summary>
        private SerialPort _SerialPort;
        private ModbusRtuClient _ModbusClient=null;

        /// <summary>
        /// Set by GetSystemInfo from the high part of the system info register and compared by
        /// SetSerialNumber against the loader id.
        /// </summary>
        private int _FirmwareId=0;
        private int _Revision=0;

        #endregion private variables

        #region event handlers

        private void FormSerial_Shown(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the blocking serial read runs on the UI thread.
            btnOK.Enabled = false;
            btnCancel.Enabled = false;

            GetSerialNumber();

            btnOK.Enabled = true;
            btnCancel.Enabled = true;
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            // Because btnOK carries DialogResult.OK, a modal dialog closes once this handler
            // returns normally.
            btnOK.Enabled = false;
            btnCancel.Enabled = false;

            SetSerialNumber();

            btnOK.Enabled = true;
            btnCancel.Enabled = true;
        }
        #endregion event handlers

        #region private methods
        /// <summary>
        /// Opens the configured COM port with the default line settings and creates a client
        /// addressed to the RTU number of the target device. An existing client is reused, so
        /// ReleaseModbusClient must run between sessions for a new port to take effect. Any failure
        /// is shown in the message label and rethrown with the same text.
        /// </summary>
        private void CreateModbusClient(Device targetDevice)
        {
            try
            {
                _SerialPort = new SerialPort(Program.Cfg.ComPort, Config.DefaultBaudrate, Config.DefaultParity, Config.DefaultDataBits, Config.DefaultStopBits);
                _SerialPort.DtrEnable = true;
                _SerialPort.RtsEnable = true;
                _SerialPort.Handshake = Handshake.RequestToSend;
                _SerialPort.ReadTimeout = 500;
                _SerialPort.WriteTimeout = 100;

                if (!_SerialPort.IsOpen)
                {
                    _SerialPort.Open();
                }
                int rtuNumber= Config.TriVibeBoardRtu;
                if (targetDevice == Device.ElsaviaDbSensor)
                {
                    rtuNumber = Config.ElsaviaDBSensorRtu;
                }
                
                if (_ModbusClient == null)
                {
                    _ModbusClient = new ModbusRtuClient(_SerialPort, (byte)rtuNumber);
                }
            }
            catch (Exception ex)
            {
                AddMessage("Create Modbus Client Failed: " + ex.Message);
                throw new Exception("Create Modbus Client Failed.\n" + ex.Message);
            }
        }
        /// <summary>
        /// DoEvents lets the label repaint while the caller keeps the UI thread busy with serial
        /// I/O or Thread.Sleep.
        /// </summary>
        private void AddMessage(string msg)
        {
            _ctrlMsg.Text = msg;
            Application.DoEvents();
        }

        /// <summary>
        /// The port and the client are released in separate try blocks, so a failure closing one
        /// does not skip the other. Both fields are nulled regardless of errors.
        /// </summary>
        private void ReleaseModbusClient()
        {
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        _SerialPort.Close();
                    }
                }
            }
            catch { }
            finally
            {
                _SerialPort = null;
            }
            try
            {
                if (_ModbusClient != null)
                {
                    _ModbusClient.Disconnect();
                }
            }
            catch { }
            finally
            {
                _ModbusClient = null;
            }
        }

        #endregion

        private void FormSerial_Load(object sender, EventArgs e)
        {

        }

        private void GetSerialNumber()
        {
            try
            {
                AddMessage("Read Current Serial Number ...");
                CreateModbusClient(Device.TriVibe);
                List<int> hiuID = new List<int>();

                hiuID = _ModbusClient.ReadBatchRegisters(
                    ModbusMap.MODBUS_HUIDL_REGISTER, 
                    2, false);
                // The first register is the high word. For example, registers 0x1234 and 0x5678
                // give 0x12345678, which is shown as 305419896.
                UInt32 uMRID = (UInt32)((hiuID[0] << 16) | hiuID[1]);
                textSerialOld.Text = string.Format("{0}",uMRID);
                AddMessage("");
            }
            catch (Exception ex)
            {
                string errMsg = "Read Serial Number Failed: " + ex.Message;
                // Read errors are not rethrown; the form still opens and shows Unknown.
                textSerialOld.Text = "Unknown";
                AddMessage(errMsg);
            }
            finally
            {
                ReleaseModbusClient();
            }
        }

        private void SetSerialNumber()
        {
            try
            {
                AddMessage("Starting bootloader ...");
                CreateModbusClient(Device.TriVibe);
                GetSystemInfo();               
                // If the board is not already in the loader, it is reset. The connection is then
                // closed and reopened after Program.Cfg.RebootDelay, so the writes below go to the
                // restarted board.
                if (_FirmwareId != Config.LoaderTriVibeId)
                {
                    RebootBoard();
                    ReleaseModbusClient();
                    Thread.Sleep(Program.Cfg.RebootDelay);
                    CreateModbusClient(Device.TriVibe);
                }
                AddMessage("Write Serial Number ...");
                // Parse throws on empty, non-numeric or out-of-range text; the catch below reports
                // that like any other failure.
                UInt32 uMRID = UInt32.Parse(textSerial.Text);
                // The value is split into 16-bit words, high word first, matching the order
                // GetSerialNumber reads. For example, 305419896 gives HighPart 4660 (0x1234) and
                // LowPart 22136 (0x5678).
                int LowPart = (int)(uMRID & 0xFFFF);
                int HighPart = (int)((uMRID>>16) & 0xFFFF);
                List<int> hiuID =
                 new List<int> { HighPart, LowPart };
                _ModbusClient.WriteBatchRegister(
                    ModbusMap.MODBUS_HUIDL_REGISTER, 
                    hiuID, false);

                // Six registers starting at MODBUS_HUIDH_REGISTER are written with 0xFFFF before
                // the flash control command.
                hiuID = new List<int>{ 
                    0xFFFF, 0xFFFF, 
                    0xFFFF, 0xFFFF, 
                    0xFFFF, 0xFFFF };
                _ModbusClient.WriteBatchRegister(
                    ModbusMap.MODBUS_HUIDH_REGISTER,
                     hiuID, false);
                _ModbusClient.WriteBatchRegister(
                    ModbusMap.MODBUS_FLASH_CONTROL_REGISTER, 
                    new List<int> { 10 }, false);

                // Polls up to five times, sleeping one second after each read that is not
                // complete, so the wait is at most about five seconds. The last status read
                // decides success.
                int status = ModbusMap.MODBUS_IN_PROGRESS;
                int retries = 5;
                while (retries-- > 0)
                {
                    status = _ModbusClient.ReadRegister(
                        ModbusMap.MODBUS_FLASH_STATUS_REGISTER, false);
                    if (status == ModbusMap.MODBUS_COMPLETE)
                        break;

                    System.Threading.Thread.Sleep(1000);
                }
                if (status != ModbusMap.MODBUS_COMPLETE)
                {
                    throw new InvalidOperationException(
                        "Status of assigning serial number operation is invalid. Status = " + status.ToString());
                }
                System.Windows.Forms.MessageBox.Show(
                    "New Serial Number Set",
                   Program.Cfg.Title,
                   MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                AddMessage("Write Serial Number Failed: " + ex.Message);
                // The failure is rethrown to OK_OnClick after the finally block has released the
                // port.
                throw new Exception("Write Serial Number Failed.\n" + ex.Message);
            }
            finally
            {
                ReleaseModbusClient();
            }
        }

        private void GetSystemInfo()
        {
            try
            {

                AddMessage("Reading System Information ...");
                // The register packs the firmware id above bit 8 and the revision in the low byte.
                // For example, 0x0203 gives firmware id 2 and revision 3.
                int packedFirmware = _ModbusClient.ReadRegister(ModbusMap.SystemInfoAddress, false);
                _FirmwareId = packedFirmware >> 8;
                _Revision = packedFirmware & 0xFF;
            }
            catch (Exception ex)
            {
                AddMessage("Reading System Information Failed.");
                AddMessage("Error: " + ex.Message);
                throw new Exception("Reading System Information Failed.\n" + ex.Message);

            }
        }

        private void RebootBoard()
        {
            try
            {
                AddMessage("Reboot Board ...");
                // Writes the reset value to the system control register. The caller closes the
                // port and waits for the reboot itself.
                _ModbusClient.WriteBatchRegister(
                    ModbusMap.SystemControlAddress, 
                    new List<int> { ModbusMap.SystemControlReset }, false);
                
            }
            catch (Exception ex)
            {
                AddMessage("Create Modbus Client Failed.");
                AddMessage("Error: " + ex.Message);
                throw new Exception("Create Modbus Client Failed.\n" + ex.Message);
            }
        }

        #region designer

        private System.ComponentModel.IContainer components = null;
        private Button btnOK;
        private Button btnCancel;
        private Label label1;
        private TextBox textSerial;
        private Label label2;
        private TextBox textSerialOld;
        /// <summary>
        /// Status line updated through AddMessage. An empty string clears it after a successful
        /// read.
        /// </summary>
        private Label _ctrlMsg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textSerial = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textSerialOld = new System.Windows.Forms.TextBox();
            this._ctrlMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(78, 115);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(186, 115);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(35, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "New Serial Number:";
            // 
            // textSerial
            // 
            this.textSerial.Location = new System.Drawing.Point(137, 51);
            this.textSerial.Name = "textSerial";
            this.textSerial.Size = new System.Drawing.Size(147, 20);
            this.textSerial.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Current Serial Number:";
            // 
            // textSerialOld
            // 
            this.textSerialOld.Location = new System.Drawing.Point(137, 12);
            this.textSerialOld.Name = "textSerialOld";
            this.textSerialOld.ReadOnly = true;
            this.textSerialOld.Size = new System.Drawing.Size(147, 20);
            this.textSerialOld.TabIndex = 0;
            this.textSerialOld.TabStop = false;
            // 
            // _ctrlMsg
            // 
            this._ctrlMsg.Location = new System.Drawing.Point(12, 81);
            this._ctrlMsg.Name = "_ctrlMsg";
            this._ctrlMsg.Size = new System.Drawing.Size(306, 24);
            this._ctrlMsg.TabIndex = 4;
            this._ctrlMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormSerial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 152);
            this.Controls.Add(this.textSerialOld);
            this.Controls.Add(this._ctrlMsg);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textSerial);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSerial";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Serial Number";
            this.Load += new System.EventHandler(this.FormSerial_Load);
            this.Shown += new System.EventHandler(this.FormSerial_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer
    }
}
