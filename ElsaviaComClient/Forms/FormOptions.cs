/*
 * Lets the user edit an ElsaviaComClientConfig in a modal dialog. OnLoad copies its units, view,
 * logging and filtering settings into the controls, and OK_OnClick writes them back and calls
 * Save. The Filtering tab keeps the low- and high-pass filters mutually exclusive and enables each
 * list only while its checkbox is ticked. Both filter lists start with an "Add new FIR file ..."
 * entry at index 0. Choosing that entry, or pressing the FIR Filters button, opens FormFilters on
 * the same config and then rebuilds the lists from _Cfg.FirFilters.
 */
using System;
using System.Windows.Forms;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComSignalProcessing;

#pragma warning disable CA1416

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormOptions : Form
    {
        /// <summary>
        /// Settings object read in OnLoad and written by OK_OnClick and
        /// FirFilter_SelectedIndexChanged, and passed on to FormFilters.
        /// </summary>
        private ElsaviaComClientConfig _Cfg;

        public FormOptions(ElsaviaComClientConfig Cfg)
        {
            InitializeComponent();
            _Cfg = Cfg;
        }

        /// <summary>
        /// Index 0 selects the Common tab and 1 the Filtering tab, in the order the pages were
        /// added to _ctrlTabs.
        /// </summary>
        public void SetPageIndex(int index)
        {
            _ctrlTabs.SelectedIndex = index;
        }
        
        private void OnLoad(object sender, EventArgs e)
        {
            // Both boxes are cleared first so that only the matching radio button ends up checked;
            // any other Units value throws instead of showing neither.
            _ctrlUnitsEnglish.Checked = false;
            _ctrlUnitsMetric.Checked = false;

            if (_Cfg.Units == Units.English)
            {
                _ctrlUnitsEnglish.Checked = true;
            }
            else if (_Cfg.Units == Units.Metric)
            {
                _ctrlUnitsMetric.Checked = true;
            }
            else
            {
                throw new InvalidOperationException("Units value has unknown state");
            }
            
            _ctrlHideDisplacementsView.Checked = _Cfg.HideDisplacementViewes;
            _ctrlLogToFile.Checked = _Cfg.LogToFile;
            _ctrlLogFilePath.Text = _Cfg.LogFilePath;
            _ctrlShowGValueRawData.Checked = _Cfg.ShowGValueRawData;
            _ctrlShowFilteredRawCharts.Checked = _Cfg.ShowFilteredRawCharts;
            
            UpdateFiltersSection();

        }

        /// <summary>
        /// The combo boxes are disabled first because each enable checkbox's CheckedChanged handler
        /// runs only when Checked actually changes. A setting that stays false leaves its list
        /// disabled, while one that becomes true fires the handler, which enables the list.
        /// </summary>
        private void UpdateFiltersSection()
        {
            // temporary disable all
            _ctrlDecimationSamples.Enabled = false;
            _ctrlLowPassFilter.Enabled = false;
            _ctrlHighPassFilter.Enabled = false;
            _ctrlWindowFunctions.Enabled = false;

            // low pass
            _ctrlEnableLowPassFilter.Checked = _Cfg.EnableLowPassFilter;

            _ctrlEnableHighPassFilter.Checked = _Cfg.EnableHighPassFilter;
            _ctrlEnableDecimation.Checked = _Cfg.EnableDecimation;
            _ctrlEnableWindowFunc.Checked = _Cfg.EnableWindowFunction;
            _ctrlWindowFunctions.SelectedItem = _Cfg.WindowFunctionName;

            // Fixed decimation sizes from 512 to 8192 are stored as ints; OK_OnClick reads the
            // chosen one back through ToString and int.Parse.
            _ctrlDecimationSamples.Items.Clear();
            _ctrlDecimationSamples.Items.Add(512);
            _ctrlDecimationSamples.Items.Add(1024);
            _ctrlDecimationSamples.Items.Add(2048);
            _ctrlDecimationSamples.Items.Add(4096);
            _ctrlDecimationSamples.Items.Add(8192);

            _ctrlDecimationSamples.SelectedItem = _Cfg.DecimationSamples;

            RefreshFirFilters();

        }

        /// <summary>
        /// Runs before the dialog closes with the OK result set on the button in the designer;
        /// Cancel closes without running this method.
        /// </summary>
        private void OK_OnClick(object sender, EventArgs e)
        {
            if (_ctrlUnitsEnglish.Checked)
            {
                _Cfg.Units = Units.English;
            }
            else if (_ctrlUnitsMetric.Checked)
            {
                _Cfg.Units = Units.Metric;
            }
            else
            {
                throw new InvalidOperationException("Units value has unknown state");
            }

            _Cfg.HideDisplacementViewes = _ctrlHideDisplacementsView.Checked;
            _Cfg.LogToFile = _ctrlLogToFile.Checked;
            _Cfg.LogFilePath = _ctrlLogFilePath.Text;
            _Cfg.ShowGValueRawData = _ctrlShowGValueRawData.Checked;

            _Cfg.EnableDecimation = _ctrlEnableDecimation.Checked;
            // Expects an item selected in both lists; a null SelectedItem throws here.
            _Cfg.DecimationSamples = int.Parse(_ctrlDecimationSamples.SelectedItem.ToString());
            _Cfg.EnableWindowFunction = _ctrlEnableWindowFunc.Checked;
            _Cfg.WindowFunctionName = _ctrlWindowFunctions.SelectedItem.ToString();

            _Cfg.EnableLowPassFilter = _ctrlEnableLowPassFilter.Checked;

            _Cfg.LowPassFilterName = _ctrlLowPassFilter.Text;

            _Cfg.EnableHighPassFilter = _ctrlEnableHighPassFilter.Checked;

            _Cfg.HighPassFilterName = _ctrlHighPassFilter.Text;

            _Cfg.ShowFilteredRawCharts = _ctrlShowFilteredRawCharts.Checked;

            _Cfg.Save();
        }

        /// <summary>
        /// Index 0 must stay the add-new entry, because FirFilter_SelectedIndexChanged treats that
        /// index as a request to add a filter; the filter names follow in _Cfg.FirFilters order.
        /// </summary>
        private void RefreshFirFilters()
        {
            _ctrlLowPassFilter.Items.Clear();
            _ctrlHighPassFilter.Items.Clear();

            _ctrlLowPassFilter.Items.Add("Add new FIR file ...");
            _ctrlHighPassFilter.Items.Add("Add new FIR file ...");

            foreach (FirFilterInfo info in _Cfg.FirFilters)
            {
                _ctrlLowPassFilter.Items.Add(info.Name);
                _ctrlHighPassFilter.Items.Add(info.Name);
            }

            // Selecting a stored name that is in the list moves the selection to index 1 or
            // higher, so the handler does not open the add dialog again.
            if (_Cfg.LowPassFilterName != null)
            {
                _ctrlLowPassFilter.SelectedItem = _Cfg.LowPassFilterName;
            }
            if (_Cfg.HighPassFilterName != null)
            {
                _ctrlHighPassFilter.SelectedItem = _Cfg.HighPassFilterName;
            }
        }

        private void EnableLowFilter_OnCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the other box raises its own CheckedChanged, which disables its list. For
            // example, ticking low pass while high pass is ticked leaves only the low-pass list
            // enabled.
            if (_ctrlEnableLowPassFilter.Checked && _ctrlEnableHighPassFilter.Checked)
            {
                _ctrlEnableHighPassFilter.Checked = false;
            }
            _ctrlLowPassFilter.Enabled = _ctrlEnableLowPassFilter.Checked;
        }

        private void EnableHighFilter_OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ctrlEnableLowPassFilter.Checked && _ctrlEnableHighPassFilter.Checked)
            {
                _ctrlEnableLowPassFilter.Checked = false;
            }
            _ctrlHighPassFilter.Enabled = _ctrlEnableHighPassFilter.Checked;
        }

        private void EnableDecimation_OnCheckedChanged(object sender, EventArgs e)
        {
            _ctrlDecimationSamples.Enabled = _ctrlEnableDecimation.Checked;
        }

        private void EnableWindowFunction_OnCheckedChanged(object sender, EventArgs e)
        {
            _ctrlWindowFunctions.Enabled = _ctrlEnableWindowFunc.Checked;
        }


        private void EditFiltersClick(object sender, EventArgs e)
        {
            FormFilters dlgFilters = new FormFilters(_Cfg);
            // The lists are rebuilt only when FormFilters returns OK.
            if (dlgFilters.ShowDialog() == DialogResult.OK)
            {
                RefreshFirFilters();
            }
        }

        private void FirFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // On OK, the new filter's name is stored in _Cfg for whichever list raised the event,
            // and the rebuild below then selects it. The rebuild also runs on cancel.
            if ((sender as ComboBox).SelectedIndex == 0)
            {
                FormFilters dlgFilters = new FormFilters(_Cfg);
                dlgFilters.AddingNewFilter();

                if (dlgFilters.ShowDialog() == DialogResult.OK)
                {
                    if (sender == _ctrlLowPassFilter)
                    {
                        _Cfg.LowPassFilterName = dlgFilters.ReturnFilterName;
                    }
                    else
                    {
                        _Cfg.HighPassFilterName = dlgFilters.ReturnFilterName;
                    }
                }
                RefreshFirFilters();
            }
        }

        private void _btnSetLogpath_Click(object sender, EventArgs e)
        {
            // The log path box is read-only, so this folder picker, seeded with the current path,
            // is the only way the path changes in this dialog.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = "Please choose log to file path:";
            dlg.SelectedPath = _ctrlLogFilePath.Text;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _ctrlLogFilePath.Text = dlg.SelectedPath;
            }
        }
    }
}
