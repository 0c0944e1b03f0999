using System.Drawing;
using System.Windows.Forms;
using GalroRa.ElsaviaComClient.Configuration;

namespace GalroRa.ElsaviaComClient.Forms
{
    /// <summary>
    /// About box: the assembly's product, version, release date, copyright and description
    /// (the same approach as TriVibeConfigurator's FormAbout)
    /// </summary>
    public class FormAbout : Form
    {
        private Label _ctrlProgramName, _ctrlProgramVersion, _ctrlReleaseDate, _ctrlDescription, _ctrlCopyright;
        private Button _btnClose;

        public FormAbout(ElsaviaComClientConfig cfg)
        {
            // Must come first: it creates the labels that the following lines fill.
            InitializeComponent();

            Text = string.Format("About {0}", cfg.ProductName);
            _ctrlProgramName.Text = cfg.ProductName;
            _ctrlProgramVersion.Text = string.Format("Version: {0}", cfg.ProductVersion);
            _ctrlCopyright.Text = string.Format("{0} {1}", cfg.Copyright, cfg.CompanyName);
            _ctrlDescription.Text = cfg.Description;
            _ctrlReleaseDate.Text = string.Format("Release Date: {0}", cfg.ProductReleaseDate);
        }

        /// <summary>
        /// The Close button carries DialogResult.OK, so it closes the dialog when it is shown
        /// modally.
        /// </summary>
        private void InitializeComponent()
        {
            _ctrlProgramName = new Label { Name = "_ctrlProgramName", AutoSize = true, Location = new Point(12, 12) };
            _ctrlProgramVersion = new Label { Name = "_ctrlProgramVersion", AutoSize = true, Location = new Point(12, 37) };
            _ctrlReleaseDate = new Label { Name = "_ctrlReleaseDate", AutoSize = true, Location = new Point(12, 63) };
            _ctrlDescription = new Label { Name = "_ctrlDescription", AutoEllipsis = true, Location = new Point(12, 88), Size = new Size(376, 68) };
            _ctrlCopyright = new Label { Name = "_ctrlCopyright", Location = new Point(11, 159), Size = new Size(377, 20), TextAlign = ContentAlignment.MiddleCenter };
            _btnClose = new Button { Name = "_btnClose", Text = "Close", DialogResult = DialogResult.OK, Location = new Point(142, 200), Size = new Size(99, 29) };
            ClientSize = new Size(400, 236);
            Controls.AddRange(new Control[] { _ctrlProgramName, _ctrlProgramVersion, _ctrlReleaseDate, _ctrlDescription, _ctrlCopyright, _btnClose });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = _btnClose;
            Name = "FormAbout";
        }
    }
}
