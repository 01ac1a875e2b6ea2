/*
 * Loads trader account rows into a list of T, either every row or one row by key, deletes rows by
 * key, and creates new items bound to the collection's server and marked Added.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Advent.Data.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentTraderAccountCollection<T> : BaseDataObjectCollection<T>
	{
		#region	Constructors	
		public PersistentTraderAccountCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = PersistentTraderAccount.TABLE_NAME;
		}
		#endregion // End Of Constructors
		public T First
		{
			get
			{
				// An empty list gives default(T), which is null when T is a reference type.
				if (Items.Count == 0)
					return default(T);
				return Items[0];
			}
		}
		#region	Base Overrides
		public bool Load()
		{
			SqlDataReader reader = null ;
			// An empty order clause uses the stored procedure; otherwise the clause is appended
			// unchanged, so "ORDER BY AccountName" gives "Select * From [TraderAccount] ORDER BY
			// AccountName".
			if ( _defaultOrderBy == string.Empty)
				reader = _server.ExecuteProcAndReturnReader("traderaccount_SelectAll");
			else
			{
				string sqlString = string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy);
				SqlCommand cmd = (SqlCommand) PrepareTextCommand(sqlString);
				reader = cmd.ExecuteReader();
			}
			return ProcessReader(reader);
		}
		private bool ProcessDataReader(SqlDataReader reader)
		{
			// An empty result throws here only when _throwNoDataException is set. Load(long) uses
			// this method, while Load() returns ProcessReader's result directly.
			if (!ProcessReader(reader))
			{
				if (_throwNoDataException)
				{
					throw new AvLoadFailedException(_tableName);
				}
				return false;
			}
			return true;
		}
		#endregion // End of Base Overrides
		public bool Load(System.Int64 traderAccountID)
		{
			SqlCommand cmd = (SqlCommand) PrepareSpCommand("traderaccount_SelectByDbKey");
			cmd.Parameters.Add("TraderAccountID", SqlDbType.BigInt);
			cmd.Parameters["TraderAccountID"].Value = traderAccountID;
			return ProcessDataReader(cmd.ExecuteReader());
		}
		public void Delete(System.Int64 traderAccountID)
		{
			SqlCommand cmd = (SqlCommand) PrepareSpCommand("traderaccount_DeleteByDbKey");
			cmd.Parameters.Add("TraderAccountID", SqlDbType.BigInt);
			cmd.Parameters["TraderAccountID"].Value = traderAccountID;
			cmd.ExecuteNonQuery();
			return;
		}
		protected override object AddNewCore()
		{
			IPersistentObject newItem = (IPersistentObject)base.AddNewCore();
			newItem.DBServer = _server;
			// Each new item starts with the server set and its row state Added.
			newItem.RowState = DataRowState.Added;
			return newItem;
		}


	}
}
