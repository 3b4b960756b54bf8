// Stand-in for DevExpress.XtraSplashScreen and DevExpress.XtraWaitForm (DevExpress WinForms): a wait
// form shown non-modal over the form that made the manager.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManager : Component
    {
        private static Form parent;
        private static Form form;

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut)
        {
            parent = parentForm;
        }

        public int ClosingDelay { get; set; }

        /// <summary>
        /// Creates and shows the form on the calling thread, while DevExpress runs splash and wait
        /// forms on a thread of their own.
        /// </summary>
        public static void ShowForm(Type splashFormType)
        {
            CloseForm();
            form = (Form)Activator.CreateInstance(splashFormType);
            if (parent != null && parent.Visible)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(parent.Left + (parent.Width - form.Width) / 2, parent.Top + (parent.Height - form.Height) / 2);
            }
            form.Show();
            form.Refresh();
        }

        /// <summary>
        /// Closes the form at once, because ClosingDelay is stored but never read.
        /// </summary>
        public static void CloseForm()
        {
            form?.Close();
            form = null;
        }
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>A small borderless form with a frame.</summary>
    public class WaitForm : Form
    {
        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(250, 70);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
