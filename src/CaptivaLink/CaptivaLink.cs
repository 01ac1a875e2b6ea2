/*
 * Imports one site's retail data for one day from the Captiva API into the local store. The data
 * covers departments, stock items and order transactions. The static Get overloads loop over the
 * configured sites and days and skip days the log marks as already fetched. ImportDate fetches the
 * products and journal responses, clears the earlier import for that site and day, then imports
 * departments, products and orders. Each of these four steps runs in its own database transaction.
 * The _siteID field, set by ImportDate, is shared by all steps as the till number and supplier
 * code.
 */
#region ***** Imports *****

using VelriRia.ObjectStore;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

#region ***** Namespace Def *****

namespace VelriRia.CaptivaLink
{
    /// <summary>
    /// Each instance holds the URL built from one config's credentials. Each import step needs
    /// ImportDate to have set _siteID first.
    /// </summary>
    class CaptivaLink
    {
        #region ***** Fields *****
        /// <summary>
        /// id for dallara objects
        /// all transactions imported here will have their own id
        /// they are all imported for this shopCode, so it will not be unique on its own unless zeroed for uniqueness
        /// </summary>
        private int _siteID = 0;

        /// <summary>
        /// A format string read from config; the constructor fills {0} with the API user and {1}
        /// with the password.
        /// </summary>
        private string _api_urlBase = Advent.CodeBase.MyConfigFile.AppSettings.GetValue("CaptivaAPIUrlBase");
        private string _api_user_id = string.Empty;
        private string _api_user_pass = string.Empty;
        private string _clientCode = string.Empty;
        #endregion ***** Fields *****

        #region ***** Construction *****

        public CaptivaLink(CaptivaGetConfig config)
        {
            _clientCode = config.ShopCode;
            _api_user_id = config.APIUser;
            _api_user_pass = config.APIPass;

            // This runs once per instance, so the base URL holds the credentials before ImportDate
            // adds the site id to it.
            _api_urlBase = string.Format(_api_urlBase, _api_user_id, _api_user_pass);
        }

        #endregion ***** Construction *****

        #region ***** Methods *****

