/*
 * Represents one row of the CaptivaGetLog table, holding a site id, two timestamps, a module, a
 * reference, a response text and a success flag under a 64-bit key, along with a generic
 * collection that loads and deletes these rows. Properties store their values in DataField objects
 * and call DataStateChanged only when a value really changes. Populate copies reader columns into
 * the fields and leaves the row Unchanged. Update uses the row state to choose the insert, update
 * or delete procedure, validates before insert and update, and writes the returned key back after
 * an insert. The collection's AddNewCore marks new items as Added, so their first save becomes an
 * insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// This object represents the properties and methods of a PersistentCaptivaGetLog.
	/// </summary>
	
	public class PersistentCaptivaGetLog : BaseDataObject   
	{
		/// <summary>
		/// The bracketed table name is reused in validation errors and as the collection's
		/// _tableName in the ordered Load() query.
		/// </summary>
		public const string TABLE_NAME = "[CaptivaGetLog]";
		public const string FIELD_CAPTIVAGETLOGID = "CaptivaGetLogID";
		public const string FIELD_GETSITEID = "GetSiteID";
		public const string FIELD_GETDATE = "GetDate";
		public const string FIELD_GETMODULE = "GetModule";
		public const string FIELD_GETREFERENCE = "GetReference";
		public const string FIELD_GETRESPONSE = "GetResponse";
		public const string FIELD_GETSUCCESS = "GetSuccess";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";

		/// <summary>
		/// The key is declared as long, and every command and the collection pass it as BigInt.
		/// Only this field gets true as the third constructor argument, and SetDefaults also flags
		/// it as identity.
		/// </summary>
		protected DataField _captivaGetLogID = new DataField(PersistentCaptivaGetLog.FIELD_CAPTIVAGETLOGID, typeof(long),true);
		protected DataField _getSiteID = new DataField(PersistentCaptivaGetLog.FIELD_GETSITEID, typeof(int),false);
		/// <summary>
		/// Both DateTime fields are non-nullable, so ValidateField applies its minimum-value check
		/// to them.
		/// </summary>
		protected DataField _getDate = new DataField(PersistentCaptivaGetLog.FIELD_GETDATE, typeof(DateTime),false);
		protected DataField _getModule = new DataField(PersistentCaptivaGetLog.FIELD_GETMODULE, typeof(string),false);
		protected DataField _getReference = new DataField(PersistentCaptivaGetLog.FIELD_GETREFERENCE, typeof(string),false);
		protected DataField _getResponse = new DataField(PersistentCaptivaGetLog.FIELD_GETRESPONSE, typeof(string),false);
		/// <summary>
		/// The flag is stored as bool here and sent as a Bit parameter.
		/// </summary>
		protected DataField _getSuccess = new DataField(PersistentCaptivaGetLog.FIELD_GETSUCCESS, typeof(bool),false);
		protected DataField _recordTimeStamp = new DataField(PersistentCaptivaGetLog.FIELD_RECORDTIMESTAMP, typeof(DateTime),false);
		
		/// <summary>
		/// Constructs a PersistentCaptivaGetLog.
		/// </summary>
		public PersistentCaptivaGetLog() : base()
		{
			// Registration comes before SetDefaults, because the defaults configure the same
			// DataField objects that ValidateField later walks through _fields.
			InitializeDataFieldCollection();
			SetDefaults();
		}
		
		/// <summary>
		/// Gets/sets CaptivaGetLogID.
		/// </summary>
		public long CaptivaGetLogID
		{	
			get
			{
				return Convert.ToInt64(_captivaGetLogID.CurrentValue);
			}
			
			set
			{
				// Only a differing value raises DataStateChanged, but IsDirty is set on every
				// assignment, even when the same id is written again.
				if(Convert.ToInt64(_captivaGetLogID.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_CAPTIVAGETLOGID);
				}
				_captivaGetLogID.CurrentValue = Convert.ToInt64(value);
				_captivaGetLogID.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetSiteID.
		/// </summary>
		public int GetSiteID
		{
			get
			{
				return Convert.ToInt32(_getSiteID.CurrentValue);
			}
			
			set
			{
				if(Convert.ToInt32(_getSiteID.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETSITEID);
				}
				_getSiteID.CurrentValue = Convert.ToInt32(value);
				_getSiteID.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetDate.
		/// </summary>
		public DateTime GetDate
		{
			get
			{
				return Convert.ToDateTime(_getDate.CurrentValue);
			}
			
			set
			{
				// DateTime values are compared exactly, so assigning the value already held raises
				// no state change.
				if(Convert.ToDateTime(_getDate.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETDATE);
				}
				_getDate.CurrentValue = Convert.ToDateTime(value);
				_getDate.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetModule.
		/// </summary>
		public string GetModule
		{
			get
			{
				return Convert.ToString(_getModule.CurrentValue);
			}
			
			set
			{
				if(Convert.ToString(_getModule.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETMODULE);
				}
				_getModule.CurrentValue = Convert.ToString(value);
				_getModule.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetReference.
		/// </summary>
		public string GetReference
		{
			get
			{
				return Convert.ToString(_getReference.CurrentValue);
			}
			
			set
			{
				if(Convert.ToString(_getReference.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETREFERENCE);
				}
				_getReference.CurrentValue = Convert.ToString(value);
				_getReference.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetResponse.
		/// </summary>
		public string GetResponse
		{
			get
			{
				return Convert.ToString(_getResponse.CurrentValue);
			}
			
			set
			{
				if(Convert.ToString(_getResponse.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETRESPONSE);
				}
				_getResponse.CurrentValue = Convert.ToString(value);
				_getResponse.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets GetSuccess.
		/// </summary>
		public bool GetSuccess
		{
			get
			{
				return Convert.ToBoolean(_getSuccess.CurrentValue);
			}
			
			set
			{
				// Writing the value already held, such as false on a new object, leaves the row
				// state as it is but still marks the field dirty.
				if(Convert.ToBoolean(_getSuccess.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_GETSUCCESS);
				}
				_getSuccess.CurrentValue = Convert.ToBoolean(value);
				_getSuccess.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets RecordTimeStamp.
		/// </summary>
		public DateTime RecordTimeStamp
		{
			get
			{
				return Convert.ToDateTime(_recordTimeStamp.CurrentValue);
			}
			
			set
			{
				if(Convert.ToDateTime(_recordTimeStamp.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_RECORDTIMESTAMP);
				}
				_recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
				_recordTimeStamp.IsDirty = true;
			}
		}

		/// <summary>
		/// Each column is copied only when it is not DBNull. Otherwise the field keeps the value
		/// from SetDefaults, for example an empty GetReference or the construction-time
		/// RecordTimeStamp. Setting both CurrentValue and OriginalValue, then the state to
		/// Unchanged, leaves a loaded object clean.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if(reader[FIELD_CAPTIVAGETLOGID]!=System.DBNull.Value)
			{
				_captivaGetLogID.CurrentValue = reader[FIELD_CAPTIVAGETLOGID];
				_captivaGetLogID.OriginalValue = reader[FIELD_CAPTIVAGETLOGID];
			}
			if(reader[FIELD_GETSITEID]!=System.DBNull.Value)
			{
				_getSiteID.CurrentValue = reader[FIELD_GETSITEID];
				_getSiteID.OriginalValue = reader[FIELD_GETSITEID];
			}
			if(reader[FIELD_GETDATE]!=System.DBNull.Value)
			{
				_getDate.CurrentValue = reader[FIELD_GETDATE];
				_getDate.OriginalValue = reader[FIELD_GETDATE];
			}
			if(reader[FIELD_GETMODULE]!=System.DBNull.Value)
			{
				_getModule.CurrentValue = reader[FIELD_GETMODULE];
				_getModule.OriginalValue = reader[FIELD_GETMODULE];
			}
			if(reader[FIELD_GETREFERENCE]!=System.DBNull.Value)
			{
				_getReference.CurrentValue = reader[FIELD_GETREFERENCE];
				_getReference.OriginalValue = reader[FIELD_GETREFERENCE];
			}
			if(reader[FIELD_GETRESPONSE]!=System.DBNull.Value)
			{
				_getResponse.CurrentValue = reader[FIELD_GETRESPONSE];
				_getResponse.OriginalValue = reader[FIELD_GETRESPONSE];
			}
			if(reader[FIELD_GETSUCCESS]!=System.DBNull.Value)
			{
				_getSuccess.CurrentValue = reader[FIELD_GETSUCCESS];
				_getSuccess.OriginalValue = reader[FIELD_GETSUCCESS];
			}
			if(reader[FIELD_RECORDTIMESTAMP]!=System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			_dataRowState=DataRowState.Unchanged;
		}

		public override void Update()
		{
			// Nothing is sent for an Unchanged row, including rows just loaded or just saved.
			if(_dataRowState==DataRowState.Unchanged)
			{
				return;
			}
			
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			// Taking the transaction from _serverConnection lets this write commit or roll back
			// together with the caller's other database work.
			cmd.Transaction = _serverConnection.ActiveTransaction;
			if(_dataRowState == DataRowState.Added)
			{
				// Inserts and updates are validated before the command runs, so any rule failure
				// throws and nothing reaches the database. Deletes are not validated.
				ValidateField();
				cmd.CommandText = "captivagetlog_Insert";
				InitAddParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "captivagetlog_Update";
				InitUpdateParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Deleted)
			{
				cmd.CommandText = "captivagetlog_DeleteByDbKey";
				InitDeleteParameters(cmd);			
			}
			cmd.ExecuteNonQuery();			
			// The insert procedure's return value becomes the new key and is also copied to
			// OriginalValue, so later edits compare against it.
			if(_dataRowState == DataRowState.Added)
			{
				_captivaGetLogID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);				
				_captivaGetLogID.OriginalValue = _captivaGetLogID.CurrentValue;
			}
			// The state is reset after every executed command, so calling Update again without
			// edits does nothing.
			_dataRowState=DataRowState.Unchanged;
		}

		/// <summary>
		/// This virtual hook runs once per field while the constructor registers the field list; an
		/// override can wrap or replace each field.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}
		
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_captivaGetLogID);
			OnAddingDataFieldToCollection(_getSiteID);
			OnAddingDataFieldToCollection(_getDate);
			OnAddingDataFieldToCollection(_getModule);
			OnAddingDataFieldToCollection(_getReference);
			OnAddingDataFieldToCollection(_getResponse);
			OnAddingDataFieldToCollection(_getSuccess);
			OnAddingDataFieldToCollection(_recordTimeStamp);
		}

		/// <summary>
		/// All fields are examined and every problem is collected before one AvValidationException
		/// is thrown. For example, an insert with GetModule "  " and a 2001-character GetResponse
		/// reports a missing-data error and an overflow error together.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool errorFound=false;
			List<AvDataException> exceptions = new List<AvDataException>();
			foreach(DataField field in _fields)
			{
				if(!field.Nullable)
				{
					if(field.DataType == typeof(string))
					{
						// Whitespace is trimmed, so a string made only of spaces counts as
						// missing.
						if(System.Convert.ToString(field.CurrentValue).Trim()==string.Empty)
						{
							errorFound=true;
							exceptions.Add(new AvMissingDataException(field));
						}
					}
					else if(field.DataType == typeof(DateTime))
					{				
						// The value is cast directly to DateTime, so this check expects a
						// non-nullable date field to hold a DateTime. The GetDate default of
						// MyDateTime.MinValue is the value this test looks for.
						if(MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							errorFound=true;
							exceptions.Add(new AvInvalidDataException(field));
						}
					}
				}			
				// The length limit applies to every string field with a MaxLength other than -1,
				// nullable or not. GetReference has no Nullable setting in SetDefaults, but it is
				// still limited to 60 characters.
				if(field.DataType == typeof(string) && field.MaxLength!=-1 && System.Convert.ToString(field.CurrentValue).Length>field.MaxLength)
				{
					errorFound=true;
					exceptions.Add(new AvDataOverflowException(field));
				}
			}
			if(errorFound)
			{
				throw new AvValidationException("Update",PersistentCaptivaGetLog.TABLE_NAME, exceptions);
			}			
		}

		private void SetDefaults()
		{
			// The key defaults to 0 as a long to match the long field type, and the insert
			// replaces it.
			_captivaGetLogID.CurrentValue = Convert.ToInt64(0);
			_captivaGetLogID.OriginalValue = _captivaGetLogID.CurrentValue;
			_captivaGetLogID.Nullable = false;
			_captivaGetLogID.IsIdentity = true;
			_getSiteID.CurrentValue = Convert.ToInt32(0);
			_getSiteID.OriginalValue = _getSiteID.CurrentValue;
			_getSiteID.Nullable = false;
			// GetDate starts at MyDateTime.MinValue, so it is meant to be set before the first
			// save.
			_getDate.CurrentValue = MyDateTime.MinValue;
			_getDate.OriginalValue = _getDate.CurrentValue;
			_getDate.Nullable = false;
			_getModule.CurrentValue = "";
			_getModule.OriginalValue = _getModule.CurrentValue;
			_getModule.Nullable = false;
			// The limits of 20, 60 and 2000 match the VarChar sizes used in InitAddParameters and
			// InitUpdateParameters.
			_getModule.MaxLength = 20;
			_getReference.CurrentValue = "";
			_getReference.OriginalValue = _getReference.CurrentValue;
			_getReference.MaxLength = 60;
			_getResponse.CurrentValue = "";
			_getResponse.OriginalValue = _getResponse.CurrentValue;
			_getResponse.Nullable = false;
			_getResponse.MaxLength = 2000;
			_getSuccess.CurrentValue = false;
			_getSuccess.OriginalValue = _getSuccess.CurrentValue;
			_getSuccess.Nullable = false;
			// RecordTimeStamp defaults to the moment the object is constructed. It is not sent by
			// InitAddParameters, which uses DateTime.Now instead.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable = false;
		}
		
		/// <summary>
		/// The insert sends every column except the key. The procedure's return code arrives
		/// through the ReturnValue parameter.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_GETSITEID,SqlDbType.Int);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE,SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE,SqlDbType.VarChar,20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE,SqlDbType.VarChar,60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE,SqlDbType.VarChar,2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS,SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP,SqlDbType.DateTime);
			// The timestamp sent on insert is the time Update runs, not the RecordTimeStamp
			// property. The property keeps its own value until the row is reloaded.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			cmd.Parameters.Add("ReturnValue",SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// The update sends the BigInt key with the other columns except RecordTimeStamp, so an
			// update never sends a new timestamp.
			cmd.Parameters.Add(FIELD_CAPTIVAGETLOGID,SqlDbType.BigInt);
			cmd.Parameters[FIELD_CAPTIVAGETLOGID].Value = _captivaGetLogID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSITEID,SqlDbType.Int);
			cmd.Parameters[FIELD_GETSITEID].Value = _getSiteID.CurrentValue;
			cmd.Parameters.Add(FIELD_GETDATE,SqlDbType.DateTime);
			cmd.Parameters[FIELD_GETDATE].Value = _getDate.CurrentValue;
			cmd.Parameters.Add(FIELD_GETMODULE,SqlDbType.VarChar,20);
			cmd.Parameters[FIELD_GETMODULE].Value = _getModule.CurrentValue;
			cmd.Parameters.Add(FIELD_GETREFERENCE,SqlDbType.VarChar,60);
			cmd.Parameters[FIELD_GETREFERENCE].Value = _getReference.CurrentValue;
			cmd.Parameters.Add(FIELD_GETRESPONSE,SqlDbType.VarChar,2000);
			cmd.Parameters[FIELD_GETRESPONSE].Value = _getResponse.CurrentValue;
			cmd.Parameters.Add(FIELD_GETSUCCESS,SqlDbType.Bit);
			cmd.Parameters[FIELD_GETSUCCESS].Value = _getSuccess.CurrentValue;
		}
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// Deleting needs only the BigInt key.
			cmd.Parameters.Add(FIELD_CAPTIVAGETLOGID,SqlDbType.BigInt);
			cmd.Parameters[FIELD_CAPTIVAGETLOGID].Value= _captivaGetLogID.CurrentValue;
		}
	}
	
	/// <summary>
	/// Represents a collection of PersistentCaptivaGetLog.
	/// </summary>
	public class PersistentCaptivaGetLogCollection<T> : BaseDataObjectCollection<T> 
	{
		public PersistentCaptivaGetLogCollection(ServerConnection serverConnection):base(serverConnection)
		{
			_tableName=PersistentCaptivaGetLog.TABLE_NAME;
		}

		/// <summary>
		/// Gets the first PersistentCaptivaGetLog in the collection.
		/// </summary>
		public T First
		{
			// Returns default(T) instead of throwing when nothing has been loaded.
			get
			{
				if(Items.Count == 0)
				{
					return default(T);
				}
				return Items[0];
			}
		}
		
		/// <summary>
		/// Loads a collection of PersistentCaptivaGetLog.
		/// </summary>
		public bool Load()
		{
			SqlDataReader dtr = null;
			
			// An empty _defaultOrderBy selects the select-all procedure. Any other value is
			// appended as text after "Select * From [CaptivaGetLog]".
			if(_defaultOrderBy == string.Empty)
			{
				dtr = _server.ExecuteProcAndReturnReader("captivagetlog_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)PrepareTextCommand(string.Format("Select * From {0} {1}",_tableName,_defaultOrderBy));
				dtr = cmd.ExecuteReader();
			}
			// The ProcessReader result is returned directly, so an empty table gives false and
			// never AvLoadFailedException.
			return ProcessReader(dtr);
		}
		/// <summary>
		/// If ProcessReader reports failure, this throws AvLoadFailedException when
		/// _throwNoDataException is set and otherwise returns false.
		/// </summary>
		private bool ProcessDataReader(SqlDataReader reader)
		{
			if(!ProcessReader(reader))
			{
				if(_throwNoDataException)
				{
					throw new AvLoadFailedException(_tableName);
				}
				return false;
			}
			return true;
			
		}
		
		/// <summary>
		/// Load a single object from the database.
		/// </summary>
		public bool Load(long captivaGetLogID)
		{
			// Loads one row by its 64-bit key, and the outcome of a missing row is decided by
			// ProcessDataReader.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("captivagetlog_SelectByDbKey");
			cmd.Parameters.Add("CaptivaGetLogID",SqlDbType.BigInt);
			cmd.Parameters["CaptivaGetLogID"].Value = captivaGetLogID;
			return ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary>
		/// Deletes a single object from the database.
		/// </summary>
		public void Delete(long captivaGetLogID)
		{
			// Removes the row in the database straight away; any matching item already in this
			// collection stays in memory.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("captivagetlog_DeleteByDbKey");
			cmd.Parameters.Add("CaptivaGetLogID",SqlDbType.BigInt);
			cmd.Parameters["CaptivaGetLogID"].Value = captivaGetLogID;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Each new item gets the server and the Added state, so its first Update runs the insert
		/// procedure and receives its key.
		/// </summary>
		protected override object AddNewCore()
		{
			IPersistentObject value = (IPersistentObject) base.AddNewCore();
			value.DBServer = _server;
			value.RowState = DataRowState.Added;
			return value;
		}
	}
	
}
