using System;
using Advent.Data.Core;
using System.Data.SqlClient;
using System.Data;

namespace VelriRia.ObjectStore.PersistentObjects
 {
	#region PersistentCALRIRIAGetLogCollection Class
	/// <summary>
	/// PersistentCALRIRIAGetLog Collection class.
	/// </summary>	
	public class PersistentCALRIRIAGetLogCollection<T> : BaseDataObjectCollection<T>
	{
		#region - Constructor -
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serverConnection"></param>
		public PersistentCALRIRIAGetLogCollection(ServerConnection serverConnection)
			: base(serverConnection)	
		{		
			// Shared by the order-by query in Load() and by AvLoadFailedException, so it must name
			// the same table as PersistentCALRIRIAGetLog.
			_tableName = PersistentCALRIRIAGetLog.TABLE_NAME;
		}
		#endregion

		#region - Business Properties and Methods -
		/// <summary>
		/// Get the first item in the collection
		/// </summary>
		public T First
		{
			get
			{
				// An empty collection yields default(T), which is null for reference types,
				// instead of throwing.
				if(this.Items.Count == 0)
					return default(T);
				else
					return this.Items[0];
			}
		}
		#endregion

		#region - Data Load Methods -

		/// <summary>
		/// Load the collection
		/// </summary>
		/// <returns>True if collection is not empty</returns>
		public bool Load()
		{
			SqlDataReader reader = null;

			// An empty _defaultOrderBy uses the stored procedure. Otherwise _defaultOrderBy is
			// appended verbatim after the table name, so it must hold a complete ORDER BY clause.
			if (_defaultOrderBy == String.Empty) 
			{
				reader = (SqlDataReader) _server.ExecuteProcAndReturnReader("calririagetlog_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand) base.PrepareTextCommand(String.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader();
			}

			return this.ProcessDataReader(reader);
		}
        /// <summary>
        /// Private method to process only the data reader, ensuring that the data 
        /// reader is being process in the same manner
        /// </summary>
        /// <param name="reader">Sql Data Reader</param>
        /// <returns>True if at least 1 row of data retrieved</returns>
        private bool ProcessDataReader(SqlDataReader reader) 
        {
            // When no rows are read, this returns false, or throws AvLoadFailedException if
            // _throwNoDataException is set.
            if (! base.ProcessReader(reader)) 
            {
                if (this._throwNoDataException)
                {
                    throw new AvLoadFailedException(_tableName);
                }
                return false;
            }
            return true;
        }
		/// <summary>
		/// Load the collection via a sp
		/// </summary>
		/// <param name="cALRIRIAGetLogID">CALRIRIAGetLogID</param>
		/// <returns>True if collection is not empty</returns>
		public bool Load(Int64 cALRIRIAGetLogID)
		{
			SqlCommand cmd = (SqlCommand) base.PrepareSpCommand("calririagetlog_SelectByDbKey");
			cmd.Parameters.Add("CALRIRIAGetLogID", SqlDbType.BigInt);
			cmd.Parameters["CALRIRIAGetLogID"].Value = cALRIRIAGetLogID;
			SqlDataReader reader = cmd.ExecuteReader();
            return ProcessDataReader(reader);
		}

		/// <summary>
		/// Delete data row(s) in the collection via a delete stored procedure.
		/// </summary>
		public void Delete(Int64 cALRIRIAGetLogID)
		{
			// Deletes in the database only. Items already loaded into this collection stay in
			// place.
			SqlCommand cmd = (SqlCommand) base.PrepareSpCommand("calririagetlog_DeleteByDbKey");
			cmd.Parameters.Add("CALRIRIAGetLogID", SqlDbType.BigInt);
			cmd.Parameters["CALRIRIAGetLogID"].Value = cALRIRIAGetLogID;
			cmd.ExecuteNonQuery();
		}
		#endregion Data Load Method

		#region - Protected methods -
		/// <summary>
		/// Add a new entity object to the collection.
		/// </summary>
		/// <returns>A new entity object</returns>
		protected override object AddNewCore() 
		{			
			// Each new item is bound to this collection's server and marked Added, so its own
			// Update runs an insert.
			IPersistentObject dataObject = (IPersistentObject) base.AddNewCore();
			dataObject.DBServer = this._server;
			dataObject.RowState = DataRowState.Added;
			return dataObject;
		}
		#endregion 
	}

	#endregion
}
