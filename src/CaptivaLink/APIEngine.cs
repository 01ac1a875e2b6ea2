/*
 * Fetches XML from an HTTP API and wraps it in small reader classes. APIEngine.Get downloads the
 * text with a 20-minute timeout, can write the raw payload to the log folder, and returns an
 * APIResponse. APIResponse parses the XML and requires a requested_data element. APIObject wraps
 * an XmlElement with attribute and child-element lookups. APIOrder and APIProduct load their named
 * child sections in their constructors, and APIResponse turns orders, products and departments
 * into APIObjects lists. APIUtils looks up tax rates and product info from the store and builds
 * MD5 hex hashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

using VelriRia.ObjectStore;

namespace VelriRia.CaptivaLink
{
    class APIEngine
    {
        /// <summary>
        /// The payload is written only when logPayload is set and fileName is not empty. A failure
        /// while writing it is appended to Captiva_PayloadLog_ERROR.log and does not stop the call.
        /// Download and parse errors reach the caller.
        /// </summary>
        public static APIResponse Get(string url, bool logPayload, string fileName)
        {
            try
            {
                MyWebClient wb = new MyWebClient();
                var res = wb.DownloadString(url);
                if (!string.IsNullOrEmpty(fileName) & logPayload)
                {
                    try { File.WriteAllText(Path.Combine(Program.gDBContext.Settings.LogPath, fileName), res); }
                    catch (Exception ex)
                    {
                        // Each entry is the message, the stack trace, a dashed separator and a
                        // blank line.
                        File.AppendAllText(Path.Combine(Program.gDBContext.Settings.LogPath, "Captiva_PayloadLog_ERROR.log"),
                            string.Format("{1}{0}{2}{0}------------------------------{0}{0}", Environment.NewLine, ex.Message, ex.StackTrace));
                    }
                }
                return new APIResponse(res);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            // 20 * 60 * 1000 = 1,200,000 ms. This applies to every request made through this
            // client.
            w.Timeout = 20 * 60 * 1000; // 20 minutes
            return w;
        }
    }

    class APIObjects : List<APIObject>
    {
        public APIObjects()
        {
        }

        /// <summary>
        /// Each node is cast to XmlElement, so the list must contain only elements.
        /// </summary>
        public APIObjects(XmlNodeList orders)
            : base()
        {
            foreach (var node in orders)
            {
                this.Add(new APIObject((XmlElement)node));
            }
        }

        /// <summary>
        /// Casts every item to APIProduct, so it works only on lists of products such as the one
        /// GetProducts returns. It returns the first product whose numbering systemproductnumber
        /// matches prodId, ignoring case, or null if none does.
        /// </summary>
        public APIProduct FindProduct(string prodId)
        {
            foreach (var item in this)
            {
                var p = (APIProduct)item;
                if (p.Numbering.Get("systemproductnumber").ToUpper() == prodId.ToUpper()) return p;
            }
            return null;
        }
    }

    class APIObject
    {
        private XmlElement _xml;
        public XmlElement XML { get { return _xml; } }

        public APIObject(XmlElement xml)
        {
            _xml = xml;
        }

        public string Get(string attrName)
        {
            return _xml.GetAttribute(attrName);
        }

        /// <summary>
        /// Returns 0 when the attribute is missing or does not parse with the current culture.
        /// </summary>
        public double GetNumber(string attrName)
        {
            double val;
            if (double.TryParse(this.Get(attrName), out val))
                return val;
            else
                return 0;
        }

        public bool HasAttr(string attrName)
        {
            return _xml.HasAttribute(attrName);
        }

        /// <summary>
        /// Throws if the child element does not exist, so the section is required.
        /// </summary>
        public APIObject GetField(string fieldName)
        {
            return new APIObject(GetElement(fieldName, true));
        }

        /// <summary>
        /// Uses the first collName element at any depth, then takes every elementName element at
        /// any depth below it. A missing collection gives an empty list unless throwError is set.
        /// </summary>
        public APIObjects GetCollection(string collName, string elementName, bool throwError=false)
        {
            APIObjects collection = new APIObjects();
            var collElement = GetElement(collName, throwError);
            if (collElement == null) return new APIObjects();
            foreach (XmlElement child in collElement.GetElementsByTagName(elementName))
            {
                collection.Add(new APIObject(child));
            }
            return collection;
        }

        /// <summary>
        /// Spaces in the date become slashes, and it is joined with the time and parsed exactly as
        /// day/abbreviated month/year HH:mm:ss in the invariant culture. Any other shape throws a
        /// FormatException.
        /// </summary>
        public DateTime ParseDate(string date, string time)
        {
            return DateTime.ParseExact(String.Format("{0} {1}", date.Replace(" ", "/"), time), "dd/MMM/yyyy HH:mm:ss", 
                System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Searches all descendants, not only direct children, and returns the first match in
        /// document order.
        /// </summary>
        public XmlElement GetElement(string tagName, bool throwError = false)
        {
            XmlNodeList coll = _xml.GetElementsByTagName(tagName);
            if (coll.Count == 0)
            {
                if (throwError)
                    throw new Exception(String.Format("No element found: {0}", tagName));
                else
                    return null;
            }
            return (XmlElement)coll[0];
        }
    }

    class APIOrder : APIObject
    {
        private APIObjects _lines = new APIObjects();
        private APIObjects _payments = new APIObjects();
        private APIObject _header;
        private APIObject _totals;
        private APIObjects _vatTotals;
        private APIObject _customer;
        private DateTime _date;

        public APIObject Header { get { return _header; } }
        public APIObject Totals { get { return _totals; } }
        public APIObjects VatTotals { get { return _vatTotals; } }
        public APIObject Customer { get { return _customer; } }
        public APIObjects Lines { get { return _lines; } }
        public APIObjects Payments { get { return _payments; } }
        public DateTime Date { get { return _date; } }

        /// <summary>
        /// The header, totals and customer sections are required, and the collections are optional.
        /// If the header itself failed to load, the error is rethrown. For a void order the error
        /// is swallowed, so any field not yet set keeps its default. Any other failure is rethrown
        /// with an "ordnum-event" prefix.
        /// </summary>
        public APIOrder(XmlElement xml) : base(xml)
        {
            try
            {
                _header = this.GetField("header");
                _totals = this.GetField("totals");
                _vatTotals = this.GetCollection("vatdata", "vatrate");
                _customer = this.GetField("customer");
                _lines = this.GetCollection("products", "product");
                _payments = this.GetCollection("payments", "payment");

                _date = this.ParseDate(this.Get("date"), this.Get("time"));
            }
            catch (Exception ex)
            {
                if (_header == null) throw ex;

                if (_header.Get("orderstatus").ToLower() == "void")
                {
                    // no need to catch the exception
                    return;
                }

                var recRef = String.Format("{0}-{1}", _header.Get("ordnum"), _header.Get("event"));
                throw new Exception(String.Format("{0} :: {1}", recRef, ex.Message));
            }
        }
    }

    class APIProduct : APIObject
    {
        private APIObject _general;
        private APIObject _numbering;
        private APIObject _tax;
        private bool _isChild;

        public APIObject General { get { return _general; } }
        public APIObject Numbering { get { return _numbering; } }
        public APIObject Tax { get { return _tax; } }
        public bool IsChild { get { return _isChild; } }

        /// <summary>
        /// The general, tax and numbering sections are required. IsChild is true only when
        /// general's sortallowed is exactly "NO".
        /// </summary>
        public APIProduct(XmlElement xml) : base(xml)
        {
            _general = this.GetField("general");
            _tax = this.GetField("tax");
            _numbering = this.GetField("numbering");
            _isChild = _general.Get("sortallowed") == "NO";
        }
    }

    class APIResponse
    {
        private XmlDocument _xmlResponse;

        private APIObject _data;
        public APIObject Data { get { return _data; } }

        /// <summary>
        /// An error from the APIOrder constructor goes to the caller, so one bad order that is not
        /// void fails the whole list. GetProducts instead logs bad products and skips them.
        /// </summary>
        public APIObjects GetOrders()
        {
            APIObjects retOrders = new APIObjects();
            foreach (var item in _data.GetCollection("orders", "order"))
            {
                retOrders.Add(new APIOrder(item.XML));
            }
            return retOrders;
        }

        public APIObjects GetProducts()
        {
            APIObjects retProducts = new APIObjects();
            foreach (var item in _data.GetCollection("products", "product"))
            {
                try
                {
                    retProducts.Add(new APIProduct(item.XML));
                }
                catch (Exception ex)
                {
                    LogService.WriteErrorEntry("APIResponse.GetProducts", ex);
                }
            }
            return retProducts;
        }

        public APIObjects GetDepartments()
        {
            return _data.GetCollection("departments", "department");
        }
        private string _xmlString = string.Empty;
        /// <summary>
        /// With XmlResolver set to null, no external resources are loaded while parsing. When
        /// requested_data is absent, the constructor always throws: with the response element's
        /// result attribute if it has one, or with a format message otherwise.
        /// </summary>
        public APIResponse(string xml)
        {
            try
            {
                _xmlString = xml;
                _xmlResponse = new XmlDocument();
                _xmlResponse.XmlResolver = null;
                _xmlResponse.LoadXml(xml);

                // get <requested_data> 
                XmlNodeList reqData = _xmlResponse.DocumentElement.GetElementsByTagName("requested_data");
                if (reqData.Count == 0)
                {
                    var response = _xmlResponse.DocumentElement.GetElementsByTagName("response");
                    if (response.Count == 0) throw new Exception("Unrecognized XML Response Format!!!");

                    var result = ((XmlElement)(response[0])).GetAttribute("result");
                    if (string.IsNullOrEmpty(result)) throw new Exception("Unrecognized XML Response [RESULT] Missing!!!");

                    throw new Exception("API Invalid Response: " + result);
                }

                _data = new APIObject((XmlElement)reqData[0]);
            }
            catch (Exception)
            {
                throw;
            }
        }


    }

    class APIUtils
    {
        /// <summary>
        /// Throws if the code is not an integer or has no tax rate for the shop. Otherwise it
        /// returns the stored rate as a fraction, so 20 becomes 0.2.
        /// </summary>
        public static double GetTaxRate(string shopCode, string taxCode)
        {
            int code = -1;
            if (!int.TryParse(taxCode, out code))
            {
                throw new Exception(string.Format("Invalid Tax Code: {0}", taxCode));
            }
            TaxRate tR = TaxRates.FetchByCode(shopCode, code);
            if (tR == null)
            {
                throw new Exception(string.Format("Invalid Tax Code: {0}", taxCode));
            }
            return tR.Rate / 100;
        }

        /// <summary>
        /// Starts with empty or zero defaults so a missing stock item still gives all four keys.
        /// When the item is found, SubDepartment stays empty, and TaxCode is set to the item's
        /// SubDepartmentCode string. That same code is used for the rate lookup, which throws if it
        /// is not a valid tax code.
        /// </summary>
        public static Dictionary<string, object> GetProductInfo(string shopCode, string supplierCode, string productId)
        {
            Dictionary<string, object> productInfo = new Dictionary<string, object>();
            productInfo.Add("Department", string.Empty);
            productInfo.Add("SubDepartment", string.Empty);
            productInfo.Add("TaxCode", 0);
            productInfo.Add("TaxRate", (double)0);

            StockItem p = VelriRia.ObjectStore.StockItems.FetchByItemCode(shopCode, supplierCode, productId);
            if (p != null)
            {
                productInfo["Department"] = p.DepartmentCode;
                productInfo["TaxCode"] = p.SubDepartmentCode;
                productInfo["TaxRate"] = GetTaxRate(shopCode, p.SubDepartmentCode);
            }

            return productInfo;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving 32
        /// characters.
        /// </summary>
        public static string MD5Hash(string input)
        {
            StringBuilder hash = new StringBuilder();
            System.Security.Cryptography.MD5CryptoServiceProvider md5provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytes = md5provider.ComputeHash(new System.Text.UTF8Encoding().GetBytes(input));

            for (int i = 0; i < bytes.Length; i++)
            {
                hash.Append(bytes[i].ToString("x2"));
            }
            return hash.ToString();
        }

    }
}
