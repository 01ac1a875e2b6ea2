/*
 * Copies data from a remote point-of-sale API into local tables, one configured shop at a time.
 * Static data (departments with sub-departments, VAT rates, customers or suppliers, and products)
 * is wiped and reloaded per shop, while daily data is fetched one day at a time: Retail sales
 * become Transaction rows, and Franchise goods-received headers become purchase invoices and order
 * returns. EdgePoSGetLogs records each shop, module and day, and is asked whether a day still
 * needs fetching, so repeated runs resume where the last one stopped. The import methods check
 * Component.AppServer.ActiveTransaction so they join a caller's transaction and leave the commit
 * to it. Sales imports resolve transaction codes through two lazily loaded static caches that are
 * reset after every sales day.
 */
using System; using System.Collections.Generic; using System.Text; using Advent.Data.Core; using VelriRia.Properties; using System.Linq; using VelriRia.ObjectStore; using System.Data;
using System.Data.SqlClient; using System.Net;
using System.Collections.Specialized; using System.IO; using Newtonsoft.Json;

namespace VelriRia.EdgePoSLink {

    class EdgePoSLink {
        /// <summary>
        /// Lazily loaded cache of transaction types, filled by GetTranTypeCode and set back to null
        /// in the finally block of ImportSalesTransactions, so each sales day reloads it.
        /// </summary>
        static TransactionTypes _types = null;
        /// <summary>
        /// Lazily loaded copy of the whole EdgePoSGetConfigSplit table, filled by GetTranCodeSplit
        /// and reset together with _types after each sales day.
        /// </summary>
        static DataTable _typeSplits = null;
        /// <summary>
        /// Reloads static data for both modules across all shops; the inner overload already
        /// combines per-shop errors, so this only re-wraps that message.
        /// </summary>
        public static void Initialize(bool force) {
            StringBuilder errors = new StringBuilder();
            try { Initialize("Both", force); } catch (Exception ex) { errors.AppendLine(ex.Message); }
            if (errors.Length > 0) { throw new Exception(errors.ToString()); }
        }

