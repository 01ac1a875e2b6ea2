/*
 * Imports purchase invoices and credit notes from the CSV files in each configured shop folder.
 * Import loads the shop configurations and hands each .csv file to ImportFile or
 * EuroDataImportEngine, as the map's document type directs. It moves the file to the archive path
 * on success and to the error path on failure. ImportFile groups consecutive rows by document
 * number into invoice objects held in the shared static _invoices list, adds their lines and an
 * optional DRS line, and saves each invoice. Field values come through the GetValueOrDef helpers,
 * which resolve each field name through the shop's CSV map.
 */
namespace VelriRia.CSVImport
{
    internal class CSVImportEngine
    {
        /// <summary>
        /// Shared by every ImportFile call and cleared at its start; after a file is read, its
        /// count decides whether that file is archived.
        /// </summary>
        private static VelriRia.ObjectStore.PurchaseInvoiceCredits _invoices = new VelriRia.ObjectStore.PurchaseInvoiceCredits();

        /// <summary>
        /// Returns false if any shop or file failed or the configurations could not be loaded;
        /// errors are logged, not thrown. A failure in one shop does not stop the others.
        /// </summary>
        public static bool Import()
        {
            try
            {
                LogService.WriteSeparator();

                bool importFailed = false;

                var shopConfigs = new VelriRia.ObjectStore.CSVShopConfigs();
                shopConfigs.Load();

                foreach (var shopConfig in shopConfigs)
                {
                    try
                    {
                        // Shops without a CSV map are skipped silently and do not count as
                        // failures.
                        if (shopConfig.CSVMap == null)
                        {
                            continue;
                        }
                        // Any other document type fails the whole shop; the exception is caught
                        // below and the next shop is processed.
                        if (shopConfig.CSVMap.DocType != CSVMapDocTypeEnum.PurchaseInvoiceCreditNote
                            && shopConfig.CSVMap.DocType != CSVMapDocTypeEnum.EuroDataTransaction)
                        {
                            throw new System.Exception(string.Format("Doc Type [{0}] not supported!!!",
                                                                 shopConfig.CSVMap.DocType));
                        }
                        LogService.WriteInfoEntry(string.Format("CSV File Import: Processing shop: {0}/{1}...",
                                                                shopConfig.ShopCode, shopConfig.CSVMap.DocType.ToString()));
                        foreach (var fileName in System.IO.Directory.GetFiles(shopConfig.CSVFolderPath, "*.csv"))
                        {
                            try
                            {
                                LogService.WriteInfoEntry(string.Format("CSV File Import: {0}", fileName));

                                var fileImported = false;
                                if (shopConfig.CSVMap.DocType == CSVMapDocTypeEnum.PurchaseInvoiceCreditNote)
                                {
                                    fileImported = ImportFile(shopConfig, fileName);
                                }
                                else if (shopConfig.CSVMap.DocType == CSVMapDocTypeEnum.EuroDataTransaction)
                                {
                                    fileImported = EuroDataImportEngine.ImportFile(shopConfig, fileName);
                                }
                                // A file that produced no invoice (false) is neither archived nor
                                // moved to the error folder, so it stays in the shop folder.
                                if (fileImported)
                                {
                                    // A failed archive move is only logged and does not mark the
                                    // import as failed.
                                    try
                                    {
                                        DALLARAFileImportXML.MoveFile(fileName, Program.gDBContext.Settings.ArchivePath);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        LogService.WriteErrorEntry(ex);
                                    }
                                }
                            }
                            catch (System.Exception ex1)
                            {
                                importFailed = true;
                                LogService.WriteErrorEntry(ex1);
                                // If this move throws, the exception leaves the file loop and is
                                // caught at shop level, so the shop's remaining files are not
                                // processed.
                                DALLARAFileImportXML.MoveFile(fileName, Program.gDBContext.Settings.ErrorPath);
                            }
                        }
                    }
                    catch (System.Exception ex2)
                    {
                        importFailed = true;
                        LogService.WriteErrorEntry(ex2);
                    }
                    finally
                    {
                        LogService.WriteSeparator();
                    }
                }

                return !importFailed;
            }
            catch (System.Exception ex)
            {
                LogService.WriteErrorEntry(ex);
                return false;
            }
            finally
            {
                LogService.WriteSeparator();
            }
        }

