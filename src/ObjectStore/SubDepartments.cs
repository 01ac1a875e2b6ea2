/*
 * Collection of SubDepartment rows on Component.AppServer that loads sub-departments by shop code,
 * department code and sub-department code.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace VelriRia.ObjectStore
{
    class SubDepartments : PersistentObjects.PersistentSubDepartmentCollection<SubDepartment>
    {
        public SubDepartments() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newSubDepartment = (SubDepartment)base.AddNewCore();
            newSubDepartment.RowState = DataRowState.Added;

            return newSubDepartment;
        }

        public bool Load(string shopCode, string departmentCode, string subDepartmentCode)
        {
            // Department supplies the shop and department code, joined on DepartmentID, and only
            // SubDepartment columns are returned. Format index 2 fills both sides of the join,
            // while Code is passed twice, once for each table.
            var query = @"select b.* from {0} a, {1} b where a.{2} = b.{2} and a.{3} = @shopCode and a.{4} = @departmentCode and b.{5} = @subDepartmentCode";
            query = string.Format(query, "[Department]", "[SubDepartment]", "DepartmentID", "ShopCode", "Code", "Code");

            var cmd = (SqlCommand)this.PrepareTextCommand(query);
            // Null codes are sent as empty strings.
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@departmentCode", departmentCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@subDepartmentCode", subDepartmentCode ?? string.Empty);
            return Load(cmd);
        }
    }
}
