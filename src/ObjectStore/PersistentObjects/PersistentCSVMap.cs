/*
 * Maps one row of the CSVMap table onto an object with four typed fields, saves it through stored
 * procedures, and supplies a generic collection that loads and deletes such rows. Each property
 * reads and writes a DataField's CurrentValue and reports real changes through DataStateChanged.
 * Populate fills the fields from a reader and marks the row Unchanged. Update chooses insert,
 * update or delete from the row state, validates before insert and update, and then resets the
 * state. The collection marks new items as Added, so their first Update inserts them.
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
	/// This object represents the properties and methods of a PersistentCSVMap.
	/// </summary>
	
	public class PersistentCSVMap : BaseDataObject   
	{
		/// <summary>
		/// The bracketed table name is used in validation errors and becomes the collection's
		/// _tableName, which the ordered Load() puts into its SELECT text.
		/// </summary>
		public const string TABLE_NAME = "[CSVMap]";
		public const string FIELD_CSVMAPID = "CSVMapID";
		public const string FIELD_NAME = "Name";
		public const string FIELD_DOCTYPEID = "DocTypeID";
		public const string FIELD_MAP = "Map";

		/// <summary>
		/// Only the key field gets true as the third constructor argument; SetDefaults also marks
		/// it as identity, and InitAddParameters never sends it because the insert procedure
		/// returns the new key.
		/// </summary>
		protected DataField _cSVMapID = new DataField(PersistentCSVMap.FIELD_CSVMAPID, typeof(int),true);
		protected DataField _name = new DataField(PersistentCSVMap.FIELD_NAME, typeof(string),false);
		protected DataField _docTypeID = new DataField(PersistentCSVMap.FIELD_DOCTYPEID, typeof(int),false);
		protected DataField _map = new DataField(PersistentCSVMap.FIELD_MAP, typeof(string),false);
		
		/// <summary>
		/// Constructs a PersistentCSVMap.
		/// </summary>
		public PersistentCSVMap() : base()
		{
			// Fields must be registered in _fields before SetDefaults runs, because ValidateField
			// only checks registered fields and reads the nullability and MaxLength that
			// SetDefaults assigns.
			InitializeDataFieldCollection();
			SetDefaults();
		}
		
		/// <summary>
		/// Gets/sets CSVMapID.
		/// </summary>
		public int CSVMapID
		{	
			get
			{
				return Convert.ToInt32(_cSVMapID.CurrentValue);
			}
			
			set
			{
				// DataStateChanged is raised only when the value really differs, but IsDirty is
				// set on every assignment. For example, assigning 0 to a fresh object raises no
				// state change yet still marks the field dirty.
				if(Convert.ToInt32(_cSVMapID.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_CSVMAPID);
				}
				_cSVMapID.CurrentValue = Convert.ToInt32(value);
				_cSVMapID.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets Name.
		/// </summary>
		public string Name
		{
			get
			{
				return Convert.ToString(_name.CurrentValue);
			}
			
			set
			{
				if(Convert.ToString(_name.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_NAME);
				}
				_name.CurrentValue = Convert.ToString(value);
				_name.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets DocTypeID.
		/// </summary>
		public int DocTypeID
		{
			get
			{
				return Convert.ToInt32(_docTypeID.CurrentValue);
			}
			
			set
			{
				if(Convert.ToInt32(_docTypeID.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_DOCTYPEID);
				}
				_docTypeID.CurrentValue = Convert.ToInt32(value);
				_docTypeID.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/sets Map.
		/// </summary>
		public string Map
		{
			get
			{
				return Convert.ToString(_map.CurrentValue);
			}
			
			set
			{
				if(Convert.ToString(_map.CurrentValue)!=value)
				{
					DataStateChanged(DataRowState.Modified,FIELD_MAP);
				}
				_map.CurrentValue = Convert.ToString(value);
				_map.IsDirty = true;
			}
		}

		/// <summary>
		/// Columns holding DBNull are skipped and keep their SetDefaults values. Every copied
		/// column is written to both CurrentValue and OriginalValue, and the row state is set to
		/// Unchanged last, so a freshly loaded object has nothing to save.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if(reader[FIELD_CSVMAPID]!=System.DBNull.Value)
			{
				_cSVMapID.CurrentValue = reader[FIELD_CSVMAPID];
				_cSVMapID.OriginalValue = reader[FIELD_CSVMAPID];
			}
			if(reader[FIELD_NAME]!=System.DBNull.Value)
			{
				_name.CurrentValue = reader[FIELD_NAME];
				_name.OriginalValue = reader[FIELD_NAME];
			}
			if(reader[FIELD_DOCTYPEID]!=System.DBNull.Value)
			{
				_docTypeID.CurrentValue = reader[FIELD_DOCTYPEID];
				_docTypeID.OriginalValue = reader[FIELD_DOCTYPEID];
			}
			if(reader[FIELD_MAP]!=System.DBNull.Value)
			{
				_map.CurrentValue = reader[FIELD_MAP];
				_map.OriginalValue = reader[FIELD_MAP];
			}
			_dataRowState=DataRowState.Unchanged;
		}

		public override void Update()
		{
			// An unchanged row returns without touching the database, so calling Update repeatedly
			// is cheap.
			if(_dataRowState==DataRowState.Unchanged)
			{
				return;
			}
			
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			// The command runs on the shared connection and joins whatever transaction
			// _serverConnection currently holds, so it commits or rolls back with the caller's
			// other work.
			cmd.Transaction = _serverConnection.ActiveTransaction;
			if(_dataRowState == DataRowState.Added)
			{
				// Validation runs before any command executes, so invalid data throws
				// AvValidationException and nothing is written. The Deleted branch skips this
				// check.
				ValidateField();
				cmd.CommandText = "csvmap_Insert";
				InitAddParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "csvmap_Update";
				InitUpdateParameters(cmd);
			}
			else if(_dataRowState == DataRowState.Deleted)
			{
				cmd.CommandText = "csvmap_DeleteByDbKey";
				InitDeleteParameters(cmd);			
			}
			cmd.ExecuteNonQuery();			
			// After an insert, the procedure's return value becomes the new key, and it is also
			// copied to OriginalValue so the key does not look edited.
			if(_dataRowState == DataRowState.Added)
			{
				_cSVMapID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);				
				_cSVMapID.OriginalValue = _cSVMapID.CurrentValue;
			}
			// Once the command has run, the state is reset whatever the branch was, so a second
			// Update call does nothing.
			_dataRowState=DataRowState.Unchanged;
		}

		/// <summary>
		/// This virtual hook lets a subclass see or replace each field as the constructor registers
		/// it.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}
		
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_cSVMapID);
			OnAddingDataFieldToCollection(_name);
			OnAddingDataFieldToCollection(_docTypeID);
			OnAddingDataFieldToCollection(_map);
		}

		/// <summary>
		/// Every registered field is checked and all problems are gathered before anything is
		/// thrown. For example, a Name of "   " together with a 4001-character Map produces one
		/// AvValidationException holding two entries.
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
						// The value is trimmed first, so a string made only of spaces counts as
						// missing.
						if(System.Convert.ToString(field.CurrentValue).Trim()==string.Empty)
						{
							errorFound=true;
							exceptions.Add(new AvMissingDataException(field));
						}
					}
					else if(field.DataType == typeof(DateTime))
					{				
						if(MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							errorFound=true;
							exceptions.Add(new AvInvalidDataException(field));
						}
					}
				}			
				// A MaxLength of -1 means no limit. The length check applies whether or not the
				// field is nullable.
				if(field.DataType == typeof(string) && field.MaxLength!=-1 && System.Convert.ToString(field.CurrentValue).Length>field.MaxLength)
				{
					errorFound=true;
					exceptions.Add(new AvDataOverflowException(field));
				}
			}
			if(errorFound)
			{
				throw new AvValidationException("Update",PersistentCSVMap.TABLE_NAME, exceptions);
			}			
		}

		/// <summary>
		/// Name's limit of 50 and Map's limit of 4000 match the VarChar sizes in the parameter
		/// builders. The key stays 0 until an insert assigns one.
		/// </summary>
		private void SetDefaults()
		{
			_cSVMapID.CurrentValue = Convert.ToInt32(0);
			_cSVMapID.OriginalValue = _cSVMapID.CurrentValue;
			_cSVMapID.Nullable = false;
			_cSVMapID.IsIdentity = true;
			_name.CurrentValue = "";
			_name.OriginalValue = _name.CurrentValue;
			_name.Nullable = false;
			_name.MaxLength = 50;
			_docTypeID.CurrentValue = Convert.ToInt32(0);
			_docTypeID.OriginalValue = _docTypeID.CurrentValue;
			_docTypeID.Nullable = false;
			_map.CurrentValue = "";
			_map.OriginalValue = _map.CurrentValue;
			_map.Nullable = false;
			_map.MaxLength = 4000;
		}
		
		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_NAME,SqlDbType.VarChar,50);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
			cmd.Parameters.Add(FIELD_DOCTYPEID,SqlDbType.Int);
			cmd.Parameters[FIELD_DOCTYPEID].Value = _docTypeID.CurrentValue;
			cmd.Parameters.Add(FIELD_MAP,SqlDbType.VarChar,4000);
			cmd.Parameters[FIELD_MAP].Value = _map.CurrentValue;
			// The ReturnValue parameter receives the procedure's return code, which Update reads
			// as the new CSVMapID.
			cmd.Parameters.Add("ReturnValue",SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// The update procedure receives the key along with every editable column, so all
			// values are rewritten whether or not they changed.
			cmd.Parameters.Add(FIELD_CSVMAPID,SqlDbType.Int);
			cmd.Parameters[FIELD_CSVMAPID].Value = _cSVMapID.CurrentValue;
			cmd.Parameters.Add(FIELD_NAME,SqlDbType.VarChar,50);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
			cmd.Parameters.Add(FIELD_DOCTYPEID,SqlDbType.Int);
			cmd.Parameters[FIELD_DOCTYPEID].Value = _docTypeID.CurrentValue;
			cmd.Parameters.Add(FIELD_MAP,SqlDbType.VarChar,4000);
			cmd.Parameters[FIELD_MAP].Value = _map.CurrentValue;
		}
		private void InitDeleteParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_CSVMAPID,SqlDbType.Int);
			cmd.Parameters[FIELD_CSVMAPID].Value= _cSVMapID.CurrentValue;
		}
	}
	
	/// <summary>
	/// Represents a collection of PersistentCSVMap.
	/// </summary>
	public class PersistentCSVMapCollection<T> : BaseDataObjectCollection<T> 
	{
		public PersistentCSVMapCollection(ServerConnection serverConnection):base(serverConnection)
		{
			_tableName=PersistentCSVMap.TABLE_NAME;
		}

		/// <summary>
		/// Gets the first PersistentCSVMap in the collection.
		/// </summary>
		public T First
		{
			// Returns default(T) instead of throwing when the collection is empty.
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
		/// Loads a collection of PersistentCSVMap.
		/// </summary>
		public bool Load()
		{
			SqlDataReader dtr = null;
			
			// With no default ordering, the select-all procedure is used. Otherwise a text query
			// is built from the table name with _defaultOrderBy appended.
			if(_defaultOrderBy == string.Empty)
			{
				dtr = _server.ExecuteProcAndReturnReader("csvmap_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)PrepareTextCommand(string.Format("Select * From {0} {1}",_tableName,_defaultOrderBy));
				dtr = cmd.ExecuteReader();
			}
			// This result comes straight from ProcessReader, so loading all rows never raises
			// AvLoadFailedException, unlike Load(int).
			return ProcessReader(dtr);
		}
		/// <summary>
		/// Turns an empty or failed read into AvLoadFailedException when _throwNoDataException is
		/// set. Otherwise it returns false.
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
		public bool Load(int cSVMapID)
		{
			// Loads one row by its key. A missing row follows the ProcessDataReader rules above.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("csvmap_SelectByDbKey");
			cmd.Parameters.Add("CSVMapID",SqlDbType.Int);
			cmd.Parameters["CSVMapID"].Value = cSVMapID;
			return ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary>
		/// Deletes a single object from the database.
		/// </summary>
		public void Delete(int cSVMapID)
		{
			// Deletes the row in the database at once; items already in this collection are left
			// untouched.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("csvmap_DeleteByDbKey");
			cmd.Parameters.Add("CSVMapID",SqlDbType.Int);
			cmd.Parameters["CSVMapID"].Value = cSVMapID;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Each new item gets the server and the Added state, so its first Update inserts it.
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
