/*
 * Loads a journal export, from a CSV file or an Excel sheet, into a DataTable whose columns are
 * named F1, F2, …, and answers filtered queries on it. The constructor reads the file at once, so
 * every query works on the same loaded table. Queries pick rows with DataView row filters on the
 * shop in F2, the journal type in F5 and the reference in F8. The constants are the journal type
 * values matched in F5.
 */
namespace VelriRia.CSVImport
{
    internal class EuroDataFile
    {
        public const string JTYPE_SALES = "60 - Sales & Collections";
        public const string JTYPE_BUNKER_SALES = "65 - Consignment";
        public const string JTYPE_ACC_SALES = "20 - Sales";

        private string _fileName;
        private System.Data.DataTable _fileContent;

        public EuroDataFile(string fileName)
        {
            _fileName = fileName;
            // The extension test ignores case; any other extension goes to the Excel reader.
            if (fileName.ToLower().EndsWith(".csv"))
            {
                ReadFile();
            }
            else
            {
                ReadFile_Excel();
            }
        }

        private void ReadFile()
        {
            CSVFileReader csvFileReader = new CSVFileReader();
            // Numbering from 1 gives columns F1, F2, …, the names the filters below use; no header
            // row is taken.
            csvFileReader.FieldNumberStartsAt = 1;
            csvFileReader.ReadFile(_fileName, false);
            if (csvFileReader.FileContent.Rows.Count == 0) { throw new System.Exception("File is empty"); }
            _fileContent = csvFileReader.FileContent;
        }

        private void ReadFile_Excel()
        {
            string sheetName = "A$";
            // HDR=No makes the provider name the columns F1, F2, …, as the CSV path does, and
            // IMEX=1 asks it to read mixed columns as text.
            string conStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + _fileName + ";Extended Properties=\"Excel 12.0;HDR=No;IMEX=1\"";
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(conStr);
            conn.Open();
            _fileContent = new System.Data.DataTable(sheetName);
            if (!string.IsNullOrEmpty(sheetName))
            {
                System.Data.OleDb.OleDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "Select * From [" + sheetName + "]";
                cmd.CommandType = System.Data.CommandType.Text;
                System.Data.OleDb.OleDbDataAdapter tempadp = new System.Data.OleDb.OleDbDataAdapter(cmd);
                tempadp.Fill(_fileContent);
            }
            conn.Close();
        }

        /// <summary>
        /// Returns a copy of the shop's rows for one journal type, leaving out rows whose F8
        /// contains VAT; for JTYPE_ACC_SALES only rows with F10 = 'd' are kept.
        /// </summary>
        public System.Data.DataTable GetSales(string shopCode, string type)
        {
            System.Data.DataView dv = new System.Data.DataView(_fileContent);
            dv.RowFilter = "F2='" + EscapeFilterValue(shopCode) + "' and F5='" + EscapeFilterValue(type) + "' and F8 not like '%VAT%'";
            if (type == JTYPE_ACC_SALES)
                dv.RowFilter += " and F10='d'";

            return dv.ToTable();
        }

        /// <summary>
        /// Collects each distinct F1 text from the shop's rows in the three sales journal types,
        /// parsed with Convert.ToDateTime; a repeated F1 value is added once.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.DateTime> GetSalesDates(string shopCode)
        {
            System.Collections.Generic.Dictionary<string, System.DateTime> result = new System.Collections.Generic.Dictionary<string, System.DateTime>();
            System.Data.DataView dv = new System.Data.DataView(_fileContent);
            dv.RowFilter = "F2='" + EscapeFilterValue(shopCode) + "' and ( F5='20 - Sales' or F5='65 - Consignment' or F5='60 - Sales & Collections')";
            foreach (System.Data.DataRowView item in dv)
            {
                if (!result.ContainsKey(item["F1"].ToString()))
                    result.Add(item["F1"].ToString(), System.Convert.ToDateTime(item["F1"]));
            }
            return result;
        }

        /// <summary>
        /// Returns F11 of the single VAT row for one date, shop, type, sign and reference. It
        /// returns 0 when there is no such row and throws when there are several. For
        /// JTYPE_ACC_SALES, F8 must equal refNo and F9 must start with VAT; for other types, F8
        /// must be refNo followed by " VAT".
        /// </summary>
        public double GetSaleVAT(string shopCode, string type, string date, string refNo, string sign)
        {
            System.Data.DataView dv = new System.Data.DataView(_fileContent);
            if (type == JTYPE_ACC_SALES)
            {
                dv.RowFilter = "F1='" + EscapeFilterValue(date) + "' and F2='" + EscapeFilterValue(shopCode) + "' and F5='" + EscapeFilterValue(type) + "' and F10='" + EscapeFilterValue(sign) + "' and F8='" + EscapeFilterValue(refNo) + "' and F9 like 'VAT%'";
            }
            else
            {
                dv.RowFilter = "F1='" + EscapeFilterValue(date) + "' and F2='" + EscapeFilterValue(shopCode) + "' and F5='" + EscapeFilterValue(type) + "' and F10='" + EscapeFilterValue(sign) + "' and F8='" + EscapeFilterValue(refNo) + " VAT'";
            }

            if (dv.Count == 0)
            {
                return 0;
            }
            else if (dv.Count == 1)
            {
                return System.Convert.ToDouble(dv[0]["F11"]);
            }
            else
            {
                throw new System.Exception("shop " + shopCode + ": too many VAT lines for " + refNo);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value cannot close the quoted literal in a row filter; for
        /// example it's becomes it''s. A null value stays null and joins the filter as empty text.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }
    }
}
