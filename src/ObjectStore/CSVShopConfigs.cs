/*
 * Collection of CSVShopConfig records bound to Component.AppServer. Items created through AddNew
 * are marked Added before they are returned.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CSVShopConfigs : PersistentObjects.PersistentCSVShopConfigCollection<CSVShopConfig>
    {
        public CSVShopConfigs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCSVShopConfig = (CSVShopConfig)base.AddNewCore();
            newCSVShopConfig.RowState = DataRowState.Added;

            return newCSVShopConfig;
        }
    }
}
