/*
 * Describes one API request as an endpoint (URI), a table or report name and a query string.
 * ToJson serialises it into the body that APIEngine POSTs for reports and plain table queries.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using VelriRia.ObjectStore;

namespace VelriRia.EdgePoSLink
{
    internal class APIUri
    {
        private bool _isReport;

        public string URI { get; set; }

        public string TableName { get; set; }

        public string QueryString { get; set; }

        public bool IsReport { get { return _isReport; } }

        public APIUri()
        {
            URI = "Data";
        }

        /// <summary>
        /// Any name starting with "r_" in any case is a report with the prefix removed, e.g.
        /// "R_Totals" gives URI "Report" and TableName "Totals". "salesData" maps to the SalesData
        /// endpoint.
        /// </summary>
        public APIUri(string tableName, string queryString)
        {
            if(tableName.ToLower().StartsWith("r_"))
            {
                URI = "Report";
                TableName = tableName.Substring(2);
                _isReport = true;
            }
            else
            {
                URI = tableName == "salesData" ? "SalesData" : "Data";
                TableName = tableName;
            }

            QueryString = queryString;
        }


        /// <summary>
        /// Parameters are flattened into "key=value;" pairs, which ToJson later splits back apart.
        /// </summary>
        public APIUri(string functionName, Dictionary<string, string> functionParameters = null)
        {
            URI = "Report";
            TableName = functionName;
            _isReport = true;

            if(functionParameters != null)
                foreach (KeyValuePair<string, string> functionParameter in functionParameters)
                    QueryString += functionParameter.Key + "=" + functionParameter.Value + ";";
        }

        public string ToJson()
        {
            if (URI == "Report")
            {
                var pars = new StringBuilder();
                pars.Append("{\"report\":[{\"function\":\"" + TableName + "\"");

                if (!string.IsNullOrEmpty(QueryString))
                {
                    pars.Append(", \"Param\": [");

                    var qs = QueryString.Split(new char[] { ';' });
                    for (int i = 0; i < qs.Length; i++)
                    {
                        var s = qs[i];

                        // Empty segments, such as the one after the final ";", are skipped.
                        if (string.IsNullOrEmpty(s)) continue;
                        if (i > 0) pars.Append(", ");

                        // Splits at the first "=" only, so "a=b=c" gives name "a" and value "b=c";
                        // a pair with no "=" gets an empty value.
                        var aParm = s.Split(new char[] {'='}, 2);
                        var key = aParm[0].Trim();
                        var val = aParm.Length > 1 ? aParm[1].Trim() : string.Empty;

                        pars.Append("{\"name\": " + JsonConvert.ToString(key) + ", ");
                        pars.Append("\"value\": " + JsonConvert.ToString(val) + "}");
                    }
                    pars.Append("]");
                }

                pars.Append("}]}");
                return pars.ToString();
            }
            else
                return "{\"query\": {\"tablename\": \"" + TableName + "\",\"querystring\": " + JsonConvert.ToString(QueryString) + " }}";
        }
    }
}