        /// <summary>
        /// Returns true when at least one row matched the shop code. Each document's rows must sit
        /// together, because a document number that reappears later starts a second invoice. Before
        /// a new invoice starts, the previous one gets its DRS line from its last row and is saved
        /// with UpdateFull. The last invoice is finished after the loop.
        /// </summary>
        private static bool ImportFile(VelriRia.ObjectStore.CSVShopConfig shopConfig, string fileName)
        {
            _invoices.Clear();
            var csvFileReader = new CSVFileReader();
            // The first row gives the column names. With the reader's other defaults the first bad
            // line throws, and Import then sends the file to the error path.
            csvFileReader.ReadFile(fileName, true);

            if (csvFileReader.FileContent.Rows.Count == 0)
            {
                throw new System.Exception("File is empty");
            }

            var csvMap = shopConfig.CSVMap;
            VelriRia.ObjectStore.PurchaseInvoiceCredit currImportObj = null;
            System.Data.DataRow csvLine = null;
            System.Data.DataRow docLine = null;

            for (var i = 0; i < csvFileReader.FileContent.Rows.Count; i++)
            {
                csvLine = csvFileReader.FileContent.Rows[i];

                // Rows for other shops are skipped; the mapped ShopCode value is compared as text
                // with the shop's CSV shop code.
                if (GetValueOrDef(csvMap, csvLine, "ShopCode").ToString() != shopConfig.CSVShopCode)
                {
                    continue;
                }

                //New document
                if (currImportObj == null || csvLine[csvMap.GetCSVFileID("DocumentNumber")].ToString() != currImportObj.DocumentNumber)
                {
                    //save prev invoice first
                    if (currImportObj != null)
                    {
                        // The DRS line uses docLine, the last row of the previous document, not
                        // the row that starts the new one.
                        ImportFile_AppendInvoiceLine_DRS(shopConfig, currImportObj, docLine);
                        currImportObj.UpdateFull();
                    }
                    // The raw cell text was compared with the stored DocumentNumber, so any change
                    // of value between consecutive rows lands here.
                    currImportObj = ImportFile_CreateInvoice(shopConfig, csvLine);
                }
                ImportFile_AppendInvoiceLine(shopConfig, currImportObj, csvLine);
                // Remembered so the DRS amount is read from each document's final row.
                docLine = csvLine;
            }

            if (currImportObj != null)
            {
                ImportFile_AppendInvoiceLine_DRS(shopConfig, currImportObj, docLine);
                currImportObj.UpdateFull();
            }

            return _invoices.Count > 0;
        }

