/*
 * Collection of CBEGetConfig records on Component.AppServer. SelectAll loads all of them ordered
 * by SiteID, and Fetch returns one config for a shop code, or null.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CBEGetConfigs : PersistentObjects.PersistentCBEGetConfigCollection<CBEGetConfig>
    {
        public CBEGetConfigs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCBEGetConfig = (CBEGetConfig)base.AddNewCore();
            newCBEGetConfig.RowState = DataRowState.Added;

            return newCBEGetConfig;
        }

        public static CBEGetConfigs SelectAll()
        {
            var configs = new CBEGetConfigs { OrderBy = "SiteID" };
            configs.Load();

            return configs;
        }

        public static CBEGetConfig Fetch(string shopCode)
        {
            var cs = new CBEGetConfigs();
            
            // Uses the base Load overload that takes a string. When it reports no rows, Fetch
            // returns null.
            if (cs.Load(shopCode))
            {
                return cs.First;
            }

            return null;
        }
    }
}