        /// <summary>
        /// Runs the static-data reload for every configured shop, continuing past a failing shop
        /// and throwing one exception at the end that lists each failure prefixed with its shop
        /// code.
        /// </summary>
        public static void Initialize(string module, bool force) {
            StringBuilder errors = new StringBuilder();
            foreach (EdgePoSGetConfig shopConfig in EdgePoSGetConfigs.SelectAll()) {
                try {
                    Initialize(module, shopConfig, force);
                } catch (Exception ex) {
                    errors.AppendLine(string.Format("Shop: {0} - {1}", shopConfig.ShopCode, ex.Message));
                }
            }
            if (errors.Length > 0) { throw new Exception(errors.ToString()); }
        }
        /// <summary>
        /// Reloads one shop's static data at most once per day unless force is set, using the
        /// "Static Data" log entry for today as the marker. Clearing and every import run inside
        /// one transaction begun here, so the imports see an active transaction and do not commit
        /// on their own; a failure anywhere rolls back the clear as well, leaving the previous
        /// static data in place.
        /// </summary>
        private static void Initialize(string module, EdgePoSGetConfig config, bool force) {
            DateTime startDate = DateTime.Today.Date;
            try {
                if (force || EdgePoSGetLogs.IsDateToGet(startDate, config.ShopCode, module, "Static Data")) {
                    Component.AppServer.BeginTransaction();
                    ClearTables(config, module);
                    ImportDepartments(config);
                    ImportVatDetails(config);
                    // "Both" imports customers and suppliers; any other module value imports only
                    // the trader kind that ImportTraders chooses for it.
                    if (module == "Both") {
                        ImportTraders(config, "Retail");
                        ImportTraders(config, "Franchise");
                    } else {
                        ImportTraders(config, module);
                    }
                    // Products are only loaded for the Franchise side; a Retail-only reload leaves
                    // them untouched, which matches ClearTables deleting StockItem rows only for
                    // Franchise or Both.
                    if (module == "Franchise" || module == "Both") { ImportProducts(config); }
                    // The success entry is written inside the transaction, so it is committed only
                    // together with the reloaded data.
                    EdgePoSGetLogs.SetDateGot(startDate.Date, config.ShopCode, module, "Static Data", string.Empty);
                    Component.AppServer.Commit();
                }
            } catch (Exception ex) {
                Component.AppServer.Rollback();
                // The error is logged after the rollback, so this log entry is written outside the
                // failed transaction.
                EdgePoSGetLogs.SetDateGot(startDate.Date, config.ShopCode, module, "Static Data", ex.Message);
                throw new Exception(string.Format("Error while initializing {1} module:{0}{2}{0}{0}{0}", Environment.NewLine, module, ex.Message)); 
            }
        }
        /// <summary>
        /// Catches each shop up from its last logged day up to, but not including, today. With no
        /// log yet, the loop starts at the shop's RetailStartDate for Retail and at
        /// FranchiseStartDate for any other module. The latest logged day itself is passed through
        /// again, and the single-day Get decides through the log whether it is fetched. A failure
        /// stops that shop's remaining days but not the other shops.
        /// </summary>
        public static void Get(string module, bool force) {
            StringBuilder errors = new StringBuilder();
            foreach (EdgePoSGetConfig shopConfig in EdgePoSGetConfigs.SelectAll()) {
                try {
                    EdgePoSGetLog latest = EdgePoSGetLogs.GetLatest(module, shopConfig.ShopCode, true);
                    for (DateTime dt = latest == null ? (module == "Retail" ? shopConfig.RetailStartDate : shopConfig.FranchiseStartDate) : latest.GetDate; dt < DateTime.Today; dt = dt.AddDays(1)) {
                        Get(module, shopConfig, dt, force);
                    }
                } catch (Exception ex) {
                    errors.AppendLine(string.Format("Shop: {0} - ERROR: {1}", shopConfig.ShopCode, ex.Message));
                }
            }
            if (errors.Length > 0) { throw new Exception(errors.ToString()); }
        }
        /// <summary>
        /// Fetches a fixed date range for every shop, collecting per-shop errors and throwing them
        /// together once all shops have run.
        /// </summary>
        public static void Get(string module, DateTime from, DateTime to) {
            StringBuilder errors = new StringBuilder();
            foreach (EdgePoSGetConfig shopConfig in EdgePoSGetConfigs.SelectAll()) {
                try {
                    Get(module, shopConfig, from, to);
                } catch (Exception ex) {
                    errors.AppendLine(string.Format("Shop: {0} - ERROR: {1}", shopConfig.ShopCode, ex.Message));
                }
            }
            if (errors.Length > 0) { throw new Exception(errors.ToString()); }
        }
        /// <summary>
        /// Forces a fetch of every day from 'from' to 'to' inclusive: starting one day early and
        /// adding a day before each call means from = day 1 and to = day 3 calls days 1, 2 and 3.
        /// The increment happens before Get, so a failing day is recorded with its date and the
        /// loop still moves on to the next day.
        /// </summary>
        public static void Get(string module, EdgePoSGetConfig config, DateTime from, DateTime to) {
            StringBuilder errors = new StringBuilder();
            DateTime dt = from.AddDays(-1);
            while (dt < to) {
                try {
                    dt = dt.AddDays(1);
                    Get(module, config, dt, true);
                } catch(Exception ex) {
                    errors.AppendLine(string.Format("{0}: {1}", dt.ToString("dd/MM/yyyy"), ex.Message));
                }
            }
            if (errors.Length > 0) { throw new Exception(errors.ToString()); }
        }
        /// <summary>
        /// Fetches one shop-day when the log says it is still needed or force is set; the log is
        /// queried even when force is true. Franchise goes to the goods-received import, and any
        /// other module to the sales import.
        /// </summary>
        public static void Get(string module, EdgePoSGetConfig config, DateTime dt, bool force) {
            try {
                if (EdgePoSGetLogs.IsDateToGet(dt, config.ShopCode, module, "% records exported") || force) {
                    if (module == "Franchise") {
                        ImportDeliveryTransactions(config, module, dt, force);
                    } else {
                        ImportSalesTransactions(config, module, dt, force);
                    }
                }
            } catch (Exception ex) {
                // Rolls back the connection's transaction, logs the error for the day with an
                // empty status text, then rethrows with module, shop and day in the message.
                Component.AppServer.Rollback();
                EdgePoSGetLogs.SetDateGot(dt.Date, config.ShopCode, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data ERROR{4}Shop: {1}{4}Date: {2}{4}{4}{3}", module, config.ShopCode, dt.ToString("dd/MM/yyyy"), ex.Message, Environment.NewLine));
            }
        }

        static void ExecuteShopCommand(string sql, string shopCode) {
            SqlCommand command = Component.PrepareTextCommand(sql);
            command.Parameters.AddWithValue("@ShopCode", shopCode ?? string.Empty);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the shop's static data before a reload. Commits only when it opened the
        /// transaction itself; when called inside Initialize's transaction, that caller's commit or
        /// rollback covers these deletes.
        /// </summary>
        public static void ClearTables(EdgePoSGetConfig config, string module) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            try {
                Component.AppServer.BeginTransaction();
                // Sub-departments carry no shop code here and are found through their parent
                // department's ShopCode, so they must be deleted before the departments or they
                // could no longer be matched.
                ExecuteShopCommand(string.Format("delete s from\t{0} d, {1} s where d.{2} = s.{2} and d.{3}=@ShopCode", "[Department]", "[SubDepartment]", "DepartmentID", "ShopCode"), config.ShopCode);
                ExecuteShopCommand(string.Format("delete from {0} where {1}=@ShopCode", "[Department]", "ShopCode"), config.ShopCode);
                ExecuteShopCommand(string.Format("delete from {0} where {1}=@ShopCode", "[TaxRate]", "ShopCode"), config.ShopCode);
                if (module == "Franchise" || module == "Both") {
                    ExecuteShopCommand(string.Format("delete from {0} where {1}=@ShopCode", "[StockItem]", "ShopCode"), config.ShopCode);
                }
                if (module == "Retail" || module == "Both") {
                    // Retail traders are the AccountLedgerID 0 rows and Franchise traders the
                    // AccountLedgerID 1 rows, following the same module split as ImportTraders.
                    ExecuteShopCommand(string.Format("delete from {0} where {1}=@ShopCode and AccountLedgerID = 0", "[TraderAccount]", "ShopCode"), config.ShopCode);
                }
                if (module == "Franchise" || module == "Both") {
                    ExecuteShopCommand(string.Format("delete from {0} where {1}=@ShopCode and AccountLedgerID = 1", "[TraderAccount]", "ShopCode"), config.ShopCode);
                }
                if (!joined) { Component.AppServer.Commit(); }
            } catch (Exception) {
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes one shop-day of sales before it is re-imported, so running a day again replaces
        /// its rows instead of doubling them. Only Retail has rows deleted; for Franchise the
        /// method only opens and possibly commits an empty transaction.
        /// </summary>
        public static void ClearTranTables(EdgePoSGetConfig config, string module, DateTime date) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            try {
                Component.AppServer.BeginTransaction();
                if (module == "Retail") {
                    SqlCommand command = Component.PrepareTextCommand(string.Format("delete from {0} where {1}=@ShopCode and {2}=@TransactionDate", "[Transaction]", "ShopCode", "TransactionDate"));
                    command.Parameters.AddWithValue("@ShopCode", config.ShopCode ?? string.Empty);
                    // The date is sent as a "yyyy-MM-dd" string instead of a DateTime parameter.
                    command.Parameters.AddWithValue("@TransactionDate", date.ToString("yyyy-MM-dd"));
                    command.ExecuteNonQuery();
                }
                if (!joined) { Component.AppServer.Commit(); }
            } catch (Exception) {
                Component.AppServer.Rollback();
                throw;
            }

        }

        /// <summary>
        /// Loads sellable, non-deleted articles one department at a time, making one API call per
        /// department. Outside a joined transaction, each department's items are committed
        /// separately, so a failure in a later department keeps the earlier departments' items.
        /// </summary>
        public static void ImportProducts(EdgePoSGetConfig config) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            foreach (APIObject dept in APIEngine.Get(config, new APIUri("deptDetail", "deleted = false")).Data) {
                // The department code is placed inside quotes in the API filter text.
                APIResponse responseProds = APIEngine.Get(config, new APIUri("articleDetail", "deleted = false and statAllowSale = true and deptCode = '" + dept.Get("deptCode") + "'"));
                try {
                    Component.AppServer.BeginTransaction();
                    StockItems items = new StockItems();
                    foreach (APIObject article in responseProds.Data) {
                        // A failing article is logged and skipped, so one bad article does not
                        // stop the rest of its department.
                        try {
                            StockItem item = items.AddNew();
                            item.ShopCode = config.ShopCode;
                            // Both the shop code and the supplier code are set to the shop code.
                            item.SupplierCode = config.ShopCode;
                            item.ItemCode = article.Get("mainCode");
                            item.ItemBarCode = article.Get("eanCode");
                            // Articles without an EAN code use their main code as the barcode, so
                            // ItemBarCode is never left empty when a main code exists.
                            if (string.IsNullOrEmpty(item.ItemBarCode)) { item.ItemBarCode = item.ItemCode; }
                            item.ItemDescription = article.Get("SELName");
                            item.BarCodeType = (int)StockItemBarCodeTypeEnum.Unknown;
                            item.DepartmentCode = article.Get("deptCode");
                            item.SubDepartmentCode = article.Get("cgCode");
                            item.Update();
                        } catch (Exception ex) { LogService.WriteErrorEntry("EdgePoSLink.ImportProducts", ex); }
                    }
                    if (!joined) { Component.AppServer.Commit(); }
                } catch (Exception) {
                    Component.AppServer.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Imports departments and their sub-departments. Both API lists are fetched before the
        /// transaction starts, so a failed fetch throws before anything is written.
        /// </summary>
        public static void ImportDepartments(EdgePoSGetConfig config) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            APIResponse depts = APIEngine.Get(config, new APIUri("deptDetail", "deleted = false"));
            APIResponse subdepts = APIEngine.Get(config, new APIUri("comgDetail", "deleted = false"));
            
            try {
                Component.AppServer.BeginTransaction();

                // IDs are taken from the current clock ticks and incremented per department, so
                // departments in one run get consecutive distinct IDs; sub-departments reuse their
                // parent's ID.
                long departmentID = DateTime.Now.Ticks;
                Departments depTable = new Departments();
                SubDepartments subDepTable = new SubDepartments();

                foreach (APIObject dept in depts.Data) {
                    try {
                        Department d = depTable.AddNew();
                        d.DepartmentID = departmentID++;
                        d.ShopCode = config.ShopCode;
                        d.Code = dept.Get("deptCode");
                        d.Name = dept.Get("description");
                        d.Update();
                        // The whole sub-department list is scanned for every department.
                        // Sub-departments whose deptCode matches no imported department are never
                        // written, and when a department's own Update fails, its sub-departments
                        // are skipped with it.
                        foreach (APIObject subdept in subdepts.Data) {
                            if (d.Code == subdept.Get("deptCode")) {
                                SubDepartment s = subDepTable.AddNew();
                                s.DepartmentID = d.DepartmentID;
                                s.DepartmentCode = d.Code;
                                s.Code = subdept.Get("cgCode");
                                s.Name = subdept.Get("description");
                                s.Update();
                            }
                        }
                    } catch (Exception ex) {
                        LogService.WriteErrorEntry("EdgePoSLink.Import", ex);
                    }
                }
                if (!joined) { Component.AppServer.Commit(); }
            } catch (Exception) {
                Component.AppServer.Rollback();
                throw;
            }

        }

        /// <summary>
        /// Imports the shop's VAT rates from the API, one TaxRate row per non-deleted VAT code.
        /// </summary>
        public static void ImportVatDetails(EdgePoSGetConfig config) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            APIResponse vatDetails = APIEngine.Get(config, new APIUri("vatDetail", "deleted = false"));

            try {
                Component.AppServer.BeginTransaction();
                TaxRates table = new TaxRates();
                foreach (APIObject taxDetail in vatDetails.Data) {
                    try {
                        TaxRate row = table.AddNew();
                        row.ShopCode = config.ShopCode;
                        // Only the first character of the VAT code is stored. An empty code throws
                        // here, and that row is logged and skipped by the catch below.
                        row.Code = taxDetail.Get("vatCode")[0];
                        row.Rate = taxDetail.GetDouble("vatRate");
                        row.Name = taxDetail.Get("description");
                        row.Update();
                    } catch (Exception ex) {
                        LogService.WriteErrorEntry("EdgePoSLink.Import", ex);
                    }
                }
                if (!joined) { Component.AppServer.Commit(); }
            } catch (Exception) {
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Imports traders for one module: Retail reads customers (custDetail, custNo) into the
        /// Sales ledger, and any other module reads suppliers (suppDetail, suppNo) into the
        /// Purchase ledger.
        /// </summary>
        public static void ImportTraders(EdgePoSGetConfig config, string module) {
            bool joined = Component.AppServer.ActiveTransaction != null;
            APIResponse traders = APIEngine.Get(config, new APIUri((module == "Retail" ? "custDetail" : "suppDetail"), "deleted = false"));

            try {
                Component.AppServer.BeginTransaction();
                TraderAccounts table = new TraderAccounts();
                foreach (APIObject trader in traders.Data) {
                    try {
                        TraderAccount row = table.AddNew();
                        row.ShopCode = config.ShopCode;
                        row.AccountLedgerID = (int)(module == "Retail" ? TraderAccountLedgerEnum.Sales : TraderAccountLedgerEnum.Purchase);
                        row.AccountReference = trader.Get( module == "Retail" ? "custNo" : "suppNo");
                        row.AccountName = trader.Get("name");
                        row.VALVIDORAccountNumber = trader.Get("accsReference");
                        // The API supplies no address or contact details, so these fields are
                        // stored as empty strings.
                        row.AddressLine1 = string.Empty;
                        row.AddressLine2 = string.Empty;
                        row.AddressLine3 = string.Empty;
                        row.AddressLine4 = string.Empty;
                        row.ContactName = string.Empty;
                        row.TelephoneNo = string.Empty;
                        row.FaxNo = string.Empty;
                        row.MailAddress = string.Empty;
                        row.URLAddress = string.Empty;
                        row.Update();
                    } catch (Exception ex) {
                        LogService.WriteErrorEntry("EdgePoSLink.Import", ex);
                    }
                }
                if (!joined) { Component.AppServer.Commit(); }
            } catch (Exception) {
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Imports one day of completed goods-received headers for a shop. It opens no transaction
        /// of its own: each document is saved by its own UpdateFull, and a failing header is logged
        /// with its grseq and skipped.
        /// </summary>
        public static void ImportDeliveryTransactions(EdgePoSGetConfig config, string module, DateTime dt, bool force) {
            try {
                APIResponse vatDetails = APIEngine.Get(config, new APIUri("vatDetail", "deleted = false"));
                StringBuilder sb = new StringBuilder();
                sb.Append("ShopNo = " + config.ShopCode);
                sb.Append(" and grStatus = 'Complete'");
                // The window runs from midnight of the day up to, but not including, midnight of
                // the next day. "d/M/yyyy" drops leading zeros, and "/" is replaced by the current
                // culture's date separator.
                sb.Append(" and completionDate >= '" + dt.ToString("d/M/yyyy") + " 00:00:00'");
                sb.Append(" and completionDate < '" + dt.AddDays(1).ToString("d/M/yyyy") + " 00:00:00'");
                APIResponse r_grHead = APIEngine.Get(config, new APIUri("grHead", sb.ToString()));
                // For the Franchise module, ClearTranTables deletes nothing, so no earlier
                // documents for this day are removed before the import.
                ClearTranTables(config, module, dt);
                int records = 0;
                // A header can produce an invoice, a delivery, both or neither; records counts
                // documents created, so one header with both an invoice and a GRN adds 2.
                foreach (APIObject transaction in r_grHead.Data) {
                    try {
                        if (!string.IsNullOrEmpty(transaction.Get("invoice"))) {
                            ImportInvoiceTransaction(config, vatDetails, transaction);
                            ++records;
                        }
                        if (!string.IsNullOrEmpty(transaction.Get("grn"))) {
                            ImportDeliveryTransaction(config, vatDetails, transaction);
                            ++records;
                        }
                    } catch (Exception ex) {
                        string errorMessage = "grseq: " + transaction.Get("grseq") + Environment.NewLine + ex.Message;
                        // The exact type is compared, so only AvValidationException itself, not a
                        // subclass, has its individual validation messages added to the log text.
                        if (ex.GetType() == typeof(AvValidationException)) {
                            string validationMessages = "";
                            foreach(Exception validationMessage in ((AvValidationException)ex).ExceptionList) {
                                validationMessages = validationMessages + validationMessage.Message + Environment.NewLine;
                            }
                            errorMessage = errorMessage + Environment.NewLine + validationMessages;
                        }
                        errorMessage = errorMessage + Environment.NewLine + ex.StackTrace;
                        // A failure to write the log entry is swallowed so it cannot stop the
                        // remaining headers.
                        try { LogService.WriteErrorEntry(errorMessage); } catch (Exception) { }
                    }
                }
                // The "records exported" status written here is what later log checks use to tell
                // whether this day still needs fetching.
                EdgePoSGetLogs.SetDateGot(dt.Date, config.ShopCode, module, string.Format("{0} records exported", records), string.Empty);
            } catch (Exception ex) {
                EdgePoSGetLogs.SetDateGot(dt.Date, config.ShopCode, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data ERROR{4}Shop: {1}{4}Date: {2}{4}{4}{3}", module, config.ShopCode, dt.ToString("dd/MM/yyyy"), ex.Message, Environment.NewLine));
            }
        }

        /// <summary>
        /// Builds and saves a purchase order return from a goods-received header and its lines.
        /// grseq serves as integration ID and order number, and the line query passes that grseq
        /// value as the GRN parameter. With no lines returned, totals stay zero and the dates are
        /// never set.
        /// </summary>
        static void ImportDeliveryTransaction(EdgePoSGetConfig config, APIResponse vatDetails, APIObject transaction) {
            string recNo = transaction.Get("grseq");
            PurchaseOrderReturn cr = new PurchaseOrderReturns().AddNew();
            cr.DirectionID = 1;
            cr.ShopCode = config.ShopCode;
            cr.DocumentTypeID = 0;
            cr.DocumentStatusID = 0;
            cr.IntegrationID = recNo;
            cr.SupplierReference = transaction.Get("suppNo");
            cr.OrderReturnNumber = recNo;
            cr.DeliveryDocumentNumber = transaction.Get("grn");
            // Falls back to the grseq when the header has no GRN, although each line's delivNo
            // below overwrites it, so with lines present the last line's delivery number wins.
            if (string.IsNullOrEmpty(cr.DeliveryDocumentNumber)) { cr.DeliveryDocumentNumber = recNo; }
            cr.TotalNetValue = 0;
            cr.TotalTaxValue = 0;
            cr.TotalAllowance = 0;
            cr.TotalGrossValue = 0;

            string queryString = "ShopNo=" + config.ShopCode + ";GRN=" + recNo + ";";
            foreach (APIObject apiLine in APIEngine.Get(config, new APIUri("r_goodsReceived", queryString)).Data) {
                try {
                    cr.OrderReturnDate = apiLine.GetDate("recDate");
                    cr.DeliveryDocumentDate = apiLine.GetDate("recDate");
                } catch (Exception ex) { 
                    cr.OrderReturnDate = DateTime.Today;
                    cr.DeliveryDocumentDate = DateTime.Today;
                    cr.SysNotes = string.Format("recDate: {0} :: {1}", apiLine.Get("recDate"), ex.Message);
                }
                cr.DeliveryDocumentNumber = apiLine.Get("delivNo");

                PurchaseOrderReturnLine ln = cr.Lines.AddNew();
                ln.LineNumber = apiLine.GetInt("lineNo");
                ln.Department = apiLine.Get("deptCode");
                ln.SubDepartment = apiLine.Get("cgCode");
                ln.ItemCode = apiLine.Get("productCode");
                ln.ItemDescription = apiLine.Get("SELName");
                ln.ItemBarcode = apiLine.Get("ean");
                ln.CaseQuantity = apiLine.GetDouble("caseQty");
                // A zero case quantity is treated as 1 so the division below cannot divide by
                // zero.
                if (ln.CaseQuantity == 0) { ln.CaseQuantity = 1; }
                // Quantities are turned from cases into units: caseQty 12, delCases 2 and caseCost
                // 6 give LineQuantity 24 and UnitPrice 0.5.
                ln.LineQuantity = apiLine.GetDouble("delCases") * ln.CaseQuantity;
                ln.UnitPrice = apiLine.GetDouble("caseCost") / ln.CaseQuantity;
                ln.LineGrossValue = apiLine.GetDouble("totalCost");
                ln.LineTaxValue = apiLine.GetDouble("totalCostTax");
                ln.LineNetValue = (ln.LineGrossValue - ln.LineTaxValue);
                // The rate comes from the first VAT entry with the same code; with no match,
                // TaxRate keeps the line's default value.
                foreach (APIObject taxDetail in vatDetails.Data) {
                    if (taxDetail.Get("vatCode") == apiLine.Get("vatCode")) {
                        ln.TaxRate = taxDetail.GetDouble("vatRate");
                        break;
                    }
                }
                // Values are rounded to 7 decimals only after all calculations, and the totals
                // below add up these rounded line values.
                ln.CaseQuantity = Math.Round(ln.CaseQuantity, 7);
                ln.LineQuantity = Math.Round(ln.LineQuantity, 7);
                ln.UnitPrice = Math.Round(ln.UnitPrice, 7);
                ln.LineGrossValue = Math.Round(ln.LineGrossValue, 7);
                ln.LineTaxValue = Math.Round(ln.LineTaxValue, 7);
                ln.LineNetValue = Math.Round(ln.LineNetValue, 7);
                ln.TaxRate = Math.Round(ln.TaxRate, 7);

                ln.UnitIdentifier = 0;
                ln.LineDiscountValue = 0;
                cr.TotalNetValue += ln.LineNetValue;
                cr.TotalTaxValue += ln.LineTaxValue;
                cr.TotalGrossValue += ln.LineGrossValue;
            }
            // Document numbers longer than 20 characters are cut down to their first 20 characters
            // before saving.
            if (cr.DeliveryDocumentNumber.Length > 20) { cr.DeliveryDocumentNumber = cr.DeliveryDocumentNumber.Substring(0, 20); }
            if (cr.OrderReturnNumber.Length > 20) { cr.OrderReturnNumber = cr.OrderReturnNumber.Substring(0, 20); }
            cr.SendingDateTime = DateTime.Now;
            cr.UpdateFull(false);
        }

        /// <summary>
        /// Builds and saves a purchase invoice from a goods-received header that carries an invoice
        /// number, using the same line query and line arithmetic as ImportDeliveryTransaction.
        /// Unlike the delivery, the GRN is taken from the header with no fallback and is not
        /// replaced per line.
        /// </summary>
        static void ImportInvoiceTransaction(EdgePoSGetConfig config, APIResponse vatDetails, APIObject transaction) {
            string recNo = transaction.Get("grseq");
            PurchaseInvoiceCredit cr = new PurchaseInvoiceCredits().AddNew();
            cr.DirectionID = (int)PurchaseInvoiceCredit.DirectionEnum.Receiving;
            cr.ShopCode = config.ShopCode;
            cr.DocumentTypeID = 0;
            cr.DocumentStatusID = 0;
            cr.IntegrationID = recNo;
            cr.SupplierReference = transaction.Get("suppNo");
            cr.DocumentNumber = transaction.Get("invoice");
            cr.DeliveryDocumentNumber = transaction.Get("grn");
            cr.TotalNetValue = 0;
            cr.TotalTaxValue = 0;
            cr.TotalAllowance = 0;
            cr.TotalGrossValue = 0;

            string queryString = "ShopNo=" + config.ShopCode + ";GRN=" + recNo + ";";
            foreach (APIObject apiLine in APIEngine.Get(config, new APIUri("r_goodsReceived", queryString)).Data) {
                try { 
                    cr.DocumentDate = apiLine.GetDate("recDate");
                } catch (Exception ex) { 
                    cr.DocumentDate = DateTime.Today;
                    cr.SysNotes = string.Format("recDate: {0} :: {1}", apiLine.Get("recDate"), ex.Message);
                }
                // The delivery date is set only when delDate is present and parses; a parse
                // failure writes SysNotes, replacing any earlier receipt-date note, so only the
                // last note survives.
                try { 
                    if (!string.IsNullOrEmpty(apiLine.Get("delDate"))) {
                        cr.DeliveryDocumentDate = apiLine.GetDate("delDate");
                    }
                } catch (Exception ex) { cr.SysNotes = string.Format("delDate: {0} :: {1}", apiLine.Get("delDate"), ex.Message); }

                PurchaseInvoiceCreditLine ln = cr.Lines.AddNew();
                ln.LineNumber = apiLine.GetInt("lineNo");
                ln.Department = apiLine.Get("deptCode");
                ln.SubDepartment = apiLine.Get("cgCode");
                ln.ItemCode = apiLine.Get("productCode");
                ln.ItemDescription = apiLine.Get("SELName");
                ln.ItemBarcode = apiLine.Get("ean");
                ln.CaseQuantity = apiLine.GetDouble("caseQty");
                if (ln.CaseQuantity == 0) { ln.CaseQuantity = 1; }
                ln.LineQuantity = apiLine.GetDouble("delCases") * ln.CaseQuantity;
                ln.UnitPrice = apiLine.GetDouble("caseCost") / ln.CaseQuantity;
                ln.LineGrossValue = apiLine.GetDouble("totalCost");
                ln.LineTaxValue = apiLine.GetDouble("totalCostTax");
                ln.LineNetValue = (ln.LineGrossValue - ln.LineTaxValue);
                foreach (APIObject taxDetail in vatDetails.Data) {
                    if (taxDetail.Get("vatCode") == apiLine.Get("vatCode")) {
                        ln.TaxRate = taxDetail.GetDouble("vatRate");
                        break;
                    }
                }
                ln.CaseQuantity = Math.Round(ln.CaseQuantity, 7);
                ln.LineQuantity = Math.Round(ln.LineQuantity, 7);
                ln.UnitPrice = Math.Round(ln.UnitPrice, 7);
                ln.LineGrossValue = Math.Round(ln.LineGrossValue, 7);
                ln.LineTaxValue = Math.Round(ln.LineTaxValue, 7);
                ln.LineNetValue = Math.Round(ln.LineNetValue, 7);
                ln.TaxRate = Math.Round(ln.TaxRate, 7);

                ln.UnitIdentifier = (int)PurchaseInvoiceCredit.UnitIdentifierEnum.Unknown;
                ln.LineDiscountValue = 0;
                cr.TotalNetValue += ln.LineNetValue;
                cr.TotalTaxValue += ln.LineTaxValue;
                cr.TotalGrossValue += ln.LineGrossValue;
            }
            // Both document numbers are cut to their first 20 characters, as in the delivery
            // import.
            if (cr.DeliveryDocumentNumber.Length > 20) { cr.DeliveryDocumentNumber = cr.DeliveryDocumentNumber.Substring(0, 20); }
            if (cr.DocumentNumber.Length > 20) { cr.DocumentNumber = cr.DocumentNumber.Substring(0, 20); }
            cr.SendingDateTime = DateTime.Now;
            cr.UpdateFull();
        }

        /// <summary>
        /// Imports one day of Retail sales inside one transaction: the day's old rows are deleted,
        /// every sale line and tender is written, and the log entry is added before commit. Any
        /// exception rolls back the whole day, including the delete. The finally block empties both
        /// caches so the next day reloads types and split rules.
        /// </summary>
        public static void ImportSalesTransactions(EdgePoSGetConfig config, string module, DateTime dt, bool force) {
            try {
                APIResponse vatDetails = APIEngine.Get(config, new APIUri("vatDetail", "deleted = false"));
                // Sales are requested by day as a "yyyyMMdd" string, with no shop filter in the
                // request itself.
                APIResponse salesTran = APIEngine.Get(config, new APIUri("salesData", dt.ToString("yyyyMMdd")));
                Component.AppServer.BeginTransaction();
                ClearTranTables(config, module, dt);
                Transactions table = new Transactions();
                foreach (APIObject transaction in salesTran.Data) {
                    string accountNumber = transaction.Get("custNo");
                    string transactionType = transaction.Get("txType");
                    APIObjects lines = transaction.GetArray("Lines");
                    for (int i = 0; i < lines.Count; i++) {
                        APIObject line =  lines[i];
                        // Voided lines are skipped, and the string compare means only the exact
                        // text "True" counts as voided.
                        if (line.Get("statVoided") == "True") { continue; }
                        // The code starts from the sale's txType, is remapped by ReasonCode only
                        // when the sale has that property, and is then remapped by the line's
                        // receipt text; each remapping searches the rules for the code produced by
                        // the step before.
                        int transactionCode = GetTranTypeCode(transactionType);
                        if (transaction.JObject.Property("ReasonCode") != null) {
                            transactionCode = GetTranCodeSplit(config.ShopCode, transactionCode, "ReasonCode", transaction.Get("ReasonCode"));
                        }
                        transactionCode = GetTranCodeSplit(config.ShopCode, transactionCode, "rcptText", line.Get("rcptText"));
                        Transaction row = table.AddNew();
                        row.ShopCode = config.ShopCode;
                        row.ShopTillNo = transaction.GetInt("tillNo");
                        row.TransactionCode = transactionCode;
                        row.TransactionDate = dt;
                        row.TransactionReference = transaction.Get("txNo");
                        // Lines with neither a product code nor a barcode, such as free-text
                        // lines, use the receipt text in place of the barcode in the second
                        // reference.
                        if (string.IsNullOrEmpty(line.Get("productCode")) && string.IsNullOrEmpty(line.Get("barCode"))) {
                            row.TransactionSecondReference = line.Get("lineNo") + ":" + line.Get("cgCode") + ":" + line.Get("rcptText");
                        } else {
                            row.TransactionSecondReference = line.Get("lineNo") + ":" + line.Get("cgCode") + ":" + line.Get("barCode");
                        }
                        row.CustomerAccountNumber = accountNumber;
                        row.Department = line.Get("deptCode");
                        row.SubDepartment = line.Get("cgCode");
                        row.GoodsValue = line.GetDouble("total");

                        double taxRate = 0;
                        foreach (APIObject taxDetail in vatDetails.Data) {
                            if (taxDetail.Get("vatCode") == line.Get("taxCode")) {
                                taxRate = taxDetail.GetDouble("vatRate");
                                break;
                            }
                        }
                        // Line totals include tax, so the net value is taken out by dividing by (1
                        // + rate/100): a total of 12 at rate 20 gives net 10 and tax 2, both
                        // rounded to 5 decimals. An unmatched tax code leaves the rate at 0, so
                        // the tax is 0.
                        double noTaxVal = Math.Round(row.GoodsValue / (1 + (taxRate / 100)), 5);
                        row.TaxValue = Math.Round(row.GoodsValue - noTaxVal, 5);
                        // Only the first character of the tax code is stored; an empty code leaves
                        // TaxCode unset.
                        if (line.Get("taxCode").Length > 0) {
                            row.TaxCode = line.Get("taxCode")[0];
                        }
                        // For account payments, line i is paired with tender i by position, and
                        // that tender's type becomes the payment type; lines beyond the last
                        // tender get none.
                        if (transactionType == "AP") {
                            APIObjects tenders = transaction.GetArray("Tenders");
                            if (tenders.Count > i) {
                                row.AccountPaymentType = GetTranTypeCode(tenders[i].Get("tendType"));
                            }
                        } else if (transactionType == "CP") {
                            APIObjects tenders = transaction.GetArray("Tenders");
                            if (tenders.Count > i) {
                                // For CP sales whose tender at the same position is CASHFX, the
                                // code is replaced by the CPFX type, which overrides any split
                                // remapping done above.
                                if (tenders[i].Get("tendType") == "CASHFX") {
                                    row.TransactionCode = GetTranTypeCode("CPFX");
                                }
                            }
                        }
                        // Sales with a customer account have 90000 added to the code, so code 5 is
                        // stored as 90005.
                        if (!string.IsNullOrEmpty(row.CustomerAccountNumber)) {
                            row.TransactionCode = row.TransactionCode + 90000;
                        }
                        row.Update();
                    }
                    // Account payments add no tender rows; their tenders were only read above to
                    // set AccountPaymentType.
                    if (transactionType != "AP") {
                        foreach (APIObject tender in transaction.GetArray("Tenders")) {
                            // Tender codes come from the tender type, remapped by card type, and
                            // the tendered amount is stored as the goods value.
                            int tranCode = GetTranCodeSplit(config.ShopCode, GetTranTypeCode(tender.Get("tendType")), "cardType", tender.Get("cardType"));
                            Transaction row = table.AddNew();
                            row.ShopCode = config.ShopCode;
                            row.ShopTillNo = transaction.GetInt("tillNo");
                            row.TransactionCode = tranCode;
                            row.TransactionDate = dt;
                            row.TransactionReference = transaction.Get("txNo");
                            row.TransactionSecondReference = tender.Get("tendType") + ":" + tender.Get("cardType");
                            row.CustomerAccountNumber = accountNumber;
                            row.GoodsValue = tender.GetDouble("tendAmt");
                            if (!string.IsNullOrEmpty(row.CustomerAccountNumber)) {
                                row.TransactionCode = row.TransactionCode + 90000;
                            }
                            row.Update();
                        }
                    }
                }
                // table.Count counts line rows and tender rows together, and the status is written
                // inside the transaction so it commits with them.
                EdgePoSGetLogs.SetDateGot(dt.Date, config.ShopCode, module, string.Format("{0} records exported", table.Count), string.Empty);
                Component.AppServer.Commit();
            } catch (Exception ex) {
                Component.AppServer.Rollback();
                EdgePoSGetLogs.SetDateGot(dt.Date, config.ShopCode, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data ERROR{4}Shop: {1}{4}Date: {2}{4}{4}{3}", module, config.ShopCode, dt.ToString("dd/MM/yyyy"), ex.Message, Environment.NewLine));
            } finally {
                _types = null;
                _typeSplits = null;
            }
        }

        /// <summary>
        /// Maps a type name to its code, matching case-insensitively and ignoring surrounding
        /// spaces, and returns the first match. Only rows under the fixed shop code "EDGP99" are
        /// searched, whatever shop is being imported. With no match it throws, which fails the
        /// whole sales day.
        /// </summary>
        static int GetTranTypeCode(string tranType) {
            string shopCode = "EDGP99";
            if (_types == null) { _types = new TransactionTypes(); _types.Load(); }
            foreach (var item in _types) {
                if (item.ShopCode == shopCode && item.Name.ToLower().Trim() == tranType.ToLower().Trim()) {
                    return item.Code;
                }
            }
            throw new Exception("No Transaction Type found for code: " + tranType + ", please add a record to the TransactionType table");
        }

        /// <summary>
        /// Returns the replacement code from the first split rule matching the shop, the current
        /// code and the filter name, or the code unchanged when no rule matches or the value is
        /// empty. Rules are loaded once in ShopCode, TransactionCode, FilterName, SortIndex order,
        /// so lower SortIndex rules are tried first.
        /// </summary>
        static int GetTranCodeSplit(string shopCode, int transactionCode, string filterName, string value) {
            if (string.IsNullOrEmpty(value)) { return transactionCode; }
            if (_typeSplits == null) {
                _typeSplits = new DataTable();
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("select ShopCode, TransactionCode, FilterName, UseTransactionCode, FilterValue");
                sql.AppendLine("from   EdgePoSGetConfigSplit");
                sql.AppendLine("order by ShopCode, TransactionCode, FilterName, SortIndex, ConfigID");
                SqlDataAdapter da = new SqlDataAdapter(Component.PrepareTextCommand(sql.ToString()));
                da.Fill(_typeSplits);
            }
            DataView dv = new DataView(_typeSplits);
            // Single quotes in the shop code are doubled so it stays a valid literal in the
            // RowFilter expression.
            dv.RowFilter = string.Format("ShopCode='{0}' and TransactionCode = {1} and FilterName = '{2}'", (shopCode ?? string.Empty).Replace("'", "''"), transactionCode, filterName);
            foreach (var rowView in dv) {
                var row = ((DataRowView)rowView).Row;
                string rowValue = row["FilterValue"].ToString();
                string compareText = rowValue.ToLower();
                // FilterValue patterns compare case-insensitively: "%visa%" matches values
                // containing "visa", "%visa" those ending in it, "visa%" those starting with it,
                // and anything else must match in full. A lone "%" falls through to the ends-with
                // case with empty text and so matches every value.
                if (rowValue.Length > 1 && rowValue.StartsWith("%") && rowValue.EndsWith("%")) { //contains
                    compareText = compareText.Substring(1, rowValue.Length - 2);
                    if (value.ToLower().Contains(compareText)) {
                        return Convert.ToInt32(row["UseTransactionCode"]);
                    }
                } else if (rowValue.StartsWith("%")) { //ends with
                    compareText = compareText.Substring(1);
                    if (value.ToLower().EndsWith(compareText)) {
                        return Convert.ToInt32(row["UseTransactionCode"]);
                    }
                } else if (rowValue.EndsWith("%")) { //begins with
                    compareText = compareText.Substring(0, rowValue.Length - 1);
                    if (value.ToLower().StartsWith(compareText)) {
                        return Convert.ToInt32(row["UseTransactionCode"]);
                    }
                } else { //exact match
                    if (value.ToLower() == compareText) {
                        return Convert.ToInt32(row["UseTransactionCode"]);
                    }
                }
            }
            return transactionCode;
        }

        /// <summary>
        /// Returns DateTime.MinValue for empty input. Otherwise only the first 10 characters are
        /// parsed with the current culture, which drops any time part after a 10-character date;
        /// unparsable text throws.
        /// </summary>
        public static DateTime ParseDate(string dt) {
            if (string.IsNullOrEmpty(dt)) { return DateTime.MinValue; }
            if (dt.Length > 10) { dt = dt.Substring(0, 10); }
            return DateTime.Parse(dt);
        }


        #region Others
        /// <summary>
        /// Fetches one API table and writes it into the HTML template in the log folder under a
        /// timestamped name, then opens the file through Process.Start. The ${file_name}
        /// placeholder receives the same base name with a .csv extension.
        /// </summary>
        public static void ViewAPITableData(EdgePoSGetConfig config, APIUri uri) {
            APIResponse response = APIEngine.Get(config, uri);

            string pageFilenamePath = Path.Combine(Program.gDBContext.Settings.LogPath, DateTime.Now.ToString("yyyy_MM_dd_HH.mm.ss") + "_" + uri.TableName + ".html");
            string html = Resources.EdgePoSLink_view_data;
            html = html.Replace("${table_name}", uri.TableName);
            html = html.Replace("${query_string}", uri.QueryString);
            html = html.Replace("${edgepost_data}", response.Data.RenderHTML(""));
            html = html.Replace("${warning_message}", response.Data.HtmlCountMessage);
            html = html.Replace("${file_name}", Path.GetFileNameWithoutExtension(pageFilenamePath) + ".csv");
            File.WriteAllText(pageFilenamePath, html);
            System.Diagnostics.Process.Start(pageFilenamePath);
        }
        #endregion
    }
}
