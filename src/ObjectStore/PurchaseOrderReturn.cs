using System;

namespace VelriRia.ObjectStore
{
    class PurchaseOrderReturn : PersistentObjects.PersistentPurchaseOrderReturn
    {
        private PurchaseOrderReturnLines _lines;
        /// <summary>
        /// Created empty on first read; nothing is loaded from the database here.
        /// </summary>
        public PurchaseOrderReturnLines Lines
        {
            get
            {
                if (_lines == null)
                {
                    _lines = new PurchaseOrderReturnLines();
                }

                return _lines;
            }
        }

        /// <summary>
        /// This function is similar to the behaviour of Update(), but it saves all
        /// the lines to the database.
        /// </summary>
        public void UpdateFull(bool doNotUseTran = false)
        {
            try
            {
                if (doNotUseTran == false)
                {
                    Component.AppServer.BeginTransaction();
                }

                // Save the parent.
                Update();

                // Now update all the lines.
                foreach (var pr in Lines)
                {
                    // Set after the parent's Update, so a newly inserted parent's ID reaches every
                    // line.
                    pr.PurchaseOrderReturnID = PurchaseOrderReturnID;
                    pr.Update();
                }

                if (doNotUseTran == false)
                {
                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                if (doNotUseTran == false)
                {
                    Component.AppServer.Rollback();
                }

                throw;
            }
        }
    }
}
