/*
 * Loads and deletes TraderAccount rows through a collection bound to the application server, and
 * marks new accounts Added. Every query filters by shop code. The ledger enum is written into the
 * SQL text as an integer, while the shop code and account reference are sent as parameters, with
 * null strings replaced by empty strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Advent.Data.Core;
using Advent.CodeBase;
using VelriRia.ObjectStore.PersistentObjects;

namespace VelriRia.ObjectStore
{  
	internal class TraderAccount : PersistentTraderAccount
	{
		public TraderAccount ()
		{
		}
	}

	internal class TraderAccounts : PersistentTraderAccountCollection<TraderAccount>
	{
		public TraderAccounts() : base( Component.AppServer )
		{
		}

        /// <summary>
        /// New accounts start as Added so that their Update inserts them.
        /// </summary>
        protected override object AddNewCore()
        {
            TraderAccount data = (TraderAccount)base.AddNewCore();
            data.RowState = DataRowState.Added;
            return data;
        }

        /// <summary>
        /// Removes only the accounts in the given ledger for the shop. The enum converts to its
        /// integer, so a ledger member with value 2 adds "= 2" to the condition. The command is
        /// allowed 600 seconds.
        /// </summary>
        public void DeleteByShop(string shopCode, TraderAccountLedgerEnum ledger)
        {
            SqlCommand cmd = (SqlCommand)this.PrepareTextCommand(string.Format("delete from {0} where {1}=@shopCode and {2}={3}", _tableName, PersistentTraderAccount.FIELD_SHOPCODE, TraderAccount.FIELD_ACCOUNTLEDGERID, Convert.ToInt32(ledger)));
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.CommandTimeout = 600;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Matches shop and account reference in any ledger, so the same reference held under two
        /// ledgers loads two rows.
        /// </summary>
        public bool Load(string shopCode, string supplierCode)
        {
            string sql = "select * from {0} where {1} = @shopCode and {2} = @accountReference";
            sql = string.Format(sql, "[TraderAccount]", PersistentTraderAccount.FIELD_SHOPCODE, PersistentTraderAccount.FIELD_ACCOUNTREFERENCE);

            SqlCommand cmd = (SqlCommand)this.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@accountReference", supplierCode ?? string.Empty);
            return this.Load(cmd);
        }

        /// <summary>
        /// Narrows the two-string lookup to a single ledger. The ledger integer goes into the SQL
        /// text, and both codes remain parameters.
        /// </summary>
        public bool Load(string shopCode, TraderAccountLedgerEnum ledger, string traderAccountCode)
        {
            string sql = "select * from {0} where {1} = @shopCode and {2} = {3} and {4} = @accountReference";
            sql = string.Format(sql, "[TraderAccount]", PersistentTraderAccount.FIELD_SHOPCODE, PersistentTraderAccount.FIELD_ACCOUNTLEDGERID, Convert.ToInt32(ledger), PersistentTraderAccount.FIELD_ACCOUNTREFERENCE);

            SqlCommand cmd = (SqlCommand)this.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.Parameters.AddWithValue("@accountReference", traderAccountCode ?? string.Empty);
            return this.Load(cmd);
        }
	}
}
