// Stand-in for sqlcmd: runs a T-SQL script (-i, GO separators allowed) or a query (-Q) against the
// SQL Server stand-in and prints each result set tab-separated with a header.
//   mono SqlServer.exe -S <server folder> [-d <database>] (-i <file.sql> | -Q "<query>")
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            var o = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2) o[args[i]] = args[i + 1];
            if (!o.ContainsKey("-S") || !o.ContainsKey("-i") && !o.ContainsKey("-Q"))
            {
                Console.Error.WriteLine("usage: SqlServer.exe -S <server folder> [-d <database>] (-i <file.sql> | -Q \"<query>\")");
                return 2;
            }
            Console.OutputEncoding = new UTF8Encoding(false);
            Directory.CreateDirectory(o["-S"]);
            var sql = o.TryGetValue("-Q", out var q) ? q : File.ReadAllText(o["-i"]);
            try
            {
                using (var s = new Session(o["-S"], o.TryGetValue("-d", out var d) ? d : "master"))
                    foreach (var t in s.Run(sql))
                    {
                        Console.WriteLine(string.Join("\t", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                        foreach (DataRow r in t.Rows) Console.WriteLine(string.Join("\t", r.ItemArray.Select(Text)));
                        Console.WriteLine();
                    }
                return 0;
            }
            catch (SqlError e)
            {
                Console.Error.WriteLine($"Msg {e.Number}: {e.Message}");
                return 1;
            }
        }

        static string Text(object v) =>
            v is DBNull ? "NULL" : v is byte[] b ? "0x" + BitConverter.ToString(b).Replace("-", "")
            : v is bool x ? (x ? "1" : "0") : v is DateTime t ? t.ToString("yyyy-MM-dd HH:mm:ss.fff") : Convert.ToString(v);
    }
}
