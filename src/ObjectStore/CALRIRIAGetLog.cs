/*
 * A single log row that records one CALRIRIA get attempt and its outcome.
 */
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class CALRIRIAGetLog : PersistentObjects.PersistentCALRIRIAGetLog
    {
    }
}
