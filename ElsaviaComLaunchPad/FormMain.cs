/*
 * Main launcher window: each large button either starts a companion executable through
 * Program.RunSoftware or opens a web page with the shell. OnLoad creates and loads the shared
 * Configuration. The form and both picture boxes feed the same three mouse handlers, which move
 * the window while a mouse button is held. The Modbus button reads a registry key name from the
 * client's own resources, looks up the last-opened file there and passes it to the client as an
 * argument.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace ElsaviaComLaunchPad
{
	public class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
        
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _btnDocuments;
		private System.Windows.Forms.Button _btnWebInterface;
		private System.Windows.Forms.Button _btnElsaviaClient;
		private System.Windows.Forms.Button _btnModbusClient;
		private System.Windows.Forms.LinkLabel _linkBrimeNia;


		private Configuration	_Cfg;

		/// <summary>
		/// Set on mouse-down and cleared on mouse-up; while it is set, every mouse move repositions
		/// the form.
		/// </summary>
		private bool	_IsDragging;
		/// <summary>
		/// Screen cursor position and form location captured at mouse-down; each move offsets the
		/// saved form location by how far the cursor has travelled since.
		/// </summary>
		private Point	_DragCursorPoint;
		private Point	_DragFormPoint;
        private Button _btnTriVibeConfiger;

        public FormMain()
		{
			InitializeComponent();
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Created on the Load event, not in the constructor, so it is null until the form has
			// loaded.
			_Cfg = new Configuration();
			_Cfg.Load();
		}

		private void FormMain_OnMouseDown(object sender, MouseEventArgs e)
		{
			// No button is checked, so any mouse button starts a drag.
			_IsDragging = true;
			_DragCursorPoint = Cursor.Position;
			_DragFormPoint = this.Location;
		}

		private void FormMain_OnMouseMove(object sender, MouseEventArgs e)
		{

			if (_IsDragging)
			{
				// Uses the screen cursor position rather than e.Location, because events from the
				// picture boxes carry coordinates relative to themselves. Example: pressed at
				// (500, 300) with the form at (100, 100); the cursor now at (520, 290) gives dif
				// (20, -10) and a new location of (120, 90).
				Point dif = Point.Subtract(Cursor.Position, new Size(_DragCursorPoint));
				this.Location = Point.Add(_DragFormPoint, new Size(dif));
			}
		}

		private void FormMain_OnMouseUp(object sender, MouseEventArgs e)
		{
			_IsDragging = false;
		}

		private void BtnClose_OnClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void BtnWebInterface_OnClick(object sender, System.EventArgs e)
		{
			// Process.Start with a URL hands it to the shell, which opens the default browser.
			System.Diagnostics.Process.Start("https://www.portal.example");
		}

		private void SaveEnteredIP(string NewIPAddr)
		{
			_Cfg.LastUsedIPAddress = NewIPAddr;

			bool existing = false;
			foreach(String ipaddr in _Cfg.IPAddresses)
			{
				if (ipaddr == NewIPAddr)
				{
					existing = true;
					break;
				}
			}

			if (!existing)
			{
				_Cfg.IPAddresses.Add(NewIPAddr);
			}

			_Cfg.Save();
		}

		private void BtnElsaviaClient_OnClick(object sender, System.EventArgs e)
		{
			Program.RunSoftware("ElsaviaComClient.exe");
		}

		private String GetModbusRTUClientRegistry()
		{
			string launchPadAssemblyFile = Assembly.GetExecutingAssembly().Location;
			// Looks for a branding DLL next to this executable; only the first match is used.
			var files = Directory.GetFiles(Path.GetDirectoryName(launchPadAssemblyFile), "ModbusRTUClient.*.dll");

			ResourceManager resmgr;

			try
			{
				// When no DLL matched, files[0] throws and the catch falls back to the client
				// executable's own resources.
				var tmpAssembly = Assembly.LoadFile(files[0]);
				resmgr = new ResourceManager("ModbusRTUClient.Branding.Properties.Resources", tmpAssembly);
			}
			catch
			{
				// Exceptions from this fallback are not caught here and leave the click handler.
				var tmpAssembly = Assembly.LoadFile(string.Format("{0}\\ModbusRTUClient.exe", Path.GetDirectoryName(launchPadAssemblyFile)));
				resmgr = new ResourceManager("ModbusRTUClient.Properties.Resources", tmpAssembly);
			}

			// The resource holds the name of a key under the current user's registry hive.
			string registry = resmgr.GetString("RegistryPath");

			return registry;
		}

		private void BtnModbusClient_OnClick(object sender, System.EventArgs e)
		{
			String registryPath = GetModbusRTUClientRegistry();

			String modbusFile = null;

			// Null when the key does not exist, in which case the client starts without a file
			// argument.
			RegistryKey mySoftwareKey = Registry.CurrentUser.OpenSubKey(registryPath);
			if (mySoftwareKey != null)
			{
				String[] valuenames = mySoftwareKey.GetValueNames();
				foreach (string settingsname in valuenames)
				{
					// Scanning the value names first means GetValue is only called for a value
					// that exists.
					if (settingsname == "LastOpenfile")
					{
						modbusFile = mySoftwareKey.GetValue("LastOpenfile").ToString();
					}
				}
				mySoftwareKey.Close();
			}

			// Null and empty both mean there is no last file to pass on.
			if ((modbusFile == null) || (modbusFile == ""))
			{
				Program.RunSoftware("ModbusRTUClient.exe");
			}
			else
			{
                // The stored name is taken relative to the install folder and wrapped in double
                // quotes so a path with spaces arrives as one argument, e.g. folder C:\Apps and
                // file a b.cfg give "C:\Apps\a b.cfg".
                Program.RunSoftware("ModbusRTUClient.exe", string.Format("\"{0}\\{1}\"", Program.ReadInstallPath(), modbusFile));
			}
		}

		private void BtnDocuments_OnClick(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://library.vendor.example/");
		}

		private void LinkBrimenia_OnClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://vendor.example");
		}

		private void LinkGalroRa_OnClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.partner.example");
		}

        private void _btnTriVibeConfiger_Click(object sender, EventArgs e)
        {
            // Started like the other clients, from the install folder read from the registry.
            Program.RunSoftware("ElsaviaRs485Configurator.exe");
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
            System.Windows.Forms.Label lblCopyright;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this._linkBrimeNia = new System.Windows.Forms.LinkLabel();
            this._btnModbusClient = new System.Windows.Forms.Button();
            this._btnElsaviaClient = new System.Windows.Forms.Button();
            this._btnWebInterface = new System.Windows.Forms.Button();
            this._btnDocuments = new System.Windows.Forms.Button();
            this._btnTriVibeConfiger = new System.Windows.Forms.Button();
            lblCopyright = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCopyright
            // 
            lblCopyright.AutoSize = true;
            lblCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lblCopyright.Location = new System.Drawing.Point(16, 481);
            lblCopyright.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCopyright.Name = "label1";
            lblCopyright.Size = new System.Drawing.Size(504, 20);
            lblCopyright.TabIndex = 5;
            lblCopyright.Text = "Copyright ©  2023 Example Corp. and Sample Devices Ltd.";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::ElsaviaComLaunchPad.Properties.Resources.elsavia_com_small;
            this.pictureBox2.Location = new System.Drawing.Point(532, 14);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(333, 113);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            this.pictureBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseDown);
            this.pictureBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseMove);
            this.pictureBox2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ElsaviaComLaunchPad.Properties.Resources.brimenia_newlogo;
            this.pictureBox1.Location = new System.Drawing.Point(16, 14);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(464, 90);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseUp);
            // 
            // _linkBrimeNia
            // 
            this._linkBrimeNia.AutoSize = true;
            this._linkBrimeNia.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._linkBrimeNia.Location = new System.Drawing.Point(16, 452);
            this._linkBrimeNia.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._linkBrimeNia.Name = "_linkBrimeNia";
            this._linkBrimeNia.Size = new System.Drawing.Size(149, 20);
            this._linkBrimeNia.TabIndex = 4;
            this._linkBrimeNia.TabStop = true;
            this._linkBrimeNia.Text = "vendor.example";
            this._linkBrimeNia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkBrimenia_OnClick);
            // 
            // _btnModbusClient
            // 
            this._btnModbusClient.BackgroundImage = global::ElsaviaComLaunchPad.Properties.Resources.button_bg;
            this._btnModbusClient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnModbusClient.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnModbusClient.FlatAppearance.BorderSize = 0;
            this._btnModbusClient.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this._btnModbusClient.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this._btnModbusClient.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this._btnModbusClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnModbusClient.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnModbusClient.ForeColor = System.Drawing.Color.SeaShell;
            this._btnModbusClient.Location = new System.Drawing.Point(246, 335);
            this._btnModbusClient.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnModbusClient.Name = "_btnModbusClient";
            this._btnModbusClient.Size = new System.Drawing.Size(391, 84);
            this._btnModbusClient.TabIndex = 3;
            this._btnModbusClient.Text = "Modbus Client";
            this._btnModbusClient.UseVisualStyleBackColor = true;
            this._btnModbusClient.Click += new System.EventHandler(this.BtnModbusClient_OnClick);
            // 
            // _btnElsaviaClient
            // 
            this._btnElsaviaClient.BackgroundImage = global::ElsaviaComLaunchPad.Properties.Resources.button_bg;
            this._btnElsaviaClient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnElsaviaClient.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnElsaviaClient.FlatAppearance.BorderSize = 0;
            this._btnElsaviaClient.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this._btnElsaviaClient.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this._btnElsaviaClient.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this._btnElsaviaClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnElsaviaClient.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnElsaviaClient.ForeColor = System.Drawing.Color.SeaShell;
            this._btnElsaviaClient.Location = new System.Drawing.Point(16, 153);
            this._btnElsaviaClient.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnElsaviaClient.Name = "_btnElsaviaClient";
            this._btnElsaviaClient.Size = new System.Drawing.Size(391, 84);
            this._btnElsaviaClient.TabIndex = 3;
            this._btnElsaviaClient.Text = "TriVibe Client";
            this._btnElsaviaClient.UseVisualStyleBackColor = true;
            this._btnElsaviaClient.Click += new System.EventHandler(this.BtnElsaviaClient_OnClick);
            // 
            // _btnWebInterface
            // 
            this._btnWebInterface.BackgroundImage = global::ElsaviaComLaunchPad.Properties.Resources.button_bg;
            this._btnWebInterface.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnWebInterface.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnWebInterface.FlatAppearance.BorderSize = 0;
            this._btnWebInterface.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this._btnWebInterface.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this._btnWebInterface.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this._btnWebInterface.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnWebInterface.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnWebInterface.ForeColor = System.Drawing.Color.SeaShell;
            this._btnWebInterface.Location = new System.Drawing.Point(16, 243);
            this._btnWebInterface.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnWebInterface.Name = "_btnWebInterface";
            this._btnWebInterface.Size = new System.Drawing.Size(391, 84);
            this._btnWebInterface.TabIndex = 3;
            this._btnWebInterface.Text = "Web Portal";
            this._btnWebInterface.UseVisualStyleBackColor = true;
            this._btnWebInterface.Click += new System.EventHandler(this.BtnWebInterface_OnClick);
            // 
            // _btnDocuments
            // 
            this._btnDocuments.BackgroundImage = global::ElsaviaComLaunchPad.Properties.Resources.button_bg;
            this._btnDocuments.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnDocuments.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnDocuments.FlatAppearance.BorderSize = 0;
            this._btnDocuments.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this._btnDocuments.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this._btnDocuments.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this._btnDocuments.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnDocuments.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnDocuments.ForeColor = System.Drawing.Color.SeaShell;
            this._btnDocuments.Location = new System.Drawing.Point(475, 243);
            this._btnDocuments.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnDocuments.Name = "_btnDocuments";
            this._btnDocuments.Size = new System.Drawing.Size(391, 84);
            this._btnDocuments.TabIndex = 3;
            this._btnDocuments.Text = "Documents";
            this._btnDocuments.UseVisualStyleBackColor = true;
            this._btnDocuments.Click += new System.EventHandler(this.BtnDocuments_OnClick);
            // 
            // _btnTriVibeConfiger
            // 
            this._btnTriVibeConfiger.BackgroundImage = global::ElsaviaComLaunchPad.Properties.Resources.button_bg;
            this._btnTriVibeConfiger.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnTriVibeConfiger.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnTriVibeConfiger.FlatAppearance.BorderSize = 0;
            this._btnTriVibeConfiger.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this._btnTriVibeConfiger.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this._btnTriVibeConfiger.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this._btnTriVibeConfiger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnTriVibeConfiger.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._btnTriVibeConfiger.ForeColor = System.Drawing.Color.SeaShell;
            this._btnTriVibeConfiger.Location = new System.Drawing.Point(475, 153);
            this._btnTriVibeConfiger.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._btnTriVibeConfiger.Name = "_btnTriVibeConfiger";
            this._btnTriVibeConfiger.Size = new System.Drawing.Size(391, 84);
            this._btnTriVibeConfiger.TabIndex = 12;
            this._btnTriVibeConfiger.Text = "TriVibe Configurator";
            this._btnTriVibeConfiger.UseVisualStyleBackColor = true;
            this._btnTriVibeConfiger.Click += new System.EventHandler(this._btnTriVibeConfiger_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(883, 518);
            this.Controls.Add(this._btnTriVibeConfiger);
            this.Controls.Add(lblCopyright);
            this.Controls.Add(this._linkBrimeNia);
            this.Controls.Add(this._btnModbusClient);
            this.Controls.Add(this._btnElsaviaClient);
            this.Controls.Add(this._btnWebInterface);
            this.Controls.Add(this._btnDocuments);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Launchpad Ver. 1.02";
            this.Load += new System.EventHandler(this.OnLoad);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_OnMouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
