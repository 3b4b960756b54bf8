using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace VELVORA.Core.Forms.Editors
{
    /// <summary>Holds the editor for the rows of TabellenName; WrapperControlEditorAttacher fills it.</summary>
    public class EditorWrapperControl : UserControl
    {
        public EditorWrapperControl()
        {
            Edit = new LookUpEdit { Dock = DockStyle.Fill };
            Controls.Add(Edit);
        }

        public string TabellenName { get; set; }
        public LookUpEdit Edit { get; }
    }
}
