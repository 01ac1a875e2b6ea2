/*
 * Saves a department row with hand-written SQL chosen by RowState. An Added row is inserted and
 * its new identity is read back, and a Modified row has its Code and Name updated by DepartmentID.
 * Rows in any other state are left untouched, and after a save the state is reset to Unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace VelriRia.ObjectStore
{
    class Department : PersistentObjects.PersistentDepartment
    {
        public void UpdatePatch()
        {
            var sql = new StringBuilder();

            if (RowState == DataRowState.Added)
            {
                // run the insert.
                sql.AppendLine("insert into [Department] (ShopCode,Code,Name)");
                sql.AppendLine("values (@shopCode, @code, @name)");
                // ExecuteScalar below returns this value as the first column of the first result
                // row.
                sql.AppendLine("select @@IDENTITY");
            }
            else if (RowState == DataRowState.Modified)
            {
                // run the update.
                sql.AppendLine("update [Department]");
                sql.AppendLine("set    Code = @code, ");
                sql.AppendLine("       Name = @name ");
                // An update does not change ShopCode. The row is picked by the DepartmentID
                // written into the text.
                sql.AppendLine(string.Format("where  {0} = {1}", FIELD_DEPARTMENTID, DepartmentID));
            }
            else { return; }

            // Run the query.
            var cmd = Component.PrepareTextCommand(sql.ToString());
            cmd.Parameters.AddWithValue("@shopCode", ShopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@code", Code ?? string.Empty);
            cmd.Parameters.AddWithValue("@name", Name ?? string.Empty);
            var returnValue = cmd.ExecuteScalar();
            // RowState is still Added here because the reset comes later. Moving the reset earlier
            // would skip reading the new ID.
            if (RowState == DataRowState.Added)
            {
                // Update the object with the new ID.
                DepartmentID = Convert.ToInt32(returnValue);
            }

            // This should be updated we have a new identification.
            _dataRowState = DataRowState.Unchanged;
        }
    }
}
