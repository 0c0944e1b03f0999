namespace GalroRa.ElsaviaComClient.Forms
{
    partial class FormFilters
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFilters));
            this._btnOK = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this._ctrlFilterName = new System.Windows.Forms.TextBox();
            this._btnDeleteFilter = new System.Windows.Forms.Button();
            this._btnSaveFilter = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this._ctrlFilterCoefficients = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._ctrlFilter = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(781, 424);
            this._btnOK.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(100, 27);
            this._btnOK.TabIndex = 21;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(780, 391);
            this.button2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 27);
            this.button2.TabIndex = 21;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // _ctrlFilterName
            // 
            this._ctrlFilterName.Location = new System.Drawing.Point(403, 18);
            this._ctrlFilterName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._ctrlFilterName.Name = "_ctrlFilterName";
            this._ctrlFilterName.Size = new System.Drawing.Size(359, 25);
            this._ctrlFilterName.TabIndex = 37;
            // 
            // _btnDeleteFilter
            // 
            this._btnDeleteFilter.Location = new System.Drawing.Point(781, 51);
            this._btnDeleteFilter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnDeleteFilter.Name = "_btnDeleteFilter";
            this._btnDeleteFilter.Size = new System.Drawing.Size(100, 29);
            this._btnDeleteFilter.TabIndex = 35;
            this._btnDeleteFilter.Text = "Delete";
            this._btnDeleteFilter.UseVisualStyleBackColor = true;
            this._btnDeleteFilter.Click += new System.EventHandler(this.DeleteFilter_OnClick);
            // 
            // _btnSaveFilter
            // 
            this._btnSaveFilter.Location = new System.Drawing.Point(781, 16);
            this._btnSaveFilter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnSaveFilter.Name = "_btnSaveFilter";
            this._btnSaveFilter.Size = new System.Drawing.Size(100, 27);
            this._btnSaveFilter.TabIndex = 36;
            this._btnSaveFilter.Text = "Save";
            this._btnSaveFilter.UseVisualStyleBackColor = true;
            this._btnSaveFilter.Click += new System.EventHandler(this.SaveFilter_OnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 21);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 15);
            this.label2.TabIndex = 34;
            this.label2.Text = "Filters";
            // 
            // _ctrlFilterCoefficients
            // 
            this._ctrlFilterCoefficients.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._ctrlFilterCoefficients.Location = new System.Drawing.Point(294, 65);
            this._ctrlFilterCoefficients.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._ctrlFilterCoefficients.Multiline = true;
            this._ctrlFilterCoefficients.Name = "_ctrlFilterCoefficients";
            this._ctrlFilterCoefficients.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._ctrlFilterCoefficients.Size = new System.Drawing.Size(468, 386);
            this._ctrlFilterCoefficients.TabIndex = 32;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(291, 21);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 15);
            this.label3.TabIndex = 30;
            this.label3.Text = "Filter Name";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(290, 46);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(223, 15);
            this.label1.TabIndex = 31;
            this.label1.Text = "Coefficients (one per line)";
            // 
            // _ctrlFilter
            // 
            this._ctrlFilter.FormattingEnabled = true;
            this._ctrlFilter.ItemHeight = 15;
            this._ctrlFilter.Location = new System.Drawing.Point(24, 42);
            this._ctrlFilter.Name = "_ctrlFilter";
            this._ctrlFilter.Size = new System.Drawing.Size(243, 409);
            this._ctrlFilter.TabIndex = 38;
            this._ctrlFilter.SelectedIndexChanged += new System.EventHandler(this._ctrlFilter_SelectedIndexChanged);
            // 
            // FormFilters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(893, 471);
            this.Controls.Add(this._ctrlFilter);
            this.Controls.Add(this._ctrlFilterName);
            this.Controls.Add(this._btnDeleteFilter);
            this.Controls.Add(this._btnSaveFilter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._ctrlFilterCoefficients);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFilters";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FIR Filters";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox _ctrlFilterName;
        private System.Windows.Forms.Button _btnDeleteFilter;
        private System.Windows.Forms.Button _btnSaveFilter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _ctrlFilterCoefficients;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox _ctrlFilter;
    }
}
