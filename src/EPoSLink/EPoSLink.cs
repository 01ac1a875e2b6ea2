/*
 * Runs stored procedures that pull EPoS data into the database for every configured site, for the
 * "Retail" and "Franchise" modules. Initialize runs a module's init procedure per site to load
 * static data once a day. Get runs a module's get procedure per site and per day, with the days
 * supplied either by a getDates procedure or by walking a date range. Each site-day runs in its
 * own AppServer transaction and records its outcome through CBEGetLogs, which also decides whether
 * a day still needs fetching. Errors are collected so one failure does not stop the rest, and the
 * joined text is thrown at the end.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using VelriRia.ObjectStore;

#endregion

namespace VelriRia.EPoSLink
{
    internal class EPoSLink
    {
        #region Public methods
        /// <summary>
        /// Both modules are attempted even when the first fails; the messages from both are joined
        /// into one exception.
        /// </summary>
        public static void Initialize(bool force)
        {
            var sb = new StringBuilder();

            try { Initialize("Retail", force); }
            catch (Exception ex) { sb.AppendLine(ex.Message); }

            try { Initialize("Franchise", force); }
            catch (Exception ex) { sb.AppendLine(ex.Message); }

            if (sb.Length > 0) throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Runs for every CBEGetConfig; each site's error is prefixed with its SiteID.
        /// </summary>
        public static void Initialize(string module, bool force)
        {
            var sb = new StringBuilder();

            foreach (CBEGetConfig config in CBEGetConfigs.SelectAll())
            {
                try { Initialize(module, config.SiteID, force); }
                catch (Exception ex) { sb.AppendLine(string.Format("Shop: {0} - {1}",config.SiteID, ex.Message)); }
            }

            if (sb.Length > 0) throw new Exception(sb.ToString());
 
        }


        /// <summary>
        /// For each site, asks the getDates procedure which days to fetch since the module's start
        /// date, then fetches each day in turn. Any module other than "Retail" uses the Franchise
        /// procedure and start date.
        /// </summary>
        public static void Get(string module, bool force)
        {
            var sb = new StringBuilder();

            foreach (CBEGetConfig config in CBEGetConfigs.SelectAll())
            {
                try
                {
                    var procGetDates = Component.PrepareSpCommand(module == "Retail" ? "CBE_Retail_getDates" : "CBE_Franchise_getDates");

                    procGetDates.Parameters.Add("SiteID", SqlDbType.VarChar).Value = config.SiteID;
                    procGetDates.Parameters.Add("StartDate", SqlDbType.DateTime).Value = module == "Retail"
                        ? config.RetailStartDate
                        : config.FranchiseStartDate;

                    var dates = new DataTable();
                    var adapter = new SqlDataAdapter(procGetDates);
                    adapter.Fill(dates);
                    // An empty date list is reported as an error for that site.
                    if(dates.Rows.Count == 0)
                        throw new Exception("No New Data to get!");

                    foreach (DataRow dr in dates.Rows)
                    {
                        // Per-date errors are added without the shop prefix, because the inner Get
                        // already names the shop and date in its message.
                        try { Get(module, config.SiteID, Convert.ToDateTime(dr[0]), force); }
                        catch (Exception ex) { sb.AppendLine(ex.Message); }
                    }
                }
                catch (Exception ex) { sb.AppendLine(string.Format("Shop: {0} - ERROR: {1}",config.SiteID, ex.Message)); }
            }

            if (sb.Length > 0) throw new Exception(sb.ToString());
            
        }

        /// <summary>
        /// Fetches a date range for every configured site; every day is forced through the per-shop
        /// overload below.
        /// </summary>
        public static void Get(string module, DateTime from, DateTime to)
        {
            var sb = new StringBuilder();

            foreach (CBEGetConfig config in CBEGetConfigs.SelectAll())
            {
                try { Get(module, config.SiteID, from, to); }
                catch (Exception ex) { sb.AppendLine(string.Format("Shop: {0} - ERROR: {1}", config.SiteID, ex.Message)); }
            }

            if (sb.Length > 0) throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Fetches each day from from through to, always forced. Starting one day early and adding
        /// a day at the top of the loop means dt already holds the failing day when an error is
        /// caught. Example: from the 1st to the 3rd, dt starts at the 31st, the loop runs for the
        /// 1st, 2nd and 3rd, and it stops once dt equals the 3rd.
        /// </summary>
        public static void Get(string module, string shopCode, DateTime from, DateTime to)
        {
            var sb = new StringBuilder();

            var dt = from.AddDays(-1);

            while (dt < to)
            {
                try
                {
                    dt = dt.AddDays(1);

                    Get(module, shopCode, dt, true);
                }
                catch (Exception ex) { sb.AppendLine(string.Format("{0}: {1}", dt.ToString("dd/MM/yyyy"), ex.Message));}
            }

            if (sb.Length > 0) throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Transfers one day for one site. Franchise always runs. Retail runs only when forced or
        /// when IsDateToGet, given a pattern that matches the success message written below,
        /// reports that the day is still to get.
        /// </summary>
        public static void Get(string module, string shopCode, DateTime dt, bool force)
        {
            try
            {
                if (
                    module == "Franchise" || // Franchise data is always got
                    CBEGetLogs.IsDateToGet(dt, shopCode, module, "% records exported") ||  force)
                {
                    Component.AppServer.BeginTransaction();

                    var procGet = Component.PrepareSpCommand("CBE_" + module + "_get");       
                    procGet.Parameters.Add("ProcDate", SqlDbType.DateTime).Value = dt;
                    procGet.Parameters.Add("SiteID", SqlDbType.VarChar).Value = shopCode;

                    // Only the Franchise procedure takes the Force parameter.
                    if(module == "Franchise")
                        procGet.Parameters.Add("Force", SqlDbType.Bit).Value = force;

                    // The scalar is used as the count of exported records. A count of zero is
                    // thrown as an error, so the day is rolled back and logged with that message.
                    var result = Convert.ToInt32(procGet.ExecuteScalar());

                    if (result == 0)
                        throw new Exception("No data to transfer for this day!");
                                           
                    // The success log is written inside the transaction, so it commits or rolls
                    // back together with the data.
                    CBEGetLogs.SetDateGot(dt.Date, shopCode, module, string.Format("{0} records exported", result), string.Empty);

                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                // The error entry is written after the rollback, so it is not undone with the
                // failed work.
                Component.AppServer.Rollback();
                CBEGetLogs.SetDateGot(dt.Date, shopCode, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data [{1}]: Date: {2}: ERROR: {3}", module, shopCode,
                    dt.ToString("dd/MM/yyyy"), ex.Message));
            }
        }

        /// <summary>
        /// Loads static data for one site at most once per day unless forced; each run is keyed by
        /// today's date and the "Static Data" log message.
        /// </summary>
        private static void Initialize(string module, string shopCode, bool force)
        {
            var dt = DateTime.Today.Date;

            try
            {
                {
                    // Only actually do it if not done today already
                    if (force || CBEGetLogs.IsDateToGet(dt, shopCode, module, "Static Data"))
                    {
                        Component.AppServer.BeginTransaction();

                        var procInit = Component.PrepareSpCommand("CBE_" + module + "_init");
                        procInit.Parameters.Add("SiteID", SqlDbType.VarChar).Value = shopCode;
                        procInit.ExecuteNonQuery();

                        CBEGetLogs.SetDateGot(dt.Date, shopCode, module, "Static Data",
                            string.Empty);
                        Component.AppServer.Commit();
                    }

                }
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                CBEGetLogs.SetDateGot(dt.Date, shopCode, module, "Static Data", ex.Message);
                // Places the module name and the inner message between line breaks.
                throw new Exception(string.Format("Error while initializing {1} module:{0}{2}{0}{0}{0}", Environment.NewLine, module, ex.Message));
            }
        }
        #endregion

    }
}
