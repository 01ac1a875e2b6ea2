using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary> 
	///  This is the Collection class that is used to Get/Insert/Update/Delete
	///  [CALRIRIAGetConfig] records.
	///  You can load records into this collection using different criteria by 
	///  calling the appropriate Load(...) methods.
	///  To Iterate through the collection, use the foreach control structure:
	///  e.g.
	///	 foreach(PersistentCALRIRIAGetConfig PersistentCALRIRIAGetConfig in this.PersistentCALRIRIAGetConfigCollection)
	///  </summary>
	public class PersistentCALRIRIAGetConfigCollection<T> : BaseDataObjectCollection<T>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentCALRIRIAGetConfigCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			// Same name as PersistentCALRIRIAGetConfig.TABLE_NAME; used in the load-failure
			// exception and the text query.
			this._tableName = @"[CALRIRIAGetConfig]";
		}

		#region Implementation of abstract members in parent class
		public T First
		{
			get
			{
				// An empty collection gives default(T), null for reference types, rather than
				// throwing.
				return (this.Items.Count == 0) ? default(T) : this.Items[0];
			}
		}

		/// <summary>
		/// Loads a collection of PersistentCALRIRIAGetConfig objects from the database table.
		/// </summary>
		/// <returns> true if the Load operation was successful; Otherwise, false</returns>
		public bool Load()
		{
			SqlDataReader reader = null;
			// Only an exact empty string takes the stored procedure path. Otherwise
			// _defaultOrderBy is placed after the table name as it stands, so it must be a whole
			// clause such as "ORDER BY ...".
			if (_defaultOrderBy == string.Empty) 
			{
				reader = (SqlDataReader)this._server.ExecuteProcAndReturnReader(@"calririagetconfig_SelectAll");
			}
			else 
			{
				reader = (SqlDataReader)this.PrepareTextCommand(
					string.Format("Select * From {0} {1}", this._tableName, this._defaultOrderBy)
					).ExecuteReader();	
			}

			return this.ProcessDataReader(reader);
		}

		/// <summary> 
		/// Processes the reader and throws if no data was loaded and that is required.
		/// </summary>
		private bool ProcessDataReader(SqlDataReader reader) 
		{
			if (!this.ProcessReader(reader))
			{
				if (this._throwNoDataException)
				{
					throw new AvLoadFailedException(this._tableName);
				}
				return false;
			}
			return true;
		}
		#endregion

		#region Load By Primary Key(s)
		/// <summary> 
		/// Gets/Load a collection of PersistentCALRIRIAGetConfig Objects from the database table. 
		/// </summary>
		/// <param name="DALLARAShopID"> Primary Key  Field of type (int)
		/// </param>
		/// <param name="ShopCode"> Primary Key  Field of type (string)
		/// </param>
        /// <returns>Load a collection of PersistentCALRIRIAGetConfig Objects from the database table.</returns>
		public bool Load(int dALLARAShopID,string shopCode)
		{
		
			// A VarChar input parameter is cut to its Size, so a shopCode of "ABCDEFG" is sent as
			// "ABCDEF".
			SqlCommand cmd = (SqlCommand)this.PrepareSpCommand(@"calririagetconfig_SelectByDbKey");
		
			cmd.Parameters.Add("DALLARAShopID", System.Data.SqlDbType.Int);
			cmd.Parameters["DALLARAShopID"].Value = dALLARAShopID;
			
			cmd.Parameters.Add("ShopCode", System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters["ShopCode"].Value = shopCode;
			
			return this.ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary> 
		/// Delete Record(s) from the Database by this primary key 
		/// </summary>
		public void Delete(int dALLARAShopID,string shopCode)
		{
		
			// This removes rows in the database only; objects already loaded stay in this
			// collection.
			SqlCommand cmd = (SqlCommand)this.PrepareSpCommand(@"calririagetconfig_DeleteByDbKey");
		
			cmd.Parameters.Add("DALLARAShopID", System.Data.SqlDbType.Int);
			cmd.Parameters["DALLARAShopID"].Value = dALLARAShopID;
			
			cmd.Parameters.Add("ShopCode", System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters["ShopCode"].Value = shopCode;

			cmd.ExecuteNonQuery();
		}
		#endregion // LOAD BY PRIMARY KEY

		#region IObjectCollection and BaseDataCollection Implementations

		protected override object AddNewCore()
		{
			// The new item gets this collection's server and the Added state, so its Update runs
			// an insert.
			IPersistentObject cur = (IPersistentObject)base.AddNewCore();
			cur.DBServer = this._server;
			cur.RowState = System.Data.DataRowState.Added;
			return cur;
		}
		#endregion
	}
}
