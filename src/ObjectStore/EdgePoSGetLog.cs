/*
 * One EdgePoS get log row, adding nothing to its persistent base.
 */
namespace VelriRia.ObjectStore
{
    public class EdgePoSGetLog : PersistentObjects.PersistentEdgePoSGetLog
    {
    }
}
