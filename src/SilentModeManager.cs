/*
 * Runs one unattended sync pass. It pulls sales and invoice data from the EPoS, EdgePoS and RS
 * links, Captiva, NISA, Calriria and CSV sources, then exports shop tables to XML outbox files and
 * uploads them by FTP, then downloads incoming files and imports XML from each shop's inbox. Run
 * is the entry point; RunProcess calls every stage in a fixed order and folds their boolean
 * results into one success flag, so a stage returning false does not stop later stages. The
 * argument string kept by Run is shared by the fetch stages other than the CSV import: when it is
 * empty each does its default daily fetch, and when present each reparses it for its mod, shop,
 * get and getTo keys. The overall result decides how the log is finalized and whether an error
 * report mail is sent.
 */
using System;
using System.IO;
using VelriRia.ObjectStore;
using VelriRia.Data;
using System.Threading;
//XML Linq
using System.Xml.Linq;
using VelriRia.CSVImport;

namespace VelriRia
{
    /// <summary>
    /// Holds no state between runs apart from the argument string, so one instance serves one call
    /// to Run.
    /// </summary>
    class SilentModeManager
    {
        /// <summary>
        /// Raw argument line for this run; empty means the scheduled daily mode, otherwise each
        /// fetch stage builds its own ParameterString from it.
        /// </summary>
        private string _arguments = string.Empty;

        /// <summary>
        /// Returns true only when every stage in RunProcess reported success; any exception
        /// escaping the stages is rethrown unchanged to the caller.
        /// </summary>
        public Boolean Run(string args)
        {
            try
            {
                // When the FTP account's remote URL contains "azurewebsites" the run first waits a
                // random whole number of seconds: Next(0, 30) yields 0 to 29, so a draw of 12
                // sleeps 12000 ms.
                if (FTPService.FTPAccount.RemoteURL.ToLower().Contains("azurewebsites"))
                {
                    Thread.Sleep((new Random().Next(0, 30) * 1000));
                }
                
                // Stored before any stage runs because every fetch method reads this field instead
                // of taking the arguments as a parameter.
                this._arguments = args;

                // The log folder is checked before InitializeLogFile, so a missing folder ends the
                // run with an exception rather than a half-written log.
                if (!Directory.Exists(Program.gDBContext.Settings.LogPath))
                    throw new Exception(String.Format("Log Path: [{0}] does not exists or is unavailable!", Program.gDBContext.Settings.LogPath));

                LogService.InitializeLogFile();

                if (this.RunProcess())
                {
                    // The log is finalized before returning so the finally block below uploads a
                    // completed file.
                    LogService.FinalizeLogFile("Success");
                    return true;
                }
                else
                {
                    LogService.FinalizeLogFile("PROCESS COMPLETED WITH ERRORS");
                    // Called after FinalizeLogFile, so the mailed log already carries the error
                    // status line.
                    this.SendErrorReport();
                    return false;
                }
                
            }
            catch (Exception)
            {

                throw;
            }
            finally 
            {
                // Runs on success, failure and exception alike, so the log file is uploaded even
                // when Run rethrows.
                FTPService.UploadLogFile();
            }
        }

        /// <summary>
        /// Calls each stage in order and records a failure without stopping; only an exception
        /// thrown out of a stage skips the stages after it, because the single catch below wraps
        /// them all.
        /// </summary>
        private Boolean RunProcess()
        {
            Boolean hasError = false;
            try
            {
                // get my data from site EPoS endpoints
                if (!this.GetDataFromEPoS())
                    hasError = true;

                // get my data from site EdgePoS endpoints
                if (!this.GetDataFromEdgePoS())
                    hasError = true;

                // get my data from site RS endpoints
                if (!this.GetDataFromRS())
                    hasError = true;

                // get data from captiva
                if (!this.GetDataFromCaptiva())
                    hasError = true;

                // NISA invoices are fetched after the POS and Captiva stages and before the first
                // dispatch note update, which acts on orders.
                if (!this.GetNisaInvoices())
                    hasError = true;

                // Not wrapped in a success check; an exception from this call skips every later
                // stage, including export and import.
                VelriRia.NISA.NisaLink.UpdateNisaDispatchNoteOnOrders();

                // Each fetch stage decides for itself whether the mod argument concerns it, so a
                // remote request aimed at one source returns true from the stages that don't
                // handle it.
                if (!this.GetCalririaInvoices())
                    hasError = true;

                if (!this.GetCSVInvoices())
                    hasError = true;

                // Export runs before import, so outbound files are written and uploaded before new
                // inbound files are downloaded.
                if (!this.RunExport())
                    hasError = true;

                if (!this.RunImport())
                    hasError = true;

                // Second dispatch note update, made after export and import have run in this pass.
                VelriRia.NISA.NisaLink.UpdateNisaDispatchNoteOnOrders();
                
            }
            catch (Exception ex)
            {
                // The exception, its stack trace and, when present, its inner exception are logged
                // as three separate entries.
                LogService.WriteErrorEntry("SilentModeManager.RunProcess", ex);
                LogService.WriteErrorEntry("SilentModeManager.RunProcess.Stack", ex.StackTrace);
                
                if (ex.InnerException != null)
                    LogService.WriteErrorEntry("SilentModeManager.RunProcess.Inner", ex.InnerException);
                    

                hasError = true;
            }
            return !(hasError);
        }

