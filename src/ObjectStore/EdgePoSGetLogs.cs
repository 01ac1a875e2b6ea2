/*
 * Logs EdgePoS gets per shop, module, reference and day, and answers questions about that history.
 * SetDateGot saves one attempt together with the shop's DALLARAShopID from its EdgePoSGetConfig.
 * IsDateToGet says whether a day still needs getting. GetLatest returns the newest success or
 * failure row for a shop and module.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class EdgePoSGetLogs : PersistentObjects.PersistentEdgePoSGetLogCollection<EdgePoSGetLog>
    {
        public EdgePoSGetLogs() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newEdgePoSGetLog = (EdgePoSGetLog)base.AddNewCore();
            newEdgePoSGetLog.RowState = DataRowState.Added;

            return newEdgePoSGetLog;
        }

        public static EdgePoSGetLog GetLatest(string module, string shopCode, bool success)
        {
            var sql = "select * from {0} where {1}=@shopCode and {2}=@module and {3}={4} order by GetDate desc";
            // The success flag is written into the text as 1 or 0.
            sql = string.Format(sql, "[EdgePoSGetLog]", "ShopCode", "GetModule", "GetSuccess", success ? "1" : "0");
            var logs = new EdgePoSGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@module", module ?? string.Empty);
            logs.Load(cmd);

            // Rows are sorted with the newest GetDate first, so First is the latest. Rows that
            // share a GetDate come back in no set order.
            return logs.First;
        }

        public static bool IsDateToGet(DateTime dt, string shopCode, string module, string reference)
        {
            var sql = "select * from {0} where {1}='{2}' and {3}=@shopCode and {4}=@module and {5} like @reference";
            sql = string.Format(sql, "[EdgePoSGetLog]", "GetDate", dt.ToString("yyyy-MM-dd"), "ShopCode", "GetModule", "GetReference");
            var logs = new EdgePoSGetLogs();
            var cmd = Component.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@module", module ?? string.Empty);
            cmd.Parameters.AddWithValue("@reference", reference ?? string.Empty);
            logs.Load(cmd);

            // Any successful row for the day means false. Only failed rows, or none at all, give
            // true.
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
            var log = new EdgePoSGetLogs().AddNew();
            // A config row must exist for the shop. When Fetch returns null this line throws and
            // no log row is saved.
            log.DALLARAShopID = EdgePoSGetConfigs.Fetch(shopCode).DALLARAShopID;
            log.ShopCode = shopCode;
            log.GetDate = dt.Date;
            log.GetModule = module;
            log.GetReference = reference;

            log.GetResponse = string.IsNullOrEmpty(errorMessage) ? "Success" : errorMessage;
            // A null or empty errorMessage is treated as success.
            log.GetSuccess = string.IsNullOrEmpty(errorMessage);
            log.RecordTimeStamp = DateTime.Now;

            log.Update();
        }
    }
}
