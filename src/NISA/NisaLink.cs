/*
 * Imports supplier invoices and credits from XML into stored purchase invoice/credit documents,
 * and keeps related order numbers in the database in step. APIObject.Populate fills APIProduct,
 * APIInvoice and APIInvoiceLine properties from XML elements by name; APIInvoices and APIProducts
 * wrap whole node lists. NisaLink.Get chooses the shop configurations and, for each shop, calls
 * APIEngine.GetDeliveryInfo, GetInvoices and GetProducts, then passes the results to Import.
 * Import rebuilds one stored document per invoice and logs each outcome through APIConfig.Log. The
 * two static methods run SQL directly: one copies lookup numbers onto matching order records, and
 * the other reads a shop's newest lookup timestamp.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace VelriRia.NISA
{
    #region APIObject

    class APIObject
    {
        /// <summary>
        /// Fills each writable public property from the element with the same name but its first
        /// letter lowered, so InnerEAN reads innerEAN and CIDocNo reads cIDocNo, while
        /// documentNumber stays as is. Read-only properties such as DocumentType and Lines are
        /// skipped.
        /// </summary>
        protected void Populate(XmlElement xmlDocument)
        {
            foreach (System.Reflection.PropertyInfo propertyInfo in this.GetType().GetProperties())
            {
                try
                {
                    if (!propertyInfo.CanWrite)
                        continue;

                    string nodeName = propertyInfo.Name.Substring(0, 1).ToLower() + propertyInfo.Name.Substring(1);

                    // GetElementsByTagName searches all descendants, not only direct children, and
                    // matches names case-sensitively. Only the first match in document order is
                    // used.
                    XmlNodeList nodeList = xmlDocument.GetElementsByTagName(nodeName);

                    if (nodeList.Count == 0)
                        continue;

                    XmlElement element = (XmlElement)nodeList[0];

                    // A missing or empty element leaves the property at its initial value. That is
                    // why the invoice classes start their string properties as string.Empty rather
                    // than null.
                    if (String.IsNullOrEmpty(element.InnerText))
                        continue;

                    string valueString = element.InnerText;

                    // Non-string values go through Convert, which parses with the current culture;
                    // a value that cannot be converted throws into the catch below.
                    if (propertyInfo.PropertyType == typeof(String))
                    {
                        if (String.IsNullOrEmpty(valueString))
                            valueString = String.Empty;

                        propertyInfo.SetValue(this, valueString, null);
                    }
                    else if (propertyInfo.PropertyType == typeof(DateTime))
                        propertyInfo.SetValue(this, Convert.ToDateTime(valueString), null);
                    else if (propertyInfo.PropertyType == typeof(decimal))
                        propertyInfo.SetValue(this, Convert.ToDecimal(valueString), null);
                    else if (propertyInfo.PropertyType == typeof(double))
                        propertyInfo.SetValue(this, Convert.ToDouble(valueString), null);
                    else if (propertyInfo.PropertyType == typeof(Int32))
                        propertyInfo.SetValue(this, Convert.ToInt32(valueString), null);
                    else
                        propertyInfo.SetValue(this, valueString, null);
                }
                catch (Exception ex)
                {
                    // Each property fails on its own: the error is logged with the property name,
                    // and the loop moves on and leaves that property at its initial value.
                    LogService.WriteErrorEntry("APIObject.APIOject.Populate::" + propertyInfo.Name + ": " + ex.Message);
                }
            }
        }
    }

    class APIProduct : APIObject
    {
        public string ProductCode { get; set; }
        public string Plof { get; set; }
        public string InnerEAN { get; set; }
        public string OuterEAN { get; set; }
        public string shortDescription { get; set; }

        public APIProduct(XmlElement xmlProduct)
        {
            this.Populate(xmlProduct);
        }
    }

    class APIProducts : List<APIProduct>
    {
        /// <summary>
        /// Appends one product per element, so a second call adds to the existing list.
        /// </summary>
        public void Populate(XmlNodeList xmlProducts)
        {
            foreach (XmlElement xmlProduct in xmlProducts)
            {
                this.Add(new APIProduct(xmlProduct));
            }
        }

        /// <summary>
        /// Returns the first product whose ProductCode equals itemId exactly, or null when none
        /// does.
        /// </summary>
        public APIProduct Find(string itemId)
        {
            APIProduct product = null;

            foreach (APIProduct item in this)
            {
                if (item.ProductCode == itemId)
                {
                    product = item;
                    break;
                }
            }

            return product;
        }
    }

    class APIInvoices : List<APIInvoice>
    {
        public APIInvoices() { }

        /// <summary>
        /// Every document in the list gets the same isCredit flag, so invoices and credits have to
        /// arrive in separate node lists.
        /// </summary>
        public APIInvoices(XmlNodeList xmlDocuments, bool isCredit)
        {
            foreach (XmlElement xmlDocument in xmlDocuments)
            {
                this.Add(new APIInvoice(xmlDocument, isCredit));
            }
        }
    }

    class APIInvoice : APIObject
    {
        /// <summary>
        /// Starting at string.Empty lets Import test and copy these values even when the XML omits
        /// them.
        /// </summary>
        public string documentNumber { get; set; } = string.Empty;
        public string scheme { get; set; } = string.Empty;
        public string storeId { get; set; } = string.Empty;
        public string awrs_reference { get; set; } = string.Empty;
        public string supplierId { get; set; } = string.Empty;
        public string supplierName { get; set; } = string.Empty;
        public string CIDocNo { get; set; } = string.Empty;
        public string origin { get; set; } = string.Empty;
        public string refDocNo { get; set; } = string.Empty;
        public string refDocType { get; set; } = string.Empty;
        public string ocsOrderNumber { get; set; } = string.Empty;
        public string memberOrderNumber { get; set; } = string.Empty;
        public string currencyId { get; set; } = string.Empty;
        public string NisaVatNo { get; set; } = string.Empty;
        public string IdAtClient { get; set; } = string.Empty;
        public string SalesLedgerDesc { get; set; } = string.Empty;

        public DateTime documentDate { get; set; }
        public DateTime orderDate { get; set; }
        public double totalNetVal { get; set; }
        public double totalVatPaid { get; set; }
        public double totalVolSurcharge { get; set; }
        public double caseSurchValue { get; set; }
        public double caseSurchVat { get; set; }
        public double total { get; set; }
        public double totalUnits { get; set; }
        public double volSurchUnits { get; set; }
        public double totalRSP { get; set; }
        public double totalVatNSP { get; set; }

        private int _documentType;
        /// <summary>
        /// 0 for an invoice and 1 for a credit, set only by the constructor. Import stores it as
        /// the document type ID.
        /// </summary>
        public int DocumentType
        {
            get { return _documentType; }
        }

        private APIInvoiceLines _lines;
        public APIInvoiceLines Lines
        {
            get
            {
                if (_lines == null)
                {
                    _lines = new APIInvoiceLines();
                }
                return _lines;
            }
        }

        public APIInvoice(XmlElement xmlDocument, bool isCredit)
        {
            _documentType = isCredit ? 1 : 0;

            // Header fields come from the first docHeader element inside the document, and lines
            // from every docLine element at any depth below it.
            var item = (XmlElement)xmlDocument.GetElementsByTagName("docHeader")[0];

            this.Populate(item);

            _lines = new APIInvoiceLines(xmlDocument.GetElementsByTagName("docLine"));
        }
    }

    class APIInvoiceLines : List<APIInvoiceLine>
    {
        public APIInvoiceLines() { }

        public APIInvoiceLines(XmlNodeList xmlDocumentLines)
        {
            foreach (XmlElement xmlDocumentLine in xmlDocumentLines)
            {
                this.Add(new APIInvoiceLine(xmlDocumentLine));
            }
        }

    }

    class APIInvoiceLine : APIObject
    {
        public string dispatchNumber { get; set; } = string.Empty;
        public string itemCode { get; set; } = string.Empty;
        public string outerEAN { get; set; } = string.Empty;
        public string itemDescription { get; set; } = string.Empty;
        public string label { get; set; } = string.Empty;
        public string packageDescription { get; set; } = string.Empty;
        public string partnerOrderNumber { get; set; } = string.Empty;
        public string ocsOrderRef { get; set; } = string.Empty;

        public int lineNo { get; set; }
        public double confirmedQty { get; set; }
        public double unitPrice { get; set; }
        public double vatRate { get; set; }
        public double lineNetVal { get; set; }
        public double lineVATVal { get; set; }
        public double orderedQty { get; set; }
        public double unitsPerPack { get; set; }

        public APIInvoiceLine(XmlElement xmlDocumentLine)
        {
            this.Populate(xmlDocumentLine);
        }
    }
    #endregion

    #region NisaLink

    class NisaLink
    {
        private APIConfig _apiConfig;
        private APIEngine _apiEngine;

        #region Constructor

        /// <summary>
        /// The engine gets the same APIConfig instance that this class uses for shop lookups, the
        /// user name and logging.
        /// </summary>
        public NisaLink()
        {
            _apiConfig = new APIConfig();
            _apiEngine = new APIEngine(_apiConfig);
        }
        #endregion

        #region Get

        /// <summary>
        /// Imports for one shop when shopCode is given, otherwise for every shop configuration.
        /// Returns false when the code matches no configuration or any shop's import reports a
        /// failure. A failed shop does not stop the others.
        /// </summary>
        public bool Get(string shopCode, DateTime? from, DateTime? to)
        {
            APIInvoices invoices = null;
            APIProducts products = null;
            APIShopConfig shopConfig = null;

            if (!string.IsNullOrEmpty(shopCode))
            {
                var shops = _apiConfig.GetShopConfigs(shopCode);
                if (shops.Count == 0)
                    return false;

                shopConfig = shops[0];
            }

            var shopConfigs = new APIShopConfigs();
            if (shopConfig != null)
            {
                shopConfigs.Add(shopConfig);
            }

            // Reached only with an empty shopCode, because a found configuration is always added
            // above. Passing an empty string fetches all configurations.
            if (shopConfigs.Count == 0)
            {
                shopConfigs = _apiConfig.GetShopConfigs(string.Empty);
            }

            // With a user name set, invoices are fetched once, before the loop, using shopConfig,
            // which is null when no shop code was given. That one list is shared by every shop,
            // and Import keeps only each shop's invoices by storeId. Without a user name, invoices
            // are fetched per shop inside the loop.
            if (!string.IsNullOrEmpty(_apiConfig.UserName))
            {
                invoices = _apiEngine.GetInvoices(shopConfig, from, to);
            }

            bool anyFail = false;

            foreach (APIShopConfig shop in shopConfigs)
            {
                // Runs for each shop before its invoices and products are fetched; its return
                // value is not used.
                _apiEngine.GetDeliveryInfo(shop, from, to);

                if (string.IsNullOrEmpty(_apiConfig.UserName))
                {
                    invoices = _apiEngine.GetInvoices(shop, from, to);
                }

                // Products are fetched per shop, with both date arguments null.
                products = _apiEngine.GetProducts(shop, null, null);
                
                if (!Import(shop, products, invoices))
                    anyFail = true;
            }

            return !anyFail;
        }
        #endregion

        #region Import

        /// <summary>
        /// Rebuilds one stored document for each invoice belonging to this shop, and returns false
        /// if any invoice failed. Each invoice has its own try block, so one failure is logged and
        /// the rest still import.
        /// </summary>
        private bool Import(APIShopConfig shopConfig, APIProducts products, APIInvoices invoices)
        {
            bool anyFail = false;

            foreach (APIInvoice invoice in invoices)
            {
                try
                {
                    // Skipping other stores' invoices matters when one invoice list is shared
                    // across shops.
                    if (shopConfig.APIShopCode != invoice.storeId)
                        continue;

                    // An existing document with the same shop and number is deleted in full and
                    // recreated, so importing the same invoice again replaces it rather than
                    // duplicating it.
                    var doc = ObjectStore.PurchaseInvoiceCredits.Fetch(shopConfig.ShopCode, invoice.documentNumber);
                    if (doc != null)
                    {
                        ObjectStore.PurchaseInvoiceCredits.DeleteFull(doc.PurchaseInvoiceCreditID);
                    }

                    doc = new ObjectStore.PurchaseInvoiceCredits().AddNew();

                    doc.ShopCode = shopConfig.ShopCode;
                    doc.DocumentTypeID = invoice.DocumentType;
                    // An empty supplierId falls back to a fixed supplier reference literal.
                    doc.SupplierReference = string.IsNullOrEmpty(invoice.supplierId) ? "NISA" : invoice.supplierId;
                    doc.DocumentNumber = invoice.documentNumber;
                    doc.DocumentDate = invoice.documentDate;


                    // Without an order number, the delivery number is set empty and the delivery
                    // date is not assigned.
                    if (string.IsNullOrEmpty(invoice.ocsOrderNumber))
                    {
                        doc.DeliveryDocumentNumber = string.Empty;
                    }
                    else
                    {
                        doc.DeliveryDocumentNumber = invoice.ocsOrderNumber;
                        // An orderDate of DateTime.MinValue means Populate read no usable
                        // orderDate element, so the date is copied only when one was read.
                        if (invoice.orderDate != DateTime.MinValue)
                        {
                            doc.DeliveryDocumentDate = invoice.orderDate;
                        }
                    }

                    doc.DirectionID = (int)ObjectStore.PurchaseInvoiceCredit.DirectionEnum.Receiving;
                    doc.MessageID = 0;
                    doc.ProcessErrorID = 0;
                    doc.SendingDateTime = DateTime.Now;
                    doc.RecordTimeStamp = DateTime.Now;
                    doc.SysNotes = invoice.awrs_reference;
                    doc.Surcharge = invoice.totalVolSurcharge;

                    foreach (APIInvoiceLine line in invoice.Lines)
                    {
                        var docLine = doc.Lines.AddNew();
                        docLine.LineNumber = line.lineNo;
                        docLine.ItemCode = line.itemCode;
                        docLine.ItemDescription = line.itemDescription;

                        // Descriptions are cut to their first 60 characters. Because
                        // itemDescription starts as string.Empty, Length is safe when the element
                        // was missing.
                        if (docLine.ItemDescription.Length > 60)
                            docLine.ItemDescription = docLine.ItemDescription.Substring(0, 60);

                        docLine.CaseQuantity = line.unitsPerPack;
                        // LineQuantity takes the confirmed quantity, not orderedQty.
                        docLine.LineQuantity = line.confirmedQty;
                        docLine.UnitPrice = line.unitPrice;
                        docLine.LineNetValue = line.lineNetVal;
                        docLine.LineTaxValue = line.lineVATVal;
                        // Gross is net plus tax: net 10.00 and tax 2.00 give a line gross of
                        // 12.00.
                        docLine.LineGrossValue = docLine.LineNetValue + docLine.LineTaxValue;
                        docLine.TaxRate = line.vatRate;
                        docLine.RecordTimeStamp = DateTime.Now;
                        docLine.UnitIdentifier = (int)ObjectStore.PurchaseInvoiceCredit.UnitIdentifierEnum.Unknown;

                        // use inner EAN
                        var product = products.Find(line.itemCode);
                        // The catalogue's inner EAN is used when the item code is found and that
                        // EAN is not empty. Otherwise the line's own outerEAN is used.
                        if (product != null && !string.IsNullOrEmpty(product.InnerEAN))
                        {
                            docLine.ItemBarcode = product.InnerEAN;
                        }
                        else
                        {
                            docLine.ItemBarcode = line.outerEAN;
                        }

                        // Header totals are built by adding each line's net, tax and gross values
                        // as the lines are written.
                        doc.TotalNetValue += docLine.LineNetValue;
                        doc.TotalTaxValue += docLine.LineTaxValue;
                        doc.TotalGrossValue += docLine.LineGrossValue;
                    }

                    // The document and its lines are saved by UpdateFull before success is logged.
                    // A null exception argument marks the entry as a success.
                    doc.UpdateFull();

                    this._apiConfig.Log(shopConfig, invoice.documentDate, invoice.documentNumber, null);
                }
                catch (Exception ex)
                {
                    // The failure is logged with its exception against the same document date and
                    // number, and the loop goes on to the next invoice.
                    anyFail = true;
                    this._apiConfig.Log(shopConfig, invoice.documentDate, invoice.documentNumber, ex);
                }
            }

            return !anyFail;
        }
        #endregion

        #region UpdateNisaDispatchNoteOnOrders

        /// <summary>
        /// Replaces dispatch numbers on stored order records with order numbers from the
        /// NISANumberLookUp table. A row matches when its DeliveryDocumentNumber equals a lookup
        /// DispatchNumber for the same shop, joined through DALLARAShop by ShopCode and shop ID.
        /// Errors are logged and not rethrown.
        /// </summary>
        public static void UpdateNisaDispatchNoteOnOrders()
        {
            try
            {

                // In this UPDATE ... FROM form, every SET expression reads the row's values from
                // before the update. So SysNotes receives the old dispatch number, while
                // DeliveryDocumentNumber and DeliveryDocumentDate take the lookup's OcsOrderNumber
                // and DeliveryDate. Once replaced, a row no longer matches unless its new number
                // also equals a dispatch number.
                Component.PrepareTextCommand(@"
                    
                    update	ord
                    set		ord.SysNotes				= ord.DeliveryDocumentNumber,
		                    ord.DeliveryDocumentNumber	= nisa.OcsOrderNumber,
		                    ord.DeliveryDocumentDate	= nisa.DeliveryDate

                    from	PurchaseOrderReturn ord
                    inner join DALLARAShop shop ON shop.ShopCode = ord.ShopCode
                    inner join NISANumberLookUp nisa ON shop.DALLARAShopID			= nisa.DALLARAShopID
								                     AND nisa.DispatchNumber	= ord.DeliveryDocumentNumber
                ").ExecuteNonQuery();


            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("UpdateNisaDispatchNoteOnOrders", ex);
            }
        }
        #endregion

        #region GetLastLookUpRecord

        /// <summary>
        /// Returns the newest lookup RecordTimeStamp for the shop. A null shopCode is treated as
        /// empty, and single quotes are doubled so the value stays inside the SQL string literal;
        /// for example, a'b becomes a''b.
        /// </summary>
        public static DateTime GetLastLookUpRecord(string shopCode)
        {
            try
            {

                // When the shop has no lookup rows, MAX returns NULL and ExecuteScalar yields
                // DBNull. Convert.ToDateTime then throws, so that case also ends in the catch
                // below.
                return Convert.ToDateTime(
                    Component.PrepareTextCommand(@"
                    select	    MAX(lk.RecordTimeStamp)
                    from	    NISANumberLookUp lk
                    inner join  DALLARAShop s ON s.DALLARAShopID = lk.DALLARAShopID
                    where	    s.ShopCode = '" + (shopCode ?? string.Empty).Replace("'", "''") + @"'
                ")
                    .ExecuteScalar());
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("GetLastLookUpRecord", ex);
                // On any error, including a shop with no rows, the result falls back to midnight
                // today minus 15 days.
                return DateTime.Today.AddDays(-15);
            }
        }
        #endregion
    }
    #endregion
}
