using System.Data;
using System.Linq;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Data.Queries;

namespace VELVORA.Core.Data
{
    /// <summary>
    /// Copies a row from a database of the same server into the connector's database, keeping its
    /// ID, and writes what it did to the log.
    /// </summary>
    public class RestoreTableData : IRestoreTableData
    {
        private readonly IDbConnector connector;
        private readonly ITrigger<string> log;

        public RestoreTableData(IDbConnector connector, ITrigger<string> log)
        {
            this.connector = connector;
            this.log = log;
        }

        public void Restore(string sourceDatabase, string table, int id)
        {
            var columns = connector.Fill($"SELECT TOP 0 * FROM {Database.Name(table)}").Columns.Cast<DataColumn>();
            var list = string.Join(", ", columns.Select(column => Database.Name(column.ColumnName)));
            int count;

            // IDENTITY_INSERT holds for one session, so all three statements share the transaction's connection.
            connector.BeginTransaction();
            try
            {
                connector.ExecuteNonQuery($"SET IDENTITY_INSERT {Database.Name(table)} ON");
                count = connector.ExecuteNonQuery(
                    $"INSERT INTO {Database.Name(table)} ({list}) SELECT {list} FROM {Database.Name(sourceDatabase)}..{Database.Name(table)} WHERE ID = ?", id);
                connector.ExecuteNonQuery($"SET IDENTITY_INSERT {Database.Name(table)} OFF");
                connector.CommitTransaction();
            }
            catch
            {
                connector.RollbackTransaction();
                throw;
            }

            log.Execute($"{table} ID {id}: {count} Datensatz aus {sourceDatabase} wiederhergestellt.");
        }
    }
}
