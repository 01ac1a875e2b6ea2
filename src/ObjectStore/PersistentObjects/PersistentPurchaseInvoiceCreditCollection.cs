/*
 * Loads, deletes and adds PurchaseInvoiceCredit rows for a typed collection, by stored procedure
 * or by a text query when a default ordering is set. Rows read are handed to the base reader
 * processing. New rows get the collection's server connection and the Added state.
 */
using Advent.Data.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentPurchaseInvoiceCreditCollection<T> : BaseDataObjectCollection<T>
    {
        public PersistentPurchaseInvoiceCreditCollection(ServerConnection serverConnection)
            : base(serverConnection)
        {
            _tableName = "[PurchaseInvoiceCredit]";
        }

        public T First
        {
            get
            {
                // On an empty collection this returns default(T), which is null for reference
                // types.
                if (base.Items.Count > 0)
                    return base.Items[0];
                else
                    return default(T);
            }
        }

        public bool Load()
        {
            SqlDataReader reader = null;
            if (_defaultOrderBy == String.Empty)
                reader = _server.ExecuteProcAndReturnReader("purchaseinvoicecredit_SelectAll");
            else
            {
                // The ordering text is appended verbatim after the table name, so it must hold the
                // full ORDER BY clause.
                SqlCommand cmd = (SqlCommand)PrepareTextCommand(String.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
                reader = cmd.ExecuteReader();
            }
            // This goes straight to the base reader, so an empty result returns false and never
            // throws.
            return base.ProcessReader(reader);
        }

        private bool ProcessDataReader(SqlDataReader reader)
        {
            if (!base.ProcessReader(reader))
            {
                // With the flag set, an empty keyed load throws instead of returning false.
                if (_throwNoDataException)
                    throw new AvLoadFailedException(_tableName);
                return false;
            }
            else
                return true;
        }

        public bool Load(Int64 purchaseInvoiceCreditID)
        {
            SqlCommand cmd = (SqlCommand)PrepareSpCommand("purchaseinvoicecredit_SelectByDbKey");
            cmd.Parameters.Add("PurchaseInvoiceCreditID", SqlDbType.BigInt);
            cmd.Parameters["PurchaseInvoiceCreditID"].Value = purchaseInvoiceCreditID;
            return this.ProcessDataReader(cmd.ExecuteReader());
        }

        public void Delete(Int64 purchaseInvoiceCreditID)
        {
            SqlCommand cmd = (SqlCommand)PrepareSpCommand("purchaseinvoicecredit_DeleteByDbKey");
            cmd.Parameters.Add("PurchaseInvoiceCreditID", SqlDbType.BigInt);
            cmd.Parameters["PurchaseInvoiceCreditID"].Value = purchaseInvoiceCreditID;
            // Only the database row is removed; any loaded item stays in Items.
            cmd.ExecuteNonQuery();
        }

        protected override object AddNewCore()
        {
            // The cast requires T to implement IPersistentObject.
            IPersistentObject newRow = (IPersistentObject)base.AddNewCore();
            newRow.DBServer = _server;
            newRow.RowState = DataRowState.Added;
            return newRow;
        }
    }
}
