/*
 * Shows an About dialog with a logo and a Close button, whose labels are filled from the assembly
 * metadata a Config object exposes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
   public class FormAbout : Form
   {
      /// <summary>
      /// InitializeComponent must run first because it creates the labels set below; the designer's
      /// window title is then replaced with the product name.
      /// </summary>
      public FormAbout(Config cfg)
      {
         InitializeComponent();

         Text = string.Format("About {0}", cfg.ProductName);
         _ctrlProgramName.Text = cfg.ProductName;
         _ctrlProgramVersion.Text = string.Format("Version: {0}", cfg.ProductVersion);
         _ctrlCopyright.Text = string.Format("{0} {1}", cfg.Copyright, cfg.CompanyName);
         _ctrlDescription.Text = cfg.Description;

         _ctrlReleaseDate.Text = string.Format("Release Date: {0}", cfg.ProductReleaseDate);
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // Disposes components only when it is non-null and only on an explicit Dispose, then lets
         // the base form release its controls.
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
         this._ctrlCopyright = new System.Windows.Forms.Label();
         this._ctrlReleaseDate = new System.Windows.Forms.Label();
         this._ctrlDescription = new System.Windows.Forms.Label();
         this._ctrlProgramVersion = new System.Windows.Forms.Label();
         this._ctrlProgramName = new System.Windows.Forms.Label();
         this._btnClose = new System.Windows.Forms.Button();
         this._ctrlLogoImage = new System.Windows.Forms.PictureBox();
         ((System.ComponentModel.ISupportInitialize)(this._ctrlLogoImage)).BeginInit();
         this.SuspendLayout();
         // 
         // _ctrlCopyright
         // 
         this._ctrlCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this._ctrlCopyright.Location = new System.Drawing.Point(11, 159);
         this._ctrlCopyright.Name = "_ctrlCopyright";
         this._ctrlCopyright.Size = new System.Drawing.Size(377, 20);
         this._ctrlCopyright.TabIndex = 5;
         this._ctrlCopyright.Text = "Copyright && Company Name";
         this._ctrlCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // _ctrlReleaseDate
         // 
         this._ctrlReleaseDate.AutoSize = true;
         this._ctrlReleaseDate.Location = new System.Drawing.Point(97, 63);
         this._ctrlReleaseDate.Name = "_ctrlReleaseDate";
         this._ctrlReleaseDate.Size = new System.Drawing.Size(72, 13);
         this._ctrlReleaseDate.TabIndex = 6;
         this._ctrlReleaseDate.Text = "Release Date";
         // 
         // _ctrlDescription
         // 
         this._ctrlDescription.AutoEllipsis = true;
         this._ctrlDescription.Location = new System.Drawing.Point(97, 88);
         this._ctrlDescription.Name = "_ctrlDescription";
         this._ctrlDescription.Size = new System.Drawing.Size(291, 68);
         this._ctrlDescription.TabIndex = 7;
         this._ctrlDescription.Text = "Description";
         // 
         // _ctrlProgramVersion
         // 
         this._ctrlProgramVersion.AutoSize = true;
         this._ctrlProgramVersion.Location = new System.Drawing.Point(97, 37);
         this._ctrlProgramVersion.Name = "_ctrlProgramVersion";
         this._ctrlProgramVersion.Size = new System.Drawing.Size(82, 13);
         this._ctrlProgramVersion.TabIndex = 8;
         this._ctrlProgramVersion.Text = "Product Version";
         // 
         // _ctrlProgramName
         // 
         this._ctrlProgramName.AutoSize = true;
         this._ctrlProgramName.Location = new System.Drawing.Point(97, 12);
         this._ctrlProgramName.Name = "_ctrlProgramName";
         this._ctrlProgramName.Size = new System.Drawing.Size(75, 13);
         this._ctrlProgramName.TabIndex = 9;
         this._ctrlProgramName.Text = "Product Name";
         // 
         // _btnClose
         // 
         this._btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._btnClose.Location = new System.Drawing.Point(142, 200);
         this._btnClose.Name = "_btnClose";
         this._btnClose.Size = new System.Drawing.Size(99, 29);
         this._btnClose.TabIndex = 4;
         this._btnClose.Text = "Close";
         this._btnClose.UseVisualStyleBackColor = true;
         // 
         // _ctrlLogoImage
         // 
         this._ctrlLogoImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._ctrlLogoImage.Image = global::TriVibeConfigurator.Properties.Resources._switch;
         this._ctrlLogoImage.Location = new System.Drawing.Point(12, 12);
         this._ctrlLogoImage.Name = "_ctrlLogoImage";
         this._ctrlLogoImage.Size = new System.Drawing.Size(79, 76);
         this._ctrlLogoImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         this._ctrlLogoImage.TabIndex = 3;
         this._ctrlLogoImage.TabStop = false;
         // 
         // FormAbout
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(400, 236);
         this.Controls.Add(this._ctrlCopyright);
         this.Controls.Add(this._ctrlReleaseDate);
         this.Controls.Add(this._ctrlDescription);
         this.Controls.Add(this._ctrlProgramVersion);
         this.Controls.Add(this._ctrlProgramName);
         this.Controls.Add(this._btnClose);
         this.Controls.Add(this._ctrlLogoImage);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Name = "FormAbout";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "FormAbout";
         ((System.ComponentModel.ISupportInitialize)(this._ctrlLogoImage)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label _ctrlCopyright;
      private System.Windows.Forms.Label _ctrlReleaseDate;
      private System.Windows.Forms.Label _ctrlDescription;
      private System.Windows.Forms.Label _ctrlProgramVersion;
      private System.Windows.Forms.Label _ctrlProgramName;
      /// <summary>
      /// Its DialogResult of OK closes the form when it is shown with ShowDialog, with no click
      /// handler needed.
      /// </summary>
      private System.Windows.Forms.Button _btnClose;
      private System.Windows.Forms.PictureBox _ctrlLogoImage;


   }
}
