/*
 * Parses a raw JSON reply into APIObjects. The record array is chosen by request kind: reports use
 * "tt" plus the table name, "salesData" uses Sales.Transaction, and other tables use the table
 * name as the key.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelriRia.EdgePoSLink
{
    internal class APIResponse 
    {
        private string _json;
        private APIObjects _data;

        public APIObjects Data { get { return _data; } }

        public APIResponse(APIUri uri, string jsonResponse)
        {
            _json = jsonResponse;

            _data = new APIObjects();

            try
            {
                var jO = JsonConvert.DeserializeObject<JObject>(jsonResponse);

                JArray jArray = null;

                if (uri.IsReport)
                {
                    jArray = jO.Value<JArray>("tt" + uri.TableName);

                    // Retry with the first letter upper-cased, e.g. "ttstockLevels" then
                    // "ttStockLevels".
                    if (jArray == null)
                        jArray = jO.Value<JArray>("tt" + uri.TableName[0].ToString().ToUpper() + uri.TableName.Substring(1));

                }
                else if(uri.TableName == "salesData")
                {
                    jArray = jO.Value<JObject>("Sales").Value<JArray>("Transaction");
                } 
                else
                {
                    jArray = jO.Value<JArray>(uri.TableName);
                }

                    // A missing array, a wrong shape or invalid JSON all surface as one exception
                    // prefixed with the table name.
                    if (jArray == null)
                    throw new Exception("Invalid APIUri.TableName [" + uri.TableName + "]");

                foreach (JObject o in jArray)
                    _data.Add(new APIObject(o));
            }
            catch (Exception ex)
            {
                throw new Exception("APIResponse.new::" + uri.TableName + "::" + ex.Message);
            }

        }

    }
}
