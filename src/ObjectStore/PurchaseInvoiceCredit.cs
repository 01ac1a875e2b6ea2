using System;

namespace VelriRia.ObjectStore
{
    /// <summary>
    /// Each line is stamped with the parent's PurchaseInvoiceCreditID only after the parent's
    /// Update(), so the lines carry the parent's key as it stands after that save.
    /// </summary>
    class PurchaseInvoiceCredit : PersistentObjects.PersistentPurchaseInvoiceCredit
    {
        public enum DirectionEnum
        {
            Receiving = 1
        }

        public enum UnitIdentifierEnum
        {
            Unknown = 0
        }

        private PurchaseInvoiceCreditLines _lines;
        public PurchaseInvoiceCreditLines Lines
        {
            get
            {
                // Lines is created on first access, so it is never null. A credit whose lines were
                // never touched saves no lines.
                if (_lines == null)
                {
                    _lines = new PurchaseInvoiceCreditLines();
                }

                return _lines;
            }
        }

        /// <summary>
        /// This function is similar to the behaviour of Update(), but it saves all
        /// the lines to the database.
        /// </summary>
        public void UpdateFull()
        {
            try
            {
                Component.AppServer.BeginTransaction();

                // Save the parent.
                Update();

                // Now update all the lines.
                foreach (var pr in Lines)
                {
                    pr.PurchaseInvoiceCreditID = PurchaseInvoiceCreditID;
                    pr.Update();
                }

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                // Any failure rolls back the parent and all lines together, then rethrows the
                // original exception unchanged.
                Component.AppServer.Rollback();
                throw;
            }
        }
    }
}
