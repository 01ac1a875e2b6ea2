/*
 * Per-site CBE configuration record with no members beyond its persistent base.
 */
namespace VelriRia.ObjectStore
{
    public class CBEGetConfig : PersistentObjects.PersistentCBEGetConfig
    {
    }
}
