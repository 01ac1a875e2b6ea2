/*
 * Reads, deletes and creates rows of the [Transaction] table through the base collection's server
 * connection. Both Load overloads fill the collection by passing a data reader to the base
 * ProcessReader. Only the keyed load goes through ProcessDataReader, which can raise on an empty
 * result. Items added through the collection get this collection's server and an Added row state.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Advent.Common.Attributes;
using Advent.CodeBase;
using Advent.Data.Core;
namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentTransactionCollection<T> : BaseDataObjectCollection<T>
    {
        public PersistentTransactionCollection(ServerConnection serverConnection) : base(serverConnection)
        {
            // Used by the text query in Load and named in the load-failed exception.
            _tableName = "[Transaction]";
            
        }
        public T First
        {
            get
            {
                // With no items this returns default(T), which is null when T is a reference type.
                if (base.Items.Count == 0)
                    return default(T);
                else
                    return (base.Items[0]);
            }
        }

        
        public bool Load()
        {
            SqlDataReader reader = null;
            // An empty order clause uses the stored procedure; otherwise a text query puts the
            // order clause after the table name.
            if (_defaultOrderBy == string.Empty)
            {
                reader = _server.ExecuteProcAndReturnReader("transaction_SelectAll");
            }
            else
            {
                reader = (SqlDataReader)(PrepareTextCommand($"Select * From {_tableName} {_defaultOrderBy}").ExecuteReader());
            }
            return base.ProcessReader(reader);
        }

        private bool ProcessDataReader(SqlDataReader reader)
        {
            // A false result from the base either throws with the table name, when
            // _throwNoDataException is set, or returns false.
            if (!base.ProcessReader(reader))
            {
                if (_throwNoDataException)
                {
                    throw new AvLoadFailedException(_tableName);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        
        public bool Load(Int64 transactionID)
        {

            SqlCommand cmd = (SqlCommand)PrepareSpCommand("transaction_SelectByDbKey");
            cmd.Parameters.Add("TransactionID", SqlDbType.BigInt);
            cmd.Parameters["TransactionID"].Value = transactionID;

            return ProcessDataReader(cmd.ExecuteReader());
        
        }
        
		public void Delete(Int64 transactionID)
        {

            SqlCommand cmd = (SqlCommand)PrepareSpCommand("transaction_DeleteByDbKey");
            cmd.Parameters.Add("TransactionID", SqlDbType.BigInt);
            cmd.Parameters["TransactionID"].Value = transactionID;

            cmd.ExecuteNonQuery();
        
        }
        protected override object AddNewCore()
        {

            // The cast requires every new item to implement IPersistentObject.
            IPersistentObject obj = (IPersistentObject)base.AddNewCore();
            obj.DBServer = _server;
            obj.RowState = DataRowState.Added;
            return obj;

        }
    }
}
