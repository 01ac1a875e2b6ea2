/*
 * Shop CSV configuration that fetches its CSVMap by CSVMapID on first read and keeps it. A null
 * result is not kept, so it is fetched again on the next read.
 */
namespace VelriRia.ObjectStore
{
    public class CSVShopConfig : PersistentObjects.PersistentCSVShopConfig
    {
        private CSVMap _csvMap;
        public CSVMap CSVMap
        {
            get
            {
                if (_csvMap == null)
                {
                    _csvMap = CSVMaps.Fetch(CSVMapID);
                }

                return _csvMap;
            }
        }
    }
}
