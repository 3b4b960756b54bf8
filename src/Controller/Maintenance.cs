/*
 * Runs maintenance tasks against the connected database: backups with or without file stream and
 * optional anonymisation, restoring a backup under a new timestamped name, restoring the default
 * password, decompressing documents and listing current connections. A backup follows a fixed
 * sequence: server check, file-stream question, target folder, creation, then an optional zip
 * upload and a mail carrying the upload URL. Every step reports through the user communicator and
 * runs its SQL through the injected connector.
 */
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.Core.Data.Queries;
using VELVORA.Core.IO;
using VELVORA.DBAdmin.IO;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace VELVORA.DBAdmin.Controller
{
    public class Maintenance
    {
        private DatabaseBackup databaseBackup;
        private DatabaseKomprimierer databaseKomprimierer;
        private DatabaseDocumentSigner databaseDocumentSigner;
        private DatabaseAnonymisierer databaseAnonymisierer;
        private Mailer mailer;
        private readonly IUserCommunicator userCommunicator;
        private readonly IDbConnector connector;

        public Maintenance(DatabaseBackup databaseBackup,
            DatabaseKomprimierer databaseKomprimierer,
            DatabaseDocumentSigner databaseDocumentSigner,
            DatabaseAnonymisierer databaseAnonymisierer,
            Mailer mailer,
            IUserCommunicator userCommunicator,
            IDbConnector connector)
        {
            this.connector = connector;
            this.userCommunicator = userCommunicator;
            this.databaseBackup = databaseBackup;
            this.databaseKomprimierer = databaseKomprimierer;
            this.databaseDocumentSigner = databaseDocumentSigner;
            this.databaseAnonymisierer = databaseAnonymisierer;
            this.mailer = mailer;
        }

        public void MakeBackup(bool anonym)
        {
            // The server's reported machine name must equal this machine's name. Otherwise an
            // error is shown and no backup is made.
            if (!IsLocal())
            {
                userCommunicator.Error("Backup-Datei der Datenbank erstellen", "Die Backup-Datei kann nur am Server erstellt werden.");
                return;
            }

            // Cancel on this three-way question yields null and aborts the backup. Yes or No
            // decides whether the file stream is included.
            var withFs = userCommunicator.QuestionCancel("Backup-Datei der Datenbank erstellen", "Soll auch der Filestream gesichert werden?");

            if (!withFs.HasValue)
            {
                return;
            }

            string path = GetPath();

            // A cancelled folder dialog comes back as null here and ends the backup with an error.
            if (path is null)
            {
                userCommunicator.Error("Kein Pfad", "Es wurde kein Pfad ausgewählt.");
                return;
            }

            // The path returned by the backup routine replaces the folder path, and that returned
            // file is what gets uploaded.
            path = CreateBackupFile(anonym, withFs.Value, path);
            
            if (userCommunicator.Question("GEObüro-Support", "Möchten Sie die Datenbank hochladen und eine E-Mail an den GEObüro-Support senden?"))
            {
                SendBackupFile(path);
            }
        }

        /// <summary>
        /// Answering No uses the folder in the Temp environment variable. Answering Yes opens a
        /// folder dialog in a loop. If the database name plus .bak already exists in the chosen
        /// folder, declining to overwrite reopens the dialog. Cancelling the dialog returns null
        /// and leaves the loop.
        /// </summary>
        private string GetPath()
        {
            if (userCommunicator.Question("Pfad Auswählen", "Möchten Sie einen Pfad für die Backup-Datei auswählen? (Standard: Temp-Verzeichnis)")) 
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    bool hasOverride;
                    string path = null;

                    do
                    {
                        hasOverride = true;
                        path = SelectFolder(dialog);

                        if (path != null && File.Exists(Path.Combine(path, GetDbName() + ".bak")))
                        {
                            hasOverride = userCommunicator.Question("Datei Existiert bereits", "Soll die Datei überschrieben werden?");
                        }
                    } while (!hasOverride);

                    return path;
                }
            }
            else 
            {
                return Environment.GetEnvironmentVariable("Temp");
            }
        }

        private void SendBackupFile(string path)
        {
            // A new GUID gives each upload a unique name below the configured base address. The
            // same URL is then mailed to support.
            var uploadPath = System.Configuration.ConfigurationManager.AppSettings["UploadUrl"] + Guid.NewGuid() + ".zip";

            UploadBackup(uploadPath, path);

            mailer.SendEmailDb(uploadPath);
        }

        /// <summary>
        /// Any dialog result other than OK counts as a cancel and gives null.
        /// </summary>
        private string SelectFolder(FolderBrowserDialog dialog)
        {
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return dialog.SelectedPath;
        }

        /// <summary>
        /// Two flags select one of four backup routines. For example, withFilestream false and
        /// anonym true calls CreateAnonymousBackupOhneFs with the anonymiser.
        /// </summary>
        private string CreateBackupFile(bool anonym, bool withFilestream, string path)
        {
            var dbName = GetDbName();

            if (withFilestream)
            {
                if (anonym)
                {
                    path = databaseBackup.CreateAnonymousBackup(connector, dbName, databaseAnonymisierer, path);
                }
                else
                {
                    path = databaseBackup.CreateBackup(connector, dbName, path);
                }
            }
            else
            {
                if (anonym)
                {
                    path = databaseBackup.CreateAnonymousBackupOhneFs(connector, dbName, databaseAnonymisierer, path);
                }
                else
                {
                    path = databaseBackup.CreateBackupOhneFs(connector, dbName, path);
                }
            }

            userCommunicator.Info("Backup", $"Backup wurde erfolgreich erstellt.\nPfad: {path}");
            return path;
        }

        private string GetDbName()
        {
            var sql = Database.SelectName();
            return connector.ExecuteScalar<string>(sql);
        }

        private bool IsLocal()
        {
            var sql = Database.SelectMachineName();
            // The string comparison is exact and case-sensitive, so a machine name that differs
            // only in letter case counts as not local.
            return connector.ExecuteScalar<string>(sql) == Environment.MachineName;
        }

        /// <summary>
        /// Zips the backup next to itself as its path plus .zip, then sends the whole zip in one
        /// PUT request with pre-sent credentials.
        /// </summary>
        private void UploadBackup(string uploadPath, string dbPath)
        {
            var zipPath = dbPath + ".zip";
            // Disposing the zip before the read below makes sure the archive is fully written to
            // disk.
            using (var zip = new Zip(zipPath))
            {
                zip.AddFile(dbPath);
            }

            var request = WebRequest.Create(uploadPath);
            request.Credentials =
                new NetworkCredential("<upload-user>", "<upload-password>");
            request.PreAuthenticate = true;
            request.Method = "PUT";
            using (var requestStream = request.GetRequestStream())
            {
                // The whole archive is read into memory and written to the request stream in a
                // single call.
                var bytes = File.ReadAllBytes(zipPath);
                requestStream.Write(bytes, 0, bytes.Length);
            }

            // The response is fetched only to complete the request and is then disposed. An error
            // status from the server surfaces as a WebException here.
            request.GetResponse().Dispose();
        }

        public void RestoreDb(string path)
        {
            // A fixed prefix plus a 14-digit local timestamp (year down to second) gives a new
            // database name. The restore therefore creates a separate database instead of
            // overwriting the connected one.
            var dbName = "GEObüro_Sicherung_" + DateTime.Now.ToString("yyyyMMddHHmmss");

            databaseBackup.RestoreBackup(dbName, path, connector, out bool withFilestream);

            // The out flag from the restore decides whether the message says the database came
            // back with or without file stream.
            userCommunicator.Info("Datenbanksicherung wiederherstellen", $"Datenbank {dbName} wurde {(withFilestream ? "mit" : "ohne")} Filestream wiederhergestellt.");
        }

        public void RestorePw()
        {
            databaseBackup.RestorePw(connector);
            userCommunicator.Info("Installationspasswort für Benutzer erstellen", "Das Installationspasswort wurde erfolgreich wiederhergestellt.");
        }

        public void DecompressDocuments()
        {
            databaseKomprimierer.DecompressDocuments(connector);
            userCommunicator.Info("Dokumente dekomprimieren", "Die Dokumente wurden erfolgreich dekomprimiert.");
        }

        /// <summary>
        /// Fills a DataTable from the connection-info query. The adapter is disposed after Fill,
        /// but the returned table stays usable.
        /// </summary>
        public DataTable GetConnectionInfoDataTable()
        {
            var sql = GEObüro.Data.Queries.Database.GetSelectForConnectionInfos();

            using (var adapter = connector.CreateDataAdapter(sql))
            {
                var dataTable = new DataTable();
                adapter.Fill(dataTable);

                return dataTable;
            }
        }
    }
}
