/*
 * Dialog for entering a device address or picking one from a drop-down of stored addresses. The
 * caller sets TcpAddress and StoredDeviceAddresses before showing it; on load a non-null
 * TcpAddress prefills the field, and Connect copies the field back into TcpAddress as the dialog
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ElsaviaComLaunchPad
{
	public class FormConnect : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _btnStoredDevices;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnConnect;
		private System.Windows.Forms.Label label1;
		private IPAddressControlLib.IPAddressControl _ctrlNewTcpAddr;
		private ContextMenuStrip _ctrlContextMenuStoredDevices;

		public List<string>	StoredDeviceAddresses { get; set; }
		public string TcpAddress { get; set; }

        public FormConnect()
		{
			InitializeComponent();

			// Null tells OnLoad to keep the field's initial designer text.
			TcpAddress = null;
		}


		private void OnLoad(object sender, EventArgs e)
		{
			if (TcpAddress != null)
			{
				_ctrlNewTcpAddr.Text = TcpAddress;
			}
		}

		private void StoredDevices_OnClick(object sender, EventArgs e)
		{
			// The menu is rebuilt on every click so it reflects the current StoredDeviceAddresses.
			_ctrlContextMenuStoredDevices.Items.Clear();

			if ((StoredDeviceAddresses == null) || (StoredDeviceAddresses.Count <= 0))
			{
				// This placeholder has no click handler, so choosing it leaves the field
				// unchanged.
				_ctrlContextMenuStoredDevices.Items.Add("No stored IP addresses");
			}
			else
			{
				foreach(String ipaddr in StoredDeviceAddresses)
				{
					_ctrlContextMenuStoredDevices.Items.Add(ipaddr, null, OnAddrClick);
				}
			}

			// The button's bottom-left corner, converted to screen coordinates, so the menu opens
			// directly below the button.
			Point p = new Point(0, _btnStoredDevices.Height);
			p = _btnStoredDevices.PointToScreen(p);

			_ctrlContextMenuStoredDevices.Show(p);
		}

		private void OnAddrClick(object sender, EventArgs e)
		{
			ToolStripItem mi = sender as ToolStripItem;
			_ctrlNewTcpAddr.Text = mi.Text;
		}

		private void Connect_OnClick(object sender, EventArgs e)
		{
			// Runs before the OK result closes the form, so the caller reads the chosen address
			// afterwards; on Cancel TcpAddress keeps its earlier value.
			TcpAddress = _ctrlNewTcpAddr.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnect));
			this._btnStoredDevices = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnConnect = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._ctrlNewTcpAddr = new IPAddressControlLib.IPAddressControl();
			this._ctrlContextMenuStoredDevices = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// _btnStoredDevices
			// 
			this._btnStoredDevices.Location = new System.Drawing.Point(184, 30);
			this._btnStoredDevices.Name = "_btnStoredDevices";
			this._btnStoredDevices.Size = new System.Drawing.Size(32, 23);
			this._btnStoredDevices.TabIndex = 9;
			this._btnStoredDevices.Text = "...";
			this._btnStoredDevices.UseVisualStyleBackColor = true;
			this._btnStoredDevices.Click += new System.EventHandler(this.StoredDevices_OnClick);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(263, 38);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 7;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnConnect
			// 
			this._btnConnect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnConnect.Location = new System.Drawing.Point(263, 9);
			this._btnConnect.Name = "_btnConnect";
			this._btnConnect.Size = new System.Drawing.Size(75, 23);
			this._btnConnect.TabIndex = 8;
			this._btnConnect.Text = "Connect";
			this._btnConnect.UseVisualStyleBackColor = true;
			this._btnConnect.Click += new System.EventHandler(this.Connect_OnClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(82, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Device Address";
			// 
			// _ctrlNewTcpAddr
			// 
			this._ctrlNewTcpAddr.AllowInternalTab = false;
			this._ctrlNewTcpAddr.AutoHeight = true;
			this._ctrlNewTcpAddr.BackColor = System.Drawing.SystemColors.Window;
			this._ctrlNewTcpAddr.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ctrlNewTcpAddr.Cursor = System.Windows.Forms.Cursors.IBeam;
			this._ctrlNewTcpAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._ctrlNewTcpAddr.Location = new System.Drawing.Point(15, 30);
			this._ctrlNewTcpAddr.MinimumSize = new System.Drawing.Size(99, 22);
			this._ctrlNewTcpAddr.Name = "_ctrlNewTcpAddr";
			this._ctrlNewTcpAddr.ReadOnly = false;
			this._ctrlNewTcpAddr.Size = new System.Drawing.Size(164, 22);
			this._ctrlNewTcpAddr.TabIndex = 5;
			this._ctrlNewTcpAddr.Text = "192.168.1.240";
			// 
			// _ctrlContextMenuStoredDevices
			// 
			this._ctrlContextMenuStoredDevices.Name = "_cmStoredDevices";
			this._ctrlContextMenuStoredDevices.Size = new System.Drawing.Size(61, 4);
			// 
			// FormConnect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(350, 71);
			this.Controls.Add(this._btnStoredDevices);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnConnect);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._ctrlNewTcpAddr);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConnect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect to Device";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
