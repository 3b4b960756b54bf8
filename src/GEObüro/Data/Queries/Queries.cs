/*
 * Collects SQL text for GEObüro tables and server objects as constants and builders. Names and
 * text values that come from arguments are quoted through the core Database.Name and Database.Text
 * helpers. Ids are written into the SQL as numbers.
 */
using CoreQueries = VELVORA.Core.Data.Queries;

namespace VELVORA.GEObüro.Data.Queries
{
    public static class Database
    {
        /// <summary>
        /// Counts enabled full-text indexes in the current database; zero means none is active.
        /// </summary>
        public static string SelectTableHasActiveFulltextIndex() =>
            "SELECT COUNT(*) FROM sys.fulltext_indexes WHERE is_enabled = 1";

        /// <summary>
        /// Lists the user sessions of the whole server, each with the database it is using.
        /// </summary>
        public static string GetSelectForConnectionInfos() =>
            "SELECT session_id, login_name, host_name, program_name, DB_NAME(database_id) AS database_name, login_time " +
            "FROM sys.dm_exec_sessions WHERE is_user_process = 1";
    }

    public static class GBDokument
    {
        public const string FSDaten = nameof(FSDaten);
    }

    public static class GBDokumentInfo
    {
        public const string _FSDaten = nameof(_FSDaten);

        public static string SelectFsDatenFrom(int id) => $"SELECT _FSDaten FROM GBDokumentInfo WHERE ID = {id}";

        /// <summary>
        /// The signature value goes in as the single ? parameter.
        /// </summary>
        public static string UpdateSignature(int id) => $"UPDATE GBDokumentInfo SET Signatur = ? WHERE ID = {id}";

        /// <summary>
        /// Writes the decompressed bytes as the ? parameter and clears Compressed in the same
        /// statement.
        /// </summary>
        public static string UpdateDecompressedFSDaten(int id) =>
            $"UPDATE GBDokumentInfo SET _FSDaten = ?, Compressed = 0 WHERE ID = {id}";
    }

    public static class GBAdresse
    {
        /// <summary>
        /// Blanks the personal data of the addresses whose ID matches idInList (e.g. " IN (3,7)") in
        /// database, or in the current database when it is empty.
        /// </summary>
        public static string AnonymisiereGBAdresse(string idInList, string database)
        {
            // With a database name the table is reached across databases as db..GBAdresse, in its
            // default schema.
            var table = string.IsNullOrEmpty(database) ? "GBAdresse" : CoreQueries.Database.Name(database) + "..GBAdresse";
            // idInList is appended straight after ID, so it must begin with an operator or IN; for
            // example " = 5" gives WHERE ID = 5, and the address is named "Adresse 5".
            return $"UPDATE {table} SET Name = CONCAT('Adresse ', ID), Vorname = '', Strasse = '', Ort = '', " +
                   $"Telefon = '', EMail = '', anonym = 1 WHERE ID{idInList}";
        }
    }

    public static class User
    {
        public const string LoginName = "GEObüro";

        /// <summary>Creates the GEObüro login, or sets its password when it exists.</summary>
        public static string CreateGEObüroUser(string password)
        {
            // CHECK_POLICY = OFF lets the password skip the Windows password policy.
            var options = $"PASSWORD = {CoreQueries.Database.Text(password)}, CHECK_POLICY = OFF";
            return $"IF NOT EXISTS (SELECT * FROM sys.server_principals WHERE name = {CoreQueries.Database.Text(LoginName)}) " +
                   $"CREATE LOGIN {CoreQueries.Database.Name(LoginName)} WITH {options} " +
                   $"ELSE ALTER LOGIN {CoreQueries.Database.Name(LoginName)} WITH {options}";
        }
    }

    /// <summary>
    /// The view is created through EXEC because CREATE VIEW must start its own batch.
    /// </summary>
    public static class GBMigration
    {
        /// <summary>The view over the document data that the filestream transfer reads.</summary>
        public static string RecreateDatenFsDatenTransfer() =>
            "IF OBJECT_ID('DatenFsDatenTransfer') IS NOT NULL DROP VIEW DatenFsDatenTransfer " +
            "EXEC('CREATE VIEW DatenFsDatenTransfer AS SELECT ID, [#Dokument], _FSDaten FROM GBDokumentInfo')";
    }

    public static class FulltextIndex
    {
        public const string EnableTrigger = "ENABLE TRIGGER [GBDokumentInfo_Volltext] ON [GBDokumentInfo]";
        public const string DisableTrigger = "DISABLE TRIGGER [GBDokumentInfo_Volltext] ON [GBDokumentInfo]";
    }
}
