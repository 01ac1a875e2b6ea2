using System;
using System.IO;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    /// <summary>
    /// Imports one day's transactions. The day is taken from the file name, and every line's date
    /// must match it.
    /// </summary>
    class PsvFileTransaction : PsvFileBase
    {
        private DateTime _dateOnFile;
        private Transactions _transactions = new Transactions();

        public PsvFileTransaction(string fileName)
            : base(fileName)
        { }

        public override bool RunAsBatch
        {
            get { return true; }
        }

        public override void ImportStart()
        {
            _transactions = new Transactions();
            // Any error here is not caught in this method, so an unreadable file name ends the
            // import before any line is read.
            _dateOnFile = GetDateFromFileName(Path.GetFileName(FileName));
        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                if (lineNo == 1 && lineValues[0].Trim().ToLower() != ShopCode.Trim().ToLower())
                {
                    return true;
                }
                // Columns 0 to 13 are required. Column 14 is optional.
                if (lineValues.Length < 14)
                {
                    throw new Exception("Invalid number of columns");
                }

                if (ShopEPoSCode == "HT")
                {
                    // For HT shops, a line with a blank column 3 is skipped without error.
                    if (string.IsNullOrEmpty(lineValues[3].Trim()))
                    {
                        return true;
                    }
                }


                Transaction transaction = _transactions.AddNew();
                transaction.TransactionDate = ParseDate(lineValues[4]).Date;

                // Each line whose date differs from the file-name date fails on its own and is
                // logged.
                if (transaction.TransactionDate != _dateOnFile)
                {
                    throw new Exception(string.Format("Date specified on file name [{0}] does not match with Transaction Date [{1}] - first error at line: [{2}] ", _dateOnFile.ToShortDateString(), transaction.TransactionDate.ToShortDateString(), lineNo));
                }

                transaction.ShopCode = ShopCode;
                if (!string.IsNullOrEmpty(lineValues[1].Trim()))
                {
                    transaction.ShopTillNo = Convert.ToInt32(lineValues[1]);
                }
                transaction.CustomerAccountNumber = lineValues[2].Trim();
                transaction.TransactionReference = lineValues[5].Trim();
                
                if (ShopEPoSCode == "HT")
                {
                    // For HT shops, an account number of "0" means no account.
                    if (transaction.CustomerAccountNumber == "0")
                    {
                        transaction.CustomerAccountNumber = string.Empty;
                    }
                    // The description comes from column 6, or from column 3 when column 6 is
                    // blank. On account lines it gains an "Account " prefix unless it already
                    // starts with "account".
                    string tranDecText = string.IsNullOrEmpty(lineValues[6].Trim()) ? lineValues[3].Trim() : lineValues[6].Trim();
                    if (!string.IsNullOrEmpty(transaction.CustomerAccountNumber) && !tranDecText.ToLower().StartsWith("account")) 
                    {
                        tranDecText = "Account " + tranDecText;
                    }

                    transaction.TransactionCode = ParseTranCode(tranDecText);
                    if (tranDecText.ToLower() == "account payment")
                    {
                        // The code is prefixed with the digit 9, so transaction code 12 gives
                        // AccountPaymentType 912.
                        transaction.AccountPaymentType = Convert.ToInt32("9" + transaction.TransactionCode.ToString());
                    }
                    transaction.TransactionSecondReference = tranDecText;
                    
                }
                else
                {
                    transaction.TransactionCode = ParseTranCode(lineValues[3].Trim());
                    transaction.TransactionSecondReference = lineValues[6].Trim();
                }
                
                transaction.Department = lineValues[9].Trim();
                transaction.SubDepartment = lineValues[10].Trim();
                transaction.CostCentre = lineValues[11].Trim();
                transaction.GoodsValue = Convert.ToDouble(lineValues[7]);
                // A blank tax value becomes 0, but GoodsValue in column 7 must always be numeric.
                transaction.TaxValue = string.IsNullOrEmpty(lineValues[8]) ? 0 : Convert.ToDouble(lineValues[8]);
                if (!string.IsNullOrEmpty(lineValues[12].Trim()))
                {
                    transaction.TaxCode = Convert.ToInt32(lineValues[12]);
                }

                if (lineValues.Length >= 15 && !string.IsNullOrEmpty(lineValues[14]))
                {
                    // Only "1" sets the flag to true. Any other non-empty value sets it to false,
                    // and a missing or empty column leaves it unchanged.
                    transaction.IsAccountSaleChargedToTill = lineValues[14].Trim() == "1" ? true : false;
                }

                transaction.Update();
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileTransaction.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        public override void ImportEnd()
        {
            try
            {
                LogService.WriteInfoEntry(string.Format("{0} Transaction records imported", _transactions.Count));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Expects the name to end in yyMMdd followed by four characters, such as ".csv". The six
        /// digits are rearranged into dd/MM/yy and parsed with the invariant culture.
        /// </summary>
        private DateTime GetDateFromFileName(string fileName) 
        {
            string tempDateStr;
            DateTime tempDate; 
            try
            {
                tempDateStr = fileName.Substring(fileName.Length - 10, 6);
                tempDateStr = string.Format("{0}/{1}/{2}", tempDateStr.Substring(4, 2), tempDateStr.Substring(2, 2), tempDateStr.Substring(0, 2));
                tempDate = DateTime.ParseExact(tempDateStr, "dd/MM/yy", System.Globalization.CultureInfo.InvariantCulture);
                tempDate = tempDate.Date;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to retrieve Date from file name: [{1}]{0}{0}Error Details: {2}", Environment.NewLine, fileName, ex.Message));
            }
            return tempDate;
        }

        private DateTime ParseDate(string dateStr)
        {
            try
            {
                // A six-character value is read as yyMMdd in the 2000s. Anything else goes to
                // Convert.ToDateTime under the current culture.
                if (dateStr.Length == 6)
                {
                    int year = Convert.ToInt32(dateStr.Substring(0, 2)) + 2000;
                    int month = Convert.ToInt32(dateStr.Substring(2, 2));
                    int day = Convert.ToInt32(dateStr.Substring(4, 2));
                    return new DateTime(year, month, day);
                }
                return Convert.ToDateTime(dateStr);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("String: {0} cannot be converted to valid date!", dateStr));
            }
        }

        private int ParseTranCode(string code)
        {
            // HT shops send descriptive text that is mapped to a code. Other shops send the
            // numeric code directly.
            return ShopEPoSCode == "HT" ? EPoSSpecific_HT_FormatTranType(code) : Convert.ToInt32(code);
        }
    }
}
