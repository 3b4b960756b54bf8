using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data.Queries;

namespace VELVORA.Core.Data
{
    /// <summary>
    /// OLE DB connector whose connection string comes from a .udl file. Outside a transaction each
    /// command gets its own connection; a transaction keeps one connection until it ends.
    /// </summary>
    public class UdlDbConnector : IDbConnector
    {
        public string UDLFile { get; set; }
        public OleDbConnection Connection { get; private set; }
        public OleDbTransaction Transaction { get; private set; }
        public int? CommandTimeout { get; set; }
        public List<Action> AfterCommit { get; } = new List<Action>();

        public bool IsSysAdmin => ExecuteScalar<int>("SELECT IS_SRVROLEMEMBER('sysadmin')") == 1;

        /// <summary>
        /// A .udl holds "[oledb]", a comment line and the init string; the init string is the last
        /// line that is neither a section nor a comment.
        /// </summary>
        public static string ReadConnectionString(string udlPath)
        {
            return File.ReadAllLines(udlPath).Last(l => l.Trim().Length > 0 && !l.StartsWith(";") && !l.StartsWith("["));
        }

        public OleDbConnection CreateConnection()
        {
            var connection = new OleDbConnection(ReadConnectionString(UDLFile));
            connection.Open();
            return connection;
        }

        public void BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);

        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            Connection = CreateConnection();
            Transaction = Connection.BeginTransaction(isolationLevel);
        }

        public void CommitTransaction()
        {
            Transaction.Commit();
            EndTransaction();
            var actions = AfterCommit.ToList();
            AfterCommit.Clear();
            actions.ForEach(action => action());
        }

        public void RollbackTransaction()
        {
            Transaction.Rollback();
            AfterCommit.Clear();
            EndTransaction();
        }

        private void EndTransaction()
        {
            Connection.Dispose();
            Connection = null;
            Transaction = null;
        }

        public bool ExistTransaction() => Transaction != null;

        public OleDbCommand CreateCommand(string sql) => CreateCommand(sql, null);

        /// <summary>
        /// Without a connection the command runs on the transaction's connection, or on a new one
        /// that is closed when the command is disposed.
        /// </summary>
        public OleDbCommand CreateCommand(string sql, OleDbConnection connection)
        {
            var own = connection == null && Connection == null;
            var command = new OleDbCommand(sql, connection ?? Connection ?? CreateConnection());
            if (own)
            {
                command.Disposed += (_, __) => command.Connection.Dispose();
            }
            return Prepare(command);
        }

        private OleDbCommand Prepare(OleDbCommand command)
        {
            if (command.Connection == Connection)
            {
                command.Transaction = Transaction;
            }
            if (CommandTimeout.HasValue)
            {
                command.CommandTimeout = CommandTimeout.Value;
            }
            return command;
        }

        public OleDbDataAdapter CreateDataAdapter(string sql) => CreateDataAdapter(sql, null, null);

        public OleDbDataAdapter CreateDataAdapter(string sql, OleDbConnection connection) => CreateDataAdapter(sql, null, connection);

        public OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter) => CreateDataAdapter(sql, initDataAdapter, null);

        /// <summary>The adapter opens and closes its connection itself while it fills.</summary>
        public OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter, OleDbConnection connection)
        {
            var command = new OleDbCommand(sql, connection ?? Connection ?? new OleDbConnection(ReadConnectionString(UDLFile)));
            var adapter = new OleDbDataAdapter(Prepare(command));
            initDataAdapter?.Invoke(adapter);
            return adapter;
        }

        public OleDbParameter CreateParameter(object o) => new OleDbParameter { Value = o ?? DBNull.Value };

        public OleDbParameter CreateParameter(object o, Type type) => CreateParameter(o == null ? null : Convert.ChangeType(o, type));

        public int ExecuteNonQuery(string sql, params object[] args) => ExecuteNonQuery(sql, null, null, args);

        public int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, params object[] args) => ExecuteNonQuery(sql, initCommand, null, args);

        public int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args)
        {
            return Execute(sql, initCommand, connection, args, command => command.ExecuteNonQuery());
        }

        public T ExecuteScalar<T>(string select, params object[] args) => ExecuteScalar<T>(select, null, null, args);

        public T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, params object[] args) => ExecuteScalar<T>(select, initCommand, null, args);

        /// <summary>Null and DBNull give default(T); other values are converted to T.</summary>
        public T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args)
        {
            var value = Execute(select, initCommand, connection, args, command => command.ExecuteScalar());
            if (value == null || value is DBNull)
            {
                return default(T);
            }
            return value is T result ? result : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        /// <summary>Each argument becomes a positional ? parameter, in order.</summary>
        private TResult Execute<TResult>(string sql, Action<OleDbCommand> initCommand, OleDbConnection connection,
            object[] args, Func<OleDbCommand, TResult> run)
        {
            using (var command = CreateCommand(sql, connection))
            {
                foreach (var arg in args ?? new object[] { null })
                {
                    command.Parameters.Add(CreateParameter(arg));
                }
                initCommand?.Invoke(command);
                return run(command);
            }
        }

        /// <summary>
        /// Points every reference column of the table (named "#" and the table name without "GB")
        /// from oldId to newId.
        /// </summary>
        public void ReplaceForeignKeyValue(string tableName, int oldId, int newId)
        {
            var column = "#" + (tableName.StartsWith("GB") ? tableName.Substring(2) : tableName);
            foreach (DataRow row in this.Fill("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = " + Database.Text(column)).Rows)
            {
                ExecuteNonQuery($"UPDATE {Database.Name((string)row[0])} SET {Database.Name(column)} = ? WHERE {Database.Name(column)} = ?", newId, oldId);
            }
        }

        /// <summary>Sets the password of the .udl's login back to the password the .udl holds.</summary>
        public void ResetPasswort()
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ReadConnectionString(UDLFile) };
            ExecuteNonQuery($"ALTER LOGIN {Database.Name((string)builder["User ID"])} WITH PASSWORD = {Database.Text((string)builder["Password"])}");
        }
    }
}
