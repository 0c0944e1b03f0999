/*
 * Lets the user browse, create, edit and delete named FIR filters held in the shared configuration
 * object, saving that object after each change. The list box shows a fixed new-filter entry at
 * index 0, followed by the stored filter names in configuration order. Picking an entry fills the
 * name and coefficient boxes and sets _FilterIndex, which SaveFilters uses to decide between
 * appending and updating. Coefficients travel as text, one number per line. Calling
 * AddingNewFilter after construction turns the dialog into a single-filter mode, where OK saves
 * the filter and returns its name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalroRa.WinMLib;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
using System.Collections.Generic;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormFilters : Form
    {
        private ElsaviaComClientConfig _Cfg;
        /// <summary>
        /// -1 means the editor holds a new filter; any other value is the position in
        /// _Cfg.FirFilters being edited, set by selection and by SaveFilters.
        /// </summary>
        private int _FilterIndex = -1;
        /// <summary>
        /// Set only when OK saves in add mode; it stays empty when the dialog closes through the
        /// Exit caption.
        /// </summary>
        public string ReturnFilterName = "";

        public FormFilters(ElsaviaComClientConfig Cfg)
        {
            _Cfg = Cfg;
            InitializeComponent();

            // Starts in browse mode with nothing selected, so Delete is off, and OK_OnClick treats
            // the Exit caption as a plain close.
            _btnDeleteFilter.Enabled = false;
            _btnOK.Text = "Exit";

            UpdateFirFiltersList();
        }

        private void UpdateFirFiltersList()
        {
            _ctrlFilter.Items.Clear();
            _ctrlFilter.Items.Add("<New Filter>");
            foreach (FirFilterInfo item in _Cfg.FirFilters)
            {
                _ctrlFilter.Items.Add(item.Name);
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Selects the new-filter entry and also calls the handler directly, so the editor is
        /// cleared even when index 0 was already selected. It then locks the list, Save and Delete
        /// so that only OK can store the filter.
        /// </summary>
        public void AddingNewFilter()
        {
            _ctrlFilter.SelectedIndex = 0;
            _ctrlFilter_SelectedIndexChanged(null, null);

            _btnOK.Text = "OK";
            _btnDeleteFilter.Enabled = false;
            _btnSaveFilter.Enabled = false;
            _ctrlFilter.Enabled = false;
        }

        private void OK_OnClick(object sender, EventArgs e)
        {
            if (_btnOK.Text == "Exit")
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                return;
            }

            // On a validation failure DialogResult is left unset, so the dialog stays open for
            // correction.
            if (SaveFilters())
            {
                ReturnFilterName = _ctrlFilterName.Text;
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void SaveFilter_OnClick(object sender, EventArgs e)
        {
            if (SaveFilters())
            {
                // Refreshes the list so a new or renamed filter appears; the editor keeps its
                // contents and _FilterIndex.
                UpdateFirFiltersList();
            }
        }

        private void DeleteFilter_OnClick(object sender, EventArgs e)
        {
            String _Name = (String)_ctrlFilter.SelectedItem;

            if (_Name == null || _Name.ToLower() == "<new filter>")
            {
                return;
            }

            if (MessageBox.Show("FIR Filter [" + _Name + "] will be deleted.\nAre you sure?",
                _Cfg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // Removes every filter with this exact name, so duplicates go together, and the editor
            // is then treated as holding a new filter.
            _Cfg.FirFilters.RemoveAll((o) => { return o.Name == _Name; });
            _FilterIndex = -1;
            _Cfg.Save();
            UpdateFirFiltersList();
        }

        private bool SaveFilters()
        {
            // Checks run in order (name, then parsing, then count), and the first failure shows a
            // warning and saves nothing.
            if (_ctrlFilterName.Text.Length <= 0)
            {
                MessageBox.Show("Name is required", _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            Double[] coeffArr = StringToArray(_ctrlFilterCoefficients.Text);
            
            // A null result means some line failed to parse, which is kept apart from an empty
            // array, where every line was blank.
            if (coeffArr == null)
            {
                MessageBox.Show("Coefficients values have incorrect format.",
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                return false;
            }

            if (coeffArr.Length == 0)
            {
                MessageBox.Show("You must eneter some Coefficients.",
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (_FilterIndex == -1)
            {
                FirFilterInfo info = new FirFilterInfo { Name = _ctrlFilterName.Text, Coefficients = coeffArr };
                _Cfg.FirFilters.Add(info);
                // Points the editor at the appended entry, so a second Save updates it instead of
                // adding a duplicate.
                _FilterIndex = _Cfg.FirFilters.Count - 1;
                
                MessageBox.Show("New FIR Filter [" + info.Name + "] was added.",
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Information); 
            }
            else
            {
                FirFilterInfo info = _Cfg.FirFilters[_FilterIndex];
                info.Name = _ctrlFilterName.Text;
                info.Coefficients = coeffArr;
               
                MessageBox.Show("FIR Filter [" + info.Name + "] was updated.",
                    _Cfg.Title, MessageBoxButtons.OK, MessageBoxIcon.Information); 
            }

            _Cfg.Save();

            return true;
        }

        private String ArrayToString(Double[] coeff)
        {
            String txt = "";
            for (int i = 0; i < coeff.Length; i++)
            {
                // Pads non-negative values with a space so they line up with negative ones, e.g.
                // {0.5, -0.25} gives lines " 0.5" and "-0.25".
                if (coeff[i] >= 0)
                {
                    txt += " ";
                }

                txt += coeff[i].ToString() + "\r\n";
            }

            return txt;
        }

        private Double[] StringToArray(String coeffText)
        {
            // Empty lines are dropped, but a line of only spaces is kept and fails TryParse, which
            // makes the whole result null; the leading space from ArrayToString is accepted.
            String[] coeffStrArr = coeffText.Split(new String[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<Double> coeffList = new List<Double>();

            for (int i = 0; i < coeffStrArr.Length; i++)
            {
                Double result;
                if (!Double.TryParse(coeffStrArr[i], out result))
                {
                    return null;
                }

                coeffList.Add(result);
            }

            return coeffList.ToArray();
        }

        private void _ctrlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            String _Name = (String)_ctrlFilter.SelectedItem;

            if (_Name == null)
            {
                return;
            }

            // First resets the editor to an empty, writable new-filter state, so the branches
            // below only fill in what differs.
            _Name = _Name.ToLower();
            _ctrlFilterName.Text = "";
            _ctrlFilterName.ReadOnly = false;
            _ctrlFilterCoefficients.Text = "";
            _ctrlFilterCoefficients.ReadOnly = false;
            _FilterIndex = -1;
            _btnSaveFilter.Enabled = true;

            if (_Name == "<new filter>")
            {
                _btnDeleteFilter.Enabled = false;
                return;
            }

            for (int i = 0; i < _Cfg.FirFilters.Count; i++)
            {
                // Compares lowercased names, so if names differ only by case, the first match in
                // configuration order wins.
                if (_Name == _Cfg.FirFilters[i].Name.ToLower())
                {
                    _ctrlFilterName.Text = _Cfg.FirFilters[i].Name;
                    _ctrlFilterCoefficients.Text = ArrayToString(_Cfg.FirFilters[i].Coefficients);
                    _FilterIndex = i;

                    _btnDeleteFilter.Enabled = true;
                    return;
                }
            }
        }
    }
}
