/*
 * Return line whose PurchaseOrderReturn setter copies the parent's PurchaseOrderReturnID, or 0
 * when set to null.
 */
namespace VelriRia.ObjectStore
{
    class PurchaseOrderReturnLine : PersistentObjects.PersistentPurchaseOrderReturnLine
    {
        private PurchaseOrderReturn _purchaseOrderReturn;
        public PurchaseOrderReturn PurchaseOrderReturn
        {
            get
            {
                return _purchaseOrderReturn;
            }
            set
            {
                _purchaseOrderReturn = value;

                if (_purchaseOrderReturn == null)
                {
                    this.PurchaseOrderReturnID = 0;
                }
                else
                {
                    // The ID is copied only at assignment. PurchaseOrderReturn.UpdateFull
                    // reassigns it after saving the parent.
                    this.PurchaseOrderReturnID = _purchaseOrderReturn.PurchaseOrderReturnID;
                }
            }
        }
    }
}
