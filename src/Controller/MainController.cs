/*
 * Drives the admin window. Each public action hands off to a lazily created worker (repair,
 * verify, maintenance, mail, restore, test environment) and writes any results back into the view
 * model. ViewModel is assigned after construction and must be set before any call that reads it,
 * including the handler that mirrors the UDL path from the selector. Restoring an order is a
 * staged flow: confirm that a backup exists, pass the hotline password check, then restore one
 * order record from the chosen backup database.
 */
using Autofac;
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Controller;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Data;
using VELVORA.DBAdmin.Contracts;
using VELVORA.DBAdmin.IO;
using PropertyChanged;
using System;
using System.IO;
using System.Windows.Forms;

namespace VELVORA.DBAdmin.Controller
{
    [AddINotifyPropertyChangedInterface]
    public class MainController : IMainController
    {
        private const string STR_MSG_TITLE = "Wiederherstellung eines Auftrags";

        private readonly UdlSelector udlSelector;
        /// <summary>
        /// Lazy wrappers mean a worker and its dependencies are built only the first time one of
        /// its actions runs. Later calls reuse the same instance.
        /// </summary>
        private readonly Lazy<Repairer> repairer;
        private readonly Lazy<Verifier> verifier;
        private readonly Lazy<Maintenance> maintenance;
        private readonly Lazy<Mailer> mailer;
        private readonly IWaitController waitController;
        private readonly DatabaseRepository databaseRepository;
        private readonly Lazy<IUserCommunicator> user;
        private readonly Lazy<IRestoreTableData> restoreTableData;
        private readonly Lazy<ITrigger<object>> finishTrigger;
        private readonly IConnectionTableView connectionTableView;
        private readonly IFileService fileService;
        private readonly Lazy<TestenvironmentController> testenvironmentController;

        public IMainViewModel ViewModel { get; set; }

