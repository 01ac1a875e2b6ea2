/*
 * Collection of RSGetConfig records on Component.AppServer. SelectAll loads every config ordered
 * by SiteID, and Fetch returns the first config for a shop code, or null.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class RSGetConfigs : PersistentObjects.PersistentRSGetConfigCollection<RSGetConfig>
    {
        public RSGetConfigs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newRSGetConfig = (RSGetConfig)base.AddNewCore();
            newRSGetConfig.RowState = DataRowState.Added;

            return newRSGetConfig;
        }

        public static RSGetConfigs SelectAll()
        {
            var configs = new RSGetConfigs { OrderBy = "SiteID" };
            configs.Load();

            return configs;
        }

        public static RSGetConfig Fetch(string shopCode)
        {
            var cs = new RSGetConfigs();
            
            // Relies on the base Load overload that takes a string, and no rows means null.
            if (cs.Load(shopCode))
            {
                return cs.First;
            }

            return null;
        }
    }
}
