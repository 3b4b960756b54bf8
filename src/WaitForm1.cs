/*
 * A DevExpress wait form titled DB-Admin that shows a bold heading and one line of text as two
 * labels at fixed pixel positions.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VELVORA.DBAdmin
{
    /// <summary>The wait form shown while a backup is made.</summary>
    public class WaitForm1 : DevExpress.XtraWaitForm.WaitForm
    {
        public WaitForm1()
        {
            Text = "DB-Admin";
            Controls.Add(new Label { Text = "Bitte warten...", Font = new Font(Font, FontStyle.Bold), Bounds = new Rectangle(12, 10, 226, 20) });
            Controls.Add(new Label { Text = "Die Aktion wird ausgeführt.", Bounds = new Rectangle(12, 36, 226, 20) });
        }
    }
}
