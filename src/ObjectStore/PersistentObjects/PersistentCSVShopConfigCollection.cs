/*
 * Loads and deletes [CSVShopConfig] rows for a generic collection tied to one server connection.
 * Load() reads all rows, using the select-all procedure or, when a default ORDER BY is set, a text
 * query. Load(id) reads a single row by its key. New items created through AddNewCore share the
 * collection's server and are marked Added.
 */
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentCSVShopConfigCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentCSVShopConfigCollection(ServerConnection serverConnection):  base(serverConnection)
		{
			_tableName = "[CSVShopConfig]";
		}

		public T First
		{
			get
			{
				// An empty collection returns default(T), which is null for reference types.
				if(Items.Count == 0) return default(T);
				else return Items[0];
			}
		}

		public bool Load()
		{
			SqlDataReader reader = null;

			if (_defaultOrderBy == string.Empty) 
			{
				reader = _server.ExecuteProcAndReturnReader("csvshopconfig_SelectAll");
			} 
			else 
			{
				reader = (SqlDataReader) PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy)).ExecuteReader();
			}
			return this.ProcessReader(reader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			// This throws only when _throwNoDataException is set; otherwise it returns false.
			// Load() calls ProcessReader directly and never throws for missing data.
			if (! this.ProcessReader(reader)) 
			{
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


		public bool Load(int cSVShopConfigID)
		{
			SqlCommand cmd = (SqlCommand) PrepareSpCommand("csvshopconfig_SelectByDbKey");
			cmd.Parameters.Add("CSVShopConfigID", SqlDbType.Int);
			cmd.Parameters["CSVShopConfigID"].Value = cSVShopConfigID;
			return ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary>
		/// Deletes the row in the database directly and leaves any items already loaded in place.
		/// </summary>
		public void Delete(int cSVShopConfigID)
		{
			SqlCommand cmd = (SqlCommand) PrepareSpCommand("csvshopconfig_DeleteByDbKey");
			cmd.Parameters.Add("CSVShopConfigID", SqlDbType.Int);
			cmd.Parameters["CSVShopConfigID"].Value = cSVShopConfigID;
			cmd.ExecuteNonQuery();
		}

		protected override object AddNewCore()
		{
			IPersistentObject obj = (IPersistentObject) base.AddNewCore();
            obj.DBServer = _server;
			// Marking the item Added makes its later Update call the insert procedure.
			obj.RowState = DataRowState.Added;
			return obj;
		}
	}
}
