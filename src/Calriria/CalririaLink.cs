/*
 * Imports supplier invoices from the remote API into the purchase invoice store for one configured
 * shop. The constructor keeps the CALRIRIAGetConfig and also builds the APIEngine from it, so
 * every remote call uses that shop's settings. GetLastSuccessfulLogDate reads the get log to
 * choose a start date. Get then fetches invoices from that date, replaces any stored copy with a
 * freshly built record, and logs each order as got or failed. The product list sits in a static
 * field shared by every instance and is loaded on the first Get only.
 */
#region

using System;
using System.Data.SqlClient;
using VelriRia.ObjectStore;

#endregion

namespace VelriRia.Calriria
{
    internal class CalririaLink
    {
        private CALRIRIAGetConfig _config;
        private APIEngine _apiEngine;
        /// <summary>
        /// Shared by every CalririaLink in the process; it is loaded only while null, so once set
        /// it is not refreshed by this class.
        /// </summary>
        private static APIProducts _products = null;

        public CalririaLink(CALRIRIAGetConfig config)
        {
            _config = config;
            _apiEngine = new APIEngine(new APIConfig(config));
        }


        /// <summary>
        /// Returns the date to start fetching from: the latest successful GetDate logged for this
        /// shop and DALLARAShopID, moved back by GoBackDays but never earlier than StartDate.
        /// Example: last success on the 10th with GoBackDays 3 (or -3, because of Math.Abs) gives
        /// the 7th; if StartDate is the 8th, the 8th is returned.
        /// </summary>
        public DateTime GetLastSuccessfulLogDate(string shopCode)
        {
            // Table and column names go in as format arguments. The shop code has its single
            // quotes doubled so it can sit inside the quoted SQL literal, and a null shop code
            // becomes an empty string.
            var sql = string.Format("select MAX({0}) from {1} where {2}={3} and {4}=1 and {5}='{6}'", "GetDate",
                "[CALRIRIAGetLog]", "DALLARAShopID",
                _config.DALLARAShopID, "GetSuccess", "ShopCode", (shopCode ?? string.Empty).Replace("'", "''"));

            LogService.WriteInfoEntry(string.Format("SHOP: {0} - SQL: {1}", shopCode, sql));
            var dt = Component.ExecuteScalarToDateTime(sql);

            // When the query yields no date, there is no log to step back from, so the configured
            // StartDate is used as it stands.
            if (!dt.HasValue)
            {
                dt = _config.StartDate;
                LogService.WriteInfoEntry(string.Format("Start Date from Config: {0}", dt));
            }
            else
            {
                LogService.WriteInfoEntry(string.Format("Date from LOGS: {0}", dt));
                // Go Back [x] Days from last succesful import
                dt = dt.Value.AddDays(-Math.Abs(_config.GoBackDays));

                // If we have gone too far back, set it to the config
                if (dt.Value < _config.StartDate) dt = _config.StartDate;
            }

            return dt.Value;
        }

