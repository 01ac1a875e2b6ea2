/*
 * Maps one row of the CBEGetConfigSplit table, keyed by SiteID and TransactionCode, onto typed
 * properties backed by DataField objects. The constructor registers the five fields in _fields and
 * then gives them defaults, non-null flags and string length limits. Property setters report a
 * Modified state when a value actually changes, and Populate loads a reader row and marks the
 * object Unchanged. Update uses the row state to pick the insert, update or delete stored
 * procedure. It validates before an insert or update, runs the command on the shared connection
 * and transaction, and then sets the state back to Unchanged.
 */
using System;
using Advent.Common.BOL;
using Advent.Data.Core;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentCBEGetConfigSplit: BaseDataObject
	{
		public const string TABLE_NAME = "[CBEGetConfigSplit]";
		public const string FIELD_SITEID = "SiteID";
		public const string FIELD_TRANSACTIONCODE = "TransactionCode";
		public const string FIELD_WETSTOCKTENDERTYPE = "WetStockTenderType";
		public const string FIELD_JOURNALTENDERSQLLIKEVALUE = "JournalTenderSQLLikeValue";
		public const string FIELD_UNKNOWNTRANSACTIONCODE = "UnknownTransactionCode";


		/// <summary>
		/// SiteID and TransactionCode are the two columns sent to the delete procedure and to the
		/// collection's key lookup, and they are the only fields built with true as the last
		/// argument.
		/// </summary>
		protected DataField _siteID = new DataField(FIELD_SITEID, typeof(string), true);
		protected DataField _transactionCode = new DataField(FIELD_TRANSACTIONCODE, typeof(int), true);
		protected DataField _wetStockTenderType = new DataField(FIELD_WETSTOCKTENDERTYPE, typeof(int), false);
		protected DataField _journalTenderSQLLikeValue = new DataField(FIELD_JOURNALTENDERSQLLIKEVALUE, typeof(string), false);
		protected DataField _unknownTransactionCode = new DataField(FIELD_UNKNOWNTRANSACTIONCODE, typeof(int), false);

		public PersistentCBEGetConfigSplit()
		{
			// The order matters: fields must be in _fields before SetDefaults sets Nullable and
			// MaxLength, because ValidateField only checks fields found in that collection.
			InitializeDataFieldCollection();
			SetDefaults(); 
		}


		public string SiteID
		{
			get
			{
				return Convert.ToString(_siteID.CurrentValue); 
			}
			set
			{
				// The comparison runs before the assignment, so assigning the value the field
				// already holds does not report a state change, although IsDirty is still set to
				// true.
				if (Convert.ToString(_siteID.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_SITEID);
				_siteID.CurrentValue = Convert.ToString(value);
				_siteID.IsDirty = true; 
			}
		}


		public int TransactionCode
		{
			get
			{
				return Convert.ToInt32(_transactionCode.CurrentValue); 
			}
			set
			{
				if (Convert.ToInt32(_transactionCode.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONCODE);
				_transactionCode.CurrentValue = Convert.ToInt32(value);
				_transactionCode.IsDirty = true; 
			}
		}


		public int WetStockTenderType
		{
			get
			{
				return Convert.ToInt32(_wetStockTenderType.CurrentValue); 
			}
			set
			{
				if (Convert.ToInt32(_wetStockTenderType.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_WETSTOCKTENDERTYPE);
				_wetStockTenderType.CurrentValue = Convert.ToInt32(value);
				_wetStockTenderType.IsDirty = true; 
			}
		}


		public string JournalTenderSQLLikeValue
		{
			get
			{
				return Convert.ToString(_journalTenderSQLLikeValue.CurrentValue); 
			}
			set
			{
				if (Convert.ToString(_journalTenderSQLLikeValue.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_JOURNALTENDERSQLLIKEVALUE);
				_journalTenderSQLLikeValue.CurrentValue = Convert.ToString(value);
				_journalTenderSQLLikeValue.IsDirty = true; 
			}
		}


		public int UnknownTransactionCode
		{
			get
			{
				return Convert.ToInt32(_unknownTransactionCode.CurrentValue); 
			}
			set
			{
				if (Convert.ToInt32(_unknownTransactionCode.CurrentValue) != value)
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_UNKNOWNTRANSACTIONCODE);
				_unknownTransactionCode.CurrentValue = Convert.ToInt32(value);
				_unknownTransactionCode.IsDirty = true; 
			}
		}


		protected override void Populate(SqlDataReader reader)
		{
			// A NULL column is skipped, so that field keeps whatever value it already holds; on a
			// freshly constructed object, that is the SetDefaults value for both current and
			// original.
			if (reader[FIELD_SITEID] != System.DBNull.Value)
			{
				_siteID.CurrentValue = reader[FIELD_SITEID];
				_siteID.OriginalValue = reader[FIELD_SITEID];
			}
			if (reader[FIELD_TRANSACTIONCODE] != System.DBNull.Value)
			{
				_transactionCode.CurrentValue = reader[FIELD_TRANSACTIONCODE];
				_transactionCode.OriginalValue = reader[FIELD_TRANSACTIONCODE];
			}
			if (reader[FIELD_WETSTOCKTENDERTYPE] != System.DBNull.Value)
			{
				_wetStockTenderType.CurrentValue = reader[FIELD_WETSTOCKTENDERTYPE];
				_wetStockTenderType.OriginalValue = reader[FIELD_WETSTOCKTENDERTYPE];
			}
			if (reader[FIELD_JOURNALTENDERSQLLIKEVALUE] != System.DBNull.Value)
			{
				_journalTenderSQLLikeValue.CurrentValue = reader[FIELD_JOURNALTENDERSQLLIKEVALUE];
				_journalTenderSQLLikeValue.OriginalValue = reader[FIELD_JOURNALTENDERSQLLIKEVALUE];
			}
			if (reader[FIELD_UNKNOWNTRANSACTIONCODE] != System.DBNull.Value)
			{
				_unknownTransactionCode.CurrentValue = reader[FIELD_UNKNOWNTRANSACTIONCODE];
				_unknownTransactionCode.OriginalValue = reader[FIELD_UNKNOWNTRANSACTIONCODE];
			}



			// Marking the object Unchanged after loading means a later Update with no setter calls
			// returns early and sends nothing to the database.
			_dataRowState = System.Data.DataRowState.Unchanged; 
		}

		public override void Update()
		{
			// Returns before any command is built, so an unchanged object is neither validated nor
			// written.
			if(_dataRowState == System.Data.DataRowState.Unchanged)
				return; 

			SqlCommand cmd = new SqlCommand();
			// The command borrows the connection and transaction from _serverConnection, so the
			// write takes part in whatever transaction is currently open there.
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection; 
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction; 

			if(_dataRowState == System.Data.DataRowState.Added)
			{
				//Validation
				ValidateField(); 
				//Insert
				cmd.CommandText = "cbegetconfigsplit_Insert"; 
				// The insert also gets a ReturnValue parameter, but its value is never read after
				// the command runs.
				InitAddParameters(cmd);
			}

			else if(_dataRowState == System.Data.DataRowState.Modified)
			{
				//Validation
				ValidateField(); 
				//Update
				cmd.CommandText = "cbegetconfigsplit_Update"; 
				InitUpdateParameters(cmd);
			}
			else if(_dataRowState == System.Data.DataRowState.Deleted)
			{
				// Delete skips ValidateField and sends only the two key values.
				cmd.CommandText = "cbegetconfigsplit_DeleteByDbKey"; 
				InitDeleteParameters(cmd);
			}

			// If execution throws, the next line does not run and the row state stays Added,
			// Modified or Deleted, so a later Update sends the same command again.
			cmd.ExecuteNonQuery(); 

			_dataRowState = System.Data.DataRowState.Unchanged; 
		}

		/// <summary>
		/// Each field reaches _fields only through this virtual hook, so an override that does not
		/// add a field also leaves it out of validation.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field); 
		}

		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_siteID); 
			OnAddingDataFieldToCollection(_transactionCode); 
			OnAddingDataFieldToCollection(_wetStockTenderType); 
			OnAddingDataFieldToCollection(_journalTenderSQLLikeValue); 
			OnAddingDataFieldToCollection(_unknownTransactionCode); 
		}

		protected virtual void ValidateField()	// This method does not do ANY data type checking.  It only checks for missing mandatory fields or data overflow.
		{
			// All failures are collected and then thrown together. For example, a SiteID of "   "
			// and a 61-character JournalTenderSQLLikeValue produce one AvValidationException
			// holding a missing-data entry and an overflow entry.
			System.Collections.Generic.List<AvDataException> validationExceptionList = new System.Collections.Generic.List<AvDataException>(); 
			bool validationFailed = false; 
			foreach(DataField field in _fields)
			{
				if(field.Nullable == false)
				{
					// Non-nullable int fields are not checked here, so their default of 0 always
					// passes.
					if(field.DataType == typeof(string))
					{
						// Convert.ToString turns null into an empty string, so a null and an
						// all-blank value both count as missing.
						if(System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
						{
							validationFailed = true; 
							validationExceptionList.Add(new AvMissingDataException(field)); 
						}
					}

					else if(field.DataType == typeof(System.DateTime))
					{
						if(Advent.CodeBase.MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							validationFailed = true; 
							validationExceptionList.Add(new AvInvalidDataException(field)); 
						}
					}

				}

				// The length check runs whether or not the field is nullable. A MaxLength of -1
				// turns it off.
				if(field.DataType == typeof(string))
				{
					if(field.MaxLength != -1 && System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
					{
						validationFailed = true; 
						validationExceptionList.Add(new AvDataOverflowException(field)); 
					}
				}

			}

			if(validationFailed)
				throw new AvValidationException("Update", TABLE_NAME, validationExceptionList); 

		}

		/// <summary>
		/// Setting OriginalValue equal to CurrentValue keeps fresh defaults from looking changed.
		/// Because every field is non-nullable, the two empty string fields fail validation until
		/// they are given non-blank values.
		/// </summary>
		private void SetDefaults()
		{
			_siteID.CurrentValue = string.Empty;
			_siteID.OriginalValue = _siteID.CurrentValue; 
			_siteID.Nullable = false; 
			// This limit of 10 matches the VarChar size used for SiteID in every parameter
			// builder, and 60 below matches JournalTenderSQLLikeValue.
			_siteID.MaxLength = 10;
			_transactionCode.CurrentValue = Convert.ToInt32(0);
			_transactionCode.OriginalValue = _transactionCode.CurrentValue; 
			_transactionCode.Nullable = false; 
			_wetStockTenderType.CurrentValue = Convert.ToInt32(0);
			_wetStockTenderType.OriginalValue = _wetStockTenderType.CurrentValue; 
			_wetStockTenderType.Nullable = false; 
			_journalTenderSQLLikeValue.CurrentValue = string.Empty;
			_journalTenderSQLLikeValue.OriginalValue = _journalTenderSQLLikeValue.CurrentValue; 
			_journalTenderSQLLikeValue.Nullable = false; 
			_journalTenderSQLLikeValue.MaxLength = 60;
			_unknownTransactionCode.CurrentValue = Convert.ToInt32(0);
			_unknownTransactionCode.OriginalValue = _unknownTransactionCode.CurrentValue; 
			_unknownTransactionCode.Nullable = false; 
		}

		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue; 
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue; 
			cmd.Parameters.Add(FIELD_WETSTOCKTENDERTYPE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_WETSTOCKTENDERTYPE].Value = _wetStockTenderType.CurrentValue; 
			cmd.Parameters.Add(FIELD_JOURNALTENDERSQLLIKEVALUE, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_JOURNALTENDERSQLLIKEVALUE].Value = _journalTenderSQLLikeValue.CurrentValue; 
			cmd.Parameters.Add(FIELD_UNKNOWNTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNKNOWNTRANSACTIONCODE].Value = _unknownTransactionCode.CurrentValue; 

			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt); 
			cmd.Parameters["ReturnValue"].Direction = System.Data.ParameterDirection.ReturnValue; 
		}

		/// <summary>
		/// Only current values are sent, never OriginalValue, for all five columns including the
		/// two key columns.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue; 
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue; 
			cmd.Parameters.Add(FIELD_WETSTOCKTENDERTYPE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_WETSTOCKTENDERTYPE].Value = _wetStockTenderType.CurrentValue; 
			cmd.Parameters.Add(FIELD_JOURNALTENDERSQLLIKEVALUE, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_JOURNALTENDERSQLLIKEVALUE].Value = _journalTenderSQLLikeValue.CurrentValue; 
			cmd.Parameters.Add(FIELD_UNKNOWNTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNKNOWNTRANSACTIONCODE].Value = _unknownTransactionCode.CurrentValue; 
		}

		private void InitDeleteParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue; 
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue; 
		}

	}
}
