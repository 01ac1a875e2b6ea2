/*
 * Maps one row of the CBEGetConfig table, keyed by SiteID, to an object whose eleven DataField
 * members each hold a current value, an original value and validation settings, and provides a
 * generic collection that loads and deletes such rows. The constructor registers every field in
 * _fields and then applies defaults, so later validation can walk one shared list. Property
 * setters mark the row Modified through DataStateChanged when a value really changes, and Populate
 * fills fields from a reader and resets the state to Unchanged. Update uses that row state to pick
 * the insert, update or delete stored procedure, and it validates before an insert or an update.
 * The collection loads every row through a stored procedure or an ordered text query, or one row
 * by SiteID, and marks newly added items as Added.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Data access class for "PersistentCBEGetConfig" that maps to the database table "CBEGetConfig".
	/// </summary>
	public class PersistentCBEGetConfig : BaseDataObject
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the "PersistentCBEGetConfig" class.
		/// </summary>
		public PersistentCBEGetConfig()
		{
			// Code added to control the sequence of initializing the column property. 
			InitializeDataFieldCollection();
			// SetDefaults sets the Nullable and MaxLength values that ValidateField later reads
			// while it walks _fields, and it also sets the starting values that a new, unloaded
			// object sends on insert.
			SetDefaults();
			// End of added code.
		}
		#endregion
		#region Attributes
		/// <summary>
		/// The bracketed table name appears in the AvValidationException thrown by ValidateField,
		/// and the collection constructor repeats the same literal for its own queries.
		/// </summary>
		public const String TABLE_NAME = "[CBEGetConfig]";
		/// <summary>
		/// Each FIELD_ constant serves both as the column name Populate reads from the
		/// SqlDataReader and as the stored procedure parameter name in the Init*Parameters methods,
		/// so renaming one changes both.
		/// </summary>
		public const String FIELD_SITEID = "SiteID";
		public const String FIELD_RETAILSTARTDATE = "RetailStartDate";
		public const String FIELD_FRANCHISESTARTDATE = "FranchiseStartDate";
		public const String FIELD_ISLOCAL = "IsLocal";
		public const String FIELD_SPLITTENDERS = "SplitTenders";
		public const String FIELD_GETFASTPAYRECEIPTS = "GetFastPayReceipts";
		public const String FIELD_FASTPAYTILLNO = "FastPayTillNo";
		public const String FIELD_FASTPAYTRANSACTIONCODE = "FastPayTransactionCode";
		public const String FIELD_FASTPAYSPLITBYTENDER = "FastPaySplitByTender";
		public const String FIELD_CUTOFFFROM = "CutOffFrom";
		public const String FIELD_CUTOFFTO = "CutOffTo";

		/// <summary>
		/// SiteID is the only field built with true as the third argument, and it is the only value
		/// sent by InitDeleteParameters and by the collection's key lookups.
		/// </summary>
		protected DataField _siteID = new DataField("SiteID", typeof(String), true);
		protected DataField _retailStartDate = new DataField("RetailStartDate", typeof(DateTime), false);
		protected DataField _franchiseStartDate = new DataField("FranchiseStartDate", typeof(DateTime), false);
		protected DataField _isLocal = new DataField("IsLocal", typeof(Boolean), false);
		protected DataField _splitTenders = new DataField("SplitTenders", typeof(Boolean), false);
		protected DataField _getFastPayReceipts = new DataField("GetFastPayReceipts", typeof(Boolean), false);
		protected DataField _fastPayTillNo = new DataField("FastPayTillNo", typeof(Int32), false);
		protected DataField _fastPayTransactionCode = new DataField("FastPayTransactionCode", typeof(Int32), false);
		protected DataField _fastPaySplitByTender = new DataField("FastPaySplitByTender", typeof(Boolean), false);
		/// <summary>
		/// The two cut-off fields are the only ones SetDefaults leaves without Nullable = false, so
		/// ValidateField checks only their 8-character maximum and lets an empty value through.
		/// </summary>
		protected DataField _cutOffFrom = new DataField("CutOffFrom", typeof(String), false);
		protected DataField _cutOffTo = new DataField("CutOffTo", typeof(String), false);
		#endregion
		#region Properties
		/// <summary>
		/// Every property follows this pattern: the getter converts CurrentValue to the property
		/// type, and the setter raises DataStateChanged only when the new value differs but always
		/// stores it and sets IsDirty. For example, assigning "S01" when the field already holds
		/// "S01" leaves the row state as it was yet still marks the field dirty.
		/// </summary>
		public String SiteID
		{
			get { return Convert.ToString(_siteID.CurrentValue); }
			set
			{
				if (Convert.ToString(_siteID.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_SITEID);
				}
				_siteID.CurrentValue = Convert.ToString(value);
				_siteID.IsDirty = true;
			}
		}

		/// <summary>
		/// Defaults to MyDateTime.MinValue, which ValidateField rejects for this non-nullable
		/// DateTime, so it must be given a real date before an insert or an update succeeds.
		/// </summary>
		public DateTime RetailStartDate
		{
			get { return Convert.ToDateTime(_retailStartDate.CurrentValue); }
			set
			{
				if (Convert.ToDateTime(_retailStartDate.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_RETAILSTARTDATE);
				}
				_retailStartDate.CurrentValue = Convert.ToDateTime(value);
				_retailStartDate.IsDirty = true;
			}
		}

		/// <summary>
		/// Same rule as RetailStartDate: the MinValue default fails validation until a date is set.
		/// </summary>
		public DateTime FranchiseStartDate
		{
			get { return Convert.ToDateTime(_franchiseStartDate.CurrentValue); }
			set
			{
				if (Convert.ToDateTime(_franchiseStartDate.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_FRANCHISESTARTDATE);
				}
				_franchiseStartDate.CurrentValue = Convert.ToDateTime(value);
				_franchiseStartDate.IsDirty = true;
			}
		}

		/// <summary>
		/// Boolean fields default to false and are never checked by ValidateField, which only
		/// inspects String and DateTime fields.
		/// </summary>
		public Boolean IsLocal
		{
			get { return Convert.ToBoolean(_isLocal.CurrentValue); }
			set
			{
				if (Convert.ToBoolean(_isLocal.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_ISLOCAL);
				}
				_isLocal.CurrentValue = Convert.ToBoolean(value);
				_isLocal.IsDirty = true;
			}
		}

		public Boolean SplitTenders
		{
			get { return Convert.ToBoolean(_splitTenders.CurrentValue); }
			set
			{
				if (Convert.ToBoolean(_splitTenders.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_SPLITTENDERS);
				}
				_splitTenders.CurrentValue = Convert.ToBoolean(value);
				_splitTenders.IsDirty = true;
			}
		}

		public Boolean GetFastPayReceipts
		{
			get { return Convert.ToBoolean(_getFastPayReceipts.CurrentValue); }
			set
			{
				if (Convert.ToBoolean(_getFastPayReceipts.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_GETFASTPAYRECEIPTS);
				}
				_getFastPayReceipts.CurrentValue = Convert.ToBoolean(value);
				_getFastPayReceipts.IsDirty = true;
			}
		}

		/// <summary>
		/// Integer fields default to 0, and validation never checks them, so 0 is written as-is if
		/// left unset.
		/// </summary>
		public Int32 FastPayTillNo
		{
			get { return Convert.ToInt32(_fastPayTillNo.CurrentValue); }
			set
			{
				if (Convert.ToInt32(_fastPayTillNo.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_FASTPAYTILLNO);
				}
				_fastPayTillNo.CurrentValue = Convert.ToInt32(value);
				_fastPayTillNo.IsDirty = true;
			}
		}

		public Int32 FastPayTransactionCode
		{
			get { return Convert.ToInt32(_fastPayTransactionCode.CurrentValue); }
			set
			{
				if (Convert.ToInt32(_fastPayTransactionCode.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_FASTPAYTRANSACTIONCODE);
				}
				_fastPayTransactionCode.CurrentValue = Convert.ToInt32(value);
				_fastPayTransactionCode.IsDirty = true;
			}
		}

		public Boolean FastPaySplitByTender
		{
			get { return Convert.ToBoolean(_fastPaySplitByTender.CurrentValue); }
			set
			{
				if (Convert.ToBoolean(_fastPaySplitByTender.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_FASTPAYSPLITBYTENDER);
				}
				_fastPaySplitByTender.CurrentValue = Convert.ToBoolean(value);
				_fastPaySplitByTender.IsDirty = true;
			}
		}

		/// <summary>
		/// An empty value passes validation, but more than 8 characters raises
		/// AvDataOverflowException, matching the VarChar(8) parameter.
		/// </summary>
		public String CutOffFrom
		{
			get { return Convert.ToString(_cutOffFrom.CurrentValue); }
			set
			{
				if (Convert.ToString(_cutOffFrom.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_CUTOFFFROM);
				}
				_cutOffFrom.CurrentValue = Convert.ToString(value);
				_cutOffFrom.IsDirty = true;
			}
		}

		public String CutOffTo
		{
			get { return Convert.ToString(_cutOffTo.CurrentValue); }
			set
			{
				if (Convert.ToString(_cutOffTo.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified, FIELD_CUTOFFTO);
				}
				_cutOffTo.CurrentValue = Convert.ToString(value);
				_cutOffTo.IsDirty = true;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Populates the object with data from the data reader.
		/// </summary>
		/// <param name="reader">A SqlDataReader object.</param>
		protected override void Populate(System.Data.SqlClient.SqlDataReader reader)
		{
			// A DBNull column is skipped, so the field keeps its SetDefaults value. Both
			// CurrentValue and OriginalValue are set so a loaded value does not count as a change.
			if (reader[FIELD_SITEID] != System.DBNull.Value)
			{
				_siteID.CurrentValue = reader[FIELD_SITEID];
				_siteID.OriginalValue = reader[FIELD_SITEID];
			}
			if (reader[FIELD_RETAILSTARTDATE] != System.DBNull.Value)
			{
				_retailStartDate.CurrentValue = reader[FIELD_RETAILSTARTDATE];
				_retailStartDate.OriginalValue = reader[FIELD_RETAILSTARTDATE];
			}
			if (reader[FIELD_FRANCHISESTARTDATE] != System.DBNull.Value)
			{
				_franchiseStartDate.CurrentValue = reader[FIELD_FRANCHISESTARTDATE];
				_franchiseStartDate.OriginalValue = reader[FIELD_FRANCHISESTARTDATE];
			}
			if (reader[FIELD_ISLOCAL] != System.DBNull.Value)
			{
				_isLocal.CurrentValue = reader[FIELD_ISLOCAL];
				_isLocal.OriginalValue = reader[FIELD_ISLOCAL];
			}
			if (reader[FIELD_SPLITTENDERS] != System.DBNull.Value)
			{
				_splitTenders.CurrentValue = reader[FIELD_SPLITTENDERS];
				_splitTenders.OriginalValue = reader[FIELD_SPLITTENDERS];
			}
			if (reader[FIELD_GETFASTPAYRECEIPTS] != System.DBNull.Value)
			{
				_getFastPayReceipts.CurrentValue = reader[FIELD_GETFASTPAYRECEIPTS];
				_getFastPayReceipts.OriginalValue = reader[FIELD_GETFASTPAYRECEIPTS];
			}
			if (reader[FIELD_FASTPAYTILLNO] != System.DBNull.Value)
			{
				_fastPayTillNo.CurrentValue = reader[FIELD_FASTPAYTILLNO];
				_fastPayTillNo.OriginalValue = reader[FIELD_FASTPAYTILLNO];
			}
			if (reader[FIELD_FASTPAYTRANSACTIONCODE] != System.DBNull.Value)
			{
				_fastPayTransactionCode.CurrentValue = reader[FIELD_FASTPAYTRANSACTIONCODE];
				_fastPayTransactionCode.OriginalValue = reader[FIELD_FASTPAYTRANSACTIONCODE];
			}
			if (reader[FIELD_FASTPAYSPLITBYTENDER] != System.DBNull.Value)
			{
				_fastPaySplitByTender.CurrentValue = reader[FIELD_FASTPAYSPLITBYTENDER];
				_fastPaySplitByTender.OriginalValue = reader[FIELD_FASTPAYSPLITBYTENDER];
			}
			if (reader[FIELD_CUTOFFFROM] != System.DBNull.Value)
			{
				_cutOffFrom.CurrentValue = reader[FIELD_CUTOFFFROM];
				_cutOffFrom.OriginalValue = reader[FIELD_CUTOFFFROM];
			}
			if (reader[FIELD_CUTOFFTO] != System.DBNull.Value)
			{
				_cutOffTo.CurrentValue = reader[FIELD_CUTOFFTO];
				_cutOffTo.OriginalValue = reader[FIELD_CUTOFFTO];
			}
			// Populate writes the fields directly rather than through the setters, so
			// DataStateChanged is never called here. Resetting to Unchanged makes a later Update
			// do nothing until a setter changes a value.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}//end Populate

		/// <summary>
		/// Saves this instance.
		/// </summary>
		public override void Update()
		{
			// Returning early means no command is built and no database call is made for an
			// unchanged row.
			if (_dataRowState == System.Data.DataRowState.Unchanged)
			{
				return;
			}

			System.Data.SqlClient.SqlCommand cmd = new SqlCommand();
			// The command uses the connection and transaction currently held by _serverConnection,
			// so the write joins whatever transaction the caller has open.
			cmd.Connection = (System.Data.SqlClient.SqlConnection) _serverConnection.ActiveConnection;
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;

			if (_dataRowState == System.Data.DataRowState.Added)
			{
				// ValidateField throws before ExecuteNonQuery runs, so an invalid insert sends
				// nothing to the database and leaves the row state at Added.
				ValidateField();
				cmd.CommandText = "cbegetconfig_Insert";
				InitAddParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "cbegetconfig_Update";
				InitUpdateParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Deleted)
			{
				// A delete skips validation and sends only SiteID, so the other field values do
				// not matter.
				cmd.CommandText = "cbegetconfig_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			cmd.ExecuteNonQuery();
			// The state resets only after ExecuteNonQuery returns. If the call throws, the row
			// keeps its Added, Modified or Deleted state, and a later Update sends it again.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}//end method Update

		/// <summary>
		/// This is a virtual hook for each registration. An override that skips the _fields.Add
		/// call removes that field from ValidateField's checks.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}

		/// <summary>
		/// This method is called to intialize the data field collection.
		/// Do not remove any of the codes inside this method.
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			// Registration order sets the order in which ValidateField walks the fields, and so
			// the order of entries in its exception list.
			OnAddingDataFieldToCollection(this._siteID);
			OnAddingDataFieldToCollection(this._retailStartDate);
			OnAddingDataFieldToCollection(this._franchiseStartDate);
			OnAddingDataFieldToCollection(this._isLocal);
			OnAddingDataFieldToCollection(this._splitTenders);
			OnAddingDataFieldToCollection(this._getFastPayReceipts);
			OnAddingDataFieldToCollection(this._fastPayTillNo);
			OnAddingDataFieldToCollection(this._fastPayTransactionCode);
			OnAddingDataFieldToCollection(this._fastPaySplitByTender);
			OnAddingDataFieldToCollection(this._cutOffFrom);
			OnAddingDataFieldToCollection(this._cutOffTo);

		}//end InitializeDataFieldCollection

		protected virtual void ValidateField()
		{
			// Failures are collected for all fields before any exception is thrown, so one
			// AvValidationException reports every bad field at once.
			Boolean hasError = false;
			List<AvDataException> validationExceptions = new List<AvDataException>();

			foreach (DataField tmpField in _fields)
			{
				// Null value validation for those non-nullable fields.
				if (tmpField.Nullable == false)
				{
					if (tmpField.DataType == typeof(String) )
					{
						// The value is trimmed first, so whitespace counts as missing. For
						// example, SiteID "   " becomes "" and adds an AvMissingDataException.
						if (System.Convert.ToString(tmpField.CurrentValue).Trim() == String.Empty)
						{
							hasError = true;
							validationExceptions.Add(new AvMissingDataException(tmpField));
						}
					}
					else if (tmpField.DataType == typeof(DateTime) )
					{
						// A non-nullable date still at MyDateTime.MinValue adds an
						// AvInvalidDataException rather than a missing-data one.
						if (MyDateTime.IsMinValue(Convert.ToDateTime(tmpField.CurrentValue)))
						{
							hasError = true;
							validationExceptions.Add(new AvInvalidDataException(tmpField));						
						}
					}
				}

				// String max length validation.
				if (tmpField.DataType == typeof(String) && tmpField.MaxLength != -1)
				{
					// The length is measured without trimming, and a MaxLength of -1 skips this
					// check. For example, a CutOffFrom of "123456789" has length 9, which is more
					// than 8, so an AvDataOverflowException is added.
					if (System.Convert.ToString(tmpField.CurrentValue).Length > tmpField.MaxLength)
					{
						hasError = true;
						validationExceptions.Add(new AvDataOverflowException(tmpField));
					}
				}//end if(tmpField.DataType==....
			}//end foreach	
			if (hasError)
			{
				// The operation name is always "Update", even when the failing call was an insert.
				throw new AvValidationException("Update", TABLE_NAME, validationExceptions);
			}
		}//end method ValidateField

		#region Privates

		private void SetDefaults()
		{
			// SiteID starts empty and non-nullable, so a new object fails validation until a
			// SiteID is set. Its MaxLength of 10 matches the VarChar(10) parameter.
			_siteID.CurrentValue = string.Empty;
			_siteID.OriginalValue = _siteID.CurrentValue;
			_siteID.Nullable = false;
			_siteID.MaxLength = 10;
			_retailStartDate.CurrentValue = MyDateTime.MinValue;
			_retailStartDate.OriginalValue = _retailStartDate.CurrentValue;
			_retailStartDate.Nullable = false;
			_franchiseStartDate.CurrentValue = MyDateTime.MinValue;
			_franchiseStartDate.OriginalValue = _franchiseStartDate.CurrentValue;
			_franchiseStartDate.Nullable = false;
			// Convert.ToBoolean(0) gives false and Convert.ToInt32(0) gives 0; OriginalValue
			// copies each default so a fresh object starts with no difference between the two.
			_isLocal.CurrentValue = Convert.ToBoolean(0);
			_isLocal.OriginalValue = _isLocal.CurrentValue;
			_isLocal.Nullable = false;
			_splitTenders.CurrentValue = Convert.ToBoolean(0);
			_splitTenders.OriginalValue = _splitTenders.CurrentValue;
			_splitTenders.Nullable = false;
			_getFastPayReceipts.CurrentValue = Convert.ToBoolean(0);
			_getFastPayReceipts.OriginalValue = _getFastPayReceipts.CurrentValue;
			_getFastPayReceipts.Nullable = false;
			_fastPayTillNo.CurrentValue = Convert.ToInt32(0);
			_fastPayTillNo.OriginalValue = _fastPayTillNo.CurrentValue;
			_fastPayTillNo.Nullable = false;
			_fastPayTransactionCode.CurrentValue = Convert.ToInt32(0);
			_fastPayTransactionCode.OriginalValue = _fastPayTransactionCode.CurrentValue;
			_fastPayTransactionCode.Nullable = false;
			_fastPaySplitByTender.CurrentValue = Convert.ToBoolean(0);
			_fastPaySplitByTender.OriginalValue = _fastPaySplitByTender.CurrentValue;
			_fastPaySplitByTender.Nullable = false;
			_cutOffFrom.CurrentValue = string.Empty;
			_cutOffFrom.OriginalValue = _cutOffFrom.CurrentValue;
			// The cut-off fields get a MaxLength but no Nullable setting, which is why empty
			// strings pass validation.
			_cutOffFrom.MaxLength = 8;
			_cutOffTo.CurrentValue = string.Empty;
			_cutOffTo.OriginalValue = _cutOffTo.CurrentValue;
			_cutOffTo.MaxLength = 8;
		}//end SetDefaults


		/// <summary>
		/// This method is called to initialize the Add command type.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			// The parameter sizes match the MaxLength values set in SetDefaults: 10 for SiteID and
			// 8 for the cut-off fields.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_RETAILSTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_ISLOCAL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
			cmd.Parameters.Add(FIELD_SPLITTENDERS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_SPLITTENDERS].Value = _splitTenders.CurrentValue;
			cmd.Parameters.Add(FIELD_GETFASTPAYRECEIPTS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_GETFASTPAYRECEIPTS].Value = _getFastPayReceipts.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYTILLNO, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_FASTPAYTILLNO].Value = _fastPayTillNo.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_FASTPAYTRANSACTIONCODE].Value = _fastPayTransactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYSPLITBYTENDER, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_FASTPAYSPLITBYTENDER].Value = _fastPaySplitByTender.CurrentValue;
			cmd.Parameters.Add(FIELD_CUTOFFFROM, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUTOFFFROM].Value = _cutOffFrom.CurrentValue;
			cmd.Parameters.Add(FIELD_CUTOFFTO, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUTOFFTO].Value = _cutOffTo.CurrentValue;
			// The insert procedure's return value is captured in a BigInt ReturnValue parameter,
			// but Update does not read it after the command runs.
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = System.Data.ParameterDirection.ReturnValue;
		}//end InitAddParameters

		/// <summary>
		/// This method is called to initialize the Update command type.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			// The update sends the same eleven values as the insert, without the return value, and
			// SiteID is among them as the value that identifies the row.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
			cmd.Parameters.Add(FIELD_RETAILSTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_RETAILSTARTDATE].Value = _retailStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_FRANCHISESTARTDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_FRANCHISESTARTDATE].Value = _franchiseStartDate.CurrentValue;
			cmd.Parameters.Add(FIELD_ISLOCAL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISLOCAL].Value = _isLocal.CurrentValue;
			cmd.Parameters.Add(FIELD_SPLITTENDERS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_SPLITTENDERS].Value = _splitTenders.CurrentValue;
			cmd.Parameters.Add(FIELD_GETFASTPAYRECEIPTS, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_GETFASTPAYRECEIPTS].Value = _getFastPayReceipts.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYTILLNO, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_FASTPAYTILLNO].Value = _fastPayTillNo.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYTRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_FASTPAYTRANSACTIONCODE].Value = _fastPayTransactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_FASTPAYSPLITBYTENDER, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_FASTPAYSPLITBYTENDER].Value = _fastPaySplitByTender.CurrentValue;
			cmd.Parameters.Add(FIELD_CUTOFFFROM, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUTOFFFROM].Value = _cutOffFrom.CurrentValue;
			cmd.Parameters.Add(FIELD_CUTOFFTO, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUTOFFTO].Value = _cutOffTo.CurrentValue;
		}//end InitUpdateParameters

		/// <summary>
		/// This method is called to initialize the Delete command type.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			// Only the key is sent, which is the same single parameter the collection's
			// Delete(siteID) uses.
			cmd.Parameters.Add(FIELD_SITEID, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SITEID].Value = _siteID.CurrentValue;
		}//end InitDeleteParameters
		#endregion
		#endregion
	}//end of class

	/// <summary>
	/// The constructor stores the table name in _tableName, which the ordered text query and
	/// AvLoadFailedException both use.
	/// </summary>
	public class PersistentCBEGetConfigCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentCBEGetConfigCollection(ServerConnection serverConnection)
			: base(serverConnection)
		{
			_tableName = "[CBEGetConfig]";
		}

		#region Properties

		public T First
		{
			get
			{
				// An empty collection returns default(T), which is null when T is a reference
				// type, so callers must check before using the result.
				if (Items.Count == 0)
				{
					return default(T);
				} 
				else
				{
					return Items[0];
				}
			}
		}
		#endregion

		#region Methods

		public Boolean Load()
		{
			SqlDataReader reader = null;
			// With no default ordering, the select-all stored procedure runs. Otherwise the
			// ordering text is appended to a plain query; for example, _defaultOrderBy "ORDER BY
			// SiteID" gives "Select * From [CBEGetConfig] ORDER BY SiteID".
			if (_defaultOrderBy == String.Empty)
			{
				reader = (SqlDataReader)_server.ExecuteProcAndReturnReader("cbegetconfig_SelectAll");
			}
			else
			{
				reader = ((SqlCommand)PrepareTextCommand(string.Format("Select * From {0} {1}",_tableName,_defaultOrderBy ))).ExecuteReader();
			}
			// This overload returns ProcessReader's result directly, so an empty table gives false
			// without the _throwNoDataException check that Load(siteID) applies.
			return ProcessReader(reader);
		}//end Load

		private Boolean ProcessDataReader(SqlDataReader reader)
		{
			// When ProcessReader reports failure, this method either throws AvLoadFailedException
			// or returns false, depending on _throwNoDataException.
			if (!ProcessReader(reader))
			{
				if (_throwNoDataException)
				{
					throw new AvLoadFailedException(_tableName);
				}
				return false;
			}
			return true;
		}//end ProcessDataReader

		public Boolean Load(String siteID)
		{
			// This uses the key lookup procedure with the same VarChar(10) SiteID parameter that
			// the object's own commands use.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetconfig_SelectByDbKey");
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			return ProcessDataReader(cmd.ExecuteReader());
		}//end Load by DbKey

		public void Delete(String siteID)
		{
			// The delete runs immediately through the stored procedure and does not change the
			// items already held in the collection.
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetconfig_DeleteByDbKey");
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			cmd.ExecuteNonQuery();
		}//end Delete
		#endregion

		protected override Object AddNewCore()
		{
			// The new item comes from the base class and is given this collection's server and the
			// Added state, so it is treated as a new row when it is saved.
			IPersistentObject obj = (IPersistentObject)base.AddNewCore();
			obj.DBServer = _server;
			obj.RowState = System.Data.DataRowState.Added;
			return obj;
		}
	}
}//end namespace
