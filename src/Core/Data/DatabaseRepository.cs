/*
 * Reads server metadata through an IDbConnector: the names of the user databases and the logical
 * file names inside a backup file. Fill runs a query into a new DataTable through an adapter from
 * the connector. GetFileNames builds on Fill with RESTORE FILELISTONLY.
 */
using System.Data;
using System.Linq;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data.Queries;

namespace VELVORA.Core.Data
{
    public class DatabaseRepository
    {
        private readonly IDbConnector connector;

        public DatabaseRepository(IDbConnector connector)
        {
            this.connector = connector;
        }

        /// <summary>The user databases of the server (the system databases have ids 1 to 4).</summary>
        public string[] GetDatabaseNames()
        {
            return connector.Fill("SELECT name FROM sys.databases WHERE database_id > 4 ORDER BY name")
                .Rows.Cast<DataRow>().Select(row => (string)row[0]).ToArray();
        }
    }

    /// <summary>The logical file names in a backup; FileStream is blank when it has none.</summary>
    public class BackupFileNames
    {
        public string Data { get; set; }
        public string Log { get; set; }
        public string FileStream { get; set; }
    }

    public static class DbConnectorExtensions
    {
        public static DataTable Fill(this IDbConnector connector, string sql)
        {
            var table = new DataTable();
            using (var adapter = connector.CreateDataAdapter(sql))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public static BackupFileNames GetFileNames(this IDbConnector connector, string bakPath)
        {
            var rows = connector.Fill("RESTORE FILELISTONLY FROM DISK = " + Database.Text(bakPath)).Rows.Cast<DataRow>();
            // Picks the first LogicalName of the given Type, and gives "" rather than null when
            // there is none. For example, a backup listing one D row and one L row gives
            // FileStream = "".
            string Of(string type) => rows.Where(r => (string)r["Type"] == type).Select(r => (string)r["LogicalName"]).FirstOrDefault() ?? "";
            return new BackupFileNames { Data = Of("D"), Log = Of("L"), FileStream = Of("S") };
        }
    }
}
