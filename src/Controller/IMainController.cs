/*
 * Declares the operations of the main DBAdmin window: choosing the .udl connection file, listing
 * database names, checks and repairs, logs, backups and restores, password reset, document
 * decompression, showing connections and finishing the application.
 */
namespace VELVORA.DBAdmin.Controller
{
    public interface IMainController
    {
        IMainViewModel ViewModel { get; set; }

        void AutoSetUdlPath();
        void ChooseUdlPath();
        bool IsUdlDefined();
        bool IsBackupDefined();
        string[] GetDatenbankNamen();
        void VerifyDatabase();
        void RepairFileStream();
        void RepairFullTextSearch();
        void ShowFremsschlüsselLog();
        void ShowUniqueKeyLog();
        void SendEmailWithLogs();
        void CreateBackup();
        void CreateBackupAnonym();
        void RestoreDefaultPassword();
        void DecompressDocuments();
        void ShowConnections();
        void ErstelleTestumgebung();
        void RestoreAuftrag();
        void RestoreDatabase();
        void FinishApplication();
    }
}
