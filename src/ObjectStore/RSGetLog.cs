/*
 * One RS get log row, adding nothing to its persistent base.
 */
namespace VelriRia.ObjectStore
{
    public class RSGetLog : PersistentObjects.PersistentRSGetLog
    {
    }
}
