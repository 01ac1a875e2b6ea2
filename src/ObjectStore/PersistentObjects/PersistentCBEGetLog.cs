/*
 * Maps one row of the CBEGetLog table to typed properties backed by DataField objects, and writes
 * changes back through stored procedures. The constructor registers every field in the inherited
 * _fields list, then sets defaults, nullability and maximum lengths. Property setters report
 * changes, and Populate loads a reader row and marks the object Unchanged. Update picks insert,
 * update or delete from the current row state, running ValidateField first for inserts and
 * updates, so the limits set in SetDefaults are what gets enforced. After an insert, the identity
 * value returned by the procedure is copied into CBEGetLogID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Advent.Data.Core;
using Advent.Security.Core;
using Advent.Diagnostics.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Summary description for CBEGetLog.
    /// </summary>
    public class PersistentCBEGetLog : BaseDataObject
    {
		/// <summary>
		/// Bracketed table name, passed as the table argument of the exception thrown by
		/// ValidateField.
		/// </summary>
		public const string TABLE_NAME		= "[CBEGetLog]";
		/// <summary>
		/// Each string is used both as the reader column key in Populate and as the
		/// stored-procedure parameter name, so renaming one changes both.
		/// </summary>
		public const string FIELD_CBEGETLOGID     = "CBEGetLogID";
		public const string FIELD_GETSITEID     = "GetSiteID";
		public const string FIELD_GETDATE     = "GetDate";
		public const string FIELD_GETMODULE     = "GetModule";
		public const string FIELD_GETREFERENCE     = "GetReference";
		public const string FIELD_GETRESPONSE     = "GetResponse";
		public const string FIELD_GETSUCCESS     = "GetSuccess";
		public const string FIELD_RECORDTIMESTAMP     = "RecordTimeStamp";
		
		/// <summary>
		/// Each DataField holds a current and an original value plus metadata; nullability and
		/// maximum length are assigned later in SetDefaults, and ValidateField reads them from
		/// there.
		/// </summary>
		protected DataField _cBEGetLogID     = new DataField(FIELD_CBEGETLOGID, typeof(System.Int64), true);
		protected DataField _getSiteID       = new DataField(FIELD_GETSITEID, typeof(string), false);
		protected DataField _getDate         = new DataField(FIELD_GETDATE, typeof(DateTime), false);
		protected DataField _getModule       = new DataField(FIELD_GETMODULE, typeof(string), false);
		protected DataField _getReference    = new DataField(FIELD_GETREFERENCE, typeof(string), false);
		protected DataField _getResponse     = new DataField(FIELD_GETRESPONSE, typeof(string), false);
		protected DataField _getSuccess      = new DataField(FIELD_GETSUCCESS, typeof(bool), false);
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false);
		
		/// <summary>
		/// Registers the fields first, then SetDefaults fills them, so a fresh object reads 0,
		/// empty strings, false, MyDateTime.MinValue for GetDate and the construction time for
		/// RecordTimeStamp.
		/// </summary>
		public PersistentCBEGetLog()
		{
			InitializeDataFieldCollection();
			SetDefaults();
		}
		
		/// <summary>
		/// Identity key: SetDefaults starts it at 0, and Update overwrites it with the procedure's
		/// return value after an insert.
		/// </summary>
		public System.Int64 CBEGetLogID    
		{
            get { return Convert.ToInt64(_cBEGetLogID.CurrentValue); }
            // Setter pattern shared by every property. DataStateChanged is called only when the
            // converted current value differs, but IsDirty is set on every assignment. So
            // assigning the same value marks the field dirty without reporting a state change.
            set	
            {
                if (Convert.ToInt64(_cBEGetLogID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_CBEGETLOGID);
                }
                _cBEGetLogID.CurrentValue = Convert.ToInt64(value);
                _cBEGetLogID.IsDirty = true;
            }
        }
		
		public System.String GetSiteID    
		{
            get { return Convert.ToString(_getSiteID.CurrentValue); }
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
		
		/// <summary>
		/// Starts at MyDateTime.MinValue, which ValidateField rejects for this non-nullable field,
		/// so it must be assigned before a new record is saved.
		/// </summary>
		public System.DateTime GetDate    
		{
            get { return Convert.ToDateTime(_getDate.CurrentValue); }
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
            get { return Convert.ToString(_getModule.CurrentValue); }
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
		
		/// <summary>
		/// SetDefaults never changes this field's Nullable flag, unlike the other string fields, so
		/// whether an empty reference is rejected depends on how the DataField was constructed; the
		/// 60-character limit applies either way.
		/// </summary>
		public System.String GetReference    
		{
            get { return Convert.ToString(_getReference.CurrentValue); }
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
		
		/// <summary>
		/// MaxLength 2000 matches the VarChar(2000) parameter used on both insert and update.
		/// </summary>
		public System.String GetResponse    
		{
            get { return Convert.ToString(_getResponse.CurrentValue); }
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
            get { return Convert.ToBoolean(_getSuccess.CurrentValue); }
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
		
		/// <summary>
		/// A value assigned here is not sent on insert, where the parameter is set to DateTime.Now,
		/// and is not sent on update at all.
		/// </summary>
		public System.DateTime RecordTimeStamp    
		{
            get { return Convert.ToDateTime(_recordTimeStamp.CurrentValue); }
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
		
		/// <summary>
		/// Columns holding DBNull are skipped, so those fields keep their SetDefaults values.
		/// Current and original values are both set, so the loaded row starts with no pending
		/// change.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if (reader[FIELD_CBEGETLOGID] != System.DBNull.Value)
			{
				_cBEGetLogID.CurrentValue = reader[FIELD_CBEGETLOGID];
				_cBEGetLogID.OriginalValue = reader[FIELD_CBEGETLOGID];
			}
			if (reader[FIELD_GETSITEID] != System.DBNull.Value)
			{
				_getSiteID.CurrentValue = reader[FIELD_GETSITEID];
				_getSiteID.OriginalValue = reader[FIELD_GETSITEID];
			}
			if (reader[FIELD_GETDATE] != System.DBNull.Value)
			{
				_getDate.CurrentValue = reader[FIELD_GETDATE];
				_getDate.OriginalValue = reader[FIELD_GETDATE];
			}
			if (reader[FIELD_GETMODULE] != System.DBNull.Value)
			{
				_getModule.CurrentValue = reader[FIELD_GETMODULE];
				_getModule.OriginalValue = reader[FIELD_GETMODULE];
			}
			if (reader[FIELD_GETREFERENCE] != System.DBNull.Value)
			{
				_getReference.CurrentValue = reader[FIELD_GETREFERENCE];
				_getReference.OriginalValue = reader[FIELD_GETREFERENCE];
			}
			if (reader[FIELD_GETRESPONSE] != System.DBNull.Value)
			{
				_getResponse.CurrentValue = reader[FIELD_GETRESPONSE];
				_getResponse.OriginalValue = reader[FIELD_GETRESPONSE];
			}
			if (reader[FIELD_GETSUCCESS] != System.DBNull.Value)
			{
				_getSuccess.CurrentValue = reader[FIELD_GETSUCCESS];
				_getSuccess.OriginalValue = reader[FIELD_GETSUCCESS];
			}
			if (reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			// Marks the object as matching the database, so Update does nothing until a setter
			// reports a change.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Writes pending changes using the server connection's active connection, choosing the
		/// procedure and parameter set from _dataRowState.
		/// </summary>
		public override void Update()
		{
			// Ignore if nothing has changed
			if( _dataRowState == DataRowState.Unchanged) return;
			
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			// Enlists in whatever transaction is active on the server connection, so this write
			// commits or rolls back with it.
			cmd.Transaction = _serverConnection.ActiveTransaction;
			
			if( _dataRowState == DataRowState.Added)
			{
				// Validation throws before any parameters are built, so an invalid object never
				// reaches the database.
				ValidateField();

				cmd.CommandText = "cbegetlog_Insert";
				InitAddParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Modified)
			{
				ValidateField();

				cmd.CommandText = "cbegetlog_Update";
				InitUpdateParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Deleted)
			{
				// Deletes skip validation and send only the key.
				cmd.CommandText = "cbegetlog_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			
			cmd.ExecuteNonQuery();
			// The state is still Added at this point, which is why _dataRowState is reset only
			// afterwards; reversing the two steps would lose the new identity.
			if(_dataRowState == DataRowState.Added)
			{
				// Reads the procedure's return value, declared as BigInt in InitAddParameters.
				// OriginalValue is synced so the new key is not seen as a change.
				_cBEGetLogID.CurrentValue =  Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_cBEGetLogID.OriginalValue = _cBEGetLogID.CurrentValue;
			}
			// Reached only if ExecuteNonQuery did not throw; on failure the state stays as it was,
			// so Update can be called again.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Virtual hook called once per field from the constructor. An override decides which
		/// fields land in _fields, and therefore which ones ValidateField checks. In C#, such an
		/// override runs before the derived class's constructor body.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection( DataField field)
		{
			_fields.Add( field);
		}
	
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_cBEGetLogID);
			OnAddingDataFieldToCollection(_getSiteID);
			OnAddingDataFieldToCollection(_getDate);
			OnAddingDataFieldToCollection(_getModule);
			OnAddingDataFieldToCollection(_getReference);
			OnAddingDataFieldToCollection(_getResponse);
			OnAddingDataFieldToCollection(_getSuccess);
			OnAddingDataFieldToCollection(_recordTimeStamp);
		}
		
		/// <summary>
		/// Collects every problem before throwing a single AvValidationException, so callers see
		/// all bad fields at once. A non-nullable string that is empty after trimming gives
		/// AvMissingDataException. A non-nullable DateTime at MyDateTime's minimum gives
		/// AvInvalidDataException. A string longer than a MaxLength other than -1 gives
		/// AvDataOverflowException. Int64 and bool fields are never checked.
		/// </summary>
		protected virtual void ValidateField()
		{
            bool hasValidationException = false;
            List<AvDataException> dataExceptions = new List<AvDataException>();
      
            foreach (DataField field in _fields)
            {
				if (field.Nullable == false)
				{
					if (field.DataType == typeof(string))
					{
						// Whitespace counts as missing: a GetSiteID of three spaces trims to empty
						// and is reported.
						if (System.Convert.ToString(field.CurrentValue).Trim() == String.Empty)
						{
							hasValidationException = true;
							dataExceptions.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							hasValidationException = true;
							dataExceptions.Add(new AvInvalidDataException(field));
                        }
                    }
                }

                if (field.DataType == typeof(string) && field.MaxLength != -1)
                {
                    // Length is measured without trimming: a 21-character GetModule exceeds its
                    // limit of 20 and is reported, while a 20-character one passes.
                    if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                    {
                        hasValidationException = true;
                        dataExceptions.Add( new AvDataOverflowException(field));
                    }
                }
            }

            if (hasValidationException)
            {
                throw new AvValidationException( "Update", TABLE_NAME, dataExceptions);
            }
        }
        /// <summary>
        /// Sets starting values, nullability and maximum lengths; the lengths match the VarChar
        /// sizes used for the stored-procedure parameters.
        /// </summary>
        private void SetDefaults()
        {
			_cBEGetLogID.CurrentValue = Convert.ToInt64(0);
			_cBEGetLogID.OriginalValue = _cBEGetLogID.CurrentValue;
			_cBEGetLogID.Nullable = false;
			_cBEGetLogID.IsIdentity = true;
			_getSiteID.CurrentValue = String.Empty;
            _getSiteID.OriginalValue = _getSiteID.CurrentValue;
            _getSiteID.Nullable = false;
            _getSiteID.MaxLength = 10;
			_getDate.CurrentValue = MyDateTime.MinValue;
			_getDate.OriginalValue = _getDate.CurrentValue;
			_getDate.Nullable = false;
			_getModule.CurrentValue = String.Empty;
            _getModule.OriginalValue = _getModule.CurrentValue;
            _getModule.Nullable = false;
            _getModule.MaxLength = 20;
			_getReference.CurrentValue = String.Empty;
            _getReference.OriginalValue = _getReference.CurrentValue;
            _getReference.MaxLength = 60;
			_getResponse.CurrentValue = String.Empty;
            _getResponse.OriginalValue = _getResponse.CurrentValue;
            _getResponse.Nullable = false;
            _getResponse.MaxLength = 2000;
			_getSuccess.CurrentValue = false;
			_getSuccess.OriginalValue = _getSuccess.CurrentValue;
			_getSuccess.Nullable = false;
			// Captured once at construction and not refreshed later.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable = false;
        }

		/// <summary>
		/// Insert parameters leave out the identity key, which the procedure hands back through the
		/// ReturnValue parameter that Update reads.
		/// </summary>
		private void InitAddParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_GETSITEID, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE, SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE, SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS, SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The timestamp column receives the time of this call, not the value held in
			// _recordTimeStamp.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		
		/// <summary>
		/// Sends CBEGetLogID plus the editable columns; RecordTimeStamp is not included.
		/// </summary>
		private void InitUpdateParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_CBEGETLOGID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_CBEGETLOGID].Value = _cBEGetLogID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSITEID, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE, SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE, SqlDbType.VarChar, 2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS, SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
		}
		
		/// <summary>
		/// The row to delete is identified by CBEGetLogID alone.
		/// </summary>
		private void InitDeleteParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_CBEGETLOGID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_CBEGETLOGID].Value = _cBEGetLogID.CurrentValue;
		} 
	}
}
