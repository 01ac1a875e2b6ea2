/*
 * Maps one row of the bracketed [Transaction] table onto typed properties, each backed by a
 * DataField kept in the base class's _fields collection. The constructor first registers every
 * field and then applies defaults, nullability and length limits, which ValidateField later reads.
 * Property setters store the new value, mark the field dirty and report Modified to the base class
 * when the value differs. Populate loads a reader row into both current and original values and
 * marks the object Unchanged. Update uses _dataRowState to choose an insert, update or delete
 * stored procedure, runs it on the shared connection and transaction, and then resets the state to
 * Unchanged.
 */
namespace VelriRia.ObjectStore.PersistentObjects
{
	// -----------------------------------------------------
	// PersistentTransaction - Represent a row for table [Transaction]
	// -----------------------------------------------------
	public class PersistentTransaction
		: Advent.Data.Core.BaseDataObject 
	{
		/// <summary>
		/// The brackets let SQL Server accept the name, because TRANSACTION is a T-SQL reserved
		/// word. Here it is used only to label the validation exception thrown by ValidateField.
		/// </summary>
		public const string TABLE_NAME = "[Transaction]";
		/// <summary>
		/// Each FIELD_ constant serves three purposes: the DataField name, the column read from the
		/// reader in Populate, and the stored procedure parameter name in the Init*Parameters
		/// methods. Renaming one changes all three at once.
		/// </summary>
		public const string FIELD_TRANSACTIONID = "TransactionID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_SHOPTILLNO = "ShopTillNo";
		public const string FIELD_TRANSACTIONCODE = "TransactionCode";
		public const string FIELD_TRANSACTIONDATE = "TransactionDate";
		public const string FIELD_TRANSACTIONREFERENCE = "TransactionReference";
		public const string FIELD_TRANSACTIONSECONDREFERENCE = "TransactionSecondReference";
		public const string FIELD_CUSTOMERACCOUNTNUMBER = "CustomerAccountNumber";
		public const string FIELD_DEPARTMENT = "Department";
		public const string FIELD_SUBDEPARTMENT = "SubDepartment";
		public const string FIELD_COSTCENTRE = "CostCentre";
		public const string FIELD_ACCOUNTPAYMENTTYPE = "AccountPaymentType";
		public const string FIELD_ISACCOUNTSALECHARGEDTOTILL = "IsAccountSaleChargedToTill";
		public const string FIELD_GOODSVALUE = "GoodsValue";
		public const string FIELD_TAXCODE = "TaxCode";
		public const string FIELD_TAXVALUE = "TaxValue";
		public const string FIELD_TRANSFERHASFAILED = "TransferHasFailed";
		public const string FIELD_TRANSFERFAILUREMESSAGE = "TransferFailureMessage";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";

		// Protected Members
		#region Protected Members
		protected Advent.Data.Core.DataField _transactionID = new Advent.Data.Core.DataField(FIELD_TRANSACTIONID, typeof(System.Int64), true);
		/// <summary>
		/// Each field records its column name and CLR type. ValidateField branches on DataType, so
		/// the type given here decides which checks apply: blank or length checks for strings, and
		/// a minimum-date check for DateTime. Nullable and MaxLength are assigned later in
		/// SetDefaults.
		/// </summary>
		protected Advent.Data.Core.DataField _shopCode = new Advent.Data.Core.DataField(FIELD_SHOPCODE, typeof(System.String), false);
		protected Advent.Data.Core.DataField _shopTillNo = new Advent.Data.Core.DataField(FIELD_SHOPTILLNO, typeof(System.Int32), false);
		protected Advent.Data.Core.DataField _transactionCode = new Advent.Data.Core.DataField(FIELD_TRANSACTIONCODE, typeof(System.Int32), false);
		protected Advent.Data.Core.DataField _transactionDate = new Advent.Data.Core.DataField(FIELD_TRANSACTIONDATE, typeof(System.DateTime), false);
		protected Advent.Data.Core.DataField _transactionReference = new Advent.Data.Core.DataField(FIELD_TRANSACTIONREFERENCE, typeof(System.String), false);
		protected Advent.Data.Core.DataField _transactionSecondReference = new Advent.Data.Core.DataField(FIELD_TRANSACTIONSECONDREFERENCE, typeof(System.String), false);
		protected Advent.Data.Core.DataField _customerAccountNumber = new Advent.Data.Core.DataField(FIELD_CUSTOMERACCOUNTNUMBER, typeof(System.String), false);
		protected Advent.Data.Core.DataField _department = new Advent.Data.Core.DataField(FIELD_DEPARTMENT, typeof(System.String), false);
		protected Advent.Data.Core.DataField _subDepartment = new Advent.Data.Core.DataField(FIELD_SUBDEPARTMENT, typeof(System.String), false);
		protected Advent.Data.Core.DataField _costCentre = new Advent.Data.Core.DataField(FIELD_COSTCENTRE, typeof(System.String), false);
		protected Advent.Data.Core.DataField _accountPaymentType = new Advent.Data.Core.DataField(FIELD_ACCOUNTPAYMENTTYPE, typeof(System.Int32), false);
		protected Advent.Data.Core.DataField _isAccountSaleChargedToTill = new Advent.Data.Core.DataField(FIELD_ISACCOUNTSALECHARGEDTOTILL, typeof(System.Boolean), false);
		protected Advent.Data.Core.DataField _goodsValue = new Advent.Data.Core.DataField(FIELD_GOODSVALUE, typeof(System.Double), false);
		protected Advent.Data.Core.DataField _taxCode = new Advent.Data.Core.DataField(FIELD_TAXCODE, typeof(System.Int32), false);
		protected Advent.Data.Core.DataField _taxValue = new Advent.Data.Core.DataField(FIELD_TAXVALUE, typeof(System.Double), false);
		protected Advent.Data.Core.DataField _transferHasFailed = new Advent.Data.Core.DataField(FIELD_TRANSFERHASFAILED, typeof(System.Boolean), false);
		protected Advent.Data.Core.DataField _transferFailureMessage = new Advent.Data.Core.DataField(FIELD_TRANSFERFAILUREMESSAGE, typeof(System.String), false);
		protected Advent.Data.Core.DataField _recordTimeStamp = new Advent.Data.Core.DataField(FIELD_RECORDTIMESTAMP, typeof(System.DateTime), false);
		#endregion

		// Constructor
		public PersistentTransaction()
		{
			// Fields must be in _fields before anything iterates the collection, and ValidateField
			// only checks registered fields. SetDefaults then seeds values without calling
			// DataStateChanged, so the defaults alone never report Modified.
			// OnAddingDataFieldToCollection is virtual, so a subclass override runs here before
			// that subclass's own constructor body.
			InitializeDataFieldCollection();
			SetDefaults();
		}
		#region Public Properties
		/// <summary>
		/// This is the database identity and the key for update and delete. Update overwrites it
		/// after an insert. Assigning it on a loaded row changes which row transaction_Update and
		/// transaction_DeleteByDbKey will act on.
		/// </summary>
		public System.Int64 TransactionID
		{
			get
			{
				// Populate stores the raw reader object, so every getter converts CurrentValue to
				// the property's type instead of casting it.
				return System.Convert.ToInt64(_transactionID.CurrentValue);
			}

			set
			{
				// Every setter follows the same pattern. DataStateChanged is called only when the
				// converted old value differs from the new one, but the value is stored and
				// IsDirty is set in every case. For example, assigning 5 when the field already
				// holds 5 still marks the field dirty but reports no Modified state.
				if(System.Convert.ToInt64(_transactionID.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONID);
				_transactionID.CurrentValue = System.Convert.ToInt64(value); 
				_transactionID.IsDirty = true;
			}
		}
		public System.String ShopCode
		{
			get
			{
				// Convert.ToString on an object returns an empty string for null. If null was
				// assigned through the setter, this getter returns "", not null.
				return System.Convert.ToString(_shopCode.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_shopCode.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_SHOPCODE);
				// Convert.ToString on a string returns the same reference, so assigning null
				// stores null. ValidateField then reads that null as "", which fails the required
				// check for ShopCode.
				_shopCode.CurrentValue = System.Convert.ToString(value); 
				_shopCode.IsDirty = true;
			}
		}
		public System.Int32 ShopTillNo
		{
			get
			{
				return System.Convert.ToInt32(_shopTillNo.CurrentValue);
			}

			set
			{
				if(System.Convert.ToInt32(_shopTillNo.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_SHOPTILLNO);
				_shopTillNo.CurrentValue = System.Convert.ToInt32(value); 
				_shopTillNo.IsDirty = true;
			}
		}
		public System.Int32 TransactionCode
		{
			get
			{
				return System.Convert.ToInt32(_transactionCode.CurrentValue);
			}

			set
			{
				if(System.Convert.ToInt32(_transactionCode.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONCODE);
				_transactionCode.CurrentValue = System.Convert.ToInt32(value); 
				_transactionCode.IsDirty = true;
			}
		}
		/// <summary>
		/// The default is MyDateTime.MinValue, and ValidateField rejects that value because the
		/// field is non-nullable. A real date must be set before an insert or update can pass
		/// validation.
		/// </summary>
		public System.DateTime TransactionDate
		{
			get
			{
				return System.Convert.ToDateTime(_transactionDate.CurrentValue);
			}

			set
			{
				if(System.Convert.ToDateTime(_transactionDate.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONDATE);
				_transactionDate.CurrentValue = System.Convert.ToDateTime(value); 
				_transactionDate.IsDirty = true;
			}
		}
		public System.String TransactionReference
		{
			get
			{
				return System.Convert.ToString(_transactionReference.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_transactionReference.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONREFERENCE);
				_transactionReference.CurrentValue = System.Convert.ToString(value); 
				_transactionReference.IsDirty = true;
			}
		}
		public System.String TransactionSecondReference
		{
			get
			{
				return System.Convert.ToString(_transactionSecondReference.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_transactionSecondReference.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSACTIONSECONDREFERENCE);
				_transactionSecondReference.CurrentValue = System.Convert.ToString(value); 
				_transactionSecondReference.IsDirty = true;
			}
		}
		public System.String CustomerAccountNumber
		{
			get
			{
				return System.Convert.ToString(_customerAccountNumber.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_customerAccountNumber.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_CUSTOMERACCOUNTNUMBER);
				_customerAccountNumber.CurrentValue = System.Convert.ToString(value); 
				_customerAccountNumber.IsDirty = true;
			}
		}
		public System.String Department
		{
			get
			{
				return System.Convert.ToString(_department.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_department.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_DEPARTMENT);
				_department.CurrentValue = System.Convert.ToString(value); 
				_department.IsDirty = true;
			}
		}
		public System.String SubDepartment
		{
			get
			{
				return System.Convert.ToString(_subDepartment.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_subDepartment.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_SUBDEPARTMENT);
				_subDepartment.CurrentValue = System.Convert.ToString(value); 
				_subDepartment.IsDirty = true;
			}
		}
		public System.String CostCentre
		{
			get
			{
				return System.Convert.ToString(_costCentre.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_costCentre.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_COSTCENTRE);
				_costCentre.CurrentValue = System.Convert.ToString(value); 
				_costCentre.IsDirty = true;
			}
		}
		public System.Int32 AccountPaymentType
		{
			get
			{
				return System.Convert.ToInt32(_accountPaymentType.CurrentValue);
			}

			set
			{
				if(System.Convert.ToInt32(_accountPaymentType.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_ACCOUNTPAYMENTTYPE);
				_accountPaymentType.CurrentValue = System.Convert.ToInt32(value); 
				_accountPaymentType.IsDirty = true;
			}
		}
		public System.Boolean IsAccountSaleChargedToTill
		{
			get
			{
				return System.Convert.ToBoolean(_isAccountSaleChargedToTill.CurrentValue);
			}

			set
			{
				if(System.Convert.ToBoolean(_isAccountSaleChargedToTill.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_ISACCOUNTSALECHARGEDTOTILL);
				_isAccountSaleChargedToTill.CurrentValue = System.Convert.ToBoolean(value); 
				_isAccountSaleChargedToTill.IsDirty = true;
			}
		}
		/// <summary>
		/// A money column loaded by Populate arrives as a decimal. For example, a stored 12.50 is
		/// read back as the double 12.5, so setting 12.5 compares equal and reports no change. The
		/// != comparison is an exact double comparison.
		/// </summary>
		public System.Double GoodsValue
		{
			get
			{
				return System.Convert.ToDouble(_goodsValue.CurrentValue);
			}

			set
			{
				if(System.Convert.ToDouble(_goodsValue.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_GOODSVALUE);
				_goodsValue.CurrentValue = System.Convert.ToDouble(value); 
				_goodsValue.IsDirty = true;
			}
		}
		public System.Int32 TaxCode
		{
			get
			{
				return System.Convert.ToInt32(_taxCode.CurrentValue);
			}

			set
			{
				if(System.Convert.ToInt32(_taxCode.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TAXCODE);
				_taxCode.CurrentValue = System.Convert.ToInt32(value); 
				_taxCode.IsDirty = true;
			}
		}
		public System.Double TaxValue
		{
			get
			{
				return System.Convert.ToDouble(_taxValue.CurrentValue);
			}

			set
			{
				if(System.Convert.ToDouble(_taxValue.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TAXVALUE);
				_taxValue.CurrentValue = System.Convert.ToDouble(value); 
				_taxValue.IsDirty = true;
			}
		}
		/// <summary>
		/// SetDefaults never sets Nullable on this field, so no required check is driven from
		/// SetDefaults.
		/// </summary>
		public System.Boolean TransferHasFailed
		{
			get
			{
				return System.Convert.ToBoolean(_transferHasFailed.CurrentValue);
			}

			set
			{
				if(System.Convert.ToBoolean(_transferHasFailed.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSFERHASFAILED);
				_transferHasFailed.CurrentValue = System.Convert.ToBoolean(value); 
				_transferHasFailed.IsDirty = true;
			}
		}
		/// <summary>
		/// The 4000-character MaxLength matches the VarChar size in both the insert and update
		/// parameter lists. Longer text raises AvDataOverflowException during validation.
		/// </summary>
		public System.String TransferFailureMessage
		{
			get
			{
				return System.Convert.ToString(_transferFailureMessage.CurrentValue);
			}

			set
			{
				if(System.Convert.ToString(_transferFailureMessage.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_TRANSFERFAILUREMESSAGE);
				_transferFailureMessage.CurrentValue = System.Convert.ToString(value); 
				_transferFailureMessage.IsDirty = true;
			}
		}
		/// <summary>
		/// Defaults to the time the object was constructed. Insert sends the clock time at the
		/// moment Update runs instead of this property, and update sends no timestamp. As a result,
		/// a value assigned here is not written by this class.
		/// </summary>
		public System.DateTime RecordTimeStamp
		{
			get
			{
				return System.Convert.ToDateTime(_recordTimeStamp.CurrentValue);
			}

			set
			{
				if(System.Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value) 
					base.DataStateChanged(System.Data.DataRowState.Modified, FIELD_RECORDTIMESTAMP);
				_recordTimeStamp.CurrentValue = System.Convert.ToDateTime(value); 
				_recordTimeStamp.IsDirty = true;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Each column is read by name, so the query must return all nineteen columns; the
		/// SqlDataReader indexer throws IndexOutOfRangeException for a missing name. A DBNull
		/// column leaves that field with the value it already had, which for a new object is its
		/// default (for example "" or 0). IsDirty flags are not reset here.
		/// </summary>
		protected override void Populate(System.Data.SqlClient.SqlDataReader reader)
		{
			if(reader[FIELD_TRANSACTIONID] != System.DBNull.Value)
			{
				_transactionID.CurrentValue = reader[FIELD_TRANSACTIONID];
				_transactionID.OriginalValue = reader[FIELD_TRANSACTIONID];
			}
			if(reader[FIELD_SHOPCODE] != System.DBNull.Value)
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}
			if(reader[FIELD_SHOPTILLNO] != System.DBNull.Value)
			{
				_shopTillNo.CurrentValue = reader[FIELD_SHOPTILLNO];
				_shopTillNo.OriginalValue = reader[FIELD_SHOPTILLNO];
			}
			if(reader[FIELD_TRANSACTIONCODE] != System.DBNull.Value)
			{
				_transactionCode.CurrentValue = reader[FIELD_TRANSACTIONCODE];
				_transactionCode.OriginalValue = reader[FIELD_TRANSACTIONCODE];
			}
			if(reader[FIELD_TRANSACTIONDATE] != System.DBNull.Value)
			{
				_transactionDate.CurrentValue = reader[FIELD_TRANSACTIONDATE];
				_transactionDate.OriginalValue = reader[FIELD_TRANSACTIONDATE];
			}
			if(reader[FIELD_TRANSACTIONREFERENCE] != System.DBNull.Value)
			{
				_transactionReference.CurrentValue = reader[FIELD_TRANSACTIONREFERENCE];
				_transactionReference.OriginalValue = reader[FIELD_TRANSACTIONREFERENCE];
			}
			if(reader[FIELD_TRANSACTIONSECONDREFERENCE] != System.DBNull.Value)
			{
				_transactionSecondReference.CurrentValue = reader[FIELD_TRANSACTIONSECONDREFERENCE];
				_transactionSecondReference.OriginalValue = reader[FIELD_TRANSACTIONSECONDREFERENCE];
			}
			if(reader[FIELD_CUSTOMERACCOUNTNUMBER] != System.DBNull.Value)
			{
				_customerAccountNumber.CurrentValue = reader[FIELD_CUSTOMERACCOUNTNUMBER];
				_customerAccountNumber.OriginalValue = reader[FIELD_CUSTOMERACCOUNTNUMBER];
			}
			if(reader[FIELD_DEPARTMENT] != System.DBNull.Value)
			{
				_department.CurrentValue = reader[FIELD_DEPARTMENT];
				_department.OriginalValue = reader[FIELD_DEPARTMENT];
			}
			if(reader[FIELD_SUBDEPARTMENT] != System.DBNull.Value)
			{
				_subDepartment.CurrentValue = reader[FIELD_SUBDEPARTMENT];
				_subDepartment.OriginalValue = reader[FIELD_SUBDEPARTMENT];
			}
			if(reader[FIELD_COSTCENTRE] != System.DBNull.Value)
			{
				_costCentre.CurrentValue = reader[FIELD_COSTCENTRE];
				_costCentre.OriginalValue = reader[FIELD_COSTCENTRE];
			}
			if(reader[FIELD_ACCOUNTPAYMENTTYPE] != System.DBNull.Value)
			{
				_accountPaymentType.CurrentValue = reader[FIELD_ACCOUNTPAYMENTTYPE];
				_accountPaymentType.OriginalValue = reader[FIELD_ACCOUNTPAYMENTTYPE];
			}
			if(reader[FIELD_ISACCOUNTSALECHARGEDTOTILL] != System.DBNull.Value)
			{
				_isAccountSaleChargedToTill.CurrentValue = reader[FIELD_ISACCOUNTSALECHARGEDTOTILL];
				_isAccountSaleChargedToTill.OriginalValue = reader[FIELD_ISACCOUNTSALECHARGEDTOTILL];
			}
			if(reader[FIELD_GOODSVALUE] != System.DBNull.Value)
			{
				_goodsValue.CurrentValue = reader[FIELD_GOODSVALUE];
				_goodsValue.OriginalValue = reader[FIELD_GOODSVALUE];
			}
			if(reader[FIELD_TAXCODE] != System.DBNull.Value)
			{
				_taxCode.CurrentValue = reader[FIELD_TAXCODE];
				_taxCode.OriginalValue = reader[FIELD_TAXCODE];
			}
			if(reader[FIELD_TAXVALUE] != System.DBNull.Value)
			{
				_taxValue.CurrentValue = reader[FIELD_TAXVALUE];
				_taxValue.OriginalValue = reader[FIELD_TAXVALUE];
			}
			if(reader[FIELD_TRANSFERHASFAILED] != System.DBNull.Value)
			{
				_transferHasFailed.CurrentValue = reader[FIELD_TRANSFERHASFAILED];
				_transferHasFailed.OriginalValue = reader[FIELD_TRANSFERHASFAILED];
			}
			if(reader[FIELD_TRANSFERFAILUREMESSAGE] != System.DBNull.Value)
			{
				_transferFailureMessage.CurrentValue = reader[FIELD_TRANSFERFAILUREMESSAGE];
				_transferFailureMessage.OriginalValue = reader[FIELD_TRANSFERFAILUREMESSAGE];
			}
			if(reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}
			// Setting Unchanged last means a freshly loaded object makes Update a no-op until some
			// setter reports a change.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}

		/// <summary>
		/// The state is reset only after ExecuteNonQuery succeeds. If validation or the database
		/// call throws, _dataRowState is unchanged and Update can be retried. The caller must
		/// supply an open ActiveConnection through _serverConnection before calling this method.
		/// </summary>
		public override void Update()
		{
			// An unchanged row returns early: no command is built, no validation runs and nothing
			// is sent to the server.
			if (_dataRowState == System.Data.DataRowState.Unchanged)
				return ;

			System.Data.SqlClient.SqlCommand cmd= new System.Data.SqlClient.SqlCommand();
			cmd.Connection	= (System.Data.SqlClient.SqlConnection) _serverConnection.ActiveConnection;
			cmd.CommandType	= System.Data.CommandType.StoredProcedure;
			// SqlClient refuses to run a command on a connection with a pending local transaction
			// unless the command carries that transaction. Assigning ActiveTransaction here also
			// lets this write commit or roll back with the rest of the caller's work.
			cmd.Transaction	= _serverConnection.ActiveTransaction;

			if (_dataRowState == System.Data.DataRowState.Added)
			{
				// Validation runs before parameters are built, so an invalid row never reaches the
				// database. Delete skips validation because only the key is sent.
				ValidateField();
				cmd.CommandText = "transaction_Insert";
				InitAddParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Modified)
			{
				ValidateField();
				cmd.CommandText = "transaction_Update";
				InitUpdateParameters(cmd);
			}
			else if (_dataRowState == System.Data.DataRowState.Deleted)
			{
				cmd.CommandText = "transaction_DeleteByDbKey";
				InitDeleteParameters(cmd);
			}
			// The row count returned by ExecuteNonQuery is ignored, so an update or delete that
			// matches no row does not raise an error here.
			cmd.ExecuteNonQuery();
			if (_dataRowState == System.Data.DataRowState.Added)
			{
				// Reads the procedure's RETURN value, whose parameter was added last in
				// InitAddParameters. It is copied into both current and original values, so later
				// updates and deletes target the newly created row.
				_transactionID.CurrentValue = System.Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
				_transactionID.OriginalValue = _transactionID.CurrentValue;
			}
			// Applies to every branch, including delete. A deleted object then reports Unchanged,
			// and a second Update call does nothing. IsDirty flags are not cleared.
			_dataRowState = System.Data.DataRowState.Unchanged;
		}

		/// <summary>
		/// This is the single point through which fields enter _fields. An override that does not
		/// call the base version leaves a field out of the collection, and so out of validation.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection(Advent.Data.Core.DataField field)
		{
			_fields.Add(field);
		}

		/// <summary>
		/// Registration follows declaration order, so ValidateField reports problems in that order.
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			this.OnAddingDataFieldToCollection(_transactionID);
			this.OnAddingDataFieldToCollection(_shopCode);
			this.OnAddingDataFieldToCollection(_shopTillNo);
			this.OnAddingDataFieldToCollection(_transactionCode);
			this.OnAddingDataFieldToCollection(_transactionDate);
			this.OnAddingDataFieldToCollection(_transactionReference);
			this.OnAddingDataFieldToCollection(_transactionSecondReference);
			this.OnAddingDataFieldToCollection(_customerAccountNumber);
			this.OnAddingDataFieldToCollection(_department);
			this.OnAddingDataFieldToCollection(_subDepartment);
			this.OnAddingDataFieldToCollection(_costCentre);
			this.OnAddingDataFieldToCollection(_accountPaymentType);
			this.OnAddingDataFieldToCollection(_isAccountSaleChargedToTill);
			this.OnAddingDataFieldToCollection(_goodsValue);
			this.OnAddingDataFieldToCollection(_taxCode);
			this.OnAddingDataFieldToCollection(_taxValue);
			this.OnAddingDataFieldToCollection(_transferHasFailed);
			this.OnAddingDataFieldToCollection(_transferFailureMessage);
			this.OnAddingDataFieldToCollection(_recordTimeStamp);
		}

		/// <summary>
		/// All problems are collected before throwing, so one AvValidationException lists every
		/// failing field. Non-nullable numeric and boolean fields are not checked. For example, a
		/// ShopCode of seven spaces produces two entries: it is blank after Trim, so it is missing,
		/// and its length of 7 exceeds MaxLength 6, so it overflows.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool error = false;
			System.Collections.Generic.List<Advent.Data.Core.AvDataException> ex = new System.Collections.Generic.List<Advent.Data.Core.AvDataException>();
			foreach(Advent.Data.Core.DataField field in _fields)
			{
				// Validate data that cannot be null.
				if (!field.Nullable)
				{
					if (field.DataType == typeof(string))
					{
						// Convert.ToString turns null into "", so a null string on a non-nullable
						// field also counts as missing.
						if (System.Convert.ToString(field.CurrentValue).Trim()==string.Empty)
						{
							error = true;
							Advent.Data.Core.AvMissingDataException dataEx = new Advent.Data.Core.AvMissingDataException(field);
							ex.Add(dataEx);
						}
					}
					else if (field.DataType==typeof(System.DateTime))
					{
						// Unboxing requires CurrentValue to hold a DateTime. The setter and
						// SetDefaults store one, and Populate stores whatever the reader returned
						// for a datetime column.
						System.DateTime dt = (System.DateTime) field.CurrentValue;
						if (Advent.CodeBase.MyDateTime.IsMinValue(dt))
						{
							error = true;
							Advent.Data.Core.AvInvalidDataException dataEx = new Advent.Data.Core.AvInvalidDataException(field);
							ex.Add(dataEx);
						}
					}
				}

				// Validate data that has exceeded maximum length.
				if (field.DataType == typeof(string) && field.MaxLength != -1 && System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
				{
					// The length check applies to every string field, nullable or not, and a
					// MaxLength of -1 turns it off. Null converts to "" and therefore never
					// overflows.
					error = true;
					Advent.Data.Core.AvDataOverflowException dataEx = new Advent.Data.Core.AvDataOverflowException(field);
					ex.Add(dataEx);
				}
			}
			// "Update" is passed for both the insert and update paths, because both call this
			// method.
			if (error)
				throw new Advent.Data.Core.AvValidationException("Update", TABLE_NAME, ex);
		}

		/// <summary>
		/// Current and original values start equal. Nullable is set to false on the required
		/// columns. The MaxLength values (6, 20, 20, 8, 32, 20, 20, 4000) mirror the VarChar sizes
		/// in InitAddParameters and InitUpdateParameters, so change them together. This method does
		/// not touch _dataRowState.
		/// </summary>
		private void SetDefaults()
		{
			_transactionID.CurrentValue = System.Convert.ToInt64(0);
			_transactionID.OriginalValue = _transactionID.CurrentValue;
			_transactionID.Nullable = false;
			// Marked as identity because the database assigns the value. InitAddParameters
			// therefore omits it, and Update reads the new value from ReturnValue.
			_transactionID.IsIdentity = true;
			_shopCode.CurrentValue = string.Empty;
			_shopCode.OriginalValue = _shopCode.CurrentValue;
			_shopCode.Nullable = false;
			_shopCode.MaxLength = 6;
			_shopTillNo.CurrentValue = System.Convert.ToInt32(0);
			_shopTillNo.OriginalValue = _shopTillNo.CurrentValue;
			_shopTillNo.Nullable = false;
			_transactionCode.CurrentValue = System.Convert.ToInt32(0);
			_transactionCode.OriginalValue = _transactionCode.CurrentValue;
			_transactionCode.Nullable = false;
			_transactionDate.CurrentValue = Advent.CodeBase.MyDateTime.MinValue;
			_transactionDate.OriginalValue = _transactionDate.CurrentValue;
			_transactionDate.Nullable = false;
			_transactionReference.CurrentValue = string.Empty;
			_transactionReference.OriginalValue = _transactionReference.CurrentValue;
			_transactionReference.MaxLength = 20;
			_transactionSecondReference.CurrentValue = string.Empty;
			_transactionSecondReference.OriginalValue = _transactionSecondReference.CurrentValue;
			_transactionSecondReference.MaxLength = 20;
			_customerAccountNumber.CurrentValue = string.Empty;
			_customerAccountNumber.OriginalValue = _customerAccountNumber.CurrentValue;
			_customerAccountNumber.MaxLength = 8;
			_department.CurrentValue = string.Empty;
			_department.OriginalValue = _department.CurrentValue;
			_department.MaxLength = 32;
			_subDepartment.CurrentValue = string.Empty;
			_subDepartment.OriginalValue = _subDepartment.CurrentValue;
			_subDepartment.MaxLength = 20;
			_costCentre.CurrentValue = string.Empty;
			_costCentre.OriginalValue = _costCentre.CurrentValue;
			_costCentre.MaxLength = 20;
			_accountPaymentType.CurrentValue = System.Convert.ToInt32(0);
			_accountPaymentType.OriginalValue = _accountPaymentType.CurrentValue;
			_accountPaymentType.Nullable = false;
			_isAccountSaleChargedToTill.CurrentValue = false;
			_isAccountSaleChargedToTill.OriginalValue = _isAccountSaleChargedToTill.CurrentValue;
			_isAccountSaleChargedToTill.Nullable = false;
			_goodsValue.CurrentValue = System.Convert.ToDouble(0);
			_goodsValue.OriginalValue = _goodsValue.CurrentValue;
			_goodsValue.Nullable = false;
			_taxCode.CurrentValue = System.Convert.ToInt32(0);
			_taxCode.OriginalValue = _taxCode.CurrentValue;
			_taxCode.Nullable = false;
			_taxValue.CurrentValue = System.Convert.ToDouble(0);
			_taxValue.OriginalValue = _taxValue.CurrentValue;
			_taxValue.Nullable = false;
			_transferHasFailed.CurrentValue = false;
			_transferHasFailed.OriginalValue = _transferHasFailed.CurrentValue;
			_transferFailureMessage.CurrentValue = string.Empty;
			_transferFailureMessage.OriginalValue = _transferFailureMessage.CurrentValue;
			_transferFailureMessage.MaxLength = 4000;
			// The value is captured once, at construction, and is not refreshed by Update.
			_recordTimeStamp.CurrentValue = System.DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
			_recordTimeStamp.Nullable = false;
		}

		/// <summary>
		/// Sends every column except TransactionID, which the database generates. The list ends
		/// with a ReturnValue parameter that carries the new key back to Update.
		/// </summary>
		private void InitAddParameters(System.Data.SqlClient.SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPTILLNO, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_SHOPTILLNO].Value = _shopTillNo.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_TRANSACTIONDATE].Value = _transactionDate.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONREFERENCE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_TRANSACTIONREFERENCE].Value = _transactionReference.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONSECONDREFERENCE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_TRANSACTIONSECONDREFERENCE].Value = _transactionSecondReference.CurrentValue;
			cmd.Parameters.Add(FIELD_CUSTOMERACCOUNTNUMBER, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUSTOMERACCOUNTNUMBER].Value = _customerAccountNumber.CurrentValue;
			cmd.Parameters.Add(FIELD_DEPARTMENT, System.Data.SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_DEPARTMENT].Value = _department.CurrentValue;
			cmd.Parameters.Add(FIELD_SUBDEPARTMENT, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SUBDEPARTMENT].Value = _subDepartment.CurrentValue;
			cmd.Parameters.Add(FIELD_COSTCENTRE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_COSTCENTRE].Value = _costCentre.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTPAYMENTTYPE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_ACCOUNTPAYMENTTYPE].Value = _accountPaymentType.CurrentValue;
			cmd.Parameters.Add(FIELD_ISACCOUNTSALECHARGEDTOTILL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISACCOUNTSALECHARGEDTOTILL].Value = _isAccountSaleChargedToTill.CurrentValue;
			// SQL money stores four decimal places, so the double value is sent at that scale.
			cmd.Parameters.Add(FIELD_GOODSVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_GOODSVALUE].Value = _goodsValue.CurrentValue;
			cmd.Parameters.Add(FIELD_TAXCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TAXCODE].Value = _taxCode.CurrentValue;
			cmd.Parameters.Add(FIELD_TAXVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_TAXVALUE].Value = _taxValue.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSFERHASFAILED, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_TRANSFERHASFAILED].Value = _transferHasFailed.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSFERFAILUREMESSAGE, System.Data.SqlDbType.VarChar, 4000);
			cmd.Parameters[FIELD_TRANSFERFAILUREMESSAGE].Value = _transferFailureMessage.CurrentValue;
			cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, System.Data.SqlDbType.DateTime);
			// Uses the clock at the moment of the call, not _recordTimeStamp. After an insert, the
			// object's RecordTimeStamp still holds its construction time.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = System.DateTime.Now;
			// The "ReturnValue" name must match the lookup in Update. With ReturnValue direction,
			// the parameter receives the procedure's RETURN value after ExecuteNonQuery.
			cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
			cmd.Parameters["ReturnValue"].Direction = System.Data.ParameterDirection.ReturnValue;
		}

		/// <summary>
		/// Sends the same columns as insert plus TransactionID as the key. It omits RecordTimeStamp
		/// and has no return parameter, so nothing is read back after an update.
		/// </summary>
		private void InitUpdateParameters(System.Data.SqlClient.SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_TRANSACTIONID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_TRANSACTIONID].Value = _transactionID.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPCODE, System.Data.SqlDbType.VarChar, 6);
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;
			cmd.Parameters.Add(FIELD_SHOPTILLNO, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_SHOPTILLNO].Value = _shopTillNo.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TRANSACTIONCODE].Value = _transactionCode.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONDATE, System.Data.SqlDbType.DateTime);
			cmd.Parameters[FIELD_TRANSACTIONDATE].Value = _transactionDate.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONREFERENCE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_TRANSACTIONREFERENCE].Value = _transactionReference.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSACTIONSECONDREFERENCE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_TRANSACTIONSECONDREFERENCE].Value = _transactionSecondReference.CurrentValue;
			cmd.Parameters.Add(FIELD_CUSTOMERACCOUNTNUMBER, System.Data.SqlDbType.VarChar, 8);
			cmd.Parameters[FIELD_CUSTOMERACCOUNTNUMBER].Value = _customerAccountNumber.CurrentValue;
			cmd.Parameters.Add(FIELD_DEPARTMENT, System.Data.SqlDbType.VarChar, 32);
			cmd.Parameters[FIELD_DEPARTMENT].Value = _department.CurrentValue;
			cmd.Parameters.Add(FIELD_SUBDEPARTMENT, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_SUBDEPARTMENT].Value = _subDepartment.CurrentValue;
			cmd.Parameters.Add(FIELD_COSTCENTRE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_COSTCENTRE].Value = _costCentre.CurrentValue;
			cmd.Parameters.Add(FIELD_ACCOUNTPAYMENTTYPE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_ACCOUNTPAYMENTTYPE].Value = _accountPaymentType.CurrentValue;
			cmd.Parameters.Add(FIELD_ISACCOUNTSALECHARGEDTOTILL, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_ISACCOUNTSALECHARGEDTOTILL].Value = _isAccountSaleChargedToTill.CurrentValue;
			cmd.Parameters.Add(FIELD_GOODSVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_GOODSVALUE].Value = _goodsValue.CurrentValue;
			cmd.Parameters.Add(FIELD_TAXCODE, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_TAXCODE].Value = _taxCode.CurrentValue;
			cmd.Parameters.Add(FIELD_TAXVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_TAXVALUE].Value = _taxValue.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSFERHASFAILED, System.Data.SqlDbType.Bit);
			cmd.Parameters[FIELD_TRANSFERHASFAILED].Value = _transferHasFailed.CurrentValue;
			cmd.Parameters.Add(FIELD_TRANSFERFAILUREMESSAGE, System.Data.SqlDbType.VarChar, 4000);
			cmd.Parameters[FIELD_TRANSFERFAILUREMESSAGE].Value = _transferFailureMessage.CurrentValue;
		}

		/// <summary>
		/// Only the key is sent. An object that was never inserted still holds the default
		/// TransactionID of 0, and that value is passed as is.
		/// </summary>
		private void InitDeleteParameters(System.Data.SqlClient.SqlCommand cmd)
		{
			cmd.Parameters.Add(FIELD_TRANSACTIONID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_TRANSACTIONID].Value = _transactionID.CurrentValue;
		}
		#endregion
	}
}
