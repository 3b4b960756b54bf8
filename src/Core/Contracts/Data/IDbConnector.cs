/*
 * Describes database access over OLE DB: creating connections, commands, adapters and parameters,
 * running statements with positional arguments, and controlling a transaction. In UdlDbConnector,
 * Connection and Transaction are set only between BeginTransaction and Commit or Rollback, and
 * commands created in that span join the transaction. AfterCommit actions run after a commit and
 * are dropped on rollback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace VELVORA.Core.Contracts.Data
{
    public interface IDbConnector
    {
        bool IsSysAdmin { get; }
        string UDLFile { get; set; }
        OleDbConnection Connection { get; }
        OleDbTransaction Transaction { get; }
        /// <summary>
        /// When null, commands keep the provider's default timeout.
        /// </summary>
        int? CommandTimeout { get; }
        List<Action> AfterCommit { get; }

        void BeginTransaction();
        void BeginTransaction(IsolationLevel isolationLevel);
        void CommitTransaction();
        void RollbackTransaction();
        bool ExistTransaction();
        OleDbConnection CreateConnection();
        OleDbCommand CreateCommand(string sql);
        OleDbCommand CreateCommand(string sql, OleDbConnection connection);
        OleDbDataAdapter CreateDataAdapter(string sql);
        OleDbDataAdapter CreateDataAdapter(string sql, OleDbConnection connection);
        OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter);
        OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter, OleDbConnection connection);
        OleDbParameter CreateParameter(object o);
        OleDbParameter CreateParameter(object o, Type type);
        /// <summary>
        /// Each entry of args becomes one positional ? parameter, in order; an explicit null array
        /// adds a single null parameter.
        /// </summary>
        int ExecuteNonQuery(string sql, params object[] args);
        int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, params object[] args);
        int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args);
        T ExecuteScalar<T>(string select, params object[] args);
        T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, params object[] args);
        T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args);
        void ReplaceForeignKeyValue(string tableName, int oldId, int newId);
        void ResetPasswort();
    }

    public interface IRestoreTableData
    {
        /// <summary>Copies the row with the id from the table of sourceDatabase into the current database.</summary>
        void Restore(string sourceDatabase, string table, int id);
    }
}
