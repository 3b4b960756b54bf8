/*
 * Implements IFileService with a WinForms OpenFileDialog, disposed after each call; filter uses
 * the dialog's "Text|*.ext" pattern syntax.
 */
using System.Windows.Forms;
using VELVORA.Core.Contracts.Services;

namespace VELVORA.Core.Forms
{
    public class FileService : IFileService
    {
        public string Open(string filter)
        {
            using (var dialog = new OpenFileDialog { Filter = filter })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}
