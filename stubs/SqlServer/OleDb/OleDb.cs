// Stand-in for the OLE DB provider's ADO.NET types (System.Data.OleDb; Mono's own throw
// NotImplementedException). Compiled into DBAdmin.exe; every command goes to the SQL Server
// stand-in (stubs/SqlServer): Data Source = the server folder, Initial Catalog = the database.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using SqlServerStandIn;

namespace System.Data.OleDb
{
    public class OleDbConnection : DbConnection
    {
        internal Session Session;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database => Session?.Database ?? Get("Initial Catalog");
        public override string DataSource => Get("Data Source");
        /// <summary>
        /// This is fixed text, while the real provider reports the server's version.
        /// </summary>
        public override string ServerVersion => "16.00.1000";
        public override ConnectionState State => Session == null ? ConnectionState.Closed : ConnectionState.Open;

        private string Get(string key) =>
            new DbConnectionStringBuilder { ConnectionString = ConnectionString }.TryGetValue(key, out var v) ? (string)v : null;

        /// <summary>
        /// Only Data Source, Initial Catalog and User ID are read; Provider, Password and any other
        /// keys are ignored.
        /// </summary>
        public override void Open() => Session = OleDbException.Wrap(() => new Session(DataSource, Get("Initial Catalog"), Get("User ID")));

        public override void Close()
        {
            Session?.Dispose();
            Session = null;
        }

        public override void ChangeDatabase(string databaseName) =>
            OleDbException.Wrap(() => Session.Run("USE [" + databaseName.Replace("]", "]]") + "]"));

        public new OleDbTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);

        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) => (OleDbTransaction)BeginDbTransaction(isolationLevel);

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level is only recorded on the transaction and is not passed to
            // Session.Begin.
            OleDbException.Wrap(() => { Session.Begin(); return 0; });
            return new OleDbTransaction(this, isolationLevel);
        }

        protected override DbCommand CreateDbCommand() => new OleDbCommand(null, this);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection connection;
        private bool done;

        internal OleDbTransaction(OleDbConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            IsolationLevel = isolationLevel;
        }

        public new OleDbConnection Connection => done ? null : connection;
        protected override DbConnection DbConnection => Connection;
        public override IsolationLevel IsolationLevel { get; }

        public override void Commit() => End(() => connection.Session.Commit());

        public override void Rollback() => End(() => connection.Session.Rollback());

        private void End(Action action)
        {
            done = true;
            OleDbException.Wrap(() => { action(); return 0; });
        }

        /// <summary>A transaction neither committed nor rolled back is rolled back.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !done && connection.Session != null) Rollback();
        }
    }

    public class OleDbCommand : DbCommand
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText) => CommandText = cmdText;

        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) => Connection = connection;

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection) =>
            Transaction = transaction;

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout and CommandType are never read, and Run always sends CommandText as text,
        /// so a stored procedure or table name is not handled as the real provider would handle it.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();
        protected override DbConnection DbConnection { get => Connection; set => Connection = (OleDbConnection)value; }
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (OleDbTransaction)value; }
        protected override DbParameterCollection DbParameterCollection => Parameters;

        /// <summary>
        /// Does nothing, unlike the real Cancel, which asks the provider to stop the running
        /// command.
        /// </summary>
        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new OleDbParameter();

        private List<DataTable> Run()
        {
            if (Connection?.Session == null) throw new InvalidOperationException("The connection is not open.");
            // Only each parameter's Value is passed, by position; Direction, DbType and Size are
            // not passed, and output parameters are never filled.
            return OleDbException.Wrap(() => Connection.Session.Run(CommandText, Parameters.Cast<OleDbParameter>().Select(p => p.Value).ToArray()));
        }

        public override int ExecuteNonQuery()
        {
            Run();
            return Connection.Session.Affected;
        }

        public override object ExecuteScalar()
        {
            var tables = Run();
            return tables.Count > 0 && tables[0].Rows.Count > 0 ? tables[0].Rows[0][0] : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var tables = Run();
            // All result sets are read in full before the reader is returned, and behavior is
            // ignored; with no result set the reader gets one empty table.
            return new DataTableReader(tables.Count > 0 ? tables.ToArray() : new[] { new DataTable() });
        }
    }

    public class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand) => SelectCommand = selectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) :
            this(new OleDbCommand(selectCommandText, selectConnection))
        {
        }

        public new OleDbCommand SelectCommand { get => (OleDbCommand)base.SelectCommand; set => base.SelectCommand = value; }
    }

    public class OleDbParameter : DbParameter
    {
        public OleDbParameter()
        {
        }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType()
        {
        }
    }

    /// <summary>Positional parameters: the n-th fills the n-th ? of the command text.</summary>
    public class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> list = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value)
        {
            list.Add(value);
            return value;
        }

        public OleDbParameter AddWithValue(string parameterName, object value) => Add(new OleDbParameter(parameterName, value));
        public new OleDbParameter this[int index] { get => list[index]; set => list[index] = value; }
        public override int Count => list.Count;
        public override object SyncRoot => list;
        public override int Add(object value) => list.IndexOf(Add((OleDbParameter)value));
        public override void AddRange(Array values) => list.AddRange(values.Cast<OleDbParameter>());
        public override void Clear() => list.Clear();
        public override bool Contains(object value) => list.Contains(value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)list).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => list.GetEnumerator();
        public override int IndexOf(object value) => list.IndexOf((OleDbParameter)value);
        public override int IndexOf(string parameterName) => list.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => list.Insert(index, (OleDbParameter)value);
        public override void Remove(object value) => list.Remove((OleDbParameter)value);
        public override void RemoveAt(int index) => list.RemoveAt(index);
        public override void RemoveAt(string parameterName) => list.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => list[index];
        protected override DbParameter GetParameter(string parameterName) => list[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => list[index] = (OleDbParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => list[IndexOf(parameterName)] = (OleDbParameter)value;
    }

    public class OleDbError
    {
        internal OleDbError(string message, int nativeError)
        {
            Message = message;
            NativeError = nativeError;
        }

        public string Message { get; }
        public int NativeError { get; }
        /// <summary>
        /// SQLState and Source are the same for every error, and each OleDbException built here
        /// holds exactly one error.
        /// </summary>
        public string SQLState => "42000";
        public string Source => "Microsoft OLE DB Provider for SQL Server";
        public override string ToString() => Message;
    }

    public class OleDbErrorCollection : IEnumerable
    {
        private readonly List<OleDbError> list;

        internal OleDbErrorCollection(List<OleDbError> list) => this.list = list;

        public int Count => list.Count;
        public OleDbError this[int index] => list[index];
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class OleDbException : DbException
    {
        internal OleDbException(string message, int nativeError) : base(message) =>
            Errors = new OleDbErrorCollection(new List<OleDbError> { new OleDbError(message, nativeError) });

        public OleDbErrorCollection Errors { get; }

        /// <summary>Runs f; an error of the stand-in comes back as OleDbException with its native number.</summary>
        internal static T Wrap<T>(Func<T> f)
        {
            try
            {
                return f();
            }
            catch (SqlError e)
            {
                // Only SqlError is converted; any other exception passes through unchanged.
                throw new OleDbException(e.Message, e.Number);
            }
        }
    }
}
