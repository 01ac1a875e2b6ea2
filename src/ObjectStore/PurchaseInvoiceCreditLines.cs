/*
 * Collection of PurchaseInvoiceCreditLine rows on Component.AppServer, used as a credit's Lines.
 * Each item from AddNew is marked Added.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class PurchaseInvoiceCreditLines : PersistentObjects.PersistentPurchaseInvoiceCreditLineCollection<PurchaseInvoiceCreditLine>
    {
        public PurchaseInvoiceCreditLines() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newPurchaseInvoiceCreditLine = (PurchaseInvoiceCreditLine)base.AddNewCore();
            newPurchaseInvoiceCreditLine.RowState = DataRowState.Added;

            return newPurchaseInvoiceCreditLine;
        }
    }
}
