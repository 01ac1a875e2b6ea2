/*
 * One CBE get log row, with nothing added to its persistent base.
 */
namespace VelriRia.ObjectStore
{
    public class CBEGetLog : PersistentObjects.PersistentCBEGetLog
    {
    }
}
