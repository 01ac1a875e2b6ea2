/*
 * Maps one row of the CALRIRIAGetConfig table onto eight DataField holders and writes changes back
 * through stored procedures. The constructor registers the fields in the base collection and then
 * gives them defaults. Property setters update a field's CurrentValue, mark it dirty and report
 * Modified through DataStateChanged when the value differs. Populate copies the non-null reader
 * columns into the fields and resets the row state to Unchanged. Update chooses the insert, update
 * or delete procedure from _dataRowState, validates before insert or update, and runs on the
 * server connection's active connection and transaction.
 */
using System;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{

	/// <summary>
	/// This is an Object class that manages transactions for [PersistentCALRIRIAGetConfig] table,
	///  using the Microsoft's SQL Server Data Provider, which connects to your database.
	/// </summary>
	public class PersistentCALRIRIAGetConfig : BaseDataObject
	{
		#region Table and Field Name Constants
		/// <summary>
		/// Bracketed table name, passed to AvValidationException as the table label when validation
		/// fails.
		/// </summary>
		public const string TABLE_NAME = @"[CALRIRIAGetConfig]";
		
		/// <summary>
		/// These column names serve as reader column keys in Populate, as SqlCommand parameter
		/// names and as the field name given to DataStateChanged, so each must match the database
		/// column exactly.
		/// </summary>
		public const string FIELD_DALLARASHOPID = "DALLARAShopID";
		public const string FIELD_APICUSTOMERID = "APICustomerID";
		public const string FIELD_APIKEY = "APIKey";
		public const string FIELD_APISECRET = "APISecret";
		public const string FIELD_STARTDATE = "StartDate";
		public const string FIELD_SHIPTOLOCATIONID = "ShipToLocationID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_GOBACKDAYS = "GoBackDays";
		#endregion

		#region Data Field declaration
		/// <summary>
		/// The third argument is true only for DALLARAShopID and ShopCode, the same two columns
		/// InitDeleteParameters sends to the delete procedure.
		/// </summary>
		protected DataField _dALLARAShopID = new DataField("DALLARAShopID",typeof(System.Int32), true);
		protected DataField _aPICustomerID = new DataField("APICustomerID",typeof(System.String), false);
		protected DataField _aPIKey = new DataField("APIKey",typeof(System.String), false);
		protected DataField _aPISecret = new DataField("APISecret",typeof(System.String), false);
		protected DataField _startDate = new DataField("StartDate",typeof(System.DateTime), false);
		protected DataField _shipToLocationID = new DataField("ShipToLocationID",typeof(System.String), false);
		protected DataField _shopCode = new DataField("ShopCode",typeof(System.String), true);
		protected DataField _goBackDays = new DataField("GoBackDays",typeof(System.Int32), false);
		#endregion

		#region Constructors and Finalizers
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentCALRIRIAGetConfig()
		{
			// Assign DataField collection once only
			this.InitializeDataFieldCollection();
			// SetDefaults runs after the fields are registered and gives each one a non-null
			// value, so getters on a new object return 0, an empty string or MyDateTime.MinValue
			// instead of converting null; it also sets the Nullable and MaxLength values that
			// ValidateField checks.
			this.SetDefaults();
		}
		#endregion
		#region Persistent Properties
				
		public int DALLARAShopID
		{
			get
			{
				return Convert.ToInt32(_dALLARAShopID.CurrentValue);
			}
			set
			{
				// The comparison happens before the assignment, so DataStateChanged fires only on
				// a real change, but IsDirty is set on every assignment; setting 5 when the value
				// is already 5 marks the field dirty without reporting Modified.
				if (Convert.ToInt32(_dALLARAShopID.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_DALLARASHOPID);
			
                _dALLARAShopID.CurrentValue = Convert.ToInt32(value);
                _dALLARAShopID.IsDirty=true;
				
			}
		}
				
		public string APICustomerID
		{
			get
			{
				return Convert.ToString(_aPICustomerID.CurrentValue);
			}
			set
			{
				// A null assignment when the field holds an empty string counts as a change,
				// because "" != null; Convert.ToString(string) then stores null, the getter turns
				// it back into "", and ValidateField reports it as missing data.
				if (Convert.ToString(_aPICustomerID.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_APICUSTOMERID);
			
                _aPICustomerID.CurrentValue = Convert.ToString(value);
                _aPICustomerID.IsDirty=true;
				
			}
		}
				
		public string APIKey
		{
			get
			{
				return Convert.ToString(_aPIKey.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_aPIKey.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_APIKEY);
			
                _aPIKey.CurrentValue = Convert.ToString(value);
                _aPIKey.IsDirty=true;
				
			}
		}
				
		public string APISecret
		{
			get
			{
				return Convert.ToString(_aPISecret.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_aPISecret.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_APISECRET);
			
                _aPISecret.CurrentValue = Convert.ToString(value);
                _aPISecret.IsDirty=true;
				
			}
		}
				
		public System.DateTime StartDate
		{
			get
			{
				return Convert.ToDateTime(_startDate.CurrentValue);
			}
			set
			{
				// The first setter call on a new object compares against MyDateTime.MinValue from
				// SetDefaults, so any other date reports Modified.
				if (Convert.ToDateTime(_startDate.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_STARTDATE);
			
                _startDate.CurrentValue = Convert.ToDateTime(value);
                _startDate.IsDirty=true;
				
			}
		}
				
		public string ShipToLocationID
		{
			get
			{
				return Convert.ToString(_shipToLocationID.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_shipToLocationID.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_SHIPTOLOCATIONID);
			
                _shipToLocationID.CurrentValue = Convert.ToString(value);
                _shipToLocationID.IsDirty=true;
				
			}
		}
				
		public string ShopCode
		{
			get
			{
				return Convert.ToString(_shopCode.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_shopCode.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_SHOPCODE);
			
                _shopCode.CurrentValue = Convert.ToString(value);
                _shopCode.IsDirty=true;
				
			}
		}
				
		public int GoBackDays
		{
			get
			{
				return Convert.ToInt32(_goBackDays.CurrentValue);
			}
			set
			{
				if (Convert.ToInt32(_goBackDays.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_GOBACKDAYS);
			
                _goBackDays.CurrentValue = Convert.ToInt32(value);
                _goBackDays.IsDirty=true;
				
			}
		}
		#endregion

		#region Populate method
		/// <summary>
		/// This method is used to talk to the database and populate this PersistentCALRIRIAGetConfig object.
		/// </summary>
		/// <param name="reader"></param>
		protected override void Populate(SqlDataReader reader)
		{
			// A DBNull column is skipped and the field keeps its earlier value, which on a fresh
			// object is the default from SetDefaults; indexing by name needs the column to be
			// present in the result set.
			if (reader[FIELD_DALLARASHOPID] != System.DBNull.Value)
			{
                // The raw reader value is stored without conversion, and the getters convert it
                // each time it is read.
                this._dALLARAShopID.CurrentValue = reader[FIELD_DALLARASHOPID];
				this._dALLARAShopID.OriginalValue = reader[FIELD_DALLARASHOPID];
			}
			if (reader[FIELD_APICUSTOMERID] != System.DBNull.Value)
			{
                this._aPICustomerID.CurrentValue = reader[FIELD_APICUSTOMERID];
				this._aPICustomerID.OriginalValue = reader[FIELD_APICUSTOMERID];
			}
			if (reader[FIELD_APIKEY] != System.DBNull.Value)
			{
                this._aPIKey.CurrentValue = reader[FIELD_APIKEY];
				this._aPIKey.OriginalValue = reader[FIELD_APIKEY];
			}
			if (reader[FIELD_APISECRET] != System.DBNull.Value)
			{
                this._aPISecret.CurrentValue = reader[FIELD_APISECRET];
				this._aPISecret.OriginalValue = reader[FIELD_APISECRET];
			}
			if (reader[FIELD_STARTDATE] != System.DBNull.Value)
			{
                this._startDate.CurrentValue = reader[FIELD_STARTDATE];
				this._startDate.OriginalValue = reader[FIELD_STARTDATE];
			}
			if (reader[FIELD_SHIPTOLOCATIONID] != System.DBNull.Value)
			{
                this._shipToLocationID.CurrentValue = reader[FIELD_SHIPTOLOCATIONID];
				this._shipToLocationID.OriginalValue = reader[FIELD_SHIPTOLOCATIONID];
			}
			if (reader[FIELD_SHOPCODE] != System.DBNull.Value)
			{
                this._shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				this._shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if (reader[FIELD_GOBACKDAYS] != System.DBNull.Value)
			{
                this._goBackDays.CurrentValue = reader[FIELD_GOBACKDAYS];
				this._goBackDays.OriginalValue = reader[FIELD_GOBACKDAYS];
			}
			// A freshly loaded row has nothing to save, so Update returns early until a setter or
			// the owner changes the state.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		#endregion

		#region Implementation of abstract members of the parent class
		/// <summary> 
		/// This method is used to either Insert, Update or Delete a [PersistentCALRIRIAGetConfig] table    
		/// </summary>
		public override void Update()
		{
			// An unchanged row skips command creation and makes no database round trip.
			if (_dataRowState == System.Data.DataRowState.Unchanged)
				return;
			
			SqlCommand cmd = new SqlCommand();
			// The command uses the server connection's current connection and transaction, so that
			// connection must be open, and the write joins any transaction already in progress.
			cmd.Connection = (SqlConnection) this._serverConnection.ActiveConnection;
			cmd.CommandType = System.Data.CommandType.StoredProcedure;

			cmd.Transaction = this._serverConnection.ActiveTransaction;
			if (_dataRowState == System.Data.DataRowState.Added) 
			{
				// Validation throws before the procedure is chosen, so nothing is sent and
				// _dataRowState stays Added.
				this.ValidateField(); 
				cmd.CommandText = @"calririagetconfig_Insert";
				this.InitAddParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Modified) 
			{
				this.ValidateField(); 
				cmd.CommandText = @"calririagetconfig_Update";
				this.InitUpdateParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Deleted)
			{
				// Deletes skip validation and send only the two key columns.
				cmd.CommandText = @"calririagetconfig_DeleteByDbKey";
				this.InitDeleteParameters(cmd);
			}

			// If ExecuteNonQuery throws, the next line does not run, so the row keeps its Added,
			// Modified or Deleted state and another Update call sends it again.
			cmd.ExecuteNonQuery();
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		#endregion

		#region Abstract Methods Implementations
		/// <summary>
		/// Adds a field to the collection of all fields in this table
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			// _fields is the base collection that ValidateField loops over.
			base._fields.Add(field);
		}
				
		/// <summary>
		/// This methods is called in the constructor to initialize the collection of field objects in this table.
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			// Registration order sets the order in which ValidateField checks the fields and
			// collects their exceptions.
			this.OnAddingDataFieldToCollection(this._dALLARAShopID);
			this.OnAddingDataFieldToCollection(this._aPICustomerID);
			this.OnAddingDataFieldToCollection(this._aPIKey);
			this.OnAddingDataFieldToCollection(this._aPISecret);
			this.OnAddingDataFieldToCollection(this._startDate);
			this.OnAddingDataFieldToCollection(this._shipToLocationID);
			this.OnAddingDataFieldToCollection(this._shopCode);
			this.OnAddingDataFieldToCollection(this._goBackDays);
		}

		/// <summary>
		/// Virtual method that validates mandatory fields
		/// This method gets called only when we need to insert or update a record.
		/// </summary>
		protected virtual void ValidateField()
		{
			// All failures are gathered before any exception is thrown, so one
			// AvValidationException reports every bad field.
			bool anyErrors = false;
			System.Collections.Generic.List<AvDataException> exceptionHolder = new System.Collections.Generic.List<AvDataException>();

			foreach(DataField field in this._fields) 
			{
				// Only string and DateTime fields are checked for missing values; an int field
				// such as GoBackDays left at 0 passes.
				if (!field.Nullable) 
				{
					if (field.DataType == typeof(System.String)) 
					{
						// Whitespace-only values count as missing, since "   ".Trim() gives an
						// empty string.
						if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty) 
						{
							anyErrors = true;
							exceptionHolder.Add(new AvMissingDataException(field));
						}
					} 
					else if (field.DataType == typeof(DateTime)) 
					{
						// StartDate starts at MyDateTime.MinValue in SetDefaults, so it fails here
						// until a real date is set or loaded.
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue)) 
						{
							anyErrors = true;
							exceptionHolder.Add(new AvInvalidDataException(field));
						}
					}
				}
				// Check if data overflow or not
				if (field.DataType == typeof(System.String)) 
				{
					// A MaxLength of -1 turns off the length check; the overflow check applies to
					// nullable string fields as well.
					if (field.MaxLength != -1) 
					{
						// The length is measured before trimming; a ShopCode of "ABCDEFG" has 7
						// characters against a limit of 6 and adds an AvDataOverflowException.
						if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength) 
						{
							anyErrors = true;
							exceptionHolder.Add(new AvDataOverflowException(field));
						}
					}
				}
			} // End For each Loop

			if (anyErrors)
			{
				// The "Update" label is used for both insert and update failures.
				throw new AvValidationException("Update", TABLE_NAME, exceptionHolder);
			}
		}
						
		/// <summary>
		/// Set Default values to some variables in the constructor
		/// </summary>
		private void SetDefaults()
		{
			// OriginalValue is set to the same default, so a new object starts with the two values
			// equal.
			this._dALLARAShopID.CurrentValue = Convert.ToInt32(0);
			this._dALLARAShopID.OriginalValue = this._dALLARAShopID.CurrentValue;
			this._dALLARAShopID.Nullable = false;

			this._aPICustomerID.CurrentValue = string.Empty;
			this._aPICustomerID.OriginalValue = this._aPICustomerID.CurrentValue;
			this._aPICustomerID.Nullable = false;
			// Each MaxLength matches the VarChar size in the parameter methods (50, 255, 255, 50,
			// 6), so a value that passes validation fits its parameter.
			this._aPICustomerID.MaxLength = 50;

			this._aPIKey.CurrentValue = string.Empty;
			this._aPIKey.OriginalValue = this._aPIKey.CurrentValue;
			this._aPIKey.Nullable = false;
			this._aPIKey.MaxLength = 255;

			this._aPISecret.CurrentValue = string.Empty;
			this._aPISecret.OriginalValue = this._aPISecret.CurrentValue;
			this._aPISecret.Nullable = false;
			this._aPISecret.MaxLength = 255;

			// MyDateTime.MinValue marks an unset date, and ValidateField rejects it.
			this._startDate.CurrentValue = MyDateTime.MinValue;
			this._startDate.OriginalValue = this._startDate.CurrentValue;
			this._startDate.Nullable = false;

			this._shipToLocationID.CurrentValue = string.Empty;
			this._shipToLocationID.OriginalValue = this._shipToLocationID.CurrentValue;
			this._shipToLocationID.Nullable = false;
			this._shipToLocationID.MaxLength = 50;

			this._shopCode.CurrentValue = string.Empty;
			this._shopCode.OriginalValue = this._shopCode.CurrentValue;
			this._shopCode.Nullable = false;
			this._shopCode.MaxLength = 6;

			this._goBackDays.CurrentValue = Convert.ToInt32(0);
			this._goBackDays.OriginalValue = this._goBackDays.CurrentValue;
			this._goBackDays.Nullable = false;
		}
		#endregion

		#region Insert / Update / Delete Parameter Methods
		private void InitAddParameters(SqlCommand cmd)
		{
		
			// Values are sent as stored in CurrentValue, which after Populate is the raw reader
			// object and after a setter is the converted value.
			cmd.Parameters.Add(FIELD_DALLARASHOPID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APICUSTOMERID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_APICUSTOMERID].Value = _aPICustomerID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APIKEY, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_APIKEY].Value = _aPIKey.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APISECRET, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_APISECRET].Value = _aPISecret.CurrentValue;
			
			cmd.Parameters.Add(FIELD_STARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_STARTDATE].Value = _startDate.CurrentValue;
			
			cmd.Parameters.Add(FIELD_SHIPTOLOCATIONID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_SHIPTOLOCATIONID].Value = _shipToLocationID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			
			cmd.Parameters.Add(FIELD_GOBACKDAYS, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_GOBACKDAYS].Value = _goBackDays.CurrentValue;
			// Only the insert registers a BigInt return-value parameter; it receives the
			// procedure's RETURN value once ExecuteNonQuery completes.
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = System.Data.ParameterDirection.ReturnValue;
		}

		/// <summary>
		/// Sends all eight columns, including both key columns, in the same order and with the same
		/// sizes as the insert, but with no return-value parameter.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
		
			cmd.Parameters.Add(FIELD_DALLARASHOPID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APICUSTOMERID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_APICUSTOMERID].Value = _aPICustomerID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APIKEY, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_APIKEY].Value = _aPIKey.CurrentValue;
			
			cmd.Parameters.Add(FIELD_APISECRET, System.Data.SqlDbType.VarChar, 255);
			cmd.Parameters[FIELD_APISECRET].Value = _aPISecret.CurrentValue;
			
			cmd.Parameters.Add(FIELD_STARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_STARTDATE].Value = _startDate.CurrentValue;
			
			cmd.Parameters.Add(FIELD_SHIPTOLOCATIONID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_SHIPTOLOCATIONID].Value = _shipToLocationID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			
			cmd.Parameters.Add(FIELD_GOBACKDAYS, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_GOBACKDAYS].Value = _goBackDays.CurrentValue;
		}

		/// <summary>
		/// Sends only DALLARAShopID and ShopCode, the same pair the collection's Delete(int,
		/// string) passes to calririagetconfig_DeleteByDbKey.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
		
			cmd.Parameters.Add(FIELD_DALLARASHOPID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
		}
		#endregion
	} // End of the class
} // End of the namespace
