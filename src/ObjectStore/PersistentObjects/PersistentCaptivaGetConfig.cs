/*
 * Maps one row of the [CaptivaGetConfig] table to a change-tracked object and writes it back
 * through stored procedures; SiteID is the only value the delete procedure receives. Each column
 * has a DataField that holds a current and an original value. The constructor registers the seven
 * fields in _fields and then applies defaults, nullability and string length limits. Property
 * setters report Modified through DataStateChanged, and Populate loads a row and marks the object
 * Unchanged. Update picks the insert, update or delete procedure from the row state, validating
 * first for insert and update, and resets the state to Unchanged after a successful command so
 * that a repeated Update sends nothing.
 */
using Advent.CodeBase;
using Advent.Data.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentCaptivaGetConfig : BaseDataObject
    {
        /// <summary>
        /// Bracketed so it can be placed directly into SQL text; ValidateField also passes it to
        /// AvValidationException to name the table.
        /// </summary>
        public const string TABLE_NAME = "[CaptivaGetConfig]";

        /// <summary>
        /// Each name is used three ways: to read the column from the data reader in Populate, as
        /// the stored procedure parameter name, and as the field name given to DataStateChanged. It
        /// must therefore match both the column and the procedure parameter.
        /// </summary>
        public const string FIELD_SITEID = "SiteID";
        public const string FIELD_SHOPCODE = "ShopCode";
        public const string FIELD_RETAILSTARTDATE = "RetailStartDate";
        public const string FIELD_APIUSER = "APIUser";
        public const string FIELD_APIPASS = "APIPass";
        public const string FIELD_ISLOCAL = "IsLocal";
        public const string FIELD_LOGPAYLOAD = "LogPayload";

        /// <summary>
        /// Only _siteID is built with true as its third argument. Nullable and MaxLength are not
        /// set here but in SetDefaults.
        /// </summary>
        protected DataField _siteID = new DataField("SiteID", typeof(int), true);
        protected DataField _shopCode = new DataField("ShopCode", typeof(string), false);
        protected DataField _retailStartDate = new DataField("RetailStartDate", typeof(DateTime), false);
        protected DataField _aPIUser = new DataField("APIUser", typeof(string), false);
        protected DataField _aPIPass = new DataField("APIPass", typeof(string), false);
        protected DataField _isLocal = new DataField("IsLocal", typeof(bool), false);
        protected DataField _logPayload = new DataField("LogPayload", typeof(bool), false);


        /// <summary>
        /// After construction a new object holds blank strings, MyDateTime.MinValue and false.
        /// ValidateField rejects the blank strings and that date until real values are assigned.
        /// </summary>
        public PersistentCaptivaGetConfig()
        {
            this.InitializeDataFieldCollection();
            this.SetDefaults();
        }

        public int SiteID
        {
            get { return Convert.ToInt32(_siteID.CurrentValue); }
            set
            {
                // The change test compares converted values, so assigning an equal value reports
                // no Modified state. The field is still marked dirty on every assignment; the
                // other setters follow the same pattern.
                if (Convert.ToInt32(_siteID.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_SITEID);
                }
                _siteID.CurrentValue = Convert.ToInt32(value);
                _siteID.IsDirty = true;
            }
        }

        public string ShopCode
        {
            get { return Convert.ToString(_shopCode.CurrentValue); }
            set
            {
                if (Convert.ToString(_shopCode.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
                }
                _shopCode.CurrentValue = Convert.ToString(value);
                _shopCode.IsDirty = true;
            }
        }

        public DateTime RetailStartDate
        {
            get { return Convert.ToDateTime(_retailStartDate.CurrentValue); }
            set
            {
                if (Convert.ToDateTime(_retailStartDate.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_RETAILSTARTDATE);
                }
                _retailStartDate.CurrentValue = Convert.ToDateTime(value);
                _retailStartDate.IsDirty = true;
            }
        }

        public string APIUser
        {
            get { return Convert.ToString(_aPIUser.CurrentValue); }
            set
            {
                if (Convert.ToString(_aPIUser.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_APIUSER);
                }
                _aPIUser.CurrentValue = Convert.ToString(value);
                _aPIUser.IsDirty = true;
            }
        }

        public string APIPass
        {
            get { return Convert.ToString(_aPIPass.CurrentValue); }
            set
            {
                if (Convert.ToString(_aPIPass.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_APIPASS);
                }
                _aPIPass.CurrentValue = Convert.ToString(value);
                _aPIPass.IsDirty = true;
            }
        }

        public bool IsLocal
        {
            get { return Convert.ToBoolean(_isLocal.CurrentValue); }
            set
            {
                if (Convert.ToBoolean(_isLocal.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_ISLOCAL);
                }
                _isLocal.CurrentValue = Convert.ToBoolean(value);
                _isLocal.IsDirty = true;
            }
        }

        public bool LogPayload
        {
            get { return Convert.ToBoolean(_logPayload.CurrentValue); }
            set
            {
                if (Convert.ToBoolean(_logPayload.CurrentValue) != value)
                {
                    this.DataStateChanged(DataRowState.Modified, FIELD_LOGPAYLOAD);
                }
                _logPayload.CurrentValue = Convert.ToBoolean(value);
                _logPayload.IsDirty = true;
            }
        }

        /// <summary>
        /// Each non-NULL column sets both the current and the original value, so the loaded data
        /// counts as unchanged. A NULL column is skipped, and its field keeps whatever it already
        /// held, which is the SetDefaults value on a new object.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {
            if (reader[FIELD_SITEID] != DBNull.Value)
            {
                _siteID.CurrentValue = reader[FIELD_SITEID];
                _siteID.OriginalValue = reader[FIELD_SITEID];
            }

            if (reader[FIELD_SHOPCODE] != DBNull.Value)
            {
                _shopCode.CurrentValue = reader[FIELD_SHOPCODE];
                _shopCode.OriginalValue = reader[FIELD_SHOPCODE];
            }

            if (reader[FIELD_RETAILSTARTDATE] != DBNull.Value)
            {
                _retailStartDate.CurrentValue = reader[FIELD_RETAILSTARTDATE];
                _retailStartDate.OriginalValue = reader[FIELD_RETAILSTARTDATE];
            }

            if (reader[FIELD_APIUSER] != DBNull.Value)
            {
                _aPIUser.CurrentValue = reader[FIELD_APIUSER];
                _aPIUser.OriginalValue = reader[FIELD_APIUSER];
            }

            if (reader[FIELD_APIPASS] != DBNull.Value)
            {
                _aPIPass.CurrentValue = reader[FIELD_APIPASS];
                _aPIPass.OriginalValue = reader[FIELD_APIPASS];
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

            // The fields are written directly rather than through the setters, and this line also
            // clears any Modified state left by earlier property assignments.
            _dataRowState = DataRowState.Unchanged;
        }

        /// <summary>
        /// Sends exactly one stored procedure call, or none, chosen by _dataRowState. Parameters
        /// come from the field values at the moment of the call.
        /// </summary>
        public override void Update()
        {
            // Nothing has been added, changed or deleted since the last load or save, so no
            // command is built.
            if (_dataRowState == DataRowState.Unchanged)
                return;

            SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            // The command uses the server connection's active connection and transaction, so it
            // commits or rolls back together with the other work in that transaction.
            cmd.Connection = (System.Data.SqlClient.SqlConnection)_serverConnection.ActiveConnection;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Transaction = _serverConnection.ActiveTransaction;

            if (_dataRowState == DataRowState.Added)
            {
                // Validation runs before any parameters are added. On failure
                // AvValidationException is thrown, nothing is sent, and the state stays Added.
                this.ValidateField();

                cmd.CommandText = "captivagetconfig_Insert";
                this.InitAddParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Modified)
            {
                this.ValidateField();

                cmd.CommandText = "captivagetconfig_Update";
                this.InitUpdateParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Deleted)
            {
                // Deleted rows skip validation, so blank or over-long field values do not block a
                // delete.
                cmd.CommandText = "captivagetconfig_DeleteByDbKey";
                this.InitDeleteParameters(cmd);
            }

            cmd.ExecuteNonQuery();
            // Reached only when ExecuteNonQuery does not throw. On an exception the state stays as
            // it was, and a later Update repeats the same kind of command.
            _dataRowState = DataRowState.Unchanged;
        }
        /// <summary>
        /// Every field reaches _fields through this virtual hook. An override that does not call
        /// this version keeps the field out of ValidateField.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            this._fields.Add(field);
        }

        /// <summary>
        /// The order of these calls is the order in which ValidateField walks the fields, and so
        /// the order of the errors in the thrown exception.
        /// </summary>
        protected void InitializeDataFieldCollection()
        {
            this.OnAddingDataFieldToCollection(this._siteID);
            this.OnAddingDataFieldToCollection(this._shopCode);
            this.OnAddingDataFieldToCollection(this._retailStartDate);
            this.OnAddingDataFieldToCollection(this._aPIUser);
            this.OnAddingDataFieldToCollection(this._aPIPass);
            this.OnAddingDataFieldToCollection(this._isLocal);
            this.OnAddingDataFieldToCollection(this._logPayload);
        }

        /// <summary>
        /// Collects every problem before throwing, so a single AvValidationException lists all bad
        /// fields. For example, a new object with only SiteID set reports ShopCode, APIUser and
        /// APIPass as missing, plus RetailStartDate if MyDateTime.IsMinValue accepts its
        /// MyDateTime.MinValue default.
        /// </summary>
        protected virtual void ValidateField()
        {
            bool hasError = false;
            List<AvDataException> invalidFields = new List<AvDataException>();
            foreach (DataField field in this._fields)
            {
                if (!field.Nullable)
                {
                    // Only string and DateTime fields have a missing-value check; int and bool
                    // fields are never reported as missing.
                    if (field.DataType == typeof(string))
                    {
                        // Whitespace counts as missing: a ShopCode of three spaces trims to empty
                        // and produces AvMissingDataException.
                        if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
                            hasError = true;
                            invalidFields.Add(new AvMissingDataException(field));
                        }
                    }
                    else if (field.DataType == typeof(DateTime))
                    {
                        if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
                            hasError = true;
                            invalidFields.Add(new AvInvalidDataException(field));
                        }
                    }
                }

                // The length check applies to every string field, nullable or not, whenever
                // MaxLength is not -1, and counts untrimmed characters. A seven-character ShopCode
                // exceeds 6 and produces AvDataOverflowException.
                if (field.DataType == typeof(string))
                {
                    if (field.MaxLength != -1)
                    {
                        if ((field.CurrentValue).ToString().Length > field.MaxLength)
                        {
                            hasError = true;
                            invalidFields.Add(new AvDataOverflowException(field));
                        }
                    }
                }
            }

            if (hasError)
            {
                throw new AvValidationException("Update", TABLE_NAME, invalidFields);
            }
        }

        /// <summary>
        /// Sets the starting values and the Nullable and MaxLength rules that ValidateField
        /// enforces. The limits 6 and 255 must stay equal to the VarChar sizes in InitAddParameters
        /// and InitUpdateParameters, because SqlClient cuts a string to the parameter size.
        /// </summary>
        private void SetDefaults()
        {
            _siteID.CurrentValue = Convert.ToInt32(0);
            _siteID.OriginalValue = _siteID.CurrentValue;
            _siteID.Nullable = false;
            _shopCode.CurrentValue = "";
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            _shopCode.Nullable = false;
            _shopCode.MaxLength = 6;
            _retailStartDate.CurrentValue = MyDateTime.MinValue;
            _retailStartDate.OriginalValue = _retailStartDate.CurrentValue;
            _retailStartDate.Nullable = false;
            _aPIUser.CurrentValue = "";
            _aPIUser.OriginalValue = _aPIUser.CurrentValue;
            _aPIUser.Nullable = false;
            _aPIUser.MaxLength = 255;
            _aPIPass.CurrentValue = "";
            _aPIPass.OriginalValue = _aPIPass.CurrentValue;
            _aPIPass.Nullable = false;
            _aPIPass.MaxLength = 255;
            _isLocal.CurrentValue = false;
            _isLocal.OriginalValue = _isLocal.CurrentValue;
            _isLocal.Nullable = false;
            _logPayload.CurrentValue = false;
            _logPayload.OriginalValue = _logPayload.CurrentValue;
        }

        /// <summary>
        /// The insert passes every column, including SiteID, so the caller must supply the key. A
        /// ReturnValue parameter is declared for the procedure's return code, which Update does not
        /// inspect.
        /// </summary>
        private void InitAddParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add(FIELD_SITEID, SqlDbType.Int);
            cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;

            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

            cmd.Parameters.Add(FIELD_RETAILSTARTDATE, SqlDbType.DateTime);
            cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;

            cmd.Parameters.Add(FIELD_APIUSER, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_APIUSER].Value = _aPIUser.CurrentValue;

            cmd.Parameters.Add(FIELD_APIPASS, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_APIPASS].Value = _aPIPass.CurrentValue;

            cmd.Parameters.Add(FIELD_ISLOCAL, SqlDbType.Bit);
            cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;

            cmd.Parameters.Add(FIELD_LOGPAYLOAD, SqlDbType.Bit);
            cmd.Parameters[FIELD_LOGPAYLOAD].Value = _logPayload.CurrentValue;


            cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
            cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
        }

        /// <summary>
        /// Sends the same column values as the insert, including SiteID, but with no return-value
        /// parameter.
        /// </summary>
        private void InitUpdateParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add(FIELD_SITEID, SqlDbType.Int);
            cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;

            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

            cmd.Parameters.Add(FIELD_RETAILSTARTDATE, SqlDbType.DateTime);
            cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;

            cmd.Parameters.Add(FIELD_APIUSER, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_APIUSER].Value = _aPIUser.CurrentValue;

            cmd.Parameters.Add(FIELD_APIPASS, SqlDbType.VarChar, 255);
            cmd.Parameters[FIELD_APIPASS].Value = _aPIPass.CurrentValue;

            cmd.Parameters.Add(FIELD_ISLOCAL, SqlDbType.Bit);
            cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;

            cmd.Parameters.Add(FIELD_LOGPAYLOAD, SqlDbType.Bit);
            cmd.Parameters[FIELD_LOGPAYLOAD].Value = _logPayload.CurrentValue;


        }
        /// <summary>
        /// SiteID is the only value passed to the delete procedure.
        /// </summary>
        private void InitDeleteParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add(FIELD_SITEID, SqlDbType.Int);
            cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
        }
    }
}
