/*
 * Reads the NISA API connection settings and per-shop credentials from the database, posts XML
 * request templates to a single configured URL, and turns the XML replies into invoice, credit
 * note, product and delivery data. An APIConfig is built first (its constructor queries the config
 * table) and handed to APIEngine, which keeps it in a static field that every call reads. Each
 * public fetch builds a request id from the configured user name plus the current time to the
 * millisecond, then blocks on the private async GetDocuments through Task.Run(...).Result. When
 * SendConfirmation is on, the date placeholders are left blank and a confirmation carrying the
 * same id is posted after the fetch. GetDeliveryInfo stores dispatch numbers in a lookup table,
 * and Log writes one outcome row per document and swallows its own errors.
 */
using VelriRia.ObjectStore.PersistentObjects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace VelriRia.NISA
{
    /// <summary>
    /// Holds the global API endpoint and default credentials; if the config table is empty, the
    /// properties keep their defaults (null strings, false).
    /// </summary>
    class APIConfig
    {
        public string Url { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool SendConfirmation { get; set; }
        public APIConfig()
        {
            // At most one row is read, so only one global configuration applies at a time.
            SqlDataAdapter da = new SqlDataAdapter(Component.PrepareTextCommand("select top 1 * from NISAApiConfig"));
            DataTable dt = new DataTable();
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                this.Url = dt.Rows[0]["APIUrl"].ToString();
                this.UserName = dt.Rows[0]["APIUserName"].ToString();
                this.Password = dt.Rows[0]["APIPassword"].ToString();
                this.SendConfirmation = Convert.ToBoolean(dt.Rows[0]["SendConfirmation"]);
            }
        }
        public APIShopConfigs GetShopConfigs(string shopCode = "")
        {
            APIShopConfigs configs = new APIShopConfigs();
            string sql = "select s.ShopCode, n.*  from NISAGetConfig n inner join DALLARAShop s ON n.DALLARAShopID  = s.DALLARAShopID";
            if (!string.IsNullOrEmpty(shopCode))
            {
                sql += " where s.ShopCode = @shopCode";
            }
            sql += " order by s.ShopCode";
            SqlCommand cmd = Component.PrepareTextCommand(sql);
            // This test must match the one that appended the where clause, so that @shopCode is
            // bound exactly when the SQL refers to it.
            if (!string.IsNullOrEmpty(shopCode))
            {
                cmd.Parameters.AddWithValue("@shopCode", shopCode);
            }
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            foreach (DataRow dtRow in dt.Rows)
            {
                configs.Add(new APIShopConfig(dtRow));
            }
            return configs;
        }
        /// <summary>
        /// Writes one row to NISAGetLog: the day part of dt, the document id, and either a fixed
        /// success text with flag 1 (ex null) or ex.Message with flag 0; the timestamp comes from
        /// the server's GetDate(). Any failure is swallowed, so a logging problem never interrupts
        /// an import.
        /// </summary>
        public void Log(APIShopConfig config, DateTime dt, string docId, Exception ex = null)
        {
            try
            {
                var sql = new StringBuilder();
                sql.AppendLine("insert into NISAGetLog (DALLARAShopID,GetDate,GetReference,GetResponse,GetSuccess,RecordTimeStamp) values (");
                sql.AppendLine($"{config.DALLARAShopID},");
                sql.AppendLine("'" + dt.ToString("yyyy-MM-dd") + "',");
                sql.AppendLine("@docId,");
                if (ex == null)
                {
                    sql.AppendLine("'dosument successfully imported',");
                    sql.AppendLine("1,");
                }
                else
                {
                    sql.AppendLine("@response,");
                    sql.AppendLine("0,");
                }
                sql.AppendLine("GetDate()");
                sql.AppendLine(")");

                SqlCommand cmd = Component.PrepareTextCommand(sql.ToString());
                // A null docId is stored as an empty string.
                cmd.Parameters.AddWithValue("@docId", docId ?? string.Empty);
                if (ex != null)
                {
                    cmd.Parameters.AddWithValue("@response", ex.Message ?? string.Empty);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }
    }
    class APIShopConfigs : List<APIShopConfig> { }
    /// <summary>
    /// Built from one row of the GetShopConfigs query, so the column names here must match that
    /// select; DALLARAShopID and StartDate go through Convert, which throws on a database null.
    /// </summary>
    class APIShopConfig
    {
        public int DALLARAShopID { get; set; }
        public string ShopCode { get; set; }
        public string APIShopCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public DateTime StartDate { get; set; }
        public APIShopConfig(DataRow dtRow)
        {
            this.DALLARAShopID = Convert.ToInt32(dtRow["DALLARAShopID"]);
            this.ShopCode = dtRow["ShopCode"].ToString();
            this.APIShopCode = dtRow["APIShopCode"].ToString();
            this.UserName = dtRow["APIUserName"].ToString();
            this.Password = dtRow["APIPassword"].ToString();
            this.StartDate = Convert.ToDateTime(dtRow["StartDate"]);
        }
    }
    class APIEngine
    {
        /// <summary>
        /// Static, so constructing a second APIEngine replaces the configuration seen by every
        /// instance.
        /// </summary>
        private static APIConfig _config;
        public APIEngine(APIConfig config)
        {
            // Required to handle TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _config = config;
        }
        /// <summary>
        /// Makes two separate round trips, each with its own request id and, when enabled, its own
        /// confirmation; credit notes are appended after the invoices in the returned list.
        /// </summary>
        public APIInvoices GetInvoices(APIShopConfig shopConfig, DateTime? from, DateTime? to)
        {
            APIInvoices invoices = GetDocuments("invoice", shopConfig, from, to);
            var cdNotes = GetDocuments("cdnote", shopConfig, from, to);
            foreach (var cdNote in cdNotes)
            {
                invoices.Add(cdNote);
            }
            return invoices;
        }
        /// <summary>
        /// Resolves the date window as follows: with from given and to missing, to = from; with no
        /// from, from comes from the last stored lookup and to = yesterday. The request then spans
        /// from minus 15 days up to to, e.g. from = day D with no to gives D-15 through D.
        /// </summary>
        public void GetDeliveryInfo(APIShopConfig shopConfig, DateTime? from, DateTime? to)
        {
            LogService.WriteInfoEntry($"{shopConfig.ShopCode} :: from {from} - to {to}");
            if (from.HasValue)
            {
                if (!to.HasValue)
                {
                    to = from.Value;
                }
            }
            else
            {
                LogService.WriteInfoEntry($"no from date ");
                from = NisaLink.GetLastLookUpRecord(shopConfig.ShopCode);
                to = DateTime.Today.AddDays(-1);
            }
            // Both ends always have values here, so the private GetDocuments does not apply its
            // own date defaults to this call, though SendConfirmation still blanks them there; a
            // missing value falls back to today before the shift.
            DateTime fromEx = from.GetValueOrDefault(DateTime.Today).AddDays(-15);
            DateTime toEx = to.GetValueOrDefault(DateTime.Today);
            // bug in API forces "from" to be Today - 15 
            string guid = _config.UserName + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff");
            string guidDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // Blocking on .Result means a failed request arrives as an AggregateException wrapping
            // the original.
            var dispatches = Task.Run(async () => await GetDocuments("dispatch", guid, guidDate, shopConfig, fromEx, toEx)).Result;
            var searchFor = new string[] { "ocsOrderNumber", "dispatchNumber", "deliveryDate" };
            // Each dispatch is handled on its own: an exception is logged and the loop moves on to
            // the next one.
            foreach (XmlElement dispatch in dispatches)
            {
                try
                {
                    var header = (XmlElement)dispatch.GetElementsByTagName("docHeader")[0];
                    var drec = new Dictionary<string, string>();
                    // Takes the first element with each tag anywhere inside the dispatch; a
                    // missing tag or empty text is skipped, which leaves the record incomplete.
                    foreach (var item in searchFor)
                    {
                        XmlNodeList nlist = dispatch.GetElementsByTagName(item);
                        if (nlist.Count == 0)
                        {
                            continue;
                        }
                        XmlElement el = (XmlElement)nlist[0];
                        if (!string.IsNullOrEmpty(el.InnerText))
                        {
                            drec.Add(item, el.InnerText);
                        }
                    }
                    // Only dispatches that have all three values (order number, dispatch number,
                    // delivery date) are stored.
                    if (drec.Count == searchFor.Length)
                    {
                        // Deleting before inserting means re-reading an overlapping window
                        // replaces the row for the same shop, order and dispatch instead of adding
                        // a second one.
                        string sql = $@"
                            delete from NISANumberLookUp where DALLARAShopId = {shopConfig.DALLARAShopID} and OcsOrderNumber = @ocsOrderNumber and DispatchNumber = @dispatchNumber;

                            insert into NISANumberLookUp (DALLARAShopId, OcsOrderNumber, DispatchNumber, DeliveryDate) 
                            values ({shopConfig.DALLARAShopID}, @ocsOrderNumber, @dispatchNumber, @deliveryDate)
                        ";
                        var cmd = Component.PrepareTextCommand(sql);
                        cmd.Parameters.AddWithValue("@ocsOrderNumber", drec["ocsOrderNumber"]);
                        cmd.Parameters.AddWithValue("@dispatchNumber", drec["dispatchNumber"]);
                        cmd.Parameters.AddWithValue("@deliveryDate", drec["deliveryDate"]);
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    LogService.WriteErrorEntry("GetDeliveryInfo", ex);
                }
            }
        }
        /// <summary>
        /// Public wrapper: fetches one document type and wraps the node list in APIInvoices,
        /// passing true for credit notes. When SendConfirmation is set, it then posts a
        /// confirmation that reuses this request's id and timestamp.
        /// </summary>
        public APIInvoices GetDocuments(string docType, APIShopConfig shopConfig, DateTime? from, DateTime? to)
        {
            var guid = _config.UserName + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff");
            var guidDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            APIInvoices invoices = new APIInvoices(Task.Run(async () => await GetDocuments(docType, guid, guidDate, shopConfig, from, to)).Result, (docType == "cdnote"));
            if (_config.SendConfirmation)
            {
                var msg = Task.Run(async () => await SendConfirmation(shopConfig, guid, guidDate)).Result;
                LogService.WriteInfoEntry(msg);
            }
            return invoices;
        }
        /// <summary>
        /// Expects the reply to contain at least one catalogueResponse element and reads the
        /// product elements of the first; dates default to null, so the private method applies its
        /// own window.
        /// </summary>
        public APIProducts GetProducts(APIShopConfig shopConfig, DateTime? from = null, DateTime? to = null)
        {
            var guid = _config.UserName + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff");
            var guidDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            var nodeList = Task.Run(async () => await GetDocuments("catalogue", guid, guidDate, shopConfig, from, to)).Result;
            APIProducts products = new APIProducts();
            products.Populate(((XmlElement)nodeList[0]).GetElementsByTagName("product"));
            return products;
        }
        /// <summary>
        /// Fills the confirmation template with the request id, timestamp and credentials, posts
        /// it, and returns the raw response text for logging.
        /// </summary>
        async Task<string> SendConfirmation(APIShopConfig shopConfig, string guid, string guidDate)
        {
            var text = Properties.Resources.NISALink_XMLTmpl_GetDocumentsConfirm;
            text = text.Replace("{{guid}}", guid);
            text = text.Replace("{{guiddate}}", guidDate);
            // Uses the shop's own credentials when it has a user name, and falls back to the
            // global ones otherwise.
            if (shopConfig == null || string.IsNullOrEmpty(shopConfig.UserName))
            {
                text = text.Replace("{{username}}", _config.UserName);
                text = text.Replace("{{password}}", _config.Password);
            }
            else
            {
                text = text.Replace("{{username}}", shopConfig.UserName);
                text = text.Replace("{{password}}", shopConfig.Password);
            }
            var httpClientHandler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
            var httpClient = new HttpClient(httpClientHandler);
            var request = new HttpRequestMessage(HttpMethod.Post, _config.Url)
            {
                Content = new StringContent(text)
            };
            string response = "";
            using (var sr = new StringReader(await (await httpClient.SendAsync(request)).Content.ReadAsStringAsync()))
            {
                response = await sr.ReadToEndAsync();
            }
            return response;
        }
        /// <summary>
        /// Builds the request from the template by replacing each placeholder, posts it, parses the
        /// reply as XML, raises an exception for an error-response, and returns the body's elements
        /// named after the document type plus "Response".
        /// </summary>
        async Task<XmlNodeList> GetDocuments(string docType, string guid, string guidDate, APIShopConfig shopConfig, DateTime? from, DateTime? to)
        {
            var text = Properties.Resources.NISALink_XMLTmpl_GetDocuments;
            text = text.Replace("{{guid}}", guid);
            text = text.Replace("{{guiddate}}", guidDate);
            if (shopConfig == null || string.IsNullOrEmpty(shopConfig.UserName))
            {
                text = text.Replace("{{username}}", _config.UserName);
                text = text.Replace("{{password}}", _config.Password);
            }
            else
            {
                text = text.Replace("{{username}}", shopConfig.UserName);
                text = text.Replace("{{password}}", shopConfig.Password);
            }
            text = text.Replace("{{doctype}}", docType);


            // With confirmation on, the date range is left empty. Otherwise the defaults are: both
            // null gives today-15 through yesterday; only from gives from through from; only to
            // gives today-15 through to.
            if (_config.SendConfirmation)
            {
                text = text.Replace("{{from}}", "");
                text = text.Replace("{{to}}", "");
            }
            else
            {
                if (!to.HasValue)
                {
                    to = from.HasValue ? from.Value : DateTime.Today.AddDays(-1);
                }
                if (!from.HasValue)
                {
                    from = DateTime.Today.AddDays(-15);
                }
                text = text.Replace("{{from}}", from.Value.ToString("yyyy-MM-dd"));
                text = text.Replace("{{to}}", to.Value.ToString("yyyy-MM-dd"));
            }
            // Catalogue and dispatch requests carry the shop's store code and a partialOrFull flag
            // of T; this only takes effect if the template holds an empty <store></store> element.
            if (docType == "catalogue" || docType == "dispatch")
            {
                text = text.Replace("<store></store>", "<store>" + shopConfig.APIShopCode + "</store><partialOrFull>T</partialOrFull>");
            }
            var httpClientHandler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
            var httpClient = new HttpClient(httpClientHandler);
            var request = new HttpRequestMessage(HttpMethod.Post, _config.Url)
            {
                Content = new StringContent(text)
            };
            string rText = "";
            using (var sr = new StringReader(await (await httpClient.SendAsync(request)).Content.ReadAsStringAsync()))
            {
                rText = await sr.ReadToEndAsync();
            }
            var rXml = new XmlDocument();
            // A body that is not XML makes LoadXml throw before any of the checks below run.
            rXml.LoadXml(rText);
            if (docType == "catalogue")
            {
                try
                {
                    // The raw catalogue reply is saved to the log folder in one file per API shop
                    // code, overwritten on each call; a failed write is only logged.
                    File.WriteAllText(Path.Combine(Program.gDBContext.Settings.LogPath, "NISA_prods_" + shopConfig.APIShopCode + ".xml"), rText);
                }
                catch (Exception ex)
                {
                    LogService.WriteErrorEntry("NISA_GetProducts", ex);
                }
            }
            // The reply is expected to contain a body element, and everything below reads from the
            // first one.
            var bodyNode = (XmlElement)rXml.GetElementsByTagName("body")[0];
            var errorResponse = bodyNode.GetElementsByTagName("error-response");
            // An error-response inside the body becomes an exception carrying its code and
            // description, so callers get no partial result.
            if (errorResponse.Count > 0)
            {
                var erNode = (XmlElement)errorResponse[0];
                var code = erNode.GetElementsByTagName("code")[0].InnerText;
                var description = erNode.GetElementsByTagName("description")[0].InnerText;
                throw new Exception("NISA Response Erroro: " + code + ": " + description);
            }
            // The reply tag for credit notes does not follow the request name, e.g. "invoice"
            // reads invoiceResponse, but "cdnote" reads creditNoteResponse.
            if (docType == "cdnote")
            {
                docType = "creditNote";
            }
            return bodyNode.GetElementsByTagName(docType + "Response");
        }
    }
}
