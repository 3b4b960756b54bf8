/*
 * Collects the IDs of GBAdresse rows whose anonym column is 0 and runs a single anonymising
 * statement over all of them, passing the IDs as an IN list and aiming the statement at the
 * database name given by the caller.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Data;
using VELVORA.GEObüro.Data;
using VELVORA.GEObüro.DAL;
using VELVORA.GEObüro.IO;
using System.Data.OleDb;
using System.Linq;

namespace VELVORA.DBAdmin
{
    public class DatabaseAnonymisierer
    {
        private string dbName;

        public void AnonymisiereAlleAdressen(IDbConnector connector, string dbName)
        {
            this.dbName = dbName;
            var ids = DatabaseHelper.GetIdArray(connector, "GBAdresse", "anonym=0");
            // Returns early so that no statement is built from an empty ID list.
            if (ids.Length <= 0) return;
            Anonymisiere(ids, connector);
        }

        private void Anonymisiere(int[] adressIds, IDbConnector connector)
        {
            var idQuery = @" IN (" + string.Join(",",adressIds) + ")";
            var data = GEObüro.Data.Queries.GBAdresse.AnonymisiereGBAdresse(idQuery, dbName ?? "");
            connector.ExecuteNonQuery(data);

        }
    }
}
