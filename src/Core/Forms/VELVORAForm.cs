using DevExpress.XtraEditors;

namespace VELVORA.Core.Forms
{
    /// <summary>Base of the program's windows.</summary>
    public class VELVORAForm : XtraForm
    {
    }
}