        /// <summary>
        /// Builds the invoice in _invoices from a document's first row; header fields on its later
        /// rows are not read.
        /// </summary>
        private static VelriRia.ObjectStore.PurchaseInvoiceCredit ImportFile_CreateInvoice(VelriRia.ObjectStore.CSVShopConfig shopConfig, System.Data.DataRow csvLine)
        {
            var csvMap = shopConfig.CSVMap;
            var invoice = _invoices.AddNew();

            var docType = GetValueOrDef_String(csvMap, csvLine, "DocumentTypeID");
            // Any document type text that contains "credit", in any case, gives 1; anything else,
            // including an empty value, gives 0.
            invoice.DocumentTypeID = docType.ToLower().Contains("credit") ? 1 : 0;
            invoice.ShopCode = shopConfig.ShopCode;

            invoice.SupplierReference = GetValueOrDef_String(csvMap, csvLine, "SupplierReference");
            invoice.DocumentNumber = GetValueOrDef_String(csvMap, csvLine, "DocumentNumber");
            invoice.DocumentDate = GetValueOrDef_Date(csvMap, csvLine, "DocumentDate");
            invoice.DeliveryDocumentNumber = GetValueOrDef_String(csvMap, csvLine, "DeliveryDocumentNumber");
            invoice.DeliveryDocumentDate = GetValueOrDef_Date(csvMap, csvLine, "DeliveryDocumentDate");

            // Totals are stored as absolute values, so a credit note written with negative amounts
            // gets the same positive figures as an invoice.
            invoice.TotalGrossValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "TotalGrossValue"));
            invoice.TotalNetValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "TotalNetValue"));
            invoice.TotalTaxValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "TotalTaxValue"));
            invoice.TotalAllowance = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "TotalAllowance"));

            invoice.DirectionID = (int)VelriRia.ObjectStore.PurchaseInvoiceCredit.DirectionEnum.Receiving;
            invoice.MessageID = 0;
            invoice.SendingDateTime = System.DateTime.Now;
            invoice.ConnectionID = 0;

            return invoice;
        }

        private static void ImportFile_AppendInvoiceLine(VelriRia.ObjectStore.CSVShopConfig shopConfig, VelriRia.ObjectStore.PurchaseInvoiceCredit document, System.Data.DataRow csvLine)
        {
            var csvMap = shopConfig.CSVMap;
            var line = document.Lines.AddNew();

            line.LineNumber = GetValueOrDef_Int(csvMap, csvLine, "LineNumber");
            // A missing, zero or negative line number is replaced by document.Lines.Count, read
            // after AddNew.
            if (line.LineNumber <= 0)
            {
                line.LineNumber = document.Lines.Count;
            }
            line.ItemCode = GetValueOrDef_String(csvMap, csvLine, "ItemCode");
            line.ItemDescription = GetValueOrDef_String(csvMap, csvLine, "ItemDescription");
            line.ItemBarcode = GetValueOrDef_String(csvMap, csvLine, "ItemBarcode");

            line.CaseQuantity = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "CaseQuantity"));
            line.LineQuantity = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "LineQuantity"));
            line.UnitPrice = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "UnitPrice"));

            line.LineNetValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "LineNetValue"));
            line.LineTaxValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "LineTaxValue"));
            line.LineGrossValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "LineGrossValue"));
            line.LineDiscountValue = System.Math.Abs(GetValueOrDef_Double(csvMap, csvLine, "LineDiscountValue"));

            if (line.LineGrossValue == 0.0)
            {
                // Rebuilt only when the file gives no gross value: a net of 100, a discount of 10
                // and tax of 18 give 108.
                line.LineGrossValue = line.LineNetValue - line.LineDiscountValue + line.LineTaxValue;
            }

            line.TaxRate = GetValueOrDef_Double(csvMap, csvLine, "TaxRate");
            // Rates under 1 are read as fractions and scaled to percent: 0.2 becomes 20, while 0
            // stays 0.
            if (line.TaxRate < 1.0)
            {
                line.TaxRate = line.TaxRate * 100.0;
            }

            line.Department = GetValueOrDef_String(csvMap, csvLine, "Department");
            line.SubDepartment = GetValueOrDef_String(csvMap, csvLine, "SubDepartment");
            line.LineEditTypeID = 0;
            line.ConnectionID = 0;
        }

        /// <summary>
        /// Adds one extra line carrying the DRSTotal amount when the map has that field and its
        /// value is not zero. The line has quantity 1 and no tax, and the absolute amount serves as
        /// its unit, net and gross value. It is numbered after the lines already present.
        /// </summary>
        private static void ImportFile_AppendInvoiceLine_DRS(VelriRia.ObjectStore.CSVShopConfig shopConfig, VelriRia.ObjectStore.PurchaseInvoiceCredit document, System.Data.DataRow csvLine)
        {
            if (shopConfig.CSVMap.HasFieldMap("DRSTotal"))
            {
                double drs = GetValueOrDef_Double(shopConfig.CSVMap, csvLine, "DRSTotal");
                if (drs != 0)
                {
                    var line = document.Lines.AddNew();
                    line.LineNumber = document.Lines.Count;
                    line.ItemCode = "DRS";
                    line.ItemDescription = "Deposit Return Schema";
                    line.ItemBarcode = "6886886886886";

                    line.CaseQuantity = 1.0;
                    line.LineQuantity = 1.0;
                    line.UnitPrice = System.Math.Abs(drs);

                    line.LineNetValue = System.Math.Abs(drs);
                    line.LineTaxValue = 0.0;
                    line.LineGrossValue = System.Math.Abs(drs);
                    line.LineDiscountValue = 0.0;

                    line.TaxRate = 0.0;

                    line.Department = "DRS";
                    line.SubDepartment = "";
                    line.LineEditTypeID = 0;
                    line.ConnectionID = 0;
                }
            }
        }

        /// <summary>
        /// Looks up how a field is mapped. An int mapping is a column index into the row, and that
        /// cell is returned; any other mapping object is returned itself as a fixed value. Errors,
        /// including those from the lookup, are rethrown with the field name in the message.
        /// </summary>
        private static object GetValueOrDef(VelriRia.ObjectStore.CSVMap map, System.Data.DataRow csvLine, string fieldName)
        {
            try
            {
                var mappedValue = map.GetCSVFileMap(fieldName);
                if (mappedValue.GetType() == typeof(int))
                {
                    return csvLine[(int)mappedValue];
                }
                return mappedValue;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(string.Format("Error while reading field: {0} - {1}", fieldName, ex.Message));
            }
        }

        /// <summary>
        /// An empty cell arrives as DBNull, whose ToString gives an empty string.
        /// </summary>
        private static string GetValueOrDef_String(VelriRia.ObjectStore.CSVMap map, System.Data.DataRow csvLine, string fieldName)
        {
            var v = GetValueOrDef(map, csvLine, fieldName);
            try
            {
                if (v == null)
                {
                    return string.Empty;
                }
                return v.ToString();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(string.Format("Error while reading field: {0}, value: {1} - {2}", fieldName, (v == null ? "<NULL>" : v.ToString()), ex.Message));
            }
        }

        private static int GetValueOrDef_Int(VelriRia.ObjectStore.CSVMap map, System.Data.DataRow csvLine, string fieldName)
        {
            var v = GetValueOrDef(map, csvLine, fieldName);
            try
            {
                if (v == null)
                {
                    return 0;
                }
                return System.Convert.ToInt32(v);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(string.Format("Error while reading field: {0}, value: {1} - {2}", fieldName, (v == null ? "<NULL>" : v.ToString()), ex.Message));
            }
        }

        /// <summary>
        /// Convert uses the current culture. A value that does not convert, including DBNull from
        /// an empty cell, throws with the field name and the raw value.
        /// </summary>
        private static double GetValueOrDef_Double(VelriRia.ObjectStore.CSVMap map, System.Data.DataRow csvLine, string fieldName)
        {
            var v = GetValueOrDef(map, csvLine, fieldName);
            try
            {
                if (v == null)
                {
                    return 0.0;
                }
                return System.Convert.ToDouble(v);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(string.Format("Error while reading field: {0}, value: {1} - {2}", fieldName, (v == null ? "<NULL>" : v.ToString()), ex.Message));
            }
        }

        /// <summary>
        /// Parses the date by hand rather than by culture. Only the text before the first space is
        /// used, cut to 10 characters, so any time part is dropped. The separator is '-' unless the
        /// text holds '/', '\\' or '.'; these are checked in that order and the last one found
        /// wins. A null value gives DateTime's default.
        /// </summary>
        private static System.DateTime GetValueOrDef_Date(VelriRia.ObjectStore.CSVMap map, System.Data.DataRow csvLine, string fieldName)
        {
            var v = GetValueOrDef(map, csvLine, fieldName);
            try
            {
                if (v == null)
                {
                    return new System.DateTime();
                }
                var t = v.ToString().Split(' ')[0];
                if (t.Length > 10)
                {
                    t = t.Substring(0, 10);
                }
                char c = '-';
                if (System.Linq.Enumerable.Contains(t, '/'))
                {
                    c = '/';
                }
                if (System.Linq.Enumerable.Contains(t, '\\'))
                {
                    c = '\\';
                }
                if (System.Linq.Enumerable.Contains(t, '.'))
                {
                    c = '.';
                }
                var alParts = t.Split(c);
                // A first part of four characters is read as year-month-day, otherwise
                // day-month-year: text shaped yyyy/MM/dd splits as year, month, day, and
                // dd.MM.yyyy as day, month, year.
                if (alParts[0].Length == 4)
                    return new System.DateTime(System.Convert.ToInt32(alParts[0]), System.Convert.ToInt32(alParts[1]), System.Convert.ToInt32(alParts[2]));
                else
                    return new System.DateTime(System.Convert.ToInt32(alParts[2]), System.Convert.ToInt32(alParts[1]), System.Convert.ToInt32(alParts[0]));
            }
            catch (System.Exception ex)
            {
                // Any parse failure, such as too few parts or a non-numeric part, is reported with
                // the raw value.
                throw new System.Exception(string.Format("Cannot convert value: [{0}] to valid Date. Error: {1}", v.ToString(), ex.Message));
            }
        }
    }
}
