/*
 * Maps one row of the TaxRate table (shop code, integer code, rate, name and timestamp) to an
 * object and provides a typed collection that loads and deletes such rows. Values are kept in
 * DataField objects that hold a current and an original value. Setters report Modified, Populate
 * fills both values from a SqlDataReader and resets the state, and Update runs the insert, update
 * or delete procedure that matches the row state. Insert and update are validated first, and an
 * insert stores the procedure's return value as TaxRateID. Every database key used here is
 * TaxRateID alone.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentTaxRate : BaseDataObject
	{
		#region Public constants
		public const string TABLE_NAME = "[TaxRate]";
		public const string FIELD_TAXRATEID = "TaxRateID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_CODE = "Code";
		public const string FIELD_RATE = "Rate";
		public const string FIELD_NAME = "Name";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp"; 
		#endregion

		#region Protected fields
		/// <summary>
		/// InitializeDataFieldCollection adds these same instances to _fields, so the Nullable and
		/// MaxLength values from SetDefaults are what ValidateField checks.
		/// </summary>
		protected DataField _taxRateID = new DataField(FIELD_TAXRATEID, typeof(Int64), true);
		protected DataField _shopCode = new DataField(FIELD_SHOPCODE, typeof(string), false);
		protected DataField _code = new DataField(FIELD_CODE, typeof(Int32), false);
		protected DataField _rate = new DataField(FIELD_RATE, typeof(double), false);
		protected DataField _name = new DataField(FIELD_NAME, typeof(string), false);
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false); 
		#endregion

		#region Constructor / Destructor
		public PersistentTaxRate() : base()
		{
			// Registers the fields first; SetDefaults then sets their values and validation rules.
			InitializeDataFieldCollection();
			SetDefaults();
		} 
		#endregion

		#region Public properties

		/// <summary>
		/// Unique identifier
		/// </summary>
		public Int64 TaxRateID
		{
			get
			{
				return Convert.ToInt64(_taxRateID.CurrentValue);
			}
			set
			{
				// A different value reports Modified, but IsDirty is set on every assignment, even
				// to an equal value; the other setters behave the same way.
				if(Convert.ToInt64(_taxRateID.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_TAXRATEID);
				}
				_taxRateID.CurrentValue = Convert.ToInt64(value);
				_taxRateID.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets/Sets the value of ShopCode.
		/// Has a max length of 6.
		/// </summary>
		public string ShopCode
		{
			get
			{
				return Convert.ToString(_shopCode.CurrentValue);
			}
			set
			{
				if(Convert.ToString(_shopCode.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
				}
				_shopCode.CurrentValue = Convert.ToString(value);
				_shopCode.IsDirty = true;
			}
		}

		/// <summary>
		/// Tax rate code
		/// </summary>
		public int Code
		{
			get
			{
				return Convert.ToInt32(_code.CurrentValue);
			}
			set
			{
				if(Convert.ToInt32(_code.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_CODE);
				}
				_code.CurrentValue = Convert.ToInt32(value);
				_code.IsDirty = true;
			}
		}

		/// <summary>
		/// tax rate amount
		/// </summary>
		public double Rate
		{
			get
			{
				return Convert.ToDouble(_rate.CurrentValue);
			}
			set
			{
				// Doubles are compared exactly, so setting 0.1 + 0.2 over a stored 0.3 counts as a
				// change.
				if(Convert.ToDouble(_rate.CurrentValue) != value)
				{
					this.DataStateChanged(DataRowState.Modified, FIELD_RATE);
				}
				_rate.CurrentValue = Convert.ToDouble(value);
				_rate.IsDirty = true;
			}
		}

		/// <summary>
		/// tax rate name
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
		/// Each non-null column sets both the current and the original value, so the row starts
		/// unchanged. A DBNull column leaves its field as before, so on a new object a null Rate
		/// stays 0 from SetDefaults.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			if(reader[FIELD_TAXRATEID] != DBNull.Value)
			{
				_taxRateID.CurrentValue = reader[FIELD_TAXRATEID];
				_taxRateID.OriginalValue = reader[FIELD_TAXRATEID];
			}

			if(reader[FIELD_SHOPCODE] != DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}

			if(reader[FIELD_CODE] != DBNull.Value)
			{
				_code.CurrentValue = reader[FIELD_CODE];
				_code.OriginalValue = reader[FIELD_CODE];
			}

			if(reader[FIELD_RATE] != DBNull.Value)
			{
				_rate.CurrentValue = reader[FIELD_RATE];
				_rate.OriginalValue = reader[FIELD_RATE];
			}

			if(reader[FIELD_NAME] != DBNull.Value)
			{
				_name.CurrentValue = reader[FIELD_NAME];
				_name.OriginalValue = reader[FIELD_NAME];
			}

			if(reader[FIELD_RECORDTIMESTAMP] != DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}

			_dataRowState = DataRowState.Unchanged;
		}


		public override void Update()
		{
			// Returns without any database call when nothing has changed since the last load or
			// save.
			if(_dataRowState == DataRowState.Unchanged)
				return;

			SqlCommand command = new SqlCommand();
			command.Connection = ((SqlConnection)_serverConnection.ActiveConnection);
			command.CommandType = CommandType.StoredProcedure;
			command.Transaction = _serverConnection.ActiveTransaction;

			if (_dataRowState == DataRowState.Added)
			{
				// Insert and update validate first, so a failing row throws before the command
				// runs; the delete path below does not validate.
				ValidateField();
				command.CommandText = "taxrate_Insert";
				InitAddParameters(command);
			}

			else if (_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				command.CommandText = "taxrate_Update";
				InitUpdateParameters(command);
			}

			else if (_dataRowState == DataRowState.Deleted)
			{
				// The row to delete is identified by TaxRateID alone.
				command.CommandText = "taxrate_DeleteByDbKey";
				InitDeleteParameters(command);
			}

			command.ExecuteNonQuery();

			if (_dataRowState == DataRowState.Added)
			{
				// The procedure's return value becomes the identity in both current and original
				// values; for example, a return of 7 makes TaxRateID read 7.
				_taxRateID.CurrentValue = Convert.ToInt64(command.Parameters["ReturnValue"].Value);
				_taxRateID.OriginalValue = _taxRateID.CurrentValue;
			}

			// Reached only when ExecuteNonQuery did not throw.
			_dataRowState = DataRowState.Unchanged;
		} 
		#endregion

		#region Validation

		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}

		protected void InitializeDataFieldCollection()
		{
			this.OnAddingDataFieldToCollection(_taxRateID);
			this.OnAddingDataFieldToCollection(_shopCode);
			this.OnAddingDataFieldToCollection(_code);
			this.OnAddingDataFieldToCollection(_rate);
			this.OnAddingDataFieldToCollection(_name);
			this.OnAddingDataFieldToCollection(_recordTimeStamp);
		}

		/// <summary>
		/// Collects every failure across all fields and throws one AvValidationException that names
		/// the TaxRate table. Only string and DateTime fields are checked, so Code and Rate pass at
		/// any value, including 0. Example: a ShopCode of "ABCDEFG" has 7 characters against a
		/// MaxLength of 6 and adds an AvDataOverflowException, while a Name of "  " adds an
		/// AvMissingDataException.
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
					if (field.MaxLength != -1 && field.CurrentValue.ToString().Length > field.MaxLength)
					{
						hasValidationErrorOccurred = true;
						exceptions.Add(new AvDataOverflowException(field));
					}
				}
			}

			if (hasValidationErrorOccurred == true)
			{
				throw new AvValidationException("Update", PersistentTaxRate.TABLE_NAME, exceptions);
			}
		} 
		#endregion

		#region Private methods
		/// <summary>
		/// Starts a new object with matching current and original values and sets the rules
		/// ValidateField applies: up to 6 characters for ShopCode and up to 20 for Name, the same
		/// sizes as their VarChar parameters. ShopCode and Name start empty, so both must be set
		/// before the first Update.
		/// </summary>
		private void SetDefaults()
		{
			_taxRateID.CurrentValue = Convert.ToInt64(0);
			_taxRateID.OriginalValue = _taxRateID.CurrentValue;
			_taxRateID.Nullable = false;
			_taxRateID.IsIdentity = true;

			_shopCode.CurrentValue = string.Empty;
			_shopCode.OriginalValue = _shopCode.CurrentValue;
			_shopCode.Nullable = false;
			_shopCode.MaxLength = 6;

			_code.CurrentValue = Convert.ToInt32(0);
			_code.OriginalValue = _code.CurrentValue;
			_code.Nullable = false;

			_rate.CurrentValue = Convert.ToDouble(0);
			_rate.OriginalValue = _rate.CurrentValue;
			_rate.Nullable = false;

			_name.CurrentValue = string.Empty;
			_name.OriginalValue = _name.CurrentValue;
			_name.Nullable = false;
			_name.MaxLength = 20;

			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}

		/// <summary>
		/// TaxRateID is left out because the insert procedure returns it.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			// ShopCode
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

			// Code
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.Int);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;

			// Rate
			cmd.Parameters.Add(FIELD_RATE, SqlDbType.Decimal);
			cmd.Parameters[FIELD_RATE].Value = _rate.CurrentValue;

			// Name
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;

			// RecordTimeStamp
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The time of the save is sent, not the RecordTimeStamp property.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

			// The ReturnValue direction, not the name, makes SqlClient place the procedure's
			// return code here; Update reads it after execution.
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;

		}

		/// <summary>
		/// TaxRateID identifies the row; RecordTimeStamp is not sent on update.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// TaxRateID			
			cmd.Parameters.Add(FIELD_TAXRATEID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_TAXRATEID].Value = _taxRateID.CurrentValue;

			// ShopCode
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

			// Code
			cmd.Parameters.Add(FIELD_CODE, SqlDbType.Int);
			cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;

			// Rate
			cmd.Parameters.Add(FIELD_RATE, SqlDbType.Decimal);
			cmd.Parameters[FIELD_RATE].Value = _rate.CurrentValue;

			// Name
			cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
		}

		private void InitDeleteParameters(SqlCommand cmd)
		{
			// TaxRateID			
			cmd.Parameters.Add(FIELD_TAXRATEID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_TAXRATEID].Value = _taxRateID.CurrentValue;
		} 
		#endregion
	}

	/// <summary>
	/// T must implement IPersistentObject for the cast in AddNewCore to succeed.
	/// </summary>
	public class PersistentTaxRateCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentTaxRateCollection(ServerConnection serverConnection)
			: base(serverConnection)
		{
			_tableName = PersistentTaxRate.TABLE_NAME;
		}
		/// <summary>
		/// Return the first item in the collection
		/// </summary>
		public new T First
		{
			get
			{
				// Returns default(T) for an empty collection instead of indexing past the end.
				if (base.Items.Count == 0)
					return default(T);
				else
					return base.Items[0];
			}
		}
		/// <summary>
		/// Load all records from TaxRate table
		/// </summary>
		/// <returns>true is one or more records are loaded, else false</returns>
		public bool Load()
		{
			SqlDataReader reader = null;
			// An empty _defaultOrderBy selects the stored procedure. Otherwise the clause is
			// appended to a text query, as in "Select * From [TaxRate] ORDER BY Rate".
			if (_defaultOrderBy == string.Empty)
			{
				reader = _server.ExecuteProcAndReturnReader(@"taxrate_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)base.PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader();
			}

			// Goes through ProcessDataReader, so an empty result throws AvLoadFailedException when
			// _throwNoDataException is set.
			return this.ProcessDataReader(reader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			// Only a false result from base.ProcessReader checks the exception flag.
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
		/// Load records by TaxRateID from TaxRate table
		/// </summary>
		/// <returns>true is one or more records are loaded, else false</returns>
		public bool Load(Int64 taxRateID)
		{
			// Looks up by TaxRateID only, using the same key as Delete.
			SqlCommand cmd = (SqlCommand)base.PrepareSpCommand(@"taxrate_SelectByDbKey");
			cmd.Parameters.Add(PersistentTaxRate.FIELD_TAXRATEID, SqlDbType.BigInt);
			cmd.Parameters[PersistentTaxRate.FIELD_TAXRATEID].Value = taxRateID;

			return ProcessDataReader(cmd.ExecuteReader());
		}

		/// <summary>
		/// Delete records by TaxRateID from TaxRate table
		/// </summary>
		public void Delete(Int64 taxRateID)
		{
			// Deletes directly in the database by key, without touching the items held in the
			// collection.
			SqlCommand cmd = (SqlCommand)base.PrepareSpCommand(@"taxrate_DeleteByDbKey");
			cmd.Parameters.Add(PersistentTaxRate.FIELD_TAXRATEID, SqlDbType.BigInt);
			cmd.Parameters[PersistentTaxRate.FIELD_TAXRATEID].Value = taxRateID;
			cmd.ExecuteNonQuery();
		}

		protected override object AddNewCore()
		{
			// New items get this collection's server and the Added state, so they are set up for
			// an insert rather than treated as loaded.
			IPersistentObject o = (IPersistentObject)base.AddNewCore();
			o.DBServer = _server;
			o.RowState = DataRowState.Added;
			return o;
		}
	}
}
