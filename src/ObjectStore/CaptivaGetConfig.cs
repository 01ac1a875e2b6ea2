/*
 * Defines a CaptivaGetConfig business object and its collection bound to Component.AppServer.
 * SelectAll builds a collection, orders it by SiteID and loads it; items created through
 * AddNewCore are flagged as Added rows.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using VelriRia.ObjectStore.PersistentObjects;
using Advent.Common.PersistentObjects;
namespace VelriRia.ObjectStore
{
	/// <summary>
	/// Business object class for CaptivaGetConfig
	/// </summary>
    public class CaptivaGetConfig : PersistentCaptivaGetConfig
	{
        public CaptivaGetConfig() : base() {} 
    }
}

namespace VelriRia.ObjectStore 
{
	/// <summary>
	/// Collection class for CaptivaGetConfigCollection
	/// </summary>
    public class CaptivaGetConfigs : PersistentCaptivaGetConfigCollection<CaptivaGetConfig>
	{
		public CaptivaGetConfigs() : base(Component.AppServer) {}

		protected override object AddNewCore()
		{
			CaptivaGetConfig item = (CaptivaGetConfig)base.AddNewCore();
			// New items from the base are cast and flagged Added before being handed back.
			item.RowState = DataRowState.Added;
			return item;
		}

        public static CaptivaGetConfigs SelectAll()
        {
            // Method to select all items
            CaptivaGetConfigs items = new CaptivaGetConfigs();
            // Set before Load so the ordering is in place when loading runs.
            items.OrderBy = "SiteID";
            items.Load();
            return items;
        }
        
	}
}
