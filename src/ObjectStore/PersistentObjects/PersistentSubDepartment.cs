/*
 * Maps one row of the SubDepartment table to an object and provides a typed collection of such
 * objects; rows are read through a SqlDataReader and written through stored procedures. Each
 * column is held in a DataField that keeps a current and an original value. Property setters
 * change the current value and report a Modified state, while Populate copies a row into both
 * values and resets the state to Unchanged. Update picks the insert, update or delete procedure
 * from the row state, validates first for insert and update, and on insert copies the returned
 * identity into SubDepartmentID. The collection loads all rows or rows by DepartmentID and Code,
 * deletes by that same pair, and marks newly added items as Added.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentSubDepartment : BaseDataObject
	{
		#region Public constants
		/// <summary>
		/// Bracketed so it can be placed directly into the text query built in the collection's
		/// Load.
		/// </summary>
		public const string TABLE_NAME = "[SubDepartment]";
		public const string FIELD_SUBDEPARTMENTID = "SubDepartmentID";
		public const string FIELD_DEPARTMENTID = "DepartmentID";
		public const string FIELD_CODE = "Code";
		public const string FIELD_NAME = "Name";
		public const string FIELD_DEPARTMENTCODE = "DepartmentCode";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp"; 
		#endregion

		#region Protected fields
		/// <summary>
		/// These DataField instances are the same objects that InitializeDataFieldCollection adds
		/// to _fields, so the Nullable and MaxLength values SetDefaults assigns to them are what
		/// ValidateField checks.
		/// </summary>
		protected DataField _subDepartmentID = new DataField(FIELD_SUBDEPARTMENTID, typeof(Int64), false);
		protected DataField _departmentID = new DataField(FIELD_DEPARTMENTID, typeof(Int64), true);
		protected DataField _code = new DataField(FIELD_CODE, typeof(string), true);
		protected DataField _name = new DataField(FIELD_NAME, typeof(string), false);
		protected DataField _departmentCode = new DataField(FIELD_DEPARTMENTCODE, typeof(string), false);
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false); 
		#endregion

		#region Constructor / Destructor
		public PersistentSubDepartment() : base()
		{
			// Registers the six fields in _fields, then SetDefaults gives them starting values,
			// Nullable flags and maximum lengths.
			InitializeDataFieldCollection();
			SetDefaults();
		} 
		#endregion

		#region Public properties

		/// <summary>
		/// Unique identifier
		/// </summary>
		public Int64 SubDepartmentID
		{
			get
			{
				return Convert.ToInt64(_subDepartmentID.CurrentValue);
			}
			set
			{
				// Modified is reported only when the new value differs, but IsDirty is set on
				// every assignment, so writing back the same value still marks the field dirty;
				// every setter below follows this pattern.
				if(Convert.ToInt64(_subDepartmentID.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_SUBDEPARTMENTID);
				}
				_subDepartmentID.CurrentValue = Convert.ToInt64(value);
				_subDepartmentID.IsDirty = true;
			}
		}

		/// <summary>
		/// Identifier of the owning department
		/// </summary>
		public Int64 DepartmentID
		{
			get
			{
				return Convert.ToInt64(_departmentID.CurrentValue);
			}
			set
			{
				if(Convert.ToInt64(_departmentID.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_DEPARTMENTID);
				}
				_departmentID.CurrentValue = Convert.ToInt64(value);
				_departmentID.IsDirty = true;
			}
		}

		/// <summary>
		/// Sub-department code
		/// </summary>
		public string Code
		{
			get
			{
				return Convert.ToString(_code.CurrentValue);
			}
			set
			{
				// String != is an ordinal, case-sensitive comparison, so changing "abc" to "ABC"
				// counts as a modification.
				if(Convert.ToString(_code.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_CODE);
				}
				_code.CurrentValue = Convert.ToString(value);
				_code.IsDirty = true;
			}
		}

		/// <summary>
		/// name
		/// </summary>
		public string Name
		{
			get
			{
				return Convert.ToString(_name.CurrentValue);
			}
			set
			{
				if(Convert.ToString(_name.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_NAME);
				}
				_name.CurrentValue = Convert.ToString(value);
				_name.IsDirty = true;
			}
		}

		/// <summary>
		/// Code of the owning department
		/// </summary>
		public string DepartmentCode
		{
			get
			{
				return Convert.ToString(_departmentCode.CurrentValue);
			}
			set
			{
				if(Convert.ToString(_departmentCode.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_DEPARTMENTCODE);
				}
				_departmentCode.CurrentValue = Convert.ToString(value);
				_departmentCode.IsDirty = true;
			}
		}

		/// <summary>
		/// Last timestamp of saving
		/// </summary>
		public DateTime RecordTimeStamp
		{
			get
			{
				return Convert.ToDateTime(_recordTimeStamp.CurrentValue);
			}
			set
			{
				if(Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
				}
				_recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
				_recordTimeStamp.IsDirty = true;
			}
		} 
		#endregion

		#region CRUD oriented methods

		/// <summary>
		/// Each non-null column is written to both CurrentValue and OriginalValue, so a freshly
		/// read row carries no pending change. A DBNull column leaves the field as it was, so on a
		/// new object a null Code stays the empty string from SetDefaults. The raw reader object is
		/// stored, and the getters convert it when read.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if(reader[FIELD_SUBDEPARTMENTID] != DBNull.Value)
			{
				_subDepartmentID.CurrentValue = reader[FIELD_SUBDEPARTMENTID];
				_subDepartmentID.OriginalValue = reader[FIELD_SUBDEPARTMENTID];
			}

			if(reader[FIELD_DEPARTMENTID] != DBNull.Value)
			{
				_departmentID.CurrentValue = reader[FIELD_DEPARTMENTID];
				_departmentID.OriginalValue = reader[FIELD_DEPARTMENTID];
			}

			if(reader[FIELD_CODE] != DBNull.Value)
			{
				_code.CurrentValue = reader[FIELD_CODE];
				_code.OriginalValue = reader[FIELD_CODE];
			}

			if(reader[FIELD_NAME] != DBNull.Value)
			{
				_name.CurrentValue = reader[FIELD_NAME];
				_name.OriginalValue = reader[FIELD_NAME];
			}

			if(reader[FIELD_DEPARTMENTCODE] != DBNull.Value)
			{
				_departmentCode.CurrentValue = reader[FIELD_DEPARTMENTCODE];
				_departmentCode.OriginalValue = reader[FIELD_DEPARTMENTCODE];
			}

			if(reader[FIELD_RECORDTIMESTAMP] != DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}

			// Marks the row as matching the database, so Update makes no call until a setter
			// reports a change.
			_dataRowState = DataRowState.Unchanged;
		}


		public override void Update()
		{
			// Nothing is written when the row has not changed since it was loaded or saved.
			if(_dataRowState == DataRowState.Unchanged)
				return;

			SqlCommand command = new SqlCommand();
			// Uses the connection and transaction currently held by _serverConnection, so the
			// write joins whatever transaction is open there.
			command.Connection = ((SqlConnection)_serverConnection.ActiveConnection);
			command.CommandType = CommandType.StoredProcedure;
			command.Transaction = _serverConnection.ActiveTransaction;

			if (_dataRowState == DataRowState.Added)
			{
				// Validation runs before any parameter is built, so an invalid row throws
				// AvValidationException without reaching the database.
				ValidateField();
				command.CommandText = "subdepartment_Insert";
				InitAddParameters(command);
			}

			else if (_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				command.CommandText = "subdepartment_Update";
				InitUpdateParameters(command);
			}

			else if (_dataRowState == DataRowState.Deleted)
			{
				// The delete path skips validation and sends only DepartmentID and Code.
				command.CommandText = "subdepartment_DeleteByDbKey";
				InitDeleteParameters(command);
			}

			command.ExecuteNonQuery();

			if (_dataRowState == DataRowState.Added)
			{
				// The insert procedure's return value is taken as the new identity and stored in
				// both values; for example, a return of 42 makes SubDepartmentID read 42, and
				// later updates use that key.
				_subDepartmentID.CurrentValue = Convert.ToInt64(command.Parameters["ReturnValue"].Value);
				_subDepartmentID.OriginalValue = _subDepartmentID.CurrentValue;
			}

			// Reached only if ExecuteNonQuery did not throw; after a failure the state stays as it
			// was, so the same Update can run again.
			_dataRowState = DataRowState.Unchanged;
		} 
		#endregion

		#region Validation

		/// <summary>
		/// Virtual hook: a subclass can override it to change which fields enter _fields, and
		/// therefore what ValidateField checks.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}

		protected void InitializeDataFieldCollection()
		{
			this.OnAddingDataFieldToCollection(_subDepartmentID);
			this.OnAddingDataFieldToCollection(_departmentID);
			this.OnAddingDataFieldToCollection(_code);
			this.OnAddingDataFieldToCollection(_name);
			this.OnAddingDataFieldToCollection(_departmentCode);
			this.OnAddingDataFieldToCollection(_recordTimeStamp);
		}

		/// <summary>
		/// Checks every registered field and collects all failures before throwing one
		/// AvValidationException, so the caller sees every problem at once. A non-nullable string
		/// that is empty after trimming gives AvMissingDataException; a non-nullable DateTime for
		/// which MyDateTime.IsMinValue is true gives AvInvalidDataException; a string longer than
		/// its MaxLength, unless that is -1, gives AvDataOverflowException. Int64 fields are not
		/// checked. Example: Code "ABCDEFGHIJK" has 11 characters against a MaxLength of 10 and is
		/// reported as an overflow.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool hasValidationErrorOccurred = false;
			List<AvDataException> exceptions = new List<AvDataException>();

			foreach (DataField field in _fields)
			{
				// if a field is not Nullable, either AvMissingDataException or AvInvalidDataException could be thrown
				if (field.Nullable == false)
				{
					if (field.DataType == typeof(string))
					{
						// A value made only of spaces, such as "   ", trims to empty and counts as
						// missing.
						if (field.CurrentValue.ToString().Trim() == string.Empty)
						{
							hasValidationErrorOccurred = true;
							exceptions.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							hasValidationErrorOccurred = true;
							exceptions.Add(new AvInvalidDataException(field));
						}
					}
				}

				// if a field is string, AvDataOverflowException could be thrown
				if (field.DataType == typeof(string))
				{
					// Length is measured before trimming, so trailing spaces count toward the
					// limit.
					if (field.MaxLength != -1 && field.CurrentValue.ToString().Length > field.MaxLength)
					{
						hasValidationErrorOccurred = true;
						exceptions.Add(new AvDataOverflowException(field));
					}
				}
			}

			if (hasValidationErrorOccurred == true)
			{
				throw new AvValidationException("Update", PersistentSubDepartment.TABLE_NAME, exceptions);
			}
		} 
		#endregion

		#region Private methods
		/// <summary>
		/// Gives each field a starting value and copies it to the original value, so a new object
		/// holds no pending change; it also sets the Nullable and MaxLength rules that
		/// ValidateField enforces. The lengths 10, 60 and 50 match the VarChar sizes of the
		/// parameters below, so a string that passes validation fits its parameter. Code, Name and
		/// DepartmentCode start empty and fail validation until they are set.
		/// </summary>
		private void SetDefaults()
		{
			_subDepartmentID.CurrentValue = Convert.ToInt64(0);
			_subDepartmentID.OriginalValue = _subDepartmentID.CurrentValue;
			_subDepartmentID.Nullable = false;
			_subDepartmentID.IsIdentity = true;

			_departmentID.CurrentValue = Convert.ToInt64(0);
			_departmentID.OriginalValue = _departmentID.CurrentValue;
			_departmentID.Nullable = false;

			_code.CurrentValue = string.Empty;
			_code.OriginalValue = _code.CurrentValue;
			_code.Nullable = false;
			_code.MaxLength = 10;

			_name.CurrentValue = string.Empty;
			_name.OriginalValue = _name.CurrentValue;
			_name.Nullable = false;
			_name.MaxLength = 60;

			_departmentCode.CurrentValue = string.Empty;
			_departmentCode.OriginalValue = _departmentCode.CurrentValue;
			_departmentCode.Nullable = false;
			_departmentCode.MaxLength = 50;

			// The timestamp starts at the moment of construction.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}

		/// <summary>
		/// SubDepartmentID is not sent, because Update takes it from the procedure's return value.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			// Departmentid
			cmd.Parameters.Add(FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_DEPARTMENTID].Value = _departmentID.CurrentValue;

			// Code
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;

			// Name
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;

			// DepartmentCode
			cmd.Parameters.Add(FIELD_DEPARTMENTCODE, SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_DEPARTMENTCODE].Value = _departmentCode.CurrentValue;

			// RecordTimeStamp
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The time of the save is sent, not the value of the RecordTimeStamp property.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

			// The ReturnValue direction makes SqlClient fill this parameter with the procedure's
			// return code after execution; Update reads it as the new ID.
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;

		}

		/// <summary>
		/// The ID identifies the row and the editable columns follow it; RecordTimeStamp is not
		/// sent on update.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// subdepartmentid			
			cmd.Parameters.Add(FIELD_SUBDEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_SUBDEPARTMENTID].Value = _subDepartmentID.CurrentValue;

			// Departmentid
			cmd.Parameters.Add(FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_DEPARTMENTID].Value = _departmentID.CurrentValue;

			// Code
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;

			// Name
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;

			// DepartmentCode
			cmd.Parameters.Add(FIELD_DEPARTMENTCODE, SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_DEPARTMENTCODE].Value = _departmentCode.CurrentValue;
		}

		/// <summary>
		/// The row is identified by DepartmentID and Code, not by SubDepartmentID.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// Departmentid
			cmd.Parameters.Add(FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_DEPARTMENTID].Value = _departmentID.CurrentValue;

			// Code
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
		} 
		#endregion
	}

	/// <summary>
	/// AddNewCore casts each new item to IPersistentObject, so T must implement that interface or
	/// the cast fails.
	/// </summary>
	public class PersistentSubDepartmentCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentSubDepartmentCollection(ServerConnection serverConnection)
			: base(serverConnection)
		{
			// _tableName is used in Load's text query and in AvLoadFailedException.
			_tableName = PersistentSubDepartment.TABLE_NAME;
		}
		/// <summary>
		/// Return the first item in the collection
		/// </summary>
		public new T First
		{
			// Hides the base member with new and returns default(T) (null for a class T) when the
			// collection is empty, instead of indexing past the end.
			get
			{
				if (base.Items.Count == 0)
					return default(T);
				else
					return base.Items[0];
			}
		}
		/// <summary>
		/// Load all records from SubDepartment table
		/// </summary>
		/// <returns>true is one or more records are loaded, else false</returns>
		public bool Load()
		{
			SqlDataReader reader = null;
			// With no default order the stored procedure is used. Otherwise the order clause is
			// appended to a text query, so "ORDER BY Name" gives "Select * From [SubDepartment]
			// ORDER BY Name".
			if (_defaultOrderBy == string.Empty)
			{
				reader = _server.ExecuteProcAndReturnReader(@"subdepartment_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)base.PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader();
			}

			// Returns base.ProcessReader's result directly, so the _throwNoDataException check in
			// ProcessDataReader does not apply to this overload.
			return base.ProcessReader(reader);
		}

		/// <summary>
		/// Turns an empty load into AvLoadFailedException when _throwNoDataException is set, and
		/// into false otherwise.
		/// </summary>
		private bool ProcessDataReader(SqlDataReader reader)
		{
			if (base.ProcessReader(reader) == false)
			{
				if (_throwNoDataException)
					throw new AvLoadFailedException(_tableName);
				else
					return false;
			}
			else
			{
				return true;
			}
		}
		/// <summary>
		/// Load records by DepartmentID and Code from SubDepartment table
		/// </summary>
		/// <returns>true is one or more records are loaded, else false</returns>
		public bool Load(Int64 departmentID, string code)
		{
			// The same DepartmentID and Code key as the object's delete; Code is VarChar 10, like
			// the field's MaxLength.
			SqlCommand cmd = (SqlCommand)base.PrepareSpCommand(@"subdepartment_SelectByDbKey");
			cmd.Parameters.Add(PersistentSubDepartment.FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[PersistentSubDepartment.FIELD_DEPARTMENTID].Value = departmentID;
			cmd.Parameters.Add(PersistentSubDepartment.FIELD_CODE, SqlDbType.VarChar, 10);
			cmd.Parameters[PersistentSubDepartment.FIELD_CODE].Value = code;

			return ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary>
		/// Delete records by DepartmentID and Code from SubDepartment table
		/// </summary>
		public void Delete(Int64 departmentID, string code)
		{
			// Deletes directly in the database by key, without loading items or changing those
			// already in the collection.
			SqlCommand cmd = (SqlCommand)base.PrepareSpCommand(@"subdepartment_DeleteByDbKey");
			cmd.Parameters.Add(PersistentSubDepartment.FIELD_DEPARTMENTID, SqlDbType.BigInt);
			cmd.Parameters[PersistentSubDepartment.FIELD_DEPARTMENTID].Value = departmentID;
			cmd.Parameters.Add(PersistentSubDepartment.FIELD_CODE, SqlDbType.VarChar, 10);
			cmd.Parameters[PersistentSubDepartment.FIELD_CODE].Value = code;
			cmd.ExecuteNonQuery();
		}

		protected override object AddNewCore()
		{
			// Each item created by the base collection gets this collection's server and the Added
			// row state, so it is set up for an insert rather than treated as loaded.
			IPersistentObject o = (IPersistentObject)base.AddNewCore();
			o.DBServer = _server;
			o.RowState = DataRowState.Added;
			return o;
		}
	}
}
