/*
 * EdgePoS get configuration record with no members beyond its base.
 */
namespace VelriRia.ObjectStore
{
    public class EdgePoSGetConfig : PersistentObjects.PersistentEdgePoSGetConfig
    {
    }
}
