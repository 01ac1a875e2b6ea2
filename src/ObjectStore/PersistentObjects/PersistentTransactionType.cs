/*
 * Maps one row of the TransactionType table to an object whose columns are held as DataField
 * values, each with a current and an original value. The constructor registers the fields in the
 * base collection and then applies defaults, nullability and length limits. Property setters flag
 * the row Modified when a value changes, and Populate loads a reader row and resets the state to
 * Unchanged. Update picks the insert, update or delete stored procedure from the row state, runs
 * it on the base's active connection and transaction, validates first for inserts and updates, and
 * stores the new identity after an insert.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Advent.Common.Attributes;
using Advent.CodeBase;
using Advent.Data.Core;
namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentTransactionType : BaseDataObject
    {
        public const string TABLE_NAME = "[TransactionType]";

        public const string FIELD_TRANSACTIONTYPEID = "TransactionTypeID";
        public const string FIELD_SHOPCODE = "ShopCode";
        public const string FIELD_CODE = "Code";
        public const string FIELD_NAME = "Name";
        public const string FIELD_DESCRIPTION = "Description";
        public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";






        /// <summary>
        /// Each field is only seen by ValidateField and the base once InitializeDataFieldCollection
        /// has added it to _fields.
        /// </summary>
        protected DataField _transactionTypeID = new DataField(FIELD_TRANSACTIONTYPEID, typeof(Int64), true);
        protected DataField _shopCode = new DataField(FIELD_SHOPCODE, typeof(String), false);
        protected DataField _code = new DataField(FIELD_CODE, typeof(Int32), false);
        protected DataField _name = new DataField(FIELD_NAME, typeof(String), false);
        protected DataField _description = new DataField(FIELD_DESCRIPTION, typeof(String), false);
        protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false);



        /// <summary>
        /// Fields are registered before SetDefaults assigns the values, nullability and max lengths
        /// that ValidateField later checks.
        /// </summary>
        public PersistentTransactionType()
        {
            InitializeDataFieldCollection();
            SetDefaults();




        }





        /// <summary>
        /// As in every property below, a setter marks the row Modified only when the new value
        /// differs, e.g. setting 5 over 5 leaves the state alone, but it sets IsDirty in either
        /// case.
        /// </summary>
        public Int64 TransactionTypeID
        {

            get
            {
				return (Convert.ToInt64(_transactionTypeID.CurrentValue));
            }

            set
            {
                if (Convert.ToInt64(_transactionTypeID.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_TRANSACTIONTYPEID);
                _transactionTypeID.CurrentValue = Convert.ToInt64(value);
                _transactionTypeID.IsDirty = true;

            }
            
		}

        public String ShopCode
        {

            get
            {
				return (Convert.ToString(_shopCode.CurrentValue));
            }

            set
            {
                if (Convert.ToString(_shopCode.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_SHOPCODE);
                _shopCode.CurrentValue = Convert.ToString(value);
                _shopCode.IsDirty = true;

            }
            
		}

        public Int32 Code
        {

            get
            {
				return (Convert.ToInt32(_code.CurrentValue));
            }

            set
            {
                if (Convert.ToInt32(_code.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_CODE);
                _code.CurrentValue = Convert.ToInt32(value);
                _code.IsDirty = true;

            }
            
		}

        public String Name
        {

            get
            {
				return (Convert.ToString(_name.CurrentValue));
            }

            set
            {
                if (Convert.ToString(_name.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_NAME);
                _name.CurrentValue = Convert.ToString(value);
                _name.IsDirty = true;

            }
            
		}

        public String Description
        {

            get
            {
				return (Convert.ToString(_description.CurrentValue));
            }

            set
            {
                if (Convert.ToString(_description.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_DESCRIPTION);
                _description.CurrentValue = Convert.ToString(value);
                _description.IsDirty = true;

            }
            
		}

        /// <summary>
        /// This value is not what gets saved: inserts send the time of Update, and updates do not
        /// send it at all.
        /// </summary>
        public DateTime RecordTimeStamp
        {

            get
            {
				return (Convert.ToDateTime(_recordTimeStamp.CurrentValue));
            }

            set
            {
                if (Convert.ToDateTime(_recordTimeStamp.CurrentValue)!=value)
                	DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
                _recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
                _recordTimeStamp.IsDirty = true;

            }
            
		}







        /// <summary>
        /// Columns that are database null keep the values from SetDefaults; otherwise both current
        /// and original values are set, so the freshly loaded field does not count as changed.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {

            if (reader[FIELD_TRANSACTIONTYPEID] != DBNull.Value)
            {
                _transactionTypeID.CurrentValue = reader[FIELD_TRANSACTIONTYPEID];
                _transactionTypeID.OriginalValue = reader[FIELD_TRANSACTIONTYPEID];
            }
            if (reader[FIELD_SHOPCODE] != DBNull.Value)
            {
                _shopCode.CurrentValue = reader[FIELD_SHOPCODE];
                _shopCode.OriginalValue = reader[FIELD_SHOPCODE];
            }
            if (reader[FIELD_CODE] != DBNull.Value)
            {
                _code.CurrentValue = reader[FIELD_CODE];
                _code.OriginalValue = reader[FIELD_CODE];
            }
            if (reader[FIELD_NAME] != DBNull.Value)
            {
                _name.CurrentValue = reader[FIELD_NAME];
                _name.OriginalValue = reader[FIELD_NAME];
            }
            if (reader[FIELD_DESCRIPTION] != DBNull.Value)
            {
                _description.CurrentValue = reader[FIELD_DESCRIPTION];
                _description.OriginalValue = reader[FIELD_DESCRIPTION];
            }
            if (reader[FIELD_RECORDTIMESTAMP] != DBNull.Value)
            {
                _recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
                _recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
            }



            // A loaded object therefore makes no database call on Update until a setter changes a
            // value.
            _dataRowState = DataRowState.Unchanged;
        }

        /// <summary>
        /// Returns without any call when nothing changed; otherwise it uses the connection and
        /// transaction owned by the base's server connection, so it joins whatever transaction is
        /// open there.
        /// </summary>
        public override void Update()
        {

            if (_dataRowState == DataRowState.Unchanged)
                return;

            SqlCommand cmd = new SqlCommand();
            cmd.Connection=(SqlConnection)_serverConnection.ActiveConnection;

            cmd.CommandType=CommandType.StoredProcedure;

            cmd.Transaction = _serverConnection.ActiveTransaction;

            // Validation runs only for Added and Modified rows; a delete goes through without
            // checking field values.
            if (_dataRowState == DataRowState.Added)
            {
                ValidateField();
                cmd.CommandText="transactiontype_Insert";
                InitAddParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Modified)
            {
                ValidateField();
                cmd.CommandText="transactiontype_Update";
                InitUpdateParameters(cmd);
            }
            else if (_dataRowState == DataRowState.Deleted)
            {
                cmd.CommandText="transactiontype_DeleteByDbKey";
                InitDeleteParameters(cmd);
            }

            cmd.ExecuteNonQuery();

            if (_dataRowState == DataRowState.Added)
            {
                // The insert procedure's return value becomes the new identity, e.g. a return of
                // 42 sets TransactionTypeID to 42 as both current and original value.
                _transactionTypeID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
                _transactionTypeID.OriginalValue = _transactionTypeID.CurrentValue;
            }


            // Any executed command, delete included, leaves the object Unchanged, so calling
            // Update again does nothing until a setter or state change marks it.
            _dataRowState = DataRowState.Unchanged;


        }
        /// <summary>
        /// Virtual so a subclass can change which fields are collected and therefore validated.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            _fields.Add(field);
        }
        protected void InitializeDataFieldCollection()
        {

            OnAddingDataFieldToCollection(_transactionTypeID);
            OnAddingDataFieldToCollection(_shopCode);
            OnAddingDataFieldToCollection(_code);
            OnAddingDataFieldToCollection(_name);
            OnAddingDataFieldToCollection(_description);
            OnAddingDataFieldToCollection(_recordTimeStamp);


        }
        /// <summary>
        /// Collects every problem before throwing one AvValidationException: a non-nullable string
        /// that is empty after trimming is missing, a non-nullable DateTime at its minimum value is
        /// invalid, and any string longer than a MaxLength other than -1 overflows. For example, a
        /// ShopCode "ABCDEFG" (7 &gt; 6) overflows and a Name of "   " is missing. Non-nullable
        /// numeric fields are not checked, so a Code of 0 passes.
        /// </summary>
        protected virtual void ValidateField()
        {

            bool validation = false;
            System.Collections.Generic.List<AvDataException> ExceptionCollection = new System.Collections.Generic.List<AvDataException>();

            foreach (DataField _field in _fields)
            {
                if (_field.Nullable == false)
                {
                    if (_field.DataType == typeof(string))
                    {
                        if (System.Convert.ToString(_field.CurrentValue).Trim()==string.Empty)
                        {
                            validation = true;
                            ExceptionCollection.Add(new AvMissingDataException(_field));
                        }
                    }
                    else if (_field.DataType == typeof(DateTime))
                    {
                        if (MyDateTime.IsMinValue((DateTime)_field.CurrentValue))
                        {
                            validation = true;
                            ExceptionCollection.Add(new AvInvalidDataException(_field));
                        }
                    }
                }
                if (_field.DataType == typeof(string))
                {
                    if (_field.MaxLength != -1 && System.Convert.ToString(_field.CurrentValue).Length > _field.MaxLength)
                    {
                        validation = true;
                        ExceptionCollection.Add(new AvDataOverflowException(_field));
                    }
                }
            }
            if (validation)
            {
                throw new AvValidationException("Update", TABLE_NAME, ExceptionCollection);
            }




        }






        /// <summary>
        /// Values set here are what a new object holds and what Populate leaves in place for null
        /// columns.
        /// </summary>
        private void SetDefaults()
        {







            // The identity starts at 0 and is only replaced by the value returned from the insert
            // in Update.
            _transactionTypeID.CurrentValue = Convert.ToInt64(0);
            _transactionTypeID.OriginalValue = _transactionTypeID.CurrentValue;
            _transactionTypeID.Nullable = false;
            _transactionTypeID.IsIdentity = true;
            _shopCode.CurrentValue = string.Empty;
            _shopCode.OriginalValue = _shopCode.CurrentValue;
            _shopCode.Nullable = false;
            // These limits (6, 20, 20) match the VarChar sizes of the procedure parameters, so
            // validation rejects values before they reach the database; keep the two in step.
            _shopCode.MaxLength = 6;
            _code.CurrentValue = Convert.ToInt32(0);
            _code.OriginalValue = _code.CurrentValue;
            _code.Nullable = false;
            _name.CurrentValue = string.Empty;
            _name.OriginalValue = _name.CurrentValue;
            _name.Nullable = false;
            _name.MaxLength = 20;
            _description.CurrentValue = string.Empty;
            _description.OriginalValue = _description.CurrentValue;
            // Description gets a length limit here, but its Nullable flag is not set in this
            // method.
            _description.MaxLength = 20;
            _recordTimeStamp.CurrentValue = DateTime.Now;
            _recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
        }

        /// <summary>
        /// The identity is not sent because the database assigns it; the timestamp sent is the
        /// moment of the insert, not the RecordTimeStamp property.
        /// </summary>
        private void InitAddParameters(SqlCommand cmd)
        {
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_CODE, SqlDbType.Int);
            cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 20);
            cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_DESCRIPTION, SqlDbType.VarChar, 20);
            cmd.Parameters[FIELD_DESCRIPTION].Value = _description.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
            cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

            // Receives the procedure's return value, which Update reads back as the new
            // TransactionTypeID.
            cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
            cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;


        }

        /// <summary>
        /// Finds the row by TransactionTypeID and rewrites the four editable columns;
        /// RecordTimeStamp is not sent.
        /// </summary>
        private void InitUpdateParameters(SqlCommand cmd)
        {
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_TRANSACTIONTYPEID, SqlDbType.BigInt);
            cmd.Parameters[FIELD_TRANSACTIONTYPEID].Value = _transactionTypeID.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 6);
            cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_CODE, SqlDbType.Int);
            cmd.Parameters[FIELD_CODE].Value = _code.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_NAME, SqlDbType.VarChar, 20);
            cmd.Parameters[FIELD_NAME].Value = _name.CurrentValue;
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_DESCRIPTION, SqlDbType.VarChar, 20);
            cmd.Parameters[FIELD_DESCRIPTION].Value = _description.CurrentValue;


        }
        /// <summary>
        /// A delete needs only the key.
        /// </summary>
        private void InitDeleteParameters(SqlCommand cmd)
        {
            //If you receive errors with this line make sure the field is in the sp
            cmd.Parameters.Add(FIELD_TRANSACTIONTYPEID, SqlDbType.BigInt);
            cmd.Parameters[FIELD_TRANSACTIONTYPEID].Value = _transactionTypeID.CurrentValue;


        }
    }

}
