using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary> 
	///  This is the Collection class that is used to Get/Insert/Update/Delete
	///  [Department] records.
	///  You can load records into this collection using different criteria by 
	///  calling the appropriate Load(...) methods.
	///  To Iterate through the collection, use the foreach control structure:
	///  e.g.
	///	 foreach(PersistentDepartment PersistentDepartment in this.PersistentDepartmentCollection)
	///  </summary>
	public class PersistentDepartmentCollection<T> : BaseDataObjectCollection<T>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentDepartmentCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			// Used in the load-failure exception and in the text query built by Load.
			this._tableName = @"[Department]";
		}

		#region Implementation of abstract members in parent class
		public T First
		{
			get
			{
				// Returns default(T) when nothing is loaded, so callers must check for null with
				// reference types.
				return (this.Items.Count == 0) ? default(T) : this.Items[0];
			}
		}

		/// <summary>
		/// Loads a collection of PersistentDepartment objects from the database table.
		/// </summary>
		/// <returns> true if the Load operation was successful; Otherwise, false</returns>
		public bool Load()
		{
			SqlDataReader reader = null;
			// Only an empty string selects the stored procedure; any other value, null included,
			// runs a text query with the order clause appended unchanged.
			if (_defaultOrderBy == string.Empty) 
			{
				reader = (SqlDataReader)this._server.ExecuteProcAndReturnReader(@"department_SelectAll");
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
			// Whether an empty or failed load throws or returns false is decided by
			// _throwNoDataException.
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
		/// Gets/Load a collection of PersistentDepartment Objects from the database table. 
		/// </summary>
		/// <param name="ShopCode"> Primary Key  Field of type (string)
		/// </param>
		/// <param name="Code"> Primary Key  Field of type (string)
		/// </param>
        /// <returns>Load a collection of PersistentDepartment Objects from the database table.</returns>
		public bool Load(string shopCode,string code)
		{
		
			// Both key parameters are sized (6 and 32), and longer input values are cut to that
			// size before being sent.
			SqlCommand cmd = (SqlCommand)this.PrepareSpCommand(@"department_SelectByDbKey");
		
			cmd.Parameters.Add("ShopCode", System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters["ShopCode"].Value = shopCode;
			
			cmd.Parameters.Add("Code", System.Data.SqlDbType.VarChar, 32);
			cmd.Parameters["Code"].Value = code;
			
			return this.ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary> 
		/// Delete Record(s) from the Database by this primary key 
		/// </summary>
		public void Delete(string shopCode,string code)
		{
		
			// Deletes in the database only and leaves any loaded items in place.
			SqlCommand cmd = (SqlCommand)this.PrepareSpCommand(@"department_DeleteByDbKey");
		
			cmd.Parameters.Add("ShopCode", System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters["ShopCode"].Value = shopCode;
			
			cmd.Parameters.Add("Code", System.Data.SqlDbType.VarChar, 32);
			cmd.Parameters["Code"].Value = code;

			cmd.ExecuteNonQuery();
		}
		#endregion // LOAD BY PRIMARY KEY

		#region IObjectCollection and BaseDataCollection Implementations

		protected override object AddNewCore()
		{
			// Sets the server and Added state so the new item inserts on its next Update.
			IPersistentObject cur = (IPersistentObject)base.AddNewCore();
			cur.DBServer = this._server;
			cur.RowState = System.Data.DataRowState.Added;
			return cur;
		}
		#endregion
	}
}
