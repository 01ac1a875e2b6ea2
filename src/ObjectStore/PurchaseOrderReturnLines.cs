/*
 * Collection of PurchaseOrderReturnLine rows on Component.AppServer that backs a return's Lines.
 * Items from AddNew come back marked Added.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class PurchaseOrderReturnLines : PersistentObjects.PersistentPurchaseOrderReturnLineCollection<PurchaseOrderReturnLine>
    {
        public PurchaseOrderReturnLines() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newPurchaseOrderReturnLine = (PurchaseOrderReturnLine)base.AddNewCore();
            newPurchaseOrderReturnLine.RowState = DataRowState.Added;

            return newPurchaseOrderReturnLine;
        }
    }
}
