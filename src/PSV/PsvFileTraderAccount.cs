/*
 * Inserts or updates trader accounts for the current shop, with the ledger fixed per instance by
 * the constructor. Nothing is deleted first. Each row after the header is matched on shop, ledger
 * and account reference, and either updates the loaded account or adds a new one. String fields
 * are cut to their maximum lengths before saving, and validation failures are logged field by
 * field.
 */
using System;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    class PsvFileTraderAccount : PsvFileBase
    {
        private TraderAccountLedgerEnum _ledger;
        private TraderAccounts _traderAccounts;
        
        public PsvFileTraderAccount(string fileName, TraderAccountLedgerEnum ledger)
            : base(fileName)
        {
            _ledger = ledger;
        }

        public override bool RunAsBatch
        {
            get { return false; }
        }

        public override void ImportStart()
        {
            try
            {
                _traderAccounts = new TraderAccounts();
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFileTraderAccount.ImportStart", ex);
                throw;
            }
        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                if (lineNo == 1)
                {
                    return true;
                }
                // Columns 0 to 7 are required; column 8, the station, is optional.
                if (lineValues.Length < 8)
                {
                    throw new Exception("Invalid number of columns");
                }
                
                // Rows with a blank reference are skipped with a warning and still count as a
                // success.
                if (string.IsNullOrEmpty(lineValues[0].Trim()))
                {
                    LogService.WriteWarningEntry(string.Format("PsvFileTraderAccount.ImportLine @ lineNo={0}: Account Reference is blank !!!", lineNo));
                    return true;
                }

                TraderAccount traderAccount = null;
                // Loading by shop, ledger and reference makes the import an upsert; the first
                // loaded match is the one updated.
                if (_traderAccounts.Load(ShopCode, _ledger, lineValues[0].Trim()))
                {
                    traderAccount = _traderAccounts[0];
                }
                else
                {
                    traderAccount = _traderAccounts.AddNew();
                }

                traderAccount.ShopCode = ShopCode;
                traderAccount.AccountLedgerID = Convert.ToInt32(_ledger);
                traderAccount.AccountReference = lineValues[0].Trim();

                traderAccount.AccountName = lineValues[1];
                // Only a null or empty name gets the placeholder; a name made of spaces is kept.
                if (string.IsNullOrEmpty(traderAccount.AccountName))
                {
                    traderAccount.AccountName = "NO NAME FROM EPoS";
                }

                traderAccount.AddressLine1 = lineValues[2];
                traderAccount.AddressLine2 = lineValues[3];
                traderAccount.AddressLine3 = lineValues[4];
                traderAccount.AddressLine4 = lineValues[5];
                traderAccount.ContactName = lineValues[6];
                traderAccount.TelephoneNo = lineValues[7];

                if (lineValues.Length > 8)
                {
                    string station = lineValues[8].Trim();
                    if (!string.IsNullOrEmpty(station))
                    {
                        // Stations of the form A plus a number are stored as "A#" plus the number,
                        // e.g. "A12" gives "A#12"; anything else, including a lone "A", is stored
                        // unchanged.
                        string stationNo = station.Substring(1);
                        int result = 0;
                        if (station.StartsWith("A") && int.TryParse(stationNo, out result))
                        {
                            traderAccount.VALVIDORAccountNumber = string.Format("A#{0}", stationNo);
                        }
                        else
                        {
                            traderAccount.VALVIDORAccountNumber = station;
                        }
                    }
                }


                // Every string field longer than its MaxLength is cut to that length before the
                // save; a null value counts as length 0 and is left alone.
                foreach (DataField df in traderAccount.Fields)
                {
                    if (df.DataType == typeof(string))
                    {
                        if (System.Convert.ToString(df.CurrentValue).Length > df.MaxLength)
                        {
                            df.CurrentValue = df.CurrentValue.ToString().Substring(0, df.MaxLength);
                        }
                    }
                }
                traderAccount.Update();
                return true;
            }
            catch (AvValidationException avvex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileTraderAccount.ImportLine @ lineNo={0}", lineNo), "Trader account record failed to update:");
                foreach (AvDataException dex in avvex.ExceptionList)
                {
                    LogService.WriteErrorEntry(string.Format("PsvFileTraderAccount.ImportLine @ lineNo={0}", lineNo), string.Format("{0}: {1}", dex.DataField.FieldName, dex.Message));
                }
                return false;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileTraderAccount.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        public override void ImportEnd()
        {
            try
            {
                LogService.WriteInfoEntry(string.Format("{0} {1} Account records imported", _traderAccounts.Count, _ledger.ToString()));
            }
            catch (Exception)
            {
            }
        }
    }
}
