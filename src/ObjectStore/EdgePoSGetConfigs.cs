/*
 * Collection of EdgePoSGetConfig records on Component.AppServer. LoadByShopCode selects rows whose
 * ShopCode equals the given code, with null sent as empty. Fetch wraps it to return one config or
 * null, and SelectAll loads all records ordered by ShopCode.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class EdgePoSGetConfigs : PersistentObjects.PersistentEdgePoSGetConfigCollection<EdgePoSGetConfig>
    {
        public EdgePoSGetConfigs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newEdgePoSGetConfig = (EdgePoSGetConfig)base.AddNewCore();
            newEdgePoSGetConfig.RowState = DataRowState.Added;

            return newEdgePoSGetConfig;
        }

        public bool LoadByShopCode(string shopCode)
        {
            // The table name comes from the base class field _tableName rather than a literal.
            var cmd = (SqlCommand)PrepareTextCommand(string.Format("select * from {0} where {1}=@shopCode", _tableName, "ShopCode"));
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            return Load(cmd);
        }

        public static EdgePoSGetConfigs SelectAll()
        {
            var configs = new EdgePoSGetConfigs { OrderBy = "ShopCode" };
            configs.Load();

            return configs;
        }

        public static EdgePoSGetConfig Fetch(string shopCode)
        {
            var cs = new EdgePoSGetConfigs();
            
            if (cs.LoadByShopCode(shopCode))
            {
                // When several configs share the shop code, only the first one loaded is returned.
                return cs.First;
            }

            return null;
        }
    }
}
