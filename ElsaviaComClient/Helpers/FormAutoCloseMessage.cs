/*
 * Builds a modal message box in code, with an icon, the text and one button for each result of the
 * chosen MessageBoxButtons. A WinForms Timer closes it by itself after the given time. Show
 * returns the result of the clicked button, or None when the dialog ends without a button click on
 * a button set that has no Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// A message box that closes by itself after a timeout (result None then)
    /// </summary>
    public class FormAutoCloseMessage : Form
    {
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, int timeoutMs)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 170);

            var picture = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), Image = GetIcon(icon)?.ToBitmap() };
            var label = new Label { Text = text, Location = new Point(56, 12), Size = new Size(352, 110) };
            Controls.Add(picture);
            Controls.Add(label);

            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            for (int i = 0; i < results.Length; i++)
            {
                var btn = new Button { Text = results[i].ToString(), DialogResult = results[i], Size = new Size(80, 26) };
                // Right-aligns the row with an 88-pixel pitch: with three buttons and a width of
                // 420, x is 156, 244 and 332.
                btn.Location = new Point(ClientSize.Width - (results.Length - i) * 88, 132);
                Controls.Add(btn);
            }

            // A WinForms Timer rejects an Interval below 1, so a zero or negative timeout becomes
            // 1 ms.
            var timer = new Timer { Interval = Math.Max(1, timeoutMs) };
            // Stopped first so the tick runs only once.
            timer.Tick += (s, e) => { timer.Stop(); DialogResult = DialogResult.None; Close(); };
            timer.Start();
            var result = ShowDialog();
            timer.Stop();
            timer.Dispose();
            // Close on a modal form whose DialogResult is None yields Cancel, so Cancel is mapped
            // to None unless a Cancel button exists; with one, a timeout also returns Cancel.
            return result == DialogResult.Cancel && Array.IndexOf(results, DialogResult.Cancel) < 0 ? DialogResult.None : result;
        }

        /// <summary>
        /// MessageBoxIcon.Warning, Hand and Stop share values with Exclamation and Error, so they
        /// map here too; None gives null and an empty picture.
        /// </summary>
        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                default: return null;
            }
        }
    }
}
