/*
 * Collection of PurchaseOrderReturn headers bound to Component.AppServer. Its only override marks
 * each item created through AddNew as Added.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class PurchaseOrderReturns : PersistentObjects.PersistentPurchaseOrderReturnCollection<PurchaseOrderReturn>
    {
        public PurchaseOrderReturns() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newPurchaseOrderReturn = (PurchaseOrderReturn)base.AddNewCore();
            newPurchaseOrderReturn.RowState = DataRowState.Added;

            return newPurchaseOrderReturn;
        }
    }
}
