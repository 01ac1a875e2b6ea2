/*
 * Rebuilds the current shop's stock items from a file in which each row can carry several inner
 * and outer barcodes. ImportStart clears the shop's items and resets the error count. ImportLine
 * gathers the row's valid barcodes without duplicates through AppendToBarCodeList and
 * ClearBarCode, works out an item code, and creates one stock item record per barcode via
 * CreateNewStockItem. Failed records are counted in _errorCount so that ImportEnd can report
 * created and rejected totals.
 */
using System;
using System.Collections.Generic;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    class PsvFileStockItem : PsvFileBase
    {
        /// <summary>
        /// Records whose creation failed; shared by CreateNewStockItem and ImportEnd.
        /// </summary>
        int _errorCount;
        private StockItems _stockItems;

        public PsvFileStockItem(string fileName)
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
                _errorCount = 0;
                _stockItems = new StockItems();
                LogService.WriteInfoEntry(string.Format("deleting StockItems for shop: {0}", ShopCode));
                _stockItems.DeleteByShop(ShopCode);
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFileStockItem.ImportStart", ex);
                throw;
            }

        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                if (lineValues.Length < 6)
                {
                    throw new Exception("Invalid number of columns");
                }

                // Inner barcodes are added first, so a code listed as both inner and outer keeps
                // the Inner type.
                List<BarCode> barCodes = new List<BarCode>();
                AppendToBarCodeList(barCodes, lineValues[2], StockItemBarCodeTypeEnum.Inner);
                AppendToBarCodeList(barCodes, lineValues[3], StockItemBarCodeTypeEnum.Outer);

                string itemCode = lineValues[1].Trim();
                // A blank item code is taken from the last six characters of the first barcode,
                // e.g. 5012345678900 gives 678900; shorter barcodes are used whole.
                if (string.IsNullOrEmpty(itemCode) && barCodes.Count > 0)
                {
                    if (barCodes[0].Code.Length >= 6)
                    {
                        itemCode = barCodes[0].Code.Substring(barCodes[0].Code.Length - 6, 6);
                    }
                    else
                    {
                        itemCode = barCodes[0].Code;
                    }
                }

                int createCount = 0;
                // Each barcode becomes its own record, sharing supplier, item code, department and
                // description; a row with no valid barcode creates nothing and still returns true.
                foreach (BarCode bc in barCodes)
                {
                    if (CreateNewStockItem(lineValues, itemCode, bc))
                    {
                        createCount++;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileStockItem.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        private struct BarCode
        {
            public BarCode(string code, StockItemBarCodeTypeEnum type)
            {
                Code = code;
                Type = type;
            }

            public string Code;
            public StockItemBarCodeTypeEnum Type;
        }

        /// <summary>
        /// Splits a comma-separated list, cleans each entry, and appends those that are not empty
        /// and not already in the list, so duplicates within a column and across both columns are
        /// dropped.
        /// </summary>
        private void AppendToBarCodeList(List<BarCode> uniqueList, string barCodesCsvList, StockItemBarCodeTypeEnum type)
        {
            var split = barCodesCsvList.Split(new char[] { ',' });
            for (int i = 0; i <= split.Length - 1; i++)
            {
                bool doAppend = true;
                string barcode = ClearBarCode(split[i]);
                if (!string.IsNullOrEmpty(barcode))
                {
                    foreach (BarCode bc in uniqueList)
                    {
                        if (barcode == bc.Code)
                        {
                            doAppend = false;
                            break;
                        }
                    }
                    if (doAppend) uniqueList.Add(new BarCode(barcode, type));
                }
            }
        }

        private bool CreateNewStockItem(string[] baseValues, string itemCode, BarCode barCode)
        {
            // ImportEnd subtracts _errorCount from this collection's count to report only the
            // records that were saved.
            StockItem stockItem = _stockItems.AddNew();
            stockItem.ShopCode = ShopCode;
            try
            {
                // Column 5, the department code, is required; a blank value is counted and logged
                // as a warning like any save failure.
                if (string.IsNullOrEmpty(baseValues[5].Trim()))
                {
                    throw new Exception("Item Department Code is Empty!");
                }

                stockItem.SupplierCode = baseValues[0].Trim();
                stockItem.ItemCode = itemCode;
                stockItem.ItemBarCode = barCode.Code;
                stockItem.BarCodeType = Convert.ToInt32(barCode.Type);
                stockItem.DepartmentCode = baseValues[5].Trim();
                stockItem.SubDepartmentCode = string.Empty;
                stockItem.ItemDescription = baseValues[4].Trim();

                stockItem.Update();
                return true;
            }
            catch (Exception ex)
            {
                _errorCount++;
                LogService.WriteWarningEntry(string.Format("Error while creating record for Supplier Code: [{0}] - Item Code: [{1}] - Barcode: [{2}] - {3}", stockItem.SupplierCode, stockItem.ItemCode, barCode.Code, ex.Message));
                return false;
            }

        }

        /// <summary>
        /// Returns an empty string for anything that does not parse as a 64-bit integer, for zero
        /// such as "0000", and for values containing 999999999; otherwise it returns the trimmed
        /// text. Leading and trailing spaces are accepted by the parse and then removed.
        /// </summary>
        public string ClearBarCode(string barCode)
        {
            long barCodeNumber = 0;
            if (!long.TryParse(barCode, out barCodeNumber)) return string.Empty;

            if (barCodeNumber == 0) return string.Empty;

            if (barCode.Contains("999999999")) return string.Empty;

            return barCode.Trim();
        }

        public override void ImportEnd()
        {
            try
            {
                // Reports created and failed record counts; logging errors are swallowed.
                LogService.WriteInfoEntry(string.Format("{0} StockItem records imported", _stockItems.Count - _errorCount));
                if (_errorCount > 0)
                {
                    LogService.WriteWarningEntry(string.Format("{0} StockItem records NOT imported", _errorCount));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
