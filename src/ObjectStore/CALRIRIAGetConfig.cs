/*
 * Per-shop configuration record, adding nothing to its persistent base.
 */
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class CALRIRIAGetConfig : PersistentObjects.PersistentCALRIRIAGetConfig
    {
    }
}
