namespace GalroRa.ElsaviaComClient.Forms
{
    partial class FormOptions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this._ctrlUnitsMetric = new System.Windows.Forms.RadioButton();
            this._ctrlUnitsEnglish = new System.Windows.Forms.RadioButton();
            this._btnOK = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this._ctrlHideDisplacementsView = new System.Windows.Forms.CheckBox();
            this._ctrlLogToFile = new System.Windows.Forms.CheckBox();
            this._ctrlTabs = new System.Windows.Forms.TabControl();
            this._tabCommon = new System.Windows.Forms.TabPage();
            this._btnSetLogpath = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._ctrlLogFilePath = new System.Windows.Forms.TextBox();
            this._ctrlShowFilteredRawCharts = new System.Windows.Forms.CheckBox();
            this._ctrlShowGValueRawData = new System.Windows.Forms.CheckBox();
            this._tabFIR = new System.Windows.Forms.TabPage();
            this.btnEditFilters = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._ctrlWindowFunctions = new System.Windows.Forms.ComboBox();
            this._ctrlDecimationSamples = new System.Windows.Forms.ComboBox();
            this._ctrlHighPassFilter = new System.Windows.Forms.ComboBox();
            this._ctrlEnableWindowFunc = new System.Windows.Forms.CheckBox();
            this._ctrlEnableDecimation = new System.Windows.Forms.CheckBox();
            this._ctrlEnableHighPassFilter = new System.Windows.Forms.CheckBox();
            this._ctrlLowPassFilter = new System.Windows.Forms.ComboBox();
            this._ctrlEnableLowPassFilter = new System.Windows.Forms.CheckBox();
            this.groupBox6.SuspendLayout();
            this._ctrlTabs.SuspendLayout();
            this._tabCommon.SuspendLayout();
            this._tabFIR.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this._ctrlUnitsMetric);
            this.groupBox6.Controls.Add(this._ctrlUnitsEnglish);
            this.groupBox6.Location = new System.Drawing.Point(13, 14);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox6.Size = new System.Drawing.Size(94, 74);
            this.groupBox6.TabIndex = 20;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Units";
            // 
            // _ctrlUnitsMetric
            // 
            this._ctrlUnitsMetric.AutoSize = true;
            this._ctrlUnitsMetric.Location = new System.Drawing.Point(7, 43);
            this._ctrlUnitsMetric.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlUnitsMetric.Name = "_ctrlUnitsMetric";
            this._ctrlUnitsMetric.Size = new System.Drawing.Size(54, 17);
            this._ctrlUnitsMetric.TabIndex = 0;
            this._ctrlUnitsMetric.TabStop = true;
            this._ctrlUnitsMetric.Text = "Metric";
            this._ctrlUnitsMetric.UseVisualStyleBackColor = true;
            // 
            // _ctrlUnitsEnglish
            // 
            this._ctrlUnitsEnglish.AutoSize = true;
            this._ctrlUnitsEnglish.Location = new System.Drawing.Point(7, 20);
            this._ctrlUnitsEnglish.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlUnitsEnglish.Name = "_ctrlUnitsEnglish";
            this._ctrlUnitsEnglish.Size = new System.Drawing.Size(59, 17);
            this._ctrlUnitsEnglish.TabIndex = 0;
            this._ctrlUnitsEnglish.TabStop = true;
            this._ctrlUnitsEnglish.Text = "English";
            this._ctrlUnitsEnglish.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(398, 12);
            this._btnOK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 24);
            this._btnOK.TabIndex = 21;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // button2
            // 
            this.button2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(398, 41);
            this.button2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 24);
            this.button2.TabIndex = 21;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // _ctrlHideDisplacementsView
            // 
            this._ctrlHideDisplacementsView.AutoSize = true;
            this._ctrlHideDisplacementsView.Checked = true;
            this._ctrlHideDisplacementsView.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ctrlHideDisplacementsView.Location = new System.Drawing.Point(13, 102);
            this._ctrlHideDisplacementsView.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlHideDisplacementsView.Name = "_ctrlHideDisplacementsView";
            this._ctrlHideDisplacementsView.Size = new System.Drawing.Size(146, 17);
            this._ctrlHideDisplacementsView.TabIndex = 22;
            this._ctrlHideDisplacementsView.Text = "Hide Displacement Views";
            this._ctrlHideDisplacementsView.UseVisualStyleBackColor = true;
            // 
            // _ctrlLogToFile
            // 
            this._ctrlLogToFile.AutoSize = true;
            this._ctrlLogToFile.Location = new System.Drawing.Point(13, 127);
            this._ctrlLogToFile.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlLogToFile.Name = "_ctrlLogToFile";
            this._ctrlLogToFile.Size = new System.Drawing.Size(79, 17);
            this._ctrlLogToFile.TabIndex = 22;
            this._ctrlLogToFile.Text = "Log To File";
            this._ctrlLogToFile.UseVisualStyleBackColor = true;
            // 
            // _ctrlTabs
            // 
            this._ctrlTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ctrlTabs.Controls.Add(this._tabCommon);
            this._ctrlTabs.Controls.Add(this._tabFIR);
            this._ctrlTabs.Location = new System.Drawing.Point(12, 12);
            this._ctrlTabs.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlTabs.Name = "_ctrlTabs";
            this._ctrlTabs.SelectedIndex = 0;
            this._ctrlTabs.Size = new System.Drawing.Size(380, 410);
            this._ctrlTabs.TabIndex = 23;
            // 
            // _tabCommon
            // 
            this._tabCommon.BackColor = System.Drawing.SystemColors.Control;
            this._tabCommon.Controls.Add(this._btnSetLogpath);
            this._tabCommon.Controls.Add(this.label1);
            this._tabCommon.Controls.Add(this._ctrlLogFilePath);
            this._tabCommon.Controls.Add(this._ctrlShowFilteredRawCharts);
            this._tabCommon.Controls.Add(this._ctrlShowGValueRawData);
            this._tabCommon.Controls.Add(this.groupBox6);
            this._tabCommon.Controls.Add(this._ctrlLogToFile);
            this._tabCommon.Controls.Add(this._ctrlHideDisplacementsView);
            this._tabCommon.Location = new System.Drawing.Point(4, 22);
            this._tabCommon.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._tabCommon.Name = "_tabCommon";
            this._tabCommon.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._tabCommon.Size = new System.Drawing.Size(372, 384);
            this._tabCommon.TabIndex = 0;
            this._tabCommon.Text = "Common";
            // 
            // _btnSetLogpath
            // 
            this._btnSetLogpath.Location = new System.Drawing.Point(338, 148);
            this._btnSetLogpath.Name = "_btnSetLogpath";
            this._btnSetLogpath.Size = new System.Drawing.Size(24, 23);
            this._btnSetLogpath.TabIndex = 27;
            this._btnSetLogpath.Text = "...";
            this._btnSetLogpath.UseVisualStyleBackColor = true;
            this._btnSetLogpath.Click += new System.EventHandler(this._btnSetLogpath_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 153);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "Log file path:";
            // 
            // _ctrlLogFilePath
            // 
            this._ctrlLogFilePath.Location = new System.Drawing.Point(87, 150);
            this._ctrlLogFilePath.Name = "_ctrlLogFilePath";
            this._ctrlLogFilePath.ReadOnly = true;
            this._ctrlLogFilePath.Size = new System.Drawing.Size(250, 20);
            this._ctrlLogFilePath.TabIndex = 25;
            // 
            // _ctrlShowFilteredRawCharts
            // 
            this._ctrlShowFilteredRawCharts.AutoSize = true;
            this._ctrlShowFilteredRawCharts.Location = new System.Drawing.Point(13, 206);
            this._ctrlShowFilteredRawCharts.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._ctrlShowFilteredRawCharts.Name = "_ctrlShowFilteredRawCharts";
            this._ctrlShowFilteredRawCharts.Size = new System.Drawing.Size(184, 17);
            this._ctrlShowFilteredRawCharts.TabIndex = 24;
            this._ctrlShowFilteredRawCharts.Text = "Show filtered signal on raw charts";
            this._ctrlShowFilteredRawCharts.UseVisualStyleBackColor = true;
            // 
            // _ctrlShowGValueRawData
            // 
            this._ctrlShowGValueRawData.AutoSize = true;
            this._ctrlShowGValueRawData.Location = new System.Drawing.Point(13, 179);
            this._ctrlShowGValueRawData.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlShowGValueRawData.Name = "_ctrlShowGValueRawData";
            this._ctrlShowGValueRawData.Size = new System.Drawing.Size(205, 17);
            this._ctrlShowGValueRawData.TabIndex = 23;
            this._ctrlShowGValueRawData.Text = "Show acceleration on raw data charts";
            this._ctrlShowGValueRawData.UseVisualStyleBackColor = true;
            // 
            // _tabFIR
            // 
            this._tabFIR.BackColor = System.Drawing.SystemColors.Control;
            this._tabFIR.Controls.Add(this.btnEditFilters);
            this._tabFIR.Controls.Add(this.label4);
            this._tabFIR.Controls.Add(this._ctrlWindowFunctions);
            this._tabFIR.Controls.Add(this._ctrlDecimationSamples);
            this._tabFIR.Controls.Add(this._ctrlHighPassFilter);
            this._tabFIR.Controls.Add(this._ctrlEnableWindowFunc);
            this._tabFIR.Controls.Add(this._ctrlEnableDecimation);
            this._tabFIR.Controls.Add(this._ctrlEnableHighPassFilter);
            this._tabFIR.Controls.Add(this._ctrlLowPassFilter);
            this._tabFIR.Controls.Add(this._ctrlEnableLowPassFilter);
            this._tabFIR.Location = new System.Drawing.Point(4, 22);
            this._tabFIR.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._tabFIR.Name = "_tabFIR";
            this._tabFIR.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._tabFIR.Size = new System.Drawing.Size(372, 384);
            this._tabFIR.TabIndex = 1;
            this._tabFIR.Text = "Filtering";
            // 
            // btnEditFilters
            // 
            this.btnEditFilters.Location = new System.Drawing.Point(10, 256);
            this.btnEditFilters.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnEditFilters.Name = "btnEditFilters";
            this.btnEditFilters.Size = new System.Drawing.Size(92, 20);
            this.btnEditFilters.TabIndex = 39;
            this.btnEditFilters.Text = "FIR Filters";
            this.btnEditFilters.UseVisualStyleBackColor = true;
            this.btnEditFilters.Click += new System.EventHandler(this.EditFiltersClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(132, 151);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 13);
            this.label4.TabIndex = 38;
            this.label4.Text = "samples";
            // 
            // _ctrlWindowFunctions
            // 
            this._ctrlWindowFunctions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlWindowFunctions.FormattingEnabled = true;
            this._ctrlWindowFunctions.Items.AddRange(new object[] {
            "Hanning",
            "Hamming"});
            this._ctrlWindowFunctions.Location = new System.Drawing.Point(13, 200);
            this._ctrlWindowFunctions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlWindowFunctions.Name = "_ctrlWindowFunctions";
            this._ctrlWindowFunctions.Size = new System.Drawing.Size(113, 21);
            this._ctrlWindowFunctions.TabIndex = 34;
            // 
            // _ctrlDecimationSamples
            // 
            this._ctrlDecimationSamples.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlDecimationSamples.FormattingEnabled = true;
            this._ctrlDecimationSamples.Location = new System.Drawing.Point(13, 148);
            this._ctrlDecimationSamples.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlDecimationSamples.Name = "_ctrlDecimationSamples";
            this._ctrlDecimationSamples.Size = new System.Drawing.Size(113, 21);
            this._ctrlDecimationSamples.TabIndex = 35;
            // 
            // _ctrlHighPassFilter
            // 
            this._ctrlHighPassFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlHighPassFilter.FormattingEnabled = true;
            this._ctrlHighPassFilter.Location = new System.Drawing.Point(13, 93);
            this._ctrlHighPassFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlHighPassFilter.Name = "_ctrlHighPassFilter";
            this._ctrlHighPassFilter.Size = new System.Drawing.Size(273, 21);
            this._ctrlHighPassFilter.TabIndex = 36;
            this._ctrlHighPassFilter.SelectedIndexChanged += new System.EventHandler(this.FirFilter_SelectedIndexChanged);
            // 
            // _ctrlEnableWindowFunc
            // 
            this._ctrlEnableWindowFunc.AutoSize = true;
            this._ctrlEnableWindowFunc.Location = new System.Drawing.Point(10, 175);
            this._ctrlEnableWindowFunc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlEnableWindowFunc.Name = "_ctrlEnableWindowFunc";
            this._ctrlEnableWindowFunc.Size = new System.Drawing.Size(145, 17);
            this._ctrlEnableWindowFunc.TabIndex = 30;
            this._ctrlEnableWindowFunc.Text = "Enable Window Function";
            this._ctrlEnableWindowFunc.UseVisualStyleBackColor = true;
            this._ctrlEnableWindowFunc.CheckedChanged += new System.EventHandler(this.EnableWindowFunction_OnCheckedChanged);
            // 
            // _ctrlEnableDecimation
            // 
            this._ctrlEnableDecimation.AutoSize = true;
            this._ctrlEnableDecimation.Location = new System.Drawing.Point(10, 123);
            this._ctrlEnableDecimation.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlEnableDecimation.Name = "_ctrlEnableDecimation";
            this._ctrlEnableDecimation.Size = new System.Drawing.Size(115, 17);
            this._ctrlEnableDecimation.TabIndex = 31;
            this._ctrlEnableDecimation.Text = "Enable Decimation";
            this._ctrlEnableDecimation.UseVisualStyleBackColor = true;
            this._ctrlEnableDecimation.CheckedChanged += new System.EventHandler(this.EnableDecimation_OnCheckedChanged);
            // 
            // _ctrlEnableHighPassFilter
            // 
            this._ctrlEnableHighPassFilter.AutoSize = true;
            this._ctrlEnableHighPassFilter.Location = new System.Drawing.Point(13, 69);
            this._ctrlEnableHighPassFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlEnableHighPassFilter.Name = "_ctrlEnableHighPassFilter";
            this._ctrlEnableHighPassFilter.Size = new System.Drawing.Size(135, 17);
            this._ctrlEnableHighPassFilter.TabIndex = 32;
            this._ctrlEnableHighPassFilter.Text = "Enable High Pass Filter";
            this._ctrlEnableHighPassFilter.UseVisualStyleBackColor = true;
            this._ctrlEnableHighPassFilter.CheckedChanged += new System.EventHandler(this.EnableHighFilter_OnCheckedChanged);
            // 
            // _ctrlLowPassFilter
            // 
            this._ctrlLowPassFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctrlLowPassFilter.FormattingEnabled = true;
            this._ctrlLowPassFilter.Location = new System.Drawing.Point(13, 40);
            this._ctrlLowPassFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlLowPassFilter.Name = "_ctrlLowPassFilter";
            this._ctrlLowPassFilter.Size = new System.Drawing.Size(273, 21);
            this._ctrlLowPassFilter.TabIndex = 37;
            this._ctrlLowPassFilter.SelectedIndexChanged += new System.EventHandler(this.FirFilter_SelectedIndexChanged);
            // 
            // _ctrlEnableLowPassFilter
            // 
            this._ctrlEnableLowPassFilter.AutoSize = true;
            this._ctrlEnableLowPassFilter.Location = new System.Drawing.Point(13, 15);
            this._ctrlEnableLowPassFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._ctrlEnableLowPassFilter.Name = "_ctrlEnableLowPassFilter";
            this._ctrlEnableLowPassFilter.Size = new System.Drawing.Size(133, 17);
            this._ctrlEnableLowPassFilter.TabIndex = 33;
            this._ctrlEnableLowPassFilter.Text = "Enable Low Pass Filter";
            this._ctrlEnableLowPassFilter.UseVisualStyleBackColor = true;
            this._ctrlEnableLowPassFilter.CheckedChanged += new System.EventHandler(this.EnableLowFilter_OnCheckedChanged);
            // 
            // FormOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(485, 434);
            this.Controls.Add(this._ctrlTabs);
            this.Controls.Add(this.button2);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this._ctrlTabs.ResumeLayout(false);
            this._tabCommon.ResumeLayout(false);
            this._tabCommon.PerformLayout();
            this._tabFIR.ResumeLayout(false);
            this._tabFIR.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton _ctrlUnitsMetric;
        private System.Windows.Forms.RadioButton _ctrlUnitsEnglish;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox _ctrlHideDisplacementsView;
        private System.Windows.Forms.CheckBox _ctrlLogToFile;
        private System.Windows.Forms.TabControl _ctrlTabs;
        private System.Windows.Forms.TabPage _tabCommon;
        private System.Windows.Forms.TabPage _tabFIR;
        private System.Windows.Forms.CheckBox _ctrlShowGValueRawData;
            private System.Windows.Forms.Button btnEditFilters;
            private System.Windows.Forms.Label label4;
            private System.Windows.Forms.ComboBox _ctrlWindowFunctions;
            private System.Windows.Forms.ComboBox _ctrlDecimationSamples;
            private System.Windows.Forms.ComboBox _ctrlHighPassFilter;
            private System.Windows.Forms.CheckBox _ctrlEnableWindowFunc;
            private System.Windows.Forms.CheckBox _ctrlEnableDecimation;
            private System.Windows.Forms.CheckBox _ctrlEnableHighPassFilter;
            private System.Windows.Forms.ComboBox _ctrlLowPassFilter;
            private System.Windows.Forms.CheckBox _ctrlEnableLowPassFilter;
        private System.Windows.Forms.CheckBox _ctrlShowFilteredRawCharts;
        private System.Windows.Forms.Button _btnSetLogpath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _ctrlLogFilePath;
    }
}
