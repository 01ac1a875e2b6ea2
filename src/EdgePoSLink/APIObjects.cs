/*
 * Holds a list of API records and renders them as an HTML table. The header row is the union of
 * property names from the first HtmlCountMax records, in first-seen order, after one blank column
 * for the expand button. Each body row fills those columns. A property holding an array becomes a
 * nested table, built by calling RenderHTML on a new list. HtmlCount and HtmlCountMessage describe
 * the last render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace VelriRia.EdgePoSLink
{
    internal class APIObjects : List<APIObject>
    {
        private int _htmlCount;
        private string _htmlCountMessage;

        public APIObjects()
        {
        }

        public int HtmlCount { get { return _htmlCount; } }

        public string HtmlCountMessage { get { return _htmlCountMessage; } }

        /// <summary>
        /// An empty tableId marks the top-level table. Nested tables get the "sub_table" class and
        /// an id built from the key and row index.
        /// </summary>
        public string RenderHTML(string tableId = "")
        {
            // BEGIN TABLE
            var tableClass = (string.IsNullOrEmpty(tableId)) ? "main_table" : "sub_table";
            if (string.IsNullOrEmpty(tableId)) tableId = "edgepos_data";

            var htmlSb = new StringBuilder();

            htmlSb.AppendLine("<table class=\"" + tableClass + "\" id=\"" + WebUtility.HtmlEncode(tableId) + "\" >");

            htmlSb.AppendLine("<tHead><tr>");

            // ADD THE TABLE HEADERS
            Dictionary<string, JProperty> props = null;

            // props stays null for an empty list; the body loop then has nothing to visit, so
            // props.Keys is never read.
            if (this.Count == 0)
            {
                htmlSb.Append(@"<th>REQUEST RETURNED NO DATA</th>");
            }
            else
            {
                props = new Dictionary<string, JProperty>();

                _htmlCount = 0;

                foreach (var obj in this)
                {
                    foreach (var prop in obj.JObject.Properties().ToList())
                    {
                        if (!props.ContainsKey(prop.Name))
                            props.Add(prop.Name, prop);
                    }

                    // The header scan stops after HtmlCountMax records, so a property that appears
                    // only in later records gets no column.
                    if (++_htmlCount >= APIEngine.HtmlCountMax)
                        // Only show the first few objects
                        break;
                }

                // HACK - allow for our expand buttons
                htmlSb.Append(@"<th></th>");
                foreach (var key in props.Keys)
                {
                    htmlSb.Append("<th>" + WebUtility.HtmlEncode(key) + "</th>");
                }
            }

            htmlSb.AppendLine("</tr></tHead>");

            // NOW THE BODY
            htmlSb.AppendLine("<tBody>");

            // Reset so the body counts its rows from zero.
            _htmlCount = 0;

            _htmlCountMessage = string.Format("{0} Record(s)", this.Count);

            foreach (var obj in this)
            {
                htmlSb.AppendLine("<tr class=\"data_row\">");

                // HACK - allow for our expand buttons
                htmlSb.Append(
                    @"<td class=""view_click"">&#x1F50E;&#xFE0E;</td>");

                foreach (var key in props.Keys)
                {
                    try
                    {
                        htmlSb.Append("<td>" + WebUtility.HtmlEncode(obj.Get(key)) + "</td>");
                    }
                    catch (Exception ex)
                    {
                        // obj.Get throws when the value is an array; that exact message is what
                        // sends the cell to the nested-table path, and any other error shows its
                        // message in the cell.
                        if (ex.Message == "Cannot cast Newtonsoft.Json.Linq.JArray to Newtonsoft.Json.Linq.JToken.")
                        {
                            var subObjects = obj.GetArray(key);
                            var html = string.Format("<span class=\"sub_table_expand\">&#8680; ({0})</span>" +
                                                     "<div class=\"sub_table_panel\">{1}</div>",
                                subObjects.Count,
                                subObjects.RenderHTML(string.Format("sub_tbl_{0}_{1}", key, _htmlCount)));
                            htmlSb.Append("<td>" + html + "</td>");
                        }
                        else
                        {
                            htmlSb.Append("<td>" + WebUtility.HtmlEncode(ex.Message) + "</td>");
                        }
                    }
                }

                htmlSb.AppendLine("</tr>");

                // Stops after HtmlCountMax rows. With a max of 2500 and 3000 records, 2500 rows
                // render and the message names both counts. With exactly 2500 records, the second
                // test fails, so the message stays "2500 Record(s)".
                if (++_htmlCount >= APIEngine.HtmlCountMax && _htmlCount < this.Count)
                {
                    // Only show the first few objects
                    _htmlCountMessage = string.Format("Only the first {0} results (of {1}) are listed",
                        APIEngine.HtmlCountMax, this.Count);
                    break;
                }
            }

            htmlSb.AppendLine("</tBody>");

            // END TABLE
            htmlSb.AppendLine("</table>");

            return htmlSb.ToString();
        }
    }
}
