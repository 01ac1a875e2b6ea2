/*
 * Holds and loads CBEGetConfigSplit rows on top of BaseDataObjectCollection, with the table name
 * set in the constructor. The parameterless Load uses the select-all stored procedure, or a text
 * SELECT when a default ORDER BY clause is set. Loading by key can throw when no row comes back.
 * Delete by key runs directly against the database, and AddNewCore prepares new items so that
 * their own Update inserts them.
 */
using Advent.Common.BOL; 
using Advent.Data.Core;
using System.Data.SqlClient;


namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentCBEGetConfigSplitCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentCBEGetConfigSplitCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = PersistentCBEGetConfigSplit.TABLE_NAME; 
		}

		public T First
		{
			get
			{
				// An empty collection returns default(T), which is null for reference types.
				if(Count == 0)
					return (default(T)); 
				else
					return Items[0]; 
			}
		}



		//
		// These load and delete methods can be overloaded to support other query/deletion need in your application.
		//
		public bool Load()
		{
			SqlDataReader reader = null;
			if( _defaultOrderBy == string.Empty )
			{
				reader = _server.ExecuteProcAndReturnReader("cbegetconfigsplit_SelectAll"); 
			}

			else
			{
				// _defaultOrderBy is appended as raw text after the table name.
				SqlCommand cmd = (SqlCommand)PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader(); 
			}

			// This calls ProcessReader directly, so unlike the keyed Load it never throws
			// AvLoadFailedException.
			return ProcessReader(reader); 
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			if(ProcessReader(reader) == false)
			{
				// Whether an empty result throws or just returns false depends on
				// _throwNoDataException.
				if(_throwNoDataException)
					throw new AvLoadFailedException(_tableName);

				return false; 
			}

			else
				return true; 
		}



		public bool Load(string siteID, int transactionCode)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetconfigsplit_SelectByDbKey"); 
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			cmd.Parameters.Add("TransactionCode", System.Data.SqlDbType.Int);
			cmd.Parameters["TransactionCode"].Value = transactionCode;
			return ProcessDataReader(cmd.ExecuteReader()); 
		}

		public void Delete(string siteID, int transactionCode)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetconfigsplit_DeleteByDbKey"); 
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			cmd.Parameters.Add("TransactionCode", System.Data.SqlDbType.Int);
			cmd.Parameters["TransactionCode"].Value = transactionCode;
			// This deletes the row in the database only; any loaded item in this collection stays
			// in place.
			cmd.ExecuteNonQuery(); 
		}

		protected override object AddNewCore()
		{
			// depend on the derived class to create the correct object.
			IPersistentObject obj = (IPersistentObject) base.AddNewCore(); 
			// The new item gets the server and the Added state, so its later Update runs the
			// insert procedure.
			obj.DBServer =  _server; 
			obj.RowState = System.Data.DataRowState.Added; 
			return obj; 
		}

	}
	
}
