/*
 * Collection of PurchaseInvoiceCredit headers on Component.AppServer. Load and Fetch find a header
 * by shop code and document number, and Fetch returns the first match or null. DeleteFull removes
 * one header and all its lines by ID in a single transaction.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace VelriRia.ObjectStore
{
    class PurchaseInvoiceCredits : PersistentObjects.PersistentPurchaseInvoiceCreditCollection<PurchaseInvoiceCredit>
    {
        public PurchaseInvoiceCredits() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newPurchaseInvoiceCredit = (PurchaseInvoiceCredit)base.AddNewCore();
            newPurchaseInvoiceCredit.RowState = DataRowState.Added;

            return newPurchaseInvoiceCredit;
        }

        public bool Load(string shopCode, string invoiceNumber)
        {
            // The invoice number is matched against the DocumentNumber column.
            string sql = string.Format("select * from {0} where {1}=@shopCode and {2}=@invoiceNumber", "[PurchaseInvoiceCredit]", "ShopCode", "DocumentNumber");
            var cmd = (SqlCommand)PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@invoiceNumber", invoiceNumber ?? string.Empty);
            return Load(cmd);
        }

        public static PurchaseInvoiceCredit Fetch(string shopCode, string invoiceNumber)
        {
            var dcs = new PurchaseInvoiceCredits();

            if (dcs.Load(shopCode, invoiceNumber))
            {
                // If more than one header has this shop and number, the first one loaded is
                // returned.
                return dcs[0];
            }

            return null;
        }

        public static void DeleteFull(long purchaseInvoiceCreditId)
        {
            try
            {
                Component.AppServer.BeginTransaction();

                // The long ID is formatted into the text, so 42 gives where
                // PurchaseInvoiceCreditID=42.
                string sql = "delete from {0} where {1}={2}";
                // Lines are removed before their header, so within the transaction no line is left
                // pointing at a deleted header.
                Component.PrepareTextCommand(string.Format(sql, "[PurchaseInvoiceCreditLine]", "PurchaseInvoiceCreditID", purchaseInvoiceCreditId)).ExecuteNonQuery();
                Component.PrepareTextCommand(string.Format(sql, "[PurchaseInvoiceCredit]", "PurchaseInvoiceCreditID", purchaseInvoiceCreditId)).ExecuteNonQuery();

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                // Any failure undoes both deletes, and the exception is rethrown.
                Component.AppServer.Rollback();
                throw;
            }
        }
    }
}
