// Advent.Tier.Core.ClassTemplate.cs.std
//
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Advent.Data.Core;
using System.Data.SqlClient;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Advent DataAccess class representing the '[RSGetConfigSplit]' table.
	/// </summary>
	///  DO NOT MODIFY THIS FILE.  USE PARTIAL CLASSES.
	public class PersistentRSGetConfigSplit : BaseDataObject 
	{
		#region Constants
		public const string TABLE_NAME = "[RSGetConfigSplit]";

		public const string FIELD_SITEID = "SiteID";
		public const string FIELD_TRANSACTIONCODE = "TransactionCode";
		public const string FIELD_UNKNOWNTRANSACTIONCODE = "UnknownTransactionCode";
		#endregion //Constants

		#region Member Variables
		/// <summary>
		/// The third argument is true for SiteID and TransactionCode, the two columns
		/// InitDeleteParameters sends.
		/// </summary>
		protected DataField _siteID = new DataField("SiteID", typeof(System.String), true);
		protected DataField _transactionCode = new DataField("TransactionCode", typeof(System.Int32), true);
		protected DataField _unknownTransactionCode = new DataField("UnknownTransactionCode", typeof(System.Int32), false);
		#endregion //Member Variables

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistentRSGetConfigSplit()
		{
			// The fields must be in _fields for ValidateField to see them. The virtual
			// OnAddingDataFieldToCollection runs here, before any derived constructor body.
			InitializeDataFieldCollection();
			SetDefaults();
		}
		#endregion //Constructors

		#region Public Properties

		/// <summary>
		/// Sets or Gets the SiteID property
		/// </summary>
			public System.String SiteID
			{
				get { return System.Convert.ToString(_siteID.CurrentValue); }
				set
				{
					// DataStateChanged runs only on a real change, but IsDirty is set on every
					// assignment. Assigning null counts as a change, because a null CurrentValue
					// reads back as an empty string.
					if (System.Convert.ToString(_siteID.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_SITEID);
					_siteID.CurrentValue = System.Convert.ToString(value);
					_siteID.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the TransactionCode property
		/// </summary>
			public System.Int32 TransactionCode
			{
				get { return System.Convert.ToInt32(_transactionCode.CurrentValue); }
				set
				{
					if (System.Convert.ToInt32(_transactionCode.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONCODE);
					_transactionCode.CurrentValue = System.Convert.ToInt32(value);
					_transactionCode.IsDirty = true;
				}
			}

		/// <summary>
		/// Sets or Gets the UnknownTransactionCode property
		/// </summary>
			public System.Int32 UnknownTransactionCode
			{
				get { return System.Convert.ToInt32(_unknownTransactionCode.CurrentValue); }
				set
				{
					if (System.Convert.ToInt32(_unknownTransactionCode.CurrentValue) != value)
						DataStateChanged(System.Data.DataRowState.Modified, FIELD_UNKNOWNTRANSACTIONCODE);
					_unknownTransactionCode.CurrentValue = System.Convert.ToInt32(value);
					_unknownTransactionCode.IsDirty = true;
				}
			}

		#endregion //Public Properties

		#region SqlDataReader Population Method
		/// <summary>
		/// Populates the object using the data pointed to by the passed in SqlDataReader.
		/// * NO DataStateChanged Calls Here *
		/// </summary>
		/// <remarks>
		/// * NO DataStateChanged Calls Here *
		/// </remarks>
		/// <param name="reader">
		///  SqlDataReader connected to the table and primed to read from. 
		/// </param>
		protected override void Populate(SqlDataReader reader)
		{
			//These are needed for storing the field value and original value.
			if(reader[FIELD_SITEID] != System.DBNull.Value) 
			{
				// Reader values are stored as read. A DBNull column is skipped and keeps its
				// earlier value, which on a fresh object is the SetDefaults value.
				_siteID.CurrentValue = reader[FIELD_SITEID];
				_siteID.OriginalValue = reader[FIELD_SITEID];
			}
			if(reader[FIELD_TRANSACTIONCODE] != System.DBNull.Value) 
			{
				_transactionCode.CurrentValue = reader[FIELD_TRANSACTIONCODE];
				_transactionCode.OriginalValue = reader[FIELD_TRANSACTIONCODE];
			}
			if(reader[FIELD_UNKNOWNTRANSACTIONCODE] != System.DBNull.Value) 
			{
				_unknownTransactionCode.CurrentValue = reader[FIELD_UNKNOWNTRANSACTIONCODE];
				_unknownTransactionCode.OriginalValue = reader[FIELD_UNKNOWNTRANSACTIONCODE];
			}
			
			// The state is set directly instead of through DataStateChanged, so loading never
			// marks the row Modified.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
        #endregion //SqlDataReader Population Method

		#region Update
		/// <summary>
		/// Persists data in the _dataRowState to the database using
		/// *DataAccess_Insert, *DataAccess_Update, or *DataAccess_Delete
		/// All simple types are passed as parameters.
		/// </summary>
		public override void Update()
		{
			//if we are unchanged then don't update
			if (_dataRowState == System.Data.DataRowState.Unchanged)
				return;

			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;
			
			if (_dataRowState == System.Data.DataRowState.Added) //insert
			{
				// Validation runs before parameters are added, so an invalid insert or update
				// never reaches the database. Deletes skip it.
				ValidateField();
				///<summary>
				/// stored procedure name: rsgetconfigsplit_Insert
				///</summary>
				cmd.CommandText = "rsgetconfigsplit_Insert";
				InitAddParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Modified) //update
			{
				ValidateField();
				///<summary>
				/// stored procedure name: rsgetconfigsplit_Update
				///</summary>
				cmd.CommandText = "rsgetconfigsplit_Update";
				InitUpdateParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Deleted) //delete
			{
				///<summary>
				/// stored procedure name: rsgetconfigsplit_DeleteByDbKey
				///</summary>
				cmd.CommandText = "rsgetconfigsplit_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}

			// If ExecuteNonQuery throws, the state is not reset, so the next Update repeats the
			// same operation. On success IsDirty flags and OriginalValue are left unchanged.
			cmd.ExecuteNonQuery();
			//Now that we have updated the database we are in sync, 
			//so we are unchanged
			_dataRowState = System.Data.DataRowState.Unchanged;
		}
		#endregion //Update

		#region DataField Collection Methods
		/// <summary>
		/// Method added to the OnAddingDataFieldToCollection.
		/// This is the chokepoint when adding fields to the collection regardless 
		/// of who is adding or where it is being added from.
		/// </summary>
		/// <param name="field">
		/// The field to add to the collection.
		/// </param>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}

        /// <summary>
        /// Method called by the constructures which controls which fields are added to the collection
        /// </summary>
        protected void InitializeDataFieldCollection()
        {
            OnAddingDataFieldToCollection(_siteID);
            OnAddingDataFieldToCollection(_transactionCode);
            OnAddingDataFieldToCollection(_unknownTransactionCode);
        }
		#endregion //DataField Collection Methods

		#region Private and protected Methods
        /// <summary>
        /// Here SiteID is the only string and no field is a DateTime, so the only checks are SiteID
        /// blank and SiteID over 10 characters. The two Int32 codes are never validated.
        /// </summary>
        protected virtual void ValidateField()
        {
            bool throwException = false;

            List<AvDataException> exceptionList = new List<AvDataException>();
            foreach (DataField field in _fields)
            {
                //verify data for add and update
                if (!field.Nullable)
                {
                    if (field.DataType == typeof(System.String))
                    {
                        if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
                            throwException = true;
                            exceptionList.Add(new AvMissingDataException(field));
                        }
                    }
                    if (field.DataType == typeof(System.DateTime))
                    {
                        if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
                            throwException = true;
                            exceptionList.Add(new AvInvalidDataException(field));
                        }
                    }
                }
                if (field.DataType == typeof(System.String))
                {
                    if (field.MaxLength != -1)
                    {
                        if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                        {
                            throwException = true;
                            exceptionList.Add(new AvDataOverflowException(field));
                        }
                    }
                }

            }
            if (throwException)
                throw new AvValidationException("Update", TABLE_NAME, exceptionList);

        }

		///<summary>
		/// Sets the default values into each DataField
		///</summary>
		private void SetDefaults()
		{
				_siteID.CurrentValue = string.Empty;
				_siteID.OriginalValue = _siteID.CurrentValue;
				_siteID.Nullable = false;
				_siteID.MaxLength = 10;
				// Both codes default to 0, and ValidateField does not reject 0, so an insert that
				// never sets them sends 0.
				_transactionCode.CurrentValue = System.Convert.ToInt32(0);
				_transactionCode.OriginalValue = _transactionCode.CurrentValue;
				_transactionCode.Nullable = false;
				_unknownTransactionCode.CurrentValue = System.Convert.ToInt32(0);
				_unknownTransactionCode.OriginalValue = _unknownTransactionCode.CurrentValue;
				_unknownTransactionCode.Nullable = false;
		}

		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_UNKNOWNTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNKNOWNTRANSACTIONCODE].Value = _unknownTransactionCode.CurrentValue;
			// Only the insert adds ReturnValue, and its value is not read here.
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction =  System.Data.ParameterDirection.ReturnValue;
		}

		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// All three values, including SiteID and TransactionCode, come from CurrentValue;
			// OriginalValue is never sent.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_UNKNOWNTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNKNOWNTRANSACTIONCODE].Value = _unknownTransactionCode.CurrentValue;
		}
		///<summary>
		/// Populates the passed in SqlCommand object with the parameters from
		/// each DataField
		///</summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// SiteID and TransactionCode are sent from CurrentValue, not OriginalValue, so
			// changing either before a delete sends the new values.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue;
		}
        #endregion //Private and protected Methods

    } // Class
} // Namespace
