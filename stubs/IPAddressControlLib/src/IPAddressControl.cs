// Stand-in for the third-party IPAddressControlLib.IPAddressControl (an IPv4 address edit box),
// which is not in the repo and not served by any package registry. Only the members the callers
// (006 FormMain, 008 FormConnect) use: AllowInternalTab, AutoHeight, ReadOnly, BorderStyle and Text
// holding a dotted address. It is one TextBox that accepts digits and dots.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : UserControl
    {
        private readonly TextBox _box = new TextBox();
        private bool _autoHeight;

        public IPAddressControl()
        {
            _box.BorderStyle = System.Windows.Forms.BorderStyle.None;
            _box.Dock = DockStyle.Fill;
            _box.TextAlign = HorizontalAlignment.Center;
            _box.KeyPress += (s, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                    e.Handled = true;
            };
            _box.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(_box);
        }

        /// <summary>True lets Tab move inside the control; the single box has nothing to move to.</summary>
        [DefaultValue(false)]
        public bool AllowInternalTab { get; set; }

        /// <summary>Fit the height to the font.</summary>
        [DefaultValue(false)]
        public bool AutoHeight
        {
            get => _autoHeight;
            set { _autoHeight = value; if (value) FitHeight(); }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get => _box.ReadOnly;
            set => _box.ReadOnly = value;
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get => _box.Text;
            set => _box.Text = value;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            _box.Font = Font;
            if (_autoHeight) FitHeight();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _box.BackColor = BackColor;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _box.Focus();
        }

        private void FitHeight()
        {
            int h = _box.PreferredHeight + (Height - ClientSize.Height) + 2;
            if (h > Height) Height = h;
        }
    }
}
