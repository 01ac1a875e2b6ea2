/*
 * Imports one shop's sales from a EuroData file inside a single AppServer transaction. ImportFile
 * first deletes that shop's stored transactions for every sales date in the file, then imports the
 * sales, bunker sales and account sales journals in that order. For each row, PopulateMapping
 * makes sure the department, sub-department, tax rate and transaction type lookup records exist,
 * creating any that are missing through the Get helpers. Those helpers share four static caches
 * that load from the store on first use. On any failure the whole import is rolled back and the
 * caches are cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.ComponentModel;

using VelriRia.Data;
using VelriRia.ObjectStore;

namespace VelriRia.CSVImport
{
    class EuroDataImportEngine
    {
        #region Private Methods
        #region attr private members
        /// <summary>
        /// Static caches shared by every import in the process; null means not loaded yet. Entries
        /// created during an import are added here, so the caches are reset in ImportFile's catch
        /// block.
        /// </summary>
        private static Departments _departments;
        private static SubDepartments _subDepartments;
        private static TaxRates _taxRates;
        private static TransactionTypes _tranTypes;
        #endregion

        #region attr private methods
        /// <summary>
        /// Returns the first department whose code and shop code match, ignoring case. If none
        /// matches, it adds one to the cached collection and saves it with UpdatePatch. An empty
        /// descr gives the name "dep: " plus the code, so code "12" becomes "dep: 12".
        /// GetSubDepartment always passes an empty descr.
        /// </summary>
        private static Department GetDepartment(string shopCode, string code, string descr)
        {
            if (_departments == null)
            {
                _departments = new Departments();
                _departments.Load();
            }

            Department department = null;
            foreach (Department dep in _departments)
            {
                if ((dep.Code.ToLower() == code.ToLower()) && (dep.ShopCode.ToLower() == shopCode.ToLower()))
                {
                    department = dep;
                    break;
                }
            }

            if (department == null)
            {
                department = _departments.AddNew();
                department.ShopCode = shopCode;
                department.Code = code;
                department.Name = string.IsNullOrEmpty(descr) ? "dep: " + code : descr;
                department.UpdatePatch();   
            }

            return department;
        }

        /// <summary>
        /// Resolves the parent department first, creating it if needed, and then matches the
        /// sub-department on that DepartmentID plus a case-insensitive code. The same sub code
        /// under two departments therefore gives two records, and the shop is scoped only through
        /// the department.
        /// </summary>
        private static SubDepartment GetSubDepartment(string shopCode, string depCode, string code, string descr)
        {
            if (_subDepartments == null)
            {
                _subDepartments = new SubDepartments();
                _subDepartments.Load();
            }

            SubDepartment subDepartment = null;
            Department department = GetDepartment(shopCode, depCode, string.Empty);

            foreach (SubDepartment sub in _subDepartments)
            {
                if (sub.DepartmentID == department.DepartmentID && sub.Code.ToLower() == code.ToLower())
                {
                    subDepartment = sub;
                    break;
                }
            }

            if (subDepartment == null)
            {
                subDepartment = _subDepartments.AddNew();
                subDepartment.DepartmentID = department.DepartmentID;
                subDepartment.DepartmentCode = department.Code;
                subDepartment.Code = code;
                // Unlike departments and tax rates, the name has no fallback, so an empty descr is
                // stored as it is.
                subDepartment.Name = descr;
                subDepartment.Update();
            }

            return subDepartment;
        }

        /// <summary>
        /// Matches on the integer code and a case-insensitive shop code. The rate parsed below is
        /// applied only when a new tax rate is created; an existing record keeps its stored rate.
        /// </summary>
        private static TaxRate GetTaxRate(string shopCode, int code, string descr)
        {
            if (_taxRates == null)
            {
                _taxRates = new TaxRates();
                _taxRates.Load();
            }

            TaxRate tax = null;
            foreach (TaxRate t in _taxRates)
            {
                if (t.Code == code && t.ShopCode.ToLower() == shopCode.ToLower())
                {
                    tax = t;
                    break;
                }
            }

            // Takes the rate from the number just before the first "%". For "VAT 20%", pos is 6
            // and the last space before it is at 3, so Substring(3, 3) is " 20" and the rate is
            // 20. If there is no space before "%", or "%" is the first character, or the text does
            // not parse, the rate stays 0.
            double rate = 0;
            {
                int pos = descr.IndexOf("%");
                if (pos > 0)
                {
                    int start = descr.LastIndexOf(" ", pos);
                    if (start > 0)
                    {
                        double.TryParse(descr.Substring(start, pos - start).Trim(), out rate);
                    }
                }
            }

            if (tax == null)
            {
                tax = _taxRates.AddNew();
                tax.ShopCode = shopCode;
                tax.Code = code;
                // The name is trimmed and cut to at most 20 characters.
                tax.Name = string.IsNullOrEmpty(descr) ? string.Format("tax: {0}", code) : descr;
                tax.Name = tax.Name.Trim();
                if (tax.Name.Length > 20)
                    tax.Name = tax.Name.Substring(0, 20);
                tax.Rate = rate;
                tax.Update();
            }

            return tax;
        }

        /// <summary>
        /// Matches on the integer code and shop code. New types with codes 1 and 2 get fixed names
        /// whatever descr says; other codes use descr, or "tran type: N" when descr is empty.
        /// </summary>
        private static TransactionType GetTranType(string shopCode, int code, string descr)
        {
            if (_tranTypes == null)
            {
                _tranTypes = new TransactionTypes();
                _tranTypes.Load();
            }

            TransactionType tt = null;
            foreach (TransactionType t in _tranTypes)
            {
                if (t.Code == code && t.ShopCode.ToLower() == shopCode.ToLower())
                {
                    tt = t;
                    break;
                }
            }

            if (tt == null)
            {
                tt = _tranTypes.AddNew();
                tt.ShopCode = shopCode;
                tt.Code = code;
                if (code == 1)
                    tt.Name = "Sales";
                else if (code == 2)
                    tt.Name = "Accont Sales";
                else
                    tt.Name = string.IsNullOrEmpty(descr) ? string.Format("tran type: {0}", code) : descr;

                tt.Update();
            }

            return tt;
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true on success. On failure it rethrows after the rollback, so it never returns
        /// false.
        /// </summary>
        public static bool ImportFile(CSVShopConfig shopConfig, string fileName)
        {
            try
            {
                Component.AppServer.BeginTransaction();
                EuroDataFile file = new EuroDataFile(fileName);
                // Deletes existing rows for each sales date, so importing the same file again
                // replaces those days instead of adding duplicates. Single quotes in the shop code
                // are doubled and the date is written as yyyy-MM-dd. The file is read by
                // CSVShopCode, but rows are deleted by ShopCode.
                foreach (KeyValuePair<string, DateTime> item in file.GetSalesDates(shopConfig.CSVShopCode))
                {
                    Component
                        .PrepareTextCommand("delete from [Transaction] where ShopCode = '"
                                            + (shopConfig.ShopCode ?? string.Empty).Replace("'", "''") + "' and TransactionDate = '" + item.Value.ToString("yyyy-MM-dd") + "'")
                        .ExecuteNonQuery();
                }
                // The three journal types run in this fixed order and share the transaction opened
                // above.
                ImportTransactions(shopConfig, file, EuroDataFile.JTYPE_SALES);
                ImportTransactions(shopConfig, file, EuroDataFile.JTYPE_BUNKER_SALES);
                ImportTransactions(shopConfig, file, EuroDataFile.JTYPE_ACC_SALES);

                Component.AppServer.Commit();
                return true;
            }
            catch (Exception)
            {
                Component.AppServer.Rollback();
                // Clears the caches because they may hold records added inside the transaction
                // that was just rolled back.
                _departments = null; _subDepartments = null; _taxRates = null; _tranTypes = null;
                throw;
            }
        }

        /// <summary>
        /// Reads the file's rows for one journal type. Column F1 is the date, F4 the line id, F8 to
        /// F10 the reference parts and F11 the amount. Each row is added as a Transaction and saved
        /// at once.
        /// </summary>
        private static void ImportTransactions(CSVShopConfig shopConfig, EuroDataFile file, string jType)
        {
            Transactions tranCol = new Transactions();
            foreach (DataRow sale in file.GetSales(shopConfig.CSVShopCode, jType).Rows)
            {
                try
                {
                    EuroDataFileTranRef tr = new EuroDataFileTranRef(jType, sale["F8"].ToString(), sale["F9"].ToString(), sale["F10"].ToString());

                    int tranCode;
                    // A code that is not numeric is converted through the shop's CSV map.
                    if (!int.TryParse(tr.TransactionCode, out tranCode))
                        tranCode = (int)shopConfig.CSVMap.GetCSVFileMap(tr.TransactionCode);
                    tr.TransactionCodeInt = tranCode;

                    // PopulateMapping logs its errors and does not throw, so a row is still
                    // imported when creating a lookup record fails.
                    PopulateMapping(shopConfig.ShopCode, tr);

                    double vat = file.GetSaleVAT(shopConfig.CSVShopCode, jType, sale["F1"].ToString(), tr.RawValue, tr.Sign);
                    double amount = Convert.ToDouble(sale["F11"]);
                    Transaction tr1 = tranCol.AddNew();
                    tr1.ShopCode = shopConfig.ShopCode;
                    tr1.TransactionCode = tranCode;

                    tr1.TransactionDate = Convert.ToDateTime(sale["F1"]);
                    tr1.TransactionReference = tr.RawValue.Trim();
                    if (jType == EuroDataFile.JTYPE_BUNKER_SALES)
                        tr1.TransactionReference += " [B]";
                    tr1.TransactionSecondReference = tr.Description.Trim();
                    tr1.CustomerAccountNumber = "";
                    tr1.Department = tr.Department;
                    tr1.SubDepartment = tr.SubDepartment;
                    // The goods value is gross, amount plus VAT, and both values take the sign
                    // from InvertSign. For example, with amount 10, VAT 2 and InvertSign -1,
                    // GoodsValue is -12 and TaxValue is -2.
                    tr1.GoodsValue = (amount + vat) * tr.InvertSign;
                    tr1.TaxCode = tr.TaxCode;
                    tr1.TaxValue = vat * tr.InvertSign;
                    tr1.Update();
                }
                catch (Exception e)
                {
                    // Adds the F4 line id to the message. The exception then reaches ImportFile,
                    // which rolls back the whole import.
                    throw new Exception("File Line ID: " + sale["F4"].ToString() + "\nERROR: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Only sale references create a department, sub-department and tax rate; every reference
        /// gets a transaction type. Any error is logged with the shop code and raw reference and
        /// then swallowed.
        /// </summary>
        private static void PopulateMapping(string shopCode, EuroDataFileTranRef tranRef)
        {
            try
            {
                if (tranRef.IsSale)
                {
                    GetDepartment(shopCode, tranRef.Department, string.Empty);
                    GetSubDepartment(shopCode, tranRef.Department, tranRef.SubDepartment, tranRef.Description);
                    GetTaxRate(shopCode, tranRef.TaxCode, tranRef.Description);
                }

                GetTranType(shopCode, tranRef.TransactionCodeInt, tranRef.Description);
            }
            catch (Exception e)
            {
                LogService.WriteErrorEntry("PopulateMapping", string.Format("{0} {1} {2}", shopCode, tranRef.RawValue, e.Message));
            }
        }
        #endregion
    }
}
