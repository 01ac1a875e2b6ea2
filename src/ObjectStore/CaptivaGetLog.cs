/*
 * One Captiva get log row, adding nothing to its persistent base.
 */
namespace VelriRia.ObjectStore
{
    public class CaptivaGetLog : PersistentObjects.PersistentCaptivaGetLog
    {
    }
}
