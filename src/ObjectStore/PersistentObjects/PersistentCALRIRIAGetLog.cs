/*
 * Maps one row of the CALRIRIAGetLog table to an object whose column values live in DataField
 * slots that record a current and an original value. Populate fills those slots from a
 * SqlDataReader and marks the row Unchanged, while the property setters flag the row Modified when
 * a value changes. Update then picks an insert, update or delete stored procedure from the row
 * state and runs it on the shared connection and transaction. Before an insert or update,
 * ValidateField checks every registered field against its nullability and maximum length. The
 * companion generic collection loads rows by stored procedure or by a plain select, and stamps new
 * entries as Added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	#region Persistent Object
	/// <summary>
	/// PersistentCALRIRIAGetLog .
	///  Object mapping to the database table [CALRIRIAGetLog].
	/// </summary>	
	public class PersistentCALRIRIAGetLog : BaseDataObject
	{
		#region - Constructors -
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentCALRIRIAGetLog()
			: base()
		{			
			// Registers the field objects in _fields so that ValidateField can walk them;
			// SetDefaults then gives each one its starting value, nullability and length limit.
			InitializeDataFieldCollection();
			SetDefaults();
		}		

		#endregion - Constructors -

        #region - Business Properties and Methods -
        /// <summary>
        /// CALRIRIAGetLogID in the table [CALRIRIAGetLog].
        /// </summary>
        public Int64 CALRIRIAGetLogID
        {
            get { return Convert.ToInt64(_cALRIRIAGetLogID.CurrentValue); }
            set
            {
                // The row is reported as Modified only when the new value differs from the stored
                // one, but the field is still flagged dirty below even when the value is the same.
                if (Convert.ToInt64(_cALRIRIAGetLogID.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_CALRIRIAGETLOGID);
                _cALRIRIAGetLogID.CurrentValue = Convert.ToInt64(value);
                _cALRIRIAGetLogID.IsDirty = true;
            }
        }

        /// <summary>
        /// DALLARAShopID in the table [CALRIRIAGetLog].
        /// </summary>
        public Int32 DALLARAShopID
        {
            get { return Convert.ToInt32(_dALLARAShopID.CurrentValue); }
            set
            {
                if (Convert.ToInt32(_dALLARAShopID.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_DALLARASHOPID);
                _dALLARAShopID.CurrentValue = Convert.ToInt32(value);
                _dALLARAShopID.IsDirty = true;
            }
        }

        /// <summary>
        /// GetDate in the table [CALRIRIAGetLog].
        /// </summary>
        public DateTime GetDate
        {
            // A new object holds MyDateTime.MinValue here until a value is assigned, and
            // ValidateField rejects that value because this field is not nullable.
            get { return Convert.ToDateTime(_getDate.CurrentValue); }
            set
            {
                if (Convert.ToDateTime(_getDate.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_GETDATE);
                _getDate.CurrentValue = Convert.ToDateTime(value);
                _getDate.IsDirty = true;
            }
        }

        /// <summary>
        /// GetReference in the table [CALRIRIAGetLog].
        /// </summary>
        public string GetReference
        {
            get { return Convert.ToString(_getReference.CurrentValue); }
            set
            {
                if (Convert.ToString(_getReference.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_GETREFERENCE);
                _getReference.CurrentValue = Convert.ToString(value);
                _getReference.IsDirty = true;
            }
        }

        /// <summary>
        /// GetResponse in the table [CALRIRIAGetLog].
        /// </summary>
        public string GetResponse
        {
            get { return Convert.ToString(_getResponse.CurrentValue); }
            set
            {
                if (Convert.ToString(_getResponse.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_GETRESPONSE);
                _getResponse.CurrentValue = Convert.ToString(value);
                _getResponse.IsDirty = true;
            }
        }

        /// <summary>
        /// GetSuccess in the table [CALRIRIAGetLog].
        /// </summary>
        public Boolean GetSuccess
        {
            get { return Convert.ToBoolean(_getSuccess.CurrentValue); }
            set
            {
                if (Convert.ToBoolean(_getSuccess.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_GETSUCCESS);
                _getSuccess.CurrentValue = Convert.ToBoolean(value);
                _getSuccess.IsDirty = true;
            }
        }

        /// <summary>
        /// RecordTimeStamp in the table [CALRIRIAGetLog].
        /// </summary>
        public System.DateTime RecordTimeStamp
        {
            get { return Convert.ToDateTime(_recordTimeStamp.CurrentValue); }
            set
            {
                if (Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
                _recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
                _recordTimeStamp.IsDirty = true;
            }
        }

        /// <summary>
        /// ShopCode in the table [CALRIRIAGetLog].
        /// </summary>
        public string ShopCode
        {
            get { return Convert.ToString(_shopCode.CurrentValue); }
            set
            {
                if (Convert.ToString(_shopCode.CurrentValue) != value)
                    DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
                _shopCode.CurrentValue = Convert.ToString(value);
                _shopCode.IsDirty = true;
            }
        }



        #endregion - Business Properties and Methods -

        #region - Public Methods -
        /// <summary>
        /// Populate the data from the data reader
        /// </summary>
        /// <param name="reader">Sql Data reader</param>
        protected override void Populate(SqlDataReader reader)
        {
            // A column that comes back as DBNull is skipped, so that field keeps its default from
            // SetDefaults instead of being cleared. Both the current and the original value are
            // set, so a freshly read field carries no pending change.
            if (reader[FIELD_CALRIRIAGETLOGID] != DBNull.Value)
            {
                _cALRIRIAGetLogID.CurrentValue = reader[FIELD_CALRIRIAGETLOGID];
                _cALRIRIAGetLogID.OriginalValue = reader[FIELD_CALRIRIAGETLOGID];
            }
            if (reader[FIELD_DALLARASHOPID] != DBNull.Value)
            {
                _dALLARAShopID.CurrentValue = reader[FIELD_DALLARASHOPID];
                _dALLARAShopID.OriginalValue = reader[FIELD_DALLARASHOPID];
            }
            if (reader[FIELD_GETDATE] != DBNull.Value)
            {
                _getDate.CurrentValue = reader[FIELD_GETDATE];
                _getDate.OriginalValue = reader[FIELD_GETDATE];
            }
            if (reader[FIELD_GETREFERENCE] != DBNull.Value)
            {
                _getReference.CurrentValue = reader[FIELD_GETREFERENCE];
                _getReference.OriginalValue = reader[FIELD_GETREFERENCE];
            }
            if (reader[FIELD_GETRESPONSE] != DBNull.Value)
            {
                _getResponse.CurrentValue = reader[FIELD_GETRESPONSE];
                _getResponse.OriginalValue = reader[FIELD_GETRESPONSE];
            }
            if (reader[FIELD_GETSUCCESS] != DBNull.Value)
            {
                _getSuccess.CurrentValue = reader[FIELD_GETSUCCESS];
                _getSuccess.OriginalValue = reader[FIELD_GETSUCCESS];
            }
            if (reader[FIELD_RECORDTIMESTAMP] != DBNull.Value)
            {
                _recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
                _recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
            }
            if (reader[FIELD_SHOPCODE] != DBNull.Value)
            {
                _shopCode.CurrentValue = reader[FIELD_SHOPCODE];
                _shopCode.OriginalValue = reader[FIELD_SHOPCODE];
            }
            // Marks the loaded row as clean, so an Update call right after loading makes no
            // database call.
            _dataRowState = DataRowState.Unchanged;
        }

		/// <summary>
		/// Persist the data back to the data source.
		/// </summary>
		public override void Update()
		{
			// A clean row returns before any command is built, so no database round trip happens.
			if(_dataRowState == DataRowState.Unchanged)
				return;

			SqlCommand cmd = new SqlCommand();			
			// Takes the connection and transaction already open on the shared server connection,
			// so this write commits or rolls back together with other work on the same
			// transaction.
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;

			if(_dataRowState == DataRowState.Added)
			{
				// Validation runs before the command is sent and throws AvValidationException if
				// any rule fails, so nothing reaches the database for an invalid insert or update.
				ValidateField();
				cmd.CommandText = "calririagetlog_Insert";
				InitAddParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "calririagetlog_Update";
				InitUpdateParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Deleted)
			{
				// Deletes skip validation and send only the key.
				cmd.CommandText = "calririagetlog_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}

			cmd.ExecuteNonQuery();

			// For an insert, the identity generated by the database comes back through the
			// ReturnValue parameter. It is stored as both the current and the original value, so
			// later updates and deletes target the new row.
			if(_dataRowState == DataRowState.Added)
			{
				_cALRIRIAGetLogID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_cALRIRIAGetLogID.OriginalValue = _cALRIRIAGetLogID.CurrentValue;
			}

            // After any write succeeds, the row is treated as clean again; if ExecuteNonQuery
            // throws, this line is not reached and the state stays as it was.
            _dataRowState = DataRowState.Unchanged;
		}


        #endregion - Public Methods -

		#region - Protected & Private Methods -
		/// <summary>
		/// This method is used to add new data field to the collection. It is defined in
		/// different methods so that it can be override in the derived class at need.
		/// </summary>
		/// <param name="field"></param>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			// Virtual and called from the constructor, so an override in a derived class runs
			// before that class's own constructor body.
			_fields.Add(field);
		}

		/// <summary>
		/// Initialize the fields collection
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_cALRIRIAGetLogID);
			OnAddingDataFieldToCollection(_dALLARAShopID);
			OnAddingDataFieldToCollection(_getDate);
			OnAddingDataFieldToCollection(_getReference);
			OnAddingDataFieldToCollection(_getResponse);
			OnAddingDataFieldToCollection(_getSuccess);
			OnAddingDataFieldToCollection(_recordTimeStamp);
			OnAddingDataFieldToCollection(_shopCode);
		}

		/// <summary>
		/// Validate the data field to ensure that they satisfy some conditions 
		/// e.g. not null or length is not exceeded before saving to the database
		/// </summary>
		/// <exception cref="AvValidationException">
		/// Thrown when one or more validation rules are not met.
		/// </exception>
		protected virtual void ValidateField()
		{
			// Collects every failure instead of stopping at the first one, so the thrown
			// AvValidationException lists all the problems on the row.
			bool bValidationFail = false;
			List<AvDataException> exceptions = new List<AvDataException>();
			foreach(DataField df in _fields)
			{
				if (! df.Nullable)
				{
					if (df.DataType == typeof(System.String)) 
					{
						// A value of only spaces counts as missing: for example, a GetReference of
						// three spaces trims to empty and adds an AvMissingDataException.
						if (System.Convert.ToString(df.CurrentValue).Trim() == string.Empty) 
						{
							bValidationFail = true;
							exceptions.Add(new AvMissingDataException(df));
						}
					}
					else if (df.DataType == typeof(System.DateTime)) 
					{
						// Only string and DateTime fields are checked for missing values; numeric
						// and boolean fields never fail here.
						if (MyDateTime.IsMinValue((DateTime)df.CurrentValue))
						{
							bValidationFail = true;
							exceptions.Add(new AvInvalidDataException(df));;
						}
					}
				}
				
				// The length check applies whether or not the field is nullable, and a MaxLength
				// of -1 means no limit. For example, a 61-character GetReference exceeds 60 and
				// adds an AvDataOverflowException.
				if (df.DataType == typeof(System.String))
				{
					if (df.MaxLength != -1 && System.Convert.ToString(df.CurrentValue).Length > df.MaxLength)
					{
						bValidationFail = true;
						exceptions.Add(new AvDataOverflowException(df));
					}
				}
			}
			if (bValidationFail) 
				throw new AvValidationException("Update", TABLE_NAME, exceptions);
		}


		#region Default values
		private void SetDefaults()
		{
			// Zero stands for a key the database has not assigned yet; IsIdentity marks this as
			// the generated column, which is why InitAddParameters sends no value for it.
			_cALRIRIAGetLogID.CurrentValue 	= Convert.ToInt64("0");
			_cALRIRIAGetLogID.OriginalValue	= _cALRIRIAGetLogID.CurrentValue;
			_cALRIRIAGetLogID.Nullable 		= false;
			_cALRIRIAGetLogID.IsIdentity 		= true;
			_dALLARAShopID.CurrentValue 	= Convert.ToInt32("0");
			_dALLARAShopID.OriginalValue	= _dALLARAShopID.CurrentValue;
			_dALLARAShopID.Nullable 		= false;
			_getDate.CurrentValue 	= MyDateTime.MinValue;
			_getDate.OriginalValue	= _getDate.CurrentValue;
			_getDate.Nullable 		= false;
			_getReference.CurrentValue 	= string.Empty;
			_getReference.OriginalValue	= _getReference.CurrentValue;
			_getReference.Nullable 		= false;
			// These limits of 60, 2000 and 6 match the VarChar sizes used in InitAddParameters and
			// InitUpdateParameters, so a change to one must be made in both places.
			_getReference.MaxLength 		= 60;
			_getResponse.CurrentValue 	= string.Empty;
			_getResponse.OriginalValue	= _getResponse.CurrentValue;
			_getResponse.Nullable 		= false;
			_getResponse.MaxLength 		= 2000;
			_getSuccess.CurrentValue 	= false;
			_getSuccess.OriginalValue	= _getSuccess.CurrentValue;
			_getSuccess.Nullable 		= false;
			// Set to the time the object is constructed; an insert sends a fresh DateTime.Now
			// instead of this value.
			_recordTimeStamp.CurrentValue 	= DateTime.Now;
			_recordTimeStamp.OriginalValue	= _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable 		= false;;
			_shopCode.CurrentValue 	= string.Empty;
			_shopCode.OriginalValue	= _shopCode.CurrentValue;
			_shopCode.MaxLength 		= 6;
		}
		#endregion


		#region InitParameters
		private void InitAddParameters(SqlCommand cmd)
		{
			// The identity column is left out here because the database generates it; Update reads
			// the new key back from ReturnValue after the insert.
			cmd.Parameters.Add(FIELD_DALLARASHOPID, SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;

			cmd.Parameters.Add(FIELD_GETDATE, SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;

			cmd.Parameters.Add(FIELD_GETREFERENCE, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;

			cmd.Parameters.Add(FIELD_GETRESPONSE, SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;

			cmd.Parameters.Add(FIELD_GETSUCCESS, SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;

			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The current time at the moment of the insert is sent, regardless of what the
			// RecordTimeStamp property holds.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			// Binds the stored procedure's return value, which Update converts to Int64 and stores
			// as the new identity.
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// The update sends the key to find the row; RecordTimeStamp is not among the update
			// parameters.
			cmd.Parameters.Add(FIELD_CALRIRIAGETLOGID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_CALRIRIAGETLOGID].Value = _cALRIRIAGetLogID.CurrentValue;

			cmd.Parameters.Add(FIELD_DALLARASHOPID, SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;

			cmd.Parameters.Add(FIELD_GETDATE, SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;

			cmd.Parameters.Add(FIELD_GETREFERENCE, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;

			cmd.Parameters.Add(FIELD_GETRESPONSE, SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;

			cmd.Parameters.Add(FIELD_GETSUCCESS, SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;

			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			
		}
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// Only the key is sent, so any unsaved changes to other properties are ignored on
			// delete.
			cmd.Parameters.Add(FIELD_CALRIRIAGETLOGID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_CALRIRIAGETLOGID].Value = _cALRIRIAGetLogID.CurrentValue;
		}
		#endregion InitParameters
        #endregion

        #region - Fields -
        public const String TABLE_NAME = "[CALRIRIAGetLog]";
        /// <summary>
        /// These names are used both as reader column names in Populate and as stored procedure
        /// parameter names, so each must match the table column and the procedure parameter
        /// exactly.
        /// </summary>
        public const String FIELD_CALRIRIAGETLOGID = "CALRIRIAGetLogID";
        public const String FIELD_DALLARASHOPID = "DALLARAShopID";
        public const String FIELD_GETDATE = "GetDate";
        public const String FIELD_GETREFERENCE = "GetReference";
        public const String FIELD_GETRESPONSE = "GetResponse";
        public const String FIELD_GETSUCCESS = "GetSuccess";
        public const String FIELD_RECORDTIMESTAMP = "RecordTimeStamp";
        public const String FIELD_SHOPCODE = "ShopCode";
        /// <summary>
        /// Field initializers run before the constructor body, so these objects already exist when
        /// InitializeDataFieldCollection and SetDefaults run.
        /// </summary>
        protected DataField _cALRIRIAGetLogID = new DataField("CALRIRIAGetLogID", typeof(Int64), true);
        protected DataField _dALLARAShopID = new DataField("DALLARAShopID", typeof(Int32), false);
        protected DataField _getDate = new DataField("GetDate", typeof(DateTime), false);
        protected DataField _getReference = new DataField("GetReference", typeof(String), false);
        protected DataField _getResponse = new DataField("GetResponse", typeof(String), false);
        protected DataField _getSuccess = new DataField("GetSuccess", typeof(Boolean), false);
        protected DataField _recordTimeStamp = new DataField("RecordTimeStamp", typeof(DateTime), false);
        protected DataField _shopCode = new DataField("ShopCode", typeof(String), false);
        #endregion - Fields -
    }
	#endregion
}
