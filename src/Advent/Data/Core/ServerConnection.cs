/*
 * Keeps one SqlConnection and at most one local SqlTransaction, and hands out commands bound to
 * both. ActiveConnection creates and opens the connection on demand. Every command goes through
 * PrepareCommand, which reads ActiveConnection before ActiveTransaction, so a reopen has already
 * dropped a stale transaction by the time the command is enlisted. BeginTransaction, Commit and
 * Rollback only change the stored transaction, which Close and any reopen also clear.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Advent.Data.Core
{
    /// <summary>
    /// One SQL Server connection shared by the data objects, with at most one local transaction on it.
    /// The connection opens itself when it is first used.
    /// </summary>
    public class ServerConnection
    {
        private SqlConnection _connection;
        private SqlTransaction _transaction;

        public string ConnectionString { get; set; }

        public SqlConnection ActiveConnection
        {
            get
            {
                if (_connection == null)
                    _connection = new SqlConnection(ConnectionString);

                // A transaction cannot outlive its connection, so the reference is dropped
                // whenever the connection has to be opened again.
                if (_connection.State != ConnectionState.Open)
                {
                    _transaction = null;
                    _connection.Open();
                }

                return _connection;
            }
        }

        public SqlTransaction ActiveTransaction
        {
            get
            {
                // SqlTransaction.Connection turns null once the transaction has been committed or
                // rolled back, so such a finished transaction counts as none.
                if (_transaction != null && _transaction.Connection == null)
                    _transaction = null;

                return _transaction;
            }
        }

        public void Open()
        {
            // A changed ConnectionString needs a new SqlConnection; discarding the old one lets
            // ActiveConnection build it from the new string.
            if (_connection != null && _connection.ConnectionString != ConnectionString)
            {
                Close();
                _connection = null;
            }

            var connection = ActiveConnection;
        }

        public void Close()
        {
            if (_connection == null)
                return;

            _transaction = null;
            _connection.Close();
        }

        /// <summary>
        /// Opens a transaction; one that is already open is joined, and the first Commit or Rollback ends it.
        /// </summary>
        public void BeginTransaction()
        {
            if (ActiveTransaction != null)
                return;

            _transaction = ActiveConnection.BeginTransaction();
        }

        public void Commit()
        {
            if (ActiveTransaction == null)
                throw new InvalidOperationException("There is no active transaction to commit.");

            _transaction.Commit();
            _transaction = null;
        }

        public void Rollback()
        {
            // Unlike Commit, having no transaction is not an error here, so a catch block can call
            // Rollback without checking first.
            if (ActiveTransaction == null)
                return;

            _transaction.Rollback();
            _transaction = null;
        }

        public int ExecuteNonQuery(string sql)
        {
            return PrepareCommand(sql, CommandType.Text).ExecuteNonQuery();
        }

        public SqlDataReader ExecuteProcAndReturnReader(string procName)
        {
            return PrepareCommand(procName, CommandType.StoredProcedure).ExecuteReader();
        }

        public DataTable ExecuteCommandAndReturnTable(SqlCommand cmd)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(cmd))
                adapter.Fill(table);
            return table;
        }

        internal SqlCommand PrepareCommand(string commandText, CommandType commandType)
        {
            var cmd = new SqlCommand(commandText, ActiveConnection);
            // SqlCommand refuses to run on a connection with a pending local transaction unless it
            // is given that transaction, so every command is enlisted; outside a transaction this
            // is null.
            cmd.Transaction = ActiveTransaction;
            cmd.CommandType = commandType;
            return cmd;
        }
    }
}
