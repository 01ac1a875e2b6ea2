/*
 * Imports purchase invoices and credit notes for the current shop from a file of TH header rows,
 * each followed by its TL detail rows. ImportLine checks the row type and column count. A TH row
 * closes the previous return through UpdateCurrentPO and starts a new header with AddPOHeader. A
 * TL row is appended by AddPOLine to the header held in _currentPO, which also adds the line's
 * values to the header totals. A return is saved only when the next TH row arrives or when
 * ImportEnd flushes the last one, and column positions and tax handling differ when the shop's
 * EPoS code is HT.
 */
using System;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV

{
    class PsvFilePurchaseOrderReturn : PsvFileBase
    {
        private PurchaseOrderReturns _poHeaders;
        /// <summary>
        /// The return currently receiving TL lines; it is null before the first header and after a
        /// header fails, so the following TL rows are rejected until a valid TH row arrives.
        /// </summary>
        private PurchaseOrderReturn _currentPO;

        public PsvFilePurchaseOrderReturn(string fileName)
            : base(fileName)
        { }

        public override bool RunAsBatch
        {
            get { return false; }
        }

        public override void ImportStart()
        {
            _poHeaders = new PurchaseOrderReturns();
        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                switch (lineValues[0].ToUpper().Trim())
                {
                    case "TH":
                        // The previous return is saved before this header is checked, so it is
                        // saved even if this TH row turns out to be invalid.
                        UpdateCurrentPO();
                        _currentPO = null;

                        if (lineValues.Length < 6) throw new Exception("Invalid header columns count, should be at least 6 columns!");
                        break;
                    case "TL":
                        if (lineValues.Length != 12 && lineValues.Length != 13) throw new Exception(string.Format("Line: {0} - Invalid detail line columns count, should be 12 or 13!", lineNo));
                        break;
                    default:
                        // Row identifiers are trimmed and compared case-insensitively, so " th"
                        // counts as a header.
                        throw new Exception(string.Format("Line: {1} - Invalid line identifier: '{0}' [expected 'TH' or 'TL']", lineValues[0], lineNo));
                }

                if (lineValues[0].ToUpper().Trim() == "TH")
                {
                    try
                    {
                        _currentPO = AddPOHeader(lineValues);
                    }
                    catch (Exception ex)
                    {
                        // Inner errors, such as a bad type or date, are re-raised with the line
                        // number and then logged by the outer catch.
                        throw new Exception(string.Format("Line: {1} - Unexpected error while adding PO Header: '{0}'", ex.Message, lineNo));
                    }
                }
                else
                {
                    // TL rows that come before any valid header end here.
                    if (_currentPO == null) throw new Exception(string.Format("Line: {0} - Delivery Header is missing at line", lineNo));

                    try
                    {
                        AddPOLine(_currentPO, lineValues);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Line: {1} - Unexpected error while adding PO Line: '{0}'", ex.Message, lineNo));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFilePurchaseOrderReturn.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        public override void ImportEnd()
        {
            try
            {
                // Flushes the last return, which no later TH row would save.
                UpdateCurrentPO();
                LogService.WriteInfoEntry(string.Format("{0} PurchaseOrderReturn records imported", _poHeaders.Count));
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Saves the current return with its lines; validation failures are logged field by field,
        /// and any error is swallowed so the import carries on with the next return.
        /// </summary>
        private void UpdateCurrentPO()
        {
            try
            {
                if (_currentPO != null)
                {
                    _currentPO.UpdateFull(false);
                }
            }
            catch (AvValidationException avvex)
            {
                LogService.WriteErrorEntry("PsvFilePurchaseOrderReturn.UpdateCurrentPO", "Purchase Order Return record failed to update:");
                foreach (AvDataException dex in avvex.ExceptionList)
                {
                    LogService.WriteErrorEntry("PsvFilePurchaseOrderReturn.UpdateCurrentPO", string.Format("{0}: {1}", dex.DataField.FieldName, dex.Message));
                }
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFilePurchaseOrderReturn.UpdateCurrentPO", ex);
            }
        }

        private PurchaseOrderReturn AddPOHeader(string[] fileValues)
        {
            PurchaseOrderReturn poHeader = _poHeaders.AddNew();
            poHeader.ShopCode = ShopCode;
            // Column 1 picks the document type: PIN gives 2 and PCR gives 3; anything else throws,
            // and no current return is set.
            switch (fileValues[1].ToUpper().Trim())
            {
                case "PIN":
                    poHeader.DocumentTypeID = 2;
                    break;
                case "PCR":
                    poHeader.DocumentTypeID = 3;
                    break;
                default:
                    throw new Exception(string.Format("Invalid header type: '{0}' [expected 'PIN' or 'PCR']", fileValues[1]));
            }
            // Column 5 is the supplier reference when it is not blank, otherwise column 2 is used.
            if (!string.IsNullOrEmpty(fileValues[5].Trim()))
            {
                poHeader.SupplierReference = fileValues[5].Trim();
            }
            else
            {
                poHeader.SupplierReference = fileValues[2].Trim();
            }

            // For HT shops the order number comes from column 6, so their headers need at least 7
            // columns; with only 6 the index fails and the header is rejected.
            if (ShopEPoSCode == "HT")
            {
                poHeader.OrderReturnNumber = fileValues[6].Trim();
                poHeader.OrderReturnDate = Convert.ToDateTime(fileValues[4]);
            }
            else
            {
                poHeader.OrderReturnNumber = fileValues[3].Trim();
                poHeader.OrderReturnDate = Convert.ToDateTime(fileValues[4]);
            }
            // Without a column 6 the delivery number falls back to the order number; the delivery
            // date always equals the order date.
            poHeader.DeliveryDocumentNumber = fileValues.Length > 6 ? fileValues[6].Trim() : poHeader.OrderReturnNumber;
            poHeader.DeliveryDocumentDate = poHeader.OrderReturnDate;
            // Totals start at zero and are built up by AddPOLine.
            poHeader.TotalGrossValue = 0.0;
            poHeader.TotalNetValue = 0.0;
            poHeader.TotalTaxValue = 0.0;
            poHeader.TotalAllowance = 0.0;
            poHeader.DirectionID = 1;
            poHeader.MessageID = 0;
            poHeader.SendingDateTime = DateTime.Now;
            poHeader.ConnectionID = 0;
            return poHeader;
        }

        /// <summary>
        /// Builds one detail line from a TL row and adds its values to the header totals. It reads
        /// column 1 as the line number, columns 3 to 5 as item code, barcode and description, 6 as
        /// quantity, 7 as unit price, 10 as tax and 11 as department.
        /// </summary>
        private PurchaseOrderReturnLine AddPOLine(PurchaseOrderReturn poHeader, string[] fileValues)
        {
            PurchaseOrderReturnLine poLine = poHeader.Lines.AddNew();
            poLine.PurchaseOrderReturn = poHeader;
            poLine.ItemCode = fileValues[3].Trim();
            poLine.ItemBarcode = fileValues[4].Trim();
            poLine.ItemDescription = fileValues[5].Trim();
            poLine.LineNumber = Convert.ToInt32(fileValues[1]);
            poLine.LineQuantity = Convert.ToDouble(fileValues[6]);
            if (ShopEPoSCode == "HT")
            {
                // HT rows with a zero quantity in column 6 take the quantity from column 8, which
                // must then be a whole number.
                if (poLine.LineQuantity == 0.0)
                {
                    poLine.LineQuantity = Convert.ToInt32(fileValues[8]);
                }
            }
            else
            {
                poLine.LineDiscountValue = Convert.ToDouble(fileValues[8]);
            }
            poLine.UnitPrice = Convert.ToDouble(fileValues[7]);
            // Net is price times quantity before any discount, e.g. 2.5 x 4 = 10.
            poLine.LineNetValue = poLine.UnitPrice * poLine.LineQuantity;
            if (ShopEPoSCode == "HT")
            {
                if (!string.IsNullOrEmpty(fileValues[10])) 
                {
                    int vatRate = -1;
                    // Numeric HT tax codes are used as they are; otherwise the rate is the Unicode
                    // code point of the first character of the upper-cased text, so "s" gives 83.
                    if (int.TryParse(fileValues[10].ToUpper(), out vatRate))
                    {
                        poLine.TaxRate = vatRate;
                    }
                    else
                    {
                        poLine.TaxRate = char.ConvertToUtf32(fileValues[10].ToUpper(), 0);
                    }
                }
            }
            else
            {
                poLine.TaxRate = Convert.ToDouble(fileValues[10]);
                // Tax is charged on net less discount, and gross adds tax and subtracts discount:
                // net 10, discount 1 and rate 20 give tax 1.8 and gross 10.8. HT lines set neither
                // value here.
                poLine.LineTaxValue = (poLine.LineNetValue - poLine.LineDiscountValue) * poLine.TaxRate / 100;
                poLine.LineGrossValue = poLine.LineNetValue + poLine.LineTaxValue - poLine.LineDiscountValue;
            }
            poLine.LineEditTypeID = 0;
            poLine.Department = fileValues[11].Trim();
            poLine.SubDepartment = string.Empty;
            poLine.CaseQuantity = 0.0;
            // Column 12, when present, is the sub-department for HT shops and the case quantity
            // for all others.
            if (ShopEPoSCode == "HT" && fileValues.Length > 12)
            {
                poLine.SubDepartment = fileValues[12].Trim();
            }
            else
            if (fileValues.Length > 12)
            {
                poLine.CaseQuantity = Convert.ToDouble(fileValues[12]);
            }
            poLine.ConnectionID = 0;

            // Totals build up on the header object and are stored when UpdateCurrentPO saves it.
            poHeader.TotalGrossValue += poLine.LineGrossValue;
            poHeader.TotalNetValue += poLine.LineNetValue;
            poHeader.TotalTaxValue += poLine.LineTaxValue;
            poHeader.TotalAllowance += poLine.LineDiscountValue;

            return poLine;
        }
    }
}
