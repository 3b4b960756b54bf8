using System;
using System.IO;
using System.Windows.Forms;

namespace VELVORA.DBAdmin.IO
{
    public class FolderCopyFactory
    {
        /// <summary>The chosen folder, or null when the dialog is cancelled.</summary>
        public string GetNewPathFromUser()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        public void CopyDir(string source, string target, bool recursive)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            if (recursive)
            {
                foreach (var directory in Directory.GetDirectories(source))
                {
                    CopyDir(directory, Path.Combine(target, Path.GetFileName(directory)), true);
                }
            }
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        /// <summary>The file of that name in the program's folder (the working directory).</summary>
        public string GetLocalFilePath(string name)
        {
            return Path.Combine(Environment.CurrentDirectory, name);
        }

        /// <summary>Reads text; the byte order mark picks the encoding (.udl files are UTF-16).</summary>
        public string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
