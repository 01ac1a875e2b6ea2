/*
 * Maps one RSGetLog row to an object with eight typed fields, each backed by a DataField that
 * holds a current and an original value. SetDefaults fills in starting values, Populate copies a
 * reader row in, and the property setters record edits through DataStateChanged. Update picks the
 * insert, update or delete procedure from the row state, validates first for insert and update,
 * and after an insert reads the new key back from the procedure's return value. The MaxLength
 * values in SetDefaults match the VarChar sizes in the parameter builders, so change both
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentRSGetLog : BaseDataObject
    {
    	/// <summary>
    	/// All eight fields are registered in _fields, which is the list ValidateField walks, and
    	/// then given their starting values.
    	/// </summary>
    	public PersistentRSGetLog()
		{
    		InitializeDataFieldCollection();
			SetDefaults();
    	}
		
        #region Attributes

		public const string TABLE_NAME = "[RSGetLog]";
		public const string FIELD_RSGETLOGID = "RSGetLogID";
		public const string FIELD_GETSITEID = "GetSiteID";
		public const string FIELD_GETDATE = "GetDate";
		public const string FIELD_GETMODULE = "GetModule";
		public const string FIELD_GETREFERENCE = "GetReference";
		public const string FIELD_GETRESPONSE = "GetResponse";
		public const string FIELD_GETSUCCESS = "GetSuccess";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";
		
		/// <summary>
		/// The third constructor argument is true only for the key field.
		/// </summary>
		protected DataField _rSGetLogID = new DataField("RSGetLogID", typeof(System.Int64), true);
		protected DataField _getSiteID = new DataField("GetSiteID", typeof(System.String), false);
		protected DataField _getDate = new DataField("GetDate", typeof(System.DateTime), false);
		protected DataField _getModule = new DataField("GetModule", typeof(System.String), false);
		protected DataField _getReference = new DataField("GetReference", typeof(System.String), false);
		protected DataField _getResponse = new DataField("GetResponse", typeof(System.String), false);
		protected DataField _getSuccess = new DataField("GetSuccess", typeof(System.Boolean), false);
		protected DataField _recordTimeStamp = new DataField("RecordTimeStamp", typeof(System.DateTime), false);

		public System.Int64 RSGetLogID
		{
			get{return Convert.ToInt64(_rSGetLogID.CurrentValue);}
			// Every setter in this class reports Modified to DataStateChanged only when the new
			// value differs from the current one. It still marks the field dirty on every
			// assignment, even when the value is equal.
			set
			{
				if (Convert.ToInt64(_rSGetLogID.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_RSGETLOGID);
				}
				_rSGetLogID.CurrentValue = Convert.ToInt64(value);
				_rSGetLogID.IsDirty = true;
			}
		}
		public System.String GetSiteID
		{
			get{return Convert.ToString(_getSiteID.CurrentValue);}
			set
			{
				if (Convert.ToString(_getSiteID.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETSITEID);
				}
				_getSiteID.CurrentValue = Convert.ToString(value);
				_getSiteID.IsDirty = true;
			}
		}
		public System.DateTime GetDate
		{
			get{return Convert.ToDateTime(_getDate.CurrentValue);}
			set
			{
				if (Convert.ToDateTime(_getDate.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETDATE);
				}
				_getDate.CurrentValue = Convert.ToDateTime(value);
				_getDate.IsDirty = true;
			}
		}
		public System.String GetModule
		{
			get{return Convert.ToString(_getModule.CurrentValue);}
			set
			{
				if (Convert.ToString(_getModule.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETMODULE);
				}
				_getModule.CurrentValue = Convert.ToString(value);
				_getModule.IsDirty = true;
			}
		}
		public System.String GetReference
		{
			get{return Convert.ToString(_getReference.CurrentValue);}
			set
			{
				if (Convert.ToString(_getReference.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETREFERENCE);
				}
				_getReference.CurrentValue = Convert.ToString(value);
				_getReference.IsDirty = true;
			}
		}
		public System.String GetResponse
		{
			get{return Convert.ToString(_getResponse.CurrentValue);}
			set
			{
				if (Convert.ToString(_getResponse.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETRESPONSE);
				}
				_getResponse.CurrentValue = Convert.ToString(value);
				_getResponse.IsDirty = true;
			}
		}
		public System.Boolean GetSuccess
		{
			get{return Convert.ToBoolean(_getSuccess.CurrentValue);}
			set
			{
				if (Convert.ToBoolean(_getSuccess.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_GETSUCCESS);
				}
				_getSuccess.CurrentValue = Convert.ToBoolean(value);
				_getSuccess.IsDirty = true;
			}
		}
		public System.DateTime RecordTimeStamp
		{
			get{return Convert.ToDateTime(_recordTimeStamp.CurrentValue);}
			set
			{
				if (Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
				}
				_recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
				_recordTimeStamp.IsDirty = true;
			}
		}

        #endregion

        #region IPersistentObject Members
		
        /// <summary>
        /// Columns holding DBNull leave their field at its prior value, normally the default from
        /// SetDefaults. Other columns set both the current and the original value, so the loaded
        /// values count as unedited.
        /// </summary>
        protected override void Populate(System.Data.SqlClient.SqlDataReader reader)
        {
            if (reader[FIELD_RSGETLOGID] != DBNull.Value)
            { 
            	_rSGetLogID.CurrentValue = reader[FIELD_RSGETLOGID];
            	_rSGetLogID.OriginalValue = reader[FIELD_RSGETLOGID];
            }
            if (reader[FIELD_GETSITEID] != DBNull.Value)
            { 
            	_getSiteID.CurrentValue = reader[FIELD_GETSITEID];
            	_getSiteID.OriginalValue = reader[FIELD_GETSITEID];
            }
            if (reader[FIELD_GETDATE] != DBNull.Value)
            { 
            	_getDate.CurrentValue = reader[FIELD_GETDATE];
            	_getDate.OriginalValue = reader[FIELD_GETDATE];
            }
            if (reader[FIELD_GETMODULE] != DBNull.Value)
            { 
            	_getModule.CurrentValue = reader[FIELD_GETMODULE];
            	_getModule.OriginalValue = reader[FIELD_GETMODULE];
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
            // Populate writes the fields directly rather than through the setters, so no change is
            // reported while loading; this line marks the row Unchanged.
            _dataRowState = DataRowState.Unchanged;
        }

        /// <summary>
        /// Sends one stored-procedure call that matches the row state, on the connection's active
        /// connection and inside its active transaction. An Unchanged row returns without touching
        /// the database.
        /// </summary>
        public override void Update()
        {
            if (_dataRowState == DataRowState.Unchanged)
            {
                return;
            }

            SqlCommand cmd = new SqlCommand();
            cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Transaction = _serverConnection.ActiveTransaction;
            
            if(_dataRowState == DataRowState.Added)
            {
            	// Validation runs only for insert and update, before any parameters are built; a
            	// failure throws and nothing is sent. Delete skips validation because it needs
            	// only the key.
            	ValidateField();
                cmd.CommandText = "rsgetlog_Insert";
                InitAddParameters(cmd);
            }
            else if(_dataRowState == DataRowState.Modified)
            {
            	ValidateField();
                cmd.CommandText = "rsgetlog_Update";
                InitUpdateParameters(cmd);
            }
            else if(_dataRowState == DataRowState.Deleted)
            {
    			cmd.CommandText = "rsgetlog_DeleteByDbKey";
            	InitDeleteParameters(cmd);
            }
                       
            cmd.ExecuteNonQuery();

            // The insert procedure returns the new key. For example, a return of 1042 sets
            // RSGetLogID to 1042 as both the current and the original value, so later updates and
            // deletes address that row.
            if (_dataRowState == DataRowState.Added)
            {
            	_rSGetLogID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
            	_rSGetLogID.OriginalValue = _rSGetLogID.CurrentValue;
            }

            // This is reached only when ExecuteNonQuery did not throw. If it throws, the row keeps
            // its Added, Modified or Deleted state.
            _dataRowState = DataRowState.Unchanged;
        }
        #endregion

		#region Misc
		
		/// <summary>
		/// Virtual, so a subclass can intercept each field as it is registered; the base version
		/// simply appends the field to _fields.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}
		
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_rSGetLogID);
			OnAddingDataFieldToCollection(_getSiteID);
			OnAddingDataFieldToCollection(_getDate);
			OnAddingDataFieldToCollection(_getModule);
			OnAddingDataFieldToCollection(_getReference);
			OnAddingDataFieldToCollection(_getResponse);
			OnAddingDataFieldToCollection(_getSuccess);
			OnAddingDataFieldToCollection(_recordTimeStamp);
		}
		
		/// <summary>
		/// Checks each registered field. A non-nullable string that is empty after trimming is
		/// reported as missing, and a non-nullable DateTime at the minimum value is reported as
		/// invalid. The Int64 key and the Boolean field pass through both checks untouched.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool validationError = false;
			List<AvDataException> exceptionList = new List<AvDataException>();
			foreach (var field in _fields)
			{
				if (field.Nullable == false)
				{
					if (field.DataType == typeof(String))
					{
						if (System.Convert.ToString(field.CurrentValue).Trim() == String.Empty)
						{
							validationError = true;
							exceptionList.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							validationError = true;
							exceptionList.Add(new AvInvalidDataException(field));
						}
					}
				}
				// The length check applies to every string field, nullable or not, and is skipped
				// when MaxLength is -1. For example, a 25-character GetModule exceeds its limit of
				// 20 and adds an AvDataOverflowException.
				if (field.DataType == typeof(String) && field.MaxLength != -1 &&
				    System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
				{
					validationError = true;
					exceptionList.Add(new AvDataOverflowException(field));
				}
			}
			// Problems are gathered first, so a single AvValidationException lists every failing
			// field rather than only the first.
			if (validationError)
			{
				throw new AvValidationException("Update", TABLE_NAME, exceptionList);
			}
		}

		/// <summary>
		/// String fields start empty, which fails the non-nullable check, so site, module and
		/// response must be set before saving. GetDate starts at MyDateTime.MinValue, the value the
		/// DateTime check tests with MyDateTime.IsMinValue.
		/// </summary>
		private void SetDefaults()
		{
			_rSGetLogID.CurrentValue = Convert.ToInt64(0);
			_rSGetLogID.OriginalValue = _rSGetLogID.CurrentValue;
			_rSGetLogID.Nullable = false;
			_rSGetLogID.IsIdentity = true;
			_getSiteID.CurrentValue = string.Empty;
			_getSiteID.OriginalValue = _getSiteID.CurrentValue;
			_getSiteID.Nullable = false;
			_getSiteID.MaxLength = 10;
			_getDate.CurrentValue = MyDateTime.MinValue;
			_getDate.OriginalValue = _getDate.CurrentValue;
			_getDate.Nullable = false;
			_getModule.CurrentValue = string.Empty;
			_getModule.OriginalValue = _getModule.CurrentValue;
			_getModule.Nullable = false;
			_getModule.MaxLength = 20;
			// GetReference gets no Nullable setting here and keeps whatever DataField's
			// constructor gave it.
			_getReference.CurrentValue = string.Empty;
			_getReference.OriginalValue = _getReference.CurrentValue;
			_getReference.MaxLength = 60;
			_getResponse.CurrentValue = string.Empty;
			_getResponse.OriginalValue = _getResponse.CurrentValue;
			_getResponse.Nullable = false;
			_getResponse.MaxLength = 2000;
			_getSuccess.CurrentValue = false;
			_getSuccess.OriginalValue = _getSuccess.CurrentValue;
			_getSuccess.Nullable = false;
			// The timestamp defaults to the moment the object is constructed, so it passes the
			// DateTime check without being set.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable = false;
		}
		
		/// <summary>
		/// The key is not sent because it comes back through the ReturnValue parameter declared
		/// last, which Update reads after the call.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_GETSITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE, System.Data.SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, System.Data.SqlDbType.DateTime);
			// The insert sends the current time here, not the value held in _recordTimeStamp.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = System.Data.ParameterDirection.ReturnValue;
		}
		
		/// <summary>
		/// Sends the key plus the six editable columns; RecordTimeStamp is not passed to the update
		/// procedure.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_RSGETLOGID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_RSGETLOGID].Value = _rSGetLogID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE, System.Data.SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
		}
		
		/// <summary>
		/// A delete needs only the key, taken from the current value that Populate or an insert
		/// set.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_RSGETLOGID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_RSGETLOGID].Value = _rSGetLogID.CurrentValue;
		}

		#endregion
    }
}
