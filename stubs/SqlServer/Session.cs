// Stand-in for SQL Server: one open connection to a server folder. Each database is one SQLite file
// <folder>/<name>.mdf (master.mdf holds the server's state). Each file has a table
// __meta(kind, name, a, b): 'file' (a = physical name, b = type 0 data, 1 log, 2 filestream),
// 'fg' (a = FG or FD), 'opt' recovery, 'ft' full-text index, 'trg' (a = table, b = disabled);
// in master also 'cfg' (sp_configure) and 'login' (a = password).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>An error with SQL Server's native error number.</summary>
    public class SqlError : Exception
    {
        public int Number { get; }

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    public partial class Session : IDisposable
    {
        [ThreadStatic] internal static Session Current;
        internal static readonly List<Session> Sessions = new List<Session>();
        private static int lastId = 50;
        private const StringComparison IC = StringComparison.OrdinalIgnoreCase;

        public string Folder { get; }
        public string Database { get; private set; }
        /// <summary>Rows changed by the last Run (-1 when it changed none by INSERT/UPDATE/DELETE).</summary>
        public int Affected { get; private set; }
        internal readonly int Id;
        internal readonly string Login;
        internal readonly DateTime LoginTime = DateTime.Now;
        private SqliteConnection db;
        private string dbFile;
        private readonly List<string> attached = new List<string>();
        private readonly Dictionary<string, object> vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private List<DataTable> results;
        private int changes;

        public Session(string folder, string database, string login = null)
        {
            Folder = Path.GetFullPath(folder);
            // Any login is accepted here without a password check; SQL Server authenticates the
            // login when the connection opens.
            Login = login ?? Environment.UserName;
            if (!Directory.Exists(Folder)) throw new SqlError(53, $"SQL Server '{folder}' was not found.");
            if (Find("master") == null) CreateDatabase("master");
            // An unknown database gives error 911 from Use here, whereas SQL Server refuses the
            // login with error 4060.
            Use(string.IsNullOrEmpty(database) ? "master" : database);
            lock (Sessions)
            {
                Id = ++lastId;
                Sessions.Add(this);
            }
        }

        public void Dispose()
        {
            db?.Dispose();
            db = null;
            lock (Sessions) Sessions.Remove(this);
        }

        // BEGIN waits for the first SQLite statement, so that [db]..Table can still ATTACH its database.
        private bool beginPending;
        public void Begin() => beginPending = true;
        public void Commit() => End("COMMIT");
        public void Rollback() => End("ROLLBACK");

        private void End(string sql)
        {
            if (!beginPending) Exec(db, sql);
            beginPending = false;
        }

        /// <summary>Runs a T-SQL batch; args fill its positional ? placeholders. Returns one table per result set.</summary>
        public List<DataTable> Run(string sql, params object[] args)
        {
            var outer = Current;
            Current = this;
            results = new List<DataTable>();
            Affected = -1;
            try
            {
                var n = 0;
                // Variables are cleared once per Run, so they outlive GO between batches and are
                // shared with strings run by EXEC; in SQL Server each batch and each dynamic batch
                // has its own variables.
                vars.Clear();
                sql = Regex.Replace(sql, @"'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|\?",
                    m => m.Value == "?" ? "@__p" + n++ : m.Value, RegexOptions.Singleline);
                for (var i = 0; i < (args?.Length ?? 0); i++) vars["@__p" + i] = args[i];
                Batch(sql);
                return results;
            }
            catch (Exception e) when (!(e is SqlError))
            {
                var message = e.Message.Split('\n').Last().Trim();
                // Every error except a missing table or column becomes number 50000, whereas SQL
                // Server gives each error its own number.
                throw new SqlError(message.StartsWith("no such table") ? 208 : message.StartsWith("no such column") ? 207 : 50000, message);
            }
            finally
            {
                Current = outer;
            }
        }

        private void Batch(string sql)
        {
            var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out var errors);
            if (errors.Count > 0) throw new SqlError(102, $"Line {errors[0].Line}: {errors[0].Message}");
            foreach (var b in script.Batches)
                foreach (var st in b.Statements) Exec(st);
        }

        private void Exec(TSqlStatement st)
        {
            switch (st)
            {
                case DeclareVariableStatement d:
                    foreach (var v in d.Declarations) vars[v.VariableName.Value] = v.Value == null ? null : Eval(v.Value);
                    break;
                case SetVariableStatement s:
                    vars[s.Variable.Name] = Eval(s.Expression);
                    break;
                case IfStatement i:
                    if (Convert.ToInt32(Scalar(i.Predicate, "SELECT CASE WHEN {0} THEN 1 ELSE 0 END")) == 1) Exec(i.ThenStatement);
                    else if (i.ElseStatement != null) Exec(i.ElseStatement);
                    break;
                case BeginEndBlockStatement b:
                    foreach (var x in b.StatementList.Statements) Exec(x);
                    break;
                case ExecuteStatement e when e.ExecuteSpecification.ExecutableEntity is ExecutableStringList l:
                    Batch(string.Concat(l.Strings.Select(x => Convert.ToString(Eval(x)))));
                    break;
                case ExecuteStatement e:
                    Procedure((ExecutableProcedureReference)e.ExecuteSpecification.ExecutableEntity);
                    break;
                case UseStatement u:
                    Use(u.DatabaseName.Value);
                    break;
                case CreateDatabaseStatement c:
                    CreateDatabase(c.DatabaseName.Value);
                    break;
                case DropDatabaseStatement d:
                    foreach (var n in d.Databases) DropDatabase(n.Value);
                    break;
                case AlterDatabaseSetStatement a:
                    foreach (var o in a.Options.OfType<RecoveryDatabaseOption>())
                        On(DbFile(a.DatabaseName.Value), c => SetMeta(c, "opt", "recovery", o.Value.ToString().ToUpperInvariant()));
                    break;
                case AlterDatabaseAddFileGroupStatement a:
                    if (a.ContainsFileStream) FilestreamEnabled();
                    On(DbFile(a.DatabaseName.Value), c => SetMeta(c, "fg", a.FileGroup.Value, a.ContainsFileStream ? "FD" : "FG"));
                    break;
                case AlterDatabaseAddFileStatement a:
                    AddFiles(a);
                    break;
                case BackupDatabaseStatement b:
                    // Any FILE or FILEGROUP clause makes the backup leave out the filestream data,
                    // whichever files it names; SQL Server backs up exactly the files or
                    // filegroups named.
                    Backup(DbFile(b.DatabaseName.Value), Convert.ToString(Eval(b.Devices[0].PhysicalDevice)), b.Files.Count > 0);
                    break;
                case RestoreStatement r:
                    Restore(r);
                    break;
                case CreateLoginStatement l:
                    On(Find("master"), c => Meta(c, "login", l.Name.Value) != null
                        ? throw new SqlError(15025, $"The server principal '{l.Name.Value}' already exists.")
                        : SetMeta(c, "login", l.Name.Value, Eval(((PasswordCreateLoginSource)l.Source).Password)));
                    break;
                case AlterLoginOptionsStatement l:
                    On(Find("master"), c => Meta(c, "login", l.Name.Value) == null
                        ? throw new SqlError(15151, $"Cannot alter the login '{l.Name.Value}', because it does not exist or you do not have permission.")
                        : SetMeta(c, "login", l.Name.Value, Eval(l.Options.OfType<PasswordAlterPrincipalOption>().First().Password)));
                    break;
                case CreateTriggerStatement t:
                    // Only the trigger's name, table and enabled state are recorded, and its body
                    // never runs; SQL Server fires it on the statements it is defined for.
                    SetMeta(db, "trg", t.Name.BaseIdentifier.Value, t.TriggerObject.Name.BaseIdentifier.Value, 0);
                    break;
                case EnableDisableTriggerStatement t:
                    foreach (var n in t.TriggerNames)
                        if (Exec(db, "UPDATE __meta SET b = ? WHERE kind = 'trg' AND name = ?", t.TriggerEnforcement == TriggerEnforcement.Disable ? 1 : 0, n.BaseIdentifier.Value) == 0)
                            throw new SqlError(1088, $"Cannot find the object \"{n.BaseIdentifier.Value}\" because it does not exist or you do not have permissions.");
                    break;
                case CreateFullTextIndexStatement f:
                    SetMeta(db, "ft", f.OnName.BaseIdentifier.Value, null);
                    break;
                case DropFullTextIndexStatement f:
                    if (Exec(db, "DELETE FROM __meta WHERE kind = 'ft' AND name = ?", f.TableName.BaseIdentifier.Value) == 0)
                        throw new SqlError(7641, $"A full-text index for table '{f.TableName.BaseIdentifier.Value}' has not been created.");
                    break;
                // These statements are ignored: RECONFIGURE applies nothing, and SET
                // IDENTITY_INSERT changes nothing, while SQL Server rejects explicit identity
                // values unless it is ON.
                case CreateFullTextCatalogStatement _:
                case ReconfigureStatement _:
                case SetIdentityInsertStatement _:
                case PredicateSetStatement _:
                    break;
                default:
                    var w = new Rewriter(this);
                    st.Accept(w);
                    var text = w.Text(st);
                    results.AddRange(st is AlterTableStatement ? WithoutViews(() => Query(text, w)) : Query(text, w));
                    if (st is InsertStatement || st is UpdateStatement || st is DeleteStatement) Affected = Math.Max(Affected, 0) + changes;
                    break;
            }
        }

        private object Eval(ScalarExpression x) => Scalar(x, "SELECT {0}");

        private object Scalar(TSqlFragment f, string format)
        {
            var r = new Rewriter(this);
            f.Accept(r);
            var t = Query(string.Format(format, r.Text(f)), r);
            return t.Count > 0 && t[0].Rows.Count > 0 ? t[0].Rows[0][0] : null;
        }

        /// <summary>Runs SQLite text after building the catalog views it names and binding its variables.</summary>
        private List<DataTable> Query(string sql, Rewriter r)
        {
            foreach (var c in r.Catalogs) Catalog(c);
            if (beginPending) Exec(db, "BEGIN");
            beginPending = false;
            using (var cmd = new SqliteCommand(sql, db))
            {
                foreach (var v in r.Variables)
                    cmd.Parameters.Add(new SqliteParameter(v, vars.TryGetValue(v, out var x) ? x ?? DBNull.Value
                        : throw new SqlError(137, $"Must declare the scalar variable \"{v}\".")));
                using (var rd = cmd.ExecuteReader())
                {
                    var tables = Tables(rd);
                    changes = rd.RecordsAffected;
                    return tables;
                }
            }
        }

        /// <summary>Reads every result set; values get the .NET types of the declared column types.</summary>
        private static List<DataTable> Tables(SqliteDataReader rd)
        {
            var list = new List<DataTable>();
            do
            {
                if (rd.FieldCount == 0) continue;
                var rows = new List<object[]>();
                while (rd.Read())
                    rows.Add(Enumerable.Range(0, rd.FieldCount).Select(i =>
                    {
                        var v = rd.GetValue(i);
                        // identity columns are INTEGER PRIMARY KEY (rowid) in SQLite, int in SQL Server
                        return v is long l && rd.GetDataTypeName(i).Equals("integer", IC) ? (int)l : v;
                    }).ToArray());
                var t = new DataTable();
                for (var i = 0; i < rd.FieldCount; i++)
                {
                    var types = rows.Select(x => x[i]).Where(v => !(v is DBNull)).Select(v => v.GetType()).Distinct().ToList();
                    var name = rd.GetName(i);
                    while (t.Columns.Contains(name)) name += "1";
                    t.Columns.Add(name, types.Count == 1 ? types[0] : typeof(object));
                }
                foreach (var x in rows) t.Rows.Add(x);
                list.Add(t);
            } while (rd.NextResult());
            return list;
        }

        /// <summary>SQL Server does not check views on ALTER TABLE / sp_rename; SQLite does, so views step aside.</summary>
        private T WithoutViews<T>(Func<T> f)
        {
            var views = Select(db, "SELECT name, sql FROM main.sqlite_master WHERE type = 'view'").Rows.Cast<DataRow>().ToList();
            foreach (var v in views) Exec(db, $"DROP VIEW [{v[0]}]");
            try
            {
                return f();
            }
            finally
            {
                foreach (var v in views) Exec(db, (string)v[1]);
            }
        }

        private void Procedure(ExecutableProcedureReference p)
        {
            var name = p.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value.ToLowerInvariant();
            var a = p.Parameters.Select(x => Convert.ToString(Eval(x.ParameterValue))).ToList();
            if (name == "sp_configure")
            {
                // The value is stored at once and the option name is not checked; SQL Server
                // rejects unknown names and applies a new value only after RECONFIGURE.
                On(Find("master"), c => SetMeta(c, "cfg", a[0], a[1]));
            }
            else if (name == "sp_rename")
            {
                var parts = a[0].Split('.').Select(x => x.Trim('[', ']')).ToArray();
                var sql = a.Count > 2 && a[2].Equals("COLUMN", IC)
                    ? $"ALTER TABLE [{parts[parts.Length - 2]}] RENAME COLUMN [{parts.Last()}] TO [{a[1]}]"
                    : $"ALTER TABLE [{parts.Last()}] RENAME TO [{a[1]}]";
                WithoutViews(() => Exec(db, sql));
            }
            else throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        }

        // ---- databases and files

        private string Find(string name) => Directory.GetFiles(Folder, "*.mdf")
            .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, IC));

        private string DbFile(string name) => Find(name)
            ?? throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");

        private static SqliteConnection Connect(string file)
        {
            var c = new SqliteConnection("Data Source=" + file);
            c.Open();
            Exec(c, "PRAGMA busy_timeout = 10000");
            return c;
        }

        /// <summary>Runs f on the database file: on this session's connection when it is the current database.</summary>
        private object On(string file, Func<SqliteConnection, object> f)
        {
            if (file == dbFile) return f(db);
            using (var c = Connect(file)) return f(c);
        }

        private void Use(string name)
        {
            var file = DbFile(name);
            db?.Dispose();
            db = Connect(file);
            Exec(db, "ATTACH ':memory:' AS sys; ATTACH ':memory:' AS information_schema");
            dbFile = file;
            Database = Path.GetFileNameWithoutExtension(file);
            attached.Clear();
        }

        /// <summary>[name]..Table: the database is attached under its own name.</summary>
        internal string Attach(string name)
        {
            if (name.Equals(Database, IC)) return "main";
            var alias = "[" + name.Replace("]", "]]") + "]";
            if (!attached.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                Exec(db, "ATTACH ? AS " + alias, DbFile(name));
                attached.Add(name);
            }
            return alias;
        }

        private void CreateDatabase(string name)
        {
            if (Find(name) != null) throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
            var file = Path.Combine(Folder, name + ".mdf");
            using (var c = Connect(file))
            {
                Exec(c, "CREATE TABLE __meta (kind TEXT, name TEXT COLLATE NOCASE, a, b)");
                Exec(c, "INSERT INTO __meta VALUES ('file', ?, ?, 0), ('file', ?, ?, 1), ('fg', 'PRIMARY', 'FG', NULL), ('opt', 'recovery', 'FULL', NULL)",
                    name, file, name + "_log", Path.Combine(Folder, name + "_log.ldf"));
            }
        }

        private void DropDatabase(string name)
        {
            var file = DbFile(name);
            // Only this session's own use is checked; SQL Server also refuses to drop a database
            // that other sessions are using.
            if (file == dbFile) throw new SqlError(3702, $"Cannot drop database \"{name}\" because it is currently in use.");
            if (attached.Remove(attached.FirstOrDefault(x => x.Equals(name, IC)) ?? "")) Exec(db, "DETACH [" + name.Replace("]", "]]") + "]");
            File.Delete(file);
        }

        private void FilestreamEnabled()
        {
            if (Convert.ToInt32(On(Find("master"), c => Meta(c, "cfg", "filestream access level")) ?? 0) == 0)
                throw new SqlError(5591, "FILESTREAM feature is disabled.");
        }

        private void AddFiles(AlterDatabaseAddFileStatement a)
        {
            On(DbFile(a.DatabaseName.Value), c =>
            {
                var fd = a.FileGroup != null && (string)Meta(c, "fg", a.FileGroup.Value) == "FD";
                if (fd) FilestreamEnabled();
                foreach (var f in a.FileDeclarations)
                    SetMeta(c, "file", f.Options.OfType<NameFileDeclarationOption>().First().LogicalFileName.Value,
                        f.Options.OfType<FileNameFileDeclarationOption>().First().OSFileName.Value, a.IsLog ? 1 : fd ? 2 : 0);
                return null;
            });
        }

        /// <summary>BACKUP = a copy of the database file; only the PRIMARY filegroup leaves the filestream data out.</summary>
        private void Backup(string file, string target, bool primaryOnly)
        {
            try
            {
                // An existing backup file is overwritten, whereas by default (NOINIT) SQL Server
                // appends the backup to the existing media.
                File.Copy(file, target, true);
            }
            catch (Exception e)
            {
                throw new SqlError(3201, $"Cannot open backup device '{target}'. Operating system error ({e.Message}).");
            }
            if (!primaryOnly) return;
            using (var c = Connect(target))
            {
                foreach (DataRow col in Select(c, "SELECT m.name, p.name FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.type LIKE '%filestream%'").Rows)
                    Exec(c, $"UPDATE [{col[0]}] SET [{col[1]}] = NULL");
                Exec(c, "DELETE FROM __meta WHERE kind = 'file' AND b = 2 OR kind = 'fg' AND a = 'FD'");
            }
        }

        private void Restore(RestoreStatement r)
        {
            var bak = Convert.ToString(Eval(r.Devices[0].PhysicalDevice));
            if (!File.Exists(bak)) throw new SqlError(3201, $"Cannot open backup device '{bak}'. Operating system error 2(The system cannot find the file specified.).");
            if (r.Kind == RestoreStatementKind.FileListOnly)
            {
                using (var c = Connect(bak))
                    results.Add(Select(c, "SELECT name AS LogicalName, a AS PhysicalName, CASE b WHEN 0 THEN 'D' WHEN 1 THEN 'L' ELSE 'S' END AS Type FROM __meta WHERE kind = 'file' ORDER BY rowid"));
                return;
            }
            var name = r.DatabaseName.Value;
            var file = Find(name) ?? Path.Combine(Folder, name + ".mdf");
            // Only this session is checked; SQL Server also refuses with error 3101 when other
            // sessions are using the database.
            if (file == dbFile) throw new SqlError(3102, $"RESTORE cannot process database '{name}' because it is in use by this session.");
            // An existing database is always overwritten here, whereas SQL Server can refuse to
            // overwrite an existing database unless WITH REPLACE is given.
            File.Copy(bak, file, true);
            using (var c = Connect(file))
                foreach (var m in r.Options.OfType<MoveRestoreOption>())
                    Exec(c, "UPDATE __meta SET a = ? WHERE kind = 'file' AND name = ?", Eval(m.OSFileName), Eval(m.LogicalFileName));
        }

        // ---- helpers on SQLite connections

        private static SqliteCommand Command(SqliteConnection c, string sql, object[] args)
        {
            var cmd = new SqliteCommand(sql, c);
            foreach (var a in args) cmd.Parameters.Add(new SqliteParameter { Value = a ?? DBNull.Value });
            return cmd;
        }

        private static int Exec(SqliteConnection c, string sql, params object[] args)
        {
            using (var cmd = Command(c, sql, args)) return cmd.ExecuteNonQuery();
        }

        private static DataTable Select(SqliteConnection c, string sql, params object[] args)
        {
            using (var cmd = Command(c, sql, args))
            using (var rd = cmd.ExecuteReader()) return Tables(rd)[0];
        }

        private static object Meta(SqliteConnection c, string kind, string name)
        {
            var t = Select(c, "SELECT a FROM __meta WHERE kind = ? AND name = ?", kind, name);
            return t.Rows.Count > 0 && !(t.Rows[0][0] is DBNull) ? t.Rows[0][0] : null;
        }

        private static object SetMeta(SqliteConnection c, string kind, string name, object a, object b = null)
        {
            Exec(c, "DELETE FROM __meta WHERE kind = ? AND name = ?", kind, name);
            return Exec(c, "INSERT INTO __meta VALUES (?, ?, ?, ?)", kind, name, a, b);
        }
    }
}
