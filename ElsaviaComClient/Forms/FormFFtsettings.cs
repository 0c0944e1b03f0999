/*
 * Lets the user pick an FFT Fmax from FftParameters.fmax_arr and an Fres from the list
 * FftParameters.GetFresList returns for that Fmax. Picking Fmax refills the Fres list and selects
 * its first entry, which fires the Fres handler. That handler stores both values in Fmax and Fres,
 * passes them to FftParameters.SetParameter and shows the resulting sample count and time.
 * FftParameters is therefore updated on every selection, including the initial one in the
 * constructor, and not only on OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalroRa.ElsaviaComDevice.Constants;

namespace GalroRa.ElsaviaComClient.Forms
{
    /// <summary>
    /// Picks Fmax and Fres of the FFT (from the table the sensor supports)
    /// </summary>
    public class FormFFtsettings : Form
    {
        private ComboBox _ctrlFmax, _ctrlFres;
        private Label _lbSamples;
        private Button _btnOK, _btnCancel;

        /// <summary>
        /// Set by the Fres handler; read by the caller after OK.
        /// </summary>
        public int Fmax { get; private set; }
        public double Fres { get; private set; }

        public FormFFtsettings()
        {
            Text = "FFT Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 130);

            _ctrlFmax = new ComboBox { Name = "_ctrlFmax", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 12), Width = 130 };
            _ctrlFres = new ComboBox { Name = "_ctrlFres", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 40), Width = 130 };
            _lbSamples = new Label { Name = "_lbSamples", AutoSize = true, Location = new Point(12, 70) };
            _btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(84, 96) };
            _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(168, 96) };
            Controls.AddRange(new Control[] {
                new Label { Text = "Fmax (Hz):", AutoSize = true, Location = new Point(12, 15) }, _ctrlFmax,
                new Label { Text = "Fres (Hz):", AutoSize = true, Location = new Point(12, 43) }, _ctrlFres,
                _lbSamples, _btnOK, _btnCancel });
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;

            // Items are strings, so the handlers parse the selection back into numbers.
            _ctrlFmax.Items.AddRange(FftParameters.fmax_arr.Select(o => o.ToString()).ToArray());
            _ctrlFmax.SelectedIndexChanged += (s, e) =>
            {
                _ctrlFres.Items.Clear();
                _ctrlFres.Items.AddRange(FftParameters.GetFresList(int.Parse(_ctrlFmax.SelectedItem.ToString())).Select(o => o.ToString()).ToArray());
                _ctrlFres.SelectedIndex = 0;
            };
            _ctrlFres.SelectedIndexChanged += (s, e) =>
            {
                Fmax = int.Parse(_ctrlFmax.SelectedItem.ToString());
                // Parsed with the current culture, the same one ToString used when filling the
                // list, so the text round-trips.
                Fres = double.Parse(_ctrlFres.SelectedItem.ToString());
                FftParameters.SetParameter(Fmax, Fres);
                _lbSamples.Text = string.Format("Samples: {0}, Time: {1} ms", FftParameters.Samples, FftParameters.TimePeriod);
            };
            // Selecting "500" runs the chain above, so Fmax, Fres and the samples label are set
            // before the form is shown.
            _ctrlFmax.SelectedItem = "500";
        }
    }
}
