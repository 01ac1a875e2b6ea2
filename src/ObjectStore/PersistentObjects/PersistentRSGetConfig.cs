// Advent.Tier.Core.ClassTemplate.cs.std
//
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Advent.Data.Core;
using System.Data.SqlClient;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Advent DataAccess class representing the '[RSGetConfig]' table.
	/// </summary>
	///  DO NOT MODIFY THIS FILE.  USE PARTIAL CLASSES.
	public class PersistentRSGetConfig : BaseDataObject 
	{
		#region Constants
		/// <summary>
		/// Maps one row of the RSGetConfig table onto eight DataField objects, each holding a
		/// current value, an original value, a nullable flag and a maximum length. The constructor
		/// registers the fields in _fields and then fills in defaults. Property setters convert the
		/// incoming value, mark the field dirty and report a Modified state only when the value
		/// actually differs. Populate copies reader columns into both current and original values
		/// and marks the row Unchanged. Update picks the insert, update or delete stored procedure
		/// from the row state, validates first for insert and update, and resets the state to
		/// Unchanged once the command has run.
		/// </summary>
		public const string TABLE_NAME = "[RSGetConfig]";

		/// <summary>
		/// These names do double duty: they are the reader column names in Populate and the stored
		/// procedure parameter names in the Init*Parameters methods, so renaming one must match
		/// both the table column and the procedure parameter.
		/// </summary>
		public const string FIELD_SITEID = "SiteID";
		public const string FIELD_RETAILSTARTDATE = "RetailStartDate";
		public const string FIELD_FRANCHISESTARTDATE = "FranchiseStartDate";
		public const string FIELD_ISLOCAL = "IsLocal";
		public const string FIELD_SPLITTENDERS = "SplitTenders";
		public const string FIELD_RSODBCCONNSTRING = "RSODBCConnString";
		public const string FIELD_RSODBCSCRIPTFILESPATH = "RSODBCScriptFilesPath";
		public const string FIELD_GETDELAYINDAYS = "GetDelayInDays";
		#endregion //Constants

		#region Member Variables
		/// <summary>
		/// SiteID is the only field built with true as the third DataField argument, and it is the
		/// only value InitDeleteParameters sends.
		/// </summary>
		protected DataField _siteID = new DataField("SiteID", typeof(System.String), true);
		protected DataField _retailStartDate = new DataField("RetailStartDate", typeof(System.DateTime), false);
		protected DataField _franchiseStartDate = new DataField("FranchiseStartDate", typeof(System.DateTime), false);
		protected DataField _isLocal = new DataField("IsLocal", typeof(System.Boolean), false);
		protected DataField _splitTenders = new DataField("SplitTenders", typeof(System.Boolean), false);
		/// <summary>
		/// SetDefaults gives this field and _rSODBCScriptFilesPath a MaxLength of 255 but never
		/// sets Nullable on them, unlike the other string field, SiteID.
		/// </summary>
		protected DataField _rSODBCConnString = new DataField("RSODBCConnString", typeof(System.String), false);
		protected DataField _rSODBCScriptFilesPath = new DataField("RSODBCScriptFilesPath", typeof(System.String), false);
		/// <summary>
		/// SetDefaults sets neither Nullable nor MaxLength here, and ValidateField only checks
		/// strings and dates, so no value of this field is ever rejected.
		/// </summary>
		protected DataField _getDelayInDays = new DataField("GetDelayInDays", typeof(System.Int32), false);
		#endregion //Member Variables

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentRSGetConfig()
		{
			// InitializeDataFieldCollection puts the fields into _fields so ValidateField can walk
			// them. SetDefaults then writes to the same DataField instances directly.
			InitializeDataFieldCollection();
			SetDefaults();
		}
		#endregion //Constructors

		#region Public Properties

		/// <summary>
		/// Sets or Gets the SiteID property
		/// </summary>
			public System.String SiteID
			{
				// After Populate, CurrentValue holds the raw reader object, so every getter
				// converts it back to the property type on each read.
				get { return System.Convert.ToString(_siteID.CurrentValue); }
				set
				{
					// The value is always written and IsDirty is always set, but DataStateChanged
					// runs only on a real change. For example, assigning "A1" when SiteID already
					// holds "A1" marks the field dirty but leaves the row state alone.
					if (System.Convert.ToString(_siteID.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_SITEID);
					_siteID.CurrentValue = System.Convert.ToString(value);
					_siteID.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the RetailStartDate property
		/// </summary>
			public System.DateTime RetailStartDate
			{
				get { return System.Convert.ToDateTime(_retailStartDate.CurrentValue); }
				set
				{
					// A fresh object holds MyDateTime.MinValue here, so assigning any other date
					// reports Modified.
					if (System.Convert.ToDateTime(_retailStartDate.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_RETAILSTARTDATE);
					_retailStartDate.CurrentValue = System.Convert.ToDateTime(value);
					_retailStartDate.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the FranchiseStartDate property
		/// </summary>
			public System.DateTime FranchiseStartDate
			{
				get { return System.Convert.ToDateTime(_franchiseStartDate.CurrentValue); }
				set
				{
					if (System.Convert.ToDateTime(_franchiseStartDate.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_FRANCHISESTARTDATE);
					_franchiseStartDate.CurrentValue = System.Convert.ToDateTime(value);
					_franchiseStartDate.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the IsLocal property
		/// </summary>
			public System.Boolean IsLocal
			{
				get { return System.Convert.ToBoolean(_isLocal.CurrentValue); }
				set
				{
					// The boolean setters follow the same pattern: assigning false to a field
					// still at its default of false reports no change.
					if (System.Convert.ToBoolean(_isLocal.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_ISLOCAL);
					_isLocal.CurrentValue = System.Convert.ToBoolean(value);
					_isLocal.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the SplitTenders property
		/// </summary>
			public System.Boolean SplitTenders
			{
				get { return System.Convert.ToBoolean(_splitTenders.CurrentValue); }
				set
				{
					if (System.Convert.ToBoolean(_splitTenders.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_SPLITTENDERS);
					_splitTenders.CurrentValue = System.Convert.ToBoolean(value);
					_splitTenders.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the RSODBCConnString property
		/// </summary>
			public System.String RSODBCConnString
			{
				get { return System.Convert.ToString(_rSODBCConnString.CurrentValue); }
				set
				{
					if (System.Convert.ToString(_rSODBCConnString.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_RSODBCCONNSTRING);
					_rSODBCConnString.CurrentValue = System.Convert.ToString(value);
					_rSODBCConnString.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the RSODBCScriptFilesPath property
		/// </summary>
			public System.String RSODBCScriptFilesPath
			{
				get { return System.Convert.ToString(_rSODBCScriptFilesPath.CurrentValue); }
				set
				{
					if (System.Convert.ToString(_rSODBCScriptFilesPath.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_RSODBCSCRIPTFILESPATH);
					_rSODBCScriptFilesPath.CurrentValue = System.Convert.ToString(value);
					_rSODBCScriptFilesPath.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the GetDelayInDays property
		/// </summary>
			public System.Int32 GetDelayInDays
			{
				// Convert.ToInt32 accepts both the boxed int from the reader and the default of 0
				// set in SetDefaults.
				get { return System.Convert.ToInt32(_getDelayInDays.CurrentValue); }
				set
				{
					if (System.Convert.ToInt32(_getDelayInDays.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_GETDELAYINDAYS);
					_getDelayInDays.CurrentValue = System.Convert.ToInt32(value);
					_getDelayInDays.IsDirty = true;
				}
			}

		#endregion //Public Properties

		#region SqlDataReader Population Method
		/// <summary>
		/// Populates the object using the data pointed to by the passed in SqlDataReader.
		/// * NO DataStateChanged Calls Here *
		/// </summary>
		/// <remarks>
		/// * NO DataStateChanged Calls Here *
		/// </remarks>
		/// <param name="reader">
		///  SqlDataReader connected to the table and primed to read from. 
		/// </param>
		protected override void Populate(SqlDataReader reader)
		{
			//These are needed for storing the field value and original value.
			if(reader[FIELD_SITEID] != System.DBNull.Value) 
			{
				// Current and original values both come from the same column, so a freshly loaded
				// field shows no difference between them. A DBNull column is skipped and the field
				// keeps its earlier value; on a new object that is the SetDefaults value, so a
				// NULL RSODBCConnString reads back as an empty string.
				_siteID.CurrentValue = reader[FIELD_SITEID];
				_siteID.OriginalValue = reader[FIELD_SITEID];
			}
			if(reader[FIELD_RETAILSTARTDATE] != System.DBNull.Value) 
			{
				_retailStartDate.CurrentValue = reader[FIELD_RETAILSTARTDATE];
				_retailStartDate.OriginalValue = reader[FIELD_RETAILSTARTDATE];
			}
			if(reader[FIELD_FRANCHISESTARTDATE] != System.DBNull.Value) 
			{
				_franchiseStartDate.CurrentValue = reader[FIELD_FRANCHISESTARTDATE];
				_franchiseStartDate.OriginalValue = reader[FIELD_FRANCHISESTARTDATE];
			}
			if(reader[FIELD_ISLOCAL] != System.DBNull.Value) 
			{
				_isLocal.CurrentValue = reader[FIELD_ISLOCAL];
				_isLocal.OriginalValue = reader[FIELD_ISLOCAL];
			}
			if(reader[FIELD_SPLITTENDERS] != System.DBNull.Value) 
			{
				_splitTenders.CurrentValue = reader[FIELD_SPLITTENDERS];
				_splitTenders.OriginalValue = reader[FIELD_SPLITTENDERS];
			}
			if(reader[FIELD_RSODBCCONNSTRING] != System.DBNull.Value) 
			{
				_rSODBCConnString.CurrentValue = reader[FIELD_RSODBCCONNSTRING];
				_rSODBCConnString.OriginalValue = reader[FIELD_RSODBCCONNSTRING];
			}
			if(reader[FIELD_RSODBCSCRIPTFILESPATH] != System.DBNull.Value) 
			{
				_rSODBCScriptFilesPath.CurrentValue = reader[FIELD_RSODBCSCRIPTFILESPATH];
				_rSODBCScriptFilesPath.OriginalValue = reader[FIELD_RSODBCSCRIPTFILESPATH];
			}
			if(reader[FIELD_GETDELAYINDAYS] != System.DBNull.Value) 
			{
				_getDelayInDays.CurrentValue = reader[FIELD_GETDELAYINDAYS];
				_getDelayInDays.OriginalValue = reader[FIELD_GETDELAYINDAYS];
			}
			
			// The state is assigned directly rather than through DataStateChanged or the property
			// setters, which would flag the just-loaded row as Modified.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
        #endregion //SqlDataReader Population Method

		#region Update
		/// <summary>
		/// Persists data in the _dataRowState to the database using
		/// *DataAccess_Insert, *DataAccess_Update, or *DataAccess_Delete
		/// All simple types are passed as parameters.
		/// </summary>
		public override void Update()
		{
			//if we are unchanged then don't update
			if (_dataRowState == System.Data.DataRowState.Unchanged)
				return;

			// The command borrows the connection's active connection and transaction, so this
			// write joins whatever transaction is open on _serverConnection.
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;
			
			// Insert and update validate before any parameters are added, so a validation failure
			// throws before anything reaches the database. Delete skips validation.
			if (_dataRowState == System.Data.DataRowState.Added) //insert
			{
				ValidateField();
				///<summary>
				/// stored procedure name: rsgetconfig_Insert
				///</summary>
				cmd.CommandText = "rsgetconfig_Insert";
				// InitAddParameters also adds a BigInt return value parameter, but Update never
				// reads it after execution.
				InitAddParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Modified) //update
			{
				ValidateField();
				///<summary>
				/// stored procedure name: rsgetconfig_Update
				///</summary>
				cmd.CommandText = "rsgetconfig_Update";
				InitUpdateParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Deleted) //delete
			{
				///<summary>
				/// stored procedure name: rsgetconfig_DeleteByDbKey
				///</summary>
				cmd.CommandText = "rsgetconfig_DeleteByDbKey";
				// Only SiteID is sent, so the delete procedure receives the current SiteID value.
				InitDeleteParameters(cmd);
			}

			// The state goes back to Unchanged only after ExecuteNonQuery returns. If the call
			// throws, the earlier state is kept and Update can be retried.
			cmd.ExecuteNonQuery();
			//Now that we have updated the database we are in sync, 
			//so we are unchanged
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		#endregion //Update

		#region DataField Collection Methods
		/// <summary>
		/// Method added to the OnAddingDataFieldToCollection.
		/// This is the chokepoint when adding fields to the collection regardless 
		/// of who is adding or where it is being added from.
		/// </summary>
		/// <param name="field">
		/// The field to add to the collection.
		/// </param>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			// Because the method is virtual, a subclass can intercept each field as it is
			// registered. The order of _fields follows the call order in
			// InitializeDataFieldCollection.
			_fields.Add(field);
		}

        /// <summary>
        /// Method called by the constructures which controls which fields are added to the collection
        /// </summary>
        protected void InitializeDataFieldCollection()
        {
            // This runs from the constructor, so an override of OnAddingDataFieldToCollection in a
            // derived class executes before that derived class's constructor body has run.
            OnAddingDataFieldToCollection(_siteID);
            OnAddingDataFieldToCollection(_retailStartDate);
            OnAddingDataFieldToCollection(_franchiseStartDate);
            OnAddingDataFieldToCollection(_isLocal);
            OnAddingDataFieldToCollection(_splitTenders);
            OnAddingDataFieldToCollection(_rSODBCConnString);
            OnAddingDataFieldToCollection(_rSODBCScriptFilesPath);
            OnAddingDataFieldToCollection(_getDelayInDays);
        }
		#endregion //DataField Collection Methods

		#region Private and protected Methods
        /// <summary>
        /// Collects every failure instead of stopping at the first, then throws a single
        /// AvValidationException that names the table and carries the list. A non-nullable string
        /// that is blank gives a missing-data entry, a non-nullable date at the minimum gives an
        /// invalid-data entry, and a string longer than its MaxLength gives an overflow entry; a
        /// MaxLength of -1 means no limit.
        /// </summary>
        protected virtual void ValidateField()
        {
            bool throwException = false;

            List<AvDataException> exceptionList = new List<AvDataException>();
            foreach (DataField field in _fields)
            {
                //verify data for add and update
                if (!field.Nullable)
                {
                    if (field.DataType == typeof(System.String))
                    {
                        // Trim makes a whitespace-only SiteID such as "   " count as missing.
                        // Convert.ToString of null yields an empty string, so a null value counts
                        // as missing too.
                        if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
                            throwException = true;
                            exceptionList.Add(new AvMissingDataException(field));
                        }
                    }
                    if (field.DataType == typeof(System.DateTime))
                    {
                        // For example, a new object whose RetailStartDate and FranchiseStartDate
                        // were never set still holds MyDateTime.MinValue from SetDefaults, so an
                        // insert fails with two AvInvalidDataException entries.
                        if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
                            throwException = true;
                            exceptionList.Add(new AvInvalidDataException(field));
                        }
                    }
                }
                if (field.DataType == typeof(System.String))
                {
                    // This length check applies to every string field, nullable or not. For
                    // example, SiteID has MaxLength 10, so "ABCDEFGHIJK" (11 characters) adds an
                    // overflow entry even though it passes the blank check.
                    if (field.MaxLength != -1)
                    {
                        if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                        {
                            throwException = true;
                            exceptionList.Add(new AvDataOverflowException(field));
                        }
                    }
                }

            }
            if (throwException)
                throw new AvValidationException("Update", TABLE_NAME, exceptionList);

        }

		///<summary>
		/// Sets the default values into each DataField
		///</summary>
		private void SetDefaults()
		{
				// Each original value is set equal to its current value, so a new object starts
				// with no field differing from its original.
				_siteID.CurrentValue = string.Empty;
				_siteID.OriginalValue = _siteID.CurrentValue;
				_siteID.Nullable = false;
				// The limit of 10 matches the VarChar size used for SiteID in every parameter
				// method, so validation rejects an over-long key before it reaches the command.
				_siteID.MaxLength = 10;
				_retailStartDate.CurrentValue = MyDateTime.MinValue;
				_retailStartDate.OriginalValue = _retailStartDate.CurrentValue;
				_retailStartDate.Nullable = false;
				_franchiseStartDate.CurrentValue = MyDateTime.MinValue;
				_franchiseStartDate.OriginalValue = _franchiseStartDate.CurrentValue;
				_franchiseStartDate.Nullable = false;
				_isLocal.CurrentValue = false;
				_isLocal.OriginalValue = _isLocal.CurrentValue;
				_isLocal.Nullable = false;
				_splitTenders.CurrentValue = false;
				_splitTenders.OriginalValue = _splitTenders.CurrentValue;
				_splitTenders.Nullable = false;
				_rSODBCConnString.CurrentValue = string.Empty;
				_rSODBCConnString.OriginalValue = _rSODBCConnString.CurrentValue;
				// The limit of 255 matches the VarChar size these two fields get in
				// InitAddParameters and InitUpdateParameters.
				_rSODBCConnString.MaxLength = 255;
				_rSODBCScriptFilesPath.CurrentValue = string.Empty;
				_rSODBCScriptFilesPath.OriginalValue = _rSODBCScriptFilesPath.CurrentValue;
				_rSODBCScriptFilesPath.MaxLength = 255;
				_getDelayInDays.CurrentValue = System.Convert.ToInt32(0);
				_getDelayInDays.OriginalValue = _getDelayInDays.CurrentValue;
		}

		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			// Parameters take CurrentValue as stored, without conversion. Values that pass
			// ValidateField fit the declared VarChar sizes.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_RETAILSTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_ISLOCAL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
			cmd.Parameters.Add(FIELD_SPLITTENDERS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_SPLITTENDERS].Value = _splitTenders.CurrentValue;
			cmd.Parameters.Add(FIELD_RSODBCCONNSTRING, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_RSODBCCONNSTRING].Value = _rSODBCConnString.CurrentValue;
			cmd.Parameters.Add(FIELD_RSODBCSCRIPTFILESPATH, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_RSODBCSCRIPTFILESPATH].Value = _rSODBCScriptFilesPath.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDELAYINDAYS, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_GETDELAYINDAYS].Value = _getDelayInDays.CurrentValue;
			// Only the insert path adds this return value parameter. The update and delete
			// parameter lists have none.
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction =  System.Data.ParameterDirection.ReturnValue;
		}

		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// Only current values are sent; OriginalValue is never passed, so if SiteID was
			// changed, the update procedure receives the new SiteID.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_RETAILSTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_ISLOCAL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
			cmd.Parameters.Add(FIELD_SPLITTENDERS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_SPLITTENDERS].Value = _splitTenders.CurrentValue;
			cmd.Parameters.Add(FIELD_RSODBCCONNSTRING, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_RSODBCCONNSTRING].Value = _rSODBCConnString.CurrentValue;
			cmd.Parameters.Add(FIELD_RSODBCSCRIPTFILESPATH, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_RSODBCSCRIPTFILESPATH].Value = _rSODBCScriptFilesPath.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDELAYINDAYS, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_GETDELAYINDAYS].Value = _getDelayInDays.CurrentValue;
		}
		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// Delete needs nothing but the SiteID current value, which is the same value the
			// insert and update parameters start with.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
		}
        #endregion //Private and protected Methods

    } // Class
} // Namespace