        /// <summary>
        /// doubles single quotes so a value can sit inside a quoted sql literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // A null value stays null, so the caller's format string gets an empty value in its
            // place.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// clean up the database for specified transaction on department, stock items and transactions tables
        /// </summary>
        /// <param name="date"></param>
        /// <param name="siteID"></param>
        public void ClearTables(DateTime date, int siteID)
        {
            // All three deletes commit together or, on any exception, are rolled back and the
            // exception is passed on to the caller.
            try
            {
                Component.AppServer.BeginTransaction();
                // Departments are removed for the whole shop code, not just this site, since
                // departments are stored without a site.
                Component.PrepareTextCommand(string.Format("delete from {0} where {1}='{2}'", "[Department]",
                    "ShopCode", SqlEscape(this._clientCode))).ExecuteNonQuery();

                // reimports stocks from an explicit supplier code
                Component.PrepareTextCommand(string.Format("delete from {0} where {1}='{2}' and {3}='{4}'", "[StockItem]",
                    "ShopCode", SqlEscape(this._clientCode), "SupplierCode", _siteID)).ExecuteNonQuery();

                // remove any previous imports for selected till and shop code, maintenance, saftey first
                Component.PrepareTextCommand(string.Format("delete from {0} where {1}='{2}' and {3}='{4}' and {5}='{6}' and {7}={8}", "[Transaction]",
                    "ShopCode", SqlEscape(this._clientCode), "ShopTillNo", this._siteID, "TransactionDate", date.ToString("yyyy-MM-dd"), "ShopTillNo", siteID)).ExecuteNonQuery();

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// converts departments to local cool and ready for import
        /// </summary>
        /// <param name="departments"></param>
        public void ImportDepartments(APIObjects departments)
        {
            try
            {
                Component.AppServer.BeginTransaction();
                // Current ticks seed the ids, and each department then takes the next number. For
                // example ticks T give T, T+1, T+2 for three departments.
                long departmentOrder = DateTime.Now.Ticks;

                Departments dallaraDepartments = new Departments();
                foreach (APIObject department in departments)
                {
                    // An error on one department is logged and skipped. The loop goes on, and the
                    // other departments still commit.
                    try
                    {
                        Department dallaraDepartment = dallaraDepartments.AddNew();
                        dallaraDepartment.DepartmentID = departmentOrder++;
                        dallaraDepartment.ShopCode = _clientCode;
                        // The code is an MD5 of the name. ImportProducts hashes each product's
                        // department name the same way, which is how stock items link to these
                        // rows.
                        dallaraDepartment.Code = APIUtils.MD5Hash(department.Get("deptname"));
                        dallaraDepartment.Name = department.Get("deptname");
                        dallaraDepartment.Update();
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("CaptivaLink.ImportDepartments", ex);
                    }
                }

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                throw;
            }

        }

        /// <summary>
        /// converts products to local cool and ready for import
        /// </summary>
        /// <param name="products"></param>
        public void ImportProducts(APIObjects products)
        {
            try
            {
                Component.AppServer.BeginTransaction();

                StockItems dallaraStockItems = new StockItems();

                // The loop casts each item to APIProduct, so the collection must hold product
                // objects.
                foreach (APIProduct product in products)
                {
                    // A failing product, such as one with an empty vat_rate, is logged and left
                    // out. The rest of the batch still commits.
                    try
                    {
                        StockItem dallaraStockItem = dallaraStockItems.AddNew();
                        dallaraStockItem.ShopCode = _clientCode;
                        dallaraStockItem.SupplierCode = _siteID.ToString();
                        dallaraStockItem.ItemCode = product.Numbering.Get("systemproductnumber");
                        dallaraStockItem.ItemBarCode = product.Numbering.Get("productbarcodenumber");
                        // Products without a barcode use their system product number as the
                        // barcode.
                        if (string.IsNullOrEmpty(dallaraStockItem.ItemBarCode))
                        {
                            dallaraStockItem.ItemBarCode = dallaraStockItem.ItemCode;
                        }
                        dallaraStockItem.ItemDescription = product.General.Get("productdescription");
                        dallaraStockItem.BarCodeType = (int)StockItemBarCodeTypeEnum.Unknown;
                        dallaraStockItem.DepartmentCode = APIUtils.MD5Hash(product.General.Get("department"));
                        // The first character of the VAT rate letter is turned into a number
                        // counted from 'A'. 'A' (65) gives 1 and 'B' gives 2, and the result is
                        // stored as the sub-department.
                        int rate = char.ConvertToUtf32(product.Tax.Get("vat_rate"), 0) - 64;
                        dallaraStockItem.SubDepartmentCode = rate.ToString();
                        dallaraStockItem.Update();
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("CaptivaLink.ImportProducts", ex);
                    }
                }

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                throw;
            }

        }

        /// <summary>
        /// converts orders to local cool and ready for import
        /// </summary>
        /// <param name="orders"></param>
        public void ImportOrders(DateTime date, APIObjects orders, APIObjects products)
        {
            try
            {
                // Unlike the department and product imports, this has no catch for each item, so
                // any error in any order rolls back every order for the day.
                Component.AppServer.BeginTransaction();

                Transactions dallaraTrans = new Transactions();
                foreach (APIOrder order in orders)
                {
                    // Void orders are skipped entirely, so they write no line, discount, surcharge
                    // or payment rows.
                    if (order.Header.Get("orderstatus").ToLower() == "void")
                    {
                        continue;
                    }

                    string customerAccountNumber = order.Get("accname");

                    // A non-empty account name marks the order as an account sale, and every line
                    // and discount row takes that code.
                    int transactionCode = string.IsNullOrEmpty(customerAccountNumber) ?
                        (int)ObjectStore.TransactionCodeEnum.Sale : (int)ObjectStore.TransactionCodeEnum.SaleAccount;

                    // The first payment that passes the checks below and whose provider has a
                    // split-provider row decides the department routing and the payment code for
                    // the whole order.
                    CaptivaSplitProvider splitProvider = null;
                    foreach (APIObject payment in order.Payments)
                    {
                        // cash payment
                        if (payment.Get("method") == "0")
                        {
                            // but not cash retrun
                            if (payment.Get("cp_transresptxnstatus") != "success")
                            {
                                continue;
                            }
                        }
                        // not void, non return
                        if (payment.Get("status") == "void")
                        {
                            continue;
                        }

                        splitProvider = CaptivaSplitProvider.Get(this._siteID, payment.Get("provider"));
                        if (splitProvider != null)
                        {
                            break;
                        }
                    }


                    // This carries the quantity of the last non-child line. Child lines that
                    // follow are priced against it. It resets to zero at each new order.
                    double qty = 0;
                    foreach (APIObject line in order.Lines)
                    {
                   
                        // The tax rate, tax code, department and sub-department for the line are
                        // read from these stored product defaults.
                        Dictionary<string, object> defaults = APIUtils.GetProductInfo(this._clientCode, this._siteID.ToString(), line.Get("prodid"));

                        double rate = Convert.ToDouble(defaults["TaxRate"]);

                        #region ***** create just one entry for line *****

                        Transaction dallaraTran = dallaraTrans.AddNew();
                        dallaraTran.ShopCode = this._clientCode;
                        dallaraTran.ShopTillNo = this._siteID;
                        dallaraTran.TransactionCode = transactionCode;
                        dallaraTran.TransactionDate = date.Date;
                        dallaraTran.TransactionReference = string.Format("{0}-{1}", order.Header.Get("ordnum"), order.Header.Get("event"));
                        dallaraTran.TransactionSecondReference = string.Format("{0}-{1}", line.Get("prodid"), line.Get("description"));
                        // A line whose product is not in the fetched product list is still
                        // written, but it is flagged as a failed transfer.
                        APIProduct product = products.FindProduct(line.Get("prodid"));
                        if (product == null)
                        {
                            dallaraTran.TransferHasFailed = true;
                            dallaraTran.TransferFailureMessage = "product is null";
                        }
                        // A child line's value is the parent quantity times its sell price. For
                        // example parent qty 2 and child sellprice 1.50 give 3.00. A parent or
                        // ordinary line sets qty and takes sellprice as its value.
                        if (product != null && product.IsChild)
                        {
                            // The row is still written at zero value but flagged as failed, so it
                            // can be seen afterwards.
                            if (qty == 0)
                            {
                                dallaraTran.TransferHasFailed = true;
                                dallaraTran.TransferFailureMessage = "product is a child product but there is no parent above it or the parent is for zero quantity :(";
                            }
                            dallaraTran.GoodsValue = qty * line.GetNumber("sellprice");
                        }
                        else
                        {
                            qty = line.GetNumber("qty");
                            dallaraTran.GoodsValue = line.GetNumber("sellprice");
                        }

                        // A split provider with a sales department sends every line of the order
                        // to that department in place of the product's own.
                        if (splitProvider != null && !string.IsNullOrEmpty(splitProvider.SalesDepartment))
                        {
                            dallaraTran.Department = splitProvider.SalesDepartment;
                            dallaraTran.SubDepartment = splitProvider.SalesSubDepartment;
                        }
                        else
                        {
                            dallaraTran.Department = defaults["Department"].ToString();
                            dallaraTran.SubDepartment = defaults["SubDepartment"].ToString();
                        }
                        dallaraTran.TaxCode = Convert.ToInt32(defaults["TaxCode"]);
                        // The tax is taken out of a tax-inclusive value. For example GoodsValue 12
                        // and TaxRate 0.2 give 12 - 12/1.2 = 2, rounded to five decimals.
                        dallaraTran.TaxValue = Math.Round(dallaraTran.GoodsValue - (dallaraTran.GoodsValue / (1 + rate)), 5);
                        dallaraTran.AccountPaymentType = 0;
                        dallaraTran.IsAccountSaleChargedToTill = false;
                        dallaraTran.CustomerAccountNumber = customerAccountNumber;
                        dallaraTran.Update();

                        #endregion ***** create just one entry for line *****

                        #region ***** create discount entries *****

                        // Each discount becomes its own row that follows the line it belongs to.
                        // It copies that line's department, tax code and transaction code.
                        foreach (APIObject discount in line.GetCollection("discount", "discountitem", false))
                        {
                            Transaction dallaraTranDisc = dallaraTrans.AddNew();
                            dallaraTranDisc.ShopCode = this._clientCode;
                            dallaraTranDisc.ShopTillNo = this._siteID;
                            dallaraTranDisc.TransactionCode = dallaraTran.TransactionCode;
                            dallaraTranDisc.TransactionDate = date.Date;
                            dallaraTranDisc.TransactionReference = string.Format("{0}-{1}", order.Header.Get("ordnum"), order.Header.Get("event"));
                            dallaraTranDisc.TransactionSecondReference = discount.Get("name");
                            dallaraTranDisc.GoodsValue = discount.GetNumber("discvalue");
                            // The tax is worked out on the positive amount and then both values
                            // are negated. For example discvalue 6 at rate 0.2 stores -6 goods and
                            // -1 tax.
                            dallaraTranDisc.TaxValue = Math.Round(dallaraTranDisc.GoodsValue - (dallaraTranDisc.GoodsValue / (1 + rate)), 5);
                            // discounts are negative
                            dallaraTranDisc.GoodsValue *= -1;
                            dallaraTranDisc.TaxValue *= -1;
                            // same paramters as products
                            dallaraTranDisc.Department = dallaraTran.Department;
                            dallaraTranDisc.SubDepartment = dallaraTran.SubDepartment;
                            dallaraTranDisc.TaxCode = dallaraTran.TaxCode;
                            dallaraTranDisc.AccountPaymentType = dallaraTran.AccountPaymentType;
                            dallaraTranDisc.IsAccountSaleChargedToTill = false;
                            dallaraTranDisc.CustomerAccountNumber = customerAccountNumber;
                            dallaraTranDisc.Update();
                        }
                        #endregion ***** create discount entries *****
                    }

                    // payments and surcharges
                    #region ***** surcharges and payments *****
                    this.GetSurcharge(date, dallaraTrans, order, "surchargea", customerAccountNumber);
                    // Each of the four order totals makes a row only when it is non-zero; see
                    // GetSurcharge.
                    this.GetSurcharge(date, dallaraTrans, order, "surchargeb", customerAccountNumber);
                    this.GetSurcharge(date, dallaraTrans, order, "deliverycharge", customerAccountNumber);
                    this.GetSurcharge(date, dallaraTrans, order, "sercharge", customerAccountNumber);
                    // handling of a few payment types
                    foreach (APIObject payment in order.Payments)
                    {
                        // cash payment
                        if (!string.IsNullOrEmpty(payment.Get("provider")) &&
                            payment.Get("method") == "0")
                        {
                            // but not cash retrun
                            if (payment.Get("cp_transresptxnstatus") != "success")
                            {
                                // A cash payment with a provider is written only when its
                                // transaction status is success. Unlike the first loop, a cash
                                // payment without a provider is not checked here.
                                continue;
                            }
                        }

                        // not void, non return
                        if (payment.Get("status") == "void")
                        {
                            continue;
                        }

                        Transaction dallaraTranPay = dallaraTrans.AddNew();
                        dallaraTranPay.ShopCode = this._clientCode;
                        dallaraTranPay.ShopTillNo = this._siteID;

                        // Once a split provider gives a multiplier, transactionCode is
                        // overwritten. Every later payment row in this order uses that multiplier.
                        if (splitProvider != null && splitProvider.PaymentTypeMultiplier > 0)
                        {
                            transactionCode = splitProvider.PaymentTypeMultiplier;
                        }
                        // The code is the base code times 100 plus the numeric payment method. For
                        // example multiplier 3 and method 1 give 301. A method that is not a
                        // number throws, and the day's orders are rolled back.
                        dallaraTranPay.TransactionCode = (transactionCode * 100) + Convert.ToInt32(payment.Get("method"));

                        dallaraTranPay.TransactionDate = date.Date;
                        dallaraTranPay.TransactionReference = string.Format("{0}-{1}", order.Header.Get("ordnum"), order.Header.Get("event"));
                        dallaraTranPay.TransactionSecondReference = payment.Get("desc");
                        dallaraTranPay.GoodsValue = payment.GetNumber("value");
                        dallaraTranPay.AccountPaymentType = 0;
                        dallaraTranPay.IsAccountSaleChargedToTill = false;
                        dallaraTranPay.CustomerAccountNumber = customerAccountNumber;
                        if (payment.Get("status") == "refund")
                        {
                            // Refunds are stored as negative amounts, so they offset the sale
                            // amounts.
                            dallaraTranPay.GoodsValue *= -1;
                        }
                        dallaraTranPay.Update();

                    }
                    #endregion  ***** surcharges and payments *****
                }

                Component.AppServer.Commit();
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// translates order data using the DALLARA standardised structures 
        /// </summary>
        /// <param name="dallaraTrans"></param>
        /// <param name="order"></param>
        /// <param name="surchargeName"></param>
        /// <param name="customerAccountNumber"></param>
        public void GetSurcharge(DateTime date, Transactions dallaraTrans, APIOrder order, string surchargeName, string customerAccountNumber)
        {
            // Zero or missing totals write nothing. Both surcharges and service or delivery
            // charges are stored with a miscellaneous code, or the account version of that code
            // when the order has an account name.
            if (order.Totals.GetNumber(surchargeName) != 0)
            {
                Transaction dallaraTran = dallaraTrans.AddNew();
                dallaraTran.ShopCode = this._clientCode;
                dallaraTran.ShopTillNo = this._siteID;
                dallaraTran.TransactionCode = string.IsNullOrEmpty(customerAccountNumber) ?
                        (int)ObjectStore.TransactionCodeEnum.Miscellaneous : (int)ObjectStore.TransactionCodeEnum.MiscellaneousAccount;
                dallaraTran.TransactionDate = date.Date;
                dallaraTran.TransactionReference = string.Format("{0}-{1}", order.Header.Get("ordnum"), order.Header.Get("event"));
                dallaraTran.TransactionSecondReference = surchargeName;
                dallaraTran.GoodsValue = order.Totals.GetNumber(surchargeName);
                dallaraTran.AccountPaymentType = 0;
                dallaraTran.IsAccountSaleChargedToTill = false;
                dallaraTran.CustomerAccountNumber = customerAccountNumber;
                dallaraTran.Update();
            }
        }
        
        /// <summary>
        /// imports a date
        /// </summary>
        /// <param name="config"></param>
        /// <param name="date"></param>
        public void ImportDate(CaptivaGetConfig config, DateTime date)
        {
            // This must come before ClearTables and the imports, because they all read _siteID for
            // the till number and supplier code.
            _siteID = config.SiteID;
            
            // The site id is padded to five digits, for example 42 becomes 00042.
            string api_urlBase = string.Format("{0}&vpos_siteid={1}", this._api_urlBase, config.SiteID.ToString("00000"));

            // get products and department
            string api_url_products_date = string.Format("{0}{1}", api_urlBase, 
                "&api_request=sysgetdata&request_key1=products&request_key2=&request_key3=");
            // Both responses are fetched before any table is cleared. A failure during either
            // fetch happens before any delete is run.
            APIResponse productsResponse = APIEngine.Get(api_url_products_date,
                config.LogPayload,
                string.Format("{0}_{1}_products.xml", config.SiteID, date.ToString("yyyy-MM-dd")));


            // get orders
            string api_url_get_date = string.Format("{0}&api_request=getjournal&request_key1={1}&request_key2=&request_key3=", api_urlBase, date.ToString("ddMMMyyyy"));
            APIResponse response = APIEngine.Get(api_url_get_date,
                config.LogPayload,
                string.Format("{0}_{1}_sales.xml", config.SiteID, date.ToString("yyyy-MM-dd")));

            // These run in order, each committing on its own. Departments come before products,
            // which are hashed against them. The products list is reused by ImportOrders to find
            // child products.
            this.ClearTables(date, _siteID);
            this.ImportDepartments(productsResponse.GetDepartments());
            APIObjects products = productsResponse.GetProducts();
            this.ImportProducts(products);
            this.ImportOrders(date, response.GetOrders(), products);

        }

        /// <summary>
        /// pulls data to DALLARA using description details for transport only
        /// </summary>
        /// <param name="config"></param>
        /// <param name="date"></param>
        public static void Get(CaptivaGetConfig config, DateTime date, bool force = false)
        {
            try
            {
                // Unless forced, a day is fetched only when the log for this site and the "retail"
                // type says it is still needed.
                if (force || CaptivaGetLogs.IsDateToGet(date, config.SiteID, "retail", string.Empty))
                {
                    CaptivaLink captiva = new CaptivaLink(config);
                    captiva.ImportDate(config, date);
                    // An empty message records a successful fetch.
                    CaptivaGetLogs.SetDateGot(date, config.SiteID, "retail", string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as the message, a newline, then the stack trace, and is
                // not thrown again. This lets the remaining days and sites carry on.
                CaptivaGetLogs.SetDateGot(date, config.SiteID, "retail", string.Empty, string.Format("{1}{0}{2}",
                    Environment.NewLine, ex.Message, ex.StackTrace));
            }
        }
        /// <summary>
        /// gets a specific date or the whole lot 
        /// </summary>
        /// <param name="date"></param>
        /// <param name="siteID"></param>
        public static void Get(DateTime date, int siteID = 0, bool force = false)
        {
            // A single day is passed on as a range that starts and ends on that day.
            Get(date, date, siteID, force);
        }

        /// <summary>
        /// gets a specific date or the whole lot 
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="siteID"></param>
        public static void Get(DateTime dateFrom, DateTime dateTo, int siteID = 0, bool force = false)
        {
            // get data for all shops
            foreach (CaptivaGetConfig config in CaptivaGetConfigs.SelectAll())
            {
                // A siteID of zero or below selects every configured site. Otherwise only the
                // matching site runs.
                if (siteID <= 0 || siteID == config.SiteID)
                {
                    // Both end dates are included. For example dateFrom 1st and dateTo 3rd fetch
                    // three days for each selected site.
                    for (DateTime date = dateFrom; date <= dateTo; date = date.AddDays(1))
                    {
                        Get(config, date, force);
                    }
                }
            }
        }
        #endregion ***** Methods *****
    }
}

#endregion
