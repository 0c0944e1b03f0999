/*
 * Shows and edits a sensor's impact-alarm settings: a trip delay, a machine speed, alert and
 * danger thresholds, a per-axis alarm type with High and High High limits for three axes, and
 * temperature High, High High and Deadband limits. UpdateControls copies a SensorConfig into the
 * controls, and UpdateSensorConfig copies the controls back into a caller's SensorConfig.
 * IsDataValid runs that same copy into a fresh config and checks the relations between the limits.
 * Throughout, the value 100000.0f marks a limit as not set: on display it becomes an empty box or
 * "NOT SET", and an empty box is saved back as that value. The alarm-type combo handlers read the
 * config kept from the last UpdateControls call, so that call has to happen before the panel is
 * edited.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElsaviaRs485Configurator.Models;

namespace ElsaviaRs485Configurator.Views
{
   /// <summary>
   /// User control that implements IAlarmCfgPanel. Every text box here has MaxLength 8, so an
   /// integer box holds at most 99999999, which still fits in an Int32.
   /// </summary>
   public class Impact : UserControl, IAlarmCfgPanel
   {

#region Local variables.
      /// <summary>
      /// Config last passed to UpdateControls. The axis combo handlers refill the limit boxes from
      /// it. It stays null until the first UpdateControls call, and the handlers check for that.
      /// </summary>
      SensorConfig                        _Cfg;
#endregion

#region Designer code
      private System.ComponentModel.IContainer components = null;

      private GroupBox groupBox1;
      private TextBox _ctrlDeadbandAxisT;
      private TextBox _ctrlHighHighAxisT;
      private TextBox _ctrlHighAxisT;
      private TextBox _ctrlHighHighAxis2;
      private TextBox _ctrlHighAxis2;
      private TextBox _ctrlHighHighAxis1;
      private TextBox _ctrlHighAxis1;
      private TextBox _ctrlTripDelay;
      private Label label1;
      private Label label7;
      private Label label6;
      private Label label5;
      private Label label4;
      private Label label3;
      private Label label10;
      private TextBox _ctrlMachineSpeed;
      private Label label15;
      private Label label16;
      private TextBox _ctrlAlertThreshold;
      private Label label17;
      private Label label18;
      private TextBox _ctrlDangerThreshold;
      private Label label12;
      private Label label13;
      private Label _ctrlTimeWindow;
      private Label label2;
      private Label label19;
      private Label label21;
      private Label label22;
      private Label label23;
      private Label label14;
      private Label label20;
      private ComboBox _ctrlAlarmTypeAxis3;
      private ComboBox _ctrlAlarmTypeAxis2;
      private ComboBox _ctrlAlarmTypeAxis1;
      private Label label8;
      private Label label9;
      private Label label11;
      private Label label24;
      private Label label25;
      private Label label26;
      private TextBox _ctrlHighAxis3;
      private TextBox _ctrlHighHighAxis3;
      private Label _lbUnitsHi1;
      private Label _lbUnitsHi2;
      private Label _lbUnitsHi3;
      private Label _lbUnitsHiHi1;
      private Label _lbUnitsHiHi2;
      private Label _lbUnitsHiHi3;

      /// <summary>
      /// Builds the controls only. Nothing is loaded until Initialize or UpdateControls is called.
      /// </summary>
      public Impact()
      {
         InitializeComponent();
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this._ctrlDeadbandAxisT = new System.Windows.Forms.TextBox();
         this._ctrlHighHighAxisT = new System.Windows.Forms.TextBox();
         this._ctrlHighAxisT = new System.Windows.Forms.TextBox();
         this._ctrlHighHighAxis2 = new System.Windows.Forms.TextBox();
         this._ctrlHighAxis2 = new System.Windows.Forms.TextBox();
         this._ctrlHighHighAxis1 = new System.Windows.Forms.TextBox();
         this._ctrlHighAxis1 = new System.Windows.Forms.TextBox();
         this._ctrlTripDelay = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this.label7 = new System.Windows.Forms.Label();
         this.label6 = new System.Windows.Forms.Label();
         this.label5 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.label10 = new System.Windows.Forms.Label();
         this._ctrlMachineSpeed = new System.Windows.Forms.TextBox();
         this.label15 = new System.Windows.Forms.Label();
         this.label16 = new System.Windows.Forms.Label();
         this._ctrlAlertThreshold = new System.Windows.Forms.TextBox();
         this.label17 = new System.Windows.Forms.Label();
         this.label18 = new System.Windows.Forms.Label();
         this._ctrlDangerThreshold = new System.Windows.Forms.TextBox();
         this.label12 = new System.Windows.Forms.Label();
         this.label13 = new System.Windows.Forms.Label();
         this._ctrlTimeWindow = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.label19 = new System.Windows.Forms.Label();
         this.label21 = new System.Windows.Forms.Label();
         this.label22 = new System.Windows.Forms.Label();
         this.label23 = new System.Windows.Forms.Label();
         this.label14 = new System.Windows.Forms.Label();
         this.label20 = new System.Windows.Forms.Label();
         this._ctrlAlarmTypeAxis3 = new System.Windows.Forms.ComboBox();
         this._ctrlAlarmTypeAxis2 = new System.Windows.Forms.ComboBox();
         this._ctrlAlarmTypeAxis1 = new System.Windows.Forms.ComboBox();
         this.label8 = new System.Windows.Forms.Label();
         this.label9 = new System.Windows.Forms.Label();
         this.label11 = new System.Windows.Forms.Label();
         this.label24 = new System.Windows.Forms.Label();
         this.label25 = new System.Windows.Forms.Label();
         this.label26 = new System.Windows.Forms.Label();
         this._ctrlHighAxis3 = new System.Windows.Forms.TextBox();
         this._ctrlHighHighAxis3 = new System.Windows.Forms.TextBox();
         this._lbUnitsHi1 = new System.Windows.Forms.Label();
         this._lbUnitsHi2 = new System.Windows.Forms.Label();
         this._lbUnitsHi3 = new System.Windows.Forms.Label();
         this._lbUnitsHiHi1 = new System.Windows.Forms.Label();
         this._lbUnitsHiHi2 = new System.Windows.Forms.Label();
         this._lbUnitsHiHi3 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // groupBox1
         // 
         this.groupBox1.Location = new System.Drawing.Point(7, 140);
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.Size = new System.Drawing.Size(640, 2);
         this.groupBox1.TabIndex = 40;
         this.groupBox1.TabStop = false;
         // 
         // _ctrlDeadbandAxisT
         // 
         this._ctrlDeadbandAxisT.Location = new System.Drawing.Point(501, 114);
         this._ctrlDeadbandAxisT.MaxLength = 8;
         this._ctrlDeadbandAxisT.Name = "_ctrlDeadbandAxisT";
         this._ctrlDeadbandAxisT.Size = new System.Drawing.Size(80, 20);
         this._ctrlDeadbandAxisT.TabIndex = 35;
         this._ctrlDeadbandAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlDeadbandAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighHighAxisT
         // 
         this._ctrlHighHighAxisT.Location = new System.Drawing.Point(395, 114);
         this._ctrlHighHighAxisT.MaxLength = 8;
         this._ctrlHighHighAxisT.Name = "_ctrlHighHighAxisT";
         this._ctrlHighHighAxisT.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighHighAxisT.TabIndex = 34;
         this._ctrlHighHighAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighHighAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighAxisT
         // 
         this._ctrlHighAxisT.Location = new System.Drawing.Point(289, 114);
         this._ctrlHighAxisT.MaxLength = 8;
         this._ctrlHighAxisT.Name = "_ctrlHighAxisT";
         this._ctrlHighAxisT.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighAxisT.TabIndex = 32;
         this._ctrlHighAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighHighAxis2
         // 
         this._ctrlHighHighAxis2.Location = new System.Drawing.Point(395, 63);
         this._ctrlHighHighAxis2.MaxLength = 8;
         this._ctrlHighHighAxis2.Name = "_ctrlHighHighAxis2";
         this._ctrlHighHighAxis2.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighHighAxis2.TabIndex = 28;
         this._ctrlHighHighAxis2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighHighAxis2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighAxis2
         // 
         this._ctrlHighAxis2.Location = new System.Drawing.Point(289, 63);
         this._ctrlHighAxis2.MaxLength = 8;
         this._ctrlHighAxis2.Name = "_ctrlHighAxis2";
         this._ctrlHighAxis2.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighAxis2.TabIndex = 36;
         this._ctrlHighAxis2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighAxis2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighHighAxis1
         // 
         this._ctrlHighHighAxis1.Location = new System.Drawing.Point(395, 40);
         this._ctrlHighHighAxis1.MaxLength = 8;
         this._ctrlHighHighAxis1.Name = "_ctrlHighHighAxis1";
         this._ctrlHighHighAxis1.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighHighAxis1.TabIndex = 26;
         this._ctrlHighHighAxis1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighHighAxis1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighAxis1
         // 
         this._ctrlHighAxis1.Location = new System.Drawing.Point(289, 40);
         this._ctrlHighAxis1.MaxLength = 8;
         this._ctrlHighAxis1.Name = "_ctrlHighAxis1";
         this._ctrlHighAxis1.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighAxis1.TabIndex = 25;
         this._ctrlHighAxis1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighAxis1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlTripDelay
         // 
         this._ctrlTripDelay.Location = new System.Drawing.Point(113, 153);
         this._ctrlTripDelay.MaxLength = 8;
         this._ctrlTripDelay.Name = "_ctrlTripDelay";
         this._ctrlTripDelay.Size = new System.Drawing.Size(61, 20);
         this._ctrlTripDelay.TabIndex = 24;
         this._ctrlTripDelay.Text = "0";
         this._ctrlTripDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlTripDelay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditInt_OnKeyPress);
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(180, 156);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(63, 13);
         this.label1.TabIndex = 22;
         this.label1.Text = "milliseconds";
         // 
         // label7
         // 
         this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.label7.Location = new System.Drawing.Point(501, 10);
         this.label7.Name = "label7";
         this.label7.Size = new System.Drawing.Size(100, 25);
         this.label7.TabIndex = 21;
         this.label7.Text = "Deadband";
         this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label6
         // 
         this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.label6.Location = new System.Drawing.Point(395, 10);
         this.label6.Name = "label6";
         this.label6.Size = new System.Drawing.Size(100, 25);
         this.label6.TabIndex = 20;
         this.label6.Text = "High High";
         this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label5
         // 
         this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.label5.Location = new System.Drawing.Point(289, 10);
         this.label5.Name = "label5";
         this.label5.Size = new System.Drawing.Size(100, 25);
         this.label5.TabIndex = 19;
         this.label5.Text = "High";
         this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label4
         // 
         this.label4.AutoSize = true;
         this.label4.Location = new System.Drawing.Point(5, 156);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(55, 13);
         this.label4.TabIndex = 13;
         this.label4.Text = "Trip Delay";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(5, 182);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(82, 13);
         this.label3.TabIndex = 13;
         this.label3.Text = "Machine Speed";
         // 
         // label10
         // 
         this.label10.AutoSize = true;
         this.label10.Location = new System.Drawing.Point(180, 182);
         this.label10.Name = "label10";
         this.label10.Size = new System.Drawing.Size(31, 13);
         this.label10.TabIndex = 22;
         this.label10.Text = "RPM";
         // 
         // _ctrlMachineSpeed
         // 
         this._ctrlMachineSpeed.Location = new System.Drawing.Point(113, 179);
         this._ctrlMachineSpeed.MaxLength = 8;
         this._ctrlMachineSpeed.Name = "_ctrlMachineSpeed";
         this._ctrlMachineSpeed.Size = new System.Drawing.Size(61, 20);
         this._ctrlMachineSpeed.TabIndex = 24;
         this._ctrlMachineSpeed.Text = "0";
         this._ctrlMachineSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlMachineSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditInt_OnKeyPress);
         this._ctrlMachineSpeed.Leave += new System.EventHandler(this.MachineSpeed_OnLeave);
         // 
         // label15
         // 
         this.label15.AutoSize = true;
         this.label15.Location = new System.Drawing.Point(5, 208);
         this.label15.Name = "label15";
         this.label15.Size = new System.Drawing.Size(78, 13);
         this.label15.TabIndex = 13;
         this.label15.Text = "Alert Threshold";
         // 
         // label16
         // 
         this.label16.AutoSize = true;
         this.label16.Location = new System.Drawing.Point(180, 208);
         this.label16.Name = "label16";
         this.label16.Size = new System.Drawing.Size(13, 13);
         this.label16.TabIndex = 22;
         this.label16.Text = "g";
         // 
         // _ctrlAlertThreshold
         // 
         this._ctrlAlertThreshold.Location = new System.Drawing.Point(113, 205);
         this._ctrlAlertThreshold.MaxLength = 8;
         this._ctrlAlertThreshold.Name = "_ctrlAlertThreshold";
         this._ctrlAlertThreshold.Size = new System.Drawing.Size(61, 20);
         this._ctrlAlertThreshold.TabIndex = 24;
         this._ctrlAlertThreshold.Text = "NOT SET";
         this._ctrlAlertThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlAlertThreshold.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         this._ctrlAlertThreshold.Leave += new System.EventHandler(this.AlertThreshold_OnLeave);
         // 
         // label17
         // 
         this.label17.AutoSize = true;
         this.label17.Location = new System.Drawing.Point(5, 234);
         this.label17.Name = "label17";
         this.label17.Size = new System.Drawing.Size(92, 13);
         this.label17.TabIndex = 13;
         this.label17.Text = "Danger Threshold";
         // 
         // label18
         // 
         this.label18.AutoSize = true;
         this.label18.Location = new System.Drawing.Point(180, 234);
         this.label18.Name = "label18";
         this.label18.Size = new System.Drawing.Size(13, 13);
         this.label18.TabIndex = 22;
         this.label18.Text = "g";
         // 
         // _ctrlDangerThreshold
         // 
         this._ctrlDangerThreshold.Location = new System.Drawing.Point(113, 231);
         this._ctrlDangerThreshold.MaxLength = 8;
         this._ctrlDangerThreshold.Name = "_ctrlDangerThreshold";
         this._ctrlDangerThreshold.Size = new System.Drawing.Size(61, 20);
         this._ctrlDangerThreshold.TabIndex = 24;
         this._ctrlDangerThreshold.Text = "NOT SET";
         this._ctrlDangerThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlDangerThreshold.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // label12
         // 
         this.label12.AutoSize = true;
         this.label12.Location = new System.Drawing.Point(247, 182);
         this.label12.Name = "label12";
         this.label12.Size = new System.Drawing.Size(72, 13);
         this.label12.TabIndex = 13;
         this.label12.Text = "Time Window";
         // 
         // label13
         // 
         this.label13.AutoSize = true;
         this.label13.Location = new System.Drawing.Point(373, 182);
         this.label13.Name = "label13";
         this.label13.Size = new System.Drawing.Size(53, 13);
         this.label13.TabIndex = 22;
         this.label13.Text = "second(s)";
         // 
         // _ctrlTimeWindow
         // 
         this._ctrlTimeWindow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._ctrlTimeWindow.Location = new System.Drawing.Point(325, 176);
         this._ctrlTimeWindow.Name = "_ctrlTimeWindow";
         this._ctrlTimeWindow.Size = new System.Drawing.Size(42, 24);
         this._ctrlTimeWindow.TabIndex = 22;
         this._ctrlTimeWindow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label2
         // 
         this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label2.AutoSize = true;
         this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.label2.ForeColor = System.Drawing.Color.Red;
         this.label2.Location = new System.Drawing.Point(104, 323);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(276, 16);
         this.label2.TabIndex = 46;
         this.label2.Text = "High, High High limits and Deadband set in F.";
         // 
         // label19
         // 
         this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label19.AutoSize = true;
         this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.label19.ForeColor = System.Drawing.Color.Red;
         this.label19.Location = new System.Drawing.Point(3, 323);
         this.label19.Name = "label19";
         this.label19.Size = new System.Drawing.Size(97, 16);
         this.label19.TabIndex = 48;
         this.label19.Text = "Temperature";
         // 
         // label21
         // 
         this.label21.AutoSize = true;
         this.label21.Location = new System.Drawing.Point(374, 117);
         this.label21.Name = "label21";
         this.label21.Size = new System.Drawing.Size(17, 13);
         this.label21.TabIndex = 50;
         this.label21.Text = "°F";
         // 
         // label22
         // 
         this.label22.AutoSize = true;
         this.label22.Location = new System.Drawing.Point(481, 117);
         this.label22.Name = "label22";
         this.label22.Size = new System.Drawing.Size(17, 13);
         this.label22.TabIndex = 50;
         this.label22.Text = "°F";
         // 
         // label23
         // 
         this.label23.AutoSize = true;
         this.label23.Location = new System.Drawing.Point(587, 117);
         this.label23.Name = "label23";
         this.label23.Size = new System.Drawing.Size(17, 13);
         this.label23.TabIndex = 50;
         this.label23.Text = "°F";
         // 
         // label14
         // 
         this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label14.AutoSize = true;
         this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.label14.ForeColor = System.Drawing.Color.Red;
         this.label14.Location = new System.Drawing.Point(4, 301);
         this.label14.Name = "label14";
         this.label14.Size = new System.Drawing.Size(86, 16);
         this.label14.TabIndex = 48;
         this.label14.Text = "Thresholds";
         // 
         // label20
         // 
         this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label20.AutoSize = true;
         this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.label20.ForeColor = System.Drawing.Color.Red;
         this.label20.Location = new System.Drawing.Point(105, 301);
         this.label20.Name = "label20";
         this.label20.Size = new System.Drawing.Size(200, 16);
         this.label20.TabIndex = 46;
         this.label20.Text = "Alert/Danger limits set in g Peak.";
         // 
         // _ctrlAlarmTypeAxis3
         // 
         this._ctrlAlarmTypeAxis3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._ctrlAlarmTypeAxis3.FormattingEnabled = true;
         this._ctrlAlarmTypeAxis3.Items.AddRange(new object[] {
            "Not Set",
            "Alert Count",
            "Danger Count",
            "Severity Threshold (g PK)"});
         this._ctrlAlarmTypeAxis3.Location = new System.Drawing.Point(114, 88);
         this._ctrlAlarmTypeAxis3.Name = "_ctrlAlarmTypeAxis3";
         this._ctrlAlarmTypeAxis3.Size = new System.Drawing.Size(169, 21);
         this._ctrlAlarmTypeAxis3.TabIndex = 56;
         this._ctrlAlarmTypeAxis3.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA3_OnSelectedIndexChanged);
         // 
         // _ctrlAlarmTypeAxis2
         // 
         this._ctrlAlarmTypeAxis2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._ctrlAlarmTypeAxis2.FormattingEnabled = true;
         this._ctrlAlarmTypeAxis2.Items.AddRange(new object[] {
            "Not Set",
            "Alert Count",
            "Danger Count",
            "Severity Threshold (g PK)"});
         this._ctrlAlarmTypeAxis2.Location = new System.Drawing.Point(114, 63);
         this._ctrlAlarmTypeAxis2.Name = "_ctrlAlarmTypeAxis2";
         this._ctrlAlarmTypeAxis2.Size = new System.Drawing.Size(169, 21);
         this._ctrlAlarmTypeAxis2.TabIndex = 57;
         this._ctrlAlarmTypeAxis2.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA2_OnSelectedIndexChanged);
         // 
         // _ctrlAlarmTypeAxis1
         // 
         this._ctrlAlarmTypeAxis1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._ctrlAlarmTypeAxis1.FormattingEnabled = true;
         this._ctrlAlarmTypeAxis1.Items.AddRange(new object[] {
            "Not Set",
            "Alert Count",
            "Danger Count",
            "Severity Threshold (g PK)"});
         this._ctrlAlarmTypeAxis1.Location = new System.Drawing.Point(114, 38);
         this._ctrlAlarmTypeAxis1.Name = "_ctrlAlarmTypeAxis1";
         this._ctrlAlarmTypeAxis1.Size = new System.Drawing.Size(169, 21);
         this._ctrlAlarmTypeAxis1.TabIndex = 58;
         this._ctrlAlarmTypeAxis1.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA1_OnSelectedIndexChanged);
         // 
         // label8
         // 
         this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.label8.Location = new System.Drawing.Point(114, 10);
         this.label8.Name = "label8";
         this.label8.Size = new System.Drawing.Size(169, 25);
         this.label8.TabIndex = 51;
         this.label8.Text = "Alarm Type";
         this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label9
         // 
         this.label9.Location = new System.Drawing.Point(8, 85);
         this.label9.Name = "label9";
         this.label9.Size = new System.Drawing.Size(100, 25);
         this.label9.TabIndex = 52;
         this.label9.Text = "3";
         this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label11
         // 
         this.label11.Location = new System.Drawing.Point(8, 60);
         this.label11.Name = "label11";
         this.label11.Size = new System.Drawing.Size(100, 25);
         this.label11.TabIndex = 53;
         this.label11.Text = "2";
         this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label24
         // 
         this.label24.Location = new System.Drawing.Point(8, 35);
         this.label24.Name = "label24";
         this.label24.Size = new System.Drawing.Size(100, 25);
         this.label24.TabIndex = 54;
         this.label24.Text = "1";
         this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label25
         // 
         this.label25.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.label25.Location = new System.Drawing.Point(8, 10);
         this.label25.Name = "label25";
         this.label25.Size = new System.Drawing.Size(100, 25);
         this.label25.TabIndex = 55;
         this.label25.Text = "Axis";
         this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label26
         // 
         this.label26.Location = new System.Drawing.Point(8, 111);
         this.label26.Name = "label26";
         this.label26.Size = new System.Drawing.Size(100, 25);
         this.label26.TabIndex = 59;
         this.label26.Text = "Temperature";
         this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // _ctrlHighAxis3
         // 
         this._ctrlHighAxis3.Location = new System.Drawing.Point(289, 88);
         this._ctrlHighAxis3.MaxLength = 8;
         this._ctrlHighAxis3.Name = "_ctrlHighAxis3";
         this._ctrlHighAxis3.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighAxis3.TabIndex = 36;
         this._ctrlHighAxis3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighAxis3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _ctrlHighHighAxis3
         // 
         this._ctrlHighHighAxis3.Location = new System.Drawing.Point(395, 88);
         this._ctrlHighHighAxis3.MaxLength = 8;
         this._ctrlHighHighAxis3.Name = "_ctrlHighHighAxis3";
         this._ctrlHighHighAxis3.Size = new System.Drawing.Size(80, 20);
         this._ctrlHighHighAxis3.TabIndex = 28;
         this._ctrlHighHighAxis3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this._ctrlHighHighAxis3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
         // 
         // _lbUnitsHi1
         // 
         this._lbUnitsHi1.AutoSize = true;
         this._lbUnitsHi1.Location = new System.Drawing.Point(376, 43);
         this._lbUnitsHi1.Name = "_lbUnitsHi1";
         this._lbUnitsHi1.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHi1.TabIndex = 50;
         this._lbUnitsHi1.Text = "g";
         // 
         // _lbUnitsHi2
         // 
         this._lbUnitsHi2.AutoSize = true;
         this._lbUnitsHi2.Location = new System.Drawing.Point(376, 66);
         this._lbUnitsHi2.Name = "_lbUnitsHi2";
         this._lbUnitsHi2.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHi2.TabIndex = 50;
         this._lbUnitsHi2.Text = "g";
         // 
         // _lbUnitsHi3
         // 
         this._lbUnitsHi3.AutoSize = true;
         this._lbUnitsHi3.Location = new System.Drawing.Point(376, 91);
         this._lbUnitsHi3.Name = "_lbUnitsHi3";
         this._lbUnitsHi3.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHi3.TabIndex = 50;
         this._lbUnitsHi3.Text = "g";
         // 
         // _lbUnitsHiHi1
         // 
         this._lbUnitsHiHi1.AutoSize = true;
         this._lbUnitsHiHi1.Location = new System.Drawing.Point(482, 43);
         this._lbUnitsHiHi1.Name = "_lbUnitsHiHi1";
         this._lbUnitsHiHi1.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHiHi1.TabIndex = 50;
         this._lbUnitsHiHi1.Text = "g";
         // 
         // _lbUnitsHiHi2
         // 
         this._lbUnitsHiHi2.AutoSize = true;
         this._lbUnitsHiHi2.Location = new System.Drawing.Point(482, 66);
         this._lbUnitsHiHi2.Name = "_lbUnitsHiHi2";
         this._lbUnitsHiHi2.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHiHi2.TabIndex = 50;
         this._lbUnitsHiHi2.Text = "g";
         // 
         // _lbUnitsHiHi3
         // 
         this._lbUnitsHiHi3.AutoSize = true;
         this._lbUnitsHiHi3.Location = new System.Drawing.Point(482, 91);
         this._lbUnitsHiHi3.Name = "_lbUnitsHiHi3";
         this._lbUnitsHiHi3.Size = new System.Drawing.Size(13, 13);
         this._lbUnitsHiHi3.TabIndex = 50;
         this._lbUnitsHiHi3.Text = "g";
         // 
         // Impact
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.label26);
         this.Controls.Add(this._ctrlAlarmTypeAxis3);
         this.Controls.Add(this._ctrlAlarmTypeAxis2);
         this.Controls.Add(this._ctrlAlarmTypeAxis1);
         this.Controls.Add(this.label8);
         this.Controls.Add(this.label9);
         this.Controls.Add(this.label11);
         this.Controls.Add(this.label24);
         this.Controls.Add(this.label25);
         this.Controls.Add(this.label23);
         this.Controls.Add(this.label22);
         this.Controls.Add(this._lbUnitsHiHi3);
         this.Controls.Add(this._lbUnitsHiHi2);
         this.Controls.Add(this._lbUnitsHi3);
         this.Controls.Add(this._lbUnitsHiHi1);
         this.Controls.Add(this._lbUnitsHi2);
         this.Controls.Add(this._lbUnitsHi1);
         this.Controls.Add(this.label21);
         this.Controls.Add(this.label20);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label14);
         this.Controls.Add(this.label19);
         this.Controls.Add(this.groupBox1);
         this.Controls.Add(this._ctrlDeadbandAxisT);
         this.Controls.Add(this._ctrlHighHighAxisT);
         this.Controls.Add(this._ctrlHighAxisT);
         this.Controls.Add(this._ctrlHighHighAxis3);
         this.Controls.Add(this._ctrlHighAxis3);
         this.Controls.Add(this._ctrlHighHighAxis2);
         this.Controls.Add(this._ctrlHighAxis2);
         this.Controls.Add(this._ctrlHighHighAxis1);
         this.Controls.Add(this._ctrlHighAxis1);
         this.Controls.Add(this._ctrlDangerThreshold);
         this.Controls.Add(this.label18);
         this.Controls.Add(this._ctrlAlertThreshold);
         this.Controls.Add(this.label16);
         this.Controls.Add(this._ctrlMachineSpeed);
         this.Controls.Add(this._ctrlTimeWindow);
         this.Controls.Add(this.label13);
         this.Controls.Add(this.label10);
         this.Controls.Add(this._ctrlTripDelay);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.label7);
         this.Controls.Add(this.label6);
         this.Controls.Add(this.label5);
         this.Controls.Add(this.label17);
         this.Controls.Add(this.label15);
         this.Controls.Add(this.label12);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label4);
         this.Name = "Impact";
         this.Size = new System.Drawing.Size(650, 350);
         this.ResumeLayout(false);
         this.PerformLayout();

      }
#endregion

#region Public Interface
      /// <summary>
      /// Entry point for first use. It does the same work as UpdateControls.
      /// </summary>
      public void Initialize(SensorConfig cfg)
      {
         UpdateControls(cfg);
      }

      /// <summary>
      /// Fills every control from cfg. Values of 100000.0f or above, and negative limits, show as
      /// empty or "NOT SET". The rest are formatted with three decimals, so 1.5f shows as "1.500".
      /// </summary>
      public void UpdateControls(SensorConfig cfg)
      {
         // This must come before the combo SelectedIndex assignments below. Those assignments can
         // raise the axis handlers, which read _Cfg, so the new config has to be in place first.
         _Cfg = cfg; // Save a pointer to the configuration for future use.

         _ctrlTripDelay.Text       = cfg.TripDelay.ToString();
         _ctrlMachineSpeed.Text    = cfg.MachineSpeed.ToString();
         // Setting Text from code does not raise Leave, so the handler is called directly to
         // recompute the Time Window label from the loaded speed.
         MachineSpeed_OnLeave(this, null);

         // The threshold boxes use the literal "NOT SET" instead of an empty box.
         // UpdateSensorConfig treats that exact text as 100000.0f.
         if (cfg.AlertThreshold >= 100000.0f)
         {
            _ctrlAlertThreshold.Text  = "NOT SET";
         }
         else
         {
            _ctrlAlertThreshold.Text  = cfg.AlertThreshold.ToString("0.000");
         }

         if (cfg.DangerThreshold >= 100000.0f)
         {
            _ctrlDangerThreshold.Text = "NOT SET";
         }
         else
         {
            _ctrlDangerThreshold.Text = cfg.DangerThreshold.ToString("0.000");
         }

         // Temperature limits are shown only when the config's temperature alarm has the
         // temperature type. For any other type, all three boxes are blanked.
         if (cfg.Temperature.Type != AlarmType.ELSAVIA_ALARM_TEMPERATURE)
         {
            _ctrlHighAxisT.Text        = "";
            _ctrlHighHighAxisT.Text    = "";
            _ctrlDeadbandAxisT.Text    = "";
         }
         else
         {
            // A limit at or above the sentinel, or below zero, shows as an empty box. For example,
            // -1.0f shows as "". An empty box is saved back as 100000.0f for High and High High,
            // and as 0.0f for Deadband.
            if (cfg.Temperature.High >= 100000.0f || cfg.Temperature.High < 0.0f)
            {
               _ctrlHighAxisT.Text      = "";
            }
            else
            {
               _ctrlHighAxisT.Text      = cfg.Temperature.High.ToString("0.000");
            }

            if (cfg.Temperature.HighHigh >= 100000.0f || cfg.Temperature.HighHigh < 0.0f)
            {
               _ctrlHighHighAxisT.Text  = "";
            }
            else
            {
               _ctrlHighHighAxisT.Text  = cfg.Temperature.HighHigh.ToString("0.000");
            }

            if (cfg.Temperature.Deadband >= 100000.0f || cfg.Temperature.Deadband < 0.0f)
            {
               _ctrlDeadbandAxisT.Text  = "";
            }
            else
            {
               _ctrlDeadbandAxisT.Text  = cfg.Temperature.Deadband.ToString("0.000");
            }
         }

         // Any type other than alert or danger selects "Not Set" and blanks both limits for axis
         // 1.
         if (cfg.Axis1.Type != AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis1.Type != AlarmType.ELSAVIA_ALARM_TYPE_DANGER)
         {
            _ctrlAlarmTypeAxis1.SelectedIndex = 0; // Not Set
            _ctrlHighAxis1.Text               = "";
            _ctrlHighHighAxis1.Text           = "";
         }
         else
         {
            // The combo index comes from both the type and the axis code. Alert or danger on the
            // IC_A1 axis selects index 1 or 2. Either type on the IT_A1 axis selects index 3, the
            // severity entry. If the type matches but the axis code matches neither pair,
            // SelectedIndex is left as it was.
            if (cfg.Axis1.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis1.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A1)
            {
               _ctrlAlarmTypeAxis1.SelectedIndex = 1;
            }
            if (cfg.Axis1.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis1.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A1)
            {
               _ctrlAlarmTypeAxis1.SelectedIndex = 2;
            }
            if (cfg.Axis1.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis1.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A1)
            {
               _ctrlAlarmTypeAxis1.SelectedIndex = 3;
            }
            // Danger on IT_A1 also selects index 3. When saved, index 3 is written back as the
            // alert type with the IT_A1 axis.
            if (cfg.Axis1.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis1.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A1)
            {
               _ctrlAlarmTypeAxis1.SelectedIndex = 3;
            }

            if (cfg.Axis1.High >= 100000.0f || cfg.Axis1.High < 0.0f)
            {
               _ctrlHighAxis1.Text       = "";
            }
            else
            {
               _ctrlHighAxis1.Text       = cfg.Axis1.High.ToString("0.000");
            }

            if (cfg.Axis1.HighHigh >= 100000.0f || cfg.Axis1.HighHigh < 0.0f)
            {
               _ctrlHighHighAxis1.Text   = "";
            }
            else
            {
               _ctrlHighHighAxis1.Text   = cfg.Axis1.HighHigh.ToString("0.000");
            }
         }

         // Axis 2 uses the same mapping as axis 1, with the IC_A2 and IT_A2 axis codes.
         if (cfg.Axis2.Type != AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis2.Type != AlarmType.ELSAVIA_ALARM_TYPE_DANGER)
         {
            _ctrlAlarmTypeAxis2.SelectedIndex = 0; // Not Set
            _ctrlHighAxis2.Text               = "";
            _ctrlHighHighAxis2.Text           = "";
         }
         else
         {
            if (cfg.Axis2.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis2.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A2)
            {
               _ctrlAlarmTypeAxis2.SelectedIndex = 1;
            }
            if (cfg.Axis2.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis2.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A2)
            {
               _ctrlAlarmTypeAxis2.SelectedIndex = 2;
            }
            if (cfg.Axis2.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis2.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A2)
            {
               _ctrlAlarmTypeAxis2.SelectedIndex = 3;
            }
            if (cfg.Axis2.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis2.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A2)
            {
               _ctrlAlarmTypeAxis2.SelectedIndex = 3;
            }

            if (cfg.Axis2.High >= 100000.0f || cfg.Axis2.High < 0.0f)
            {
               _ctrlHighAxis2.Text       = "";
            }
            else
            {
               _ctrlHighAxis2.Text       = cfg.Axis2.High.ToString("0.000");
            }

            if (cfg.Axis2.HighHigh >= 100000.0f || cfg.Axis2.HighHigh < 0.0f)
            {
               _ctrlHighHighAxis2.Text   = "";
            }
            else
            {
               _ctrlHighHighAxis2.Text   = cfg.Axis2.HighHigh.ToString("0.000");
            }
         }

         // Axis 3 uses the same mapping, with the IC_A3 and IT_A3 axis codes.
         if (cfg.Axis3.Type != AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis3.Type != AlarmType.ELSAVIA_ALARM_TYPE_DANGER)
         {
            _ctrlAlarmTypeAxis3.SelectedIndex = 0; // Not Set
            _ctrlHighAxis3.Text               = "";
            _ctrlHighHighAxis3.Text           = "";
         }
         else
         {
            if (cfg.Axis3.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis3.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A3)
            {
               _ctrlAlarmTypeAxis3.SelectedIndex = 1;
            }
            if (cfg.Axis3.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis3.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A3)
            {
               _ctrlAlarmTypeAxis3.SelectedIndex = 2;
            }
            if (cfg.Axis3.Type == AlarmType.ELSAVIA_ALARM_TYPE_ALERT && cfg.Axis3.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A3)
            {
               _ctrlAlarmTypeAxis3.SelectedIndex = 3;
            }
            if (cfg.Axis3.Type == AlarmType.ELSAVIA_ALARM_TYPE_DANGER && cfg.Axis3.Axis == AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A3)
            {
               _ctrlAlarmTypeAxis3.SelectedIndex = 3;
            }

            if (cfg.Axis3.High >= 100000.0f || cfg.Axis3.High < 0.0f)
            {
               _ctrlHighAxis3.Text       = "";
            }
            else
            {
               _ctrlHighAxis3.Text       = cfg.Axis3.High.ToString("0.000");
            }

            if (cfg.Axis3.HighHigh >= 100000.0f || cfg.Axis3.HighHigh < 0.0f)
            {
               _ctrlHighHighAxis3.Text   = "";
            }
            else
            {
               _ctrlHighHighAxis3.Text   = cfg.Axis3.HighHigh.ToString("0.000");
            }
         }
      }

      /// <summary>
      /// Writes the control values into cfg and returns that same object. Empty boxes become
      /// defaults or the 100000.0f sentinel. Non-empty boxes go through Int32.Parse or
      /// Single.Parse, which throw on text they cannot read. The key filters limit typing to digits
      /// and '.', but pasted text does not go through those filters.
      /// </summary>
      public SensorConfig UpdateSensorConfig(SensorConfig cfg)
      {
         // An empty trip delay is saved as 0.
         if (_ctrlTripDelay.Text.Length <= 0)
         {
            cfg.TripDelay        = 0;
         }
         else
         {
            cfg.TripDelay        = Int32.Parse(_ctrlTripDelay.Text);
         }

         // Both an empty box and the "NOT SET" text mean the threshold is unset, so both are
         // stored as 100000.0f.
         if (_ctrlAlertThreshold.Text.Length <= 0)
         {
            cfg.AlertThreshold = 100000.0f;
         }
         else if (_ctrlAlertThreshold.Text == "NOT SET")
         {
            cfg.AlertThreshold = 100000.0f;
         }
         else
         {
            cfg.AlertThreshold = Single.Parse(_ctrlAlertThreshold.Text);
         }

         if (_ctrlDangerThreshold.Text.Length <= 0)
         {
            cfg.DangerThreshold = 100000.0f;
         }
         else if (_ctrlDangerThreshold.Text == "NOT SET")
         {
            cfg.DangerThreshold = 100000.0f;
         }
         else
         {
            cfg.DangerThreshold = Single.Parse(_ctrlDangerThreshold.Text);
         }

         // An empty speed box is saved as 960. The Time Window handler uses the same 960 as its
         // numerator, so an empty box gives a one-second window, matching 960 / 960 = 1.00.
         if (_ctrlMachineSpeed.Text.Length <= 0)
         {
            cfg.MachineSpeed   = 960;
         }
         else
         {
            cfg.MachineSpeed     = Int32.Parse(_ctrlMachineSpeed.Text);
         }

         // The temperature alarm is turned off only when both High and High High are empty. A
         // Deadband entered alone is dropped, and the deadband is reset to 0.
         if (_ctrlHighAxisT.Text.Length <= 0 && _ctrlHighHighAxisT.Text.Length <= 0)
         {
            cfg.Temperature.Type      = AlarmType.ELSAVIA_ALARM_NOT_SET;
            cfg.Temperature.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
            cfg.Temperature.High      = 100000.0f;
            cfg.Temperature.HighHigh  = 100000.0f;
            cfg.Temperature.Deadband  = 0.0f;
         }
         else
         {
            cfg.Temperature.Type      = AlarmType.ELSAVIA_ALARM_TEMPERATURE;
            cfg.Temperature.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_T;

            // With only one of the two limits filled, the other is stored as 100000.0f. For
            // example, High "150" with High High empty saves High = 150 and High High = 100000.
            if (_ctrlHighAxisT.Text.Length <= 0)
            {
               cfg.Temperature.High      = 100000.0f;
            }
            else
            {
               cfg.Temperature.High      = Single.Parse(_ctrlHighAxisT.Text);
            }

            if (_ctrlHighHighAxisT.Text.Length <= 0)
            {
               cfg.Temperature.HighHigh  = 100000.0f;
            }
            else
            {
               cfg.Temperature.HighHigh  = Single.Parse(_ctrlHighHighAxisT.Text);
            }

            if (_ctrlDeadbandAxisT.Text.Length <= 0)
            {
               cfg.Temperature.Deadband  = 0.0f;
            }
            else
            {
               cfg.Temperature.Deadband  = Single.Parse(_ctrlDeadbandAxisT.Text);
            }
         }

         // An axis is disabled if its combo shows "Not Set", or if both of its limit boxes are
         // empty. In that case the type, axis, limits and deadband are reset.
         if (_ctrlAlarmTypeAxis1.SelectedIndex == 0 || (_ctrlHighAxis1.Text.Length <= 0 && _ctrlHighHighAxis1.Text.Length <= 0))
         {
            cfg.Axis1.Type         = AlarmType.ELSAVIA_ALARM_NOT_SET;
            cfg.Axis1.Axis         = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
            cfg.Axis1.High         = 100000.0f;
            cfg.Axis1.HighHigh     = 100000.0f;
            cfg.Axis1.Deadband     = 0.0f;
         }
         else
         {
            // Index 1 saves alert on the IC axis, and index 2 saves danger on the IC axis.
            if (_ctrlAlarmTypeAxis1.SelectedIndex == 1)
            {
               cfg.Axis1.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis1.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A1;
            }
            if (_ctrlAlarmTypeAxis1.SelectedIndex == 2)
            {
               cfg.Axis1.Type      = AlarmType.ELSAVIA_ALARM_TYPE_DANGER;
               cfg.Axis1.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A1;
            }
            // Index 3, the severity entry, always saves the alert type with the IT axis code.
            if (_ctrlAlarmTypeAxis1.SelectedIndex == 3)
            {
               cfg.Axis1.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis1.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A1;
            }

            if (_ctrlHighAxis1.Text.Length <= 0)
            {
               cfg.Axis1.High      = 100000.0f;
            }
            else
            {
               cfg.Axis1.High      = Single.Parse(_ctrlHighAxis1.Text);
            }

            if (_ctrlHighHighAxis1.Text.Length <= 0)
            {
               cfg.Axis1.HighHigh  = 100000.0f;
            }
            else
            {
               cfg.Axis1.HighHigh  = Single.Parse(_ctrlHighHighAxis1.Text);
            }
         }

         // Same rules as axis 1, with the A2 axis codes.
         if (_ctrlAlarmTypeAxis2.SelectedIndex == 0 || (_ctrlHighAxis2.Text.Length <= 0 && _ctrlHighHighAxis2.Text.Length <= 0))
         {
            cfg.Axis2.Type         = AlarmType.ELSAVIA_ALARM_NOT_SET;
            cfg.Axis2.Axis         = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
            cfg.Axis2.High         = 100000.0f;
            cfg.Axis2.HighHigh     = 100000.0f;
            cfg.Axis2.Deadband     = 0.0f;
         }
         else
         {
            if (_ctrlAlarmTypeAxis2.SelectedIndex == 1)
            {
               cfg.Axis2.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis2.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A2;
            }
            if (_ctrlAlarmTypeAxis2.SelectedIndex == 2)
            {
               cfg.Axis2.Type      = AlarmType.ELSAVIA_ALARM_TYPE_DANGER;
               cfg.Axis2.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A2;
            }
            if (_ctrlAlarmTypeAxis2.SelectedIndex == 3)
            {
               cfg.Axis2.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis2.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A2;
            }

            if (_ctrlHighAxis2.Text.Length <= 0)
            {
               cfg.Axis2.High      = 100000.0f;
            }
            else
            {
               cfg.Axis2.High      = Single.Parse(_ctrlHighAxis2.Text);
            }

            if (_ctrlHighHighAxis2.Text.Length <= 0)
            {
               cfg.Axis2.HighHigh  = 100000.0f;
            }
            else
            {
               cfg.Axis2.HighHigh  = Single.Parse(_ctrlHighHighAxis2.Text);
            }
         }

         // Same rules as axis 1, with the A3 axis codes.
         if (_ctrlAlarmTypeAxis3.SelectedIndex == 0 || (_ctrlHighAxis3.Text.Length <= 0 && _ctrlHighHighAxis3.Text.Length <= 0))
         {
            cfg.Axis3.Type         = AlarmType.ELSAVIA_ALARM_NOT_SET;
            cfg.Axis3.Axis         = AlarmAxis.ELSAVIA_ALARM_AXIS_IDLE;
            cfg.Axis3.High         = 100000.0f;
            cfg.Axis3.HighHigh     = 100000.0f;
            cfg.Axis3.Deadband     = 0.0f;
         }
         else
         {
            if (_ctrlAlarmTypeAxis3.SelectedIndex == 1)
            {
               cfg.Axis3.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis3.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A3;
            }
            if (_ctrlAlarmTypeAxis3.SelectedIndex == 2)
            {
               cfg.Axis3.Type      = AlarmType.ELSAVIA_ALARM_TYPE_DANGER;
               cfg.Axis3.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IC_A3;
            }
            if (_ctrlAlarmTypeAxis3.SelectedIndex == 3)
            {
               cfg.Axis3.Type      = AlarmType.ELSAVIA_ALARM_TYPE_ALERT;
               cfg.Axis3.Axis      = AlarmAxis.ELSAVIA_ALARM_AXIS_IT_A3;
            }

            if (_ctrlHighAxis3.Text.Length <= 0)
            {
               cfg.Axis3.High      = 100000.0f;
            }
            else
            {
               cfg.Axis3.High      = Single.Parse(_ctrlHighAxis3.Text);
            }

            if (_ctrlHighHighAxis3.Text.Length <= 0)
            {
               cfg.Axis3.HighHigh  = 100000.0f;
            }
            else
            {
               cfg.Axis3.HighHigh  = Single.Parse(_ctrlHighHighAxis3.Text);
            }
         }

         return cfg;
      }

      /// <summary>
      /// Returns false plus one message per broken rule; every rule is checked, so several messages
      /// can come back together. The panel state is read through UpdateSensorConfig into a
      /// throwaway config, so the config passed to UpdateControls is not touched. A box that fails
      /// to parse throws from here instead of adding a message.
      /// </summary>
      public (bool, List<String>) IsDataValid()
      {
         bool ok           = true;
         List<string> msgs = new List<string>();

         SensorConfig cfg  = new SensorConfig();
         cfg               = UpdateSensorConfig(cfg);

         // The check applies only when a danger threshold is set. With danger unset (100000), any
         // alert value passes. Alert 2.0 with danger 1.5 fails, and so does alert 2.0 with danger
         // 2.0.
         if (cfg.AlertThreshold >= cfg.DangerThreshold && cfg.DangerThreshold < 100000.0f)
         {
            ok = false;
            msgs.Add("Alert Threshold must be less than Danger Threshold.");
         }

         // Only zero can reach here. Negatives cannot be typed, and an empty box is saved as 960.
         if (cfg.MachineSpeed <= 0)
         {
            ok = false;
            msgs.Add("Machine Speed must be greater than 0.");
         }


         // Runs only when both limits are set. The deadband is added to High before the
         // comparison. High 150 with Deadband 5 gives 155, so a High High of 155 or less fails and
         // 160 passes.
         if (cfg.Temperature.High != 100000.0f && cfg.Temperature.HighHigh != 100000.0f &&
            (cfg.Temperature.High + cfg.Temperature.Deadband) >= cfg.Temperature.HighHigh)
         {
            ok = false;
            msgs.Add("Temperature [High High] must be larger then [High + Deadband].");
         }

         // Skipped for "Not Set" axes and for axes where either limit is empty. An equal High and
         // High High also fails.
         if (_ctrlAlarmTypeAxis1.SelectedIndex > 0 &&
            cfg.Axis1.High != 100000.0f && cfg.Axis1.HighHigh != 100000.0f && cfg.Axis1.High >= cfg.Axis1.HighHigh)
         {
            ok = false;
            msgs.Add("Axis #1 [High High] must be larger then [High].");
         }

         if (_ctrlAlarmTypeAxis2.SelectedIndex > 0 &&
            cfg.Axis2.High != 100000.0f && cfg.Axis2.HighHigh != 100000.0f && cfg.Axis2.High >= cfg.Axis2.HighHigh)
         {
            ok = false;
            msgs.Add("Axis #2 [High High] must be larger then [High].");
         }

         if (_ctrlAlarmTypeAxis3.SelectedIndex > 0 &&
            cfg.Axis3.High != 100000.0f && cfg.Axis3.HighHigh != 100000.0f && cfg.Axis3.High >= cfg.Axis3.HighHigh)
         {
            ok = false;
            msgs.Add("Axis #3 [High High] must be larger then [High].");
         }

         return (ok, msgs);
      }
#endregion

#region Event Handlers
      /// <summary>
      /// Lets through control keys, such as Backspace, and digits. Every other character is dropped
      /// by marking the key as handled.
      /// </summary>
      private void EditInt_OnKeyPress(object sender, KeyPressEventArgs e)
      {
         if(!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
         {
            e.Handled = true;    
         } 
      }

      /// <summary>
      /// Same filter as EditInt_OnKeyPress, but '.' is also allowed so decimals can be typed. No
      /// minus sign gets through, so negative limits cannot be typed.
      /// </summary>
      private void EditFloat_OnKeyPress(object sender, KeyPressEventArgs e)
      {
         if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.')
         {
            e.Handled = true;
         }
      }

      /// <summary>
      /// Shows the time window as 960 divided by the machine speed, with two decimals. For example,
      /// 480 RPM gives 2.00 and 960 RPM gives 1.00. An empty box clears the label.
      /// </summary>
      private void MachineSpeed_OnLeave(object sender, EventArgs e)
      {
         if (_ctrlMachineSpeed.Text.Length <= 0)
         {
            _ctrlTimeWindow.Text  = "";
            return;
         }

         // If the text cannot be parsed, TryParse leaves MachSped at 0, so such text shows "Err"
         // the same way an entered 0 does.
         Int32.TryParse(_ctrlMachineSpeed.Text, out int MachSped);
         float TW     = 0.0f;

         // Stops the division by zero and shows "Err".
         if (MachSped == 0)
         {
            _ctrlTimeWindow.Text  = "Err";
            return;
         }

         TW = 960.0f / MachSped;
         _ctrlTimeWindow.Text     = TW.ToString("0.00");
      }

      /// <summary>
      /// Keeps the axis 1 row in line with its alarm type. The "g" units show only for the severity
      /// entry. The limit boxes are enabled and reloaded from _Cfg for any set type, or cleared and
      /// disabled for "Not Set". The shared threshold boxes are then re-evaluated.
      /// </summary>
      private void AlarmTypeA1_OnSelectedIndexChanged(object sender, EventArgs e)
      {
         // Cleared first, so only index 3 ends up showing the "g" unit.
         _lbUnitsHi1.Text     = "";
         _lbUnitsHiHi1.Text   = "";

         // Entering 'Severyty' threshold for axis 1?
         if (_ctrlAlarmTypeAxis1.SelectedIndex == 3)
         {
            _lbUnitsHi1.Text  = "g";
            _lbUnitsHiHi1.Text = "g";
         }

         if (_ctrlAlarmTypeAxis1.SelectedIndex > 0)
         {
            _ctrlHighAxis1.Enabled     = true;
            _ctrlHighHighAxis1.Enabled = true;

            // Choosing a type reloads the saved limits from the last loaded config, using the same
            // blanking rules as UpdateControls. Before any config is loaded, the boxes keep
            // whatever they hold.
            if (_Cfg != null)
            {
               if (_Cfg.Axis1.High >= 100000.0f || _Cfg.Axis1.High < 0.0f)
               {
                  _ctrlHighAxis1.Text     = "";
               }
               else
               {
                  _ctrlHighAxis1.Text     = _Cfg.Axis1.High.ToString("0.000");
               }

               if (_Cfg.Axis1.HighHigh >= 100000.0f || _Cfg.Axis1.HighHigh < 0.0f)
               {
                  _ctrlHighHighAxis1.Text = "";
               }
               else
               {
                  _ctrlHighHighAxis1.Text = _Cfg.Axis1.HighHigh.ToString("0.000");
               }
            }
         }
         else 
         {
            // Cleared so that UpdateSensorConfig and IsDataValid see no limits for this axis.
            _ctrlHighAxis1.Text = "";
            _ctrlHighHighAxis1.Text = "";

            _ctrlHighAxis1.Enabled     = false;
            _ctrlHighHighAxis1.Enabled = false;
         }

         // Each axis change can switch the shared alert and danger threshold boxes on or off.
         UpdateImpactConfigCtrlState();
      }

      /// <summary>
      /// Same logic as the axis 1 handler, applied to the axis 2 controls.
      /// </summary>
      private void AlarmTypeA2_OnSelectedIndexChanged(object sender, EventArgs e)
      {
         _lbUnitsHi2.Text     = "";
         _lbUnitsHiHi2.Text   = "";

         // Entering 'Severyty' threshold for axis 2?
         if (_ctrlAlarmTypeAxis2.SelectedIndex == 3)
         {
            _lbUnitsHi2.Text  = "g";
            _lbUnitsHiHi2.Text = "g";
         }

         if (_ctrlAlarmTypeAxis2.SelectedIndex > 0)
         {
            _ctrlHighAxis2.Enabled     = true;
            _ctrlHighHighAxis2.Enabled = true;

            if (_Cfg != null)
            {
               if (_Cfg.Axis2.High >= 100000.0f || _Cfg.Axis2.High < 0.0f)
               {
                  _ctrlHighAxis2.Text     = "";
               }
               else
               {
                  _ctrlHighAxis2.Text     = _Cfg.Axis2.High.ToString("0.000");
               }

               if (_Cfg.Axis2.HighHigh >= 100000.0f || _Cfg.Axis2.HighHigh < 0.0f)
               {
                  _ctrlHighHighAxis2.Text = "";
               }
               else
               {
                  _ctrlHighHighAxis2.Text = _Cfg.Axis2.HighHigh.ToString("0.000");
               }
            }
         }
         else 
         {
            _ctrlHighAxis2.Text     = "";
            _ctrlHighHighAxis2.Text = "";

            _ctrlHighAxis2.Enabled     = false;
            _ctrlHighHighAxis2.Enabled = false;
         }

         UpdateImpactConfigCtrlState();
      }

      /// <summary>
      /// Same logic as the axis 1 handler, applied to the axis 3 controls.
      /// </summary>
      private void AlarmTypeA3_OnSelectedIndexChanged(object sender, EventArgs e)
      {
         _lbUnitsHi3.Text     = "";
         _lbUnitsHiHi3.Text   = "";

         // Entering 'Severyty' threshold for axis 3?
         if (_ctrlAlarmTypeAxis3.SelectedIndex == 3)
         {
            _lbUnitsHi3.Text  = "g";
            _lbUnitsHiHi3.Text = "g";
         }

         if (_ctrlAlarmTypeAxis3.SelectedIndex > 0)
         {
            _ctrlHighAxis3.Enabled     = true;
            _ctrlHighHighAxis3.Enabled = true;

            if (_Cfg != null)
            {
               if (_Cfg.Axis3.High >= 100000.0f || _Cfg.Axis3.High < 0.0f)
               {
                  _ctrlHighAxis3.Text     = "";
               }
               else
               {
                  _ctrlHighAxis3.Text     = _Cfg.Axis3.High.ToString("0.000");
               }

               if (_Cfg.Axis3.HighHigh >= 100000.0f || _Cfg.Axis3.HighHigh < 0.0f)
               {
                  _ctrlHighHighAxis3.Text = "";
               }
               else
               {
                  _ctrlHighHighAxis3.Text = _Cfg.Axis3.HighHigh.ToString("0.000");
               }
            }
         }
         else 
         {
            _ctrlHighAxis3.Text     = "";
            _ctrlHighHighAxis3.Text = "";

            _ctrlHighAxis3.Enabled     = false;
            _ctrlHighHighAxis3.Enabled = false;
         }

         UpdateImpactConfigCtrlState();
      }

      /// <summary>
      /// The alert and danger threshold boxes are enabled only while at least one axis uses a count
      /// type, index 1 or 2. If every axis is "Not Set" or severity (index 3), both boxes are
      /// disabled. Their text is left as it is.
      /// </summary>
      private void UpdateImpactConfigCtrlState()
      {
         // Thresholds are used only if axis-1, 2 or 3 is set
         if (   _ctrlAlarmTypeAxis1.SelectedIndex != 1
             && _ctrlAlarmTypeAxis1.SelectedIndex != 2
             && _ctrlAlarmTypeAxis2.SelectedIndex != 1
             && _ctrlAlarmTypeAxis2.SelectedIndex != 2
             && _ctrlAlarmTypeAxis3.SelectedIndex != 1
             && _ctrlAlarmTypeAxis3.SelectedIndex != 2 )
         {
            _ctrlAlertThreshold.Enabled  = false;
            _ctrlDangerThreshold.Enabled = false;
         }
         else
         {
            _ctrlAlertThreshold.Enabled  = true;
            _ctrlDangerThreshold.Enabled = true;
         }
      }

      /// <summary>
      /// A blank or whitespace-only alert box is refilled with "NOT SET" when it loses focus.
      /// UpdateSensorConfig reads that text as the unset sentinel.
      /// </summary>
      private void AlertThreshold_OnLeave(object sender, EventArgs e)
      {
         if (_ctrlAlertThreshold.Text.Trim() == "")
         {
            _ctrlAlertThreshold.Text = "NOT SET";
         }
      }

      private void DangerThreshold_OnLeave(object sender, EventArgs e)
      {
         if (_ctrlDangerThreshold.Text.Trim() == "")
         {
            _ctrlAlertThreshold.Text = "NOT SET";
         }
      }
#endregion
   }
}
