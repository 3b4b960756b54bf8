using System.IO;

namespace VELVORA.Core.Data.Queries
{
    /// <summary>
    /// T-SQL for server and database maintenance. Names are bracket-escaped, strings quoted with
    /// doubled quotes, because these statements take no parameters.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// Doubling ] keeps the name inside one bracket pair, so a]b becomes [a]]b].
        /// </summary>
        internal static string Name(string name) => "[" + name?.Replace("]", "]]") + "]";

        /// <summary>
        /// O'Brien becomes N'O''Brien'. The N prefix keeps the literal Unicode.
        /// </summary>
        internal static string Text(string text) => "N'" + text?.Replace("'", "''") + "'";

        public static string SelectName() => "SELECT DB_NAME()";

        public static string SelectMachineName() => "SELECT CONVERT(nvarchar(128), SERVERPROPERTY('MachineName'))";

        /// <summary>
        /// WITH INIT overwrites any backup sets already in the file.
        /// </summary>
        public static string Backup(string dbName, string path) =>
            $"BACKUP DATABASE {Name(dbName)} TO DISK = {Text(path)} WITH INIT";

        /// <summary>
        /// Only the PRIMARY filegroup is backed up, so FILESTREAM data is left out.
        /// </summary>
        public static string BackupWithoutFilestream(string dbName, string path) =>
            $"BACKUP DATABASE {Name(dbName)} FILEGROUP = 'PRIMARY' TO DISK = {Text(path)} WITH INIT";

        public static string SelectRecoveryModelFrom(string dbName) =>
            $"SELECT recovery_model_desc FROM sys.databases WHERE name = {Text(dbName)}";

        public static string SetRecoveryModelFor(string dbName, bool full) =>
            $"ALTER DATABASE {Name(dbName)} SET RECOVERY {(full ? "FULL" : "SIMPLE")}";

        /// <summary>
        /// The server's default folders for new data and log files.
        /// </summary>
        public static string GetDataPath() => "SELECT CONVERT(nvarchar(260), SERVERPROPERTY('InstanceDefaultDataPath'))";

        public static string GetLogPath() => "SELECT CONVERT(nvarchar(260), SERVERPROPERTY('InstanceDefaultLogPath'))";

        /// <summary>
        /// Restores the backup as newName; the files are placed under dataPath and logPath and named
        /// after name. The filestream container is only moved when withFilestream is set and the
        /// backup holds one.
        /// </summary>
        public static string Restore(string name, string bakPath, BackupFileNames fileNames, string dataPath,
            string logPath, string newName, bool withFilestream)
        {
            // For name Foo the files become Foo.mdf under dataPath and Foo_log.ldf under logPath.
            var sql = $"RESTORE DATABASE {Name(newName)} FROM DISK = {Text(bakPath)} WITH " +
                      $"MOVE {Text(fileNames.Data)} TO {Text(Path.Combine(dataPath, name + ".mdf"))}, " +
                      $"MOVE {Text(fileNames.Log)} TO {Text(Path.Combine(logPath, name + "_log.ldf"))}";
            if (withFilestream && !string.IsNullOrWhiteSpace(fileNames.FileStream))
            {
                // The FILESTREAM container is a folder, here Foo_FS under dataPath.
                sql += $", MOVE {Text(fileNames.FileStream)} TO {Text(Path.Combine(dataPath, name + "_FS"))}";
            }
            // REPLACE lets the restore overwrite an existing database called newName.
            return sql + ", REPLACE";
        }

        /// <summary>
        /// USE changes the database only for the connection it runs on.
        /// </summary>
        public static string Use(string dbName) => $"USE {Name(dbName)}";

        public static string Drop(string dbName) => $"DROP DATABASE {Name(dbName)}";

        /// <summary>1 when the current database has a FILESTREAM filegroup.</summary>
        public static string SelectIsFilestreamActive() =>
            "SELECT COUNT(*) FROM sys.filegroups WHERE type = 'FD'";

        /// <summary>
        /// The count covers both tables, so it is 2 when each of them has the column.
        /// </summary>
        public static string SelectExistsColumnFSDaten(string table1, string table2, string column) =>
            "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS " +
            $"WHERE TABLE_NAME IN ({Text(table1)}, {Text(table2)}) AND COLUMN_NAME = {Text(column)}";

        public static string SelectIsFilestreamBoundToFSDaten(string table1, string table2, string column) =>
            "SELECT COUNT(*) FROM sys.columns " +
            $"WHERE OBJECT_NAME(object_id) IN ({Text(table1)}, {Text(table2)}) AND name = {Text(column)} AND is_filestream = 1";

        /// <summary>
        /// The IF EXISTS guard turns dropping a missing full-text index into a no-op.
        /// </summary>
        public static string DropFulltextFrom(string table) =>
            $"IF EXISTS (SELECT * FROM sys.fulltext_indexes WHERE object_id = OBJECT_ID({Text(table)})) " +
            $"DROP FULLTEXT INDEX ON {Name(table)}";
    }
}