        /// <summary>
        /// Delegates straight to the CSV import engine and passes its result through; it does not
        /// read the argument string.
        /// </summary>
        private bool GetCSVInvoices()
        {
            return CSVImportEngine.Import();
            
        }

        /// <summary>
        /// With no arguments it passes an empty shop and null dates so NisaLink.Get chooses its own
        /// defaults; with arguments it acts only when mod is "nisa".
        /// </summary>
        private bool GetNisaInvoices()
        {
            string shopCode = string.Empty;
            DateTime? from = null;
            DateTime? to = null;

            if (!string.IsNullOrEmpty(this._arguments))
            {
                LogService.WriteInfoEntry(string.Format("RENOTE NISA GET REQUEST: {0}", this._arguments));

                ParameterString ps = new ParameterString(this._arguments, false);
                // Any mod other than "nisa" means this remote request is meant for another source,
                // so the stage reports success without fetching.
                if (ps.GetParameterValue("mod").ToLower().Trim() != "nisa")
                    return true;
                shopCode = ps.GetParameterValue("shop");

                // getTo stays null when absent; the overload passes it on to NisaLink.Get as is.
                from = ps.GetValueAsDate("get");
                to = ps.GetValueAsDate("getTo");
                // Thrown outside any local try, so it propagates to RunProcess and skips every
                // stage after this one.
                if (from == null)
                    throw new Exception("Invalid argument line for NISA Get Service: There must be at least a get:YYYYMMDD argument");
            }

            return this.GetNisaInvoices(shopCode, from, to);
        }

        /// <summary>
        /// Wraps NisaLink.Get so that an exception becomes a logged base exception and a false
        /// result instead of ending the run.
        /// </summary>
        private bool GetNisaInvoices(string shopCode, DateTime? from, DateTime? to)
        {
            LogService.WriteInfoEntry(string.Format("Getting NISA Invoices: Shop={0}, Form={1}, To={2}", shopCode, from.ToString(), to.ToString()));
            try
            {
                VelriRia.NISA.NisaLink nl = new VelriRia.NISA.NisaLink();

                return nl.Get(shopCode, from, to);
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetNisaInvoices", ex.GetBaseException());
                return false;
            }
        }

        /// <summary>
        /// Same argument handling as the NISA stage, but it acts only when mod is "calririas";
        /// other mods return true without fetching.
        /// </summary>
        private bool GetCalririaInvoices()
        {
            string shopCode = string.Empty;
            DateTime? from = null;
            DateTime? to = null;

            if (!string.IsNullOrEmpty(this._arguments))
            {
                LogService.WriteInfoEntry(string.Format("RENOTE CALRIRIA GET REQUEST: {0}", this._arguments));

                ParameterString ps = new ParameterString(this._arguments, false);
                if (ps.GetParameterValue("mod").ToLower().Trim() != "calririas")
                    return true;
                shopCode = ps.GetParameterValue("shop");

                from = ps.GetValueAsDate("get");
                to = ps.GetValueAsDate("getTo");
                // Propagates to RunProcess like the NISA variant, skipping the remaining stages.
                if (from == null)
                    throw new Exception("Invalid argument line for CALRIRIA Get Service: There must be at least a get:YYYYMMDD argument");
            }

            return this.GetCalririaInvoices(shopCode, from, to);
        }

        /// <summary>
        /// Walks every Calriria config and fetches one day at a time for each matching shop; a
        /// failure on one day or one shop is logged and the loop moves on, and the result is false
        /// if any failed.
        /// </summary>
        private bool GetCalririaInvoices(string shopCode, DateTime? from, DateTime? to)
        {
            LogService.WriteInfoEntry(string.Format("Getting Calriria Invoices: Shop={0}, Form={1}, To={2}", shopCode, from.ToString(), to.ToString()));
            bool hasError = false;

            // Captured once before the loop because from is overwritten per shop below; it records
            // whether the caller supplied the start date and is also passed to every link.Get
            // call.
            bool getByDateOnly = from.HasValue;

            foreach (CALRIRIAGetConfig getconfig in CALRIRIAGetConfigs.SelectAll())
            {
                try
                {
                    var link = new VelriRia.Calriria.CalririaLink(getconfig);
                    // The shop filter compares trimmed, lower-cased codes; an empty shopCode lets
                    // every config through. The link is constructed before this check, so configs
                    // that are skipped still get one.
                    if (!string.IsNullOrEmpty(shopCode) && shopCode.ToLower().Trim() != getconfig.ShopCode.ToLower().Trim())
                        continue;

                    // With an explicit start and no end the range is a single day; to keeps that
                    // value for the later configs as well.
                    if (from.HasValue)
                    {
                        if (!to.HasValue)
                            to = from.Value;
                    }
                    else
                    {
                        // In default mode each shop resumes from its own last successful log date
                        // and runs to yesterday; if that date is three days ago, the loop fetches
                        // three days, ending yesterday.
                        from = link.GetLastSuccessfulLogDate(getconfig.ShopCode);
                        to = DateTime.Today.AddDays(-1);
                    }

                    var dayValue = from.Value;
                    // Inclusive on both ends; when from is after to no day is fetched and the shop
                    // counts as successful.
                    while (dayValue <= to.Value)
                    {
                        try
                        {
                            link.Get(dayValue, getByDateOnly);
                        }
                        catch (Exception ex)
                        {
                            hasError = true;
                            LogService.WriteErrorEntry("SilentModeManager.GetCalririaInvoices::inner", ex);
                        }
                        finally
                        {
                            // The day advances in finally, so a failed day cannot repeat forever
                            // and the next day is still tried.
                            dayValue = dayValue.AddDays(1);
                        }
                    }

                    // Clearing from makes the next config recompute its own start date instead of
                    // reusing this shop's.
                    if (!getByDateOnly)
                        from = null;
                }
                catch (Exception ex)
                {
                    hasError = true;
                    LogService.WriteErrorEntry("SilentModeManager.GetCalririaInvoices", ex);
                }
            }
            return !hasError;
        }

