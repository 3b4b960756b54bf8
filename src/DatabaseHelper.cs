/*
 * Static query helpers used by the admin classes: one reads the ID column of any table expression
 * into an int array, the other fetches one document's stored file bytes as a scalar.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;

namespace VELVORA.DBAdmin
{
    class DatabaseHelper
    {
        public static int[] GetIdArray(IDbConnector connector, string from, string where = null)
        {
            // from and where go into the SQL text as given, so callers can pass joins and full
            // conditions; a null, empty or whitespace where means no filter.
            var query = @"SELECT ID from " + from;
            if (!string.IsNullOrWhiteSpace(where))
            {
                query += " WHERE " + where;
            }

            var idList = new List<int>();

            using (var cmd = connector.CreateCommand(query))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The cast requires ID to come back as a 32-bit int.
                    var id = (int) reader["ID"];
                    idList.Add(id);
                }
            }

            return idList.ToArray();
        }

        public static byte[] GetFileData(IDbConnector connector, int Id)
        {
            var data = GEObüro.Data.Queries.GBDokumentInfo.SelectFsDatenFrom(Id);
            return connector.ExecuteScalar<byte[]>(data);
        }
    }
}
