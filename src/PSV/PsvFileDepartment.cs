/*
 * Loads department and sub-department rows for the current shop into the object store. ImportStart
 * creates both collections and clears the shop's departments, so it must run before any
 * ImportLine. ImportLine treats the first row as a header that only sets the merit-file flag. It
 * routes every later row by its column count, either to a department-only insert or to an upsert
 * of a department together with its sub-department. ImportEnd logs the size of the department
 * collection.
 */
using System;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    class PsvFileDepartment : PsvFileBase
    {
        private Departments _departments;
        private SubDepartments _subDepartments;

        /// <summary>
        /// Set from the header row; once true, every later row takes the department-only path
        /// whatever its column count.
        /// </summary>
        private bool _isMeritFile = false;

        public PsvFileDepartment(string fileName)
            : base(fileName)
        { }

        public override bool RunAsBatch
        {
            get { return false; }
        }

        public override void ImportStart()
        {
            try
            {
                _departments = new Departments();
                LogService.WriteInfoEntry(string.Format("deleting Department/SubDepartment for shop: {0}", ShopCode));
                _departments.DeleteByShop(ShopCode);
                _subDepartments = new SubDepartments();
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFileDepartment.ImportStart", ex);
                throw;
            }
        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                if (lineNo == 1)
                {
                    if (lineValues[0] == "NOMINAL CODE" && lineValues[1] == "DESCRIPTION" && lineValues[2] == "VATCODE")
                    {
                        _isMeritFile = true;
                    }

                    return true;
                }
                // Merit rows use only their first two columns, so extra columns such as the VAT
                // code are ignored.
                if (lineValues.Length == 2 || _isMeritFile)
                {
                    ImportLine(lineValues);
                }
                else if (lineValues.Length == 4)
                {
                    ImportLineEx(lineValues);
                }
                else
                {
                    // Any other count, such as 3 columns, ends here; the catch below logs it with
                    // the line number and returns false rather than stopping the import.
                    throw new Exception("Invalid number of columns, must be 2 (Dep. Only) or 4 (Dep. and Sub Dep)");
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileDepartment.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        private void ImportLine(string[] lineValues)
        {
            Department department = _departments.AddNew();

            // The code doubles as the numeric ID through ConvertToNumber, so "105" gives 105 while
            // a non-numeric code gets an ID built from its character codes.
            department.DepartmentID = ConvertToNumber(lineValues[0]);
            department.ShopCode = ShopCode;
            department.Code = lineValues[0];
            department.Name = lineValues[1];
            if (department.Name.Length > 60)
            {
                department.Name = department.Name.Substring(0, 60);
            }
            department.Update();
        }

        /// <summary>
        /// Parses the value as Int64; if that fails, it joins the decimal character codes and
        /// parses that instead, e.g. "AB" gives "6566" and so 6566. Codes of more than a few
        /// characters can exceed Int64 and throw, which fails the line.
        /// </summary>
        private long ConvertToNumber(string value)
        {
            try
            {
                return Convert.ToInt64(value);
            }
            catch (Exception)
            {
                string ret = string.Empty;
                foreach (var ch in value)
                {
                    ret = string.Format("{0}{1}", ret, (int)ch);
                }
                return Convert.ToInt64(ret);
            }
        }

        private void ImportLineEx(string[] lineValues)
        {
            // Reuses the first department loaded for this shop and trimmed code, otherwise adds
            // one, so repeated rows for the same department update it instead of duplicating it.
            Department department = _departments.Load(ShopCode, lineValues[0].Trim()) ? _departments[0] : _departments.AddNew();
            department.ShopCode = ShopCode;
            department.Code = lineValues[0].Trim();
            //=============Already fixing the length of the name of the depatment to 60 char.==============================================
            department.Name = ImportLineEx_GetName(lineValues[3], 1);
            if (department.Name.Length > 60)
            {
                department.Name = department.Name.Substring(0, 60);
            }
            // Saved before the sub-department is built, because the sub-department reads
            // DepartmentID and Code from it.
            department.UpdatePatch();

            // Sub-departments are matched by shop, department code and the sub code from column 1;
            // column 3 supplies both names.
            SubDepartment subDepartment = _subDepartments.Load(ShopCode, department.Code, lineValues[1].Trim()) ? _subDepartments[0] : _subDepartments.AddNew();
            subDepartment.DepartmentID = department.DepartmentID;
            subDepartment.Code = lineValues[1].Trim();
            subDepartment.DepartmentCode = department.Code;
            //=============Already fixing the length of the name of the sub depatment to 60 char.==============================================
            subDepartment.Name = ImportLineEx_GetName(lineValues[3], 2);
            // An empty second segment, as in "Food/", is stored as UNKNOWN.
            if (subDepartment.Name.Length == 0)
            {
                subDepartment.Name = "UNKNOWN";
            }
            if (subDepartment.Name.Length > 60)
            {
                subDepartment.Name = subDepartment.Name.Substring(0, 60);
            }
            subDepartment.Update();
        }

        /// <summary>
        /// Turns " -- " separators into '/', splits on '/', and returns the trimmed segment at the
        /// 1-based depth; with too few segments it returns the whole converted text untrimmed.
        /// Example: "Food -- Bakery" gives "Food" at depth 1 and "Bakery" at depth 2, while "Food"
        /// at depth 2 gives "Food".
        /// </summary>
        private string ImportLineEx_GetName(string description, int depth)
        {
            if (description.Contains(" -- "))
            {
                description = description.Replace(" -- ", "/");
            }
            var splitted = description.Split(new char[] { '/' });
            if (splitted.Length < depth)
            {
                return description;
            }
            return splitted[depth - 1].Trim();
        }

        public override void ImportEnd()
        {
            try
            {
                // Logging failures are swallowed so ending the import never throws.
                LogService.WriteInfoEntry(string.Format("{0} Department records imported", _departments.Count));
            }
            catch (Exception)
            {
            }
        }
    }
}
