/*
 * Maps one row of the [CSVShopConfig] table to an object that tracks its own changes, and writes
 * it back through stored procedures. Each column is held in a DataField that the constructor adds
 * to the base class's _fields list and then gives a default value, a nullability flag and, for
 * strings, a length limit. Property setters store the new value, mark the field dirty and call
 * DataStateChanged with Modified when the value differs. Populate loads a reader row and resets
 * the state to Unchanged. Update then picks insert, update or delete from the row state, validates
 * before insert and update, and after an insert copies the returned key into CSVShopConfigID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentCSVShopConfig : BaseDataObject
    {
		public const string TABLE_NAME = "[CSVShopConfig]";

		public const string FIELD_CSVSHOPCONFIGID = "CSVShopConfigID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_CSVMAPID = "CSVMapID";
		public const string FIELD_CSVSHOPCODE = "CSVShopCode";
		public const string FIELD_CSVFOLDERPATH = "CSVFolderPath";

		/// <summary>
		/// Key column of the row. SetDefaults marks it as identity, so the insert parameters leave
		/// it out and its value comes back from the insert procedure's return value.
		/// </summary>
		protected DataField _cSVShopConfigID = new DataField(FIELD_CSVSHOPCONFIGID, typeof(int), true);
		protected DataField _shopCode = new DataField(FIELD_SHOPCODE, typeof(string), false);
		protected DataField _cSVMapID = new DataField(FIELD_CSVMAPID, typeof(int), false);
		protected DataField _cSVShopCode = new DataField(FIELD_CSVSHOPCODE, typeof(string), false);
		protected DataField _cSVFolderPath = new DataField(FIELD_CSVFOLDERPATH, typeof(string), false);

		/// <summary>
		/// Fields must be registered before validation can see them, because ValidateField only
		/// walks _fields. SetDefaults then gives every field its starting value and limits.
		/// </summary>
		public PersistentCSVShopConfig()
        {
            InitializeDataFieldCollection();
			SetDefaults();
        }

		public int CSVShopConfigID
		{
			get {return Convert.ToInt32(_cSVShopConfigID.CurrentValue);}
			// The old and new values are compared through Convert, so assigning an equal value
			// does not report a state change. IsDirty is still set to true on every assignment,
			// whether or not the value changed.
			set 
			{
				if(Convert.ToInt32(_cSVShopConfigID.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_CSVSHOPCONFIGID);
				}

				_cSVShopConfigID.CurrentValue = Convert.ToInt32(value);
				_cSVShopConfigID.IsDirty = true;
			}
		}
		public string ShopCode
		{
			get {return Convert.ToString(_shopCode.CurrentValue);}
			set 
			{
				if(Convert.ToString(_shopCode.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
				}

				_shopCode.CurrentValue = Convert.ToString(value);
				_shopCode.IsDirty = true;
			}
		}
		public int CSVMapID
		{
			get {return Convert.ToInt32(_cSVMapID.CurrentValue);}
			set 
			{
				if(Convert.ToInt32(_cSVMapID.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_CSVMAPID);
				}

				_cSVMapID.CurrentValue = Convert.ToInt32(value);
				_cSVMapID.IsDirty = true;
			}
		}
		public string CSVShopCode
		{
			get {return Convert.ToString(_cSVShopCode.CurrentValue);}
			set 
			{
				if(Convert.ToString(_cSVShopCode.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_CSVSHOPCODE);
				}

				_cSVShopCode.CurrentValue = Convert.ToString(value);
				_cSVShopCode.IsDirty = true;
			}
		}
		public string CSVFolderPath
		{
			get {return Convert.ToString(_cSVFolderPath.CurrentValue);}
			set 
			{
				if(Convert.ToString(_cSVFolderPath.CurrentValue) != value)
				{
					DataStateChanged(DataRowState.Modified, FIELD_CSVFOLDERPATH);
				}

				_cSVFolderPath.CurrentValue = Convert.ToString(value);
				_cSVFolderPath.IsDirty = true;
			}
		}

        /// <summary>
        /// Each non-null column is copied into both CurrentValue and OriginalValue. A DBNull column
        /// keeps the value the field already had, for example the default from SetDefaults. The
        /// state is set to Unchanged last, so a row that was only read is skipped by Update.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {

            if (reader[FIELD_CSVSHOPCONFIGID] != DBNull.Value)
            {
                _cSVShopConfigID.CurrentValue = reader[FIELD_CSVSHOPCONFIGID];
                _cSVShopConfigID.OriginalValue = reader[FIELD_CSVSHOPCONFIGID];
            }
            if (reader[FIELD_SHOPCODE] != DBNull.Value)
            {
                _shopCode.CurrentValue = reader[FIELD_SHOPCODE];
                _shopCode.OriginalValue = reader[FIELD_SHOPCODE];
            }
            if (reader[FIELD_CSVMAPID] != DBNull.Value)
            {
                _cSVMapID.CurrentValue = reader[FIELD_CSVMAPID];
                _cSVMapID.OriginalValue = reader[FIELD_CSVMAPID];
            }
            if (reader[FIELD_CSVSHOPCODE] != DBNull.Value)
            {
                _cSVShopCode.CurrentValue = reader[FIELD_CSVSHOPCODE];
                _cSVShopCode.OriginalValue = reader[FIELD_CSVSHOPCODE];
            }
            if (reader[FIELD_CSVFOLDERPATH] != DBNull.Value)
            {
                _cSVFolderPath.CurrentValue = reader[FIELD_CSVFOLDERPATH];
                _cSVFolderPath.OriginalValue = reader[FIELD_CSVFOLDERPATH];
            }

            _dataRowState = DataRowState.Unchanged;
        }

        public override void Update()
        {
            // An unchanged row returns at once, before any command is built.
            if (_dataRowState == DataRowState.Unchanged) return;
                
            SqlCommand cmd = new SqlCommand();
            // The command uses the shared connection and its current transaction, so this write is
            // part of whatever transaction the server connection has open.
            cmd.Connection = (System.Data.SqlClient.SqlConnection) _serverConnection.ActiveConnection;
            cmd.CommandType = CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;

            if (_dataRowState == DataRowState.Added) 
            {
                // Only insert and update run validation; a delete sends just the key.
                ValidateField();
                cmd.CommandText = "csvshopconfig_Insert";
                InitAddParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Modified) 
            {
                ValidateField();
                cmd.CommandText = "csvshopconfig_Update";
                InitUpdateParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Deleted) 
            {
                cmd.CommandText = "csvshopconfig_DeleteByDbKey";
                InitDeleteParameters(cmd);
            }

            cmd.ExecuteNonQuery();
            
            if (_dataRowState == DataRowState.Added) 
            {
                // The return value is declared as BigInt and stored here as Int64. The getter
                // converts it back with Convert.ToInt32.
                _cSVShopConfigID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_cSVShopConfigID.OriginalValue = _cSVShopConfigID.CurrentValue;
            }

            // Every completed write ends in the Unchanged state, a delete included, so calling
            // Update again does nothing.
            _dataRowState = DataRowState.Unchanged; 
        }

        /// <summary>
        /// Runs from the constructor by way of InitializeDataFieldCollection, once per field, in
        /// column order. An override in a derived class therefore runs before that class's own
        /// constructor body.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            _fields.Add(field);
        }

        protected void InitializeDataFieldCollection()
        {
			OnAddingDataFieldToCollection(_cSVShopConfigID);
			OnAddingDataFieldToCollection(_shopCode);
			OnAddingDataFieldToCollection(_cSVMapID);
			OnAddingDataFieldToCollection(_cSVShopCode);
			OnAddingDataFieldToCollection(_cSVFolderPath);
        }

        /// <summary>
        /// Collects every problem across all fields, then throws a single AvValidationException
        /// that lists them all. A non-nullable string fails when it is empty or only whitespace. A
        /// non-nullable DateTime fails at its minimum value. Non-nullable int fields such as
        /// CSVMapID are not checked, so a value of 0 passes.
        /// </summary>
        protected virtual void ValidateField()
        {
            bool hasError = false;
            List<AvDataException> errors = new List<AvDataException>();
            
            foreach (DataField field in _fields)
            {
                if (field.Nullable == false)
                {
                    if (field.DataType == typeof(string))
                    {
                        if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
                            hasError = true;
                            errors.Add(new AvMissingDataException(field));
                        }
                    }
                    else if (field.DataType == typeof(DateTime))
                    {
                        if (MyDateTime.IsMinValue( (DateTime) field.CurrentValue)) 
                        { 
                            hasError = true;
                            errors.Add(new AvInvalidDataException(field));
                        }	
                    }
                }

                if (field.DataType == typeof(string))
                {
                    // A MaxLength of -1 skips the length check. Example: a ShopCode of 11
                    // characters exceeds its MaxLength of 10 and adds an AvDataOverflowException.
                    if (field.MaxLength != -1)
                        if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                        {
                            hasError = true;
                            errors.Add(new AvDataOverflowException(field));
                        }
                }
            }

            if (hasError)
            {
                throw new AvValidationException("Update", TABLE_NAME, errors);
            }
       }

		/// <summary>
		/// CurrentValue and OriginalValue get the same default, so a new object starts with no
		/// difference between them. The MaxLength values 10, 60 and 255 match the VarChar sizes
		/// used in the parameter builders.
		/// </summary>
		private void SetDefaults()
		{

			_cSVShopConfigID.CurrentValue = Convert.ToInt32(0);
			_cSVShopConfigID.OriginalValue = _cSVShopConfigID.CurrentValue;
			_cSVShopConfigID.Nullable = false;
			_cSVShopConfigID.IsIdentity = true;
			_shopCode.CurrentValue = string.Empty;
			_shopCode.OriginalValue = _shopCode.CurrentValue;
			_shopCode.Nullable = false;
			_shopCode.MaxLength = 10;
			_cSVMapID.CurrentValue = Convert.ToInt32(0);
			_cSVMapID.OriginalValue = _cSVMapID.CurrentValue;
			_cSVMapID.Nullable = false;
			_cSVShopCode.CurrentValue = string.Empty;
			_cSVShopCode.OriginalValue = _cSVShopCode.CurrentValue;
			_cSVShopCode.Nullable = false;
			_cSVShopCode.MaxLength = 60;
			_cSVFolderPath.CurrentValue = string.Empty;
			_cSVFolderPath.OriginalValue = _cSVFolderPath.CurrentValue;
			_cSVFolderPath.Nullable = false;
			_cSVFolderPath.MaxLength = 255;
		}

		/// <summary>
		/// CSVShopConfigID is left out because it is the identity column. The ReturnValue parameter
		/// receives the new key, which Update reads after the command has run.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 10);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVMAPID, SqlDbType.Int);
            cmd.Parameters[FIELD_CSVMAPID].Value = _cSVMapID.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVSHOPCODE, SqlDbType.VarChar, 60);
            cmd.Parameters[FIELD_CSVSHOPCODE].Value = _cSVShopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVFOLDERPATH, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_CSVFOLDERPATH].Value = _cSVFolderPath.CurrentValue;
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}

		/// <summary>
		/// Every column is sent, the key included, whatever IsDirty says for each field.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
            cmd.Parameters.Add(FIELD_CSVSHOPCONFIGID, SqlDbType.Int);
            cmd.Parameters[FIELD_CSVSHOPCONFIGID].Value = _cSVShopConfigID.CurrentValue;
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 10);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVMAPID, SqlDbType.Int);
            cmd.Parameters[FIELD_CSVMAPID].Value = _cSVMapID.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVSHOPCODE, SqlDbType.VarChar, 60);
            cmd.Parameters[FIELD_CSVSHOPCODE].Value = _cSVShopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_CSVFOLDERPATH, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_CSVFOLDERPATH].Value = _cSVFolderPath.CurrentValue;
		}

		/// <summary>
		/// A delete needs only the key.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_CSVSHOPCONFIGID, SqlDbType.Int);
			cmd.Parameters[FIELD_CSVSHOPCONFIGID].Value = _cSVShopConfigID.CurrentValue;
		}
	}
}
