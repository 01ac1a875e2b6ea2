/*
 * Maps one Department row to typed properties backed by DataField objects and saves it through
 * stored procedures. The constructor registers fields and applies defaults, setters report
 * changes, Populate loads a reader row as Unchanged, and Update chooses insert, update or delete
 * from the row state. DepartmentID is not an identity: the caller supplies it on insert and
 * nothing is read back afterwards. Deletes identify the row by ShopCode and Code rather than by
 * DepartmentID.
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
    /// Summary description for Department.
    /// </summary>
    public class PersistentDepartment : BaseDataObject
    {
		/// <summary>
		/// Passed as the table argument of the exception thrown by ValidateField.
		/// </summary>
		public const string TABLE_NAME		= "[Department]";
		public const string FIELD_DEPARTMENTID     = "DepartmentID";
		public const string FIELD_SHOPCODE     = "ShopCode";
		public const string FIELD_CODE     = "Code";
		public const string FIELD_NAME     = "Name";
		public const string FIELD_RECORDTIMESTAMP     = "RecordTimeStamp";
		
		/// <summary>
		/// Key value supplied by the caller: SetDefaults starts it at 0, and nothing in Update
		/// replaces it from the database.
		/// </summary>
		protected DataField _departmentID = new DataField(FIELD_DEPARTMENTID, typeof(System.Int64), false);
		protected DataField _shopCode     = new DataField(FIELD_SHOPCODE, typeof(string), true);
		protected DataField _code         = new DataField(FIELD_CODE, typeof(string), true);
		protected DataField _name         = new DataField(FIELD_NAME, typeof(string), false);
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false);
		
		public PersistentDepartment()
		{
			InitializeDataFieldCollection();
			SetDefaults();
		}
		
		public System.Int64 DepartmentID    
		{
            get { return Convert.ToInt64(_departmentID.CurrentValue); }
            // DataStateChanged fires only when the value differs, but IsDirty is set on every
            // assignment, as in the other setters.
            set	
            {
                if (Convert.ToInt64(_departmentID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_DEPARTMENTID);
                }
                _departmentID.CurrentValue = Convert.ToInt64(value);
                _departmentID.IsDirty = true;
            }
        }
		
		public System.String ShopCode    
		{
            get { return Convert.ToString(_shopCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_shopCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
                }
                _shopCode.CurrentValue = Convert.ToString(value);
                _shopCode.IsDirty = true;
            }
        }
		
		/// <summary>
		/// Together with ShopCode, this is what InitDeleteParameters uses to pick the row to
		/// delete.
		/// </summary>
		public System.String Code    
		{
            get { return Convert.ToString(_code.CurrentValue); }
            set	
            {
                if (Convert.ToString(_code.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_CODE);
                }
                _code.CurrentValue = Convert.ToString(value);
                _code.IsDirty = true;
            }
        }
		
		public System.String Name    
		{
            get { return Convert.ToString(_name.CurrentValue); }
            set	
            {
                if (Convert.ToString(_name.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_NAME);
                }
                _name.CurrentValue = Convert.ToString(value);
                _name.IsDirty = true;
            }
        }
		
		/// <summary>
		/// Neither insert, which passes DateTime.Now, nor update sends this field's value.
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
		/// Columns holding DBNull are skipped and keep their defaults; current and original values
		/// are both set, so no change is pending after loading.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if (reader[FIELD_DEPARTMENTID] != System.DBNull.Value)
			{
				_departmentID.CurrentValue = reader[FIELD_DEPARTMENTID];
				_departmentID.OriginalValue = reader[FIELD_DEPARTMENTID];
			}
			if (reader[FIELD_SHOPCODE] != System.DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if (reader[FIELD_CODE] != System.DBNull.Value)
			{
				_code.CurrentValue = reader[FIELD_CODE];
				_code.OriginalValue = reader[FIELD_CODE];
			}
			if (reader[FIELD_NAME] != System.DBNull.Value)
			{
				_name.CurrentValue = reader[FIELD_NAME];
				_name.OriginalValue = reader[FIELD_NAME];
			}
			if (reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			// Update ignores the object from here until a setter reports a change.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Uses the server connection's active connection and transaction, so the write commits or
		/// rolls back with that transaction.
		/// </summary>
		public override void Update()
		{
			// Ignore if nothing has changed
			if( _dataRowState == DataRowState.Unchanged) return;
			
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;
			
			if( _dataRowState == DataRowState.Added)
			{
				// Validation throws before the command is filled in, so invalid data is never
				// sent.
				ValidateField();

				cmd.CommandText = "department_Insert";
				InitAddParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Modified)
			{
				ValidateField();

				cmd.CommandText = "department_Update";
				InitUpdateParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Deleted)
			{
				// Deletes are not validated.
				cmd.CommandText = "department_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			
			// InitAddParameters declares a ReturnValue parameter, but it is not read here, so
			// after an insert DepartmentID keeps whatever value was assigned before saving.
			cmd.ExecuteNonQuery();
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Virtual hook called from the constructor; an override controls which fields enter
		/// _fields and so which ones ValidateField checks.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection( DataField field)
		{
			_fields.Add( field);
		}
	
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_departmentID);
			OnAddingDataFieldToCollection(_shopCode);
			OnAddingDataFieldToCollection(_code);
			OnAddingDataFieldToCollection(_name);
			OnAddingDataFieldToCollection(_recordTimeStamp);
		}
		
		/// <summary>
		/// Gathers every failure and throws one AvValidationException. Examples: a Name of "" gives
		/// AvMissingDataException, and a seven-character ShopCode gives AvDataOverflowException
		/// against its limit of 6. Int64 fields are never checked.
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
						// Whitespace-only strings count as missing because the value is trimmed
						// first.
						if (System.Convert.ToString(field.CurrentValue).Trim() == String.Empty)
						{
							hasValidationException = true;
							dataExceptions.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						// RecordTimeStamp starts at the construction time, so it fails this check
						// only if it is flagged non-nullable and explicitly set to the minimum
						// date.
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							hasValidationException = true;
							dataExceptions.Add(new AvInvalidDataException(field));
                        }
                    }
                }

                if (field.DataType == typeof(string) && field.MaxLength != -1)
                {
                    // The untrimmed length is compared, so trailing spaces count toward the limit.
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
        /// Maximum lengths here match the VarChar sizes of the parameters: 6 for ShopCode, 32 for
        /// Code, 60 for Name.
        /// </summary>
        private void SetDefaults()
        {
			_departmentID.CurrentValue = Convert.ToInt64(0);
			_departmentID.OriginalValue = _departmentID.CurrentValue;
			_departmentID.Nullable = false;
			_shopCode.CurrentValue = String.Empty;
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            _shopCode.Nullable = false;
            _shopCode.MaxLength = 6;
			_code.CurrentValue = String.Empty;
            _code.OriginalValue = _code.CurrentValue;
            _code.Nullable = false;
            _code.MaxLength = 32;
			_name.CurrentValue = String.Empty;
            _name.OriginalValue = _name.CurrentValue;
            _name.Nullable = false;
            _name.MaxLength = 60;
			// Unlike the other fields, RecordTimeStamp's Nullable flag is not set here.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}

		/// <summary>
		/// DepartmentID is sent explicitly, so the caller must assign it before saving a new
		/// department, or 0 is sent.
		/// </summary>
		private void InitAddParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_DEPARTMENTID].Value = _departmentID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The inserted timestamp is the time of this call, not the value held in
			// _recordTimeStamp.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		
		/// <summary>
		/// Sends DepartmentID with the editable columns; RecordTimeStamp is not included.
		/// </summary>
		private void InitUpdateParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_DEPARTMENTID].Value = _departmentID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
		}
		
		/// <summary>
		/// Only ShopCode and Code are sent, so the delete targets the row matching their current
		/// values, even if they were changed after loading.
		/// </summary>
		private void InitDeleteParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
		} 
	}
}
