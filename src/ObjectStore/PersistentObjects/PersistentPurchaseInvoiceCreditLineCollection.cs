/*
 * Loads, deletes and creates rows of the PurchaseInvoiceCreditLine table through a base collection
 * of typed items. Stored procedures handle select-all, lookup by key and delete by key, and a text
 * query runs when a default ordering is set. Each reader goes to the base ProcessReader, and key
 * lookups wrap it in ProcessDataReader, which can throw instead of returning false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentPurchaseInvoiceCreditLineCollection<T> : BaseDataObjectCollection<T>
	{
		#region Constructor
		public PersistentPurchaseInvoiceCreditLineCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = "[PurchaseInvoiceCreditLine]";
		}

		#endregion
		#region Properties

		public new T First
		{
			get
			{
				// An empty collection yields default(T), which is null for reference types,
				// instead of throwing.
				if (Items.Count == 0)
					return default(T);

				return Items[0];
			}
		}
		#endregion

		#region Methods
		public bool Load()
		{
			SqlDataReader reader = null;
			// When _defaultOrderBy is not empty, its text follows the table name, so "Order By X"
			// gives "Select * From [PurchaseInvoiceCreditLine] Order By X".
			if (_defaultOrderBy == string.Empty)
			{
				reader = _server.ExecuteProcAndReturnReader("purchaseinvoicecreditline_SelectAll");
			}
			else
			{
				SqlCommand commd = (SqlCommand)PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = commd.ExecuteReader();
			}

			// The result is returned as is, so _throwNoDataException does not affect this
			// overload.
			return (ProcessReader(reader));
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			// A false result becomes an exception only when _throwNoDataException is set.
			if (!(ProcessReader(reader)))
			{
				if (_throwNoDataException)
					throw new AvLoadFailedException(_tableName);
				else
					return false;
			}

			return true;
		}

		public bool Load(Int64 purchaseInvoiceCreditLineID)
		{
			SqlCommand commd = (SqlCommand)PrepareSpCommand("purchaseinvoicecreditline_SelectByDbKey");		
			commd.Parameters.Add("PurchaseInvoiceCreditLineID",SqlDbType.BigInt);
			commd.Parameters["PurchaseInvoiceCreditLineID"].Value = purchaseInvoiceCreditLineID;

			return (ProcessDataReader(commd.ExecuteReader()));
		}

		public void Delete(Int64 purchaseInvoiceCreditLineID)
		{
			SqlCommand commd = (SqlCommand)PrepareSpCommand("purchaseinvoicecreditline_DeleteByDbKey");			
			commd.Parameters.Add("PurchaseInvoiceCreditLineID",SqlDbType.BigInt);
			commd.Parameters["PurchaseInvoiceCreditLineID"].Value = purchaseInvoiceCreditLineID;

			commd.ExecuteNonQuery();
		}
		#endregion
  
		#region Overrides
		protected override object AddNewCore()
		{
			IPersistentObject po = (IPersistentObject) base.AddNewCore();
			po.DBServer = _server;
			// Each new item gets the collection's server and starts in the Added state.
			po.RowState = DataRowState.Added;
			return po;
		}
		#endregion
	}
}
