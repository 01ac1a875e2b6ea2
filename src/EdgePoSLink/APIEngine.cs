/*
 * Calls the EdgePoS REST API for one shop and turns the reply into an APIResponse. Get builds the
 * URL from the config's address and port and the APIUri path. "salesData" is fetched with a GET
 * over a whole-day range, and every other request is POSTed with the URI's JSON body. The raw
 * payload can be saved to the log folder. A reply carrying an error array, or for sales data a
 * non-zero response code, is rejected. HtmlCountMax is a process-wide limit read by APIObjects
 * when it renders tables.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using VelriRia.ObjectStore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace VelriRia.EdgePoSLink
{
    internal class APIEngine
    {
        #region Variables

        /// <summary>
        /// Shared limit on the number of records APIObjects.RenderHTML scans and renders.
        /// </summary>
        private static int _htmlCountMax = 2500;

        public static int HtmlCountMax
        {
            get { return _htmlCountMax; }
            // Clamped to 10..10000: 5 becomes 10 and 50000 becomes 10000.
            set
            {
                if (value < 10)
                    _htmlCountMax = 10;
                else if (value > 10000)
                    _htmlCountMax = 10000;
                else
                    _htmlCountMax = value;
            }
        }

        #endregion

        #region methods

        private static string GetSimulate(APIUri uri)
        {
            var simulatePath = @"C:\e_drive\Obderix Developments\Obderix Projects\Connections Suite\ConnectionDALLARA\VelriRia\EdgePoSLink\.samples";
            return File.ReadAllText(Path.Combine(simulatePath, uri.TableName + ".json"));
        }

        /// <summary>
        /// Every failure, including validation, transport and reply errors, is rethrown as a new
        /// exception with an "EdgePosAPI.Get ERROR:" prefix, so only the message carries through.
        /// </summary>
        public static APIResponse Get(EdgePoSGetConfig config, APIUri uri)
        {
            try
            {

                if (uri.TableName == "salesData")
                {                    
                    try
                    {
                        // The first eight characters of QueryString must form a real yyyyMMdd
                        // date, and the DateTime itself is discarded. Short or null strings,
                        // non-digits and impossible dates such as 20230230 all throw here and
                        // become the format error.
                        new DateTime(Convert.ToInt32(uri.QueryString.Substring(0, 4)),
                            Convert.ToInt32(uri.QueryString.Substring(4, 2)),
                            Convert.ToInt32(uri.QueryString.Substring(6, 2)));
                    }
                    catch (Exception)
                    {
                        throw new Exception(string.Format("Invalid query string, must be a date formatted as YYYYMMDD (got [{0}] instead)",
                        uri.QueryString));
                    }
                }


                var webClient = new MyWebClient();

                webClient.Headers.Add("Content-Type", "application/json");
                webClient.Headers.Add("APIKey", config.APIKey);

                var response = string.Empty;

                // Plain HTTP; uri.URI picks the Data, Report or SalesData path.
                var uriString = string.Format(@"http://{0}:{1}/API/rest/API/{2}", config.RemoteIP, config.Port,uri.URI);

                if (uri.TableName == "salesData")
                {
                    // Ask for the whole day, from 000000 to 235959
                    // for the configured shop

                    uriString += "?ShopNo=" + config.ShopCode + "&DateFrom=" + uri.QueryString + "000000&DateTo=" + uri.QueryString + "235959";

                    response = webClient.DownloadString(uriString);
                }
                else
                {   
                    // Tables and reports other than sales data are POSTed with the body from
                    // APIUri.ToJson.
                    response = webClient.UploadString(uriString,uri.ToJson());
                }
                webClient.Dispose();



                // A failure to write the payload file is appended to an error log instead of
                // thrown, so logging problems do not fail the call.
                if(config.LogPayload)
                {
                    var fn = DateTime.Now.ToString("yyyy_MM_dd_HH.mm.ss") + "_" + uri.TableName + ".json";
                    try { File.WriteAllText(Path.Combine(Program.gDBContext.Settings.LogPath, fn), response); }
                    catch(Exception Ex) { File.AppendAllText(Path.Combine(Program.gDBContext.Settings.LogPath, "EdgePoS_PayloadLog_ERROR.log"),
                        string.Format("{1}{0}{2}{0}------------------------------{0}{0}",
                        Environment.NewLine, Ex.Message, Ex.StackTrace));}
                    
                }

                var resp = JsonConvert.DeserializeObject<JObject>(response);

                var errors = resp.Value<JArray>("error");

                // Any error array that is present fails the call, even an empty one.
                if (errors != null)
                {
                    var errs = new StringBuilder();
                    foreach (JObject e in errors)
                        errs.AppendLine(string.Format("   {0}: {1}", e.Value<string>("value"), e.Value<string>("message")));

                    throw new Exception(errs.ToString());
                }

                if (uri.TableName == "salesData")
                {
                    // For sales data, the string handed to APIResponse is the inner "Response"
                    // value, not the whole reply. A missing value becomes empty, and a missing
                    // ResponseCode is reported as "NULL".
                    resp = resp.Value<JObject>("response");
                    if (resp == null)
                        throw new Exception("Invalid " + uri.TableName +" response, expected 'response' proprty not found");

                    response = resp.Value<string>("Response");
                    if (response == null) response = string.Empty;

                    var code = resp.Value<string>("ResponseCode");
                    if (code == null) code  = "NULL";

                    if(code != "0")
                    {
                        throw new Exception("Invalid Response Code: " + code + Environment.NewLine + "Response:" + Environment.NewLine + response);
                    }
                }

                return new APIResponse(uri, response);
            }
            catch (Exception Ex)
            {
                throw new Exception("EdgePosAPI.Get ERROR:" + Environment.NewLine + Ex.Message);
            }
        }

        #endregion
    }

    #region WebClient with Timeout override

    internal class MyWebClient : WebClient
    {
        /// <summary>
        /// Applies the longer timeout to every request this client makes.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            var w = base.GetWebRequest(uri);
            // Set the timeout to 20mins
            // default 100 seconds.
            w.Timeout = 1200000 /*ms*/;
            return w;
        }
    }

    #endregion
}
