/*
 * Builds backup and restore statements and runs them through an IDbConnector, writing each backup
 * as a .bak file named after its database into a given folder. The anonymous-backup methods chain
 * these steps in a fixed order: pick a new copy name, back up the source, restore that file under
 * the new name, anonymise its addresses, back up the copy, then switch to master and drop the
 * copy. BackupDbName is the state these steps share, so CreateNewBackupDbName must run before any
 * restore or drop that reads it. The variant without filestream switches the recovery model around
 * its backup when it is not already FULL.
 */
using System;
using System.Data.OleDb;
using System.IO;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.Core.Data.Queries;

namespace VELVORA.DBAdmin
{
    public class DatabaseBackup
    {
        public string BackupDbName { get; private set; }

        /// <summary>
        /// With no name given, the copy is named GEObuero_ plus the local time to the minute, so
        /// two runs in the same minute produce the same name.
        /// </summary>
        private void CreateNewBackupDbName(string dbName = null)
        {
            if (dbName == null)
            {
                dbName = "GEObuero_" + DateTime.Now.ToString("yyyyMMddHHmm");
            }
            
            BackupDbName = dbName;
        }

        public string CreateBackup(IDbConnector connector, string dbName, string path)
        {
            
            // An existing file of the same name is deleted first, so each call leaves one fresh
            // backup; the full file path is returned.
            path = Path.Combine(path, dbName + ".bak");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            var data = Database.Backup(dbName, path);
            connector.ExecuteNonQuery(data);
            return path;
        }

        public string CreateBackupOhneFs(IDbConnector connector, string dbName, string path)
        {
            path = Path.Combine(path, dbName + ".bak");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            var data = Database.SelectRecoveryModelFrom(dbName);
            // Only the exact string FULL counts; any other result, including null, triggers the
            // switch, and the finally block undoes it even when the backup statement throws.
            var recoveryModelIsFull = connector.ExecuteScalar<string>(data) == "FULL";
            try
            {
                if (!recoveryModelIsFull)
                {
                    data = Database.SetRecoveryModelFor(dbName, true);
                    connector.ExecuteNonQuery(data);
                }
                data = Database.BackupWithoutFilestream(dbName, path);
                connector.ExecuteNonQuery(data);
            }
            finally
            {
                if (!recoveryModelIsFull)
                {
                    data = Database.SetRecoveryModelFor(dbName, false);
                    connector.ExecuteNonQuery(data);
                }
            }

            return path;
        }

        /// <summary>
        /// Reads path/dbName.bak, which is the source database's backup, but restores it under
        /// BackupDbName and then makes that copy the current database.
        /// </summary>
        private void RestoreBackup(IDbConnector connector, string dbName, bool fileStream, string path)
        {
            path = Path.Combine(path, dbName + ".bak");
            var fileNames = connector.GetFileNames(path);
            var dataPath = connector.ExecuteScalar<string>(Database.GetDataPath());
            var logPath = connector.ExecuteScalar<string>(Database.GetLogPath());
            var data = Database.Restore(BackupDbName, path, fileNames, dataPath, logPath, BackupDbName, fileStream);
            connector.ExecuteNonQuery(data);
            data = Database.Use(BackupDbName);
            connector.ExecuteNonQuery(data);
        }
        /// <summary>
        /// Filestream is restored only when the backup lists a non-blank filestream file name; the
        /// caller learns this through withFilestream.
        /// </summary>
        public void RestoreBackup(string name, string bakFilePath, IDbConnector connector, out bool withFilestream)
        {
            var dataPath = connector.ExecuteScalar<string>(Database.GetDataPath());
            var logPath = connector.ExecuteScalar<string>(Database.GetLogPath());
            var fileNames = connector.GetFileNames(bakFilePath);
            withFilestream = !string.IsNullOrWhiteSpace(fileNames.FileStream);
            var data = Database.Restore(name, bakFilePath, fileNames, dataPath, logPath, name, withFilestream);
            connector.ExecuteNonQuery(data);
        }

        /// <summary>
        /// Switches to master first, because the restore made the copy the current database and SQL
        /// Server cannot drop a database that is in use.
        /// </summary>
        private void DropBackupDb(IDbConnector connector)
        {
            var data = Database.Use("master");
            connector.ExecuteNonQuery(data);
            data = Database.Drop(BackupDbName);
            connector.ExecuteNonQuery(data);
        }

        public string CreateAnonymousBackup(IDbConnector connector, string dbName,
            DatabaseAnonymisierer anonymisierer, string path)
        {
            CreateAndRestoreBackup(connector, dbName, path);
            anonymisierer.AnonymisiereAlleAdressen(connector, BackupDbName);
            // This backup is named after BackupDbName, so it lands beside the source's .bak in the
            // same folder.
            path = CreateBackup(connector, BackupDbName, path);
            DropBackupDb(connector);
            return path;
        }

        public void CreateAndRestoreBackup(IDbConnector connector, string dbName, string path, string newDbName = null)
        {
            CreateNewBackupDbName(newDbName);
            CreateBackup(connector, dbName, path);
            RestoreBackup(connector, dbName, true, path);
        }
        

        public string CreateAnonymousBackupOhneFs(IDbConnector connector, string dbName,
            DatabaseAnonymisierer anonymisierer, string path)
        {
            CreateNewBackupDbName();
            CreateBackupOhneFs(connector , dbName, path);
            RestoreBackup(connector, dbName, false, path);
            anonymisierer.AnonymisiereAlleAdressen(connector, BackupDbName);
            path = CreateBackupOhneFs(connector, BackupDbName, path);
            DropBackupDb(connector);
            return path;
        }

        public void RestorePw(IDbConnector connector)
        {
            var data = GEObüro.Data.Queries.User.CreateGEObüroUser(GEObüro.Data.GbConnectionStringBuilder.InstallPasswort);
            connector.ExecuteNonQuery(data);
        }
    }
}
