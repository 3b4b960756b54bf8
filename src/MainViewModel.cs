/*
 * Holds the state of the database administration window and exposes it to the view through
 * property change notifications and commands. The constructor hands the view model to the
 * controller, which does the actual work and writes results back through the public setters and
 * through Execute, which appends log lines. Most commands can run only after the UDL file has been
 * accepted. Whenever a value their CanExecute reads changes, the matching group of commands is
 * told to re-query. Accepting the UDL also loads the database names, and setting a backup database
 * passes its name on to the backup connector.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using VELVORA.Core.Commands;
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Services;
using VELVORA.DBAdmin.Controller;

namespace VELVORA.DBAdmin
{
    public class MainViewModel : IMainViewModel, ITrigger<string>, INotifyPropertyChanged
    {
        private readonly IMainController mainController;
        /// <summary>
        /// Resolved only on first use, so the user communicator is created only when an error has
        /// to be shown.
        /// </summary>
        private readonly Lazy<IUserCommunicator> user;
        private BindingList<string> datenbanken = new BindingList<string>();
        private bool isUdlAccepted;
        private bool isBackupDatabaseAccepted;
        private string backupDatenbank;
        private string udlPath;
        private bool isForeignKeysFailed;
        private bool isUniqueKeysFailed;
        private bool isFileStreamFailed;
        private bool isFullTextIndexFailed;
        private bool keysGeprueft;
        private bool isVerificationFailed;
        /// <summary>
        /// Starts empty, so the first Execute call yields a log that begins with a line break.
        /// </summary>
        private string logMessage = string.Empty;
        private bool isBackupDatenbankDefined;
        /// <summary>
        /// Null means no Auftrag is set; IsAuftragDefined and the restore and clear-log commands
        /// depend on it.
        /// </summary>
        private int? auftragId = null;

        public MainViewModel(IMainController mainController, IExceptionHandler exceptionHandler, Lazy<IUserCommunicator> user)
        {
            this.user = user;
            this.mainController = mainController;
            // Assigned before any controller call below, so those calls already find this view
            // model set.
            this.mainController.ViewModel = this;

            this.mainController.AutoSetUdlPath();

            UdlChooserCommand = new DefaultCommand(o => this.mainController.ChooseUdlPath());
            // Acceptance copies whatever the controller currently reports about the UDL path;
            // accepting with no path sets it back to false.
            AcceptUdlCommand = new DefaultCommand(o => IsUdlAccepted = IsUdlPathDefined);
            AbrechenCommand = new DefaultCommand(o => this.mainController.FinishApplication());

            // The handler is stored on the static DefaultCommand<object>, so it is shared
            // process-wide rather than set per command.
            DefaultCommand<object>.DefaultExecuteExceptionHandler = exceptionHandler.HandleException;
            VerifyCommand = new DefaultCommand(o =>
            {
                this.mainController.VerifyDatabase();
                // Verification can change the failure flags, so the dependent commands re-query
                // CanExecute afterwards.
                RaiseForReparierenCanExecuteChanged();
            }, o => IsUdlAccepted);
            RepairFsCommand = new DefaultCommand(
                o => this.mainController.RepairFileStream(),
                o => IsUdlAccepted && IsFileStreamFailed
                );
            RepairFtCommand = new DefaultCommand(
                o => this.mainController.RepairFullTextSearch(),
                o => IsUdlAccepted && IsFullTextIndexFailed
                );

            // Once a repair command reports Executed, its failure flag is cleared and the group
            // re-queries, so that repair button disables itself.
            RepairFsCommand.Executed += (_, __) => { IsFileStreamFailed = false; RaiseForReparierenCanExecuteChanged(); };
            RepairFtCommand.Executed += (_, __) => { IsFullTextIndexFailed = false; RaiseForReparierenCanExecuteChanged(); };

            FkDetailsCommand = new DefaultCommand(o => this.mainController.ShowFremsschlüsselLog(), o => IsUdlAccepted && IsForeignKeysFailed);
            UkDetailsCommand = new DefaultCommand(o => this.mainController.ShowUniqueKeyLog(), o => IsUdlAccepted && IsUniqueKeysFailed);
            // E-mailing the logs is offered only when at least one key check has failed.
            EmailCommand = new DefaultCommand(o => this.mainController.SendEmailWithLogs(), o => IsUdlAccepted && (IsForeignKeysFailed || IsUniqueKeysFailed));

            MakeBackupCommand = new DefaultCommand(o => this.mainController.CreateBackup(), o => IsUdlAccepted);
            MakeAnonymousBackupCommand = new DefaultCommand(o => this.mainController.CreateBackupAnonym(), o => IsUdlAccepted);
            RestorePwCommand = new DefaultCommand(o => this.mainController.RestoreDefaultPassword(), o => IsUdlAccepted);
            DecompressDocumentsCommand = new DefaultCommand(o => this.mainController.DecompressDocuments(), o => IsUdlAccepted);

            ShowConnectionsCommand = new DefaultCommand(o => this.mainController.ShowConnections());
            ErstelleTestumgebungCommand = new DefaultCommand(o => this.mainController.ErstelleTestumgebung());

            // These three depend on AuftragId or the backup database rather than on UDL
            // acceptance.
            RestoreAuftragCommand = new DefaultCommand(o => this.mainController.RestoreAuftrag(), o => IsAuftragDefined);
            AcceptBackupDatabaseCommand = new DefaultCommand(o => IsBackupDatabaseAccepted = true, o => IsBackupDatenbankDefined);
            ClearLogCommand = new DefaultCommand(o => LogMessage = string.Empty, o => IsAuftragDefined);

            // Has no CanExecute condition, so it stays available before a UDL is accepted.
            RestoreDatabaseCommand = new DefaultCommand(o => this.mainController.RestoreDatabase());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters can call this
        /// without arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Refreshes the commands that read IsAuftragDefined or IsBackupDatenbankDefined.
        /// </summary>
        private void RaiseForWiederherstellenCanExecuteChanged()
        {
            RestoreAuftragCommand.RaiseCanExecuteChanged();
            AcceptBackupDatabaseCommand.RaiseCanExecuteChanged();
            ClearLogCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes the commands whose CanExecute reads UDL acceptance together with the
        /// verification failure flags.
        /// </summary>
        private void RaiseForReparierenCanExecuteChanged()
        {
            VerifyCommand.RaiseCanExecuteChanged();
            RepairFsCommand.RaiseCanExecuteChanged();
            RepairFtCommand.RaiseCanExecuteChanged();
            EmailCommand.RaiseCanExecuteChanged();
            FkDetailsCommand.RaiseCanExecuteChanged();
            UkDetailsCommand.RaiseCanExecuteChanged();
        }

        private void RaiseForAdministrationCanExecuteChanged()
        {
            MakeBackupCommand.RaiseCanExecuteChanged();
            MakeAnonymousBackupCommand.RaiseCanExecuteChanged();
            RestorePwCommand.RaiseCanExecuteChanged();
            DecompressDocumentsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A subset of the group above, for AuftragId changes, which do not affect
        /// AcceptBackupDatabaseCommand.
        /// </summary>
        private void RaiseForRestoreAuftragCanExecuteChanged()
        {
            RestoreAuftragCommand.RaiseCanExecuteChanged();
            ClearLogCommand.RaiseCanExecuteChanged();
        }

        public DefaultCommand UdlChooserCommand { get; }
        public DefaultCommand VerifyCommand { get; }
        public DefaultCommand FkDetailsCommand { get; }
        public DefaultCommand UkDetailsCommand { get; }
        public DefaultCommand EmailCommand { get; }
        public DefaultCommand RepairFtCommand { get; }
        public DefaultCommand RepairFsCommand { get; }
        public DefaultCommand MakeBackupCommand { get; }
        public DefaultCommand MakeAnonymousBackupCommand { get; }
        public DefaultCommand RestorePwCommand { get; }
        public DefaultCommand DecompressDocumentsCommand { get; }
        public DefaultCommand AbrechenCommand { get; }
        public DefaultCommand RestoreAuftragCommand { get; }
        public DefaultCommand AcceptUdlCommand { get; }
        public DefaultCommand AcceptBackupDatabaseCommand { get; }
        public DefaultCommand ClearLogCommand { get; }
        public DefaultCommand ShowConnectionsCommand { get; }
        public DefaultCommand RestoreDatabaseCommand { get; }
        public DefaultCommand ErstelleTestumgebungCommand { get; }

        public BindingList<string> Datenbanken
        {
            get => datenbanken;
            private set
            {
                if (Equals(datenbanken, value)) return;
                datenbanken = value;
                OnPropertyChanged();
            }
        }

        public bool IsUdlAccepted
        {
            get => isUdlAccepted;
            private set
            {
                // The derived properties are announced and the database list and command states
                // are refreshed before the property itself is announced.
                if (isUdlAccepted == value) return;
                isUdlAccepted = value;
                OnPropertyChanged(nameof(IsUdlNotAccepted));
                OnPropertyChanged(nameof(IsBackupDatabaseNotAccepted));
                OnIsUdlAcceptedChanged();
                OnPropertyChanged();
                
            }
        }

        public bool IsUdlNotAccepted => !IsUdlAccepted;

        public bool IsBackupDatabaseAccepted
        {
            get => isBackupDatabaseAccepted;
            private set
            {
                if (isBackupDatabaseAccepted == value) return;
                isBackupDatabaseAccepted = value;
                OnPropertyChanged(nameof(IsBackupDatabaseNotAccepted));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only while a UDL is accepted and no backup database has been accepted yet; with no
        /// accepted UDL it is false whatever the backup state.
        /// </summary>
        public bool IsBackupDatabaseNotAccepted => !IsBackupDatabaseAccepted && IsUdlAccepted;

        public string BackupDatenbank
        {
            get => backupDatenbank;
            set
            {
                if (string.Equals(backupDatenbank, value, StringComparison.Ordinal)) return;
                backupDatenbank = value;
                OnBackupDatenbankChanged();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Asks the controller on every read instead of looking at udlPath, which is why the
        /// UdlPath setter announces both derived properties.
        /// </summary>
        public bool IsUdlPathDefined => mainController.IsUdlDefined();

        public bool IsUdlPathNotDefined => !IsUdlPathDefined;

        public string UdlPath
        {
            get => udlPath;
            set
            {
                if (string.Equals(udlPath, value, StringComparison.Ordinal)) return;
                udlPath = value;
                OnPropertyChanged(nameof(IsUdlPathDefined));
                OnPropertyChanged(nameof(IsUdlPathNotDefined));
                OnPropertyChanged();
            }
        }

        public bool IsForeignKeysFailed
        {
            get => isForeignKeysFailed;
            set
            {
                if (isForeignKeysFailed == value) return;
                isForeignKeysFailed = value;
                OnPropertyChanged();
            }
        }

        public bool IsUniqueKeysFailed
        {
            get => isUniqueKeysFailed;
            set
            {
                if (isUniqueKeysFailed == value) return;
                isUniqueKeysFailed = value;
                OnPropertyChanged();
            }
        }

        public bool IsFileStreamFailed
        {
            get => isFileStreamFailed;
            set
            {
                if (isFileStreamFailed == value) return;
                isFileStreamFailed = value;
                OnPropertyChanged();
            }
        }

        public bool IsFullTextIndexFailed
        {
            get => isFullTextIndexFailed;
            set
            {
                if (isFullTextIndexFailed == value) return;
                isFullTextIndexFailed = value;
                OnPropertyChanged();
            }
        }

        public bool KeysGeprüft
        {
            get => keysGeprueft;
            set
            {
                if (keysGeprueft == value) return;
                keysGeprueft = value;
                OnPropertyChanged();
            }
        }

        public bool IsVerificationFailed
        {
            get => isVerificationFailed;
            set
            {
                if (isVerificationFailed == value) return;
                isVerificationFailed = value;
                OnPropertyChanged();
            }
        }

        public bool IsBackupDatenbankDefined
        {
            get => isBackupDatenbankDefined;
            private set
            {
                if (isBackupDatenbankDefined == value) return;
                isBackupDatenbankDefined = value;
                OnPropertyChanged(nameof(IsAuftragDefined));
                OnPropertyChanged();
            }
        }

        public int? AuftragId
        {
            get => auftragId;
            set
            {
                // Nullable comparison, so setting null when the value is already null raises
                // nothing.
                if (auftragId == value) return;
                auftragId = value;
                OnPropertyChanged(nameof(IsAuftragDefined));
                OnAuftragIdChanged();
                OnPropertyChanged();
            }
        }

        public bool IsAuftragDefined => AuftragId != null;

        public string LogMessage
        {
            get => logMessage;
            private set
            {
                if (string.Equals(logMessage ,value, StringComparison.Ordinal)) return;
                logMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Command states are refreshed whether acceptance was granted or withdrawn; only
        /// acceptance reloads the database list.
        /// </summary>
        private void OnIsUdlAcceptedChanged()
        {
            if (IsUdlAccepted)
            {
                // Cleared first so that accepting again does not duplicate entries.
                Datenbanken.Clear();
                try
                {
                    foreach (var dbName in mainController.GetDatenbankNamen())
                    {
                        Datenbanken.Add(dbName);
                    }
                }
                catch (Exception e)
                {
                    user.Value.Error("Udl-Datei", "Die Datenbank konnte nicht geöffnet werden. Möglicherweise ist die UDL-Datei defekt.", e);
                    // A failure to read the names shows the error and then ends the process with
                    // exit code 0.
                    Environment.Exit(0);
                }
                
            }
            RaiseForReparierenCanExecuteChanged();
            RaiseForAdministrationCanExecuteChanged();
            RaiseForWiederherstellenCanExecuteChanged();
        }

        private void OnBackupDatenbankChanged()
        {
            IsBackupDatenbankDefined = mainController.IsBackupDefined();
            // The name goes into a static setting on BackupDbConnector, so every user of that
            // connector sees it.
            Data.BackupDbConnector.DatabaseName = BackupDatenbank;
            RaiseForWiederherstellenCanExecuteChanged();
        }

        private void OnAuftragIdChanged()
        {
            RaiseForRestoreAuftragCanExecuteChanged();
        }


        /// <summary>
        /// Each call appends a line break and then the arguments one per line; for example,
        /// Execute("a", "b") on an empty log gives newline, a, newline, b.
        /// </summary>
        public void Execute(params string[] args)
        {
            LogMessage += Environment.NewLine + string.Join(Environment.NewLine, args);
        }
    }
}
