using System.Data.Common;
using System.IO;
using System.Text;
using VELVORA.Core.Data;

namespace VELVORA.GEObüro.IO
{
    /// <summary>Reads and writes .udl files (UTF-16 with BOM: "[oledb]", a comment, the init string).</summary>
    public static class UdlFile
    {
        /// <summary>Writes a copy of source to target with another Initial Catalog, and Data Source when server is given.</summary>
        public static void Copy(string source, string target, string database, string server = null)
        {
            var builder = Read(source);
            builder["Initial Catalog"] = database;
            if (server != null)
            {
                builder["Data Source"] = server;
            }
            File.WriteAllText(target, "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\n" + builder.ConnectionString + "\r\n", Encoding.Unicode);
        }

        public static string GetParameterFromConnectionString(string udlPath, string key)
        {
            return Read(udlPath).TryGetValue(key, out var value) ? (string)value : null;
        }

        private static DbConnectionStringBuilder Read(string udlPath)
        {
            return new DbConnectionStringBuilder { ConnectionString = UdlDbConnector.ReadConnectionString(udlPath) };
        }
    }
}
