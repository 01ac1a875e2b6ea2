/*
 * Looks up the split-provider settings for a site and payment provider. It tries a row for the
 * exact site first, then falls back to the row stored under site -1. Only the first matching row
 * is read, and null or DBNull columns become 0 or an empty string. A stored multiplier of 1 is
 * raised to 3, while 0 means no multiplier is used.
 */
#region ***** Imports *****

using System;
using System.Linq;

#endregion

#region ***** Namespace Def *****

namespace VelriRia.CaptivaLink
{
    /// <summary>
    /// ImportOrders uses this to route an order's sales to a department and to pick the base for
    /// its payment transaction codes.
    /// </summary>
    class CaptivaSplitProvider
    {
        #region ***** Properties *****

        /// <summary>
        /// id of the site
        /// </summary>
        public int SiteID { get; set; }

        /// <summary>
        /// provider to split
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// This is multiplied by 100 and added to the payment method to form the payment
        /// transaction code. Zero means the normal sale code is used.
        /// </summary>
        public int PaymentTypeMultiplier { get; set; }

        /// <summary>
        /// When this is non-empty, it replaces the product's department on every line of the order.
        /// </summary>
        public string SalesDepartment { get; set; }

        public string SalesSubDepartment { get; set; }

        #endregion ***** Properties *****

        #region ***** Methods *****

        /// <summary>
        /// gets 
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static CaptivaSplitProvider Get(int siteId, string provider)
        {
            // Payments with no provider never match a row, so no query is run.
            if (string.IsNullOrEmpty(provider))
            {
                return null;
            }

            string commandText = "select * from CaptivaSplitProvider where SiteID = {0} and Provider = '{1}'";
            
            // preference is to get shop specific
            System.Data.DataTable table = Component.AppServer.ExecuteCommandAndReturnTable(
                Component.PrepareTextCommand(string.Format(commandText, siteId, provider.Replace("'", "''"))));
            
            // lets get all sites where nothing present?            
            if (table.Rows.Count == 0)
            {
                // site id -1 means all sites, must be defined for this to work
                table = Component.AppServer.ExecuteCommandAndReturnTable(
                    Component.PrepareTextCommand(string.Format(commandText, -1, provider.Replace("'", "''"))));
            }


            if (table.Rows.Count == 0)
            {
                return null;
            }

            CaptivaSplitProvider splitProvider = new CaptivaSplitProvider();
            splitProvider.SiteID = siteId;
            splitProvider.Provider = provider;
            // A null or DBNull value reads as 0, which ImportOrders treats as having no
            // multiplier.
            splitProvider.PaymentTypeMultiplier = ValueToInt(table.Rows[0]["PaymentTypeMultiplier"]);
            // Only the value 1 meets this test, and it becomes 3.
            if (splitProvider.PaymentTypeMultiplier > 0 && splitProvider.PaymentTypeMultiplier < 2)
            {
                // cash is 2
                splitProvider.PaymentTypeMultiplier += 2;
            }
            splitProvider.SalesDepartment = ValueToString(table.Rows[0]["SalesDepartment"]);
            splitProvider.SalesSubDepartment = ValueToString(table.Rows[0]["SalesSubDepartment"]);

            return splitProvider;
        }

        private static int ValueToInt(object value)
        {
            if (IsDBNull(value))
            {
                return 0;
            }
            return Convert.ToInt32(value);
        }

        private static string ValueToString(object value)
        {
            if (IsDBNull(value))
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// A null reference counts the same as a database null.
        /// </summary>
        private static bool IsDBNull(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (value.GetType() == typeof(DBNull))
            {
                return true;
            }
            return false;
        }

        #endregion ***** Methods *****
    }
}

#endregion
