/*
 * Maps one row of the [PurchaseOrderReturn] table onto an object. Each column is held in a
 * DataField that keeps a current and an original value, and each is exposed through a typed
 * property whose setter reports changes to the base class through DataStateChanged. A new instance
 * gets its values from SetDefaults in the constructor, or from a SqlDataReader through Populate,
 * which marks the row Unchanged. Update picks an insert, update or delete stored procedure from
 * the row state. For inserts and updates it first validates the fields gathered by
 * InitializeDataFieldCollection. It then runs the command on the base class's active connection
 * and transaction and resets the state to Unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Advent.Data.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// The field list, connection holder and row state (_fields, _serverConnection, _dataRowState)
	/// come from BaseDataObject. This class fills them in for one table and chooses which stored
	/// procedure to call.
	/// </summary>
	public class PersistentPurchaseOrderReturn : BaseDataObject
	{
		/// <summary>
		/// Used only as the table name carried by the validation exception. The SQL itself runs
		/// through named stored procedures.
		/// </summary>
		public const string TABLE_NAME = "[PurchaseOrderReturn]";

		/// <summary>
		/// Each name does three jobs: it names the DataField, the column read from the
		/// SqlDataReader in Populate, and the SqlParameter in the Init*Parameters methods. Renaming
		/// one constant changes all three.
		/// </summary>
		public const string FIELD_PURCHASEORDERRETURNID = "PurchaseOrderReturnID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_DOCUMENTTYPEID = "DocumentTypeID";
		public const string FIELD_SUPPLIERREFERENCE = "SupplierReference";
		public const string FIELD_ORDERRETURNNUMBER = "OrderReturnNumber";
		public const string FIELD_ORDERRETURNDATE = "OrderReturnDate";
		public const string FIELD_DELIVERYDOCUMENTNUMBER = "DeliveryDocumentNumber";
		public const string FIELD_DELIVERYDOCUMENTDATE = "DeliveryDocumentDate";
		public const string FIELD_TOTALNETVALUE = "TotalNetValue";
		public const string FIELD_TOTALTAXVALUE = "TotalTaxValue";
		public const string FIELD_TOTALALLOWANCE = "TotalAllowance";
		public const string FIELD_TOTALGROSSVALUE = "TotalGrossValue";
		public const string FIELD_DOCUMENTSTATUSID = "DocumentStatusID";
		public const string FIELD_CONNECTIONID = "ConnectionID";
		public const string FIELD_INTEGRATIONID = "IntegrationID";
		public const string FIELD_DIRECTIONID = "DirectionID";
		public const string FIELD_MESSAGEID = "MessageID";
		public const string FIELD_PROCESSERRORID = "ProcessErrorID";
		public const string FIELD_SYSNOTES = "SysNotes";
		public const string FIELD_SENDINGDATETIME = "SendingDateTime";
		public const string FIELD_RECEIVINGDATETIME = "ReceivingDateTime";

		/// <summary>
		/// RecordTimeStamp is read back in Populate. Inserts send the clock time in its place, and
		/// it is left out of the update parameters.
		/// </summary>
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";

		/// <summary>
		/// The declared type decides what ValidateField checks: String fields get the blank and
		/// length checks, DateTime fields get the minimum-date check, and numeric fields get none.
		/// SetDefaults later adjusts Nullable and MaxLength on these same fields.
		/// </summary>
		protected DataField _purchaseOrderReturnID		= new DataField( FIELD_PURCHASEORDERRETURNID, typeof( System.Int64 ), true );
		protected DataField _shopCode		= new DataField( FIELD_SHOPCODE, typeof( System.String ), false );
		protected DataField _documentTypeID		= new DataField( FIELD_DOCUMENTTYPEID, typeof( System.Int32 ), false );
		protected DataField _supplierReference		= new DataField( FIELD_SUPPLIERREFERENCE, typeof( System.String ), false );
		protected DataField _orderReturnNumber		= new DataField( FIELD_ORDERRETURNNUMBER, typeof( System.String ), false );
		protected DataField _orderReturnDate		= new DataField( FIELD_ORDERRETURNDATE, typeof( System.DateTime ), false );
		protected DataField _deliveryDocumentNumber		= new DataField( FIELD_DELIVERYDOCUMENTNUMBER, typeof( System.String ), false );
		protected DataField _deliveryDocumentDate		= new DataField( FIELD_DELIVERYDOCUMENTDATE, typeof( System.DateTime ), false );
		protected DataField _totalNetValue		= new DataField( FIELD_TOTALNETVALUE, typeof( System.Double ), false );
		protected DataField _totalTaxValue		= new DataField( FIELD_TOTALTAXVALUE, typeof( System.Double ), false );
		protected DataField _totalAllowance		= new DataField( FIELD_TOTALALLOWANCE, typeof( System.Double ), false );
		protected DataField _totalGrossValue		= new DataField( FIELD_TOTALGROSSVALUE, typeof( System.Double ), false );
		protected DataField _documentStatusID		= new DataField( FIELD_DOCUMENTSTATUSID, typeof( System.Int32 ), false );
		protected DataField _connectionID		= new DataField( FIELD_CONNECTIONID, typeof( System.Int64 ), false );
		protected DataField _integrationID		= new DataField( FIELD_INTEGRATIONID, typeof( System.String ), false );
		protected DataField _directionID		= new DataField( FIELD_DIRECTIONID, typeof( System.Int32 ), false );
		protected DataField _messageID		= new DataField( FIELD_MESSAGEID, typeof( System.Int32 ), false );
		protected DataField _processErrorID		= new DataField( FIELD_PROCESSERRORID, typeof( System.Int32 ), false );
		protected DataField _sysNotes		= new DataField( FIELD_SYSNOTES, typeof( System.String ), false );
		protected DataField _sendingDateTime		= new DataField( FIELD_SENDINGDATETIME, typeof( System.DateTime ), false );
		protected DataField _receivingDateTime		= new DataField( FIELD_RECEIVINGDATETIME, typeof( System.DateTime ), false );
		protected DataField _recordTimeStamp		= new DataField( FIELD_RECORDTIMESTAMP, typeof( System.DateTime ), false );

		/// <summary>
		/// InitializeDataFieldCollection must run first, because ValidateField only sees fields
		/// added to _fields. SetDefaults then gives each field a starting value with its original
		/// equal to its current. Because OnAddingDataFieldToCollection is virtual, a subclass
		/// override runs here, before the subclass constructor body.
		/// </summary>
		public PersistentPurchaseOrderReturn()
		{
			InitializeDataFieldCollection();

			SetDefaults();
		}

		/// <summary>
		/// Identity key. Update reads it back from the insert procedure's return value and sends it
		/// as the row key for updates and deletes, so setting it by hand changes which row those
		/// calls touch.
		/// </summary>
		public Int64 PurchaseOrderReturnID
		{
			set
			{
				// Every property below follows this pattern. DataStateChanged is called only when
				// the converted stored value differs from the new one, yet IsDirty is set on every
				// assignment. For example, assigning 5 when the key already holds 5 raises no
				// state change but still marks the field dirty.
				if( Convert.ToInt64( _purchaseOrderReturnID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_PURCHASEORDERRETURNID );
				}

				_purchaseOrderReturnID.CurrentValue = Convert.ToInt64( value );
				_purchaseOrderReturnID.IsDirty = true;
			}
			// Convert.ToInt64 lets the getter accept whatever numeric type Populate stored
			// straight from the reader.
			get{ return Convert.ToInt64( _purchaseOrderReturnID.CurrentValue ); }
		}

		/// <summary>
		/// SetDefaults marks this field non-nullable with MaxLength 6, so ValidateField rejects
		/// blank or longer values. When CurrentValue is null the getter returns an empty string,
		/// because Convert.ToString(object) maps null to String.Empty.
		/// </summary>
		public String ShopCode
		{
			set
			{
				if( Convert.ToString( _shopCode.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_SHOPCODE );
				}

				_shopCode.CurrentValue = Convert.ToString( value );
				_shopCode.IsDirty = true;
			}
			get{ return Convert.ToString( _shopCode.CurrentValue ); }
		}

		/// <summary>
		/// Not marked non-nullable in SetDefaults, and ValidateField never checks integer fields,
		/// so its default of 0 passes validation.
		/// </summary>
		public Int32 DocumentTypeID
		{
			set
			{
				if( Convert.ToInt32( _documentTypeID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_DOCUMENTTYPEID );
				}

				_documentTypeID.CurrentValue = Convert.ToInt32( value );
				_documentTypeID.IsDirty = true;
			}
			get{ return Convert.ToInt32( _documentTypeID.CurrentValue ); }
		}

		/// <summary>
		/// Marked non-nullable with MaxLength 20 in SetDefaults, which matches the VarChar(20)
		/// parameter used for insert and update.
		/// </summary>
		public String SupplierReference
		{
			set
			{
				if( Convert.ToString( _supplierReference.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_SUPPLIERREFERENCE );
				}

				_supplierReference.CurrentValue = Convert.ToString( value );
				_supplierReference.IsDirty = true;
			}
			get{ return Convert.ToString( _supplierReference.CurrentValue ); }
		}

		/// <summary>
		/// SetDefaults limits it to 20 characters but does not mark it non-nullable, so whether a
		/// blank value is rejected depends on the nullability the DataField had when it was built.
		/// </summary>
		public String OrderReturnNumber
		{
			set
			{
				if( Convert.ToString( _orderReturnNumber.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_ORDERRETURNNUMBER );
				}

				_orderReturnNumber.CurrentValue = Convert.ToString( value );
				_orderReturnNumber.IsDirty = true;
			}
			get{ return Convert.ToString( _orderReturnNumber.CurrentValue ); }
		}

		/// <summary>
		/// Starts at MyDateTime.MinValue until it is set or loaded. The != test is an exact
		/// DateTime comparison, so a value that differs by a single tick still counts as a change.
		/// </summary>
		public DateTime OrderReturnDate
		{
			set
			{
				if( Convert.ToDateTime( _orderReturnDate.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_ORDERRETURNDATE );
				}

				_orderReturnDate.CurrentValue = Convert.ToDateTime( value );
				_orderReturnDate.IsDirty = true;
			}
			get{ return Convert.ToDateTime( _orderReturnDate.CurrentValue ); }
		}

		/// <summary>
		/// Limited to 20 characters by SetDefaults, which matches its VarChar(20) parameter.
		/// </summary>
		public String DeliveryDocumentNumber
		{
			set
			{
				if( Convert.ToString( _deliveryDocumentNumber.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_DELIVERYDOCUMENTNUMBER );
				}

				_deliveryDocumentNumber.CurrentValue = Convert.ToString( value );
				_deliveryDocumentNumber.IsDirty = true;
			}
			get{ return Convert.ToString( _deliveryDocumentNumber.CurrentValue ); }
		}

		public DateTime DeliveryDocumentDate
		{
			set
			{
				if( Convert.ToDateTime( _deliveryDocumentDate.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_DELIVERYDOCUMENTDATE );
				}

				_deliveryDocumentDate.CurrentValue = Convert.ToDateTime( value );
				_deliveryDocumentDate.IsDirty = true;
			}
			get{ return Convert.ToDateTime( _deliveryDocumentDate.CurrentValue ); }
		}

		/// <summary>
		/// Held as Double but sent to SQL as Money on insert and update. Populate stores the
		/// reader's raw object, and this getter converts it, so a decimal from the reader comes
		/// back as a Double.
		/// </summary>
		public Double TotalNetValue
		{
			set
			{
				// Doubles are compared exactly here. Assigning 0.1 + 0.2 over a stored 0.3 counts
				// as a change, because the sum is 0.30000000000000004.
				if( Convert.ToDouble( _totalNetValue.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_TOTALNETVALUE );
				}

				_totalNetValue.CurrentValue = Convert.ToDouble( value );
				_totalNetValue.IsDirty = true;
			}
			get{ return Convert.ToDouble( _totalNetValue.CurrentValue ); }
		}

		public Double TotalTaxValue
		{
			set
			{
				if( Convert.ToDouble( _totalTaxValue.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_TOTALTAXVALUE );
				}

				_totalTaxValue.CurrentValue = Convert.ToDouble( value );
				_totalTaxValue.IsDirty = true;
			}
			get{ return Convert.ToDouble( _totalTaxValue.CurrentValue ); }
		}

		public Double TotalAllowance
		{
			set
			{
				if( Convert.ToDouble( _totalAllowance.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_TOTALALLOWANCE );
				}

				_totalAllowance.CurrentValue = Convert.ToDouble( value );
				_totalAllowance.IsDirty = true;
			}
			get{ return Convert.ToDouble( _totalAllowance.CurrentValue ); }
		}

		/// <summary>
		/// Nothing here derives the gross total from the net, tax and allowance totals. Each of the
		/// four is stored and sent exactly as assigned.
		/// </summary>
		public Double TotalGrossValue
		{
			set
			{
				if( Convert.ToDouble( _totalGrossValue.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_TOTALGROSSVALUE );
				}

				_totalGrossValue.CurrentValue = Convert.ToDouble( value );
				_totalGrossValue.IsDirty = true;
			}
			get{ return Convert.ToDouble( _totalGrossValue.CurrentValue ); }
		}

		/// <summary>
		/// Plain integer code, defaulting to 0. It is sent as Int and never validated.
		/// </summary>
		public Int32 DocumentStatusID
		{
			set
			{
				if( Convert.ToInt32( _documentStatusID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_DOCUMENTSTATUSID );
				}

				_documentStatusID.CurrentValue = Convert.ToInt32( value );
				_documentStatusID.IsDirty = true;
			}
			get{ return Convert.ToInt32( _documentStatusID.CurrentValue ); }
		}

		/// <summary>
		/// Int64 to match the BigInt parameter it is sent through.
		/// </summary>
		public Int64 ConnectionID
		{
			set
			{
				if( Convert.ToInt64( _connectionID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_CONNECTIONID );
				}

				_connectionID.CurrentValue = Convert.ToInt64( value );
				_connectionID.IsDirty = true;
			}
			get{ return Convert.ToInt64( _connectionID.CurrentValue ); }
		}

		/// <summary>
		/// SetDefaults limits it to 50 characters, which matches the VarChar(50) parameter. A
		/// longer value adds an overflow entry during validation.
		/// </summary>
		public String IntegrationID
		{
			set
			{
				if( Convert.ToString( _integrationID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_INTEGRATIONID );
				}

				_integrationID.CurrentValue = Convert.ToString( value );
				_integrationID.IsDirty = true;
			}
			get{ return Convert.ToString( _integrationID.CurrentValue ); }
		}

		/// <summary>
		/// SetDefaults marks this non-nullable, but ValidateField only tests String and DateTime
		/// fields for missing values, so a 0 here still passes. MessageID and ProcessErrorID behave
		/// the same way.
		/// </summary>
		public Int32 DirectionID
		{
			set
			{
				if( Convert.ToInt32( _directionID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_DIRECTIONID );
				}

				_directionID.CurrentValue = Convert.ToInt32( value );
				_directionID.IsDirty = true;
			}
			get{ return Convert.ToInt32( _directionID.CurrentValue ); }
		}

		public Int32 MessageID
		{
			set
			{
				if( Convert.ToInt32( _messageID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_MESSAGEID );
				}

				_messageID.CurrentValue = Convert.ToInt32( value );
				_messageID.IsDirty = true;
			}
			get{ return Convert.ToInt32( _messageID.CurrentValue ); }
		}

		public Int32 ProcessErrorID
		{
			set
			{
				if( Convert.ToInt32( _processErrorID.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_PROCESSERRORID );
				}

				_processErrorID.CurrentValue = Convert.ToInt32( value );
				_processErrorID.IsDirty = true;
			}
			get{ return Convert.ToInt32( _processErrorID.CurrentValue ); }
		}

		/// <summary>
		/// MaxLength 4000 from SetDefaults matches the VarChar(4000) parameter. A longer note fails
		/// validation with an overflow entry before any procedure runs.
		/// </summary>
		public String SysNotes
		{
			set
			{
				if( Convert.ToString( _sysNotes.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_SYSNOTES );
				}

				_sysNotes.CurrentValue = Convert.ToString( value );
				_sysNotes.IsDirty = true;
			}
			get{ return Convert.ToString( _sysNotes.CurrentValue ); }
		}

		/// <summary>
		/// Marked non-nullable in SetDefaults, so ValidateField adds an invalid-data entry when
		/// MyDateTime.IsMinValue reports true for its value. A fresh object starts it at
		/// MyDateTime.MinValue.
		/// </summary>
		public DateTime SendingDateTime
		{
			set
			{
				if( Convert.ToDateTime( _sendingDateTime.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_SENDINGDATETIME );
				}

				_sendingDateTime.CurrentValue = Convert.ToDateTime( value );
				_sendingDateTime.IsDirty = true;
			}
			get{ return Convert.ToDateTime( _sendingDateTime.CurrentValue ); }
		}

		/// <summary>
		/// Unlike SendingDateTime, SetDefaults does not mark this one non-nullable.
		/// </summary>
		public DateTime ReceivingDateTime
		{
			set
			{
				if( Convert.ToDateTime( _receivingDateTime.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_RECEIVINGDATETIME );
				}

				_receivingDateTime.CurrentValue = Convert.ToDateTime( value );
				_receivingDateTime.IsDirty = true;
			}
			get{ return Convert.ToDateTime( _receivingDateTime.CurrentValue ); }
		}

		/// <summary>
		/// The setter changes only the in-memory value: inserts send DateTime.Now instead, and
		/// updates do not send this column.
		/// </summary>
		public DateTime RecordTimeStamp
		{
			set
			{
				if( Convert.ToDateTime( _recordTimeStamp.CurrentValue ) != value )
				{
					DataStateChanged( DataRowState.Modified, FIELD_RECORDTIMESTAMP );
				}

				_recordTimeStamp.CurrentValue = Convert.ToDateTime( value );
				_recordTimeStamp.IsDirty = true;
			}
			get{ return Convert.ToDateTime( _recordTimeStamp.CurrentValue ); }
		}

		/// <summary>
		/// Copies each non-null column into both CurrentValue and OriginalValue, so a loaded row
		/// starts with no differences. A DBNull column leaves its field as it was, which on a fresh
		/// object is the SetDefaults value; for example, a null SysNotes reads back as an empty
		/// string. Each named column must be in the result set, because SqlDataReader's name
		/// indexer throws IndexOutOfRangeException for an unknown name. IsDirty is not touched
		/// here.
		/// </summary>
		protected override void Populate( SqlDataReader reader )
		{
			if( reader[FIELD_PURCHASEORDERRETURNID] != DBNull.Value )
			{
				_purchaseOrderReturnID.CurrentValue = reader[FIELD_PURCHASEORDERRETURNID];
				_purchaseOrderReturnID.OriginalValue = reader[FIELD_PURCHASEORDERRETURNID];
			}

			if( reader[FIELD_SHOPCODE] != DBNull.Value )
			{
				_shopCode.CurrentValue = reader[FIELD_SHOPCODE];
				_shopCode.OriginalValue = reader[FIELD_SHOPCODE];
			}

			if( reader[FIELD_DOCUMENTTYPEID] != DBNull.Value )
			{
				_documentTypeID.CurrentValue = reader[FIELD_DOCUMENTTYPEID];
				_documentTypeID.OriginalValue = reader[FIELD_DOCUMENTTYPEID];
			}

			if( reader[FIELD_SUPPLIERREFERENCE] != DBNull.Value )
			{
				_supplierReference.CurrentValue = reader[FIELD_SUPPLIERREFERENCE];
				_supplierReference.OriginalValue = reader[FIELD_SUPPLIERREFERENCE];
			}

			if( reader[FIELD_ORDERRETURNNUMBER] != DBNull.Value )
			{
				_orderReturnNumber.CurrentValue = reader[FIELD_ORDERRETURNNUMBER];
				_orderReturnNumber.OriginalValue = reader[FIELD_ORDERRETURNNUMBER];
			}

			if( reader[FIELD_ORDERRETURNDATE] != DBNull.Value )
			{
				_orderReturnDate.CurrentValue = reader[FIELD_ORDERRETURNDATE];
				_orderReturnDate.OriginalValue = reader[FIELD_ORDERRETURNDATE];
			}

			if( reader[FIELD_DELIVERYDOCUMENTNUMBER] != DBNull.Value )
			{
				_deliveryDocumentNumber.CurrentValue = reader[FIELD_DELIVERYDOCUMENTNUMBER];
				_deliveryDocumentNumber.OriginalValue = reader[FIELD_DELIVERYDOCUMENTNUMBER];
			}

			if( reader[FIELD_DELIVERYDOCUMENTDATE] != DBNull.Value )
			{
				_deliveryDocumentDate.CurrentValue = reader[FIELD_DELIVERYDOCUMENTDATE];
				_deliveryDocumentDate.OriginalValue = reader[FIELD_DELIVERYDOCUMENTDATE];
			}

			if( reader[FIELD_TOTALNETVALUE] != DBNull.Value )
			{
				_totalNetValue.CurrentValue = reader[FIELD_TOTALNETVALUE];
				_totalNetValue.OriginalValue = reader[FIELD_TOTALNETVALUE];
			}

			if( reader[FIELD_TOTALTAXVALUE] != DBNull.Value )
			{
				_totalTaxValue.CurrentValue = reader[FIELD_TOTALTAXVALUE];
				_totalTaxValue.OriginalValue = reader[FIELD_TOTALTAXVALUE];
			}

			if( reader[FIELD_TOTALALLOWANCE] != DBNull.Value )
			{
				_totalAllowance.CurrentValue = reader[FIELD_TOTALALLOWANCE];
				_totalAllowance.OriginalValue = reader[FIELD_TOTALALLOWANCE];
			}

			if( reader[FIELD_TOTALGROSSVALUE] != DBNull.Value )
			{
				_totalGrossValue.CurrentValue = reader[FIELD_TOTALGROSSVALUE];
				_totalGrossValue.OriginalValue = reader[FIELD_TOTALGROSSVALUE];
			}

			if( reader[FIELD_DOCUMENTSTATUSID] != DBNull.Value )
			{
				_documentStatusID.CurrentValue = reader[FIELD_DOCUMENTSTATUSID];
				_documentStatusID.OriginalValue = reader[FIELD_DOCUMENTSTATUSID];
			}

			if( reader[FIELD_CONNECTIONID] != DBNull.Value )
			{
				_connectionID.CurrentValue = reader[FIELD_CONNECTIONID];
				_connectionID.OriginalValue = reader[FIELD_CONNECTIONID];
			}

			if( reader[FIELD_INTEGRATIONID] != DBNull.Value )
			{
				_integrationID.CurrentValue = reader[FIELD_INTEGRATIONID];
				_integrationID.OriginalValue = reader[FIELD_INTEGRATIONID];
			}

			if( reader[FIELD_DIRECTIONID] != DBNull.Value )
			{
				_directionID.CurrentValue = reader[FIELD_DIRECTIONID];
				_directionID.OriginalValue = reader[FIELD_DIRECTIONID];
			}

			if( reader[FIELD_MESSAGEID] != DBNull.Value )
			{
				_messageID.CurrentValue = reader[FIELD_MESSAGEID];
				_messageID.OriginalValue = reader[FIELD_MESSAGEID];
			}

			if( reader[FIELD_PROCESSERRORID] != DBNull.Value )
			{
				_processErrorID.CurrentValue = reader[FIELD_PROCESSERRORID];
				_processErrorID.OriginalValue = reader[FIELD_PROCESSERRORID];
			}

			if( reader[FIELD_SYSNOTES] != DBNull.Value )
			{
				_sysNotes.CurrentValue = reader[FIELD_SYSNOTES];
				_sysNotes.OriginalValue = reader[FIELD_SYSNOTES];
			}

			if( reader[FIELD_SENDINGDATETIME] != DBNull.Value )
			{
				_sendingDateTime.CurrentValue = reader[FIELD_SENDINGDATETIME];
				_sendingDateTime.OriginalValue = reader[FIELD_SENDINGDATETIME];
			}

			if( reader[FIELD_RECEIVINGDATETIME] != DBNull.Value )
			{
				_receivingDateTime.CurrentValue = reader[FIELD_RECEIVINGDATETIME];
				_receivingDateTime.OriginalValue = reader[FIELD_RECEIVINGDATETIME];
			}

			if( reader[FIELD_RECORDTIMESTAMP] != DBNull.Value )
			{
				_recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
				_recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
			}

			// Set last, so that the direct field assignments above, which bypass the setters,
			// leave the row clean whatever state it was in before.
			_dataRowState = DataRowState.Unchanged;
		}

		/// <summary>
		/// Returns at once for Unchanged rows. Added and Modified rows are validated before the
		/// command runs, so a validation failure throws with nothing sent and the row state
		/// untouched. The command joins the active transaction, and this method neither commits nor
		/// rolls back.
		/// </summary>
		public override void Update()
		{
			if( _dataRowState == DataRowState.Unchanged )
				return;

			SqlCommand cmd = new SqlCommand();
			// The cast requires ActiveConnection to be a SqlConnection; any other type throws
			// InvalidCastException here.
			cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Transaction = _serverConnection.ActiveTransaction;

			// The state chosen here must match the one checked after execution, because only the
			// insert branch declares the ReturnValue parameter that is read back.
			if( _dataRowState == DataRowState.Added )
			{
				ValidateField();
				cmd.CommandText = "purchaseorderreturn_Insert";
				InitAddParameters( cmd );
			}
			else if( _dataRowState == DataRowState.Modified )
			{
				ValidateField();
				cmd.CommandText = "purchaseorderreturn_Update";
				InitUpdateParameters( cmd );
			}
			else if( _dataRowState == DataRowState.Deleted )
			{
				// Deletes skip validation because only the key is sent, so incomplete field values
				// do not block removing a row.
				cmd.CommandText = "purchaseorderreturn_DeleteByDbKey";
				InitDeleteParameters( cmd );
			}

			// If the procedure raises a database error, the exception propagates and the state
			// reset below is skipped, so the row keeps its pending state.
			cmd.ExecuteNonQuery();

			// The state still reads Added here because the reset comes afterwards. The original
			// value is set to the new key so the key field shows no difference.
			if( _dataRowState == DataRowState.Added )
			{
				_purchaseOrderReturnID.CurrentValue = Convert.ToInt64( cmd.Parameters["ReturnValue"].Value );
				_purchaseOrderReturnID.OriginalValue = _purchaseOrderReturnID.CurrentValue;
			}

			// Deleted rows also end up Unchanged, so calling Update on them again does nothing.
			_dataRowState = DataRowState.Unchanged;
		}

		/// <summary>
		/// Virtual hook that receives each field during construction. A field an override does not
		/// add to _fields is never seen by ValidateField.
		/// </summary>
		protected virtual void OnAddingDataFieldToCollection( DataField field )
		{
			_fields.Add( field );
		}

		/// <summary>
		/// ValidateField walks the fields in this order, so it also fixes the order of entries in
		/// the validation exception's list.
		/// </summary>
		protected void InitializeDataFieldCollection()
		{
			OnAddingDataFieldToCollection( _purchaseOrderReturnID );
			OnAddingDataFieldToCollection( _shopCode );
			OnAddingDataFieldToCollection( _documentTypeID );
			OnAddingDataFieldToCollection( _supplierReference );
			OnAddingDataFieldToCollection( _orderReturnNumber );
			OnAddingDataFieldToCollection( _orderReturnDate );
			OnAddingDataFieldToCollection( _deliveryDocumentNumber );
			OnAddingDataFieldToCollection( _deliveryDocumentDate );
			OnAddingDataFieldToCollection( _totalNetValue );
			OnAddingDataFieldToCollection( _totalTaxValue );
			OnAddingDataFieldToCollection( _totalAllowance );
			OnAddingDataFieldToCollection( _totalGrossValue );
			OnAddingDataFieldToCollection( _documentStatusID );
			OnAddingDataFieldToCollection( _connectionID );
			OnAddingDataFieldToCollection( _integrationID );
			OnAddingDataFieldToCollection( _directionID );
			OnAddingDataFieldToCollection( _messageID );
			OnAddingDataFieldToCollection( _processErrorID );
			OnAddingDataFieldToCollection( _sysNotes );
			OnAddingDataFieldToCollection( _sendingDateTime );
			OnAddingDataFieldToCollection( _receivingDateTime );
			OnAddingDataFieldToCollection( _recordTimeStamp );
		}

		#region Validation
		/// <summary>
		/// Collects every problem before throwing, so a single AvValidationException reports all
		/// bad fields at once instead of only the first.
		/// </summary>
		protected virtual void ValidateField()
		{
			bool foundError = false;
			List<AvDataException> list = new List<AvDataException>();

			foreach( DataField field in _fields )
			{
				// Only fields not marked nullable are tested for missing values. The length test
				// further down applies to every string field.
				if( !field.Nullable )
				{
					if( field.DataType == typeof( System.String ) )
					{
						// Trim makes whitespace count as missing: a ShopCode of "   " trims to
						// empty and adds an AvMissingDataException.
						if( System.Convert.ToString(field.CurrentValue).Trim() == System.String.Empty )
						{
							foundError = true;
							list.Add( new AvMissingDataException( field ) );
						}
					}
					else if( field.DataType == typeof( System.DateTime ) )
					{
						// The unboxing cast needs CurrentValue to be a boxed DateTime, which the
						// DateTime setters, SetDefaults and date columns read by Populate supply.
						if( MyDateTime.IsMinValue( ( DateTime )field.CurrentValue ) )
						{
							foundError = true;
							list.Add( new AvInvalidDataException( field ) );
						}
					}
				}

				// A MaxLength of -1 turns this test off. Length is measured on the untrimmed
				// value, so seven spaces in ShopCode (limit 6) add both a missing entry above and
				// an overflow entry here.
				if( field.DataType == typeof( System.String ) && field.MaxLength != -1 && 
					System.Convert.ToString(field.CurrentValue).Length > field.MaxLength )
				{
					foundError = true;
					list.Add( new AvDataOverflowException( field ) );
				}
			}

			// The exception names the operation "Update" for both the insert path and the update
			// path.
			if( foundError )
				throw new AvValidationException( "Update", TABLE_NAME, list );
		}
		#endregion

		#region Parameters
		/// <summary>
		/// Sends every column except the identity key. The procedure returns the new key through
		/// the ReturnValue parameter, which Update reads after execution. The VarChar sizes equal
		/// the MaxLength values from SetDefaults, so ValidateField catches overlong strings before
		/// the sized parameters could cut them short.
		/// </summary>
		private void InitAddParameters( SqlCommand cmd )
		{
			cmd.Parameters.Add( FIELD_SHOPCODE, SqlDbType.VarChar, 6 );
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

			cmd.Parameters.Add( FIELD_DOCUMENTTYPEID, SqlDbType.Int );
			cmd.Parameters[FIELD_DOCUMENTTYPEID].Value = _documentTypeID.CurrentValue;

			cmd.Parameters.Add( FIELD_SUPPLIERREFERENCE, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_SUPPLIERREFERENCE].Value = _supplierReference.CurrentValue;

			cmd.Parameters.Add( FIELD_ORDERRETURNNUMBER, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_ORDERRETURNNUMBER].Value = _orderReturnNumber.CurrentValue;

			cmd.Parameters.Add( FIELD_ORDERRETURNDATE, SqlDbType.DateTime );
			cmd.Parameters[FIELD_ORDERRETURNDATE].Value = _orderReturnDate.CurrentValue;

			cmd.Parameters.Add( FIELD_DELIVERYDOCUMENTNUMBER, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_DELIVERYDOCUMENTNUMBER].Value = _deliveryDocumentNumber.CurrentValue;

			cmd.Parameters.Add( FIELD_DELIVERYDOCUMENTDATE, SqlDbType.DateTime );
			cmd.Parameters[FIELD_DELIVERYDOCUMENTDATE].Value = _deliveryDocumentDate.CurrentValue;

			// Money parameters carry the Double values straight from the fields. The getters'
			// Convert calls are not involved here.
			cmd.Parameters.Add( FIELD_TOTALNETVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALNETVALUE].Value = _totalNetValue.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALTAXVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALTAXVALUE].Value = _totalTaxValue.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALALLOWANCE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALALLOWANCE].Value = _totalAllowance.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALGROSSVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALGROSSVALUE].Value = _totalGrossValue.CurrentValue;

			cmd.Parameters.Add( FIELD_DOCUMENTSTATUSID, SqlDbType.Int );
			cmd.Parameters[FIELD_DOCUMENTSTATUSID].Value = _documentStatusID.CurrentValue;

			cmd.Parameters.Add( FIELD_CONNECTIONID, SqlDbType.BigInt );
			cmd.Parameters[FIELD_CONNECTIONID].Value = _connectionID.CurrentValue;

			cmd.Parameters.Add( FIELD_INTEGRATIONID, SqlDbType.VarChar, 50 );
			cmd.Parameters[FIELD_INTEGRATIONID].Value = _integrationID.CurrentValue;

			cmd.Parameters.Add( FIELD_DIRECTIONID, SqlDbType.Int );
			cmd.Parameters[FIELD_DIRECTIONID].Value = _directionID.CurrentValue;

			cmd.Parameters.Add( FIELD_MESSAGEID, SqlDbType.Int );
			cmd.Parameters[FIELD_MESSAGEID].Value = _messageID.CurrentValue;

			cmd.Parameters.Add( FIELD_PROCESSERRORID, SqlDbType.Int );
			cmd.Parameters[FIELD_PROCESSERRORID].Value = _processErrorID.CurrentValue;

			cmd.Parameters.Add( FIELD_SYSNOTES, SqlDbType.VarChar, 4000 );
			cmd.Parameters[FIELD_SYSNOTES].Value = _sysNotes.CurrentValue;

			cmd.Parameters.Add( FIELD_SENDINGDATETIME, SqlDbType.DateTime );
			cmd.Parameters[FIELD_SENDINGDATETIME].Value = _sendingDateTime.CurrentValue;

			cmd.Parameters.Add( FIELD_RECEIVINGDATETIME, SqlDbType.DateTime );
			cmd.Parameters[FIELD_RECEIVINGDATETIME].Value = _receivingDateTime.CurrentValue;

			cmd.Parameters.Add( FIELD_RECORDTIMESTAMP, SqlDbType.DateTime );
			// This is the clock at the moment the parameters are built, not the RecordTimeStamp
			// field.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;

			// Declared BigInt to match the Int64 key. Update converts its Value with
			// Convert.ToInt64 after execution.
			cmd.Parameters.Add( "ReturnValue", SqlDbType.BigInt );
			cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
		}

		/// <summary>
		/// Sends the same columns as the insert, plus the key as the first parameter. It has no
		/// RecordTimeStamp and no ReturnValue, so nothing is read back after an update.
		/// </summary>
		private void InitUpdateParameters( SqlCommand cmd )
		{
			cmd.Parameters.Add( FIELD_PURCHASEORDERRETURNID, SqlDbType.BigInt );
			cmd.Parameters[FIELD_PURCHASEORDERRETURNID].Value = _purchaseOrderReturnID.CurrentValue;

			cmd.Parameters.Add( FIELD_SHOPCODE, SqlDbType.VarChar, 6 );
			cmd.Parameters[FIELD_SHOPCODE].Value = _shopCode.CurrentValue;

			cmd.Parameters.Add( FIELD_DOCUMENTTYPEID, SqlDbType.Int );
			cmd.Parameters[FIELD_DOCUMENTTYPEID].Value = _documentTypeID.CurrentValue;

			cmd.Parameters.Add( FIELD_SUPPLIERREFERENCE, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_SUPPLIERREFERENCE].Value = _supplierReference.CurrentValue;

			cmd.Parameters.Add( FIELD_ORDERRETURNNUMBER, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_ORDERRETURNNUMBER].Value = _orderReturnNumber.CurrentValue;

			cmd.Parameters.Add( FIELD_ORDERRETURNDATE, SqlDbType.DateTime );
			cmd.Parameters[FIELD_ORDERRETURNDATE].Value = _orderReturnDate.CurrentValue;

			cmd.Parameters.Add( FIELD_DELIVERYDOCUMENTNUMBER, SqlDbType.VarChar, 20 );
			cmd.Parameters[FIELD_DELIVERYDOCUMENTNUMBER].Value = _deliveryDocumentNumber.CurrentValue;

			cmd.Parameters.Add( FIELD_DELIVERYDOCUMENTDATE, SqlDbType.DateTime );
			cmd.Parameters[FIELD_DELIVERYDOCUMENTDATE].Value = _deliveryDocumentDate.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALNETVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALNETVALUE].Value = _totalNetValue.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALTAXVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALTAXVALUE].Value = _totalTaxValue.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALALLOWANCE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALALLOWANCE].Value = _totalAllowance.CurrentValue;

			cmd.Parameters.Add( FIELD_TOTALGROSSVALUE, SqlDbType.Money );
			cmd.Parameters[FIELD_TOTALGROSSVALUE].Value = _totalGrossValue.CurrentValue;

			cmd.Parameters.Add( FIELD_DOCUMENTSTATUSID, SqlDbType.Int );
			cmd.Parameters[FIELD_DOCUMENTSTATUSID].Value = _documentStatusID.CurrentValue;

			cmd.Parameters.Add( FIELD_CONNECTIONID, SqlDbType.BigInt );
			cmd.Parameters[FIELD_CONNECTIONID].Value = _connectionID.CurrentValue;

			cmd.Parameters.Add( FIELD_INTEGRATIONID, SqlDbType.VarChar, 50 );
			cmd.Parameters[FIELD_INTEGRATIONID].Value = _integrationID.CurrentValue;

			cmd.Parameters.Add( FIELD_DIRECTIONID, SqlDbType.Int );
			cmd.Parameters[FIELD_DIRECTIONID].Value = _directionID.CurrentValue;

			cmd.Parameters.Add( FIELD_MESSAGEID, SqlDbType.Int );
			cmd.Parameters[FIELD_MESSAGEID].Value = _messageID.CurrentValue;

			cmd.Parameters.Add( FIELD_PROCESSERRORID, SqlDbType.Int );
			cmd.Parameters[FIELD_PROCESSERRORID].Value = _processErrorID.CurrentValue;

			cmd.Parameters.Add( FIELD_SYSNOTES, SqlDbType.VarChar, 4000 );
			cmd.Parameters[FIELD_SYSNOTES].Value = _sysNotes.CurrentValue;

			cmd.Parameters.Add( FIELD_SENDINGDATETIME, SqlDbType.DateTime );
			cmd.Parameters[FIELD_SENDINGDATETIME].Value = _sendingDateTime.CurrentValue;

			cmd.Parameters.Add( FIELD_RECEIVINGDATETIME, SqlDbType.DateTime );
			cmd.Parameters[FIELD_RECEIVINGDATETIME].Value = _receivingDateTime.CurrentValue;	}

		/// <summary>
		/// The key alone identifies the row to delete. Its value is whatever the field holds, for
		/// example 0 on an object that was never loaded or inserted.
		/// </summary>
		private void InitDeleteParameters( SqlCommand cmd )
		{
			cmd.Parameters.Add( FIELD_PURCHASEORDERRETURNID, SqlDbType.BigInt );
			cmd.Parameters[FIELD_PURCHASEORDERRETURNID].Value = _purchaseOrderReturnID.CurrentValue;
		}
		#endregion

		#region Default Values
		/// <summary>
		/// Gives each field its Original equal to its Current, so a new object holds no
		/// differences. The Nullable and MaxLength values set here are what ValidateField tests.
		/// ShopCode, SupplierReference and SendingDateTime are marked non-nullable here, so the
		/// missing-value checks apply to them.
		/// </summary>
		private void SetDefaults()
		{
			_purchaseOrderReturnID.CurrentValue = Convert.ToInt64( 0 );
			_purchaseOrderReturnID.OriginalValue = _purchaseOrderReturnID.CurrentValue;
			_purchaseOrderReturnID.Nullable = false;
			// IsIdentity marks the key that the database generates, which is why the insert
			// parameters leave it out.
			_purchaseOrderReturnID.IsIdentity = true;

			_shopCode.CurrentValue = String.Empty;
			_shopCode.OriginalValue = _shopCode.CurrentValue;
			_shopCode.Nullable = false;
			_shopCode.MaxLength = 6;

			_documentTypeID.CurrentValue = Convert.ToInt32( 0 );
			_documentTypeID.OriginalValue = _documentTypeID.CurrentValue;

			_supplierReference.CurrentValue = String.Empty;
			_supplierReference.OriginalValue = _supplierReference.CurrentValue;
			_supplierReference.Nullable = false;
			_supplierReference.MaxLength = 20;

			_orderReturnNumber.CurrentValue = String.Empty;
			_orderReturnNumber.OriginalValue = _orderReturnNumber.CurrentValue;
			_orderReturnNumber.MaxLength = 20;

			// Date fields start at MyDateTime.MinValue instead of a real date. ValidateField
			// checks non-nullable dates with MyDateTime.IsMinValue.
			_orderReturnDate.CurrentValue = MyDateTime.MinValue;
			_orderReturnDate.OriginalValue = _orderReturnDate.CurrentValue;

			_deliveryDocumentNumber.CurrentValue = String.Empty;
			_deliveryDocumentNumber.OriginalValue = _deliveryDocumentNumber.CurrentValue;
			_deliveryDocumentNumber.MaxLength = 20;

			_deliveryDocumentDate.CurrentValue = MyDateTime.MinValue;
			_deliveryDocumentDate.OriginalValue = _deliveryDocumentDate.CurrentValue;

			_totalNetValue.CurrentValue = Convert.ToDouble( 0 );
			_totalNetValue.OriginalValue = _totalNetValue.CurrentValue;

			_totalTaxValue.CurrentValue = Convert.ToDouble( 0 );
			_totalTaxValue.OriginalValue = _totalTaxValue.CurrentValue;

			_totalAllowance.CurrentValue = Convert.ToDouble( 0 );
			_totalAllowance.OriginalValue = _totalAllowance.CurrentValue;

			_totalGrossValue.CurrentValue = Convert.ToDouble( 0 );
			_totalGrossValue.OriginalValue = _totalGrossValue.CurrentValue;

			_documentStatusID.CurrentValue = Convert.ToInt32( 0 );
			_documentStatusID.OriginalValue = _documentStatusID.CurrentValue;

			_connectionID.CurrentValue = Convert.ToInt64( 0 );
			_connectionID.OriginalValue = _connectionID.CurrentValue;

			_integrationID.CurrentValue = String.Empty;
			_integrationID.OriginalValue = _integrationID.CurrentValue;
			_integrationID.MaxLength = 50;

			_directionID.CurrentValue = Convert.ToInt32( 0 );
			_directionID.OriginalValue = _directionID.CurrentValue;
			_directionID.Nullable = false;

			_messageID.CurrentValue = Convert.ToInt32( 0 );
			_messageID.OriginalValue = _messageID.CurrentValue;
			_messageID.Nullable = false;

			_processErrorID.CurrentValue = Convert.ToInt32( 0 );
			_processErrorID.OriginalValue = _processErrorID.CurrentValue;
			_processErrorID.Nullable = false;

			_sysNotes.CurrentValue = String.Empty;
			_sysNotes.OriginalValue = _sysNotes.CurrentValue;
			_sysNotes.MaxLength = 4000;

			_sendingDateTime.CurrentValue = MyDateTime.MinValue;
			_sendingDateTime.OriginalValue = _sendingDateTime.CurrentValue;
			_sendingDateTime.Nullable = false;

			_receivingDateTime.CurrentValue = MyDateTime.MinValue;
			_receivingDateTime.OriginalValue = _receivingDateTime.CurrentValue;

			// This is the only field whose default comes from the clock, so two objects built at
			// different moments already differ here.
			_recordTimeStamp.CurrentValue = System.DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}
		#endregion
	}
}
