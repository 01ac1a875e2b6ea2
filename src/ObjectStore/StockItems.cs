/*
 * Collection of StockItem rows on Component.AppServer. It can delete every item of a shop and
 * fetch one item by shop, supplier and item code. Both operations bind null codes as empty strings
 * and allow commands up to 600 seconds.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace VelriRia.ObjectStore
{
    class StockItems : PersistentObjects.PersistentStockItemCollection<StockItem>
    {
        public StockItems() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newStockItem = (StockItem)base.AddNewCore();
            newStockItem.RowState = DataRowState.Added;

            return newStockItem;
        }

        public void DeleteByShop(string shopCode)
        {
            // Uses the base _tableName, so it deletes from whatever table this collection is bound
            // to.
            var cmd = (SqlCommand)this.PrepareTextCommand(string.Format("delete from {0} where {1}=@shopCode", _tableName, "ShopCode"));
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.CommandTimeout = 600;
            cmd.ExecuteNonQuery();
        }

        public static StockItem FetchByItemCode(string shopCode, string supplierCode, string itemCode)
        {
            var stockItems = new StockItems();

            var cmdText = new StringBuilder();
            cmdText.AppendLine(string.Format("select    *"));
            cmdText.AppendLine(string.Format("from      {0}", "[StockItem]"));
            cmdText.AppendLine(string.Format("where     {0} = @shopCode", "ShopCode"));
            cmdText.AppendLine(string.Format("and       {0} = @supplierCode", "SupplierCode"));
            cmdText.AppendLine(string.Format("and       {0} = @itemCode", "ItemCode"));

            var cmd = Component.PrepareTextCommand(cmdText.ToString());
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@supplierCode", supplierCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@itemCode", itemCode ?? string.Empty);
            cmd.CommandTimeout = 600;

            // First() is reached only when Load reports rows. With several matches the first one
            // loaded is returned, and otherwise the result is null.
            if (stockItems.Load(cmd))
            {
                return stockItems.First();
            }

            return null;
        }
    }
}
