/*
 * Builds every message and input dialog at runtime through one Show method. Each public method
 * picks an icon, an optional TextBox and the DialogResult values for the buttons, then maps the
 * returned DialogResult to its own result type. Show lays everything out, sizes the form to fit
 * and shows it modally, owned by the constructor's window when there is one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VELVORA.Core.Contracts;

namespace VELVORA.Core.Forms
{
    /// <summary>
    /// Messages and input in small modal dialogs. Each dialog is a Form (in Application.OpenForms)
    /// whose buttons carry their DialogResult, so a click on one answers it.
    /// </summary>
    public class UserCommunicator : IUserCommunicator
    {
        private readonly IWin32Window owner;

        public UserCommunicator(IWin32Window owner)
        {
            this.owner = owner;
        }

        public void Error(string title, string message, Exception exception = null)
        {
            Show(title, message, SystemIcons.Error, null, 0, DialogResult.OK);
        }

        public void Info(string title, string message)
        {
            Show(title, message, SystemIcons.Information, null, 0, DialogResult.OK);
        }

        public void Stop(string title, string message)
        {
            Show(title, message, SystemIcons.Hand, null, 0, DialogResult.OK);
        }

        public bool Question(string title, string message, bool defaultYes = false)
        {
            // Button index 0 is Yes and index 1 is No, so defaultYes chooses which one Enter
            // answers.
            return Show(title, message, SystemIcons.Question, null, defaultYes ? 0 : 1, DialogResult.Yes, DialogResult.No) == DialogResult.Yes;
        }

        public bool? QuestionCancel(string title, string message)
        {
            var result = Show(title, message, SystemIcons.Question, null, 0, DialogResult.Yes, DialogResult.No, DialogResult.Cancel);
            // Escape also gives Cancel because the last button is the CancelButton, and closing
            // the window gives Cancel too.
            return result == DialogResult.Cancel ? (bool?)null : result == DialogResult.Yes;
        }

        public string Input(string title, string message)
        {
            var textBox = new TextBox();
            return Show(title, message, null, textBox, 0, DialogResult.OK, DialogResult.Cancel) == DialogResult.OK ? textBox.Text : null;
        }

        /// <summary>The last button also answers Escape; defaultButton answers Enter.</summary>
        private DialogResult Show(string title, string message, Icon icon, TextBox input, int defaultButton, params DialogResult[] results)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                // Content starts right of the 32-pixel icon at x 60, or at the 12-pixel margin
                // when there is no icon.
                var x = icon == null ? 12 : 60;
                // Measures the message wrapped to at most 420 pixels wide; this sets the label's
                // size.
                var text = TextRenderer.MeasureText(message, form.Font, new Size(420, 0), TextFormatFlags.WordBreak);
                if (icon != null)
                {
                    form.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Bounds = new Rectangle(12, 12, 32, 32) });
                }
                form.Controls.Add(new Label { Text = message, Bounds = new Rectangle(x, 12, text.Width + 4, text.Height + 4) });
                // Takes the larger of the content width plus margins (at least 260 with input) and
                // the button row at 90 per button. For example, an icon, 300-pixel text and two
                // buttons give max(60+300+16, 192) = 376.
                var width = Math.Max(x + Math.Max(text.Width, input == null ? 0 : 260) + 16, results.Length * 90 + 12);
                // Input or buttons go below the icon (at least y 56) or below the text, whichever
                // ends lower.
                var y = Math.Max(56, text.Height + 28);
                if (input != null)
                {
                    input.Bounds = new Rectangle(x, y, width - x - 12, 22);
                    form.Controls.Add(input);
                    y += 34;
                }
                Button button = null;
                for (var i = 0; i < results.Length; i++)
                {
                    // Buttons are right-aligned 90 pixels apart: button i of n starts at width -
                    // (n - i) * 90, so the last one ends 10 pixels from the edge.
                    button = new Button { Text = Caption(results[i]), DialogResult = results[i], Bounds = new Rectangle(width - (results.Length - i) * 90, y, 80, 26) };
                    form.Controls.Add(button);
                    if (i == defaultButton)
                    {
                        form.AcceptButton = button;
                        // Focus goes to the text box when there is one, while Enter still answers
                        // the default button.
                        form.ActiveControl = (Control)input ?? button;
                    }
                }
                form.CancelButton = button;
                form.ClientSize = new Size(width, y + 38);
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }

        private static string Caption(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Yes: return "Ja";
                case DialogResult.No: return "Nein";
                case DialogResult.Cancel: return "Abbrechen";
                default: return "OK";
            }
        }
    }
}
