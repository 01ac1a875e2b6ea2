/*
 * Sub-department record with no members beyond its persistent base.
 */
namespace VelriRia.ObjectStore
{
    class SubDepartment : PersistentObjects.PersistentSubDepartment
    {
    }
}
