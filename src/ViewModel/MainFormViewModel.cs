/*
 * Holds the main form's bindable state: the .udl path, database names, an order id, log text and
 * the backup database.
 */
using DBAdmin.Properties;
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;
using VELVORA.DBAdmin.Controller;
using VELVORA.DBAdmin.IO;
using VELVORA.GEObüro.DAL;
using VELVORA.GEObüro.IO;
using PropertyChanged;

namespace VELVORA.DBAdmin.ViewModel
{
    /// <summary>
    /// The PropertyChanged weaver adds INotifyPropertyChanged to this class, so each auto-property
    /// setter raises a change notification.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class MainFormViewModel
    {
        private DatabaseVerifier databaseVerifier;
        private IUserCommunicator userCommunicator;
        private IDbConnector connector;
        private string databaseName = "";
        /// <summary>
        /// Icons are read from the embedded resources as byte arrays when the instance is created.
        /// </summary>
        private readonly byte[] verifyIcon = Resources.magnifier;
        private readonly byte[] errorIcon = Resources.exclamation;
        private readonly byte[] okIcon = Resources.tick;

        public string UdlPath { get; set; } = "";

        public string Datenbanken { get; set; } = "";

        public int AuftragId { get; set; } = 0;

        public string LogMessage { get; set; } = "";

        public string BackupDatenbank { get; set; } = "";

        public MainFormViewModel()
        {
        }
    }
}
