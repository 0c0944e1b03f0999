/*
 * Lets a user configure a relay board and the sensor behind it over Modbus RTU on a serial port,
 * and watch the sensor's live readings. Connecting opens or reuses the serial port, reads both
 * devices' revisions and settings into Program.Cfg, copies them into the controls and starts a
 * background worker that reads live data about once a second into the relay list views. Edits flow
 * from the controls into Program.Cfg through UpdateTriVibeConfigFromControls; when a value really
 * changed, AutoSave writes everything to both devices, first asking to connect if needed. Each
 * write pauses the worker through a pair of flags and brackets the register writes with
 * master-timeout writes on the board. One shared Modbus client serves both devices, and each read
 * or write routine sets its unit id first; three failed polls in a row force a disconnect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using GalroRa.Modbus;
using GalroRa.ElsaviaComSignalProcessing;
using TriVibeConfigurator.Constants;
using TriVibeConfigurator.Forms;
using JaldaDor;

namespace TriVibeConfigurator
{
    public partial class FormMain : Form
    {
        #region Fields

        // Core
        private ModbusRtuClient _ModbusClient;
        /// <summary>
        /// Survives Disconnect, which closes the port but keeps the object; ConnectDevice reuses it
        /// while the port name and handshake setting still match.
        /// </summary>
        private SerialPort _SerialPort;
        /// <summary>
        /// Holds the status text that the latest SetStatus call replaced; PopStatus puts it back,
        /// so only one level can be restored.
        /// </summary>
        private String _OriginalStatus;
        /// <summary>
        /// Raw revision word read from the board, split into two bytes for display by
        /// SetRevisionControls.
        /// </summary>
        private int _TriVibeRevision;
        private int _ElsaviaDbRevision;

        // Live data thread
        private BackgroundWorker _PollingThread;
        /// <summary>
        /// Written by the UI thread in PausePolling and ResumePolling and read by the polling
        /// worker at the top of each loop pass.
        /// </summary>
        private bool _PollingPauseRequested;
        /// <summary>
        /// The worker's answer to _PollingPauseRequested; the UI thread spins until this flag takes
        /// the value it waits for.
        /// </summary>
        private bool _IsPollingPaused;

        /// <summary>
        /// Read by the polling worker to decide whether to poll; the IsConnected property instead
        /// reflects the Program button.
        /// </summary>
        private bool _IsConnected;
        /// <summary>
        /// Counts failed polls in a row; any successful poll sets it back to zero, and 3 triggers
        /// ProcessCommErros.
        /// </summary>
        private int _CommErrors;

        // Avoid calling AutoSave inside event handlers when
        // setting GUI controls programmatically
        private bool _SupressGuiEvents;

        #endregion

        #region Ctor and Form event handlers

        public FormMain()
        {
            InitializeComponent();

            _ModbusClient = null;
            _SerialPort = null;
            _IsConnected = false;
            _SupressGuiEvents = false;
            // Starts the failure counter at zero so the first polls are not treated as a recovery
            // case.
            ResetCommErrors();
        }

        private void OnLoad(Object sender, EventArgs e)
        {
            _ctrlStatus.Text = "Disconnected";
            _ctrlStatus.BackColor = Color.LightPink;
            // The configuration must be loaded before any control is filled from Program.Cfg
            // below.
            Program.Cfg.Load();

            // Detect available comm ports
            bool ScpOldValue = _ctrlShowOnlyCompitible.Checked;
            // Assigning a different value raises CheckedChanged, whose handler detects the ports
            // and saves; assigning the same value raises no event, hence the explicit call below.
            _ctrlShowOnlyCompitible.Checked = Program.Cfg.ShowOnlyCompitibleComPorts;
            if (ScpOldValue == _ctrlShowOnlyCompitible.Checked)
            {
                DetectCommPorts(_ctrlShowOnlyCompitible.Checked);
            }

            // This assignment can raise UseRTSHandshake_OnCheckedChanged, which only stores the
            // same value back into Program.Cfg.
            _ctrlUseRTSHandshake.Checked = Program.Cfg.UseRTSHandshake;

            _ctrlStartupDelay1.Text = Program.Cfg.RelayConfig[0].StartupDelay.ToString();
            _ctrlStartupDelay2.Text = Program.Cfg.RelayConfig[1].StartupDelay.ToString();
            // Without the flag, setting the checkbox would raise UseAdcOutput_CheckedChanged and
            // start an AutoSave, which prompts to connect, while the window is still loading.
            _SupressGuiEvents = true;
            _ctrlUseAdcOutput.Checked = Program.Cfg.UseAdcOutput;
            _SupressGuiEvents = false;
            // Setting Text programmatically raises no Leave, so no range check or AutoSave happens
            // here.
            _ctrl20mALevel.Text = Program.Cfg.Level20mA.ToString();

            // Builds each list from the relay's saved bit mask; later
            // UpdateTriVibeConfigFromControls reads the masks back from these lists.
            SetAlarmConditionListForRelay(RelayConfig.Relay1);
            SetAlarmConditionListForRelay(RelayConfig.Relay2);

            // Lets the Live Data column fill the rest of the list width.
            SetLastColumnAutoWidth(_ctrlAlarmConditionsForRelay1);
            SetLastColumnAutoWidth(_ctrlAlarmConditionsForRelay2);
        }

        private void ShowOnlyCompitibleComPorts_OnCheckedChanged(object sender, EventArgs e)
        {
            // Refills the port list with the filter now chosen, then stores and saves the choice
            // at once.
            DetectCommPorts(_ctrlShowOnlyCompitible.Checked);

            Program.Cfg.ShowOnlyCompitibleComPorts = _ctrlShowOnlyCompitible.Checked;
            Program.Cfg.Save();
        }

        private void MM_Help_About_OnClick(object sender, EventArgs e)
        {
            FormAbout AboutForm = new FormAbout(Program.Cfg);
            AboutForm.ShowDialog();
        }

        private void MM_File_Exit_OnClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MM_Tools_UpdateFirmware_OnClick(object sender, EventArgs e)
        {
            // Closes the connection and serial port before the firmware dialogs are shown.
            Disconnect();

            // A port must be chosen before the settings dialog opens, since the dialog is given
            // the selected port name.
            if ((_ctrlPortList.Text == null) || (_ctrlPortList.Text == ""))
            {
                MessageBox.Show("You didn't select COM Port.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Forms.FormUpdateFirmwareSettings settingsForm = new Forms.FormUpdateFirmwareSettings();

            settingsForm.SelectedComPort = _ctrlPortList.Text;
            settingsForm.HexFilePath = Program.Cfg.LastUsedHexFile;
            settingsForm.TargetDevice = Program.Cfg.TargetDevice;
            settingsForm.RebootDelay = Program.Cfg.RebootDelay;

            // Cancelling the settings dialog, or declining the confirmation below, leaves
            // Program.Cfg untouched.
            if (settingsForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (MessageBox.Show("WARNING: Firmware upgrade may turn off any active relays.\nContinue?",
                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The path is checked after the confirmation, so an empty or missing file is reported
            // only once the user has agreed to continue.
            if ((settingsForm.HexFilePath == null) || (settingsForm.HexFilePath == ""))
            {
                MessageBox.Show("You didn't select HEX file.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (System.IO.File.Exists(settingsForm.HexFilePath) == false)
            {
                MessageBox.Show("Selected HEX fiel do not exists.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The dialog's choices are stored and saved only after every check above has passed.
            Program.Cfg.TargetDevice = settingsForm.TargetDevice;
            Program.Cfg.LastUsedHexFile = settingsForm.HexFilePath;
            Program.Cfg.RebootDelay = settingsForm.RebootDelay;
            Program.Cfg.Save();

            // The update dialog receives the target device and file path; the port name was handed
            // only to the settings dialog.
            Forms.FormUpdateFirmware updFwForm = new Forms.FormUpdateFirmware();
            updFwForm.TargetDevice = settingsForm.TargetDevice;
            updFwForm.HexFilePath = settingsForm.HexFilePath;
            updFwForm.ShowDialog();
        }

        private void MM_Tools_SerialNumber_OnClick(object sender, EventArgs e)
        {
            // The serial number dialog opens only when the password dialog returns OK.
            FormPasswd _TxtPassword = new FormPasswd();

            if (_TxtPassword.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            Forms.FormSerial serialForm = new Forms.FormSerial();

            // Disconnects before the serial number dialog opens.
            Disconnect();
            serialForm.ShowDialog();
        }

        private void OnFormClosed(Object sender, FormClosedEventArgs e)
        {
            // Pulls the current control values into Program.Cfg so the saved file matches what was
            // on screen, even if some edits were never written to a device.
            UpdateTriVibeConfigFromControls();

            // save configuration
            Program.Cfg.Save();
        }

        private void DeleteAlarmCondition_OnClick(object sender, EventArgs e)
        {
            // Both Remove buttons share this handler; the button's Tag, set to "relay1" or
            // "relay2" in the designer, picks the relay.
            Button senderBtn = sender as Button;
            if (senderBtn == null)
            {
                return;
            }

            // A Tag matching neither string removes nothing.
            if ((string)senderBtn.Tag == "relay1")
            {
                DeleteAlarmConditionsForRelay(RelayConfig.Relay1);
            }
            else if ((string)senderBtn.Tag == "relay2")
            {
                DeleteAlarmConditionsForRelay(RelayConfig.Relay2);
            }

            // When connected, the configuration is written to the device once more here, whether
            // or not a mask changed.
            if (IsConnected)
            {
                // already programmed
                // must be synced with device
                AutoSave();
            }
        }

        private void DeleteAlarmConditionsForRelay(int relay)
        {
            // Snapshots both relay masks so the code can tell afterwards whether anything was
            // really removed.
            UInt64 AlarmCond1 = Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition;
            UInt64 AlarmCond2 = Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition;

            ListView lv = GetListViewForRelay(relay);
            // Removing the first selected item shrinks SelectedItems, so the loop ends when no
            // selection is left.
            while (lv.SelectedItems.Count > 0)
            {
                ListViewItem lvi = lv.SelectedItems[0];
                AlarmConditionItem aci = lvi.Tag as AlarmConditionItem;
                if (aci != null)
                {
                    // Clears just this condition's bits, e.g. mask 0x6 with item bit 0x4 becomes
                    // 0x2.
                    Program.Cfg.RelayConfig[relay].AlarmCondition &= ~aci.BitMask;
                    lv.Items.Remove(lvi);
                }
            }

            // Rebuilds both masks from the list contents, so the lists, not the bit clearing
            // above, give the final masks.
            UpdateTriVibeConfigFromControls();

            // Writes to the device only when a mask differs from the snapshot, e.g. not when
            // nothing was selected.
            if ((AlarmCond1 != Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition) ||
                (AlarmCond2 != Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition))
            {
                AutoSave();
            }
        }

        private void AddAlarmCondition_OnClick(object sender, EventArgs e)
        {
            // Snapshots are taken before the sender check so any later change in either relay can
            // be detected.
            UInt64 AlarmCond1 = Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition;
            UInt64 AlarmCond2 = Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition;

            Button senderBtn = sender as Button;
            if (senderBtn == null)
            {
                return;
            }

            // Any Tag other than "relay2" is treated as relay 1.
            int relay = RelayConfig.Relay1;
            if ((string)senderBtn.Tag == "relay2")
            {
                relay = RelayConfig.Relay2;
            }

            FormSelectAlarmConditions _FormSelectAlarm = new FormSelectAlarmConditions();
            _FormSelectAlarm.RelayNumber = relay;
            if (_FormSelectAlarm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // An OK with nothing selected is treated like a cancel.
            List<AlarmConditionItem> SelectedAlarms = _FormSelectAlarm.SelectedItems;
            if (SelectedAlarms.Count <= 0)
            {
                return;
            }

            if (relay == RelayConfig.Relay1)
            {
                // ORs the chosen bits into the relay's mask, then rebuilds the list from that mask
                // so each condition appears once, in list order.
                AddAlarmConditionsToConfig(RelayConfig.Relay1, SelectedAlarms);
                SetAlarmConditionListForRelay(RelayConfig.Relay1);
            }
            else if (relay == RelayConfig.Relay2)
            {
                AddAlarmConditionsToConfig(RelayConfig.Relay2, SelectedAlarms);
                SetAlarmConditionListForRelay(RelayConfig.Relay2);
            }

            // Reads the masks back from the rebuilt lists before comparing them with the snapshot.
            UpdateTriVibeConfigFromControls();

            if ((AlarmCond1 != Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition) ||
                (AlarmCond2 != Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition))
            {
                AutoSave();
            }
        }       

        private void ConfigAlarmInfo_OnClick(object sender, EventArgs e)
        {
            // Copies the alarm settings, trip delay and 20 mA level so the values after the dialog
            // can be compared with these.
            AlarmParam[] AlarmParamCopyBefore = new AlarmParam[Config.AlarmsCount];
            Program.Cfg.CopyAlarmInfoTo(AlarmParamCopyBefore);

            int TripDelayBefore = Program.Cfg.TripDelay;
            float Level20mABefore = Program.Cfg.Level20mA;

            FormAlarmInfo _FormAlarmInfo = new FormAlarmInfo();
            _FormAlarmInfo.ShowDialog();

            // After the dialog, relay bits for conditions that are no longer valid are cleared and
            // both lists rebuilt from the reduced masks.
            RemoveMissingAlarmConditions();
            SetAlarmConditionListForRelay(RelayConfig.Relay1);
            SetAlarmConditionListForRelay(RelayConfig.Relay2);

            UpdateTriVibeConfigFromControls();

            // Any alarm field that differs, a changed trip delay or a 20 mA level moved by more
            // than 0.00001 starts an AutoSave.
            if ((AlarmsCfgEqual(AlarmParamCopyBefore, Program.Cfg.Alarms) == false) ||
                (TripDelayBefore != Program.Cfg.TripDelay) ||
                (Math.Abs(Level20mABefore - Program.Cfg.Level20mA) > 0.00001))
            {
                AutoSave();
            }
        }

        /// <summary>
        /// Compares the first Config.AlarmsCount entries field by field with exact equality, so
        /// both arrays need at least that many entries; the first difference returns false.
        /// </summary>
        private bool AlarmsCfgEqual(AlarmParam[] alarms1, AlarmParam[] alarms2)
        {
            for (int i = 0; i < Config.AlarmsCount; i++)
            {
                if ((alarms1[i].AlarmSrc != alarms2[i].AlarmSrc))
                {
                    return false;
                }

                if ((alarms1[i].Type != alarms2[i].Type))
                {
                    return false;
                }

                if (alarms1[i].Low != alarms2[i].Low)
                {
                    return false;
                }

                if (alarms1[i].High != alarms2[i].High)
                {
                    return false;
                }
                
                if (alarms1[i].HighHigh != alarms2[i].HighHigh)
                {
                    return false;
                }
                
                if (alarms1[i].Hysteresis != alarms2[i].Hysteresis)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs for every relay over the full condition list and clears the bits of conditions that
        /// Config.IsAlarmConditionValid rejects, e.g. after their alarm was changed in the alarm
        /// dialog.
        /// </summary>
        private void RemoveMissingAlarmConditions()
        {
            // Remove conditions that are not present in new alarm configuration
            for (int iRelay = 0; iRelay < Config.RelaysCount; iRelay++)
            {
                AlarmConditionList ForAlList = new AlarmConditionList();
                foreach (AlarmConditionItem aci in ForAlList.Items)
                {
                    if (Config.IsAlarmConditionValid(aci) == false)
                    {
                        Program.Cfg.RelayConfig[iRelay].AlarmCondition &= ~aci.BitMask;
                    }
                }
            }
        }
        
        private void PortList_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the chosen port name only in memory; it reaches disk on the next Save, such
            // as when the form closes.
            Program.Cfg.ComPort = _ctrlPortList.Items[_ctrlPortList.SelectedIndex].ToString();
        }

        private void Program_OnClick(object sender, EventArgs e)
        {
            bool WriteError = false;

            // Copies the controls into Program.Cfg first so the checks below and the write use
            // what is on screen.
            UpdateTriVibeConfigFromControls();

            // Each warning can stop the write, and declining it returns before any device traffic.
            if (IsUnusedAlarmsExist())
            {
                if (MessageBox.Show("There are alarm definitions that have not been assigned to any relays.\nDo you want to continue?",
                    Program.Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }

            if (IsAlarmsNotSet())
            {
                if (MessageBox.Show("No alarms set for relays.\nDo you want continue?",
                    Program.Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }

            // Disabling the button also makes IsConnected read false until EnableProgramButton
            // runs again below.
            EnableProgramButton(false);
            try
            {
                SetStatus("Writing to device ... ");

                // Order matters: the worker must be paused before the shared client is used here,
                // master mode wraps both devices' writes, and polling resumes only after master
                // mode is cleared.
                PausePolling();                     // Stop polling for a while -- writing configuration
                SetMasterModeOnTriVibe();
                WriteTriVibeConfig();
                WriteElsaviaDbConfig();
                UnsetMasterModeOnTriVibe();
                ResumePolling();

                SetStatus("Write successful");
            }
            catch
            {
                WriteError = true;
            }

            // Any exception in the sequence jumps here without running the remaining steps, so
            // polling stays paused and master mode stays set; Disconnect then stops the worker and
            // closes the port.
            if (WriteError)
            {
                Disconnect();

                ShowMsgBoxOnMainThread(
                    "Configuration was not saved.",
                    Program.Cfg.Title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                ShowMsgBoxOnMainThread(
                    "Configuration saved successfully.",
                    Program.Cfg.Title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            // After a failure the button stays disabled, matching the disconnected state
            // Disconnect has already shown.
            EnableProgramButton(!WriteError);
        }

        /// <summary>
        /// Marshals the message box to the UI thread with Invoke and calls itself there; Invoke
        /// waits, so the caller resumes only after the box is closed.
        /// </summary>
        private void ShowMsgBoxOnMainThread(String msg, String title, MessageBoxButtons btn, MessageBoxIcon icon)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    ShowMsgBoxOnMainThread(msg, title, btn, icon);
                }));
                return;
            }

            MessageBox.Show(msg, title, btn, icon);
        }

        /// <summary>
        /// Rejects every key except digits and control keys such as Backspace, so pasted text can
        /// still bring in other characters, which the Validating handler catches.
        /// </summary>
        private void IntValTextBox_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Validate - only integer numbers
            if (((e.KeyChar >= '0') && (e.KeyChar <= '9')) || char.IsControl(e.KeyChar))
            {
                // ok
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lets digits, control keys, '.' and '-' through this first test; the later tests narrow
        /// it further.
        /// </summary>
        private void FloatValTextBox_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if ((!char.IsControl(e.KeyChar))             // Is not control char (backspace, delete, ...)
                && (!char.IsDigit(e.KeyChar))            // Is not digit
                && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                e.Handled = true;
            }

            // Looks at the whole current text, so a second '.' is refused even if the existing one
            // is selected for replacing.
            bool isAnyDot = (sender  as TextBox).Text.Contains(".");

            if (e.KeyChar == '.')
            {
                if (isAnyDot)
                {
                    e.Handled = true;
                }
            }

            // '-' always ends up refused, which keeps the value non-negative as the 20 mA range
            // check expects.
            if (e.KeyChar == '-')
            {
                e.Handled = true;
            }
        }

        private void FixedWidth_OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv == null)
            {
                return;
            }

            // Cancels any column resize and restores the current width, so the designer widths
            // stay fixed.
            e.Cancel = true;
            e.NewWidth = lv.Columns[e.ColumnIndex].Width;
        }

        /// <summary>
        /// Validated runs only after StartupDelay_OnValidating accepted the text, so both delays
        /// parse here; AutoSave starts only if one of them changed.
        /// </summary>
        private void StartupDelay_OnValidated(object sender, EventArgs e)
        {
            int CfgStartupDelay1Before = Program.Cfg.RelayConfig[RelayConfig.Relay1].StartupDelay;
            int CfgStartupDelay2Before = Program.Cfg.RelayConfig[RelayConfig.Relay2].StartupDelay;

            UpdateTriVibeConfigFromControls();

            // Send to Device
            if ((CfgStartupDelay1Before != Program.Cfg.RelayConfig[RelayConfig.Relay1].StartupDelay) ||
                (CfgStartupDelay2Before != Program.Cfg.RelayConfig[RelayConfig.Relay2].StartupDelay))
            {
                AutoSave();
            }
        }

        /// <summary>
        /// Programmatic changes made under _SupressGuiEvents are ignored, so only a user click
        /// writes to the device.
        /// </summary>
        private void UseAdcOutput_CheckedChanged(object sender, EventArgs e)
        {
            // Supress all GUI event
            if (_SupressGuiEvents)
            {
                return;
            }

            AutoSave();
        }

        /// <summary>
        /// An invalid value keeps focus in the box and writes nothing; Is20mALevelValid accepts
        /// 0.001 to 100.
        /// </summary>
        private void Level20mA_OnLeave(object sender, EventArgs e)
        {
            if (Is20mALevelValid(_ctrl20mALevel.Text) == false)
            {
                MessageBox.Show(
                    "20mA Level should be value between 0.001ips and 100ips.",
                    "Validation Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                _ctrl20mALevel.Focus();
                return;
            }

            // A valid value starts an AutoSave only if it moved by more than 0.001 from the stored
            // one, so retyping "1.000" over 1.0 does nothing.
            float Level20mABefore = Program.Cfg.Level20mA;

            UpdateTriVibeConfigFromControls();

            // Send to Device
            if(Math.Abs(Level20mABefore - Program.Cfg.Level20mA) > 0.001)
            {
                AutoSave();
            }
        }

        private void UseRTSHandshake_OnCheckedChanged(object sender, EventArgs e)
        {
            // Only stored; ConnectDevice compares it with the open port's handshake and rebuilds
            // the port when they differ.
            Program.Cfg.UseRTSHandshake = _ctrlUseRTSHandshake.Checked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Marshals to the UI thread with Invoke and calls itself there; the replaced text is kept
        /// for PopStatus.
        /// </summary>
        private void SetStatus(string newStatus)
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    SetStatus(newStatus);
                }));
                return;
            }

            _OriginalStatus = _ctrlStatus.Text;
            _ctrlStatus.Text = newStatus;
        }

        /// <summary>
        /// Restores the text saved by the most recent SetStatus; repeated calls restore the same
        /// text.
        /// </summary>
        private void PopStatus()
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    PopStatus();
                }));
                return;
            }

            _ctrlStatus.Text = _OriginalStatus;
        }

        /// <summary>
        /// Reads the Program button, not _IsConnected, so it is false whenever
        /// EnableProgramButton(false) is in effect, including during writes.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                return _btnProgram.Enabled;
            }
        }
        #endregion
        #region Communication

        /// <summary>
        /// The button caption doubles as the connection state: "Connect" connects, anything else
        /// disconnects.
        /// </summary>
        private void Connect_OnClick(object sender, EventArgs e)
        {
            if (_btnConnect.Text == "Connect")
            {
                Connect();
            }
            else
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Can be called from the polling worker through ProcessCommErros; it re-invokes itself on
        /// the UI thread before touching controls.
        /// </summary>
        private void Disconnect()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    Disconnect();
                }));
                return;
            }

            try
            {
                // Suspend polling thread
                StopPolling();

                // Dropping the client means the next ConnectDevice builds a new one over the
                // current port.
                if (_ModbusClient != null)
                {
                    _ModbusClient.Disconnect();
                    _ModbusClient = null;
                }

                // Closes the port but keeps the object for reuse; any exception in the teardown is
                // swallowed so the controls below are always reset.
                if (_SerialPort != null)
                {
                    _SerialPort.Close();
                }
            }
            catch { }

            // GUI
            _ctrlStatus.Text = "Disconnected";
            _ctrlStatus.BackColor = Color.LightPink;
            _btnConnect.Text = "Connect";
            _btnProgram.Enabled = false;
            _ctrlPortList.Enabled = true;
            _ctrlElsaviaDbRevision.Text = "";
            _ctrlTriVibeRevision.Text = "";

            // Clears the flag the polling worker reads, so a worker still running waits instead of
            // polling.
            _IsConnected = false;
        }

        /// <summary>
        /// Needs a selected port; ReadDeviceConfiguration then reads both devices and handles its
        /// own failures by disconnecting.
        /// </summary>
        private void Connect()
        {
            if (_ctrlPortList.SelectedIndex < 0)
            {
                MessageBox.Show("COM Port is not selected!", Program.Cfg.Title);
                return;
            }

            ConnectDevice();
            ReadDeviceConfiguration();
        }
        
        /// <summary>
        /// Reads the board first and the sensor second, recording which stage finished so the error
        /// message can name the missing device.
        /// </summary>
        private void ReadDeviceConfiguration()
        {
            bool ReadError = false;
            bool TriVibeDetected = false;
            bool ElsaviaSensorDetected = false;

            try
            {
                // Read from device by modbus
                SetStatus("Detecting TriVibe ... ");

                // Read firmware version
                SetStatus("Reading from device ... ");
                // The board reads come first; if any of them throws, TriVibeDetected stays false
                // and the board is reported missing.
                ReadTriVibeFirmwareRevision();
                ReadTriVibeStatus();
                ReadTriVibeConfig();
                TriVibeDetected = true;

                // Set board on master mode
                SetMasterModeOnTriVibe();

                // Read ELSAVIA Sensor Firmware
                ReadElsaviaDbFirmwareRevision();

                // Read ELSAVIA Sensor Configuration
                ReadElsaviaDbConfig();

                // unset master mode
                UnsetMasterModeOnTriVibe();

                // Reached only after every board and sensor read and the master-mode reset
                // succeeded.
                ElsaviaSensorDetected = true;
                SetStatus("Read successful");
            }
            catch
            {
                ReadError = true;
            }

            // A failure after the board reads succeeded is reported as a missing sensor; in every
            // failure case the connection is closed first.
            if (ReadError)
            {
                Disconnect();

                if (TriVibeDetected == false)
                {
                    MessageBox.Show("TriVibe is not detected. Please make sure that the TriVibe is connected to PC.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    if (ElsaviaSensorDetected == false)
                    {
                        MessageBox.Show("ELSAVIA Sensor is not detected. Please make sure that the ELSAVIA Sensor is connected to TriVibe. Check if the LED on the ELSAVIA Sensor is on. This indicates that the sensor is connected and powered.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // Only a full read fills the revision labels and controls and starts the polling
                // worker.
                SetRevisionControls();
                SetTriVibeConfigControls();

                StartPolling();
            }
        }

        /// <summary>
        /// Shows a message instead of throwing on failure; the controls are switched to the
        /// connected state only if every step succeeds.
        /// </summary>
        private void ConnectDevice()
        {
            try
            {
                if (_SerialPort != null)
                {
                    // A changed port name or RTS setting forces a new port object, because both
                    // are set only when the port is created below.
                    if ((_SerialPort.PortName != _ctrlPortList.Text) ||
                        ((_SerialPort.Handshake == Handshake.RequestToSend) != Program.Cfg.UseRTSHandshake))
                    {
                        // user changed COM port or handshake
                        // destroy old object
                        if (_SerialPort.IsOpen)
                        {
                            try
                            {
                                _SerialPort.Close();
                            }
                            catch
                            { }
                        }
                        _SerialPort = null;
                    }
                }

                if (_SerialPort == null)
                {
                    // Baud rate, parity, data bits and stop bits come from the Config defaults.
                    _SerialPort = new System.IO.Ports.SerialPort(_ctrlPortList.Text, Config.DefaultBaudrate,
                        Config.DefaultParity, Config.DefaultDataBits, Config.DefaultStopBits);

                    if (Program.Cfg.UseRTSHandshake)
                    {
                        _SerialPort.DtrEnable = true;
                        _SerialPort.RtsEnable = true;
                        _SerialPort.Handshake = Handshake.RequestToSend;
                    }
                    // SerialPort timeouts are in milliseconds: reads wait up to 500 and writes up
                    // to 100 before throwing.
                    _SerialPort.ReadTimeout = 500;
                    _SerialPort.WriteTimeout = 100;
                }

                if (_SerialPort.IsOpen == false)
                {
                    _SerialPort.Open();
                }

                // A client left over from a previous connection is kept; Disconnect clears it, so
                // after a disconnect a fresh one is built on the current port.
                if (_ModbusClient == null)
                {
                    _ModbusClient = new ModbusRtuClient(_SerialPort, (byte)Config.TriVibeBoardRtu);
                }

                // These controls make IsConnected true, which AutoSave checks right after calling
                // this method.
                _ctrlStatus.Text = "Connected";
                _ctrlStatus.BackColor = Color.LightGreen;
                _btnConnect.Text = "Disconnect";

                _btnProgram.Enabled = true;
                _ctrlPortList.Enabled = false;

                _IsConnected = true;           
            }
            catch
            {
                MessageBox.Show("Failed to connect device.", Program.Cfg.Title);
            }
        }

        /// <summary>
        /// Writes Program.Cfg to both devices, first offering to connect when not connected;
        /// declining leaves the change only in Program.Cfg.
        /// </summary>
        private void AutoSave()
        {
            UpdateTriVibeConfigFromControls();
            bool JustConnected = false;

            // IsConnected follows the Program button, so a failed ConnectDevice leaves it false
            // and the method returns without writing.
            if (IsConnected == false)
            {
                if (MessageBox.Show("Connect to sensor and program the new settings?", Program.Cfg.Title,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Try connect
                ConnectDevice();

                // correct connection for sync
                if (IsConnected == false)
                {
                    return;
                }
                // After a fresh connect no polling worker is running and the revisions were never
                // read, which the later steps make up for.
                JustConnected = true;
            }


            bool WriteError = false;
            EnableProgramButton(false);
            try
            {
                SetStatus("Auto save. Writing to device ... ");
                PausePolling();                     // Stop polling for a while -- writing configuration
                SetMasterModeOnTriVibe();
                WriteTriVibeConfig();
                WriteElsaviaDbConfig();
                // The revisions are read inside master mode so the sensor's revision can be read
                // with the board in that state.
                if (JustConnected)
                {
                    ReadTriVibeFirmwareRevision();
                    ReadElsaviaDbFirmwareRevision();
                }
                UnsetMasterModeOnTriVibe();
                ResumePolling();
                SetStatus("Auto save completed. Write successful");
            }
            catch
            {
                WriteError = true;
            }

            if (WriteError)
            {
                Disconnect();

                ShowMsgBoxOnMainThread(
                    "WARNING: New settings could not be written to the sensor.",
                    Program.Cfg.Title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            EnableProgramButton(!WriteError);
            // On a fresh connect the revision labels are filled and polling starts only after a
            // successful write; the device's own settings are not read back, since local ones were
            // just written.
            if (JustConnected && (WriteError == false))
            {
                SetRevisionControls();
                StartPolling();
            }
        }

        /// <summary>
        /// Writes 30 to the board's master-timeout register; the sensor reads and writes elsewhere
        /// happen between this write and UnsetMasterModeOnTriVibe.
        /// </summary>
        private void SetMasterModeOnTriVibe()
        {
            // The client is shared by both devices, so the board's unit id is set before every
            // board access.
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;
            var Values = new List<int>() { 30 };
            _ModbusClient.WriteBatchRegister(ModbusMap.MasterTimeoutAddress, Values, false);
        }

        private void UnsetMasterModeOnTriVibe()
        {
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;
            var Values = new List<int>() { 0 };
            _ModbusClient.WriteBatchRegister(ModbusMap.MasterTimeoutAddress, Values, false);
        }

        /// <summary>
        /// The same register address is read from the board here and from the sensor in
        /// ReadElsaviaDbFirmwareRevision; only the unit id differs.
        /// </summary>
        private void ReadTriVibeFirmwareRevision()
        {
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;
            _TriVibeRevision = _ModbusClient.ReadRegister(ModbusMap.SystemInfoAddress, false);
        }

        private void ReadTriVibeStatus()
        {}

        /// <summary>
        /// Copies the board's 20 mA level, output mode, startup delays and relay masks into
        /// Program.Cfg.
        /// </summary>
        private void ReadTriVibeConfig()
        {
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;

            List<int> RegistersData = new List<int>();

            // Unlock TriVibe Writing
            RegistersData.Add(ModbusMap.UnlockRegistersValue);
            // Writes the unlock value to the system control register before the reads below.
            _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, RegistersData, false);

            // Level 20mA
            List<float> FloatValues = _ModbusClient.ReadBatchRegisters(
                        ModbusMap.Level20mAAddress, 1, FloatValueFormat.ABCD, false);
            Program.Cfg.Level20mA = FloatValues[0];

            // UseAdcOutput is true only when the register holds the current-loop-enable value; any
            // other value means false.
            RegistersData = _ModbusClient.ReadBatchRegisters(ModbusMap.MODBUS_MODE_CONFIG_REGISTER, 1, false);
            Program.Cfg.UseAdcOutput = (RegistersData[0] == ModbusMap.MODBUS_CURRENT_LOOP_ENABLE);

            UInt64 RegVal;

            // Each relay's registers sit 4 addresses after the previous relay's, for both the
            // startup delay and the mask.
            for (int i = 0; i < Config.RelaysCount; i++)
            {
                // Startup delay
                int baseAddr = ModbusMap.StartupDelayRelay1Address + (i * 4);
                RegistersData = _ModbusClient.ReadBatchRegisters(baseAddr, 1, false);
                Program.Cfg.RelayConfig[i].StartupDelay = RegistersData[0];

                // Alarm condition masks
                baseAddr = ModbusMap.AlarmConditionRelay1Map_HighWord + (i * 4);
                // Two registers per relay: the high word first, then the low word.
                RegistersData = _ModbusClient.ReadBatchRegisters(baseAddr, 2, false);
                
                // The mask is rebuilt from zero, e.g. high 0x0001 and low 0x0004 give 0x10004.
                Program.Cfg.RelayConfig[i].AlarmCondition = 0;
                RegVal = (UInt64)RegistersData[0];               // High
                Program.Cfg.RelayConfig[i].AlarmCondition |= RegVal << 16;
                RegVal = (UInt64)RegistersData[1];               // Low
                Program.Cfg.RelayConfig[i].AlarmCondition |= RegVal;
            }
        }

        /// <summary>
        /// Unlocks the board, writes the 20 mA level, output mode and each relay's delay and mask,
        /// then writes the save value to the same control register.
        /// </summary>
        private void WriteTriVibeConfig()
        {
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;

            List<int> RegistersData = new List<int>();

            // Unlock TriVibe Writing
            RegistersData.Add(ModbusMap.UnlockRegistersValue);
            // The unlock must come first so the board accepts the register writes that follow.
            _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, RegistersData, false);

            // Write 20mA level
            List<float> FloatValues = new List<float>();
            FloatValues.Add(Program.Cfg.Level20mA);
            _ModbusClient.WriteBatchRegister(ModbusMap.Level20mAAddress, FloatValues, FloatValueFormat.ABCD, false);

            // Write Mode (ADC / NPN)
            RegistersData.Clear();
            // The checkbox picks current-loop enable or disable; ReadTriVibeConfig maps the same
            // register back.
            if (Program.Cfg.UseAdcOutput)
            {
                RegistersData.Add(ModbusMap.MODBUS_CURRENT_LOOP_ENABLE);
            }
            else
            {
                RegistersData.Add(ModbusMap.MODBUS_CURRENT_LOOP_DISABLE);
            }
            _ModbusClient.WriteBatchRegister(
                ModbusMap.MODBUS_MODE_CONFIG_REGISTER, RegistersData, false);

            RegistersData.Clear();

            // Write relays
            for (int i = 0; i < Config.RelaysCount; i++)
            {
                RegistersData.Clear();

                // Startup delay
                RegistersData.Add(Program.Cfg.RelayConfig[i].StartupDelay);
                // Same 4-register stride per relay as in ReadTriVibeConfig.
                int baseAddr = ModbusMap.StartupDelayRelay1Address + (i * 4);
                _ModbusClient.WriteBatchRegister(baseAddr, RegistersData, false);

                // The mask is split into two words, e.g. 0x10004 becomes high 0x0001 and low
                // 0x0004, the reverse of ReadTriVibeConfig; only the low 32 bits are sent.
                RegistersData.Clear();

                // Alarm condition masks
                int val = (int)(Program.Cfg.RelayConfig[i].AlarmCondition & 0xFFFF0000) >> 16;
                RegistersData.Add(val);                // High
                val = (int)(Program.Cfg.RelayConfig[i].AlarmCondition & 0xFFFF);
                RegistersData.Add(val);                 // Low
                baseAddr = ModbusMap.AlarmConditionRelay1Map_HighWord + (i * 4);
                _ModbusClient.WriteBatchRegister(baseAddr, RegistersData, false);
            }

            // Write TriVibe Registers values into Flash
            RegistersData.Clear();
            // The save value is written last, after all settings, to the system control register.
            RegistersData.Add(ModbusMap.SaveRegistersValue);
            _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, RegistersData, false);
        }

        /// <summary>
        /// Switches the shared client to the sensor's unit id; later board calls set it back
        /// themselves.
        /// </summary>
        private void ReadElsaviaDbFirmwareRevision()
        {
            _ModbusClient.Rtu = (byte)Config.ElsaviaDBSensorRtu;
            _ElsaviaDbRevision = _ModbusClient.ReadRegister(ModbusMap.SystemInfoAddress, false);
        }

        /// <summary>
        /// Reads the trip delay and each alarm's limits into Program.Cfg.Alarms, converting
        /// temperature limits for display.
        /// </summary>
        private void ReadElsaviaDbConfig()
        {
            _ModbusClient.Rtu = (byte)Config.ElsaviaDBSensorRtu;

            // Trip Delay
            List<int> Values = _ModbusClient.ReadBatchRegisters(ModbusMap.AlarmTripDelayAddress, 1, false);
            Program.Cfg.TripDelay = Values[0];

            for (int i = 0; i < Config.AlarmsCount; i++)
            {
                // Each alarm owns a block of AlarmsInfoRegsCount registers starting at
                // AlarmsInfoFirstAddress.
                int baseAddr = ModbusMap.AlarmsInfoFirstAddress + (i * ModbusMap.AlarmsInfoRegsCount);

                Values = _ModbusClient.ReadBatchRegisters(baseAddr, ModbusMap.AlarmsInfoRegsCount, false);

                // Register 0 of the block, which WriteElsaviaDbConfig fills with the alarm source,
                // is skipped on read; the source comes from the alarm's index instead.
                int Index = 1;

                // Alarms 0 to 3 map to axis 1, 2, 3 and temperature; a higher index keeps its
                // previous source.
                switch (i)
                {
                    case 0:
                        Program.Cfg.Alarms[i].AlarmSrc = AlarmSource.Axis1;
                        break;

                    case 1:
                        Program.Cfg.Alarms[i].AlarmSrc = AlarmSource.Axis2;
                        break;

                    case 2:
                        Program.Cfg.Alarms[i].AlarmSrc = AlarmSource.Axis3;
                        break;

                    case 3:
                        Program.Cfg.Alarms[i].AlarmSrc = AlarmSource.Temperature;
                        break;
                }

                // Block layout after the source: type, then low, high, high-high and hysteresis as
                // two registers each, so the block spans at least 10 registers.
                Program.Cfg.Alarms[i].Type = Values[Index++];

                UInt32 RegVal;
                RegVal = 0;
                // The first register is the high word, e.g. 0x3F80 and 0x0000 combine to
                // 0x3F800000 before FloatCast turns the bits into a float.
                RegVal |= (UInt32)(Values[Index++] << 16);
                RegVal |= (UInt32)(Values[Index++]);
                Program.Cfg.Alarms[i].Low = FloatCast.Int2Float(RegVal, FloatValueFormat.ABCD);

                RegVal = 0;
                RegVal |= (UInt32)(Values[Index++] << 16);
                RegVal |= (UInt32)(Values[Index++]);
                Program.Cfg.Alarms[i].High = FloatCast.Int2Float(RegVal, FloatValueFormat.ABCD);

                RegVal = 0;
                RegVal |= (UInt32)(Values[Index++] << 16);
                RegVal |= (UInt32)(Values[Index++]);
                Program.Cfg.Alarms[i].HighHigh = FloatCast.Int2Float(RegVal, FloatValueFormat.ABCD);

                RegVal = 0;
                RegVal |= (UInt32)(Values[Index++] << 16);
                RegVal |= (UInt32)(Values[Index++]);
                Program.Cfg.Alarms[i].Hysteresis = FloatCast.Int2Float(RegVal, FloatValueFormat.ABCD);

                // Temperature limits are converted for display, while the
                // Config.InvalidAlarmValue… sentinels are left untouched so they still compare
                // equal later.
                if (Program.Cfg.Alarms[i].AlarmSrc == AlarmSource.Temperature)
                {
                    // Unit is Celcius on device -- 
                    // Convert it to Fahrenheit if needed to show in GUI

                    if (Program.Cfg.Alarms[i].Low != Config.InvalidAlarmValueLow)
                    {
                        Program.Cfg.Alarms[i].Low = (float) Converter.ConverTemperature(Program.Cfg.Alarms[i].Low, Units.English);
                    }

                    if (Program.Cfg.Alarms[i].High != Config.InvalidAlarmValueHigh)
                    {
                        Program.Cfg.Alarms[i].High = (float) Converter.ConverTemperature(Program.Cfg.Alarms[i].High, Units.English);
                    }

                    if (Program.Cfg.Alarms[i].HighHigh != Config.InvalidAlarmValueHighHigh)
                    {
                        Program.Cfg.Alarms[i].HighHigh = (float) Converter.ConverTemperature(Program.Cfg.Alarms[i].HighHigh, Units.English);
                    }

                    if (Program.Cfg.Alarms[i].Hysteresis != Config.InvalidAlarmValueHigh)
                    {
                        Program.Cfg.Alarms[i].Hysteresis = (float) Converter.ConverTemperatureDiff(Program.Cfg.Alarms[i].Hysteresis, Units.English);
                    }
                }
            }
        }

        /// <summary>
        /// Unlocks the sensor, writes trip delay, processing mode and each alarm block, then writes
        /// the save value; the order mirrors WriteTriVibeConfig.
        /// </summary>
        private void WriteElsaviaDbConfig()
        {
            _ModbusClient.Rtu = (byte)Config.ElsaviaDBSensorRtu;

            // Unlock
            List<int> RegValues = new List<int>();

            // The sensor uses its own unlock and save values on the same control register address
            // as the board.
            RegValues.Add(ModbusMap.UnlockAlarmRegistersValue);
            _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, RegValues, false);

            // Trip Delay
            RegValues.Clear();
            RegValues.Add(Program.Cfg.TripDelay);
            _ModbusClient.WriteBatchRegister(ModbusMap.AlarmTripDelayAddress, RegValues, false);

            // Buffer mode
            RegValues.Clear();
            // The buffer processing mode follows the output choice: static processing for
            // current-loop output, dynamic otherwise.
            if (Program.Cfg.UseAdcOutput)
            {
                RegValues.Add(ModbusMap.MODBUS_BUFFER_PROCESS_ON | ModbusMap.MODBUS_AXIS_PROCESS_STATIC); // Static process for buffers 0,1,2
            }
            else
            {
                RegValues.Add(ModbusMap.MODBUS_BUFFER_PROCESS_ON | ModbusMap.MODBUS_AXIS_PROCESS_DYNAMIC); // Dynamic acceleration, velocity, displacement
            }
            _ModbusClient.WriteBatchRegister(ModbusMap.MODBUS_BUFFER1_MODE_REGISTER, RegValues, false);

            for (int i = 0; i < Config.AlarmsCount; i++)
            {
                RegValues.Clear();

                // Send Src, Type
                int alarmType = Program.Cfg.Alarms[i].Type;
                int alarmSrc = (int)Program.Cfg.Alarms[i].AlarmSrc;
                // A disabled alarm type also sends the disabled source, whatever source the alarm
                // has in Program.Cfg.
                if (Program.Cfg.Alarms[i].Type == AlarmType.Disabled)
                {
                    alarmSrc = (int)AlarmSource.Disabled;
                }
                RegValues.Add(alarmSrc);
                RegValues.Add(alarmType);

                float lowLimit = Program.Cfg.Alarms[i].Low;
                float highLimit = Program.Cfg.Alarms[i].High;
                float highHighLimit = Program.Cfg.Alarms[i].HighHigh;
                float alarmHysteresis = Program.Cfg.Alarms[i].Hysteresis;

                // Temperature limits are converted back for the device, the reverse of
                // ReadElsaviaDbConfig; sentinel values are sent unchanged.
                if (Program.Cfg.Alarms[i].AlarmSrc == AlarmSource.Temperature)
                {
                    // Convert Alarm Limits (values) from Fahrenheit to Celsius
                    if (lowLimit != Config.InvalidAlarmValueLow)
                    {
                        lowLimit = (float) Converter.ConverTemperature(lowLimit, Units.Metric);
                    }

                    if (highLimit != Config.InvalidAlarmValueHigh)
                    {
                        highLimit = (float) Converter.ConverTemperature(highLimit, Units.Metric);
                    }

                    if (highHighLimit != Config.InvalidAlarmValueHighHigh)
                    {
                        highHighLimit = (float) Converter.ConverTemperature(highHighLimit, Units.Metric);
                    }

                    if (alarmHysteresis != Config.InvalidAlarmValueHigh)
                    {
                        alarmHysteresis = (float) Converter.ConverTemperatureDiff(alarmHysteresis, Units.Metric);
                    }
                }

                UInt32 RegVal;

                // Each float is split into a high and a low 16-bit register, so one block holds
                // source, type and 8 limit registers, 10 in all.
                RegVal = FloatCast.Float2Int(lowLimit, FloatValueFormat.ABCD);
                RegValues.Add((int)(RegVal >> 16));
                RegValues.Add(((int)RegVal & 0xFFFF));

                RegVal = FloatCast.Float2Int(highLimit, FloatValueFormat.ABCD);
                RegValues.Add((int)(RegVal >> 16));
                RegValues.Add(((int)RegVal & 0xFFFF));

                RegVal = FloatCast.Float2Int(highHighLimit, FloatValueFormat.ABCD);
                RegValues.Add((int)(RegVal >> 16));
                RegValues.Add(((int)RegVal & 0xFFFF));

                RegVal = FloatCast.Float2Int(alarmHysteresis, FloatValueFormat.ABCD);
                RegValues.Add((int)(RegVal >> 16));
                RegValues.Add(((int)RegVal & 0xFFFF));

                // Same block address as ReadElsaviaDbConfig uses, so a write followed by a read
                // sees the same layout.
                int baseAddr = ModbusMap.AlarmsInfoFirstAddress + i * ModbusMap.AlarmsInfoRegsCount;
                _ModbusClient.WriteBatchRegister(baseAddr, RegValues, false);
            }

            // Write ELSAVIA Sensor Registers values into Flash
            RegValues.Clear();
            // Written last so the sensor saves the alarm values only after all of them are
            // written.
            RegValues.Add(ModbusMap.SaveAlarmRegistersValue);
            _ModbusClient.WriteBatchRegister(ModbusMap.SystemControlAddress, RegValues, false);
        }

        /// <summary>
        /// Runs on the polling worker under Program.DeviceLock and refills the caller's dictionary
        /// each pass.
        /// </summary>
        private void ReadElsaviaDbLiveData(Dictionary<LiveDataChannel, float> liveData)
        {
            liveData.Clear();

            // Live values are read with the board's unit id.
            _ModbusClient.Rtu = (byte)Config.TriVibeBoardRtu;

            // Temperature
            List<int> RegisterData = _ModbusClient.ReadBatchRegisters(ModbusMap.TemperatureAddress, 1, false);
            // Sign and magnitude in tenths: e.g. 0x80FA keeps 0x00FA = 250, divides to 25.0, and
            // bit 15 makes it -25.0.
            float Temperature = RegisterData[0] & 0x7FFF;
            Temperature /= 10;
            if ((RegisterData[0] & 0x8000) != 0)
            {
                Temperature *= -1f;
            }

            // Always in Celsius
            
            liveData.Add(LiveDataChannel.Temperature, Temperature);
            
            // Acceleration, Velocity
            float liveVal;

            // One block read returns all channel values as register pairs.
            RegisterData = _ModbusClient.ReadBatchRegisters(
                ModbusMap.LiveDataFirstAddress, ModbusMap.LiveDataRegisterCount, false);

            int iReg = 0;
            const int DataChannelsCount = 6;
            // Reads 6 channels of 2 registers each, high word first, so the block needs at least
            // 12 registers.
            for (int i = 0; i < DataChannelsCount; i++)
            {
                // u32 or float
                liveVal = FloatCast.Int2Float((UInt32)((0) | (UInt32)(RegisterData[iReg++] << 16) | (UInt32)(RegisterData[iReg++])), FloatValueFormat.ABCD);
                // The pair's position in the block decides the channel: positions 0 to 2 are
                // acceleration for axes 1 to 3, positions 3 to 5 velocity for axes 1 to 3.
                LiveDataChannel DataChannel = GetLiveDataChannelFromIndex(i);
                liveData.Add(DataChannel, liveVal);
            }
        }

        /// <summary>
        /// Maps a position in the live data block to its channel; indexes outside the switch give
        /// LiveDataChannel.Unknown.
        /// </summary>
        private LiveDataChannel GetLiveDataChannelFromIndex(int index)
        {
            LiveDataChannel ldc = LiveDataChannel.Unknown;

            switch (index)
            {
                case 0:
                    ldc = LiveDataChannel.AccelerationA1;
                    break;

                case 1:
                    ldc = LiveDataChannel.AccelerationA2;
                    break;

                case 2:
                    ldc = LiveDataChannel.AccelerationA3;
                    break;

                case 3:
                    ldc = LiveDataChannel.VelocityA1;
                    break;

                case 4:
                    ldc = LiveDataChannel.VelocityA2;
                    break;

                case 5:
                    ldc = LiveDataChannel.VelocityA3;
                    break;

                case 6:
                    ldc = LiveDataChannel.DisplacementA1;
                    break;

                case 7:
                    ldc = LiveDataChannel.DisplacementA2;
                    break;

                case 8:
                    ldc = LiveDataChannel.DisplacementA3;
                    break;
            }

            return ldc;
        }
        #endregion

        #region Validations

        /// <summary>
        /// True when some valid condition with a real alarm type is in neither relay's mask;
        /// conditions with AlarmType.None or failing validation are ignored.
        /// </summary>
        private bool IsUnusedAlarmsExist()
        {
            UInt64 AssignedAlarms = Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition |
                    Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition;

            // The union of both masks is tested against each condition's bit, e.g. masks 0x1 and
            // 0x4 leave condition 0x2 unassigned.
            AlarmConditionList forAlarmList = new AlarmConditionList();
            foreach (AlarmConditionItem aci in forAlarmList.Items)
            {
                // Dont check default alarm items
                if (aci.AlarmType == AlarmType.None)
                {
                    continue;
                }

                // Check only valid alarms (with limits set)
                if (Config.IsAlarmConditionValid(aci) == false)
                {
                    continue;
                }

                // Exists at least one alarm item that is not bounded into any relay
                if ((AssignedAlarms & aci.BitMask) == 0)
                {
                    // unused alarm condition exists
                    return true;
                }
            }

            // Nope
            return false;
        }

        /// <summary>
        /// True only when both relay masks are zero.
        /// </summary>
        private bool IsAlarmsNotSet()
        {
            if (Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition != 0)
            {
                return false;
            }

            if (Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts text that Single.TryParse reads as a number from 0.001 to 100, e.g. "0.5"
        /// passes, while "0.0005", "150" and "" fail.
        /// </summary>
        private bool Is20mALevelValid(String TxtVal)
        {
            // Validate if non-negative number
            bool valid = true;

            Single Val;
            bool tryParseResult = Single.TryParse(TxtVal, out Val);

            if ((TxtVal == "") || (tryParseResult == false) || (Val < 0.001) || (Val > 100.0))
            {
                valid = false;
            }

            return valid;
        }

        #endregion

        #region update view

        /// <summary>
        /// Marshals to the UI thread; the button state is also what the IsConnected property
        /// returns.
        /// </summary>
        private void EnableProgramButton(bool enabled)
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    EnableProgramButton(enabled);
                   }));
                return;
            }
            _btnProgram.Enabled = enabled;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and fills the Live Data column of each listed
        /// condition from the latest poll.
        /// </summary>
        private void UpdateLiveData(int relay, Dictionary<LiveDataChannel, float> liveData)
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    UpdateLiveData(relay, liveData);
                   }));
                return;
            }

            // Iterate through list items
            ListView lv = GetListViewForRelay(relay);

            // Every item's Tag is expected to be an AlarmConditionItem, as
            // SetAlarmConditionListForRelay sets it.
            for (int i = 0; i < lv.Items.Count; i++)
            {
                ListViewItem lvi = lv.Items[i];
                AlarmConditionItem aci = (AlarmConditionItem)lvi.Tag;
                float val;
                string formatOutput = null;

                // Get Measured Value
                string AlarmUnits = Config.GetLimitUnits(aci.AlarmSrc, aci.AlarmType);
                // The source and type choose the live channel; an axis alarm of another type keeps
                // formatOutput null, so its cell is not touched.
                switch (aci.AlarmSrc)
                {
                    // Disabled and unknown sources show nothing; their items have no sub-items,
                    // and formatOutput stays null so index 2 is never used for them.
                    default:
                    case AlarmSource.Disabled:
                        AlarmUnits = null;
                        formatOutput = null;
                        val = 0;
                        break;

                    case AlarmSource.Temperature:
                        val = liveData[LiveDataChannel.Temperature];
                        formatOutput = "0.0";
                        break;

                    case AlarmSource.Axis1:
                        val = 0;
                        switch (aci.AlarmType)
                        {
                            case AlarmType.Velocity:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.VelocityA1];
                                break;

                            case AlarmType.Acceleration:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.AccelerationA1];
                                break;
                        }
                        break;

                    case AlarmSource.Axis2:
                        val = 0;
                        switch (aci.AlarmType)
                        {
                            case AlarmType.Velocity:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.VelocityA2];
                                break;

                            case AlarmType.Acceleration:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.AccelerationA2];
                                break;
                        }
                        break;

                    case AlarmSource.Axis3:
                        val = 0;
                        switch (aci.AlarmType)
                        {
                            case AlarmType.Velocity:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.VelocityA3];
                                break;

                            case AlarmType.Acceleration:
                                formatOutput = "0.000";
                                val = liveData[LiveDataChannel.AccelerationA3];
                                break;
                        }
                        break;
                }

                // Limits and their units are always English (ips, g, °F)
                switch (aci.AlarmType)
                {
                    // The conversion depends on the alarm type, not the source, so the reading
                    // ends up in the same units as the limit column.
                    case AlarmType.Acceleration:
                        val = (float) Converter.ConvertAcceleration(val, Units.English);
                        break;

                    case AlarmType.Velocity:
                        val = (float) Converter.ConvertVelocity(val, Units.English);
                        break;

                    case AlarmType.Temperature:
                        val = (float) Converter.ConverTemperature(val, Units.English);
                        break;
                }

                // NaN or infinity shows "Invalid Data"; otherwise e.g. 0.1234 with "0.000" shows
                // "0.123" followed by the units.
                if (formatOutput != null)
                {
                    if ((Double.IsNaN(val)) || (Double.IsInfinity(val)))
                    {
                        lvi.SubItems[2].Text = "Invalid Data";
                    }
                    else
                    {
                        lvi.SubItems[2].Text = val.ToString(formatOutput) + " " + AlarmUnits;
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread and shows each revision word as high byte, a dot and the low
        /// byte padded to two digits.
        /// </summary>
        private void SetRevisionControls()
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    SetRevisionControls();
                   }));
                return;
            }

            // Revision are stored in format M.m
            int m = (_TriVibeRevision & 0xFF00) >> 8;
            // E.g. 0x0205 gives 2 and 5, shown as "2.05".
            int e = _TriVibeRevision & 0xFF;
            _ctrlTriVibeRevision.Text = String.Format("{0}.{1:00}", m, e);

            m = (_ElsaviaDbRevision & 0xFF00) >> 8;
            e = _ElsaviaDbRevision & 0xFF;
            _ctrlElsaviaDbRevision.Text = String.Format("{0}.{1:00}", m, e);
        }

        /// <summary>
        /// Marshals to the UI thread and copies Program.Cfg into the controls with GUI events
        /// suppressed, so the copy starts no AutoSave.
        /// </summary>
        private void SetTriVibeConfigControls()
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    SetTriVibeConfigControls();
                   }));
                return;
            }

            // Supress events on changing GUI controls
            _SupressGuiEvents = true;

            // Other parameters
            _ctrlUseAdcOutput.Checked = Program.Cfg.UseAdcOutput;
            // Shown with three decimals, e.g. 1 becomes "1.000".
            _ctrl20mALevel.Text = Program.Cfg.Level20mA.ToString("0.000");

            _ctrlStartupDelay1.Text = Program.Cfg.RelayConfig[0].StartupDelay.ToString();
            _ctrlStartupDelay2.Text = Program.Cfg.RelayConfig[1].StartupDelay.ToString();

            SetAlarmConditionListForRelay(RelayConfig.Relay1);
            SetAlarmConditionListForRelay(RelayConfig.Relay2);

            // Reset only after both lists are rebuilt, so any event raised during the copy is
            // ignored.
            _SupressGuiEvents = false;
        }

        /// <summary>
        /// Text that fails to parse leaves the stored level or delay unchanged, while both masks
        /// are always rebuilt from the lists.
        /// </summary>
        private void UpdateTriVibeConfigFromControls()
        {
            // Other parameters
            Single Level20mA;
            // Single.TryParse follows the current culture.
            if (Single.TryParse(_ctrl20mALevel.Text, out Level20mA))
            {
                Program.Cfg.Level20mA = Level20mA;
            }
            Program.Cfg.UseAdcOutput = _ctrlUseAdcOutput.Checked;

            // Relays configuration
            Int32 StartupDelay;
            if (Int32.TryParse(_ctrlStartupDelay1.Text, out StartupDelay))
            {
                Program.Cfg.RelayConfig[RelayConfig.Relay1].StartupDelay = StartupDelay;
            }
            // The list contents decide the mask, so a condition removed from the list is dropped
            // here even if its bit was still set.
            Program.Cfg.RelayConfig[RelayConfig.Relay1].AlarmCondition = GetAlarmConditionsFromList(RelayConfig.Relay1);

            if (Int32.TryParse(_ctrlStartupDelay2.Text, out StartupDelay))
            {
                Program.Cfg.RelayConfig[RelayConfig.Relay2].StartupDelay = StartupDelay;
            }
            Program.Cfg.RelayConfig[RelayConfig.Relay2].AlarmCondition = GetAlarmConditionsFromList(RelayConfig.Relay2);                    
        }

        /// <summary>
        /// Marshals to the UI thread, clears the relay's list and adds, in condition list order,
        /// every condition whose bit is set in the relay's mask.
        /// </summary>
        private void SetAlarmConditionListForRelay(int relay)
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    SetAlarmConditionListForRelay(relay);
                   }));
                return;
            }

            ListView lv = GetListViewForRelay(relay);
            UInt64 UsedAlarms = Program.Cfg.RelayConfig[relay].AlarmCondition;

            // Build alarm conditions list
            lv.Items.Clear();
            // A fresh condition list is built for each call.
            AlarmConditionList alivst = new AlarmConditionList();
            foreach (AlarmConditionItem aci in alivst.Items)
            {
                // Bits with no matching condition are not listed, so the next
                // UpdateTriVibeConfigFromControls drops them from the mask.
                if ((UsedAlarms & aci.BitMask) != 0)
                {
                    // add to listview control
                    float limitVal = Config.GetLimitValue(aci.AlarmSrc, aci.AlarmType, aci.AlarmLimit);
                    String AlarmUnits = Config.GetLimitUnits(aci.AlarmSrc, aci.AlarmType);

                    ListViewItem lvi = new ListViewItem();
                    lvi.Text = aci.Text;
                    lvi.ForeColor = aci.ForeColor;
                    lvi.Tag = aci;

                    // Fake item - disabled alarms
                    if (aci.AlarmSrc != AlarmSource.Disabled)
                    {
                        // Limit-format
                        String FrmtTxt = "0.00";
                        // Temperature limits are rounded to whole degrees; others keep two
                        // decimals, e.g. 0.5 shows "0.50".
                        if (aci.AlarmSrc == AlarmSource.Temperature)
                        {
                            FrmtTxt = "0.";
                        }

                        lvi.SubItems.Add(limitVal.ToString(FrmtTxt) + " " + AlarmUnits);
                        // Empty Live Data cell that UpdateLiveData fills later at sub-item index
                        // 2.
                        lvi.SubItems.Add("");
                    }

                    lv.Items.Add(lvi);
                }
            }
        }

        /// <summary>
        /// ORs the bit masks of all listed items; an empty list gives 0, and a duplicate item
        /// changes nothing.
        /// </summary>
        private UInt64 GetAlarmConditionsFromList(int relay)
        {
            ListView lv = GetListViewForRelay(relay);

            UInt64 AlarmCond = 0;
            foreach (ListViewItem lvi in lv.Items)
            {
                AlarmConditionItem aci = (AlarmConditionItem)lvi.Tag;
                AlarmCond |= aci.BitMask;
            }

            return AlarmCond;
        }

        /// <summary>
        /// ORs each item's bits into relayCfg.AlarmCondition; an item already present or given
        /// twice changes nothing.
        /// </summary>
        private void AddAlarmConditionsToConfig(int relay, List<AlarmConditionItem> alarms)
        {
            RelayConfig relayCfg = Program.Cfg.RelayConfig[relay];
            foreach (AlarmConditionItem aci in alarms)
            {
                relayCfg.AlarmCondition |= aci.BitMask;
            }
        }

        /// <summary>
        /// Any relay number other than Relay2 maps to the relay 1 list.
        /// </summary>
        private ListView GetListViewForRelay(int relay)
        {
            ListView lv = _ctrlAlarmConditionsForRelay1;
            if (relay == RelayConfig.Relay2)
            {
                lv = _ctrlAlarmConditionsForRelay2;                    
            }
            return lv;
        }

        /// <summary>
        /// Does nothing for a list with no columns; otherwise sizes the last column.
        /// </summary>
        private void SetLastColumnAutoWidth(ListView lv)
        {
            if (lv.Columns.Count-1 < 0)
            {
                // empty list control - no columns
                return;
            }
            // In WinForms a width of -2 auto-sizes the column, and on the last column it fills the
            // remaining width.
            lv.Columns[lv.Columns.Count - 1].Width = -2;
        }

        /// <summary>
        /// Refills the port list and selects the saved port, else the first one, else nothing.
        /// </summary>
        private void DetectCommPorts(bool onlyCompitible)
        {
            // The list from Program.DetectCommPorts replaces the designer's fixed COM1 to COM6
            // entries.
            String[] CompStrArr = Program.DetectCommPorts(onlyCompitible);
            _ctrlPortList.Items.Clear();

            if (CompStrArr.Length > 0)
            {
                _ctrlPortList.Items.AddRange(CompStrArr);
            }

            // Try select com port from cfg
            for (int i = 0; i < _ctrlPortList.Items.Count; i++)
            {
                // Setting SelectedIndex raises PortList_OnSelectedIndexChanged, which writes the
                // name back to Program.Cfg.ComPort.
                if ((string)_ctrlPortList.Items[i] == Program.Cfg.ComPort)
                {
                    _ctrlPortList.SelectedIndex = i;
                    return;
                }
            }

            // Not found, select first COM Port
            if (_ctrlPortList.Items.Count > 0)
            {
                // Falling back to the first port also replaces the saved port name through the
                // SelectedIndexChanged handler.
                _ctrlPortList.SelectedIndex = 0;
            }
            else
            {
                _ctrlPortList.SelectedIndex = -1;
            }
        }
        #endregion

        /// <summary>
        /// Accepts whole numbers from 1 to 600 and shows the error message itself, e.g. "0", "601"
        /// and "" are rejected.
        /// </summary>
        private bool IsStartupDelayValid(String TxtVal)
        {
            // Validate if non-negative number
            bool valid = true;

            Int32 val;
            bool tryParseResult = Int32.TryParse(TxtVal, out val);

            // Both the empty check and TryParse reject blank text, so either alone would suffice.
            if ((TxtVal == "") || (tryParseResult == false) ||
                (val < 1) || (val > 600))
            {
                valid = false;
                MessageBox.Show("Startup Delay should be integer value between 1 and 600.", "Validate Error");
            }

            return valid;
        }

        private void StartupDelay_OnValidating(Object sender, CancelEventArgs e)
        {
            if (IsStartupDelayValid((sender as TextBox).Text) == false)
            {
                // Cancelling keeps focus in the box and selecting all the text lets the user
                // retype it; Validated does not run until the value passes.
                e.Cancel = true;
                (sender as TextBox).Select(0, (sender as TextBox).Text.Length);
            }
        }

        #region Polling thread

        /// <summary>
        /// Always creates a new worker; any earlier one is expected to have been cancelled by
        /// StopPolling.
        /// </summary>
        private void StartPolling()
        {
            ResetCommErrors();

            // Supports cancellation so StopPolling can end the loop in DoPolling.
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(DoPolling);
            _PollingThread.RunWorkerAsync();
        }

        /// <summary>
        /// Only requests cancellation and returns; the worker sees the request at its next loop
        /// pass, up to about a second later.
        /// </summary>
        private void StopPolling()
        {
            if (_PollingThread == null)
            {
                return;
            }

            // An idle or finished worker needs no cancel request.
            if (_PollingThread.IsBusy)
            {
                _PollingThread.CancelAsync();
            }
        }

        /// <summary>
        /// Returns at once if no worker is running; otherwise it waits on the UI thread, up to 10
        /// seconds, until the worker reports a pause.
        /// </summary>
        private void PausePolling()
        {
            if (_PollingThread == null)
            {
                return;
            }

            if (_PollingThread.IsBusy == false)
            {
                return;
            }

            // Send pause request to polling thread
            DateTime StartTime = DateTime.Now;
            // The paused flag is cleared before the request is raised so the wait ends only on the
            // worker's fresh answer.
            _IsPollingPaused = false;
            _PollingPauseRequested = true;
            // Keeps waiting until the worker is paused and still running; if the worker stops, the
            // wait lasts until the timeout.
            while ((_IsPollingPaused == false) || (_PollingThread.IsBusy == false))
            {
                // Wait for polling thread to suspend
                Application.DoEvents();
                Thread.Sleep(100);
                // After 10 seconds the user is told and the caller's Modbus traffic goes ahead
                // with the worker possibly still polling.
                if ((DateTime.Now - StartTime).TotalSeconds > 10)   // 10 sec timeout
                {
                    MessageBox.Show("Cannot pause background thread.\nContinue work without pausing.", Program.Cfg.Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// The mirror of PausePolling: it clears the request and waits, up to 10 seconds, until the
        /// worker clears its paused flag.
        /// </summary>
        private void ResumePolling()
        {
            if (_PollingThread == null)
            {
                return;
            }

            if (_PollingThread.IsBusy == false)
            {
                return;
            }

            // Send resume request to polling thread
            DateTime StartTime = DateTime.Now;
            // The paused flag is preset to true so the loop below waits for the worker's next pass
            // to reset it.
            _IsPollingPaused = true;
            _PollingPauseRequested = false;
            while ((_IsPollingPaused == true) || (_PollingThread.IsBusy == false))
            {
                // Wait for polling thread to resume
                Application.DoEvents();
                Thread.Sleep(100);
                if ((DateTime.Now - StartTime).TotalSeconds > 10)   // 10 sec timeout
                {
                    MessageBox.Show("Cannot resume background thread.\nContinue work without resuming.", Program.Cfg.Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// Loop order per pass: error recovery, cancellation, pause handshake, connection check,
        /// one locked read, UI update, then a one-second sleep.
        /// </summary>
        private void DoPolling(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bg = sender as BackgroundWorker;
            Dictionary<LiveDataChannel, float> bgLiveData = new Dictionary<LiveDataChannel, float>();

            while (true)
            {
                // Recover from possible comm errors
                if (_CommErrors >= 3)
                {
                    // Runs on the UI thread through Invoke; its Disconnect cancels this worker,
                    // which then returns at the check below.
                    ProcessCommErros();
                }

                // Cancel thread if exit programm
                if (bg.CancellationPending)
                {
                    // Marks the work as cancelled and ends the worker.
                    e.Cancel = true;
                    return;
                }

                // Check if polling thread need to be suspended -- communicate with device to write new configuration
                if (_PollingPauseRequested)
                {
                    // While paused the worker only sleeps in 100 ms steps and never touches the
                    // Modbus client.
                    _IsPollingPaused = true;
                    Thread.Sleep(100);
                    continue;
                }
                _IsPollingPaused = false;

                // Waits in 100 ms steps while there is no client or _IsConnected is false.
                if ((_ModbusClient == null) || (_IsConnected == false))
                {
                    // Wait for connecting device
                    Thread.Sleep(100);
                    continue;
                }

                // Read
                try
                {
                    // Block until any other modbus operation complete
                    lock (Program.DeviceLock)
                    {
                        // In this file the lock is taken only around this read; writes keep the
                        // worker off the client through PausePolling instead.
                        ReadElsaviaDbLiveData(bgLiveData);
                    }
                    // Both lists are filled from the same readings, outside the lock, through
                    // Invoke on the UI thread.
                    UpdateLiveData(RelayConfig.Relay1, bgLiveData);
                    UpdateLiveData(RelayConfig.Relay2, bgLiveData);
                    // One good poll clears earlier failures, so only three failures in a row
                    // trigger a disconnect.
                    ResetCommErrors();
                }
                catch
                {
                    // Any exception, including a timeout or a port closed under the worker, counts
                    // as one failed poll.
                    IncrementCommErrors();
                }

                // Delay clock
                Thread.Sleep(1000);
            }
        }

        private void ResetCommErrors()
        {
            _CommErrors = 0;
        }

        private void IncrementCommErrors()
        {
            _CommErrors++;
        }

        /// <summary>
        /// Marshals to the UI thread and checks the count again there before disconnecting and
        /// warning the user.
        /// </summary>
        private void ProcessCommErros()
        {
            // Call in Main thread
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    ProcessCommErros();
                   }));
                return;
            }

            // With three or more failures the connection is closed first, then the warning is
            // shown; the worker waits inside Invoke until it is dismissed.
            if (_CommErrors >= 3)
            {
                Disconnect();
                MessageBox.Show("Too many communications errors.\nIt seems device is disconnected or powered off.\nChanging to DISCONNECT mode.",
                    Program.Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }
        #endregion
    }
}
