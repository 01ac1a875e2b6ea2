/*
 * RS get configuration whose UseODBC is true only when RSODBCConnString is non-empty.
 */
namespace VelriRia.ObjectStore
{
    public class RSGetConfig : PersistentObjects.PersistentRSGetConfig
    {
        public bool UseODBC => !string.IsNullOrEmpty(RSODBCConnString);
    }
}
