/*
 * Copies per-shop data for a "Retail" or "Franchise" module from a source system into the
 * application's SQL Server database. It works either through stored procedures run on the
 * application database, or by reading .sql script files, querying an ODBC source with them and
 * inserting the rows through generated INSERT text. The public RSLink methods loop over the
 * configs from RSGetConfigs (all of them, or one fetched by shop code) and gather per-shop and
 * per-date failures into one exception thrown at the end, so one failure does not stop the rest.
 * Each unit of work (one shop's static data, or one shop-day of transactions) deletes that shop's
 * existing rows, inserts the new ones and records the outcome with RSGetLogs.SetDateGot inside a
 * Component.AppServer transaction. On failure it rolls back and logs the error text instead.
 * RSODBCEngine owns one open OdbcConnection and turns the fetched DataTables into INSERT batches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.Odbc;
using System.IO;
using VelriRia.ObjectStore;
using Advent.CodeBase;
using Advent.Net;

namespace VelriRia.RSLink
{
    class RSLink
    {
        /// <summary>
        /// Cache for UseODBC: null until the property is first read, then fixed for the life of the
        /// process.
        /// </summary>
        private static bool? _useODBC;
        /// <summary>
        /// True when at least one config has UseODBC set; false when there are no configs. Because
        /// the result is cached, config changes made after the first read are not seen. The
        /// parameterless Get routes every shop by this flag, while Initialize and the single-shop
        /// Get check each config's own flag.
        /// </summary>
        private static bool UseODBC
        {
            get
            {
                if (_useODBC.HasValue)
                    return _useODBC.Value;

                _useODBC = false;

                foreach (RSGetConfig cnf in RSGetConfigs.SelectAll())
                    if (cnf.UseODBC)
                        _useODBC = true;

                return _useODBC.Value;
            }
        }


        #region public method
        public static void LinkRSDatabase()
        {
            // With ODBC in use neither stored procedure is run.
            if (UseODBC) return;
            SqlCommand cmd = Component.PrepareSpCommand("RS_LinkServer");
            cmd.ExecuteNonQuery();
        }
        public static void UnLinkRSDatabase()
        {
            if (UseODBC) return;
            SqlCommand cmd = Component.PrepareSpCommand("RS_DropServer");
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs Retail first and then Franchise; a Retail failure is caught so Franchise is still
        /// attempted, and both messages end up in the single exception.
        /// </summary>
        public static void Initialize(bool force)
        {
            StringBuilder errors = new StringBuilder();

            try
            {
                Initialize("Retail", force);
            }
            catch (Exception ex)
            {
                errors.AppendLine(ex.Message);
            }

            try
            {
                Initialize("Franchise", force);
            }
            catch (Exception ex)
            {
                errors.AppendLine(ex.Message);
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }

        /// <summary>
        /// Chooses the ODBC or stored-procedure path from each config's own UseODBC flag, so mixed
        /// configs are each handled their own way. Each failing shop adds one line prefixed with
        /// its SiteID.
        /// </summary>
        public static void Initialize(string module, bool force)
        {

            StringBuilder errors = new StringBuilder();

            foreach (RSGetConfig config in RSGetConfigs.SelectAll())
            {
                try
                {
                    if (config.UseODBC)
                    {
                        InitializeODBC(module, config, force);
                    }
                    else
                    {
                        InitializeSQL(module, config.SiteID, force);
                    }
                }
                catch (Exception ex)
                {
                    errors.AppendLine(string.Format("Shop: {0} - {1}", config.SiteID, ex.Message));
                }
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }


        /// <summary>
        /// Picks the path once for all shops from the cached UseODBC flag, then lets the all-shop
        /// variant find the dates to fetch.
        /// </summary>
        public static void Get(string module, bool force)
        {
            if (UseODBC)
            {
                GetODBC(module, force);
                return;
            }
            GetSQL(module, force);
        }
        /// <summary>
        /// Gets a single date for one shop; unlike the overload above, this one routes by that
        /// shop's own config flag.
        /// </summary>
        public static void Get(string module, string shopCode, DateTime dt, bool force)
        {
            RSGetConfig config = RSGetConfigs.Fetch(shopCode);
            if (config.UseODBC)
            {
                GetODBC(module, config, dt, force);
                return;
            }
            GetSQL(module, shopCode, dt, force);
        }
        /// <summary>
        /// Applies the same date range to every configured shop, one shop at a time.
        /// </summary>
        public static void Get(string module, DateTime from, DateTime to)
        {
            StringBuilder errors = new StringBuilder();

            foreach (RSGetConfig config in RSGetConfigs.SelectAll())
            {
                try
                {
                    Get(module, config.SiteID, from, to);
                }
                catch (Exception ex)
                {
                    errors.AppendLine(string.Format("Shop: {0} - ERROR: {1}", config.SiteID, ex.Message));
                }
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }
        /// <summary>
        /// Processes each calendar day from 'from' through 'to' with force always true. dtProc
        /// starts one day early and is advanced at the top of the try, so a failing day still moves
        /// the loop on. For example, from at midnight of day D and to at midnight of D+2 gives D,
        /// D+1 and D+2; if 'to' carries a time of day, D+3 is also processed, because D+2 midnight
        /// is still less than 'to'. The time part of 'from' is kept on every dtProc.
        /// </summary>
        public static void Get(string module, string shopCode, DateTime from, DateTime to)
        {
            StringBuilder errors = new StringBuilder();
            DateTime dtProc = from.AddDays(-1);
            RSGetConfig config = RSGetConfigs.Fetch(shopCode);

            while (dtProc < to)
            {
                try
                {
                    dtProc = dtProc.AddDays(1);
                    if (config.UseODBC)
                    {
                        GetODBC(module, RSGetConfigs.Fetch(shopCode), dtProc, true);

                    }
                    else
                    {

                        GetSQL(module, shopCode, dtProc, true);

                    }
                }
                catch (Exception ex)
                {
                    // Each failed day adds a line with its date as dd/MM/yyyy.
                    errors.AppendLine(string.Format("{0}: {1}", dtProc.ToString("dd/MM/yyyy"), ex.Message));
                }
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }
        #endregion
        #region Process Methods
        #region SQL Methods
        /// <summary>
        /// Loads the module's static data for one shop through the stored procedure
        /// RS_&lt;module&gt;_init. The log key is today's date with the reference "Static Data", so
        /// without force this runs only when RSGetLogs.IsDateToGet says today has not been done
        /// yet.
        /// </summary>
        private static void InitializeSQL(string module, string shopCode, bool force)
        {

            DateTime dt = DateTime.Today.Date;

            try
            {
                if (force || RSGetLogs.IsDateToGet(dt, shopCode, module, "Static Data"))
                {
                    Component.AppServer.BeginTransaction();

                    SqlCommand cmd = Component.PrepareSpCommand("RS_" + module + "_init");
                    cmd.CommandTimeout = 6000;
                    cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar).Value = shopCode;
                    cmd.ExecuteNonQuery();

                    // The success log is written before Commit, in the same sequence of calls as
                    // the procedure.
                    RSGetLogs.SetDateGot(dt.Date, shopCode, module, "Static Data", string.Empty);

                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged against the same date and reference, and only the message
                // is passed on; the caught exception is not kept as an inner exception.
                Component.AppServer.Rollback();
                RSGetLogs.SetDateGot(dt.Date, shopCode, module, "Static Data", ex.Message);
                throw new Exception(string.Format("Error while initializing {1} module:{0}{2}{0}{0}{0}", Environment.NewLine, module, ex.Message));
            }
        }
        /// <summary>
        /// For each shop, a dates procedure returns the days that are due, starting from the
        /// module's start date in the config, and each day is then fetched on its own. Per-day
        /// errors are added without a shop prefix because the per-day GetSQL message already names
        /// the shop.
        /// </summary>
        private static void GetSQL(string module, bool force)
        {
            StringBuilder errors = new StringBuilder();

            foreach (RSGetConfig config in RSGetConfigs.SelectAll())
            {
                try
                {
                    SqlCommand cmd = Component.PrepareSpCommand(module == "Retail" ? "RS_Retail_getDates" : "RS_Franchise_getDates");
                    cmd.CommandTimeout = 6000;
                    cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar).Value = config.SiteID;
                    cmd.Parameters.Add("StartDate", System.Data.SqlDbType.DateTime).Value = module == "Retail" ? config.RetailStartDate : config.FranchiseStartDate;

                    DataTable dtDates = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dtDates);

                    // An empty date list counts as a failure for that shop and is reported with
                    // the "Shop:" prefix.
                    if (dtDates.Rows.Count == 0)
                        throw new Exception("No New Data to get!");

                    foreach (DataRow dr in dtDates.Rows)
                    {
                        try
                        {
                            GetSQL(module, config.SiteID, Convert.ToDateTime(dr[0]), force);
                        }
                        catch (Exception ex)
                        {
                            errors.AppendLine(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errors.AppendLine(string.Format("Shop: {0} - ERROR: {1}", config.SiteID, ex.Message));
                }
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }
        /// <summary>
        /// Fetches one shop-day through RS_&lt;module&gt;_get. Franchise days always run. Retail
        /// days run only when forced, or when IsDateToGet is asked about the reference "% records
        /// exported", which matches the "{n} records exported" text this method logs on success.
        /// </summary>
        private static void GetSQL(string module, string shopCode, DateTime dt, bool force)
        {

            try
            {
                if (module == "Franchise" ||
                    RSGetLogs.IsDateToGet(dt, shopCode, module, "% records exported") || force)
                {
                    Component.AppServer.BeginTransaction();

                    SqlCommand cmd = Component.PrepareSpCommand("RS_" + module + "_get");
                    cmd.CommandTimeout = 6000;
                    cmd.Parameters.Add("ProcDate", System.Data.SqlDbType.DateTime).Value = dt;
                    cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar).Value = shopCode;
                    // Only the Franchise procedure receives the Force flag.
                    if (module == "Franchise")
                        cmd.Parameters.Add("Force", System.Data.SqlDbType.Bit).Value = force;

                    // The procedure's scalar result is taken as the number of rows transferred;
                    // zero is treated as an error, so the day is rolled back and logged as failed.
                    int recs = Convert.ToInt32(cmd.ExecuteScalar());

                    if (recs == 0)
                        throw new Exception("No data to transfer for this day!");

                    RSGetLogs.SetDateGot(dt.Date, shopCode, module, string.Format("{0} records exported", recs), string.Empty);

                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                RSGetLogs.SetDateGot(dt.Date, shopCode, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data [{1}]: Date: {2}: ERROR: {3}", module, shopCode, dt.ToString("dd/MM/yyyy"), ex.Message));
            }
        }
        #endregion

        #region ODBC Methods
        /// <summary>
        /// Script files are looked up under the config's RSODBCScriptFilesPath.
        /// </summary>
        private static string GetODBCFilePath(RSGetConfig config, string fileName)
        {
            return MyFile.Join(config.RSODBCScriptFilesPath, fileName);
        }
        private static string GetODBCFileContent(RSGetConfig config, string fileName)
        {
            return File.ReadAllText(GetODBCFilePath(config, fileName));
        }

        /// <summary>
        /// Runs a parameterised statement against the application database. A null shop code is
        /// sent as an empty string, and the date is cut to midnight, so the delete statements match
        /// rows stored with a date and no time.
        /// </summary>
        private static void ExecuteShopCommand(string sql, string shopCode, DateTime? transactionDate)
        {
            SqlCommand cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.Add("@ShopCode", SqlDbType.VarChar).Value = shopCode ?? string.Empty;
            if (transactionDate.HasValue)
                cmd.Parameters.Add("@TransactionDate", SqlDbType.DateTime).Value = transactionDate.Value.Date;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Loads static data over ODBC. RS_&lt;module&gt;_init.sql is read from the script folder
        /// and run before the transaction is opened. Then, inside the transaction, the shop's old
        /// static rows are deleted, the fetched tables are inserted and the run is logged. The
        /// connection is opened only when the work is due.
        /// </summary>
        private static void InitializeODBC(string module, RSGetConfig config, bool force)
        {
            RSODBCEngine odbc = null;

            DateTime dt = DateTime.Today.Date;
            try
            {
                if (force || RSGetLogs.IsDateToGet(dt, config.SiteID, module, "Static Data"))
                {
                    odbc = new RSODBCEngine(config.RSODBCConnString);

                    string query = GetODBCFilePath(config, string.Format("RS_{0}_init.sql", module));
                    // ExecuteQueryFile takes the file path itself and substitutes @ShopCode,
                    // unlike the per-day paths, which read the file through GetODBCFileContent.
                    DataSet ds = odbc.ExecuteQueryFile(query, config.SiteID);

                    Component.AppServer.BeginTransaction();
                    #region cleanup tables
                    if (module.ToLower() == "retail")
                    {
                        // SubDepartment rows are found through their Department's ShopCode, so
                        // they must be deleted while the matching Department rows still exist.
                        ExecuteShopCommand("delete s from [SubDepartment] s, [Department] d where s.[DepartmentID] = d.[DepartmentID] and d.ShopCode = @ShopCode", config.SiteID, null);
                        ExecuteShopCommand("delete from [Department] where ShopCode = @ShopCode", config.SiteID, null);
                        ExecuteShopCommand("delete from [TransactionType] where ShopCode = @ShopCode", config.SiteID, null);
                        ExecuteShopCommand("delete from [TaxRate] where ShopCode = @ShopCode", config.SiteID, null);
                    }
                    else
                    {
                        ExecuteShopCommand("delete from [TraderAccount] where ShopCode = @ShopCode", config.SiteID, null);
                        ExecuteShopCommand("delete from [StockItem] where ShopCode = @ShopCode", config.SiteID, null);
                    }
                    #endregion

                    // Retail expects four result tables and Franchise two, in the order
                    // TransferInitDataSet inserts them.
                    odbc.TransferInitDataSet(ds, module);

                    RSGetLogs.SetDateGot(dt.Date, config.SiteID, module, "Static Data", string.Empty);

                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                RSGetLogs.SetDateGot(dt.Date, config.SiteID, module, "Static Data", ex.Message);
                throw new Exception(string.Format("Error while initializing {1} module:{0}{2}{0}{0}{0}", Environment.NewLine, module, ex.Message));
            }
            finally
            {
                // odbc stays null when the work was not due, so there is nothing to close.
                if (odbc != null) odbc.Close();
            }
        }
        private static void GetODBC(string module, bool force)
        {
            StringBuilder errors = new StringBuilder();

            foreach (RSGetConfig config in RSGetConfigs.SelectAll())
            {
                RSODBCEngine odbc = null;

                try
                {
                    odbc = new RSODBCEngine(config.RSODBCConnString);

                    string transactionDates = GetODBCDates(config.SiteID, module, module.ToLower() == "franchise" ? config.FranchiseStartDate : config.RetailStartDate);
                    string query = GetODBCFileContent(config, string.Format("RS_{0}_getDates.sql", module));
                    query = query.Replace("@ShopCode", string.Format("'{0}'", config.SiteID));
                    if (module.ToLower() == "franchise")
                    {
                        query = query.Replace("@TodayDate", string.Format("{0}", DateTime.Today.AddDays(-config.GetDelayInDays).ToString("yyyyMMdd")));
                        query = query.Replace("@StartDate", string.Format("{0}", config.FranchiseStartDate.ToString("yyyyMMdd")));
                    }
                    else
                    {
                        query = query.Replace("@TodayDate", string.Format("'{0}'", DateTime.Today.AddDays(-config.GetDelayInDays).ToString("yyyy-MM-dd")));
                        query = query.Replace("@StartDate", string.Format("'{0}'", config.RetailStartDate.ToString("yyyy-MM-dd")));
                    }
                    query = query.Replace("@TransactionDates", string.Format("{0}", transactionDates));

                    // Only the first result table is read; its first column holds the dates.
                    DataTable dtDates = odbc.ExecuteQuery(query).Tables[0];
                    if (dtDates.Rows.Count == 0)
                        throw new Exception("No New Data to get!");

                    foreach (DataRow dr in dtDates.Rows)
                    {
                        try
                        {
                            // A Franchise date is parsed from the text of the value: characters
                            // 0-3 are the year, 4-5 the month and 6-7 the day. Text shorter than
                            // eight characters throws, which fails only that date.
                            if (module.ToLower() == "franchise")
                            {
                                string sDate = dr[0].ToString();
                                int yyyy = Convert.ToInt32(sDate.Substring(0, 4));
                                int mm = Convert.ToInt32(sDate.Substring(4, 2));
                                int dd = Convert.ToInt32(sDate.Substring(6, 2));
                                GetODBC(module, config, new DateTime(yyyy, mm, dd), force, odbc);
                            }
                            else
                            {
                                GetODBC(module, config, Convert.ToDateTime(dr[0]), force, odbc);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-date messages from the single-date GetODBC already carry the
                            // shop and the date.
                            errors.AppendLine(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errors.AppendLine(string.Format("Shop: {0} - ERROR: {1}", config.SiteID, ex.Message));
                }
                finally
                {
                    // The shop's connection is closed after all its dates, whether they succeeded
                    // or not.
                    if (odbc != null) odbc.Close();
                }
            }

            if (errors.Length > 0)
                throw new Exception(errors.ToString());
        }
        private static string GetODBCDates(string shopCode, string module, DateTime startDate)
        {
            string rg = @"select	[GetDate] from RSGetLog where GetSiteID = @SiteID and GetModule = @Module and GetReference<> 'Static Data' and GetSuccess = 1 and RecordTimeStamp >= @StartDate";

            if (module.ToLower() == "franchise")
            {
                rg = rg.Replace("[GetDate]", "GetReference");
                rg += " and GetReference not like '% records exported'";
            }

            SqlCommand cmd = Component.PrepareTextCommand(rg);
            cmd.Parameters.Add("@SiteID", SqlDbType.VarChar).Value = shopCode ?? string.Empty;
            cmd.Parameters.Add("@Module", SqlDbType.VarChar).Value = module;
            cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate.Date;

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(dt);
            // With no log rows a single quoted literal is returned, so the substituted list is
            // never empty.
            if (dt.Rows.Count == 0) return "'1901-01-01'";

            StringBuilder results = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                // A comma goes before every value except the first.
                if (dt.Rows.IndexOf(row) > 0)
                    results.Append(",");

                if (dt.Columns[0].DataType == typeof(DateTime))
                    results.Append(string.Format("'{0}'", ((DateTime)row[0]).ToString("yyyy-MM-dd")));
                else
                    results.Append(string.Format("'{0}'", row[0]));
            }
            return results.ToString();
        }
        /// <summary>
        /// Fetches one shop-day over ODBC. When no connection is passed in, this method opens its
        /// own and closes only that one in finally. The work runs only for Franchise, when forced,
        /// or when the Retail day is due by the log check. The flow reads the source, opens the
        /// transaction, deletes the shop-day's existing rows, inserts the fetched rows, runs the
        /// finalize script on the application database, logs the count and commits.
        /// </summary>
        private static void GetODBC(string module, RSGetConfig config, DateTime dt, bool force, RSODBCEngine odbc = null, bool archive = false)
        {
            bool odbcNeedToClose = false;

            try
            {
                if (odbc == null)
                {
                    odbc = new RSODBCEngine(config.RSODBCConnString);
                    odbcNeedToClose = true;
                }

                if (module == "Franchise" ||
                    RSGetLogs.IsDateToGet(dt, config.SiteID, module, "% records exported") || force)
                {
                    string query = GetODBCFileContent(config, string.Format("RS_{0}_get.sql", module));
                    // Only Retail has an archive variant of the script; with archive set, it
                    // replaces the normal script.
                    if (module.ToLower() == "retail" && archive)
                        query = GetODBCFileContent(config, string.Format("RS_{0}_archive_get.sql", module));

                    query = query.Replace("@ShopCode", string.Format("'{0}'", config.SiteID));
                    // Franchise scripts take the date as an unquoted yyyyMMdd number, Retail
                    // scripts as a quoted yyyy-MM-dd string.
                    if (module.ToLower() == "franchise")
                        query = query.Replace("@TransactionDate", string.Format("{0}", dt.ToString("yyyyMMdd")));
                    else
                        query = query.Replace("@TransactionDate", string.Format("'{0}'", dt.ToString("yyyy-MM-dd")));

                    DataSet ds = odbc.ExecuteQuery(query);

                    Component.AppServer.BeginTransaction();

                    //cleanup retail transactions for specified day(s)
                    if (module.ToLower() == "retail")
                        ExecuteShopCommand("delete from [Transaction] where ShopCode = @ShopCode and TransactionDate = @TransactionDate", config.SiteID, dt);
                    else
                    { //cleanup franchise purchase orders for specified day(s)
                        // Lines are deleted before their headers, because the line rows are found
                        // through a join on the header's shop and date.
                        ExecuteShopCommand("delete l from PurchaseOrderReturn h, PurchaseOrderReturnLine l where h.PurchaseOrderReturnID=l.PurchaseOrderReturnID and h.ShopCode=@ShopCode and h.OrderReturnDate=@TransactionDate", config.SiteID, dt);
                        ExecuteShopCommand("delete from PurchaseOrderReturn where ShopCode=@ShopCode and OrderReturnDate=@TransactionDate", config.SiteID, dt);
                        ExecuteShopCommand("delete l from PurchaseInvoiceCredit h, PurchaseInvoiceCreditLine l where h.PurchaseInvoiceCreditID=l.PurchaseInvoiceCreditID and h.ShopCode=@ShopCode and h.DocumentDate=@TransactionDate", config.SiteID, dt);
                        ExecuteShopCommand("delete from PurchaseInvoiceCredit where ShopCode=@ShopCode and DocumentDate=@TransactionDate", config.SiteID, dt);
                    }

                    int recs = odbc.TransferTranDataSet(ds, module);

                    if (recs == 0)
                    {

                        // A Retail day with no rows is tried once more through the archive script
                        // on the same connection. archive=true makes a second empty result throw
                        // instead of recursing again. This call then returns without a Commit of
                        // its own.
                        if (module.ToLower() == "retail" && !archive)
                        {
                            GetODBC(module, config, dt, force, odbc, true);
                            return;
                        }

                        throw new Exception("No data to transfer for this day!");
                    }

                    // The finalize script runs through Component on the application database, not
                    // over ODBC, and always receives the date quoted as yyyy-MM-dd, even for
                    // Franchise.
                    query = GetODBCFileContent(config, string.Format("RS_{0}_get_finalize.sql", module));
                    query = query.Replace("@ShopCode", string.Format("'{0}'", config.SiteID));
                    query = query.Replace("@TransactionDate", string.Format("'{0}'", dt.ToString("yyyy-MM-dd")));
                    Component.PrepareTextCommand(query).ExecuteNonQuery();

                    RSGetLogs.SetDateGot(dt.Date, config.SiteID, module, string.Format("{0} records exported", recs), string.Empty);

                    Component.AppServer.Commit();
                }
            }
            catch (Exception ex)
            {
                Component.AppServer.Rollback();
                RSGetLogs.SetDateGot(dt.Date, config.SiteID, module, string.Empty, ex.Message);
                throw new Exception(string.Format("Get {0} Data [{1}]: Date: {2}: ERROR: {3}", module, config.SiteID, dt.ToString("dd/MM/yyyy"), ex.Message));
            }
            finally
            {
                if (odbc != null && odbcNeedToClose) odbc.Close();
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Wraps one OdbcConnection that is opened in the constructor and stays open until Close; every
    /// query runs on it. It also builds and runs the INSERT text against the application database
    /// through Component.
    /// </summary>
    class RSODBCEngine
    {

        private OdbcConnection _connection;
        public RSODBCEngine(string connectionString)
        {
            try
            {
                this._connection = new OdbcConnection(connectionString);
                _connection.Open();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region public methods
        /// <summary>
        /// Sets the connection to null, so any later call on this engine, including a second Close,
        /// throws a NullReferenceException.
        /// </summary>
        public void Close()
        {
            _connection.Close();
            _connection.Dispose();
            _connection = null;
        }

        public DataSet ExecuteQueryFile(string sqlFilePath, string shopCode)
        {
            try
            {
                string query = File.ReadAllText(sqlFilePath).Replace("@ShopCode", string.Format("'{0}'", shopCode));
                using (OdbcCommand cmd = new OdbcCommand(query, _connection))
                using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
                {
                    cmd.CommandTimeout = 900;
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataSet ExecuteQuery(string sql)
        {
            try
            {
                using (OdbcCommand cmd = new OdbcCommand(sql, _connection))
                using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
                {
                    cmd.CommandTimeout = 900;
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Any module other than "retail" (case-insensitive) is handled as Franchise.
        /// </summary>
        public void TransferInitDataSet(DataSet ds, string module)
        {
            if (module.ToLower() == "retail")
            {
                TransferInitRCDataSet(ds);
                return;
            }
            TransferInitFCDataSet(ds);
        }
        /// <summary>
        /// Inserts Department before SubDepartment so the update can link the two. SubDepartment
        /// rows still at DepartmentID -1 get the ID of the Department whose Code matches their
        /// DepartmentCode. Any rows that stay at -1 are then deleted.
        /// </summary>
        private void TransferInitRCDataSet(DataSet ds)
        {
            try
            {
                Component.PrepareTextCommand(BuildInsert(ds.Tables[0], "Department")).ExecuteNonQuery();
                Component.PrepareTextCommand(BuildInsert(ds.Tables[1], "SubDepartment")).ExecuteNonQuery();
                Component.PrepareTextCommand("update s set s.DepartmentID = d.DepartmentID from [SubDepartment] s, [Department] d where s.DepartmentCode = d.Code and s.DepartmentID = -1").ExecuteNonQuery();
                Component.PrepareTextCommand("delete from SubDepartment where DepartmentID=-1").ExecuteNonQuery();
                Component.PrepareTextCommand(BuildInsert(ds.Tables[2], "TransactionType")).ExecuteNonQuery();
                Component.PrepareTextCommand(BuildInsert(ds.Tables[3], "TaxRate")).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The stack trace is folded into the message text, because the new exception does
                // not keep the original one.
                throw new Exception(string.Format("RS-ODBC-INIT-RETAIL-ERROR:{0}{1}{0}{0}STACK TRACE:{0}{2}", Environment.NewLine, ex.Message, ex.StackTrace));
            }
        }
        private void TransferInitFCDataSet(DataSet ds)
        {
            try
            {
                Component.PrepareTextCommand(BuildInsert(ds.Tables[0], "TraderAccount")).ExecuteNonQuery();
                Component.PrepareTextCommand(BuildInsert(ds.Tables[1], "StockItem")).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("RS-ODBC-INIT-FRANCHISE-ERROR:{0}{1}{0}{0}STACK TRACE:{0}{2}", Environment.NewLine, ex.Message, ex.StackTrace));
            }
        }
        /// <summary>
        /// Builds one INSERT statement per row, all in a single batch. For example, a row with Code
        /// "D1" and Name "it's" gives INSERT INTO Department (Code,Name) VALUES ('D1','it''s'). An
        /// empty table yields "select 0", so the caller can still run the text.
        /// </summary>
        private string BuildInsert(DataTable tbl, string tableName)
        {
            StringBuilder result = new StringBuilder();
            if (tbl.Rows.Count == 0)
                return "select 0";

            StringBuilder insertCols = new StringBuilder();
            insertCols.Append(string.Format("INSERT INTO {0} (", tableName));

            foreach (DataColumn col in tbl.Columns)
            {
                insertCols.Append(col.ColumnName);
                insertCols.Append(",");
            }
            // Drops the trailing comma after the last column name; the same is done for the
            // values.
            insertCols.Remove(insertCols.Length - 1, 1);
            insertCols.Append(")");

            foreach (DataRow row in tbl.Rows)
            {
                result.AppendLine(insertCols.ToString());

                StringBuilder insertRow = new StringBuilder();
                insertRow.Append("VALUES (");

                foreach (DataColumn dc in tbl.Columns)
                {
                    // RecordTimeStamp is always set by the server. Strings have their quotes
                    // doubled, null dates become NULL, and every other value is quoted as its
                    // text, so DBNull becomes ''.
                    if (dc.ColumnName == "RecordTimeStamp")
                        insertRow.Append("GetDate()");
                    else if (dc.DataType == typeof(string))
                        insertRow.Append(string.Format("'{0}'", row[dc].ToString().Replace("'", "''")));
                    else if (dc.DataType == typeof(DateTime))
                        insertRow.Append(row[dc] == DBNull.Value ? "NULL" : string.Format("'{0}'", ((DateTime)row[dc]).ToString("yyyy-MM-dd HH:mm:ss")));
                    else
                        insertRow.Append(string.Format("'{0}'", row[dc]));
                    insertRow.Append(",");
                }
                insertRow.Remove(insertRow.Length - 1, 1);
                insertRow.Append(")");
                result.AppendLine(insertRow.ToString());
            }
            return result.ToString();
        }

        public int TransferTranDataSet(DataSet ds, string module)
        {
            if (module.ToLower() == "retail")
                return TransferTranRCDataSet(ds);

            return TransferTranFCDataSet(ds);
        }
        /// <summary>
        /// Every result table is inserted into [Transaction], and tables without rows are skipped.
        /// The count returned is the row total over all tables, so zero means the source returned
        /// nothing at all.
        /// </summary>
        private int TransferTranRCDataSet(DataSet ds)
        {
            int recs = 0;

            foreach (DataTable tbl in ds.Tables)
            {
                recs += tbl.Rows.Count;

                if (tbl.Rows.Count > 0)
                {
                    SqlCommand cmd = Component.PrepareTextCommand(BuildInsert(tbl, "[Transaction]"));
                    cmd.ExecuteNonQuery();
                }
            }

            return recs;
        }
        /// <summary>
        /// Tables 0 and 1 are order/return headers and lines. Tables 2 and 3, invoice/credit
        /// headers and lines, are used only when more than three tables came back. The count is
        /// header rows only.
        /// </summary>
        private int TransferTranFCDataSet(DataSet ds)
        {
            int recs = TransferParentChildren(ds.Tables[0], ds.Tables[1], "PurchaseOrderReturnID");
            if (ds.Tables.Count > 3)
                recs += TransferParentChildren(ds.Tables[2], ds.Tables[3], "PurchaseInvoiceCreditID");

            return recs;
        }

        /// <summary>
        /// Derives the header table name by removing "ID" from the key field
        /// ("PurchaseOrderReturnID" gives "PurchaseOrderReturn") and the line table name by adding
        /// "Line". Each header is inserted without its key, so the database assigns a new identity.
        /// The children whose key equals the header's source key are then inserted with that new
        /// identity in its place. For example, source header key 7 receiving identity 1042 makes
        /// all child rows with key 7 go in with 1042.
        /// </summary>
        private int TransferParentChildren(DataTable parents, DataTable children, string keyField)
        {
            string tableName = keyField.Replace("ID", "");

            foreach (DataRow parentRow in parents.Rows)
            {
                //Insert the Parent
                SqlCommand cmd = Component.PrepareTextCommand(BuildInsert(parentRow, tableName, keyField));
                cmd.ExecuteNonQuery();
                //Get the new parent id
                long parentId = Convert.ToInt64(Component.PrepareTextCommand("SELECT @@IDENTITY;").ExecuteScalar());

                DataView dv = new DataView(children);
                // The key value goes into the filter unquoted, so it is compared as a number.
                dv.RowFilter = string.Format("{0}={1}", keyField, parentRow[keyField]);
                foreach (DataRowView childRow in dv)
                {
                    cmd = Component.PrepareTextCommand(BuildInsert(childRow.Row, tableName + "Line", keyField, parentId));
                    cmd.ExecuteNonQuery();
                }
            }

            return parents.Rows.Count;
        }

        private string BuildInsert(DataRow row, string tableName, string keyField, long parentId = 0)
        {
            StringBuilder result = new StringBuilder();

            StringBuilder insertCols = new StringBuilder();
            insertCols.Append(string.Format("INSERT INTO {0} (", tableName));
            foreach (DataColumn col in row.Table.Columns)
            {
                if (!(col.ColumnName == keyField && parentId == 0))
                {
                    insertCols.Append(col.ColumnName);
                    insertCols.Append(",");
                }
            }
            insertCols.Remove(insertCols.Length - 1, 1);
            insertCols.Append(")");
            result.AppendLine(insertCols.ToString());

            StringBuilder insertRow = new StringBuilder();
            insertRow.Append("VALUES (");

            foreach (DataColumn col in row.Table.Columns)
            {
                if (col.ColumnName == keyField)
                {
                    if (parentId > 0)
                        insertRow.Append(string.Format("{0},", parentId));
                }
                else
                {
                    // Every "L" is removed from Department values and every "M" from SubDepartment
                    // values, so "L12" is stored as '12'. Otherwise the value rules match the
                    // table overload, except that DateTime values are not checked for DBNull.
                    if (col.ColumnName == "RecordTimeStamp")
                        insertRow.Append("GetDate()");
                    else if (col.ColumnName == "Department")
                        insertRow.Append(string.Format("'{0}'", row[col].ToString().Replace("L", "")));
                    else if (col.ColumnName == "SubDepartment")
                        insertRow.Append(string.Format("'{0}'", row[col].ToString().Replace("M", "")));
                    else if (col.DataType == typeof(string))
                        insertRow.Append(string.Format("'{0}'", row[col].ToString().Replace("'", "''")));
                    else if (col.DataType == typeof(DateTime))
                        insertRow.Append(string.Format("'{0}'", ((DateTime)row[col]).ToString("yyyy-MM-dd HH:mm:ss")));
                    else
                        insertRow.Append(string.Format("'{0}'", row[col]));
                    insertRow.Append(",");
                }
            }
            insertRow.Remove(insertRow.Length - 1, 1);
            insertRow.Append(")");
            result.AppendLine(insertRow.ToString());

            if (parentId == 0)
                result.AppendLine("SELECT @@IDENTITY;");

            return result.ToString();
        }
        #endregion
    }
}
