/*
 * Fetches orders, invoices, edns and the product catalogue from a REST web service and turns the
 * JSON replies into typed lists. APIConfig holds the credentials and builds the base URL.
 * APIEngine uses it to open a MyWebClient with a Basic authorization header, builds each request
 * URL and returns the raw response text. APIInvoices and APIProducts parse that text, expecting
 * the first property of the top-level object to hold an array, and create one APIInvoice or
 * APIProduct per element. Each item, and each APIInvoiceLine, fills its properties through the
 * shared reflective APIObject.Populate and then reads nested values by hand.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;

namespace VelriRia.Calriria
{

    #region APIConfig

    /// <summary>
    /// Holds the credentials and customer ID for the service. The parameterless constructor leaves
    /// Live false, so BaseUrl uses the built-in template; the constructor taking a stored
    /// configuration always sets Live true.
    /// </summary>
    class APIConfig
    {
        public string Key { get; set; }
        public string Secret { get; set; }
        public string CustomerID { get; set; }
        public bool Live { get; set; }

        /// <summary>
        /// Puts CustomerID into placeholder {0} of the template. When Live, the template comes from
        /// the CalririaAPIBaseUrl application setting. APIEngine swaps /wholesaleorder/ for
        /// /wholesale/ on non-order calls, so a template without that segment gets no swap.
        /// </summary>
        public string BaseUrl {
            get
            {
                if (Live)
                    return string.Format(Advent.CodeBase.MyConfigFile.AppSettings.GetValue("CalririaAPIBaseUrl"), CustomerID);

                return string.Format("https://sit-api.calririas.com/wholesaleorder/v1/customers/{0}/", CustomerID);
            }
        }

        /// <summary>
        /// Builds the Basic authentication token: Key and Secret joined by a colon, UTF-8 encoded,
        /// then Base64. For example, Key k and Secret s give k:s, which encodes to azpz.
        /// </summary>
        public string GetAuthHeader()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(String.Format("{0}:{1}", Key, Secret)));
        }

        public APIConfig() { }

        public APIConfig(ObjectStore.CALRIRIAGetConfig config)
        {
            Key = config.APIKey;
            Secret = config.APISecret;
            CustomerID = config.APICustomerID;
            Live = true;
        }
    }
    #endregion

    #region APIEngine

    class APIEngine
    {
        /// <summary>
        /// Member names go into URLs through ToString() as path segments, so renaming a member
        /// changes the address requested.
        /// </summary>
        public enum CallTypeEnum
        {
            orders,
            invoices,
            edns,
            catalogues
        }

        private APIConfig _config;

        public APIEngine(APIConfig config)
        {
            _config = config;
        }

        #region GetClient

        /// <summary>
        /// Each request gets a fresh client, which its caller disposes.
        /// </summary>
        private WebClient GetClient()
        {
            // SecurityProtocol is process-wide, so this assignment affects every connection, not
            // only this client, and replaces any earlier value with TLS 1.2 alone.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            return new MyWebClient
            {
                Headers =
                {
                    { "Authorization", string.Format("Basic {0}", _config.GetAuthHeader()) },
                    { "Content-Type", "application/json; charset=utf-8" }
                }
            };
        }
        #endregion

        #region Get

        /// <summary>
        /// Returns the response body as a string. The client is disposed whether the call succeeds
        /// or throws.
        /// </summary>
        public string Get(string url)
        {
            try
            {
                using (WebClient client = GetClient())
                    return client.DownloadString(url);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so callers see the WebException or
                // other error unchanged.
                throw;
            }
        }
        #endregion

        #region Get - By ID

        /// <summary>
        /// Fetches one document by ID. Catalogues are refused; orders use BaseUrl unchanged and the
        /// other types use the /wholesale/ path.
        /// </summary>
        public string Get(CallTypeEnum type, string orderID)
        {
            if (type == CallTypeEnum.catalogues)
                throw new Exception("Get Cannot be called for Catalogue!");

            string baseUrl = type == CallTypeEnum.orders ? _config.BaseUrl : _config.BaseUrl.Replace("/wholesaleorder/", "/wholesale/");

            // For example, invoices with ID 123 requests the base URL followed by
            // invoices/123?apikey= and the Key. The key goes in the query string as well as the
            // header.
            return this.Get(String.Format("{0}{1}/{2}?apikey={3}", baseUrl, type.ToString(), orderID, _config.Key));
        }
        #endregion

        #region Get - By Ship To and Delivery Date

        /// <summary>
        /// Lists documents for one ship-to location and delivery date. Both catalogues and orders
        /// throw, which leaves only invoices and edns.
        /// </summary>
        public string Get(CallTypeEnum type, string shipToLocationId, DateTime deliveryDate)
        {
            if (type == CallTypeEnum.catalogues)
                throw new Exception("Get Cannot be called for Catalogue!");

            if (type == CallTypeEnum.orders)
                throw new Exception("Retrieving documents by Delivery Date and Location is not supported for orders, only for invoices and EDNs");

            string baseUrl = _config.BaseUrl.Replace("/wholesaleorder/", "/wholesale/");

            // Only the first page is requested, offset 0 and limit 100. The date is sent as
            // year-month-day, and its time part is dropped.
            return this.Get(String.Format("{0}{1}?apikey={2}&shipToLocationId={3}&deliveryDate={4}&offset=0&limit=100", baseUrl, type.ToString(), _config.Key, shipToLocationId, deliveryDate.ToString("yyyy-MM-dd")));
        }
        #endregion

        public APIInvoices GetInvoices(string shipToLocationId, DateTime deliveryDate)
        {
            return new APIInvoices(Get(CallTypeEnum.invoices, shipToLocationId, deliveryDate));
        }

        /// <summary>
        /// The reply is parsed as a list; the first entry is returned, or null when the list is
        /// empty.
        /// </summary>
        public APIInvoice GetInvoice(string orderID)
        {
            var orders = new APIInvoices(Get(CallTypeEnum.invoices, orderID));
            if (orders.Count == 0)
                return null;

            return orders[0];
        }

        /// <summary>
        /// Pages through the catalogue in blocks of 1000 until a page adds no products. With 2500
        /// products, requests start at 0, 1000, 2000 and 3000 and add 1000, 1000, 500 and 0, so
        /// four requests are made. A short page does not end the loop. BaseUrl is used here without
        /// the segment swap.
        /// </summary>
        public APIProducts GetProducts()
        {
            int start = 0;
            int limit = 1000;
            bool stop = false;

            var apiProducts = new APIProducts();

            while (!stop)
            {
                string productJson = Get(string.Format("{0}catalogues//main/products?start={1}&limit={2}", _config.BaseUrl, start, limit));

                // Populate appends to the same list and returns only this page's count, which is
                // what ends the loop.
                stop = apiProducts.Populate(productJson) == 0;
                start += limit;
            }

            return apiProducts;
        }
    }
    #endregion

    #region MyWebClient

    /// <summary>
    /// Sets each request's timeout to 1200000 milliseconds, which is 20 minutes.
    /// </summary>
    class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = 1200000;
            return w;
        }
    }
    #endregion

    #region APIProduct

    class APIProduct : APIObject
    {
        public string CatalogueItemId { get; set; }
        public string ItemId { get; set; }
        public string BarcodeEan { get; set; }
        public string OuterEan { get; set; }
        public string Availability { get; set; }
        public double TaxRate { get; set; }

        /// <summary>
        /// Fills the mapped properties, then takes the value of the first prices entry whose type
        /// is VAT as TaxRate. With no such entry, TaxRate stays 0. The product object is expected
        /// to carry a prices array.
        /// </summary>
        public APIProduct(JObject jProduct)
        {
            this.Populate(jProduct);

            foreach (JObject jPrice in jProduct.Value<JArray>("prices"))
            {
                string priceType = jPrice.Value<string>("type");
                if (priceType == "VAT")
                {
                    this.TaxRate = jPrice.Value<double>("value");
                    break;
                }
            }
        }
    }
    #endregion

    #region APIProducts

    class APIProducts : List<APIProduct>
    {
        /// <summary>
        /// Appends one page of products and returns how many were added. The value of the reply's
        /// first property, whatever its name, must be an array. For {"x":[{},{}]}, two products are
        /// added; any other shape adds none and returns 0.
        /// </summary>
        public int Populate(string jsonResponse)
        {
            int count = 0;

            var JResponse = JsonConvert.DeserializeObject<JObject>(jsonResponse);

            if (JResponse.First.First.GetType() == typeof(JArray))
            {
                foreach (JObject order in (JArray)JResponse.First.First)
                {
                    this.Add(new APIProduct(order));
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Matches first by ItemId. If nothing matches, or the match is not ACTIVE, it looks for a
        /// product with the same barcode but a different ItemId. When that search also fails, it
        /// returns the inactive match from the first pass, or null.
        /// </summary>
        public APIProduct Find(string itemId, string barcode)
        {
            APIProduct product = null;

            foreach (APIProduct item in this)
            {
                if (item.ItemId == itemId)
                {
                    product = item;
                    break;
                }
            }

            if (product == null || product.Availability != "ACTIVE")
            { 
                // find by barcode as the item code might of changed.
                foreach (APIProduct item in this)
                {
                    if (item.BarcodeEan == barcode && item.ItemId != itemId)
                    {
                        product = item;
                        break;
                    }
                }
            }

            return product;
        }
    }
    #endregion

    #region APIInvoices

    class APIInvoices : List<APIInvoice>
    {
        /// <summary>
        /// Uses the same response shape as APIProducts.Populate: each element of the first
        /// property's array becomes an APIInvoice, and any other shape leaves the list empty.
        /// </summary>
        public APIInvoices(string jsonResponse)
        {
            var JResponse = JsonConvert.DeserializeObject<JObject>(jsonResponse);
            if (JResponse.First.First.GetType() == typeof(JArray))
            {
                foreach (JObject order in (JArray)JResponse.First.First)
                {
                    this.Add(new APIInvoice(order));
                }
            }
        }
    }
    #endregion

    class APIObject
    {
        #region Populate

        /// <summary>
        /// Fills every writable public property of the runtime type from the JSON key with the same
        /// name but its first letter lowered, so BillToAddressCity reads billToAddressCity.
        /// Read-only properties such as APIInvoice.Lines are skipped, which is why constructors
        /// fill nested data afterwards.
        /// </summary>
        protected void Populate(JObject jObject)
        {
            foreach (PropertyInfo propertyInfo in this.GetType().GetProperties())
            {
                if (propertyInfo.CanWrite)
                {
                    string nodeName = propertyInfo.Name.Substring(0, 1).ToLower() + propertyInfo.Name.Substring(1);

                    // When the key is missing, Value<T> returns the type's default: null for
                    // strings, 0 for numbers and DateTime.MinValue for dates.
                    if (propertyInfo.PropertyType == typeof(String))
                        propertyInfo.SetValue(this, jObject.Value<String>(nodeName), null);
                    else if (propertyInfo.PropertyType == typeof(DateTime))
                        propertyInfo.SetValue(this, jObject.Value<DateTime>(nodeName), null);
                    else if (propertyInfo.PropertyType == typeof(Decimal))
                        propertyInfo.SetValue(this, jObject.Value<Decimal>(nodeName), null);
                    else if (propertyInfo.PropertyType == typeof(Double))
                        propertyInfo.SetValue(this, jObject.Value<Double>(nodeName), null);
                    else if (propertyInfo.PropertyType == typeof(Int32))
                        propertyInfo.SetValue(this, jObject.Value<Int32>(nodeName), null);
                    else
                        propertyInfo.SetValue(this, jObject.Value<object>(nodeName), null);
                }
            }
        }
        #endregion
    }


    #region APIInvoice

    class APIInvoice : APIObject
    {
        public string OrderId { get; set; }
        public string BillToId { get; set; }
        public DateTime BillToDate { get; set; }
        public string CustomerId { get; set; }
        public string MessageType { get; set; }
        public DateTime OrderRaisedDate { get; set; }
        public DateTime ShipToDeliverAt { get; set; }
        public string ShipToLocationId { get; set; }
        public string BillToAddressCity { get; set; }
        public string ShipToAddressName { get; set; }
        public string BillToAddressLine1 { get; set; }
        public string BillToAddressLine2 { get; set; }
        public string BillToAddressState { get; set; }
        public string OrderReferenceCode { get; set; }
        public string ShipFromLocationId { get; set; }
        public string BillToTaxAddressCity { get; set; }
        public string BillToTaxAddressName { get; set; }
        public string BillToTaxAddressLine1 { get; set; }
        public string BillToTaxAddressLine2 { get; set; }
        public string BillToTaxAddressState { get; set; }
        public string ShipToDeliverLatestAt { get; set; }
        public string BillToAddressCountryCode { get; set; }
        public string BillToTaxAddressPostCode { get; set; }
        public string BillToTaxAddressCountryCode { get; set; }

        private APIInvoiceLines _lines;
        /// <summary>
        /// Created on first read if still null, so Lines never returns null.
        /// </summary>
        public APIInvoiceLines Lines
        {
            get
            {
                if (_lines == null) { _lines = new APIInvoiceLines(); }
                return _lines;
            }
        }

        public APIInvoice(JObject jOrder)
        {
            this.Populate(jOrder);

            // Lines come from the items array of the same JSON object.
            _lines = new APIInvoiceLines(jOrder.Value<JArray>("items"));
        }
    }
    #endregion

    #region APIInvoiceLines

    class APIInvoiceLines : List<APIInvoiceLine>
    {
        public APIInvoiceLines() { }

        public APIInvoiceLines(JArray jOrderLines)
        {
            foreach (JObject jOrderLine in jOrderLines)
            {
                this.Add(new APIInvoiceLine(jOrderLine));
            }
        }
    }
    #endregion

    #region APIInvoiceLine

    class APIInvoiceLine : APIObject
    {
        public string ItemId { get; set; }
        public int ItemLineId { get; set; }
        public double BillToAmount { get; set; }
        public double ItemCaseSize { get; set; }
        public string QuantityType { get; set; }
        public string BillToCurrency { get; set; }
        public double BillToNetAmount { get; set; }
        public double BillToTaxAmount { get; set; }
        public string ItemDescription { get; set; }
        public double QuantityOrdered { get; set; }
        public double QuantityAccounted { get; set; }
        public double PriceConfirmedAmount { get; set; }
        public string SkuMin	 { get; set; }
        public string SkuPin	 { get; set; }
        public string ClientId { get; set; }
        public string SkuLegacy { get; set; }
        public string BarcodeEan { get; set; }

        /// <summary>
        /// Populate runs first, then the five identifiers below are overwritten from the nested
        /// itemAlternateId object, because the reflective mapping reads only top-level keys.
        /// Reversing the order would let Populate set them back to whatever top-level keys hold.
        /// </summary>
        public APIInvoiceLine(JObject jOrderLine)
        {
            this.Populate(jOrderLine);

            JObject alternateIDs = jOrderLine.Value<JObject>("itemAlternateId");
            this.BarcodeEan = alternateIDs.Value<string>("barcodeEan");
            this.SkuMin = alternateIDs.Value<string>("skuMin");
            this.SkuPin = alternateIDs.Value<string>("skuPin");
            this.SkuLegacy = alternateIDs.Value<string>("skuLegacy");
            this.ClientId = alternateIDs.Value<string>("clientId");
        }
    }
    #endregion
}
