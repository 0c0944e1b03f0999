/*
 * Modal picker of alarm conditions for one relay. The caller sets RelayNumber before showing it.
 * OnLoad lists each condition of a fresh AlarmConditionList that is neither already in that
 * relay's mask nor rejected by Config.IsAlarmConditionValid. OK_OnClick then collects the ticked
 * ones into SelectedItems, which the caller reads after DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
    /// <summary>
    /// Lets the user tick alarm conditions to add to a relay: the conditions of AlarmConditionList that the
    /// current alarm parameters allow (Config.IsAlarmConditionValid) and that the relay does not have yet.
    /// </summary>
    public class FormSelectAlarmConditions : Form
    {
        public FormSelectAlarmConditions()
        {
            InitializeComponent();
            // Starts empty, so a caller that reads SelectedItems after Cancel gets an empty list
            // rather than null.
            SelectedItems = new List<AlarmConditionItem>();
        }

        /// <summary>RelayConfig.Relay1 or RelayConfig.Relay2.</summary>
        public int RelayNumber { get; set; }

        /// <summary>The ticked conditions, after OK.</summary>
        public List<AlarmConditionItem> SelectedItems { get; private set; }

        private void OnLoad(object sender, EventArgs e)
        {
            // RelayNumber is zero-based, so Relay2 (1) is shown as "Relay 2".
            Text = String.Format("Add Alarm Conditions to Relay {0}", RelayNumber + 1);

            UInt64 UsedAlarms = Program.Cfg.RelayConfig[RelayNumber].AlarmCondition;

            _ctrlAlarmConditions.Items.Clear();
            AlarmConditionList alList = new AlarmConditionList();
            foreach (AlarmConditionItem aci in alList.Items)
            {
                // A condition whose bit is already set in the relay mask is hidden. For example,
                // mask 0x5 hides the items with BitMask 0x1 or 0x4.
                if ((UsedAlarms & aci.BitMask) != 0)
                {
                    continue;
                }

                if (Config.IsAlarmConditionValid(aci) == false)
                {
                    continue;
                }

                ListViewItem lvi = new ListViewItem(aci.Text);
                lvi.ForeColor = aci.ForeColor;
                // The item is kept in Tag so OK_OnClick can hand it back without looking it up
                // again.
                lvi.Tag = aci;
                _ctrlAlarmConditions.Items.Add(lvi);
            }
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            // The list is rebuilt on each click, so it holds only the items ticked at that moment.
            SelectedItems = new List<AlarmConditionItem>();
            foreach (ListViewItem lvi in _ctrlAlarmConditions.Items)
            {
                if (lvi.Checked)
                {
                    SelectedItems.Add((AlarmConditionItem)lvi.Tag);
                }
            }

            DialogResult = DialogResult.OK;
        }

        #region designer

        private System.ComponentModel.IContainer components = null;
        private ListView _ctrlAlarmConditions;
        private ColumnHeader _colName;
        private Button _btnOK;
        private Button _btnCancel;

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
            this._ctrlAlarmConditions = new System.Windows.Forms.ListView();
            this._colName = new System.Windows.Forms.ColumnHeader();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _ctrlAlarmConditions
            // 
            this._ctrlAlarmConditions.CheckBoxes = true;
            this._ctrlAlarmConditions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colName});
            this._ctrlAlarmConditions.FullRowSelect = true;
            this._ctrlAlarmConditions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ctrlAlarmConditions.Location = new System.Drawing.Point(12, 12);
            this._ctrlAlarmConditions.Name = "_ctrlAlarmConditions";
            this._ctrlAlarmConditions.Size = new System.Drawing.Size(360, 300);
            this._ctrlAlarmConditions.TabIndex = 0;
            this._ctrlAlarmConditions.UseCompatibleStateImageBehavior = false;
            this._ctrlAlarmConditions.View = System.Windows.Forms.View.Details;
            // 
            // _colName
            // 
            this._colName.Text = "Alarm Condition";
            this._colName.Width = 335;
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(110, 322);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 25);
            this._btnOK.TabIndex = 1;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OK_OnClick);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(200, 322);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 25);
            this._btnCancel.TabIndex = 2;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormSelectAlarmConditions
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 359);
            this.Controls.Add(this._ctrlAlarmConditions);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSelectAlarmConditions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Alarm Conditions";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }

        #endregion designer
    }
}
