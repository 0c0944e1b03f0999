namespace ElsaviaRs485Configurator.Views
{
    partial class Vibration
    {
        private System.ComponentModel.IContainer components = null;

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
            this._ctrlTripDelay = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this._ctrlAlarmTypeAxis1 = new System.Windows.Forms.ComboBox();
            this._ctrlAlarmTypeAxis2 = new System.Windows.Forms.ComboBox();
            this._ctrlAlarmTypeAxis3 = new System.Windows.Forms.ComboBox();
            this._ctrlHighAxis1 = new System.Windows.Forms.TextBox();
            this._ctrlHighAxis2 = new System.Windows.Forms.TextBox();
            this._ctrlHighAxis3 = new System.Windows.Forms.TextBox();
            this._ctrlHighHighAxis1 = new System.Windows.Forms.TextBox();
            this._ctrlHighHighAxis2 = new System.Windows.Forms.TextBox();
            this._ctrlHighHighAxis3 = new System.Windows.Forms.TextBox();
            this._ctrlDeadbandAxis1 = new System.Windows.Forms.TextBox();
            this._ctrlDeadbandAxis2 = new System.Windows.Forms.TextBox();
            this._ctrlDeadbandAxis3 = new System.Windows.Forms.TextBox();
            this._ctrlHighAxisT = new System.Windows.Forms.TextBox();
            this._ctrlHighHighAxisT = new System.Windows.Forms.TextBox();
            this._ctrlDeadbandAxisT = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this._lbUnitsHi1 = new System.Windows.Forms.Label();
            this._lbUnitsHi2 = new System.Windows.Forms.Label();
            this._lbUnitsHi3 = new System.Windows.Forms.Label();
            this._lbUnitsHiHi1 = new System.Windows.Forms.Label();
            this._lbUnitsHiHi2 = new System.Windows.Forms.Label();
            this._lbUnitsHiHi3 = new System.Windows.Forms.Label();
            this._lbUnitsD1 = new System.Windows.Forms.Label();
            this._lbUnitsD2 = new System.Windows.Forms.Label();
            this._lbUnitsD3 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _ctrlTripDelay
            // 
            this._ctrlTripDelay.Location = new System.Drawing.Point(108, 151);
            this._ctrlTripDelay.MaxLength = 8;
            this._ctrlTripDelay.Name = "_ctrlTripDelay";
            this._ctrlTripDelay.Size = new System.Drawing.Size(61, 20);
            this._ctrlTripDelay.TabIndex = 10;
            this._ctrlTripDelay.Text = "0";
            this._ctrlTripDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlTripDelay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditInt_OnKeyPress);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(2, 154);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Trip Delay";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(175, 154);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "milliseconds";
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(3, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 25);
            this.label2.TabIndex = 9;
            this.label2.Text = "Axis";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(109, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(169, 25);
            this.label3.TabIndex = 9;
            this.label3.Text = "Alarm Type";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(284, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 25);
            this.label5.TabIndex = 9;
            this.label5.Text = "High";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label6.Location = new System.Drawing.Point(404, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(114, 25);
            this.label6.TabIndex = 9;
            this.label6.Text = "High High";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label7.Location = new System.Drawing.Point(524, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(114, 25);
            this.label7.TabIndex = 9;
            this.label7.Text = "Deadband ";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(3, 34);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(100, 25);
            this.label8.TabIndex = 9;
            this.label8.Text = "1";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(3, 59);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(100, 25);
            this.label9.TabIndex = 9;
            this.label9.Text = "2";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(3, 84);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 25);
            this.label10.TabIndex = 9;
            this.label10.Text = "3";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(3, 109);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(100, 25);
            this.label11.TabIndex = 9;
            this.label11.Text = "Temperature";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _ctrlAlarmTypeAxis1
            // 
            this._ctrlAlarmTypeAxis1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlAlarmTypeAxis1.FormattingEnabled = true;
            this._ctrlAlarmTypeAxis1.Items.AddRange(new object[] {
            "Not Set",
            "Velocity (ips RMS)",
            "Acceleration (g RMS)"});
            this._ctrlAlarmTypeAxis1.Location = new System.Drawing.Point(109, 37);
            this._ctrlAlarmTypeAxis1.Name = "_ctrlAlarmTypeAxis1";
            this._ctrlAlarmTypeAxis1.Size = new System.Drawing.Size(169, 21);
            this._ctrlAlarmTypeAxis1.TabIndex = 11;
            this._ctrlAlarmTypeAxis1.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA1_OnSelectedIndexChanged);
            // 
            // _ctrlAlarmTypeAxis2
            // 
            this._ctrlAlarmTypeAxis2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlAlarmTypeAxis2.FormattingEnabled = true;
            this._ctrlAlarmTypeAxis2.Items.AddRange(new object[] {
            "Not Set",
            "Velocity (ips RMS)",
            "Acceleration (g RMS)"});
            this._ctrlAlarmTypeAxis2.Location = new System.Drawing.Point(109, 62);
            this._ctrlAlarmTypeAxis2.Name = "_ctrlAlarmTypeAxis2";
            this._ctrlAlarmTypeAxis2.Size = new System.Drawing.Size(169, 21);
            this._ctrlAlarmTypeAxis2.TabIndex = 11;
            this._ctrlAlarmTypeAxis2.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA2_OnSelectedIndexChanged);
            // 
            // _ctrlAlarmTypeAxis3
            // 
            this._ctrlAlarmTypeAxis3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlAlarmTypeAxis3.FormattingEnabled = true;
            this._ctrlAlarmTypeAxis3.Items.AddRange(new object[] {
            "Not Set",
            "Velocity (ips RMS)",
            "Acceleration (g RMS)"});
            this._ctrlAlarmTypeAxis3.Location = new System.Drawing.Point(109, 87);
            this._ctrlAlarmTypeAxis3.Name = "_ctrlAlarmTypeAxis3";
            this._ctrlAlarmTypeAxis3.Size = new System.Drawing.Size(169, 21);
            this._ctrlAlarmTypeAxis3.TabIndex = 11;
            this._ctrlAlarmTypeAxis3.SelectedIndexChanged += new System.EventHandler(this.AlarmTypeA3_OnSelectedIndexChanged);
            // 
            // _ctrlHighAxis1
            // 
            this._ctrlHighAxis1.Location = new System.Drawing.Point(284, 37);
            this._ctrlHighAxis1.MaxLength = 8;
            this._ctrlHighAxis1.Name = "_ctrlHighAxis1";
            this._ctrlHighAxis1.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighAxis1.TabIndex = 10;
            this._ctrlHighAxis1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighAxis1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighAxis2
            // 
            this._ctrlHighAxis2.Location = new System.Drawing.Point(284, 62);
            this._ctrlHighAxis2.MaxLength = 8;
            this._ctrlHighAxis2.Name = "_ctrlHighAxis2";
            this._ctrlHighAxis2.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighAxis2.TabIndex = 10;
            this._ctrlHighAxis2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighAxis2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighAxis3
            // 
            this._ctrlHighAxis3.Location = new System.Drawing.Point(284, 87);
            this._ctrlHighAxis3.MaxLength = 8;
            this._ctrlHighAxis3.Name = "_ctrlHighAxis3";
            this._ctrlHighAxis3.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighAxis3.TabIndex = 10;
            this._ctrlHighAxis3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighAxis3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighHighAxis1
            // 
            this._ctrlHighHighAxis1.Location = new System.Drawing.Point(404, 37);
            this._ctrlHighHighAxis1.MaxLength = 8;
            this._ctrlHighHighAxis1.Name = "_ctrlHighHighAxis1";
            this._ctrlHighHighAxis1.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighHighAxis1.TabIndex = 10;
            this._ctrlHighHighAxis1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighHighAxis1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighHighAxis2
            // 
            this._ctrlHighHighAxis2.Location = new System.Drawing.Point(404, 62);
            this._ctrlHighHighAxis2.MaxLength = 8;
            this._ctrlHighHighAxis2.Name = "_ctrlHighHighAxis2";
            this._ctrlHighHighAxis2.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighHighAxis2.TabIndex = 10;
            this._ctrlHighHighAxis2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighHighAxis2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighHighAxis3
            // 
            this._ctrlHighHighAxis3.Location = new System.Drawing.Point(404, 87);
            this._ctrlHighHighAxis3.MaxLength = 8;
            this._ctrlHighHighAxis3.Name = "_ctrlHighHighAxis3";
            this._ctrlHighHighAxis3.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighHighAxis3.TabIndex = 10;
            this._ctrlHighHighAxis3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighHighAxis3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlDeadbandAxis1
            // 
            this._ctrlDeadbandAxis1.Location = new System.Drawing.Point(524, 37);
            this._ctrlDeadbandAxis1.MaxLength = 8;
            this._ctrlDeadbandAxis1.Name = "_ctrlDeadbandAxis1";
            this._ctrlDeadbandAxis1.Size = new System.Drawing.Size(88, 20);
            this._ctrlDeadbandAxis1.TabIndex = 10;
            this._ctrlDeadbandAxis1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlDeadbandAxis1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlDeadbandAxis2
            // 
            this._ctrlDeadbandAxis2.Location = new System.Drawing.Point(524, 62);
            this._ctrlDeadbandAxis2.MaxLength = 8;
            this._ctrlDeadbandAxis2.Name = "_ctrlDeadbandAxis2";
            this._ctrlDeadbandAxis2.Size = new System.Drawing.Size(88, 20);
            this._ctrlDeadbandAxis2.TabIndex = 10;
            this._ctrlDeadbandAxis2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlDeadbandAxis2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlDeadbandAxis3
            // 
            this._ctrlDeadbandAxis3.Location = new System.Drawing.Point(524, 87);
            this._ctrlDeadbandAxis3.MaxLength = 8;
            this._ctrlDeadbandAxis3.Name = "_ctrlDeadbandAxis3";
            this._ctrlDeadbandAxis3.Size = new System.Drawing.Size(88, 20);
            this._ctrlDeadbandAxis3.TabIndex = 10;
            this._ctrlDeadbandAxis3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlDeadbandAxis3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighAxisT
            // 
            this._ctrlHighAxisT.Location = new System.Drawing.Point(284, 112);
            this._ctrlHighAxisT.MaxLength = 8;
            this._ctrlHighAxisT.Name = "_ctrlHighAxisT";
            this._ctrlHighAxisT.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighAxisT.TabIndex = 10;
            this._ctrlHighAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlHighHighAxisT
            // 
            this._ctrlHighHighAxisT.Location = new System.Drawing.Point(404, 112);
            this._ctrlHighHighAxisT.MaxLength = 8;
            this._ctrlHighHighAxisT.Name = "_ctrlHighHighAxisT";
            this._ctrlHighHighAxisT.Size = new System.Drawing.Size(88, 20);
            this._ctrlHighHighAxisT.TabIndex = 10;
            this._ctrlHighHighAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlHighHighAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // _ctrlDeadbandAxisT
            // 
            this._ctrlDeadbandAxisT.Location = new System.Drawing.Point(524, 112);
            this._ctrlDeadbandAxisT.MaxLength = 8;
            this._ctrlDeadbandAxisT.Name = "_ctrlDeadbandAxisT";
            this._ctrlDeadbandAxisT.Size = new System.Drawing.Size(88, 20);
            this._ctrlDeadbandAxisT.TabIndex = 10;
            this._ctrlDeadbandAxisT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._ctrlDeadbandAxisT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditFloat_OnKeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(4, 138);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(640, 2);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label16.ForeColor = System.Drawing.Color.Red;
            this.label16.Location = new System.Drawing.Point(105, 273);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(354, 16);
            this.label16.TabIndex = 13;
            this.label16.Text = "High and High High limits set in g RMS. Deadband set in g.";
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label12.ForeColor = System.Drawing.Color.Red;
            this.label12.Location = new System.Drawing.Point(105, 296);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(374, 16);
            this.label12.TabIndex = 13;
            this.label12.Text = "High and High High limits set in ips RMS. Deadband set in ips.";
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label13.ForeColor = System.Drawing.Color.Red;
            this.label13.Location = new System.Drawing.Point(104, 319);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(276, 16);
            this.label13.TabIndex = 13;
            this.label13.Text = "High, High High limits and Deadband set in F.";
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label14.ForeColor = System.Drawing.Color.Red;
            this.label14.Location = new System.Drawing.Point(3, 273);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(95, 16);
            this.label14.TabIndex = 13;
            this.label14.Text = "Acceleration";
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.ForeColor = System.Drawing.Color.Red;
            this.label15.Location = new System.Drawing.Point(3, 296);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(64, 16);
            this.label15.TabIndex = 13;
            this.label15.Text = "Velocity";
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label17.ForeColor = System.Drawing.Color.Red;
            this.label17.Location = new System.Drawing.Point(3, 319);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(97, 16);
            this.label17.TabIndex = 13;
            this.label17.Text = "Temperature";
            // 
            // _lbUnitsHi1
            // 
            this._lbUnitsHi1.AutoSize = true;
            this._lbUnitsHi1.Location = new System.Drawing.Point(378, 40);
            this._lbUnitsHi1.Name = "_lbUnitsHi1";
            this._lbUnitsHi1.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHi1.TabIndex = 9;
            this._lbUnitsHi1.Text = "ips";
            // 
            // _lbUnitsHi2
            // 
            this._lbUnitsHi2.AutoSize = true;
            this._lbUnitsHi2.Location = new System.Drawing.Point(378, 65);
            this._lbUnitsHi2.Name = "_lbUnitsHi2";
            this._lbUnitsHi2.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHi2.TabIndex = 9;
            this._lbUnitsHi2.Text = "ips";
            // 
            // _lbUnitsHi3
            // 
            this._lbUnitsHi3.AutoSize = true;
            this._lbUnitsHi3.Location = new System.Drawing.Point(378, 90);
            this._lbUnitsHi3.Name = "_lbUnitsHi3";
            this._lbUnitsHi3.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHi3.TabIndex = 9;
            this._lbUnitsHi3.Text = "ips";
            // 
            // _lbUnitsHiHi1
            // 
            this._lbUnitsHiHi1.AutoSize = true;
            this._lbUnitsHiHi1.Location = new System.Drawing.Point(498, 40);
            this._lbUnitsHiHi1.Name = "_lbUnitsHiHi1";
            this._lbUnitsHiHi1.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHiHi1.TabIndex = 9;
            this._lbUnitsHiHi1.Text = "ips";
            // 
            // _lbUnitsHiHi2
            // 
            this._lbUnitsHiHi2.AutoSize = true;
            this._lbUnitsHiHi2.Location = new System.Drawing.Point(498, 65);
            this._lbUnitsHiHi2.Name = "_lbUnitsHiHi2";
            this._lbUnitsHiHi2.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHiHi2.TabIndex = 9;
            this._lbUnitsHiHi2.Text = "ips";
            // 
            // _lbUnitsHiHi3
            // 
            this._lbUnitsHiHi3.AutoSize = true;
            this._lbUnitsHiHi3.Location = new System.Drawing.Point(498, 90);
            this._lbUnitsHiHi3.Name = "_lbUnitsHiHi3";
            this._lbUnitsHiHi3.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsHiHi3.TabIndex = 9;
            this._lbUnitsHiHi3.Text = "ips";
            // 
            // _lbUnitsD1
            // 
            this._lbUnitsD1.AutoSize = true;
            this._lbUnitsD1.Location = new System.Drawing.Point(618, 40);
            this._lbUnitsD1.Name = "_lbUnitsD1";
            this._lbUnitsD1.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsD1.TabIndex = 9;
            this._lbUnitsD1.Text = "ips";
            // 
            // _lbUnitsD2
            // 
            this._lbUnitsD2.AutoSize = true;
            this._lbUnitsD2.Location = new System.Drawing.Point(618, 65);
            this._lbUnitsD2.Name = "_lbUnitsD2";
            this._lbUnitsD2.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsD2.TabIndex = 9;
            this._lbUnitsD2.Text = "ips";
            // 
            // _lbUnitsD3
            // 
            this._lbUnitsD3.AutoSize = true;
            this._lbUnitsD3.Location = new System.Drawing.Point(618, 90);
            this._lbUnitsD3.Name = "_lbUnitsD3";
            this._lbUnitsD3.Size = new System.Drawing.Size(20, 13);
            this._lbUnitsD3.TabIndex = 9;
            this._lbUnitsD3.Text = "ips";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(385, 115);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(17, 13);
            this.label27.TabIndex = 9;
            this.label27.Text = "°F";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(505, 115);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(17, 13);
            this.label28.TabIndex = 9;
            this.label28.Text = "°F";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(625, 115);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(17, 13);
            this.label29.TabIndex = 9;
            this.label29.Text = "°F";
            // 
            // Vibration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._ctrlAlarmTypeAxis3);
            this.Controls.Add(this._ctrlAlarmTypeAxis2);
            this.Controls.Add(this._ctrlAlarmTypeAxis1);
            this.Controls.Add(this._ctrlDeadbandAxisT);
            this.Controls.Add(this._ctrlHighHighAxisT);
            this.Controls.Add(this._ctrlDeadbandAxis3);
            this.Controls.Add(this._ctrlHighAxisT);
            this.Controls.Add(this._ctrlHighHighAxis3);
            this.Controls.Add(this._ctrlHighAxis3);
            this.Controls.Add(this._ctrlDeadbandAxis2);
            this.Controls.Add(this._ctrlHighHighAxis2);
            this.Controls.Add(this._ctrlHighAxis2);
            this.Controls.Add(this._ctrlDeadbandAxis1);
            this.Controls.Add(this._ctrlHighHighAxis1);
            this.Controls.Add(this._ctrlHighAxis1);
            this.Controls.Add(this._ctrlTripDelay);
            this.Controls.Add(this._lbUnitsD3);
            this.Controls.Add(this._lbUnitsHiHi3);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.label28);
            this.Controls.Add(this.label27);
            this.Controls.Add(this._lbUnitsHi3);
            this.Controls.Add(this._lbUnitsD2);
            this.Controls.Add(this._lbUnitsHiHi2);
            this.Controls.Add(this._lbUnitsHi2);
            this.Controls.Add(this._lbUnitsD1);
            this.Controls.Add(this._lbUnitsHiHi1);
            this.Controls.Add(this._lbUnitsHi1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Name = "Vibration";
            this.Size = new System.Drawing.Size(650, 350);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox _ctrlTripDelay;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox _ctrlAlarmTypeAxis1;
        private System.Windows.Forms.ComboBox _ctrlAlarmTypeAxis2;
        private System.Windows.Forms.ComboBox _ctrlAlarmTypeAxis3;
        private System.Windows.Forms.TextBox _ctrlHighAxis1;
        private System.Windows.Forms.TextBox _ctrlHighAxis2;
        private System.Windows.Forms.TextBox _ctrlHighAxis3;
        private System.Windows.Forms.TextBox _ctrlHighHighAxis1;
        private System.Windows.Forms.TextBox _ctrlHighHighAxis2;
        private System.Windows.Forms.TextBox _ctrlHighHighAxis3;
        private System.Windows.Forms.TextBox _ctrlDeadbandAxis1;
        private System.Windows.Forms.TextBox _ctrlDeadbandAxis2;
        private System.Windows.Forms.TextBox _ctrlDeadbandAxis3;
        private System.Windows.Forms.TextBox _ctrlHighAxisT;
        private System.Windows.Forms.TextBox _ctrlHighHighAxisT;
        private System.Windows.Forms.TextBox _ctrlDeadbandAxisT;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label _lbUnitsHi1;
        private System.Windows.Forms.Label _lbUnitsHi2;
        private System.Windows.Forms.Label _lbUnitsHi3;
        private System.Windows.Forms.Label _lbUnitsHiHi1;
        private System.Windows.Forms.Label _lbUnitsHiHi2;
        private System.Windows.Forms.Label _lbUnitsHiHi3;
        private System.Windows.Forms.Label _lbUnitsD1;
        private System.Windows.Forms.Label _lbUnitsD2;
        private System.Windows.Forms.Label _lbUnitsD3;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
    }
}
