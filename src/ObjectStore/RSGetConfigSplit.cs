/*
 * RS configuration split record with nothing added to its base.
 */
namespace VelriRia.ObjectStore
{
    public class RSGetConfigSplit : PersistentObjects.PersistentRSGetConfigSplit
    {
    }
}
