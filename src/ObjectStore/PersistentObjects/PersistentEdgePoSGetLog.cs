/*
 * Maps one row of the [EdgePoSGetLog] table to an object that holds each of its nine columns in a
 * DataField with a current and an original value. A new instance first registers every field in
 * the shared _fields list and then gives each one a default. Rows read from the database overwrite
 * those defaults through Populate. Property setters record changes. Update turns the row state
 * into a call of the matching insert, update or delete stored procedure, and validates the field
 * values first for inserts and updates. After an insert, the identity value returned by the
 * procedure is copied back into the key field and the state returns to Unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;
using Xceed.Grid;
using System.Collections.Generic;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Summary description for PersistentEdgePoSGetLog.
    /// </summary>
    public class PersistentEdgePoSGetLog : BaseDataObject
    {
        #region Declarations

        /// <summary>
        /// Constant for accessing the associate Microsoft SQL server database table or view.
        /// </summary>
        public const string TABLE_NAME = "[EdgePoSGetLog]";

        /// <summary>
        /// Constant for accessing the associate table's EdgePoSGetLogID field.
        /// </summary>
        public const string FIELD_EDGEPOSGETLOGID = "EdgePoSGetLogID";

        /// <summary>
        /// Constant for accessing the associate table's DALLARAShopID field.
        /// </summary>
        public const string FIELD_DALLARASHOPID = "DALLARAShopID";

        /// <summary>
        /// Constant for accessing the associate table's ShopCode field.
        /// </summary>
        public const string FIELD_SHOPCODE = "ShopCode";

        /// <summary>
        /// Constant for accessing the associate table's GetDate field.
        /// </summary>
        public const string FIELD_GETDATE = "GetDate";

        /// <summary>
        /// Constant for accessing the associate table's GetModule field.
        /// </summary>
        public const string FIELD_GETMODULE = "GetModule";

        /// <summary>
        /// Constant for accessing the associate table's GetReference field.
        /// </summary>
        public const string FIELD_GETREFERENCE = "GetReference";

        /// <summary>
        /// Constant for accessing the associate table's GetResponse field.
        /// </summary>
        public const string FIELD_GETRESPONSE = "GetResponse";

        /// <summary>
        /// Constant for accessing the associate table's GetSuccess field.
        /// </summary>
        public const string FIELD_GETSUCCESS = "GetSuccess";

        /// <summary>
        /// Constant for accessing the associate table's RecordTimeStamp field.
        /// </summary>
        public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";

        /// <summary>
        /// The key column: SetDefaults marks it as the identity, and after an insert its value
        /// comes from the procedure's return value rather than from the caller.
        /// </summary>
        protected DataField _edgePoSGetLogID = new DataField(FIELD_EDGEPOSGETLOGID, typeof(System.Int64), true);
        protected DataField _dALLARAShopID = new DataField(FIELD_DALLARASHOPID, typeof(System.Int32), false);
        protected DataField _shopCode = new DataField(FIELD_SHOPCODE, typeof(string), false);
        protected DataField _getDate = new DataField(FIELD_GETDATE, typeof(System.DateTime), false);
        protected DataField _getModule = new DataField(FIELD_GETMODULE, typeof(string), false);
        protected DataField _getReference = new DataField(FIELD_GETREFERENCE, typeof(string), false);
        protected DataField _getResponse = new DataField(FIELD_GETRESPONSE, typeof(string), false);
        protected DataField _getSuccess = new DataField(FIELD_GETSUCCESS, typeof(System.Boolean), false);
        protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(System.DateTime), false);
        #endregion


        #region Constructors
        /// <summary>
        ///		Initializes a new instance of the <see cref="PersistentEdgePoSGetLog"/> class.
        /// </summary>
        public PersistentEdgePoSGetLog() : base()
        {
            // Fields are registered before defaults are set, so _fields lists all nine in
            // declaration order. ValidateField walks that list, so its exceptions appear in the
            // same order.
            InitializeDataFieldCollection();
            SetDefaults();
        }

        #endregion

        #region Properties
        public System.Int64 EdgePoSGetLogID
        {
            get 
            {
                // Populate stores only non-DBNull values and SetDefaults gives every field a
                // value, so the conversion has a real value to work from on both new and loaded
                // objects.
                return Convert.ToInt64(_edgePoSGetLogID.CurrentValue);
            }
            set
            {
                // This setter and the ones below share one pattern: DataStateChanged is called
                // only when the new value differs, but the field is marked dirty every time, even
                // when the same value is assigned again.
                if (Convert.ToInt64(_edgePoSGetLogID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_EDGEPOSGETLOGID);
                }
                _edgePoSGetLogID.CurrentValue = Convert.ToInt64(value);
                _edgePoSGetLogID.IsDirty = true;
            }
        }
        public System.Int32 DALLARAShopID
        {
            get 
            {
                return Convert.ToInt32(_dALLARAShopID.CurrentValue);
            }
            set
            {
                if (Convert.ToInt32(_dALLARAShopID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_DALLARASHOPID);
                }
                _dALLARAShopID.CurrentValue = Convert.ToInt32(value);
                _dALLARAShopID.IsDirty = true;
            }
        }
        public string ShopCode
        {
            get
            {
                // Convert.ToString turns a null CurrentValue into an empty string, so the string
                // properties never return null.
                return Convert.ToString(_shopCode.CurrentValue);
            }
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
        public System.DateTime GetDate
        {
            get 
            {
                return Convert.ToDateTime(_getDate.CurrentValue);
            }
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
        public string GetModule
        {
            get
            {
                return Convert.ToString(_getModule.CurrentValue);
            }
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
        public string GetReference
        {
            get
            {
                return Convert.ToString(_getReference.CurrentValue);
            }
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
        public string GetResponse
        {
            get
            {
                return Convert.ToString(_getResponse.CurrentValue);
            }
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
            get 
            {
                // SetDefaults stores Convert.ToBoolean(0), which is false, so a new log entry
                // reads as unsuccessful until this is set.
                return Convert.ToBoolean(_getSuccess.CurrentValue);
            }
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
            get 
            {
                // By default this holds the time the object was constructed. Inserts send the time
                // of the Update call instead, and updates send no timestamp parameter at all.
                return Convert.ToDateTime(_recordTimeStamp.CurrentValue);
            }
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

        #region Inherited and Overriden Methods
        /// <summary>
        /// Copies each column of the current reader row into both CurrentValue and OriginalValue,
        /// so a freshly loaded object shows no difference between them. A column holding DBNull is
        /// skipped, and the field keeps its previous value; on a new instance that is the
        /// SetDefaults value, so a NULL GetReference reads back as an empty string. The reader must
        /// already be positioned on a row and expose all nine column names.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {

			if(reader[FIELD_EDGEPOSGETLOGID] != System.DBNull.Value)
			{
				_edgePoSGetLogID.CurrentValue = reader[FIELD_EDGEPOSGETLOGID];
				_edgePoSGetLogID.OriginalValue = reader[FIELD_EDGEPOSGETLOGID];
			}
			if(reader[FIELD_DALLARASHOPID] != System.DBNull.Value)
			{
				_dALLARAShopID.CurrentValue = reader[FIELD_DALLARASHOPID];
				_dALLARAShopID.OriginalValue = reader[FIELD_DALLARASHOPID];
			}
			if(reader[FIELD_SHOPCODE] != System.DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if(reader[FIELD_GETDATE] != System.DBNull.Value)
			{
				_getDate.CurrentValue = reader[FIELD_GETDATE];
				_getDate.OriginalValue = reader[FIELD_GETDATE];
			}
			if(reader[FIELD_GETMODULE] != System.DBNull.Value)
			{
				_getModule.CurrentValue = reader[FIELD_GETMODULE];
				_getModule.OriginalValue = reader[FIELD_GETMODULE];
			}
			if(reader[FIELD_GETREFERENCE] != System.DBNull.Value)
			{
				_getReference.CurrentValue = reader[FIELD_GETREFERENCE];
				_getReference.OriginalValue = reader[FIELD_GETREFERENCE];
			}
			if(reader[FIELD_GETRESPONSE] != System.DBNull.Value)
			{
				_getResponse.CurrentValue = reader[FIELD_GETRESPONSE];
				_getResponse.OriginalValue = reader[FIELD_GETRESPONSE];
			}
			if(reader[FIELD_GETSUCCESS] != System.DBNull.Value)
			{
				_getSuccess.CurrentValue = reader[FIELD_GETSUCCESS];
				_getSuccess.OriginalValue = reader[FIELD_GETSUCCESS];
			}
			if(reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}

            // The loaded values match the database, so the state is reset; Update then does
            // nothing for this row until the state changes again.
            _dataRowState = System.Data.DataRowState.Unchanged;
            return;
        }

        /// <summary>
        /// Sends the pending change for this one row through the connection and transaction held by
        /// _serverConnection, so the statement runs inside any transaction already open there. An
        /// Unchanged row returns before any command is created. Added and Modified rows are
        /// validated first, and ValidateField throws before anything is executed if a field fails.
        /// Deleted rows skip validation because only the key is sent.
        /// </summary>
        public override void Update()
        {
            if (_dataRowState == System.Data.DataRowState.Unchanged)
            {
                return; // no need to do anything
            }
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Transaction = _serverConnection.ActiveTransaction;
            if (_dataRowState == DataRowState.Added)
			{
                ValidateField();
                cmd.CommandText = "edgeposgetlog_Insert";
                InitAddParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Modified)
            {
                ValidateField();
                cmd.CommandText = "edgeposgetlog_Update";
                InitUpdateParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Deleted)
            {
                cmd.CommandText = "edgeposgetlog_DeleteByDbKey";
                InitDeleteParameters(cmd);
            }
            cmd.ExecuteNonQuery();
			if (_dataRowState == DataRowState.Added)
			{
				// The insert procedure reports the new identity as its return value, read through
				// the "ReturnValue" parameter added in InitAddParameters. Copying it into both
				// values means a later Modified or Deleted update targets this new row.
				_edgePoSGetLogID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_edgePoSGetLogID.OriginalValue = _edgePoSGetLogID.CurrentValue;
			}
            // This line is reached only if the command ran without throwing; a failing command
            // leaves the previous state in place.
            _dataRowState = DataRowState.Unchanged;
       }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Every field passes through here on its way into _fields. An override that neither calls
        /// base nor adds the field leaves that field out of ValidateField.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            this._fields.Add(field);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the fields for this collection. 
        /// </summary>     
        protected void InitializeDataFieldCollection()
        {
            OnAddingDataFieldToCollection(_edgePoSGetLogID);
            OnAddingDataFieldToCollection(_dALLARAShopID);
            OnAddingDataFieldToCollection(_shopCode);
            OnAddingDataFieldToCollection(_getDate);
            OnAddingDataFieldToCollection(_getModule);
            OnAddingDataFieldToCollection(_getReference);
            OnAddingDataFieldToCollection(_getResponse);
            OnAddingDataFieldToCollection(_getSuccess);
            OnAddingDataFieldToCollection(_recordTimeStamp);
        }

        /// <summary>
        ///   Validates data prior to sending to the database.
        /// </summary>
        /// <exception cref="AvValidationException">Thrown when field is missing required data.</exception> 
        protected virtual void ValidateField()
        {
            // Failures are collected rather than thrown one at a time, so a single
            // AvValidationException reports every bad field together.
            bool exc = false;
            List<AvDataException> exceptions = new List<AvDataException>();
           
            foreach (DataField field in _fields)
            {
                // Only string and DateTime fields are checked for missing data; non-nullable
                // integer and Boolean fields always pass this check.
                if (field.Nullable == false )
                {
                    if (field.DataType == typeof(string)) // check for missing string field
                    {
						// Whitespace counts as missing: a GetModule of "   " trims to an empty
						// string and fails.
						if(System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
						{
							exc = true;
							exceptions.Add(new AvMissingDataException(field));
						}
                    }
                    else if (field.DataType == typeof(DateTime)) // checking for missing date field. a date is considered missing if its the min value
                    {
                        // The cast requires a non-nullable date field to hold a DateTime. GetDate
                        // keeps its MyDateTime.MinValue default until set, so an insert without a
                        // GetDate fails here.
                        if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
                            exc = true;
                            exceptions.Add(new AvInvalidDataException(field));
                        }
                    }
                    
                }
                // This check applies to every string field, nullable or not, and a MaxLength of -1
                // means no limit is checked. For example, ShopCode has MaxLength 6, so "ABCDEFG"
                // (7 characters) is reported as an overflow.
                if (field.DataType == typeof(string) && field.MaxLength != -1) //check for data overflow
                {
                    if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                    {
                        exc = true;
                        exceptions.Add(new AvDataOverflowException(field));
                    }
                }
            }
            if (exc == true )
            {
                throw new AvValidationException("Update", TABLE_NAME, exceptions );
            }
        }

        /// <summary>
        /// This method is called to set default values for Microsoft SQL server 'not null' data fields, when an instance of this class is created.
        /// </summary>
        private void SetDefaults()
        {
            // Each default is also copied into OriginalValue, so a new object starts with no
            // difference between current and original values. The MaxLength values set here equal
            // the VarChar sizes of the stored procedure parameters, which lets ValidateField
            // reject an over-long string before the database sees it.
            _edgePoSGetLogID.CurrentValue = Convert.ToInt64(0);
            _edgePoSGetLogID.OriginalValue = _edgePoSGetLogID.CurrentValue;
            _edgePoSGetLogID.Nullable = false;
            _edgePoSGetLogID.IsIdentity = true;
            _dALLARAShopID.CurrentValue = Convert.ToInt32(0);
            _dALLARAShopID.OriginalValue = _dALLARAShopID.CurrentValue;
            _dALLARAShopID.Nullable = false;
            _shopCode.CurrentValue = String.Empty;
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            // ShopCode and GetReference are not marked Nullable = false here, so whether a blank
            // value passes validation depends on the DataField default for Nullable.
            _shopCode.MaxLength = 6;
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
            _getSuccess.CurrentValue = Convert.ToBoolean(0);
            _getSuccess.OriginalValue = _getSuccess.CurrentValue;
            _getSuccess.Nullable = false;
            _recordTimeStamp.CurrentValue = DateTime.Now;
            _recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
            _recordTimeStamp.Nullable = false;
        }

        /// <summary>
        /// Initializes the parameters for an 'add' store procedure call.
        /// </summary>
        /// <param name="cmd">The SqlCommand instance to which the parameters will be added.</param>
        private void InitAddParameters(SqlCommand cmd)
        {
			// No EdgePoSGetLogID parameter is sent, because the key is marked as an identity and
			// is read back from the return value instead.
			cmd.Parameters.Add(FIELD_DALLARASHOPID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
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
			// The current time is sent rather than RecordTimeStamp's stored value, so each insert
			// records the moment it was saved.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

            // Receives the procedure's return value; Update converts it to Int64 and stores it as
            // the new key.
            cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
            cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;

        }

        /// <summary>
        /// Initializes the parameters for an 'update' store procedure call.
        /// </summary>
        /// <param name="cmd">The SqlCommand instance to which the parameters will be added.</param>
        private void InitUpdateParameters(SqlCommand cmd)
        {
			// The key identifies the row to change. RecordTimeStamp is not among the parameters
			// passed to the update procedure.
			cmd.Parameters.Add(FIELD_EDGEPOSGETLOGID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_EDGEPOSGETLOGID].Value = _edgePoSGetLogID.CurrentValue;
			cmd.Parameters.Add(FIELD_DALLARASHOPID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_DALLARASHOPID].Value = _dALLARAShopID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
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
        /// Initializes the parameters for a 'delete' store procedure call.
        /// </summary>
        /// <param name="cmd">The SqlCommand instance to which the parameters will be added.</param>
        private void InitDeleteParameters(SqlCommand cmd)
        {

			// Only the key is passed, since that alone identifies the row to remove.
			cmd.Parameters.Add(FIELD_EDGEPOSGETLOGID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_EDGEPOSGETLOGID].Value = _edgePoSGetLogID.CurrentValue;
        }
        #endregion
    }
}
