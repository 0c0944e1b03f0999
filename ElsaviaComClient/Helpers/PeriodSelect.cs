/*
 * A user control with From and To date pickers that re-raises any change of either one as
 * PeriodChanged, with itself as sender. MinDate and MaxDate read and write the pickers directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// Picks the date period shown by an A/V/D trend chart
    /// </summary>
    public class PeriodSelect : UserControl
    {
        public delegate void PeriodChangedHandle(object sender, EventArgs e);
        /// <summary>
        /// Also raised when MinDate or MaxDate is set in code to a new value; handlers should read
        /// both dates, and nothing keeps MinDate at or before MaxDate.
        /// </summary>
        public event PeriodChangedHandle PeriodChanged;

        private readonly DateTimePicker _ctrlMinDate = new DateTimePicker();
        private readonly DateTimePicker _ctrlMaxDate = new DateTimePicker();

        public PeriodSelect()
        {
            var lblFrom = new Label { Text = "From:", AutoSize = true, Location = new Point(2, 4) };
            var lblTo = new Label { Text = "To:", AutoSize = true, Location = new Point(160, 4) };
            _ctrlMinDate.Format = DateTimePickerFormat.Short;
            _ctrlMaxDate.Format = DateTimePickerFormat.Short;
            _ctrlMinDate.Location = new Point(40, 0);
            _ctrlMaxDate.Location = new Point(185, 0);
            _ctrlMinDate.Width = _ctrlMaxDate.Width = 110;
            // Both start at today's midnight; the Short format shows only the date, but Value
            // keeps its time part.
            _ctrlMinDate.Value = _ctrlMaxDate.Value = DateTime.Now.Date;
            _ctrlMinDate.ValueChanged += OnValueChanged;
            _ctrlMaxDate.ValueChanged += OnValueChanged;
            Controls.AddRange(new Control[] { lblFrom, _ctrlMinDate, lblTo, _ctrlMaxDate });
            Height = 22;
        }

        public DateTime MinDate
        {
            get { return _ctrlMinDate.Value; }
            set { _ctrlMinDate.Value = value; }
        }

        public DateTime MaxDate
        {
            get { return _ctrlMaxDate.Value; }
            set { _ctrlMaxDate.Value = value; }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            PeriodChanged?.Invoke(this, e);
        }
    }
}