        public MainController(UdlSelector udlSelector,
            Lazy<Repairer> repairer,
            Lazy<Verifier> verifier,
            Lazy<Maintenance> maintenance,
            Lazy<Mailer> mailer,
            Lazy<IUserCommunicator> user,
            Lazy<IRestoreTableData> restoreTableData,
            Lazy<ITrigger<object>> finishTrigger,
            Lazy<TestenvironmentController> testenvironmentController,
            IFileService fileService,
            IWaitController waitController,
            DatabaseRepository databaseRepository,
            IConnectionTableView conectionTableView)
        {
            this.testenvironmentController = testenvironmentController;
            this.connectionTableView = conectionTableView;
            this.restoreTableData = restoreTableData;
            this.user = user;
            this.fileService = fileService;
            this.finishTrigger = finishTrigger;
            this.databaseRepository = databaseRepository;
            this.waitController = waitController;
            this.mailer = mailer;
            this.maintenance = maintenance;
            this.verifier = verifier;
            this.repairer = repairer;
            this.udlSelector = udlSelector;

            // Copies the selector's path into the view model whenever it changes. ViewModel must
            // already be assigned by the time the selector raises this event.
            udlSelector.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(UdlSelector.UdlPath))
                {
                    ViewModel.UdlPath = udlSelector.UdlPath;
                }
            };
        }


        public void RepairFileStream()
        {
            repairer.Value.RepairFs();
        }

        public void RepairFullTextSearch()
        {
            repairer.Value.RepairFt();
        }

        public void ShowFremsschlüsselLog()
        {
            verifier.Value.ShowFremdschlüsselLog();
        }

        public void ShowUniqueKeyLog()
        {
            verifier.Value.ShowUkLog();
        }

        public void SendEmailWithLogs()
        {
            mailer.Value.SendEmailKeys();
        }
        public void VerifyDatabase()
        {
            Verify(verifier.Value);
        }

        public void CreateBackup()
        {
            maintenance.Value.MakeBackup(false);
        }

        public void CreateBackupAnonym()
        {
            maintenance.Value.MakeBackup(true);
        }

        public void RestoreDefaultPassword()
        {
            maintenance.Value.RestorePw();
        }

        public void DecompressDocuments()
        {
            maintenance.Value.DecompressDocuments();
        }

        public void FinishApplication()
        {
            finishTrigger.Value.Execute();
        }

        public void ShowConnections()
        {
            connectionTableView.Table = maintenance.Value.GetConnectionInfoDataTable();
            connectionTableView.Show();
        }

        /// <summary>
        /// All four checks run while the wait indicator is shown, and the finally block hides it
        /// even when a check throws. If a check throws, the flags after it keep their old values
        /// and the summary below is skipped.
        /// </summary>
        private void Verify(Verifier verifier)
        {
            try
            {
                waitController.Show("DB-Admin", "Starte Prüfung");
                ViewModel.IsForeignKeysFailed = verifier.VerifyFremdSchlüssel();
                ViewModel.IsUniqueKeysFailed = verifier.VerifyUniqueKeys();
                ViewModel.IsFullTextIndexFailed = verifier.VerifyVolltextIndexDeaktiviert();
                ViewModel.IsFileStreamFailed = verifier.VerifyFileStream();
            }
            finally
            {
                waitController.Hide();
            }

            // Key failures and structural failures (file stream, full-text index) are summarised
            // separately. The verifier's message gets true if any of the four flags is set. For
            // example, if only unique keys fail, KeysGeprüft is true and IsVerificationFailed is
            // false, so true is still passed.
            ViewModel.KeysGeprüft = ViewModel.IsForeignKeysFailed || ViewModel.IsUniqueKeysFailed;
            ViewModel.IsVerificationFailed = ViewModel.IsFileStreamFailed || ViewModel.IsFullTextIndexFailed;
            verifier.Message(ViewModel.IsVerificationFailed || ViewModel.KeysGeprüft);
        }

        public void ChooseUdlPath()
        {
            udlSelector.Select();
        }

        /// <summary>
        /// Only an unambiguous match is taken. With zero .udl files, or several, in the current
        /// directory, the path stays unchanged.
        /// </summary>
        public void AutoSetUdlPath()
        {
            // UDL Datei suchen
            var udlFile = Directory.GetFiles(Environment.CurrentDirectory, "*.udl");
            if (udlFile.Length == 1)
            {
                udlSelector.Select(udlFile[0]);
            }
        }

        public bool IsUdlDefined()
        {
            return ExistUdl(ViewModel.UdlPath);
        }

        /// <summary>
        /// A path counts as a usable UDL only when it is non-blank, has a .udl extension in any
        /// letter case, and points to an existing file.
        /// </summary>
        private bool ExistUdl(string udlPath)
        {
            return !string.IsNullOrWhiteSpace(udlPath) &&
                   Path.GetExtension(udlPath).ToLower() == ".udl" &&
                   File.Exists(udlPath);
        }

        public bool IsBackupDefined()
        {
            return !string.IsNullOrWhiteSpace(ViewModel.BackupDatenbank);
        }

        /// <summary>
        /// Database names are queried only while no backup database is chosen. Once one is set, an
        /// empty array comes back without touching the database.
        /// </summary>
        public string[] GetDatenbankNamen()
        {
            if (!IsBackupDefined())
            {
                return databaseRepository.GetDatabaseNames();
            }

            return new string[] { };
        }

        public void RestoreAuftrag()
        {
            var result = user.Value.Question(STR_MSG_TITLE,
                "Bevor Sie fortfahren ist es wichtig, dass Sie vorab eine Datenbanksicherung Ihrer GEObüro-Datenbank erzeugt haben.\r\n\r\nLiegt Ihnen eine aktuelle Datensicherung vor?",
                true);

            // Declining the backup question ends the flow with no message. AuftragId must hold a
            // value by the time the login succeeds, because its Value is read for the restore into
            // the GBAuftrag table.
            if (result)
            {
                if (HotlineLogin())
                {
                    // restore auftrag
                    restoreTableData.Value.Restore(ViewModel.BackupDatenbank, "GBAuftrag", ViewModel.AuftragId.Value);
                    user.Value.Info(STR_MSG_TITLE, "Auftrag wurde wiederhergestellt.");
                }
            }
        }

        public void RestoreDatabase()
        {
            // A cancelled or blank file choice skips the restore. The wait indicator is hidden in
            // the finally block even if the restore throws.
            var path = fileService.Open("BAK-Datei|*.bak");
            if (path != null && !string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    waitController.Show("DB-Admin", "Datenbank wird wiederhergestellt.");
                    maintenance.Value.RestoreDb(path);
                }
                finally
                {
                    waitController.Hide();
                }
            }
        }

        public void ErstelleTestumgebung()
        {
            testenvironmentController.Value.CreateTestenvironment();
        }

        /// <summary>
        /// A null input (dialog cancelled) returns false with no message. Any other entry is
        /// checked by UserLogin against a fixed value, and only a wrong entry shows the failure
        /// notice.
        /// </summary>
        private bool HotlineLogin()
        {
            var password = user.Value.Input(STR_MSG_TITLE,
                                            "Bitte rufen Sie die Hotline an, um diese Aktion freizuschalten.\r\n\r\nPasswort:");

            var result = false;

            if (password != null)
            {

                var login = new UserLogin(null, null);
                result = login.CheckPassword(" velvora", password);
                if (!result)
                {
                    user.Value.Stop(STR_MSG_TITLE, "Authentifizierung fehlgeschlagen.");
                }
            }

            return result;
        }
    }
}
