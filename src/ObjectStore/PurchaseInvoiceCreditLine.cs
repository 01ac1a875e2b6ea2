/*
 * Invoice or credit line whose PurchaseInvoiceCredit setter copies the parent's ID into
 * PurchaseInvoiceCreditID, or 0 when set to null.
 */
namespace VelriRia.ObjectStore
{
    class PurchaseInvoiceCreditLine : PersistentObjects.PersistentPurchaseInvoiceCreditLine
    {
        private PurchaseInvoiceCredit _purchaseInvoiceCredit;
        public PurchaseInvoiceCredit PurchaseInvoiceCredit
        {
            get
            {
                return _purchaseInvoiceCredit;
            }
            set
            {
                _purchaseInvoiceCredit = value;

                if (_purchaseInvoiceCredit == null)
                {
                    this.PurchaseInvoiceCreditID = 0;
                }
                else
                {
                    // The ID is copied only at assignment. PurchaseInvoiceCredit.UpdateFull sets
                    // it again after the parent is saved.
                    this.PurchaseInvoiceCreditID = _purchaseInvoiceCredit.PurchaseInvoiceCreditID;
                }
            }
        }
    }
}
