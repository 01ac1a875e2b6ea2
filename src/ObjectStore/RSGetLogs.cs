/*
 * Logs RS gets by shop, module, reference and day, storing the shop code in GetSiteID. SetDateGot
 * writes one row per attempt, counting it as a success when errorMessage is null or empty.
 * IsDateToGet reports whether no successful row exists yet for that day, shop, module and
 * reference pattern.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class RSGetLogs : PersistentObjects.PersistentRSGetLogCollection<RSGetLog>
    {
        public RSGetLogs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newRSGetLog = (RSGetLog)base.AddNewCore();
            newRSGetLog.RowState = DataRowState.Added;

            return newRSGetLog;
        }

        public static bool IsDateToGet(DateTime dt, string shopCode, string module, string reference)
        {
            // Only the day is formatted into the text, as yyyy-MM-dd. The rest is bound with null
            // sent as an empty string, and the reference is compared with LIKE.
            var sql = "select * from {0} where {1}='{2}' and {3}=@shopCode and {4}=@module and {5} like @reference";
            sql = string.Format(sql, "[RSGetLog]", "GetDate", dt.ToString("yyyy-MM-dd"), "GetSiteID", "GetModule", "GetReference");
            var logs = new RSGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@module", module ?? string.Empty);
            cmd.Parameters.AddWithValue("@reference", reference ?? string.Empty);
            logs.Load(cmd);

            // Example: one failed row and one successful row give false, while only failed rows,
            // or none, give true.
            foreach (var log in logs)
            {
                if (log.GetSuccess)
                {
                    return false;
                }
            }

            return true;
        }

        public static void SetDateGot(DateTime dt, string shopCode, string module, string reference, string errorMessage)
        {
            var log = new RSGetLogs().AddNew();
            log.GetSiteID = shopCode;
            log.GetDate = dt.Date;
            log.GetModule = module;
            log.GetReference = reference;

            log.GetResponse = string.IsNullOrEmpty(errorMessage) ? "Success" : errorMessage;
            log.GetSuccess = string.IsNullOrEmpty(errorMessage);
            log.RecordTimeStamp = DateTime.Now;

            log.Update();
        }
    }
}