        /// <summary>
        /// Imports every invoice the API returns for ShipToLocationID from dt. Unless force is set,
        /// an order already logged as got for dt is skipped. Each invoice has its own try, so a
        /// failure is logged against its order id and the loop moves on to the next invoice without
        /// rethrowing.
        /// </summary>
        public void Get(DateTime dt, bool force)
        {
            if (_products == null) _products = _apiEngine.GetProducts();
            foreach (var apiInvoice in _apiEngine.GetInvoices(_config.ShipToLocationID, dt))
                try
                {

                    if (!force && CALRIRIAGetLogs.DocumentGot(_config, dt, apiInvoice.OrderId))  continue;

                    // An existing invoice for this shop with the same BillToId is deleted in full
                    // and rebuilt from scratch, so a re-import replaces the record instead of
                    // adding a second one.
                    var invoice = PurchaseInvoiceCredits.Fetch(_config.ShopCode, apiInvoice.BillToId);

                    if (invoice != null) PurchaseInvoiceCredits.DeleteFull(invoice.PurchaseInvoiceCreditID);

                    invoice = new PurchaseInvoiceCredits().AddNew();

                    invoice.ShopCode = _config.ShopCode;
                    invoice.DocumentTypeID = 0;
                    invoice.SupplierReference = "CALRIRIA";
                    invoice.DocumentNumber = apiInvoice.BillToId;
                    invoice.DocumentDate = apiInvoice.ShipToDeliverAt;
                    invoice.DeliveryDocumentNumber = apiInvoice.OrderId;
                    invoice.DeliveryDocumentDate = apiInvoice.OrderRaisedDate;
                    invoice.DirectionID = (int)PurchaseInvoiceCredit.DirectionEnum.Receiving;
                    invoice.MessageID = 0;
                    invoice.ProcessErrorID = 0;
                    invoice.SendingDateTime = DateTime.Now;
                    invoice.RecordTimeStamp = DateTime.Now;

                    foreach (var apiInvoiceLine in apiInvoice.Lines)
                    {
                        // Matched by item id and EAN; a null result drives the tax rate fallback
                        // below.
                        var apiProduct = _products.Find(apiInvoiceLine.ItemId, apiInvoiceLine.BarcodeEan);

                        var invoiceline = invoice.Lines.AddNew();
                        invoiceline.LineNumber = apiInvoiceLine.ItemLineId;
                        invoiceline.ItemCode = apiInvoiceLine.ItemId;
                        invoiceline.ItemDescription = apiInvoiceLine.ItemDescription;
                        //Truncate to 60 if longer
                        if (invoiceline.ItemDescription.Length > 60)
                            invoiceline.ItemDescription = invoiceline.ItemDescription.Substring(0, 60);
                        invoiceline.CaseQuantity = apiInvoiceLine.ItemCaseSize;
                        invoiceline.LineQuantity = apiInvoiceLine.QuantityAccounted;
                        invoiceline.UnitPrice = apiInvoiceLine.PriceConfirmedAmount;
                        invoiceline.LineNetValue = apiInvoiceLine.BillToNetAmount;
                        invoiceline.LineTaxValue = apiInvoiceLine.BillToTaxAmount;
                        // Gross is derived here as net plus tax, not read from the API line.
                        invoiceline.LineGrossValue = invoiceline.LineNetValue + invoiceline.LineTaxValue;

                        // Zero tax always gives rate 0, then the product's own rate is preferred.
                        // If neither applies, the rate comes from the line: net 10.00 and tax 2.00
                        // give Math.Round(0.2, 2) * 100 = 20, and the line is flagged in SysNotes.
                        if (invoiceline.LineTaxValue == 0)
                            invoiceline.TaxRate = 0;
                        else if (apiProduct != null)
                            invoiceline.TaxRate = apiProduct.TaxRate;
                        else
                        {
                            // Calculate the tax rate
                            invoiceline.TaxRate =
                                Math.Round((invoiceline.LineTaxValue/invoiceline.LineNetValue), 2)*100;
                            invoiceline.SysNotes = "No API Item Found";
                        }

                        invoiceline.RecordTimeStamp = DateTime.Now;
                        invoiceline.UnitIdentifier = (int)PurchaseInvoiceCredit.UnitIdentifierEnum.Unknown;
                        // prefer EAN then MIN then PIN then legacy SKU
                        invoiceline.ItemBarcode = apiInvoiceLine.BarcodeEan;
                        if (string.IsNullOrEmpty(invoiceline.ItemBarcode))
                            invoiceline.ItemBarcode = apiInvoiceLine.SkuMin;
                        if (string.IsNullOrEmpty(invoiceline.ItemBarcode))
                            invoiceline.ItemBarcode = apiInvoiceLine.SkuPin;
                        if (string.IsNullOrEmpty(invoiceline.ItemBarcode))
                            invoiceline.ItemBarcode = apiInvoiceLine.SkuLegacy;
                        // Ensures the barcode is never null when all four sources are null or
                        // empty.
                        if (string.IsNullOrEmpty(invoiceline.ItemBarcode))
                            invoiceline.ItemBarcode = string.Empty;

                        // Header totals are built by adding each line's values, so they match the
                        // sum of the lines.
                        invoice.TotalNetValue += invoiceline.LineNetValue;
                        invoice.TotalTaxValue += invoiceline.LineTaxValue;
                        invoice.TotalGrossValue += invoiceline.LineGrossValue;
                    }
                    // Saves the header and its lines; the success log entry below is written only
                    // when this call does not throw.
                    invoice.UpdateFull();

                    CALRIRIAGetLogs.Log(_config, dt, apiInvoice.OrderId);
                }
                catch (Exception ex)
                {
                    // Records the exception against the same dt and order id instead of
                    // rethrowing, so callers of Get are not told about per-invoice failures.
                    CALRIRIAGetLogs.Log(_config, dt, apiInvoice.OrderId, ex);
                }
        }
    }
}
