/*
 * Wraps a UdlDbConnector so it works on a temporary copy of a UDL file aimed at the database named
 * in the static DatabaseName; all other members pass straight through. Setting UDLFile copies the
 * given file into a new temp file and points the inner connector at it. Disposal deletes that file
 * and rolls back any open transaction. DatabaseName must be set before UDLFile, because the copy
 * reads it at assignment time.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.GEObüro.IO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace VELVORA.DBAdmin.Data
{
    public class BackupDbConnector : IDbConnector, IDisposable
    {
        private bool disposed;
        /// <summary>
        /// Each instance creates its own inner connector at construction, and every delegated
        /// member goes to it.
        /// </summary>
        private IDbConnector Connector { get; } = new UdlDbConnector();
        /// <summary>
        /// Shared across all instances because it is static; this class itself never reads
        /// SourceConnector.
        /// </summary>
        public static IDbConnector SourceConnector { get; set; }
        public static string DatabaseName { get; set; }

        public bool IsSysAdmin => Connector.IsSysAdmin;
        public string UDLFile
        {
            get => Connector.UDLFile;
            set
            {
                // Each assignment creates a fresh empty temp file on disk, which UdlFile.Copy then
                // fills with the given UDL adjusted for DatabaseName.
                var tmpFile = Path.GetTempFileName();
                UdlFile.Copy(value, tmpFile, DatabaseName);
                if (Connector.UDLFile == tmpFile) return;

                Connector.UDLFile = tmpFile;
            }
        }

        public OleDbConnection Connection => Connector.Connection;
        public OleDbTransaction Transaction => Connector.Transaction;
        public int? CommandTimeout => Connector.CommandTimeout;

        public List<Action> AfterCommit => Connector.AfterCommit;

        public void BeginTransaction() => Connector.BeginTransaction();
        public void BeginTransaction(IsolationLevel isolationLevel) => Connector.BeginTransaction(isolationLevel);
        public void CommitTransaction() => Connector.CommitTransaction();
        public OleDbCommand CreateCommand(string sql) => Connector.CreateCommand(sql);
        public OleDbConnection CreateConnection() => Connector.CreateConnection();
        public OleDbDataAdapter CreateDataAdapter(string sql) => Connector.CreateDataAdapter(sql);
        public OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter) => Connector.CreateDataAdapter(sql, initDataAdapter);
        public OleDbParameter CreateParameter(object o, Type type) => Connector.CreateParameter(o, type);
        public OleDbParameter CreateParameter(object o) => Connector.CreateParameter(o);
        public int ExecuteNonQuery(string sql, params object[] args) => Connector.ExecuteNonQuery(sql, args);
        public int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, params object[] args) => Connector.ExecuteNonQuery(sql, initCommand, args);
        public int ExecuteNonQuery(string sql, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args) => Connector.ExecuteNonQuery(sql, initCommand, connection, args);
        public T ExecuteScalar<T>(string select, params object[] args) => Connector.ExecuteScalar<T>(select, args);
        public T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, params object[] args) => Connector.ExecuteScalar<T>(select, initCommand, args);
        public T ExecuteScalar<T>(string select, Action<OleDbCommand> initCommand, OleDbConnection connection, params object[] args) => Connector.ExecuteScalar<T>(select, initCommand, connection, args);
        public bool ExistTransaction() => Connector.ExistTransaction();
        public void ReplaceForeignKeyValue(string tableName, int oldId, int newId) => Connector.ReplaceForeignKeyValue(tableName, oldId, newId);
        public void ResetPasswort() => Connector.ResetPasswort();
        public void RollbackTransaction() => Connector.RollbackTransaction();

        public OleDbCommand CreateCommand(string sql, OleDbConnection connection)
        {
            return Connector.CreateCommand(sql, connection);
        }

        public OleDbDataAdapter CreateDataAdapter(string sql, OleDbConnection connection)
        {
            return Connector.CreateDataAdapter(sql, connection);
        }

        public OleDbDataAdapter CreateDataAdapter(string sql, Action<OleDbDataAdapter> initDataAdapter,
            OleDbConnection connection)
        {
            return Connector.CreateDataAdapter(sql, initDataAdapter, connection);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, the finaliser no longer runs for this instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed branch deletes the temp UDL file and rolls back an open transaction.
        /// The finaliser path just marks the instance disposed, and the flag turns later calls into
        /// no-ops.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (File.Exists(Connector.UDLFile))
                    {
                        File.Delete(Connector.UDLFile);
                    }

                    if (Transaction != null)
                    {
                        RollbackTransaction();
                    }
                }
            }

            disposed = true;
        }

        ~BackupDbConnector()
        {
            Dispose(false);
        }
    }
}
