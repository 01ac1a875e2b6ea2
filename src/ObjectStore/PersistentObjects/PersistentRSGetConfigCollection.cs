// Advent.Tier.Core.CollectionClass.cs.std
//
using System;

using Advent.Data.Core;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Data Access class representing the '[RSGetConfig]' table
	/// </summary>
	///  DO NOT MODIFY THIS FILE.  USE PARTIAL CLASSES.
	public class PersistentRSGetConfigCollection<T> : BaseDataObjectCollection<T>
	{
   
		#region Constructors
		/// <summary>
		/// Constructor that connects this object to a server connection
		/// </summary>
		public PersistentRSGetConfigCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = "[RSGetConfig]";
		}
		#endregion //Constructors

		#region Collection Container Methods
		/// <summary>
		/// Returns the first item in the collection at index zero.  Convenience function- if there is at least
		/// one object in the collection, attempting to access '.First' is much cleaner than accessing '[0]'
		/// </summary>
		public T First
		{
			get
			{
				//return first item in list, if there is one
				if( this.Items.Count == 0 ) {
					// An empty collection yields default(T), null for reference types, rather than
					// throwing.
					return default(T);
				}
				return this.Items[0];
			}
		}

		///<summary>
		/// Populate the collection
		///</summary>
		public bool Load()
		{
			SqlDataReader reader = null;
			//get all data
			///<summary>
			/// stored procedure name: rsgetconfig_SelectAll
			///</summary>
			if (_defaultOrderBy == string.Empty)
			{
				reader = _server.ExecuteProcAndReturnReader("rsgetconfig_SelectAll");
			}
			else
			{
				// The stored procedure is bypassed here, and _defaultOrderBy is appended verbatim,
				// so it must be a whole clause such as "ORDER BY SiteID".
				SqlCommand cmd = (SqlCommand) PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader();
			}

			// ProcessReader's result is returned as is, so _throwNoDataException is not consulted
			// here.
			return ProcessReader(reader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			// A failed read throws AvLoadFailedException or returns false, depending on
			// _throwNoDataException.
			if (!ProcessReader(reader))
			{
					if (_throwNoDataException)
					{
						//throw the no data exception
						throw new AvLoadFailedException(_tableName);
					}
					else
					{
						return false;
					}
			} 
			return true;
		}

		///<summary>
		/// Populate the collection
		///</summary>
		/// <param name="siteID">
		/// Parameter for 'SiteID' used in stored procedure 'rsgetconfig_SelectByDbKey' 
		/// Organization SiteID - this uniquely identifies a single Record
		/// </param>
		public bool Load(System.String siteID)
		{
			///<summary>
			/// stored procedure name: rsgetconfig_SelectByDbKey
			///</summary>
			SqlCommand cmd = (SqlCommand)  PrepareSpCommand("rsgetconfig_SelectByDbKey");
			// With Size 10, SqlClient sends at most 10 characters, so a longer siteID is cut short
			// before the lookup.
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			return ProcessDataReader(cmd.ExecuteReader());
		}

		///<summary>
		/// Delete one or more record
		///</summary>
		/// <param name="siteID">
		/// Parameter for 'SiteID' used in stored procedure 'rsgetconfig_DeleteByDbKey' 
		/// Organization SiteID - this uniquely identifies a single Record
		/// </param>
		public void Delete(System.String siteID)
		{
			///<summary>
			/// stored procedure name: rsgetconfig_DeleteByDbKey
			///</summary>
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("rsgetconfig_DeleteByDbKey");
			// Same 10-character limit as the load; a longer siteID is cut short and may delete a
			// different key.
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			// The affected row count is not checked, so a missing key is not reported.
			cmd.ExecuteNonQuery();
		}
		#endregion  //Collection Container Methods

		#region Factory Methods
		/// <summary>
		/// Adds a new item of this collection's type to the collection.
		/// 
		/// </summary>
        /// <returns>
        /// An item derrived from BaseDataObject.
        /// </returns>
        /// <remarks> 
        /// This is overridden to have the new object serverconnection reference to be associated
        /// with the collection that its being added to.
        /// </remarks>
		protected override object AddNewCore()
		{
			// The cast throws InvalidCastException if the created item does not implement
			// IPersistentObject.
			IPersistentObject newObj = (IPersistentObject) base.AddNewCore();
			newObj.DBServer = _server;
			newObj.RowState = System.Data.DataRowState.Added;
			return newObj;
		}
		#endregion //Factory Methods

	}	//class
}	//namespace
