/*
 * Configuration split record, adding nothing to its persistent base class.
 */
namespace VelriRia.ObjectStore
{
    public class CBEGetConfigSplit : PersistentObjects.PersistentCBEGetConfigSplit
    {
    }
}
