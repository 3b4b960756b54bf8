// Stand-in for SQL Server: the catalog views (sys.*, INFORMATION_SCHEMA.COLUMNS), built from the
// folder and the SQLite schema when a statement names them, and the T-SQL functions the program uses.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public partial class Session
    {
        private const string TableColumns = "FROM main.sqlite_master m, pragma_table_info(m.name, 'main') p " +
            "WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND m.name <> '__meta'";
        private const string Files = "file_id int, type tinyint, type_desc nvarchar, name nvarchar COLLATE NOCASE, physical_name nvarchar";
        private const string FilesSql = "SELECT rowid, b, CASE b WHEN 0 THEN 'ROWS' WHEN 1 THEN 'LOG' ELSE 'FILESTREAM' END, name, a " +
            "FROM __meta WHERE kind = 'file' ORDER BY rowid";

        /// <summary>master = 1, the other databases of the folder from 5 on, by name.</summary>
        internal List<(string name, int id, string file)> Dbs() => Directory.GetFiles(Folder, "*.mdf")
            .Select(f => Path.GetFileNameWithoutExtension(f)).Where(n => n != "master").OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
            .Select((n, i) => (n, i + 5, Path.Combine(Folder, n + ".mdf")))
            .Prepend(("master", 1, Path.Combine(Folder, "master.mdf"))).ToList();

        internal object DbId(object name) => Dbs().Where(d => d.name.Equals(Convert.ToString(name), IC)).Select(d => (object)d.id).FirstOrDefault();

        private static IEnumerable<object[]> Rows(DataTable t, params object[] before) =>
            t.Rows.Cast<DataRow>().Select(r => before.Concat(r.ItemArray).ToArray());

        private void Catalog(string name)
        {
            string cols, select = null;
            IEnumerable<object[]> rows = null;
            switch (name)
            {
                case "sys.databases":
                    cols = "name nvarchar COLLATE NOCASE, database_id int, recovery_model_desc nvarchar, state_desc nvarchar";
                    rows = Dbs().Select(d => new[] { d.name, d.id, On(d.file, c => Meta(c, "opt", "recovery")), "ONLINE" });
                    break;
                case "sys.tables":
                    cols = "name nvarchar COLLATE NOCASE, object_id int, type nvarchar";
                    select = "SELECT name, OBJECT_ID(name), 'U' FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> '__meta'";
                    break;
                case "sys.columns":
                    cols = "object_id int, name nvarchar COLLATE NOCASE, column_id int, is_nullable bit, is_filestream bit";
                    select = "SELECT OBJECT_ID(m.name), p.name, p.cid + 1, NOT p.\"notnull\", p.type LIKE '%filestream%' " + TableColumns;
                    break;
                case "information_schema.columns":
                    cols = "TABLE_CATALOG nvarchar COLLATE NOCASE, TABLE_SCHEMA nvarchar COLLATE NOCASE, TABLE_NAME nvarchar COLLATE NOCASE, " +
                           "COLUMN_NAME nvarchar COLLATE NOCASE, ORDINAL_POSITION int";
                    select = "SELECT DB_NAME(), 'dbo', m.name, p.name, p.cid + 1 " + TableColumns;
                    break;
                case "sys.filegroups":
                    cols = "name nvarchar COLLATE NOCASE, data_space_id int, type nvarchar, type_desc nvarchar, is_default bit";
                    select = "SELECT name, rowid, a, CASE a WHEN 'FD' THEN 'FILESTREAM_DATA_FILEGROUP' ELSE 'ROWS_FILEGROUP' END, " +
                             "rowid = (SELECT min(rowid) FROM main.__meta x WHERE x.kind = 'fg' AND x.a = m.a) FROM main.__meta m WHERE kind = 'fg'";
                    break;
                case "sys.database_files":
                    cols = Files;
                    select = FilesSql;
                    break;
                case "sys.master_files":
                    cols = "database_id int, " + Files;
                    rows = Dbs().SelectMany(d => Rows((DataTable)On(d.file, c => Select(c, FilesSql)), d.id));
                    break;
                case "sys.fulltext_indexes":
                    cols = "object_id int, is_enabled bit";
                    select = "SELECT OBJECT_ID(name), 1 FROM main.__meta WHERE kind = 'ft'";
                    break;
                case "sys.triggers":
                    cols = "name nvarchar COLLATE NOCASE, parent_id int, is_disabled bit";
                    select = "SELECT name, OBJECT_ID(a), b FROM main.__meta WHERE kind = 'trg'";
                    break;
                case "sys.server_principals":
                case "sys.sql_logins":
                    // password_hash holds the password itself; PWDCOMPARE compares with it
                    cols = "name nvarchar COLLATE NOCASE, principal_id int, type nvarchar, type_desc nvarchar, is_disabled bit, password_hash nvarchar";
                    rows = Rows((DataTable)On(Find("master"), c => Select(c, "SELECT name, rowid + 256, 'S', 'SQL_LOGIN', 0, a FROM __meta WHERE kind = 'login'")));
                    break;
                case "sys.dm_exec_sessions":
                    cols = "session_id int, login_name nvarchar, host_name nvarchar, program_name nvarchar, database_id int, " +
                           "login_time datetime, status nvarchar, is_user_process bit";
                    // host_name and program_name come from this process for every session, not
                    // from each client.
                    lock (Sessions)
                        rows = Sessions.Select(s => new[] { s.Id, s.Login, Environment.MachineName, AppDomain.CurrentDomain.FriendlyName,
                            DbId(s.Database), s.LoginTime, s == this ? "running" : "sleeping", 1 }).ToList();
                    break;
                default:
                    throw new SqlError(208, $"Invalid object name '{name}'.");
            }
            // Each named view becomes a plain table that is dropped and refilled on every call, so
            // it holds a snapshot, while SQL Server's catalog views are live.
            Exec(db, $"DROP TABLE IF EXISTS {name}; CREATE TABLE {name} ({cols})");
            if (select != null) Exec(db, $"INSERT INTO {name} {select}");
            foreach (var r in rows ?? new object[0][])
                Exec(db, $"INSERT INTO {name} VALUES ({string.Join(", ", r.Select(_ => "?"))})", r);
        }

        /// <summary>
        /// object_id here is a hash of the lowercased name, not a stored number, so two names can
        /// share an id and ObjectName returns whichever matches first.
        /// </summary>
        private static int Hash(string name) => name.ToLowerInvariant().Aggregate(17, (h, c) => h * 31 + c) & 0x7fffffff;

        private IEnumerable<string> Objects() => Select(db, "SELECT name FROM main.sqlite_master WHERE type IN ('table', 'view')")
            .Rows.Cast<DataRow>().Select(r => (string)r[0]);

        internal object ObjectId(object name)
        {
            // Only the last dotted part is looked up, so database and schema qualifiers are
            // ignored; OBJECT_ID also takes no type argument here, though SQL Server accepts one
            // as an optional second argument.
            var n = Convert.ToString(name).Split('.').Last().Trim('[', ']');
            return Objects().Any(o => o.Equals(n, IC)) ? (object)Hash(n) : null;
        }

        internal object ObjectName(object id) => Objects().FirstOrDefault(o => Hash(o) == Convert.ToInt64(id));

        internal bool IsSqlLogin() => On(Find("master"), c => Meta(c, "login", Login)) != null;

        internal object ServerProperty(object name)
        {
            switch (Convert.ToString(name).ToLowerInvariant())
            {
                case "machinename":
                // Both properties give the machine name, while SQL Server's ServerName also
                // carries the instance name of a named instance.
                case "servername": return Environment.MachineName;
                case "instancedefaultdatapath":
                case "instancedefaultlogpath": return Folder + Path.DirectorySeparatorChar;
                default: return null;
            }
        }
    }

    [SqliteFunction(Name = "DB_NAME", Arguments = -1, FuncType = FunctionType.Scalar)]
    class DbNameFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => a.Length == 0 ? Session.Current.Database
            : Session.Current.Dbs().Where(d => d.id == Convert.ToInt32(a[0])).Select(d => d.name).FirstOrDefault();
    }

    [SqliteFunction(Name = "DB_ID", Arguments = -1, FuncType = FunctionType.Scalar)]
    class DbIdFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => Session.Current.DbId(a.Length == 0 ? Session.Current.Database : a[0]);
    }

    [SqliteFunction(Name = "OBJECT_ID", Arguments = 1, FuncType = FunctionType.Scalar)]
    class ObjectIdFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => Session.Current.ObjectId(a[0]);
    }

    [SqliteFunction(Name = "OBJECT_NAME", Arguments = 1, FuncType = FunctionType.Scalar)]
    class ObjectNameFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => Session.Current.ObjectName(a[0]);
    }

    [SqliteFunction(Name = "SERVERPROPERTY", Arguments = 1, FuncType = FunctionType.Scalar)]
    class ServerPropertyFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => Session.Current.ServerProperty(a[0]);
    }

    [SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
    class NewIdFunction : SqliteFunction
    {
        /// <summary>
        /// Returns text, where SQL Server returns a uniqueidentifier.
        /// </summary>
        public override object Invoke(object[] a) => Guid.NewGuid().ToString();
    }

    [SqliteFunction(Name = "CONCAT", Arguments = -1, FuncType = FunctionType.Scalar)]
    class ConcatFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => string.Concat(a.Select(x => x is DBNull ? "" : Convert.ToString(x)));
    }

    /// <summary>
    /// The role name in a[0] is never read, so every role gets the same answer, while SQL Server
    /// checks the role it is given.
    /// </summary>
    [SqliteFunction(Name = "IS_SRVROLEMEMBER", Arguments = 1, FuncType = FunctionType.Scalar)]
    class IsSrvRoleMemberFunction : SqliteFunction
    {
        // a Windows login (integrated security) is sysadmin, a SQL login is not
        public override object Invoke(object[] a) => Session.Current.IsSqlLogin() ? 0 : 1;
    }

    [SqliteFunction(Name = "PWDCOMPARE", Arguments = 2, FuncType = FunctionType.Scalar)]
    class PwdCompareFunction : SqliteFunction
    {
        public override object Invoke(object[] a) => Equals(a[0], a[1]) ? 1 : 0;
    }
}
