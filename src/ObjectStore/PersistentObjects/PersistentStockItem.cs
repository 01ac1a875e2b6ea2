/*
 * Maps one row of the StockItem table to an object that tracks its row state and writes itself
 * back through stored procedures, plus a generic collection that loads and deletes rows. Each
 * column is a DataField registered in the base class's _fields list and given its default,
 * nullability and length limit by SetDefaults. Setters flag the row Modified, Populate fills
 * fields from a reader and resets the row to Unchanged, and Update picks the insert, update or
 * delete procedure from the row state after ValidateField. Objects created through the
 * collection's AddNewCore start Added, so their first Update inserts them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Advent.Data.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Summary description for StockItem.
    /// </summary>
    public class PersistentStockItem : BaseDataObject
    {
		/// <summary>
		/// Bracketed table name used in validation errors; the collection sets its own copy for its
		/// text query.
		/// </summary>
		public const string TABLE_NAME		= "[StockItem]";
		/// <summary>
		/// Column names double as reader column names in Populate and as stored-procedure parameter
		/// names, so renaming one changes both.
		/// </summary>
		public const string FIELD_STOCKITEMID     = "StockItemID";
		public const string FIELD_SHOPCODE     = "ShopCode";
		public const string FIELD_SUPPLIERCODE     = "SupplierCode";
		public const string FIELD_ITEMCODE     = "ItemCode";
		public const string FIELD_ITEMBARCODE     = "ItemBarCode";
		public const string FIELD_ITEMDESCRIPTION     = "ItemDescription";
		public const string FIELD_BARCODETYPE     = "BarCodeType";
		public const string FIELD_DEPARTMENTCODE     = "DepartmentCode";
		public const string FIELD_SUBDEPARTMENTCODE     = "SubDepartmentCode";
		public const string FIELD_RECORDTIMESTAMP     = "RecordTimeStamp";
		
		/// <summary>
		/// Each DataField keeps a current and an original value; properties read and write
		/// CurrentValue, while Populate and SetDefaults set both.
		/// </summary>
		protected DataField _stockItemID = new DataField(FIELD_STOCKITEMID, typeof(System.Int64), true);
		protected DataField _shopCode = new DataField(FIELD_SHOPCODE, typeof(System.String), false);
		protected DataField _supplierCode = new DataField(FIELD_SUPPLIERCODE, typeof(System.String), false);
		protected DataField _itemCode = new DataField(FIELD_ITEMCODE, typeof(System.String), false);
		protected DataField _itemBarCode = new DataField(FIELD_ITEMBARCODE, typeof(System.String), false);
		protected DataField _itemDescription = new DataField(FIELD_ITEMDESCRIPTION, typeof(System.String), false);
		protected DataField _barCodeType = new DataField(FIELD_BARCODETYPE, typeof(System.Int32), false);
		protected DataField _departmentCode = new DataField(FIELD_DEPARTMENTCODE, typeof(System.String), false);
		protected DataField _subDepartmentCode = new DataField(FIELD_SUBDEPARTMENTCODE, typeof(System.String), false);
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(System.DateTime), false);
		
		/// <summary>
		/// Registers the fields with the base class, then gives each its default value, nullability
		/// and length limit; a new object starts with empty strings, zero numbers and the current
		/// time.
		/// </summary>
		public PersistentStockItem()
		{
			InitializeDataFieldCollection();
			SetDefaults();
		}
		
		public System.Int64 StockItemID    
		{
            get { return Convert.ToInt64(_stockItemID.CurrentValue); }
            set	
            {
                // Only a differing value reports the Modified state through DataStateChanged,
                // while IsDirty below is set on every assignment, equal value or not.
                if (Convert.ToInt64(_stockItemID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_STOCKITEMID);
                }
                _stockItemID.CurrentValue = Convert.ToInt64(value);
                _stockItemID.IsDirty = true;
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
		
		public System.String SupplierCode    
		{
            get { return Convert.ToString(_supplierCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_supplierCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_SUPPLIERCODE);
                }
                _supplierCode.CurrentValue = Convert.ToString(value);
                _supplierCode.IsDirty = true;
            }
        }
		
		public System.String ItemCode    
		{
            get { return Convert.ToString(_itemCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_itemCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMCODE);
                }
                _itemCode.CurrentValue = Convert.ToString(value);
                _itemCode.IsDirty = true;
            }
        }
		
		public System.String ItemBarCode    
		{
            get { return Convert.ToString(_itemBarCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_itemBarCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMBARCODE);
                }
                _itemBarCode.CurrentValue = Convert.ToString(value);
                _itemBarCode.IsDirty = true;
            }
        }
		
		public System.String ItemDescription    
		{
            get { return Convert.ToString(_itemDescription.CurrentValue); }
            set	
            {
                if (Convert.ToString(_itemDescription.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMDESCRIPTION);
                }
                _itemDescription.CurrentValue = Convert.ToString(value);
                _itemDescription.IsDirty = true;
            }
        }
		
		public System.Int32 BarCodeType    
		{
            get { return Convert.ToInt32(_barCodeType.CurrentValue); }
            set	
            {
                if (Convert.ToInt32(_barCodeType.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_BARCODETYPE);
                }
                _barCodeType.CurrentValue = Convert.ToInt32(value);
                _barCodeType.IsDirty = true;
            }
        }
		
		public System.String DepartmentCode    
		{
            get { return Convert.ToString(_departmentCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_departmentCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_DEPARTMENTCODE);
                }
                _departmentCode.CurrentValue = Convert.ToString(value);
                _departmentCode.IsDirty = true;
            }
        }
		
		public System.String SubDepartmentCode    
		{
            get { return Convert.ToString(_subDepartmentCode.CurrentValue); }
            set	
            {
                if (Convert.ToString(_subDepartmentCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_SUBDEPARTMENTCODE);
                }
                _subDepartmentCode.CurrentValue = Convert.ToString(value);
                _subDepartmentCode.IsDirty = true;
            }
        }
		
		public System.DateTime RecordTimeStamp    
		{
            get { return Convert.ToDateTime(_recordTimeStamp.CurrentValue); }
            set	
            {
                // DateTime comparison is exact to the tick, so a value differing only in
                // milliseconds still marks the row Modified.
                if (Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
                }
                _recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
                _recordTimeStamp.IsDirty = true;
            }
        }
		
		/// <summary>
		/// Reads every listed column by name, so the result set must contain all ten; SqlDataReader
		/// throws IndexOutOfRangeException for a name it lacks.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			// A DBNull column is skipped and keeps its default from SetDefaults, e.g. a null
			// ItemBarCode stays String.Empty.
			if (reader[FIELD_STOCKITEMID] != System.DBNull.Value)
			{
				_stockItemID.CurrentValue = reader[FIELD_STOCKITEMID];
				_stockItemID.OriginalValue = reader[FIELD_STOCKITEMID];
			}
			if (reader[FIELD_SHOPCODE] != System.DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if (reader[FIELD_SUPPLIERCODE] != System.DBNull.Value)
			{
				_supplierCode.CurrentValue = reader[FIELD_SUPPLIERCODE];
				_supplierCode.OriginalValue = reader[FIELD_SUPPLIERCODE];
			}
			if (reader[FIELD_ITEMCODE] != System.DBNull.Value)
			{
				_itemCode.CurrentValue = reader[FIELD_ITEMCODE];
				_itemCode.OriginalValue = reader[FIELD_ITEMCODE];
			}
			if (reader[FIELD_ITEMBARCODE] != System.DBNull.Value)
			{
				_itemBarCode.CurrentValue = reader[FIELD_ITEMBARCODE];
				_itemBarCode.OriginalValue = reader[FIELD_ITEMBARCODE];
			}
			if (reader[FIELD_ITEMDESCRIPTION] != System.DBNull.Value)
			{
				_itemDescription.CurrentValue = reader[FIELD_ITEMDESCRIPTION];
				_itemDescription.OriginalValue = reader[FIELD_ITEMDESCRIPTION];
			}
			if (reader[FIELD_BARCODETYPE] != System.DBNull.Value)
			{
				_barCodeType.CurrentValue = reader[FIELD_BARCODETYPE];
				_barCodeType.OriginalValue = reader[FIELD_BARCODETYPE];
			}
			if (reader[FIELD_DEPARTMENTCODE] != System.DBNull.Value)
			{
				_departmentCode.CurrentValue = reader[FIELD_DEPARTMENTCODE];
				_departmentCode.OriginalValue = reader[FIELD_DEPARTMENTCODE];
			}
			if (reader[FIELD_SUBDEPARTMENTCODE] != System.DBNull.Value)
			{
				_subDepartmentCode.CurrentValue = reader[FIELD_SUBDEPARTMENTCODE];
				_subDepartmentCode.OriginalValue = reader[FIELD_SUBDEPARTMENTCODE];
			}
			if (reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			// Current and original values now match the database, so the row stays Unchanged until
			// a setter or the collection changes its state.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Writes the row with the stored procedure chosen by its state and returns it to
		/// Unchanged; an Unchanged row costs no database call. The command runs on the connection
		/// and transaction of _serverConnection, so it joins whatever transaction is open there.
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
				// Inserts and updates are validated first; a failure throws AvValidationException
				// before any command runs, leaving the row state as it was.
				ValidateField();

				cmd.CommandText = "stockitem_Insert";
				InitAddParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Modified)
			{
				ValidateField();

				cmd.CommandText = "stockitem_Update";
				InitUpdateParameters(cmd);
			}
			else if( _dataRowState == DataRowState.Deleted)
			{
				// Deletes skip validation, since only the key is sent.
				cmd.CommandText = "stockitem_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			
			cmd.ExecuteNonQuery();
			if(_dataRowState == DataRowState.Added)
			{
				// The insert procedure's return value is the new identity, copied into both values
				// so later updates and deletes target the inserted row; if the procedure returns
				// 42, StockItemID reads 42 after Update.
				_stockItemID.CurrentValue =  Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_stockItemID.OriginalValue = _stockItemID.CurrentValue;
			}
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		
		/// <summary>
		/// Every field joins the base class's _fields through this virtual hook, and ValidateField
		/// checks only the fields that reach _fields.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection( DataField field)
		{
			_fields.Add( field);
		}
	
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_stockItemID);
			OnAddingDataFieldToCollection(_shopCode);
			OnAddingDataFieldToCollection(_supplierCode);
			OnAddingDataFieldToCollection(_itemCode);
			OnAddingDataFieldToCollection(_itemBarCode);
			OnAddingDataFieldToCollection(_itemDescription);
			OnAddingDataFieldToCollection(_barCodeType);
			OnAddingDataFieldToCollection(_departmentCode);
			OnAddingDataFieldToCollection(_subDepartmentCode);
			OnAddingDataFieldToCollection(_recordTimeStamp);
		}
		
		/// <summary>
		/// Collects every problem across all fields before throwing one AvValidationException, so a
		/// caller sees them together. Non-nullable strings empty after trimming give
		/// AvMissingDataException, non-nullable dates for which MyDateTime.IsMinValue is true give
		/// AvInvalidDataException, and strings longer than MaxLength give AvDataOverflowException;
		/// non-nullable numbers such as BarCodeType pass with any value. Example: a new item with
		/// ShopCode "ABCDEFG" and no ItemCode fails with an overflow for ShopCode (7 &gt; 6) and
		/// missing data for ItemCode.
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
						if (System.Convert.ToString(field.CurrentValue).Trim() == String.Empty)
						{
							hasValidationException = true;
							dataExceptions.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						// The cast expects CurrentValue to hold a DateTime; SetDefaults and the
						// RecordTimeStamp setter both store one.
						if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							hasValidationException = true;
							dataExceptions.Add(new AvInvalidDataException(field));
                        }
                    }
                }

                // A MaxLength of -1 skips the length check; this check applies to nullable strings
                // too.
                if (field.DataType == typeof(string) && field.MaxLength != -1)
                {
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
        /// Limits here match the VarChar sizes in the parameter methods, e.g. ShopCode 6 and
        /// ItemDescription 60, so a value that passes ValidateField fits its parameter. Only
        /// StockItemID, ShopCode, ItemCode, BarCodeType and RecordTimeStamp are marked
        /// non-nullable.
        /// </summary>
        private void SetDefaults()
        {
			_stockItemID.CurrentValue = Convert.ToInt64(0);
			_stockItemID.OriginalValue = _stockItemID.CurrentValue;
			_stockItemID.Nullable = false;
			_stockItemID.IsIdentity = true;
			_shopCode.CurrentValue = String.Empty;
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            _shopCode.Nullable = false;
            _shopCode.MaxLength = 6;
			_supplierCode.CurrentValue = String.Empty;
            _supplierCode.OriginalValue = _supplierCode.CurrentValue;
            _supplierCode.MaxLength = 20;
			_itemCode.CurrentValue = String.Empty;
            _itemCode.OriginalValue = _itemCode.CurrentValue;
            _itemCode.Nullable = false;
            _itemCode.MaxLength = 20;
			_itemBarCode.CurrentValue = String.Empty;
            _itemBarCode.OriginalValue = _itemBarCode.CurrentValue;
            _itemBarCode.MaxLength = 30;
			_itemDescription.CurrentValue = String.Empty;
            _itemDescription.OriginalValue = _itemDescription.CurrentValue;
            _itemDescription.MaxLength = 60;
			_barCodeType.CurrentValue = Convert.ToInt32(0);
			_barCodeType.OriginalValue = _barCodeType.CurrentValue;
			_barCodeType.Nullable = false;
			_departmentCode.CurrentValue = String.Empty;
            _departmentCode.OriginalValue = _departmentCode.CurrentValue;
            _departmentCode.MaxLength = 32;
			_subDepartmentCode.CurrentValue = String.Empty;
            _subDepartmentCode.OriginalValue = _subDepartmentCode.CurrentValue;
            _subDepartmentCode.MaxLength = 10;
			// Defaults to the creation time, so a new row passes the date check without being set.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable = false;
        }

		/// <summary>
		/// StockItemID is not sent, since the database generates it; it comes back through the
		/// ReturnValue parameter read in Update.
		/// </summary>
		private void InitAddParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SUPPLIERCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SUPPLIERCODE].Value = _supplierCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ITEMCODE].Value = _itemCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMBARCODE, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_ITEMBARCODE].Value = _itemBarCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMDESCRIPTION, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ITEMDESCRIPTION].Value = _itemDescription.CurrentValue;
			cmd.Parameters.Add(FIELD_BARCODETYPE, SqlDbType.Int);
			cmd.Parameters[FIELD_BARCODETYPE].Value = _barCodeType.CurrentValue;
			cmd.Parameters.Add(FIELD_DEPARTMENTCODE, SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_DEPARTMENTCODE].Value = _departmentCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SUBDEPARTMENTCODE, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SUBDEPARTMENTCODE].Value = _subDepartmentCode.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The insert sends the time of the call, not the RecordTimeStamp property, so a value
			// set on a new object is not written by this procedure.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}
		
		/// <summary>
		/// Sends the key and the eight editable columns; RecordTimeStamp is not passed to the
		/// update procedure.
		/// </summary>
		private void InitUpdateParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_STOCKITEMID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_STOCKITEMID].Value = _stockItemID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SUPPLIERCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SUPPLIERCODE].Value = _supplierCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ITEMCODE].Value = _itemCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMBARCODE, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_ITEMBARCODE].Value = _itemBarCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ITEMDESCRIPTION, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ITEMDESCRIPTION].Value = _itemDescription.CurrentValue;
			cmd.Parameters.Add(FIELD_BARCODETYPE, SqlDbType.Int);
			cmd.Parameters[FIELD_BARCODETYPE].Value = _barCodeType.CurrentValue;
			cmd.Parameters.Add(FIELD_DEPARTMENTCODE, SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_DEPARTMENTCODE].Value = _departmentCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SUBDEPARTMENTCODE, SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SUBDEPARTMENTCODE].Value = _subDepartmentCode.CurrentValue;
		}
		
		/// <summary>
		/// Only the key identifies the row to delete.
		/// </summary>
		private void InitDeleteParameters( SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_STOCKITEMID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_STOCKITEMID].Value = _stockItemID.CurrentValue;
		} 
	}

	/// <summary>
	/// Collection of PersistentStockItem objects
	/// </summary>
	public class PersistentStockItemCollection<T> : BaseDataObjectCollection<T> 
	{

		/// <summary>
		/// The bracketed table name is what Load() puts into its text query.
		/// </summary>
		public PersistentStockItemCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = "[StockItem]";
		}

		/// <summary>
		/// Returns default(T), null for reference types, when nothing is loaded, instead of
		/// throwing.
		/// </summary>
		public T First
		{
			get
			{
				if (Items.Count == 0)
				{
					return default(T);
				}
				return Items[0];
			}
		}

		/// <summary>
		/// With no default ordering set, runs stockitem_SelectAll; otherwise builds a text query
		/// with _defaultOrderBy appended as it stands, so it has to be a whole clause: "ORDER BY
		/// ItemCode" gives "Select * From [StockItem] ORDER BY ItemCode". The result of
		/// ProcessReader is returned directly, without the _throwNoDataException check of
		/// ProcessDataReader.
		/// </summary>
		public bool Load()
		{
			SqlDataReader rdrSqlDataReader = null;

			if (_defaultOrderBy == String.Empty)
			{
				rdrSqlDataReader = _server.ExecuteProcAndReturnReader("stockitem_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)PrepareTextCommand("Select * From " + _tableName + " " + _defaultOrderBy);
				rdrSqlDataReader = cmd.ExecuteReader();
			}
			return ProcessReader(rdrSqlDataReader);
		}

		/// <summary>
		/// When ProcessReader returns false, throws AvLoadFailedException if _throwNoDataException
		/// is set, else returns false.
		/// </summary>
		private bool ProcessDataReader(SqlDataReader reader)
		{
			if (!ProcessReader(reader))
			{
				if (_throwNoDataException)
					throw new AvLoadFailedException(_tableName);
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Loads by key through stockitem_SelectByDbKey and reports the outcome through
		/// ProcessDataReader.
		/// </summary>
		public bool Load(System.Int64 stockItemID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("stockitem_SelectByDbKey");

			cmd.Parameters.Add("StockItemID", SqlDbType.BigInt);
			cmd.Parameters["StockItemID"].Value = stockItemID;

			return ProcessDataReader(cmd.ExecuteReader());
		}
		
		/// <summary>
		/// Deletes in the database at once by key, without touching any loaded object or its row
		/// state.
		/// </summary>
		public void Delete(System.Int64 stockItemID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("stockitem_DeleteByDbKey");
			cmd.Parameters.Add("StockItemID", SqlDbType.BigInt);
			cmd.Parameters["StockItemID"].Value = stockItemID;
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// New items get the collection's server and the Added state, so their first Update runs
		/// the insert procedure.
		/// </summary>
		protected override object AddNewCore()
		{
			IPersistentObject obj = (IPersistentObject)base.AddNewCore();
			obj.DBServer = _server;
			obj.RowState = DataRowState.Added;
			return obj;
		}
	}
}
