/*
 * Loads, deletes and creates rows of the PurchaseOrderReturn table through a collection bound to a
 * server connection. Both Load overloads hand their reader to ProcessDataReader, which turns a
 * false result from the base ProcessReader into either false or an exception. Items added through
 * AddNewCore get the collection's server and the Added row state.
 */
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentPurchaseOrderReturnCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentPurchaseOrderReturnCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = "[PurchaseOrderReturn]";
		}

        public T First
        {
            get
            {
                // An empty collection yields default(T), which is null when T is a reference type.
                if (Items.Count == 0)
                {

                    return default(T);
                }
                
                return (Items[0]);
            }
        }

		//we default this to a true load operation but if you set the
		// _defaultOrderBy we assume this should be a Select not Exec
		public bool Load()
		{
			SqlDataReader  reader = null;
			// A non-empty order clause is appended verbatim, so "ORDER BY X" gives "Select * From
			// [PurchaseOrderReturn] ORDER BY X".
			if (_defaultOrderBy == string.Empty)
				reader = _server.ExecuteProcAndReturnReader("purchaseorderreturn_SelectAll"); 
			else 			
				reader = (SqlDataReader)(PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy))).ExecuteReader();

			return ProcessDataReader(reader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			bool rVal = base.ProcessReader(reader);
			if ( rVal == false ) 
			{
				// _throwNoDataException decides whether a failed load throws or quietly returns
				// false.
				if (_throwNoDataException) 
				{
					throw new AvLoadFailedException(_tableName);
				}
				else 
				{
					return false;
				}
			}

			return true;
		}

		public bool Load(long purchaseOrderReturnID)
		{
			SqlCommand comm = (SqlCommand)(PrepareSpCommand("purchaseorderreturn_SelectByDbKey"));
			
			// BigInt matches the long key.
			comm.Parameters.Add("PurchaseOrderReturnID", SqlDbType.BigInt);
			comm.Parameters["PurchaseOrderReturnID"].Value = purchaseOrderReturnID;

			return ProcessDataReader(comm.ExecuteReader());
		}

		public void Delete(long purchaseOrderReturnID)
		{
			SqlCommand comm = (SqlCommand)(PrepareSpCommand("purchaseorderreturn_DeleteByDbKey"));
			
			comm.Parameters.Add("PurchaseOrderReturnID", SqlDbType.BigInt);
			comm.Parameters["PurchaseOrderReturnID"].Value = purchaseOrderReturnID;
			
			// Only the database row is deleted; Items is left unchanged.
			comm.ExecuteNonQuery();
		}

		protected override object AddNewCore()
		{
			IPersistentObject createdObject = (IPersistentObject)(base.AddNewCore());
			
			// The new object shares the collection's server connection.
			createdObject.DBServer = _server;
			createdObject.RowState = System.Data.DataRowState.Added; // as we are new, our data does not match that in the DB. We need to be inserted!!!
			return createdObject;
		}
	}
}
