/*
 * Maps one row of the [TraderAccount] table onto an object that holds each column as a DataField
 * with a current value and an original value. The constructor registers the fields and sets their
 * defaults and limits. Populate copies a row from a SqlDataReader into the fields and marks the
 * object Unchanged. Property setters report changes through DataStateChanged. Update then uses the
 * row state to choose the insert, update or delete stored procedure, and it validates the fields
 * first for insert and update. A successful insert writes the identity that the procedure returns
 * back into TraderAccountID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;
using System.Collections.Generic;


namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentTraderAccount : BaseDataObject
	{
		/// <summary>
		/// Table name in square brackets, so it can be placed straight into SQL text; the
		/// collection class uses it as its _tableName, and ValidateField puts it in the exception
		/// it throws.
		/// </summary>
		public const string TABLE_NAME = "[TraderAccount]";

		/// <summary>
		/// Each of these names is used three ways: as the column name read in Populate, as the
		/// DataField name, and as the stored procedure parameter name, so renaming one changes all
		/// three uses.
		/// </summary>
		public const string FIELD_TRADERACCOUNTID = "TraderAccountID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_ACCOUNTLEDGERID = "AccountLedgerID";
		public const string FIELD_ACCOUNTREFERENCE = "AccountReference";
		public const string FIELD_VALVIDORACCOUNTNUMBER = "VALVIDORAccountNumber";
		public const string FIELD_ACCOUNTNAME = "AccountName";
		public const string FIELD_ADDRESSLINE1 = "AddressLine1";
		public const string FIELD_ADDRESSLINE2 = "AddressLine2";
		public const string FIELD_ADDRESSLINE3 = "AddressLine3";
		public const string FIELD_ADDRESSLINE4 = "AddressLine4";
		public const string FIELD_CONTACTNAME = "ContactName";
		public const string FIELD_TELEPHONENO = "TelephoneNo";
		public const string FIELD_FAXNO = "FaxNo";
		public const string FIELD_MAILADDRESS = "MailAddress";
		public const string FIELD_URLADDRESS = "URLAddress";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";
		/// <summary>
		/// One DataField per column, declared in the same order as the constants; SetDefaults later
		/// sets their starting values, Nullable flags and MaxLength limits on these same instances.
		/// </summary>
		protected Advent.Data.Core.DataField _traderAccountID = new Advent.Data.Core.DataField(FIELD_TRADERACCOUNTID, typeof (System.Int64), true);
		protected Advent.Data.Core.DataField _shopCode = new Advent.Data.Core.DataField(FIELD_SHOPCODE, typeof (System.String));
		protected Advent.Data.Core.DataField _accountLedgerID = new Advent.Data.Core.DataField(FIELD_ACCOUNTLEDGERID, typeof (System.Int32));
		protected Advent.Data.Core.DataField _accountReference = new Advent.Data.Core.DataField(FIELD_ACCOUNTREFERENCE, typeof (System.String));
		protected Advent.Data.Core.DataField _vALVIDORAccountNumber = new Advent.Data.Core.DataField(FIELD_VALVIDORACCOUNTNUMBER, typeof (System.String));
		protected Advent.Data.Core.DataField _accountName = new Advent.Data.Core.DataField(FIELD_ACCOUNTNAME, typeof (System.String));
		protected Advent.Data.Core.DataField _addressLine1 = new Advent.Data.Core.DataField(FIELD_ADDRESSLINE1, typeof (System.String));
		protected Advent.Data.Core.DataField _addressLine2 = new Advent.Data.Core.DataField(FIELD_ADDRESSLINE2, typeof (System.String));
		protected Advent.Data.Core.DataField _addressLine3 = new Advent.Data.Core.DataField(FIELD_ADDRESSLINE3, typeof (System.String));
		protected Advent.Data.Core.DataField _addressLine4 = new Advent.Data.Core.DataField(FIELD_ADDRESSLINE4, typeof (System.String));
		protected Advent.Data.Core.DataField _contactName = new Advent.Data.Core.DataField(FIELD_CONTACTNAME, typeof (System.String));
		protected Advent.Data.Core.DataField _telephoneNo = new Advent.Data.Core.DataField(FIELD_TELEPHONENO, typeof (System.String));
		protected Advent.Data.Core.DataField _faxNo = new Advent.Data.Core.DataField(FIELD_FAXNO, typeof (System.String));
		protected Advent.Data.Core.DataField _mailAddress = new Advent.Data.Core.DataField(FIELD_MAILADDRESS, typeof (System.String));
		protected Advent.Data.Core.DataField _uRLAddress = new Advent.Data.Core.DataField(FIELD_URLADDRESS, typeof (System.String));
		protected Advent.Data.Core.DataField _recordTimeStamp = new Advent.Data.Core.DataField(FIELD_RECORDTIMESTAMP, typeof (System.DateTime));

		#region	Constructors

		/// <summary>
		/// InitializeDataFieldCollection runs before SetDefaults, but both act on the same
		/// DataField objects, so the registered fields also carry the limits that SetDefaults sets.
		/// </summary>
		public PersistentTraderAccount()
		{
			InitializeDataFieldCollection();
			SetDefaults();
		}

		#endregion // End Of Constructors

		#region Properties

		/// <summary>
		/// Key of the row; stays 0 on a new object until Update inserts it and reads the identity
		/// back from the procedure's return value.
		/// </summary>
		public System.Int64  TraderAccountID
		{
			get
			{
				return Convert.ToInt64(_traderAccountID.CurrentValue);
			}
			// Every property setter below follows this pattern: compare, report Modified on a
			// difference, then store the converted value and mark the field dirty.
			set
			{
				// The row state is reported as Modified only when the new value differs, so
				// assigning the same value leaves an Unchanged object Unchanged.
				if (Convert.ToInt64(_traderAccountID.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_TRADERACCOUNTID);
				}
				_traderAccountID.CurrentValue = Convert.ToInt64(value);
				// The dirty flag is set on every assignment, even an equal one, independent of the
				// row-state check above.
				_traderAccountID.IsDirty = true;
			}
		}

		/// <summary>
		/// SetDefaults marks this as required and limits it to 20 characters; both rules are
		/// enforced only when Update calls ValidateField.
		/// </summary>
		public System.String  ShopCode
		{
			get
			{
				return Convert.ToString(_shopCode.CurrentValue);
			}
			set
			{
				// String != compares by value and is case-sensitive, so "AB1" to "ab1" counts as a
				// change, while "AB1" to "AB1" does not.
				if (Convert.ToString(_shopCode.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_SHOPCODE);
				}
				_shopCode.CurrentValue = Convert.ToString(value);
				_shopCode.IsDirty = true;
			}
		}

		/// <summary>
		/// ValidateField checks only string and DateTime fields, so this integer goes to the
		/// database as it is, including its default of 0.
		/// </summary>
		public System.Int32  AccountLedgerID
		{
			get
			{
				return Convert.ToInt32(_accountLedgerID.CurrentValue);
			}
			set
			{
				if (Convert.ToInt32(_accountLedgerID.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ACCOUNTLEDGERID);
				}
				_accountLedgerID.CurrentValue = Convert.ToInt32(value);
				_accountLedgerID.IsDirty = true;
			}
		}

		public System.String  AccountReference
		{
			get
			{
				return Convert.ToString(_accountReference.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_accountReference.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ACCOUNTREFERENCE);
				}
				_accountReference.CurrentValue = Convert.ToString(value);
				_accountReference.IsDirty = true;
			}
		}

		/// <summary>
		/// SetDefaults gives this a 20-character limit and does not set its Nullable flag, unlike
		/// ShopCode and AccountReference.
		/// </summary>
		public System.String  VALVIDORAccountNumber
		{
			get
			{
				return Convert.ToString(_vALVIDORAccountNumber.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_vALVIDORAccountNumber.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_VALVIDORACCOUNTNUMBER);
				}
				_vALVIDORAccountNumber.CurrentValue = Convert.ToString(value);
				_vALVIDORAccountNumber.IsDirty = true;
			}
		}

		public System.String  AccountName
		{
			get
			{
				return Convert.ToString(_accountName.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_accountName.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ACCOUNTNAME);
				}
				_accountName.CurrentValue = Convert.ToString(value);
				_accountName.IsDirty = true;
			}
		}

		/// <summary>
		/// Address lines, contact name, mail and URL each have a 60-character limit in SetDefaults,
		/// which matches the VarChar(60) parameters; the telephone and fax numbers use 30.
		/// </summary>
		public System.String  AddressLine1
		{
			get
			{
				return Convert.ToString(_addressLine1.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_addressLine1.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ADDRESSLINE1);
				}
				_addressLine1.CurrentValue = Convert.ToString(value);
				_addressLine1.IsDirty = true;
			}
		}

		public System.String  AddressLine2
		{
			get
			{
				return Convert.ToString(_addressLine2.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_addressLine2.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ADDRESSLINE2);
				}
				_addressLine2.CurrentValue = Convert.ToString(value);
				_addressLine2.IsDirty = true;
			}
		}

		public System.String  AddressLine3
		{
			get
			{
				return Convert.ToString(_addressLine3.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_addressLine3.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ADDRESSLINE3);
				}
				_addressLine3.CurrentValue = Convert.ToString(value);
				_addressLine3.IsDirty = true;
			}
		}

		public System.String  AddressLine4
		{
			get
			{
				return Convert.ToString(_addressLine4.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_addressLine4.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_ADDRESSLINE4);
				}
				_addressLine4.CurrentValue = Convert.ToString(value);
				_addressLine4.IsDirty = true;
			}
		}

		public System.String  ContactName
		{
			get
			{
				return Convert.ToString(_contactName.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_contactName.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_CONTACTNAME);
				}
				_contactName.CurrentValue = Convert.ToString(value);
				_contactName.IsDirty = true;
			}
		}

		public System.String  TelephoneNo
		{
			get
			{
				return Convert.ToString(_telephoneNo.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_telephoneNo.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_TELEPHONENO);
				}
				_telephoneNo.CurrentValue = Convert.ToString(value);
				_telephoneNo.IsDirty = true;
			}
		}

		public System.String  FaxNo
		{
			get
			{
				return Convert.ToString(_faxNo.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_faxNo.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_FAXNO);
				}
				_faxNo.CurrentValue = Convert.ToString(value);
				_faxNo.IsDirty = true;
			}
		}

		public System.String  MailAddress
		{
			get
			{
				return Convert.ToString(_mailAddress.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_mailAddress.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_MAILADDRESS);
				}
				_mailAddress.CurrentValue = Convert.ToString(value);
				_mailAddress.IsDirty = true;
			}
		}

		public System.String  URLAddress
		{
			get
			{
				return Convert.ToString(_uRLAddress.CurrentValue);
			}
			set
			{
				if (Convert.ToString(_uRLAddress.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_URLADDRESS);
				}
				_uRLAddress.CurrentValue = Convert.ToString(value);
				_uRLAddress.IsDirty = true;
			}
		}

		/// <summary>
		/// Defaults to the time the object was constructed. The insert sends the clock at the
		/// moment of the call instead of this value, and the update procedure receives no
		/// timestamp.
		/// </summary>
		public System.DateTime  RecordTimeStamp
		{
			get
			{
				return Convert.ToDateTime(_recordTimeStamp.CurrentValue);
			}
			set
			{
				// DateTime equality compares ticks, so a value that differs only by milliseconds
				// still marks the row Modified.
				if (Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
				{
					DataStateChanged(System.Data.DataRowState.Modified,FIELD_RECORDTIMESTAMP);
				}
				_recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
				_recordTimeStamp.IsDirty = true;
			}
		}

		#endregion  // End of Properties		

		#region	Base Overrides
		/// <summary>
		/// Copies one reader row into the fields without going through the setters, so loading
		/// raises no Modified notifications.
		/// </summary>
		protected override void Populate(SqlDataReader reader)
		{
			// A NULL column is skipped and keeps its SetDefaults value; for example, a NULL FaxNo
			// stays string.Empty and a NULL RecordTimeStamp keeps the construction time. The
			// Convert calls in the getters would fail on DBNull, and this check keeps it out of
			// the fields.
			if (reader[FIELD_TRADERACCOUNTID] != DBNull.Value)
			{
				_traderAccountID.CurrentValue = reader[FIELD_TRADERACCOUNTID];
				// Setting the original value equal to the current value means the freshly loaded
				// field holds no pending difference.
				_traderAccountID.OriginalValue = reader[FIELD_TRADERACCOUNTID];
			}
			if (reader[FIELD_SHOPCODE] != DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if (reader[FIELD_ACCOUNTLEDGERID] != DBNull.Value)
			{
				_accountLedgerID.CurrentValue = reader[FIELD_ACCOUNTLEDGERID];
				_accountLedgerID.OriginalValue = reader[FIELD_ACCOUNTLEDGERID];
			}
			if (reader[FIELD_ACCOUNTREFERENCE] != DBNull.Value)
			{
				_accountReference.CurrentValue = reader[FIELD_ACCOUNTREFERENCE];
				_accountReference.OriginalValue = reader[FIELD_ACCOUNTREFERENCE];
			}
			if (reader[FIELD_VALVIDORACCOUNTNUMBER] != DBNull.Value)
			{
				_vALVIDORAccountNumber.CurrentValue = reader[FIELD_VALVIDORACCOUNTNUMBER];
				_vALVIDORAccountNumber.OriginalValue = reader[FIELD_VALVIDORACCOUNTNUMBER];
			}
			if (reader[FIELD_ACCOUNTNAME] != DBNull.Value)
			{
				_accountName.CurrentValue = reader[FIELD_ACCOUNTNAME];
				_accountName.OriginalValue = reader[FIELD_ACCOUNTNAME];
			}
			if (reader[FIELD_ADDRESSLINE1] != DBNull.Value)
			{
				_addressLine1.CurrentValue = reader[FIELD_ADDRESSLINE1];
				_addressLine1.OriginalValue = reader[FIELD_ADDRESSLINE1];
			}
			if (reader[FIELD_ADDRESSLINE2] != DBNull.Value)
			{
				_addressLine2.CurrentValue = reader[FIELD_ADDRESSLINE2];
				_addressLine2.OriginalValue = reader[FIELD_ADDRESSLINE2];
			}
			if (reader[FIELD_ADDRESSLINE3] != DBNull.Value)
			{
				_addressLine3.CurrentValue = reader[FIELD_ADDRESSLINE3];
				_addressLine3.OriginalValue = reader[FIELD_ADDRESSLINE3];
			}
			if (reader[FIELD_ADDRESSLINE4] != DBNull.Value)
			{
				_addressLine4.CurrentValue = reader[FIELD_ADDRESSLINE4];
				_addressLine4.OriginalValue = reader[FIELD_ADDRESSLINE4];
			}
			if (reader[FIELD_CONTACTNAME] != DBNull.Value)
			{
				_contactName.CurrentValue = reader[FIELD_CONTACTNAME];
				_contactName.OriginalValue = reader[FIELD_CONTACTNAME];
			}
			if (reader[FIELD_TELEPHONENO] != DBNull.Value)
			{
				_telephoneNo.CurrentValue = reader[FIELD_TELEPHONENO];
				_telephoneNo.OriginalValue = reader[FIELD_TELEPHONENO];
			}
			if (reader[FIELD_FAXNO] != DBNull.Value)
			{
				_faxNo.CurrentValue = reader[FIELD_FAXNO];
				_faxNo.OriginalValue = reader[FIELD_FAXNO];
			}
			if (reader[FIELD_MAILADDRESS] != DBNull.Value)
			{
				_mailAddress.CurrentValue = reader[FIELD_MAILADDRESS];
				_mailAddress.OriginalValue = reader[FIELD_MAILADDRESS];
			}
			if (reader[FIELD_URLADDRESS] != DBNull.Value)
			{
				_uRLAddress.CurrentValue = reader[FIELD_URLADDRESS];
				_uRLAddress.OriginalValue = reader[FIELD_URLADDRESS];
			}
			if (reader[FIELD_RECORDTIMESTAMP] != DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			// Resetting the state means a loaded object does nothing on Update until a setter
			// changes a value.
			_dataRowState = DataRowState.Unchanged;
		}

		/// <summary>
		/// Sends at most one stored procedure call, chosen from the row state, on the connection
		/// and transaction held by _serverConnection.
		/// </summary>
		public override void Update()
		{
			// An Unchanged object does nothing here: it opens no command and touches no database.
			if (_dataRowState == DataRowState.Unchanged)
			{
				return;
			}
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = (SqlConnection) _serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			// The command joins the active transaction, so committing or rolling back the write is
			// left to whoever owns _serverConnection.
			cmd.Transaction = _serverConnection.ActiveTransaction;
			if (_dataRowState == DataRowState.Added)
			{
				// Validation runs before any parameters are built, so an invalid object throws
				// AvValidationException without reaching the database and keeps its Added state.
				ValidateField();
				cmd.CommandText = "traderaccount_Insert";
				InitAddParameters(cmd);
			}
			else if (_dataRowState == DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "traderaccount_Update";
				InitUpdateParameters(cmd);
			}
			else if (_dataRowState == DataRowState.Deleted)
			{
				// A delete needs only the key, so no field validation is done.
				cmd.CommandText = "traderaccount_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			// If the procedure throws, the lines below do not run and the row state stays as it
			// was, so Update can be called again.
			cmd.ExecuteNonQuery();
			// This check must come before the state is reset to Unchanged; otherwise the new
			// identity would never be read back.
			if (_dataRowState == DataRowState.Added)
			{
				// The procedure's RETURN value arrives in the ReturnValue parameter; if it returns
				// 1234, TraderAccountID becomes 1234. This parameter is added only in
				// InitAddParameters, so this read must stay limited to the Added path.
				_traderAccountID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_traderAccountID.OriginalValue = _traderAccountID.CurrentValue;
			}
			_dataRowState = DataRowState.Unchanged;
		}

		/// <summary>
		/// Adds one field to the shared _fields list. It is virtual so a subclass can intercept
		/// registration; because it is called from the constructor, an override runs before the
		/// subclass's own constructor body.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(DataField field)
		{
			_fields.Add(field);
		}

		/// <summary>
		/// The registration order here is the order ValidateField visits the fields, and so the
		/// order of the entries in its exception.
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection(_traderAccountID) ;
			OnAddingDataFieldToCollection(_shopCode) ;
			OnAddingDataFieldToCollection(_accountLedgerID) ;
			OnAddingDataFieldToCollection(_accountReference) ;
			OnAddingDataFieldToCollection(_vALVIDORAccountNumber) ;
			OnAddingDataFieldToCollection(_accountName) ;
			OnAddingDataFieldToCollection(_addressLine1) ;
			OnAddingDataFieldToCollection(_addressLine2) ;
			OnAddingDataFieldToCollection(_addressLine3) ;
			OnAddingDataFieldToCollection(_addressLine4) ;
			OnAddingDataFieldToCollection(_contactName) ;
			OnAddingDataFieldToCollection(_telephoneNo) ;
			OnAddingDataFieldToCollection(_faxNo) ;
			OnAddingDataFieldToCollection(_mailAddress) ;
			OnAddingDataFieldToCollection(_uRLAddress) ;
			OnAddingDataFieldToCollection(_recordTimeStamp) ;
		}

		/// <summary>
		/// Checks every registered field and collects all failures before throwing, so one
		/// AvValidationException lists every problem rather than only the first one.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool hasException = false;
			List<AvDataException> coll = new List<AvDataException>();
			// For example, ShopCode "   " and a 61-character AccountName together give two
			// entries: a missing-data entry and an overflow entry.
			foreach(DataField field in _fields)
			{
				// Check for Nullable Fields
				if (field.Nullable == false)
				{
					// For a required string, the value is trimmed before the empty check, so text
					// made only of whitespace counts as missing.
					if (field.DataType == typeof(string))
					{
						if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
						{
							hasException = true;
							coll.Add(new AvMissingDataException(field));
						}
					}
					else if (field.DataType == typeof(DateTime))
					{
						// For a required DateTime, the MyDateTime.IsMinValue check is what rejects
						// the value; it is reported as invalid data rather than missing data.
						if (Advent.CodeBase.MyDateTime.IsMinValue((DateTime)field.CurrentValue))
						{
							hasException = true;
							coll.Add(new AvInvalidDataException(field));
						}
					}
				}
				// Check for Fields with maximum lengths
				if (field.DataType == typeof(string) && field.MaxLength != -1 && System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
				{
					// The length check runs whether or not the field is required and uses the
					// untrimmed length, so trailing spaces count toward MaxLength; a MaxLength of
					// -1 skips the check.
					hasException = true;
					coll.Add(new AvDataOverflowException(field));
				}
			}
			// Check to see if we have exceptions and then throw exception
			if (hasException)
			{
				// "Update" is passed as the operation name for both inserts and updates, because
				// ValidateField is called only from Update.
				throw new AvValidationException("Update", TABLE_NAME, coll);
			}
		}

		/// <summary>
		/// Gives each field its starting value, copies that value into OriginalValue, and sets the
		/// Nullable flags and MaxLength limits that ValidateField reads.
		/// </summary>
		private void SetDefaults()
		{

			// The key starts at 0 and is marked as an identity; the insert parameters leave it
			// out, and it is filled from the procedure's return value.
			_traderAccountID.CurrentValue = Convert.ToInt64(0);
			_traderAccountID.OriginalValue = _traderAccountID.CurrentValue;
			_traderAccountID.Nullable = false;
			_traderAccountID.IsIdentity = true;
			// The MaxLength values here must match the VarChar sizes in InitAddParameters and
			// InitUpdateParameters, so a length change needs all three places updated.
			_shopCode.CurrentValue = string.Empty;
			_shopCode.OriginalValue = _shopCode.CurrentValue;
			_shopCode.Nullable = false;
			_shopCode.MaxLength = 20;
			_accountLedgerID.CurrentValue = Convert.ToInt32(0);
			_accountLedgerID.OriginalValue = _accountLedgerID.CurrentValue;
			_accountLedgerID.Nullable = false;
			_accountReference.CurrentValue = string.Empty;
			_accountReference.OriginalValue = _accountReference.CurrentValue;
			_accountReference.Nullable = false;
			_accountReference.MaxLength = 20;
			_vALVIDORAccountNumber.CurrentValue = string.Empty;
			_vALVIDORAccountNumber.OriginalValue = _vALVIDORAccountNumber.CurrentValue;
			_vALVIDORAccountNumber.MaxLength = 20;
			_accountName.CurrentValue = string.Empty;
			_accountName.OriginalValue = _accountName.CurrentValue;
			_accountName.MaxLength = 60;
			_addressLine1.CurrentValue = string.Empty;
			_addressLine1.OriginalValue = _addressLine1.CurrentValue;
			_addressLine1.MaxLength = 60;
			_addressLine2.CurrentValue = string.Empty;
			_addressLine2.OriginalValue = _addressLine2.CurrentValue;
			_addressLine2.MaxLength = 60;
			_addressLine3.CurrentValue = string.Empty;
			_addressLine3.OriginalValue = _addressLine3.CurrentValue;
			_addressLine3.MaxLength = 60;
			_addressLine4.CurrentValue = string.Empty;
			_addressLine4.OriginalValue = _addressLine4.CurrentValue;
			_addressLine4.MaxLength = 60;
			_contactName.CurrentValue = string.Empty;
			_contactName.OriginalValue = _contactName.CurrentValue;
			_contactName.MaxLength = 60;
			_telephoneNo.CurrentValue = string.Empty;
			_telephoneNo.OriginalValue = _telephoneNo.CurrentValue;
			_telephoneNo.MaxLength = 30;
			_faxNo.CurrentValue = string.Empty;
			_faxNo.OriginalValue = _faxNo.CurrentValue;
			_faxNo.MaxLength = 30;
			_mailAddress.CurrentValue = string.Empty;
			_mailAddress.OriginalValue = _mailAddress.CurrentValue;
			_mailAddress.MaxLength = 60;
			_uRLAddress.CurrentValue = string.Empty;
			_uRLAddress.OriginalValue = _uRLAddress.CurrentValue;
			_uRLAddress.MaxLength = 60;
			// Each new object carries its construction time until Populate overwrites it with a
			// non-NULL column value.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}

		/// <summary>
		/// Builds the insert parameters: every column except the identity key, plus a return-value
		/// parameter that receives the new key.
		/// </summary>
		private void InitAddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTLEDGERID, SqlDbType.Int);
			cmd.Parameters[FIELD_ACCOUNTLEDGERID].Value = _accountLedgerID.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTREFERENCE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ACCOUNTREFERENCE].Value = _accountReference.CurrentValue;
			cmd.Parameters.Add(FIELD_VALVIDORACCOUNTNUMBER, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_VALVIDORACCOUNTNUMBER].Value = _vALVIDORAccountNumber.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTNAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ACCOUNTNAME].Value = _accountName.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE1, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE1].Value = _addressLine1.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE2, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE2].Value = _addressLine2.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE3, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE3].Value = _addressLine3.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE4, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE4].Value = _addressLine4.CurrentValue;
			cmd.Parameters.Add(FIELD_CONTACTNAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_CONTACTNAME].Value = _contactName.CurrentValue;
			cmd.Parameters.Add(FIELD_TELEPHONENO, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_TELEPHONENO].Value = _telephoneNo.CurrentValue;
			cmd.Parameters.Add(FIELD_FAXNO, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_FAXNO].Value = _faxNo.CurrentValue;
			cmd.Parameters.Add(FIELD_MAILADDRESS, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_MAILADDRESS].Value = _mailAddress.CurrentValue;
			cmd.Parameters.Add(FIELD_URLADDRESS, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_URLADDRESS].Value = _uRLAddress.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, SqlDbType.DateTime);
			// The clock at the moment of the insert is sent, not the RecordTimeStamp property.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			// Declared as BigInt to match the Int64 key that Update reads back from it.
			cmd.Parameters.Add("ReturnValue", SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}

		/// <summary>
		/// Sends the key to identify the row together with every editable column; RecordTimeStamp
		/// is not included.
		/// </summary>
		private void InitUpdateParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_TRADERACCOUNTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_TRADERACCOUNTID].Value = _traderAccountID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTLEDGERID, SqlDbType.Int);
			cmd.Parameters[FIELD_ACCOUNTLEDGERID].Value = _accountLedgerID.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTREFERENCE, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ACCOUNTREFERENCE].Value = _accountReference.CurrentValue;
			cmd.Parameters.Add(FIELD_VALVIDORACCOUNTNUMBER, SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_VALVIDORACCOUNTNUMBER].Value = _vALVIDORAccountNumber.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTNAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ACCOUNTNAME].Value = _accountName.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE1, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE1].Value = _addressLine1.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE2, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE2].Value = _addressLine2.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE3, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE3].Value = _addressLine3.CurrentValue;
			cmd.Parameters.Add(FIELD_ADDRESSLINE4, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ADDRESSLINE4].Value = _addressLine4.CurrentValue;
			cmd.Parameters.Add(FIELD_CONTACTNAME, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_CONTACTNAME].Value = _contactName.CurrentValue;
			cmd.Parameters.Add(FIELD_TELEPHONENO, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_TELEPHONENO].Value = _telephoneNo.CurrentValue;
			cmd.Parameters.Add(FIELD_FAXNO, SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_FAXNO].Value = _faxNo.CurrentValue;
			cmd.Parameters.Add(FIELD_MAILADDRESS, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_MAILADDRESS].Value = _mailAddress.CurrentValue;
			cmd.Parameters.Add(FIELD_URLADDRESS, SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_URLADDRESS].Value = _uRLAddress.CurrentValue;
		}

		/// <summary>
		/// Only the key is sent; the other field values play no part in the delete.
		/// </summary>
		private void InitDeleteParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_TRADERACCOUNTID, SqlDbType.BigInt);
			cmd.Parameters[FIELD_TRADERACCOUNTID].Value = _traderAccountID.CurrentValue;
		}
		#endregion // End of Base Overrides
	}
}
