/*
 * Stock item record, adding nothing to its persistent base class.
 */
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class StockItem : PersistentObjects.PersistentStockItem
    {
    }
}
