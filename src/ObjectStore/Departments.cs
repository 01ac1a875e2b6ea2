/*
 * Collection of Department rows on Component.AppServer. It loads by shop code, or by shop and
 * department code, and can delete all departments of one shop together with their sub-departments.
 * The Load overloads bind null codes as empty strings and return the base Load result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace VelriRia.ObjectStore
{
    class Departments : PersistentObjects.PersistentDepartmentCollection<Department>
    {
        public Departments() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newDepartment = (Department)base.AddNewCore();
            newDepartment.RowState = DataRowState.Added;

            return newDepartment;
        }

        public bool Load(string shopCode)
        {
            var query = @"select * from {0} where {1} = @shopCode";
            query = string.Format(query, "[Department]", "ShopCode");

            var cmd = (SqlCommand)this.PrepareTextCommand(query);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            return Load(cmd);
        }

        public bool Load(string shopCode, string departmentCode)
        {
            // Department codes are matched only within the given shop.
            var query = @"select * from {0} where {1} = @shopCode and {2} = @departmentCode";
            query = string.Format(query, "[Department]", "ShopCode", "Code");

            var cmd = (SqlCommand)this.PrepareTextCommand(query);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@departmentCode", departmentCode ?? string.Empty);
            return Load(cmd);
        }

        public void DeleteByShop(string shopCode)
        {
            try
            {
                // Both deletes run between BeginTransaction and Commit. Any exception rolls back
                // and is rethrown unchanged.
                Component.AppServer.BeginTransaction();

                // Delete the sub departments first.
                string deleteSubDepts = "delete b from Department a, SubDepartment b where a.DepartmentID=b.DepartmentID and\ta.ShopCode=@shopCode";
                // Then delete the departments.
                string deleteDepts = "delete from Department where ShopCode=@shopCode";

                // Sub-departments go first because their delete finds them through the join to the
                // shop's Department rows. Once those rows are gone, the join would match nothing.
                var cmdSubDepts = (SqlCommand)PrepareTextCommand(deleteSubDepts);
                cmdSubDepts.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
                // Each delete may run for up to 600 seconds before timing out.
                cmdSubDepts.CommandTimeout = 600;
                cmdSubDepts.ExecuteNonQuery();

                var cmdDepts = (SqlCommand)PrepareTextCommand(deleteDepts);
                cmdDepts.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
                cmdDepts.CommandTimeout = 600;
                cmdDepts.ExecuteNonQuery();

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                throw;
            }
        }
    }
}
