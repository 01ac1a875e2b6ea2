/*
 * Writes and reads per-shop, per-day log rows that record whether a reference was got
 * successfully. Log builds one row from a config, a date and a reference, then saves it. Fetch
 * finds the row for the same shop code, calendar day and reference, and DocumentGot turns that row
 * into a yes or no answer. Log stores the day without its time so that the day literal in Fetch
 * can match it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    class CALRIRIAGetLogs : PersistentObjects.PersistentCALRIRIAGetLogCollection<CALRIRIAGetLog>
    {
        public CALRIRIAGetLogs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCALRIRIAGetLog = (CALRIRIAGetLog)base.AddNewCore();
            newCALRIRIAGetLog.RowState = DataRowState.Added;

            return newCALRIRIAGetLog;
        }

        public static void Log(CALRIRIAGetConfig config, DateTime dt, string reference)
        {
            Log(config, dt, reference, null);
        }

        public static void Log(CALRIRIAGetConfig config, DateTime dt, string reference, Exception ex)
        {
            var log = new CALRIRIAGetLogs().AddNew();
            log.DALLARAShopID = config.DALLARAShopID;
            log.ShopCode = config.ShopCode;
            log.GetDate = dt.Date;
            // Trim throws on a null reference. Fetch compares the reference as given, so callers
            // must pass it already trimmed to find this row.
            log.GetReference = reference.Trim();
            log.GetResponse = ex == null ? "Success" : ex.Message;
            log.GetSuccess = ex == null;
            
            log.Update();
        }

        public static CALRIRIAGetLog Fetch(CALRIRIAGetConfig config, DateTime dt, string reference)
        {
            // Only the date is written into the text, as a yyyy-MM-dd literal. Shop code and
            // reference are bound as parameters, and a null is sent as an empty string.
            string sql = string.Format("select * from {0} where {1}=@shopCode and {2}='{3}' and {4}=@reference", "[CALRIRIAGetLog]", "ShopCode", "GetDate", dt.ToString("yyyy-MM-dd"), "GetReference");
            var logs = new CALRIRIAGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", config.ShopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@reference", reference ?? string.Empty);

            if (logs.Load(cmd))
            {
                // When several rows match, the first one loaded decides the result.
                return logs[0];
            }

            return null;
        }

        public static bool DocumentGot(CALRIRIAGetConfig config, DateTime dt, string reference)
        {
            var log = Fetch(config, dt, reference);

            if (log == null)
            {
                return false;
            }

            return log.GetSuccess;
        }
    }
}
