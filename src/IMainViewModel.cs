/*
 * Describes what the main window binds to: commands, the database list, the chosen .udl path and
 * backup database, check results as flags, AuftragId and the log text. Changes are announced
 * through PropertyChanged.
 */
using System.ComponentModel;
using VELVORA.Core.Commands;

namespace VELVORA.DBAdmin
{
    public interface IMainViewModel : INotifyPropertyChanged
    {
        DefaultCommand UdlChooserCommand { get; }
        DefaultCommand VerifyCommand { get; }
        DefaultCommand FkDetailsCommand { get; }
        DefaultCommand UkDetailsCommand { get; }
        DefaultCommand EmailCommand { get; }
        DefaultCommand RepairFtCommand { get; }
        DefaultCommand RepairFsCommand { get; }
        DefaultCommand MakeBackupCommand { get; }
        DefaultCommand MakeAnonymousBackupCommand { get; }
        DefaultCommand RestorePwCommand { get; }
        DefaultCommand DecompressDocumentsCommand { get; }
        DefaultCommand AbrechenCommand { get; }
        DefaultCommand RestoreAuftragCommand { get; }
        DefaultCommand AcceptUdlCommand { get; }
        DefaultCommand AcceptBackupDatabaseCommand { get; }
        DefaultCommand ClearLogCommand { get; }
        DefaultCommand ShowConnectionsCommand { get; }
        DefaultCommand RestoreDatabaseCommand { get; }
        DefaultCommand ErstelleTestumgebungCommand { get; }

        BindingList<string> Datenbanken { get; }
        bool IsUdlAccepted { get; }
        /// <summary>
        /// Each accepted flag and its Not counterpart are separate read-only members; nothing here
        /// keeps them opposite, which is left to the implementation.
        /// </summary>
        bool IsUdlNotAccepted { get; }
        bool IsBackupDatabaseAccepted { get; }
        bool IsBackupDatabaseNotAccepted { get; }
        string BackupDatenbank { get; set; }
        string UdlPath { get; set; }
        /// <summary>
        /// These result flags can be set through the interface, unlike the acceptance flags.
        /// </summary>
        bool IsForeignKeysFailed { get; set; }
        bool IsUniqueKeysFailed { get; set; }
        bool IsFileStreamFailed { get; set; }
        bool IsFullTextIndexFailed { get; set; }
        bool KeysGeprüft { get; set; }
        bool IsVerificationFailed { get; set; }
        /// <summary>
        /// Nullable, so it can also hold no value.
        /// </summary>
        int? AuftragId { get; set; }
        string LogMessage { get; }
    }
}
