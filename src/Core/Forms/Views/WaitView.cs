/*
 * Implements IWaitController with one plain Form at a time, shown without blocking the calling
 * thread. Show first closes any earlier window. Hide closes and forgets it, so a repeated Hide
 * does nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using VELVORA.Core.Contracts.Controller;

namespace VELVORA.Core.Forms.Views
{
    /// <summary>A small non-modal wait window, centered on ParentForm while that is shown.</summary>
    public class WaitView : IWaitController
    {
        private Form form;

        /// <summary>
        /// The window to center on; on each Show it is used only if it is not disposed and is
        /// visible.
        /// </summary>
        public static Form ParentForm { get; set; }

        public void Show(string caption, string description)
        {
            Hide();
            form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedToolWindow, ControlBox = false, ShowInTaskbar = false, ClientSize = new Size(260, 60) };
            form.Controls.Add(new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var parent = ParentForm;
            if (parent != null && !parent.IsDisposed && parent.Visible)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(parent.Left + (parent.Width - form.Width) / 2, parent.Top + (parent.Height - form.Height) / 2);
            }
            else
            {
                form.StartPosition = FormStartPosition.CenterScreen;
            }
            form.Show();
            // Refresh paints the window at once; a caller busy on the UI thread would otherwise
            // leave it blank.
            form.Refresh();
        }

        public void Hide()
        {
            form?.Close();
            form = null;
        }
    }
}
