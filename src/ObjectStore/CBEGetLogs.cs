/*
 * Keeps a day-by-day record of CBE gets per shop, module and reference. SetDateGot saves one row
 * per attempt. IsDateToGet reads back every row for the same day, shop, module and reference
 * pattern to decide whether another get is needed. The shop code is stored in, and matched
 * against, the GetSiteID column.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CBEGetLogs : PersistentObjects.PersistentCBEGetLogCollection<CBEGetLog>
    {
        public CBEGetLogs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCBEGetLog = (CBEGetLog)base.AddNewCore();
            newCBEGetLog.RowState = DataRowState.Added;

            return newCBEGetLog;
        }

        public static bool IsDateToGet(DateTime dt, string shopCode, string module, string reference)
        {
            // The reference is matched with LIKE, so a value containing % or _ acts as a pattern.
            // Null arguments are bound as empty strings.
            var sql = "select * from {0} where {1}='{2}' and {3}=@shopCode and {4}=@module and {5} like @reference";
            sql = string.Format(sql, "[CBEGetLog]", "GetDate", dt.ToString("yyyy-MM-dd"), "GetSiteID", "GetModule", "GetReference");
            var logs = new CBEGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@module", module ?? string.Empty);
            cmd.Parameters.AddWithValue("@reference", reference ?? string.Empty);
            logs.Load(cmd);

            // One successful row stops further gets for that day. Failed rows alone, or no rows at
            // all, return true. Example: one failed row and one successful row give false.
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
            var log = new CBEGetLogs().AddNew();
            log.GetSiteID = shopCode;
            log.GetDate = dt.Date;
            log.GetModule = module;
            log.GetReference = reference;

            log.GetResponse = string.IsNullOrEmpty(errorMessage) ? "Success" : errorMessage;
            // A null or empty errorMessage counts as success, in step with the Success text above.
            log.GetSuccess = string.IsNullOrEmpty(errorMessage);
            log.RecordTimeStamp = DateTime.Now;

            log.Update();
        }
    }
}
