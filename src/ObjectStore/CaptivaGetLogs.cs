/*
 * Records Captiva gets per site, module, reference and day, and answers whether a day still needs
 * getting. SetDateGot saves one row per attempt, with the response text capped at 2000 characters.
 * IsDateToGet loads all rows for the day, site, module and reference pattern, and returns false
 * once any of them succeeded.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CaptivaGetLogs : PersistentObjects.PersistentCaptivaGetLogCollection<CaptivaGetLog>
    {
        public CaptivaGetLogs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCaptivaGetLog = (CaptivaGetLog)base.AddNewCore();
            newCaptivaGetLog.RowState = DataRowState.Added;

            return newCaptivaGetLog;
        }

        public static bool IsDateToGet(DateTime dt, int siteId, string module, string reference)
        {
            var sql = "select * from {0} where {1}='{2}' and {3}='{4}' and {5}=@module and {6} like @reference";
            // Both the day, as a yyyy-MM-dd literal, and the integer site ID are formatted into
            // the text. Module and reference are bound as parameters, and null becomes empty.
            sql = string.Format(sql, "[CaptivaGetLog]", "GetDate", dt.ToString("yyyy-MM-dd"), "GetSiteID", siteId, "GetModule", "GetReference");
            var logs = new CaptivaGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@module", module ?? string.Empty);
            cmd.Parameters.AddWithValue("@reference", reference ?? string.Empty);
            logs.Load(cmd);

            // Example: two failed rows then a successful row for the day give false, while no rows
            // give true.
            foreach (var log in logs)
            {
                if (log.GetSuccess)
                {
                    return false;
                }
            }

            return true;
        }

        public static void SetDateGot(DateTime dt, int siteId, string module, string reference, string errorMessage)
        {
            var log = new CaptivaGetLogs().AddNew();
            log.GetSiteID = siteId;
            log.GetDate = dt.Date;
            log.GetModule = module;
            log.GetReference = reference;

            log.GetResponse = string.IsNullOrEmpty(errorMessage) ? "Success" : errorMessage;
            // A 2500-character message keeps its first 2000 characters. GetSuccess still reads the
            // original errorMessage.
            if (log.GetResponse.Length > 2000)
            {
                log.GetResponse = log.GetResponse.Substring(0, 2000);
            }
            log.GetSuccess = string.IsNullOrEmpty(errorMessage);
            log.RecordTimeStamp = DateTime.Now;

            log.Update();
        }
    }
}
