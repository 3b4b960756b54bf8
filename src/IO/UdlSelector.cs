/*
 * Keeps the chosen .udl path and hands it to the shared connector. Both Select overloads end in
 * the same two assignments; the parameterless one first asks the user through a file dialog.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PropertyChanged;
using VELVORA.Core.Contracts.Data;

namespace VELVORA.DBAdmin.IO
{
    /// <summary>
    /// Holds the chosen .udl file and points the program's connector at it. Fody raises
    /// PropertyChanged for UdlPath.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class UdlSelector : INotifyPropertyChanged
    {
        private readonly IDbConnector connector;

        public UdlSelector(IDbConnector connector)
        {
            this.connector = connector;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string UdlPath { get; private set; }

        public void Select()
        {
            using (var dialog = new OpenFileDialog { Filter = "UDL-Datei|*.udl" })
            {
                // Cancelling leaves the connector and UdlPath unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Select(dialog.FileName);
                }
            }
        }

        public void Select(string path)
        {
            // The connector is set first, so PropertyChanged handlers for UdlPath already find it
            // pointing at the new file.
            connector.UDLFile = path;
            UdlPath = path;
        }
    }
}
