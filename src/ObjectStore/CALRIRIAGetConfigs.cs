/*
 * Collection of CALRIRIAGetConfig records bound to Component.AppServer. It marks new items as
 * Added and can load every record ordered by DALLARAShopID.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class CALRIRIAGetConfigs : PersistentObjects.PersistentCALRIRIAGetConfigCollection<CALRIRIAGetConfig>
    {
        public CALRIRIAGetConfigs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCALRIRIAGetConfig = (CALRIRIAGetConfig)base.AddNewCore();
            // Items created by AddNew pass through here, and the Added state flags them as rows
            // not yet stored.
            newCALRIRIAGetConfig.RowState = DataRowState.Added;

            return newCALRIRIAGetConfig;
        }

        public static CALRIRIAGetConfigs SelectAll()
        {
            var configs = new CALRIRIAGetConfigs { OrderBy = "DALLARAShopID" };
            configs.Load();

            return configs;
        }
    }
}