        /// <summary>
        /// Default mode fetches the four days before today one call at a time; with arguments it
        /// makes one ranged call, and any exception, including a missing get argument, is caught
        /// here and returns false.
        /// </summary>
        private bool GetDataFromCaptiva()
        {
            try
            {
                // get the last four days' data
                if (string.IsNullOrEmpty(this._arguments))
                {
                    // i runs -4, -3, -2, -1, so the dates are four days ago through yesterday;
                    // today is never fetched.
                    for (int i = -4; i < 0; i++)
                    {
                        CaptivaLink.CaptivaLink.Get(DateTime.Today.AddDays(i), 0, false);
                    }
                }
                else
                {
                    LogService.WriteInfoEntry(string.Format("RENOTE DATA GET REQUEST: {0}", this._arguments));

                    ParameterString ps = new ParameterString(this._arguments, false);

                    DateTime? from = ps.GetValueAsDate("get");
                    if (from == null)
                        throw new Exception("Invalid argument line for EPoS Get Service: There must be at least a get:YYYYMMDD argument");

                    DateTime? to = ps.GetValueAsDate("getTo");
                    // An absent getTo, or one on or before get, collapses the range to the single
                    // get day.
                    if (to == null || to <= from)
                        to = from.Value;

                    string mod = ps.GetParameterValue("mod");
                    if (string.IsNullOrEmpty(mod))
                        mod = "both";

                    // Requests with mod "calririas" or "fc" are meant for other stages, so Captiva
                    // is skipped and reports success.
                    if (mod.ToLower().Trim() == "calririas")
                        return true;

                    if (mod.ToLower().Trim() == "fc")
                        return true;

                    string shopCode = ps.GetParameterValue("shop");
                    int sid = 0;
                    // A shop value that is missing or not an integer leaves sid at 0, which is
                    // what the default daily calls also pass.
                    int.TryParse(shopCode, out sid);

                    CaptivaLink.CaptivaLink.Get(from.Value, to.Value, sid, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromCaptiva", ex);
                return false;
            }
        }

        #region EPoS

        /// <summary>
        /// Default mode initializes the EPoS link and fetches the daily Retail and Franchise data;
        /// with arguments it re-fetches a date range per configured site through
        /// GetDataFromEPoS_Again.
        /// </summary>
        private Boolean GetDataFromEPoS()
        {
            Boolean hasError = false;

            // get data from yesterday only
            if (string.IsNullOrEmpty(this._arguments))
            {
                // Initialization runs first, but its failure only marks an error; the daily Retail
                // and Franchise fetches are still attempted.
                if (!this.GetDataFromEPoS_init(false))
                    hasError = true;

                if (!this.GetDataFromEPoS("Retail"))
                    hasError = true;

                if (!this.GetDataFromEPoS("Franchise"))
                    hasError = true;
            }
            else
            {
                LogService.WriteInfoEntry(string.Format("RENOTE DATA GET REQUEST: {0}", this._arguments));

                ParameterString ps = new ParameterString(this._arguments, false);

                DateTime? from = ps.GetValueAsDate("get");
                if (from == null)
                    throw new Exception("Invalid argument line for EPoS Get Service: There must be at least a get:YYYYMMDD argument");

                DateTime? to = ps.GetValueAsDate("getTo");
                // An absent getTo or one not after get makes the request cover a single day.
                if (to == null || to <= from)
                    to = from.Value;


                string mod = ps.GetParameterValue("mod");
                // Without a mod both Retail and Franchise are fetched; any other value apart from
                // "calririas" is passed through, and GetDataFromEPoS_Again only fetches for BOTH,
                // RC or FC.
                if (string.IsNullOrEmpty(mod))
                    mod = "both";

                if (mod.ToLower().Trim() == "calririas")
                    return true;

                string shopCode = ps.GetParameterValue("shop");

                CBEGetConfigs configs = new CBEGetConfigs();
                configs.Load();

                foreach (CBEGetConfig config in configs)
                {
                    // With no shop every loaded site is fetched; otherwise SiteID must equal shop
                    // exactly, case included. The dates are cut to midnight with .Date so the day
                    // loop steps whole days.
                    if (string.IsNullOrEmpty(shopCode) || config.SiteID == shopCode)
                        if (!GetDataFromEPoS_Again(from.Value.Date, to.Value.Date, mod, config.SiteID))
                            hasError = true;
                }

            }
            return !(hasError);
        }

        /// <summary>
        /// Turns an exception from EPoSLink.Initialize into a logged false result so the daily
        /// fetches can still run.
        /// </summary>
        private bool GetDataFromEPoS_init(bool force)
        {
            try
            {
                VelriRia.EPoSLink.EPoSLink.Initialize(force);
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_inti", ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches one module's daily data; the date in the log message is yesterday's, computed
        /// only for the message and not passed to EPoSLink.Get.
        /// </summary>
        private bool GetDataFromEPoS(string module)
        {
            LogService.WriteInfoEntry(string.Format("Getting DAILY Data from EPoS database: DATE: {0} - MOD: {1}", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), module));
            bool hasError = false;
            try
            {
                VelriRia.EPoSLink.EPoSLink.Get(module, false);


            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS", ex);
                hasError = true;
            }
            LogService.WriteSeparator();
            return !(hasError);
        }

        /// <summary>
        /// Retail and Franchise each run in their own try, so a Retail failure does not stop the
        /// Franchise fetch. Module matching upper-cases without trimming, so a value with
        /// surrounding spaces selects neither branch.
        /// </summary>
        private bool GetDataFromEPoS(DateTime from, DateTime to, string module)
        {
            LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: DATES: {0}-{1} - MOD: {2}", from.ToString("dd/MM/yyyy"), to.ToString("dd/MM/yyyy"), module));
            bool hasError = false;
            try
            {
                if (module.ToUpper() == "BOTH" || module.ToUpper() == "RC")
                {
                    LogService.WriteInfoEntry("Getting Data from EPoS database: RETAIL DATA...");
                    VelriRia.EPoSLink.EPoSLink.Get("Retail", from, to);
                }

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getRetail", ex);
                hasError = true;
            }

            try
            {
                if (module.ToUpper() == "BOTH" || module.ToUpper() == "FC")
                {
                    LogService.WriteInfoEntry("Getting Data from EPoS database: FRANCHISE DATA...");
                    VelriRia.EPoSLink.EPoSLink.Get("Franchise", from, to);
                }

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getFranchise", ex);
                hasError = true;
            }

            LogService.WriteSeparator();
            return !(hasError);
        }

        /// <summary>
        /// Fetches the range one day per call for a single shop: all Retail days first, then all
        /// Franchise days, so "both" over three days makes six calls. Each day has its own try, so
        /// one failed day is logged and the rest still run.
        /// </summary>
        private bool GetDataFromEPoS_Again(DateTime from, DateTime to, string module, string shopCode)
        {
            LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: SHOP: {3} - DATES: {0}-{1} - MOD: {2}", from.ToString("dd/MM/yyyy"), to.ToString("dd/MM/yyyy"), module, shopCode));
            bool hasError = false;
            if (module.ToUpper() == "BOTH" || module.ToUpper() == "RC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: RETAIL DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.EPoSLink.EPoSLink.Get("Retail", shopCode, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getRetail", ex);
                        hasError = true;
                    }
                }
            }

            if (module.ToUpper() == "BOTH" || module.ToUpper() == "FC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: FRANCHISE DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.EPoSLink.EPoSLink.Get("Franchise", shopCode, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getFranchise", ex);
                        hasError = true;
                    }
                }
            }

            LogService.WriteSeparator();
            return !(hasError);
        }

        #endregion

        #region EdgePoS

        /// <summary>
        /// Same flow as the EPoS stage, but over EdgePoS configs matched by ShopCode, with a
        /// config-based ranged fetch.
        /// </summary>
        private Boolean GetDataFromEdgePoS()
        {
            Boolean hasError = false;

            // get data from yesterday only
            if (string.IsNullOrEmpty(this._arguments))
            {
                if (!this.GetDataFromEdgePoS_init(false))
                    hasError = true;

                if (!this.GetDataFromEdgePoS("Retail"))
                    hasError = true;

                if (!this.GetDataFromEdgePoS("Franchise"))
                    hasError = true;
            }
            else
            {
                LogService.WriteInfoEntry(string.Format("RENOTE DATA GET REQUEST: {0}", this._arguments));

                ParameterString ps = new ParameterString(this._arguments, false);

                DateTime? from = ps.GetValueAsDate("get");
                if (from == null)
                    throw new Exception("Invalid argument line for EPoS Get Service: There must be at least a get:YYYYMMDD argument");

                DateTime? to = ps.GetValueAsDate("getTo");
                if (to == null || to <= from)
                    to = from.Value;


                string mod = ps.GetParameterValue("mod");
                if (string.IsNullOrEmpty(mod))
                    mod = "both";

                if (mod.ToLower().Trim() == "calririas")
                    return true;

                string shopCode = ps.GetParameterValue("shop");

                // The shop filter is an exact, case-sensitive match on ShopCode; an empty shop
                // fetches every config.
                foreach (EdgePoSGetConfig config in EdgePoSGetConfigs.SelectAll())
                {
                    if (string.IsNullOrEmpty(shopCode) || config.ShopCode == shopCode)
                        if (!GetDataFromEdgePoS(from.Value.Date, to.Value.Date, mod, config.ShopCode))
                            hasError = true;
                }

            }
            return !(hasError);
        }

        /// <summary>
        /// Errors are logged under the EPoS source name, so EdgePoS initialization failures share
        /// that label in the log.
        /// </summary>
        private bool GetDataFromEdgePoS_init(bool force)
        {
            try
            {
                VelriRia.EdgePoSLink.EdgePoSLink.Initialize(force);
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_inti", ex);
                return false;
            }
        }

        /// <summary>
        /// Log messages and error labels here use the EPoS wording; only the EdgePoSLink calls
        /// distinguish this stage in the code.
        /// </summary>
        private bool GetDataFromEdgePoS(string module)
        {
            LogService.WriteInfoEntry(string.Format("Getting DAILY Data from EPoS database: DATE: {0} - MOD: {1}", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), module));
            bool hasError = false;
            try
            {
                VelriRia.EdgePoSLink.EdgePoSLink.Get(module, false);


            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS", ex);
                hasError = true;
            }
            LogService.WriteSeparator();
            return !(hasError);
        }

        /// <summary>
        /// Looks up the shop's config once and reuses it for every day; that lookup sits outside
        /// the per-day try blocks, so an exception from it leaves this method and, through
        /// GetDataFromEdgePoS, reaches RunProcess.
        /// </summary>
        private bool GetDataFromEdgePoS(DateTime from, DateTime to, string module, string shopCode)
        {
            LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: SHOP: {3} - DATES: {0}-{1} - MOD: {2}", from.ToString("dd/MM/yyyy"), to.ToString("dd/MM/yyyy"), module, shopCode));
            VelriRia.ObjectStore.EdgePoSGetConfig config = EdgePoSGetConfigs.Fetch(shopCode);
            bool hasError = false;
            // Retail days are all fetched before any Franchise day; a failed day is logged and the
            // loop continues.
            if (module.ToUpper() == "BOTH" || module.ToUpper() == "RC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: RETAIL DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.EdgePoSLink.EdgePoSLink.Get("Retail", config, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getRetail", ex);
                        hasError = true;
                    }
                }
            }

            if (module.ToUpper() == "BOTH" || module.ToUpper() == "FC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from EPoS database: FRANCHISE DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.EdgePoSLink.EdgePoSLink.Get("Franchise", config, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromEPoS_getFranchise", ex);
                        hasError = true;
                    }
                }
            }

            LogService.WriteSeparator();
            return !(hasError);
        }

        #endregion

        #region RS

        /// <summary>
        /// Opens the RS database link first and closes it in finally, so the unlink runs on
        /// success, on the early "calririas" return and when an exception escapes.
        /// </summary>
        private Boolean GetDataFromRS()
        {
            try
            {
                VelriRia.RSLink.RSLink.LinkRSDatabase();
                Boolean hasError = false;

                // get data from yesterday only
                if (string.IsNullOrEmpty(this._arguments))
                {
                    // Initialization failure marks an error but the daily Retail and Franchise
                    // fetches still run.
                    if (!this.GetDataFromRS_init(false))
                        hasError = true;

                    if (!this.GetDataFromRS("Retail"))
                        hasError = true;

                    if (!this.GetDataFromRS("Franchise"))
                        hasError = true;
                }
                else
                {
                    LogService.WriteInfoEntry(string.Format("RENOTE DATA GET REQUEST: {0}", this._arguments));

                    ParameterString ps = new ParameterString(this._arguments, false);

                    DateTime? from = ps.GetValueAsDate("get");
                    if (from == null)
                        throw new Exception("Invalid argument line for EPoS Get Service: There must be at least a get:YYYYMMDD argument");

                    DateTime? to = ps.GetValueAsDate("getTo");
                    if (to == null || to <= from)
                        to = from.Value;


                    string mod = ps.GetParameterValue("mod");
                    if (string.IsNullOrEmpty(mod))
                        mod = "both";

                    if (mod.ToLower().Trim() == "calririas")
                        return true;

                    string shopCode = ps.GetParameterValue("shop");

                    RSGetConfigs configs = new RSGetConfigs();
                    configs.Load();

                    foreach (RSGetConfig config in configs)
                    {
                        // SiteID must equal shop exactly; no shop means every loaded RS site is
                        // fetched.
                        if (string.IsNullOrEmpty(shopCode) || config.SiteID == shopCode)
                            if (!GetDataFromRS_Again(from.Value.Date, to.Value.Date, mod, config.SiteID))
                                hasError = true;
                    }

                }
                return !(hasError);
            }
            catch (Exception)
            {
                
                // Rethrown unchanged; the catch exists only so the finally can pair the unlink
                // with the link call above.
                throw;
            }
            finally
            {
                VelriRia.RSLink.RSLink.UnLinkRSDatabase();
            }
        }

        /// <summary>
        /// Returns false instead of throwing so the daily fetches that follow are still attempted.
        /// </summary>
        private bool GetDataFromRS_init(bool force) 
        {
            try
            {
                VelriRia.RSLink.RSLink.Initialize(force);
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS_inti", ex);
                return false;
            }
        }

        /// <summary>
        /// The date shown in the log is yesterday's and is only part of the message; RSLink.Get
        /// receives just the module and false.
        /// </summary>
        private bool GetDataFromRS(string module)
        {
            LogService.WriteInfoEntry(string.Format("Getting DAILY Data from RS database: DATE: {0} - MOD: {1}", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), module));
            bool hasError = false;
            try
            {
                VelriRia.RSLink.RSLink.Get(module, false);


            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS", ex);
                hasError = true;
            }
            LogService.WriteSeparator();
            return !(hasError);
        }

        /// <summary>
        /// Retail and Franchise are guarded separately, so one failing does not skip the other;
        /// module must upper-case to BOTH, RC or FC to fetch anything.
        /// </summary>
        private bool GetDataFromRS(DateTime from, DateTime to, string module)
        {
            LogService.WriteInfoEntry(string.Format("Getting Data from RS database: DATES: {0}-{1} - MOD: {2}", from.ToString("dd/MM/yyyy"), to.ToString("dd/MM/yyyy"), module));
            bool hasError = false;
            try
            {
                if (module.ToUpper() == "BOTH" || module.ToUpper() == "RC")
                {
                    LogService.WriteInfoEntry("Getting Data from RS database: RETAIL DATA...");
                    VelriRia.RSLink.RSLink.Get("Retail", from, to);
                }

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS_getRetail", ex);
                hasError = true;
            }

            try
            {
                if (module.ToUpper() == "BOTH" || module.ToUpper() == "FC")
                {
                    LogService.WriteInfoEntry("Getting Data from RS database: FRANCHISE DATA...");
                    VelriRia.RSLink.RSLink.Get("Franchise", from, to);
                }

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS_getFranchise", ex);
                hasError = true;
            }

            LogService.WriteSeparator();
            return !(hasError);
        }

        /// <summary>
        /// Per-shop, per-day RS fetch: every Retail day first, then every Franchise day, each in
        /// its own try so a failed day only sets the error flag.
        /// </summary>
        private bool GetDataFromRS_Again(DateTime from, DateTime to, string module, string shopCode)
        {
            LogService.WriteInfoEntry(string.Format("Getting Data from RS database: SHOP: {3} - DATES: {0}-{1} - MOD: {2}", from.ToString("dd/MM/yyyy"), to.ToString("dd/MM/yyyy"), module, shopCode));
            bool hasError = false;
            if (module.ToUpper() == "BOTH" || module.ToUpper() == "RC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from RS database: RETAIL DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.RSLink.RSLink.Get("Retail", shopCode, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS_getRetail", ex);
                        hasError = true;
                    }
                }
            }

            if (module.ToUpper() == "BOTH" || module.ToUpper() == "FC")
            {
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                {
                    try
                    {
                        LogService.WriteInfoEntry(string.Format("Getting Data from RS database: FRANCHISE DATA... {0}", day.ToString("dd/MM/yyyy")));
                        VelriRia.RSLink.RSLink.Get("Franchise", shopCode, day, true);
                    }
                    catch (Exception ex)
                    {
                        LogService.WriteErrorEntry("SilentModeManager.GetDataFromRS_getFranchise", ex);
                        hasError = true;
                    }
                }
            }

            LogService.WriteSeparator();
            return !(hasError);
        }

        #endregion

        /// <summary>
        /// Decides whether a shop's POS data is local, in which case export skips it. A CBE config,
        /// when present, decides alone even if an RS config also exists; a shop with neither counts
        /// as not local and is exported.
        /// </summary>
        private Boolean IsLocalEPoSLink(DALLARAShop shop)
        {
            if (shop.CBEConfig != null)
                return shop.CBEConfig.IsLocal;

            if (shop.RSConfig != null)
                return shop.RSConfig.IsLocal;

            return false;
        }

        #region Export

        /// <summary>
        /// In the Shop environment only the first shop is handled and its PSV files are imported
        /// before the XML export; in other environments each shop with PSV files gets a PSV export
        /// instead of the XML export. FTP upload always follows.
        /// </summary>
        private Boolean RunExport()
        {
            Boolean hasError = false;
            try
            {
                LogService.WriteInfoEntry("Starting Export Process...");
                LogService.WriteSeparator();


                if (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop)
                {
                    // PSV handling and the local check are independent here, so a shop with PSV
                    // files still gets its XML export when it is not local.
                    if (Program.gDBContext.FirstShop.HasPsvFile)
                    {
                        if (!VelriRia.PSV.PsvImportManager.ImportPsvFiles(Program.gDBContext.FirstShop))
                            hasError = true;
                    }

                    if (IsLocalEPoSLink(Program.gDBContext.FirstShop))
                    {
                        LogService.WriteInfoEntry("Shop is local, no data to import-export.");
                    }
                    else
                    {
                        if (!this.RunExport(Program.gDBContext.FirstShop))
                            hasError = true;
                    }
                }
                else
                {
                    // Outside the Shop environment a PSV shop skips the XML export entirely, and
                    // the local check applies only to the others.
                    foreach (DALLARAShop shop in Program.gDBContext.DALLARAShops)
                    {
                        if (shop.HasPsvFile)
                        {
                            if (!VelriRia.PSV.PsvImportManager.ExportPsvFiles(shop))
                                hasError = true;
                        }
                        else
                        {
                            if (IsLocalEPoSLink(shop))
                            {
                                LogService.WriteInfoEntry("Shop is local, no data to import-export.");
                            }
                            else
                            {
                                if (!this.RunExport(shop))
                                    hasError = true;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.RunExport", ex);
                hasError = true;

            }
            finally
            {
                // In finally, so files already written are uploaded even when the export loop
                // threw; an upload failure also fails the stage.
                if (!FTPService.UploadFiles())
                    hasError = true;
            }

            return !(hasError);
        }

        /// <summary>
        /// Writes one XML file per active, exportable table and deletes the exported rows only
        /// after that file succeeded, so a failed export leaves the rows in place for a later run.
        /// </summary>
        private Boolean RunExport(DALLARAShop shop)
        {
            Boolean hasError = false;
            try
            {
                LogService.WriteInfoEntry(string.Format("Exporting data for Shop: {0}", shop.ShopCode));

                // A missing outbox throws into the catch below, which logs it and returns false
                // without touching any table.
                if (!Directory.Exists(shop.OutboxPath))
                    throw new Exception(string.Format("Outbox Path: [{0}] does not exists or is unavailable!", shop.OutboxPath));

                foreach (DALLARAShopTable shopTable in shop.DALLARAShopTables)
                {
                    if (shopTable.AllowExport && shopTable.IsActive)
                    {
                        DALLARAFileExportXML export = new DALLARAFileExportXML(shop, shopTable.DALLARATable);
                        if (export.ExportFile())
                        {
                            try
                            {
                                // When the export wrote no records there is nothing to delete, so
                                // DeleteExportedData is skipped.
                                if (export.TotalRecord > 0)
                                {
                                    LogService.WriteInfoEntry("Deleting Exported Transactions...");
                                    shopTable.DALLARATable.DeleteExportedData(shop);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A delete failure is logged and marks the shop as failed, but the
                                // remaining tables are still exported.
                                LogService.WriteErrorEntry("SilentModeManager.RunExport.DeleteExportedData", ex);
                                hasError = true;
                            }
                        }
                        else
                        {
                            LogService.WriteErrorEntry("SilentModeManager.RunExport", "File did not export successfully, refer to error lines above");
                            hasError = true;
                        }

                        LogService.WriteSeparator();
                    }
                }

                LogService.WriteSeparator();

            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.RunExport(Data.DALLARAShop shop)", ex);
                hasError = true;
            }
            return !(hasError);
        }

        #endregion

        #region Import

        /// <summary>
        /// Checks the archive and error folders, downloads incoming files by FTP, then imports per
        /// shop: only the first shop in the Shop environment, otherwise every shop, using PSV
        /// import for PSV shops and XML import for the rest.
        /// </summary>
        private Boolean RunImport()
        {
            Boolean hasError = false;
            try
            {
                LogService.WriteInfoEntry("Starting Import Process...");
                LogService.WriteSeparator();

                if (!Directory.Exists(Program.gDBContext.Settings.ArchivePath))
                    throw new Exception(String.Format("Archive Path: [{0}] does not exists or is unavailable!", Program.gDBContext.Settings.ArchivePath));

                // The error folder must exist before importing because OpenFile moves unreadable
                // XML files into it.
                if (!Directory.Exists(Program.gDBContext.Settings.ErrorPath))
                    throw new Exception(String.Format("Error Path: [{0}] does not exists or is unavailable!", Program.gDBContext.Settings.ErrorPath));

                // A failed download marks an error but import still runs over whatever files are
                // already in the inboxes.
                if (!FTPService.DownloadFiles())
                    hasError = true;

                if (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop)
                {
                    if (!this.RunImport(Program.gDBContext.FirstShop))
                    {
                        LogService.WriteErrorEntry("SilentModeManager.RunImport", "One ore more files did not import successfully, refer to error lines above");
                        hasError = true;
                    }

                    // In the Shop environment the PSV export runs after the XML import, the
                    // reverse of the export stage's PSV step.
                    if (Program.gDBContext.FirstShop.HasPsvFile)
                    {
                        if (!VelriRia.PSV.PsvImportManager.ExportPsvFiles(Program.gDBContext.FirstShop))
                            hasError = true;
                    }
                }
                else
                {
                    foreach (DALLARAShop shop in Program.gDBContext.DALLARAShops)
                    {
                        if (shop.HasPsvFile)
                        {
                            if (!VelriRia.PSV.PsvImportManager.ImportPsvFiles(shop))
                                hasError = true;
                        }
                        else
                        {
                            if (!this.RunImport(shop))
                            {
                                LogService.WriteErrorEntry("SilentModeManager.RunImport", "One ore more files did not import successfully, refer to error lines above");
                                hasError = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.RunImport", ex);
                hasError = true;
            }
            return !(hasError);
        }

        /// <summary>
        /// Imports every matching inbox file for each active, importable table. The error flag is
        /// shared across tables, so after one table fails the "no files" message is no longer
        /// written for later empty tables.
        /// </summary>
        private Boolean RunImport(DALLARAShop shop)
        {
            Boolean hasError = false;
            try
            {
                LogService.WriteInfoEntry(string.Format("Importing data for Shop: {0}", shop.ShopCode));

                // A missing inbox throws into the catch below and fails the shop before any table
                // is read.
                if (!Directory.Exists(shop.InboxPath))
                    throw new Exception(string.Format("Inbox Path: [{0}] does not exists or is unavailable!", shop.InboxPath));

                foreach (DALLARAShopTable shopTable in shop.DALLARAShopTables)
                {
                    // Reset for each table so the count and the "no files" message describe that
                    // table only.
                    int filesImported = 0;
                    if (shopTable.AllowImport && shopTable.IsActive)
                    {
                        ImportFilesRecursive(shop, shopTable.DALLARATable, shop.InboxPath, ref filesImported, ref hasError);

                        if (!hasError && (filesImported == 0))
                            LogService.WriteInfoEntry(string.Format("No files were found for [{0}] at: [{1}]", shopTable.DALLARATable.TableName, shop.InboxPath));

                        LogService.WriteInfoEntry(string.Format("{0} file(s) were imported", filesImported.ToString()));
                        LogService.WriteSeparator();
                    }
                }

                LogService.WriteSeparator();
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.RunImport(string shopCode)", ex);
                hasError = true;
            }
            return !(hasError);
        }

        /// <summary>
        /// Handles one file per call and then calls itself again, so it ends only when FindFile
        /// finds no matching file; the file just handled must no longer match after ImportFile, and
        /// each imported file adds one stack frame.
        /// </summary>
        private void ImportFilesRecursive(DALLARAShop shop, DALLARATable tbl, string importPath, ref int importedFiles, ref Boolean errors)
        {
            string file = this.FindFile(tbl, importPath);
            if (string.IsNullOrEmpty(file))
                return;

            DALLARAFileImportXML import = new DALLARAFileImportXML(tbl, shop);            
            
            // Success counts toward importedFiles; failure sets the caller's error flag through
            // ref but the recursion still goes on to the next file.
            if (import.ImportFile(file))
                importedFiles += 1;
            else
                errors = true;

            LogService.WriteSeparator();
            this.ImportFilesRecursive(shop, tbl, importPath, ref importedFiles, ref errors);
        }

        /// <summary>
        /// Returns the first XML file in the folder whose DataTable name matches the table, and in
        /// the Shop environment whose producerRef also matches the first shop's code; comparisons
        /// trim and ignore case. Returns an empty string when none match.
        /// </summary>
        private String FindFile(DALLARATable tbl, string location)
        {

            // GetFiles with a pattern searches only the top folder, and its order is not
            // guaranteed, so which matching file is handled first can vary.
            string[] files = System.IO.Directory.GetFiles(location, "*.xml");

            for (int i = 0; i < files.Length; i++)
            {
                try
                {
                    XElement xmlDoc = this.OpenFile(files[i]);

                    // A null result means OpenFile could not parse the file and has already moved
                    // it to the error folder.
                    if (xmlDoc == null)
                        continue;

                    XElement table = xmlDoc.Element("DataTable");
                    // A root without producerRef, or without a DataTable child or its name
                    // attribute, throws here; the catch logs it and the file is skipped but left
                    // in the folder.
                    string xmlProducerRef = xmlDoc.Attribute("producerRef").Value;
                    string xmlTableName = table.Attribute("name").Value;
                    if (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop)
                    {
                        if ((xmlProducerRef.Trim().ToLower() == Program.gDBContext.FirstShop.ShopCode.Trim().ToLower()) && (xmlTableName.Trim().ToLower() == tbl.TableName.Trim().ToLower()))
                            return files[i];
                    }
                    else
                    {
                        if (xmlTableName.Trim().ToLower() == tbl.TableName.Trim().ToLower())
                            return files[i];
                    }

                }
                catch (Exception ex)
                {
                    LogService.WriteErrorEntry("SilentModeManager.FindFile", ex);
                }

            }

            return string.Empty;
        }

        /// <summary>
        /// Parses the whole file; on any load failure it logs the error, moves the file to the
        /// error folder so later scans skip it, and returns null.
        /// </summary>
        private XElement OpenFile(string file)
        {
            try
            {
                XElement xmlDoc = XElement.Load(file);
                return xmlDoc;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("SilentModeManager.OpenFile", ex);
                LogService.WriteErrorEntry("SilentModeManager.OpenFile", String.Format("File: {0} is corrupted and has been moved to the error folder", Path.GetFileName(file)));
                DALLARAFileImportXML.MoveFile(file, Program.gDBContext.Settings.ErrorPath);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Mails the log file when error reporting is enabled. The body starts with the FTP account
        /// ID, then adds the head office name for HeadOffice or the first shop's code for any other
        /// environment, e.g. "Account ID: A - Shop: S".
        /// </summary>
        private void SendErrorReport()
        {
            try
            {
                if (Program.gDBContext.Settings.EnableErrorReporting)
                {
                    string bodytext = string.Format("Account ID: {0}", FTPService.FTPAccount.AccountID);
                    switch (Program.gDBContext.Settings.AppEnvironment)
                    {
                        case ApplicationEnvironmentEnum.HeadOffice:
                            bodytext = string.Format("{0} - Head Office: {1}", bodytext, Program.gDBContext.Settings.HeadOfficeName);
                            break;
                        default:
                            bodytext = string.Format("{0} - Shop: {1}", bodytext, Program.gDBContext.FirstShop.ShopCode);
                            break;
                    }
                    
                    Component.SendMail(bodytext, LogService.LogFileFullName);
                    // Waits 15 seconds before returning; Run uploads the log file only after this
                    // returns.
                    System.Threading.Thread.Sleep(15000);
                }
                
            }
            catch (Exception ex)
            {
                // Failures go to the Windows event log, since the run's log file has already been
                // finalized, and are not rethrown, so Run still returns false normally.
                LogService.LogErrorOnWindowsLog("SilentModeManager.SendErrorReport", ex, "Error Report was not sent!");
            }
        }
    }
}
