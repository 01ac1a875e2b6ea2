/*
 * Collection of CSVMap records on Component.AppServer. Fetch loads one map by its numeric
 * CSVMapID, or returns null when none loads.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CSVMaps : PersistentObjects.PersistentCSVMapCollection<CSVMap>
    {
        public CSVMaps() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCSVMap = (CSVMap)base.AddNewCore();
            newCSVMap.RowState = DataRowState.Added;

            return newCSVMap;
        }

        public static CSVMap Fetch(int mapId)
        {
            var csvMaps = new CSVMaps();

            // The int ID is formatted into the text, so 7 gives where CSVMapID=7.
            if (csvMaps.Load(csvMaps.PrepareTextCommand(string.Format("select * from {0} where {1}={2}", "[CSVMap]", "CSVMapID", mapId))))
            {
                return csvMaps.First;
            }

            return null;
        }
    }
}
