/*
 * Maps one row of the EdgePoSGetConfig table to a tracked object and provides a collection that
 * loads, deletes and creates those rows. The object's nine columns each live in a DataField
 * holding a current value, an original value and a dirty flag. Setters mark the row Modified.
 * Populate fills the fields from a reader and marks the row Unchanged. Update then validates the
 * fields and runs the insert, update or delete stored procedure that matches the row state. The
 * collection loads rows through a select-all procedure, a key lookup or an ordered text query, and
 * gives each newly added object the Added state, so its first Update inserts it.
 */
using System;
using Advent.Data.Core;
using Advent.CodeBase;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Persistent record for one EdgePoSGetConfig row. DALLARAShopID and ShopCode together form the
    /// key that the delete and key-lookup procedures use.
    /// </summary>
    public class PersistentEdgePoSGetConfig : BaseDataObject 
    {
        /// <summary>
        /// Fields must be registered before SetDefaults runs, because ValidateField walks the
        /// registered collection and relies on the Nullable and MaxLength values that SetDefaults
        /// assigns.
        /// </summary>
        public PersistentEdgePoSGetConfig()
        {
            InitializeDataFieldCollection();
            SetDefaults();
        }

        /// <summary>
        /// Bracketed table name, used in the validation exception and matching the collection's
        /// _tableName.
        /// </summary>
        public const String TABLE_NAME = "[EdgePoSGetConfig]";

        /// <summary>
        /// Column names, shared by the reader lookups in Populate and the stored-procedure
        /// parameter names, so each must match both the table column and the procedure argument.
        /// </summary>
        public const String FIELD_DALLARASHOPID = "DALLARAShopID";
        public const String FIELD_SHOPCODE = "ShopCode";
        public const String FIELD_APIKEY = "APIKey";
        public const String FIELD_REMOTEIP = "RemoteIP";
        public const String FIELD_PORT = "Port";
        public const String FIELD_RETAILSTARTDATE = "RetailStartDate";
        public const String FIELD_FRANCHISESTARTDATE = "FranchiseStartDate";
        public const String FIELD_ISLOCAL = "IsLocal";
        public const String FIELD_LOGPAYLOAD = "LogPayload";

        /// <summary>
        /// Backing fields for the columns, each wrapping its current value, original value, dirty
        /// flag and validation settings.
        /// </summary>
        protected DataField _dALLARAShopID = new DataField("DALLARAShopID", typeof(int), true);
        protected DataField _shopCode = new DataField("ShopCode", typeof(String), true);
        protected DataField _aPIKey = new DataField("APIKey", typeof(String), false);
        protected DataField _remoteIP = new DataField("RemoteIP", typeof(String), false);
        protected DataField _port = new DataField("Port", typeof(int), false);
        protected DataField _retailStartDate = new DataField("RetailStartDate", typeof(DateTime), false);
        protected DataField _franchiseStartDate = new DataField("FranchiseStartDate", typeof(DateTime), false);
        protected DataField _isLocal = new DataField("IsLocal", typeof(bool), false);
        protected DataField _logPayload = new DataField("LogPayload", typeof(bool), false);

        #region Exposed Properties
        
		/// <summary>
		/// Every setter follows the same pattern. It compares the converted current value with the
		/// new one and reports a Modified state change only when they differ. It then stores the
		/// value and sets IsDirty even when nothing changed.
		/// </summary>
		public int DALLARAShopID
        {
            get { return Convert.ToInt32(_dALLARAShopID.CurrentValue); }
            set 
            { 
                // Setting the same number again skips DataStateChanged, so an otherwise Unchanged
                // row stays Unchanged and Update does nothing.
                if(Convert.ToInt32(_dALLARAShopID.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_DALLARASHOPID);
                _dALLARAShopID.CurrentValue = Convert.ToInt32(value); 
                _dALLARAShopID.IsDirty = true; 
            }
        }
		
		public String ShopCode
        {
            // Convert.ToString turns a null current value into an empty string, so readers of this
            // property never see null.
            get { return Convert.ToString(_shopCode.CurrentValue); }
            set 
            { 
                // String comparison here is ordinal and case-sensitive, so "ab" to "AB" counts as
                // a change.
                if(Convert.ToString(_shopCode.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_SHOPCODE);
                _shopCode.CurrentValue = Convert.ToString(value); 
                _shopCode.IsDirty = true; 
            }
        }
		
		public String APIKey
        {
            get { return Convert.ToString(_aPIKey.CurrentValue); }
            set 
            { 
                if(Convert.ToString(_aPIKey.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_APIKEY);
                _aPIKey.CurrentValue = Convert.ToString(value); 
                _aPIKey.IsDirty = true; 
            }
        }
		
		public String RemoteIP
        {
            get { return Convert.ToString(_remoteIP.CurrentValue); }
            set 
            { 
                if(Convert.ToString(_remoteIP.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_REMOTEIP);
                _remoteIP.CurrentValue = Convert.ToString(value); 
                _remoteIP.IsDirty = true; 
            }
        }
		
		public int Port
        {
            // Port defaults to 0. ValidateField does not check integer fields, so a 0 port passes
            // validation.
            get { return Convert.ToInt32(_port.CurrentValue); }
            set 
            { 
                if(Convert.ToInt32(_port.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_PORT);
                _port.CurrentValue = Convert.ToInt32(value); 
                _port.IsDirty = true; 
            }
        }
		
		public DateTime RetailStartDate
        {
            // Returns MyDateTime.MinValue until a date is set or loaded. ValidateField treats that
            // value as missing.
            get { return Convert.ToDateTime(_retailStartDate.CurrentValue); }
            set 
            { 
                if(Convert.ToDateTime(_retailStartDate.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_RETAILSTARTDATE);
                _retailStartDate.CurrentValue = Convert.ToDateTime(value); 
                _retailStartDate.IsDirty = true; 
            }
        }
		
		public DateTime FranchiseStartDate
        {
            get { return Convert.ToDateTime(_franchiseStartDate.CurrentValue); }
            set 
            { 
                if(Convert.ToDateTime(_franchiseStartDate.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_FRANCHISESTARTDATE);
                _franchiseStartDate.CurrentValue = Convert.ToDateTime(value); 
                _franchiseStartDate.IsDirty = true; 
            }
        }
		
		public bool IsLocal
        {
            get { return Convert.ToBoolean(_isLocal.CurrentValue); }
            set 
            { 
                if(Convert.ToBoolean(_isLocal.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_ISLOCAL);
                _isLocal.CurrentValue = Convert.ToBoolean(value); 
                _isLocal.IsDirty = true; 
            }
        }
		
		public bool LogPayload
        {
            get { return Convert.ToBoolean(_logPayload.CurrentValue); }
            set 
            { 
                if(Convert.ToBoolean(_logPayload.CurrentValue) != value)
                    DataStateChanged(System.Data.DataRowState.Modified, FIELD_LOGPAYLOAD);
                _logPayload.CurrentValue = Convert.ToBoolean(value); 
                _logPayload.IsDirty = true; 
            }
        }
		#endregion

        /// <summary>
        /// Copies each non-null column into both the current and original value, so a freshly
        /// loaded row has no pending change. A DBNull column leaves the default from SetDefaults in
        /// place.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {
			if (reader[FIELD_DALLARASHOPID] != DBNull.Value)
			{
				_dALLARAShopID.CurrentValue = reader[FIELD_DALLARASHOPID];
				_dALLARAShopID.OriginalValue = reader[FIELD_DALLARASHOPID];
			}
			
			if (reader[FIELD_SHOPCODE] != DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			
			if (reader[FIELD_APIKEY] != DBNull.Value)
			{
				_aPIKey.CurrentValue = reader[FIELD_APIKEY];
				_aPIKey.OriginalValue = reader[FIELD_APIKEY];
			}
			
			if (reader[FIELD_REMOTEIP] != DBNull.Value)
			{
				_remoteIP.CurrentValue = reader[FIELD_REMOTEIP];
				_remoteIP.OriginalValue = reader[FIELD_REMOTEIP];
			}
			
			if (reader[FIELD_PORT] != DBNull.Value)
			{
				_port.CurrentValue = reader[FIELD_PORT];
				_port.OriginalValue = reader[FIELD_PORT];
			}
			
			if (reader[FIELD_RETAILSTARTDATE] != DBNull.Value)
			{
				_retailStartDate.CurrentValue = reader[FIELD_RETAILSTARTDATE];
				_retailStartDate.OriginalValue = reader[FIELD_RETAILSTARTDATE];
			}
			
			if (reader[FIELD_FRANCHISESTARTDATE] != DBNull.Value)
			{
				_franchiseStartDate.CurrentValue = reader[FIELD_FRANCHISESTARTDATE];
				_franchiseStartDate.OriginalValue = reader[FIELD_FRANCHISESTARTDATE];
			}
			
			if (reader[FIELD_ISLOCAL] != DBNull.Value)
			{
				_isLocal.CurrentValue = reader[FIELD_ISLOCAL];
				_isLocal.OriginalValue = reader[FIELD_ISLOCAL];
			}
			
			if (reader[FIELD_LOGPAYLOAD] != DBNull.Value)
			{
				_logPayload.CurrentValue = reader[FIELD_LOGPAYLOAD];
				_logPayload.OriginalValue = reader[FIELD_LOGPAYLOAD];
			}
			
			// Set last, after all fields are copied, so that any earlier state such as Added is
			// replaced by the loaded state.
			_dataRowState = System.Data.DataRowState.Unchanged;
        }

        /// <summary>
        /// Saves pending changes through a stored procedure on the shared connection and
        /// transaction. The insert and update paths validate first, so an invalid row throws before
        /// any SQL runs. Delete skips validation because it only needs the key.
        /// </summary>
        public override void Update() 
        {
            // An Unchanged row sends nothing to the server. This includes rows just loaded by
            // Populate and rows already saved by an earlier Update.
            if(this._dataRowState == System.Data.DataRowState.Unchanged)
                return;


            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = (SqlConnection)_serverConnection.ActiveConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            // Enlisting in the active transaction lets several objects' saves commit or roll back
            // together under the caller's control.
            myCommand.Transaction = _serverConnection.ActiveTransaction;

            if(_dataRowState == DataRowState.Added)
            {
                // Throws AvValidationException listing every bad field, so the command is never
                // executed for an invalid insert.
                ValidateField();
                myCommand.CommandText = "edgeposgetconfig_Insert";
                InitAddParameters(myCommand);

            }
            else if(_dataRowState == DataRowState.Modified)
            {
                ValidateField();
                myCommand.CommandText = "edgeposgetconfig_Update";
                InitUpdateParameters(myCommand);

            }
            else if (_dataRowState == DataRowState.Deleted)
            {
                // The delete procedure receives only the two key columns set by
                // InitDeleteParameters.
                myCommand.CommandText = "edgeposgetconfig_DeleteByDbKey";
                InitDeleteParameters(myCommand);
            }

            myCommand.ExecuteNonQuery();

            // Resetting to Unchanged after a successful execute makes a second Update call a
            // no-op. If ExecuteNonQuery throws, the state is left as it was, so the save can be
            // retried.
            _dataRowState = DataRowState.Unchanged;
        }

        /// <summary>
        /// Virtual hook so a derived class can intercept or extend each field as it joins the
        /// collection that ValidateField iterates.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            _fields.Add(field);
        }

        protected void InitializeDataFieldCollection()
        {
            OnAddingDataFieldToCollection(_dALLARAShopID);
            OnAddingDataFieldToCollection(_shopCode);
            OnAddingDataFieldToCollection(_aPIKey);
            OnAddingDataFieldToCollection(_remoteIP);
            OnAddingDataFieldToCollection(_port);
            OnAddingDataFieldToCollection(_retailStartDate);
            OnAddingDataFieldToCollection(_franchiseStartDate);
            OnAddingDataFieldToCollection(_isLocal);
            OnAddingDataFieldToCollection(_logPayload);
        }

        /// <summary>
        /// Collects all problems before throwing. For example, an empty ShopCode and a
        /// seven-character RemoteIP-free ShopCode cannot both occur, but an empty APIKey together
        /// with a ShopCode of "ABCDEFG" (7 &gt; 6) yields one AvMissingDataException and one
        /// AvDataOverflowException in a single AvValidationException.
        /// </summary>
        protected virtual void ValidateField() 
        {
            bool invalidField = false; 
            List<AvDataException> exceptionList = new List<AvDataException>();

            foreach (DataField field in _fields)
            {
				// Only strings and dates are checked for missing values. Non-nullable int and bool
				// fields always pass this block.
				if(!field.Nullable)
                {
                    if(field.DataType == typeof(String))
                    {
                        // Whitespace-only strings count as missing because of Trim, so "   " for
                        // APIKey fails.
                        if(System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
	                        invalidField = true;
	                        exceptionList.Add(new AvMissingDataException(field));
                        }
                    }
                    else if(field.DataType == typeof(DateTime))
                    {
                        // A date still at MyDateTime.MinValue, the default from SetDefaults, is
                        // reported as invalid rather than missing.
                        if(MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
	                        invalidField = true;
	                        exceptionList.Add(new AvInvalidDataException(field));
                        }
                    }
				}	
				
				// The length check applies to every string field, nullable or not. A MaxLength of
				// -1 skips it. Length is measured on the untrimmed value.
				if(field.DataType == typeof(String) && field.MaxLength != - 1 && System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                {
					invalidField = true;
					exceptionList.Add(new AvDataOverflowException(field));                
				}
            }

            if(invalidField)
				throw new AvValidationException("Update", TABLE_NAME, exceptionList); 
        }

        /// <summary>
        /// Gives each field an initial value with original equal to current, so a new object starts
        /// with nothing pending. It also sets the Nullable and MaxLength rules that ValidateField
        /// enforces.
        /// </summary>
        private void SetDefaults()
        {
            #region Set Property Default Values

            _dALLARAShopID.CurrentValue = Convert.ToInt32(0);
            _dALLARAShopID.OriginalValue = _dALLARAShopID.CurrentValue;
            _dALLARAShopID.Nullable = false;

            _shopCode.CurrentValue = string.Empty;
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            _shopCode.Nullable = false;
            // These MaxLength values (6, 255, 32) match the VarChar sizes declared for the same
            // columns in the parameter builders, so any change must be made in both places.
            _shopCode.MaxLength = 6;

            _aPIKey.CurrentValue = string.Empty;
            _aPIKey.OriginalValue = _aPIKey.CurrentValue;
            _aPIKey.Nullable = false;
            _aPIKey.MaxLength = 255;

            _remoteIP.CurrentValue = string.Empty;
            _remoteIP.OriginalValue = _remoteIP.CurrentValue;
            _remoteIP.Nullable = false;
            _remoteIP.MaxLength = 32;

            _port.CurrentValue = Convert.ToInt32(0);
            _port.OriginalValue = _port.CurrentValue;
            _port.Nullable = false;

            _retailStartDate.CurrentValue = MyDateTime.MinValue;
            _retailStartDate.OriginalValue = _retailStartDate.CurrentValue;
            _retailStartDate.Nullable = false;

            _franchiseStartDate.CurrentValue = MyDateTime.MinValue;
            _franchiseStartDate.OriginalValue = _franchiseStartDate.CurrentValue;
            _franchiseStartDate.Nullable = false;

            _isLocal.CurrentValue = false;
            _isLocal.OriginalValue = _isLocal.CurrentValue;
            _isLocal.Nullable = false;

            _logPayload.CurrentValue = false;
            _logPayload.OriginalValue = _logPayload.CurrentValue;

            #endregion
        }

        /// <summary>
        /// Sends every column to the insert procedure, typed to match the column definitions.
        /// </summary>
        private void InitAddParameters(SqlCommand cmd)
        {
            #region Set Parameters
            cmd.Parameters.Add(FIELD_DALLARASHOPID, SqlDbType.Int); 
            cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6); 
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_APIKEY, SqlDbType.VarChar, 255); 
            cmd.Parameters[FIELD_APIKEY].Value = _aPIKey.CurrentValue;
            cmd.Parameters.Add(FIELD_REMOTEIP, SqlDbType.VarChar, 32); 
            cmd.Parameters[FIELD_REMOTEIP].Value = _remoteIP.CurrentValue;
            cmd.Parameters.Add(FIELD_PORT, SqlDbType.Int); 
            cmd.Parameters[FIELD_PORT].Value = _port.CurrentValue;
            cmd.Parameters.Add(FIELD_RETAILSTARTDATE, SqlDbType.DateTime); 
            cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
            cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, SqlDbType.DateTime); 
            cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
            cmd.Parameters.Add(FIELD_ISLOCAL, SqlDbType.Bit); 
            cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
            cmd.Parameters.Add(FIELD_LOGPAYLOAD, SqlDbType.Bit); 
            cmd.Parameters[FIELD_LOGPAYLOAD].Value = _logPayload.CurrentValue;
            
            // The procedure's return code is captured in a BigInt parameter named "ReturnValue"
            // and is readable from the command after execution.
            cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
            cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
            #endregion
        }

        /// <summary>
        /// Passes all columns, including the key pair, so the update procedure can locate the row
        /// by DALLARAShopID and ShopCode and overwrite the rest. This means changing a key column
        /// in memory makes the update target the new key.
        /// </summary>
        private void InitUpdateParameters(SqlCommand cmd)
        {
            #region Set Parameters
            cmd.Parameters.Add(FIELD_DALLARASHOPID, SqlDbType.Int); 
            cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6); 
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            cmd.Parameters.Add(FIELD_APIKEY, SqlDbType.VarChar, 255); 
            cmd.Parameters[FIELD_APIKEY].Value = _aPIKey.CurrentValue;
            cmd.Parameters.Add(FIELD_REMOTEIP, SqlDbType.VarChar, 32); 
            cmd.Parameters[FIELD_REMOTEIP].Value = _remoteIP.CurrentValue;
            cmd.Parameters.Add(FIELD_PORT, SqlDbType.Int); 
            cmd.Parameters[FIELD_PORT].Value = _port.CurrentValue;
            cmd.Parameters.Add(FIELD_RETAILSTARTDATE, SqlDbType.DateTime); 
            cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
            cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, SqlDbType.DateTime); 
            cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
            cmd.Parameters.Add(FIELD_ISLOCAL, SqlDbType.Bit); 
            cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
            cmd.Parameters.Add(FIELD_LOGPAYLOAD, SqlDbType.Bit); 
            cmd.Parameters[FIELD_LOGPAYLOAD].Value = _logPayload.CurrentValue;
            #endregion
        }

        /// <summary>
        /// Only the composite key is sent. Other column values have no effect on which row is
        /// deleted.
        /// </summary>
        private void InitDeleteParameters(SqlCommand cmd)
        {
			#region Set Parameters
			cmd.Parameters.Add(FIELD_DALLARASHOPID, SqlDbType.Int); 
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6); 
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			#endregion
        }
    }

    /// <summary>
    /// Typed collection of EdgePoSGetConfig records that share one server connection supplied to
    /// the base class.
    /// </summary>
    public class PersistentEdgePoSGetConfigCollection<T> : BaseDataObjectCollection<T>
    {
        public PersistentEdgePoSGetConfigCollection(ServerConnection serverConnection) : base(serverConnection)
        {
            _tableName = "[EdgePoSGetConfig]"; 
        }
        #region Exposed Properties
        /// <summary>
        /// Convenience accessor for single-row lookups. It returns default(T), null for reference
        /// types, when nothing was loaded instead of throwing.
        /// </summary>
        public T First
        {
            get 
            {
                if (Items.Count == 0) 
                    return default(T);
                return Items[0]; 
            }
        }
		#endregion

        #region Load, LoadByDbKey, Delete
        /// <summary>
        /// Loads all rows. With no default ordering it calls the select-all procedure; otherwise it
        /// runs a text query with _defaultOrderBy appended after the table name, so that string
        /// must be a complete clause such as "ORDER BY ShopCode".
        /// </summary>
        public Boolean Load()
        {
            SqlDataReader reader = null;

            if (_defaultOrderBy == String.Empty)
                reader = _server.ExecuteProcAndReturnReader("edgeposgetconfig_SelectAll");
            else
                reader = ((SqlCommand)PrepareTextCommand(String.Format("Select * From {0} {1}", _tableName, _defaultOrderBy))).ExecuteReader();
        
            // Returns ProcessReader's result directly, so an empty table yields false here without
            // the AvLoadFailedException that the key lookup can raise.
            return ProcessReader(reader);
        }

        /// <summary>
        /// Wraps ProcessReader. When no rows are read and _throwNoDataException is set, it throws
        /// AvLoadFailedException naming the table; otherwise it returns false for no data.
        /// </summary>
        private Boolean ProcessDataReader(SqlDataReader reader)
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
        /// Looks up the single row matching the composite key through the key-select procedure.
        /// ShopCode is sent as VarChar(6), the same size the object's own parameters use.
        /// </summary>
        public Boolean Load(int dALLARAShopID, string shopCode)
        {
	        SqlCommand cmd = (SqlCommand) PrepareSpCommand("edgeposgetconfig_SelectByDbKey");
	        cmd.Parameters.Add("DALLARAShopID", SqlDbType.Int); 
	        cmd.Parameters["DALLARAShopID"].Value = dALLARAShopID;
	        cmd.Parameters.Add("ShopCode", SqlDbType.VarChar, 6); 
	        cmd.Parameters["ShopCode"].Value = shopCode;

            return ProcessDataReader(cmd.ExecuteReader());
        }

        /// <summary>
        /// Deletes by key directly on the server. Any matching object already loaded in this
        /// collection is not removed or marked Deleted.
        /// </summary>
        public void Delete(int dALLARAShopID, string shopCode)
        {
	        SqlCommand cmd = (SqlCommand) PrepareSpCommand("edgeposgetconfig_DeleteByDbKey");
	        cmd.Parameters.Add("DALLARAShopID", SqlDbType.Int); 
	        cmd.Parameters["DALLARAShopID"].Value = dALLARAShopID;
	        cmd.Parameters.Add("ShopCode", SqlDbType.VarChar, 6); 
	        cmd.Parameters["ShopCode"].Value = shopCode;

	        cmd.ExecuteNonQuery();
        }
        #endregion

        /// <summary>
        /// Each object created through the collection gets the collection's server and the Added
        /// state. Its first Update therefore validates it and calls the insert procedure.
        /// </summary>
        protected override object AddNewCore()
        {
            IPersistentObject obj = (IPersistentObject)base.AddNewCore();
            obj.DBServer = this._server;
            obj.RowState = System.Data.DataRowState.Added;
            return obj;
        }

    }

}
