/*
 * Maps one row of the PurchaseOrderReturnLine table onto an object and writes changes back through
 * stored procedures. The constructor registers every DataField in the inherited field collection
 * and then gives each one a default value and its limits. Populate fills the fields from a
 * SqlDataReader and marks the object Unchanged. The property setters report changes through the
 * inherited DataStateChanged. Update then uses the resulting row state to pick an insert, update
 * or delete procedure, validates the fields before an insert or update, runs the command on the
 * inherited connection and transaction, and resets the state to Unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;
using Advent.CodeBase;
using System.Collections.Generic;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Row state lives in the inherited _dataRowState, and the registered fields live in the
    /// inherited _fields collection. Setters, Populate and Update all read or change that shared
    /// state, so a row is only written when something has moved it away from Unchanged.
    /// </summary>
    public class PersistentPurchaseOrderReturnLine : BaseDataObject
    {
        #region Declarations

        /// <summary>
        /// The bracketed table name is used in this class only as the table label of the
        /// AvValidationException thrown by ValidateField.
        /// </summary>
        public const string TABLE_NAME = "[PurchaseOrderReturnLine]";

        /// <summary>
        /// Each constant is used three ways: as the column name read from the SqlDataReader, as the
        /// stored procedure parameter name, and as the field name passed to DataStateChanged.
        /// Renaming one changes all three.
        /// </summary>
        public const string FIELD_PURCHASEORDERRETURNLINEID = "PurchaseOrderReturnLineID";
		public const string FIELD_PURCHASEORDERRETURNID = "PurchaseOrderReturnID";
		public const string FIELD_LINENUMBER = "LineNumber";
		public const string FIELD_ITEMCODE = "ItemCode";
		public const string FIELD_ITEMDESCRIPTION = "ItemDescription";
		public const string FIELD_ITEMBARCODE = "ItemBarcode";
		public const string FIELD_CASEQUANTITY = "CaseQuantity";
		public const string FIELD_LINEQUANTITY = "LineQuantity";
		public const string FIELD_UNITPRICE = "UnitPrice";
		public const string FIELD_UNITIDENTIFIER = "UnitIdentifier";
		public const string FIELD_LINENETVALUE = "LineNetValue";
		public const string FIELD_LINETAXVALUE = "LineTaxValue";
		public const string FIELD_LINEGROSSVALUE = "LineGrossValue";
		public const string FIELD_LINEDISCOUNTVALUE = "LineDiscountValue";
		public const string FIELD_TAXRATE = "TaxRate";
		public const string FIELD_DEPARTMENT = "Department";
		public const string FIELD_SUBDEPARTMENT = "SubDepartment";
		public const string FIELD_CONNECTIONID = "ConnectionID";
		public const string FIELD_INTEGRATIONID = "IntegrationID";
		public const string FIELD_LINEEDITTYPEID = "LineEditTypeID";
		public const string FIELD_SYSNOTES = "SysNotes";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";

        #endregion

        #region Members

        /// <summary>
        /// Each DataField keeps a current and an original value for one column. This ID field is
        /// the one SetDefaults marks as identity, and Update fills it from the insert procedure's
        /// return value.
        /// </summary>
        protected DataField _purchaseOrderReturnLineID = new DataField(FIELD_PURCHASEORDERRETURNLINEID, typeof(long), true);
		protected DataField _purchaseOrderReturnID = new DataField(FIELD_PURCHASEORDERRETURNID, typeof(long), false);
		protected DataField _lineNumber = new DataField(FIELD_LINENUMBER, typeof(int), false);
		protected DataField _itemCode = new DataField(FIELD_ITEMCODE, typeof(string), false);
		protected DataField _itemDescription = new DataField(FIELD_ITEMDESCRIPTION, typeof(string), false);
		protected DataField _itemBarcode = new DataField(FIELD_ITEMBARCODE, typeof(string), false);
		/// <summary>
		/// Quantities are held as double here, but the insert and update commands send them as
		/// SqlDbType.Decimal parameters.
		/// </summary>
		protected DataField _caseQuantity = new DataField(FIELD_CASEQUANTITY, typeof(double), false);
		protected DataField _lineQuantity = new DataField(FIELD_LINEQUANTITY, typeof(double), false);
		/// <summary>
		/// The price and the line value fields are doubles in memory but are sent as
		/// SqlDbType.Money parameters.
		/// </summary>
		protected DataField _unitPrice = new DataField(FIELD_UNITPRICE, typeof(double), false);
		protected DataField _unitIdentifier = new DataField(FIELD_UNITIDENTIFIER, typeof(int), false);
		protected DataField _lineNetValue = new DataField(FIELD_LINENETVALUE, typeof(double), false);
		protected DataField _lineTaxValue = new DataField(FIELD_LINETAXVALUE, typeof(double), false);
		protected DataField _lineGrossValue = new DataField(FIELD_LINEGROSSVALUE, typeof(double), false);
		protected DataField _lineDiscountValue = new DataField(FIELD_LINEDISCOUNTVALUE, typeof(double), false);
		protected DataField _taxRate = new DataField(FIELD_TAXRATE, typeof(double), false);
		protected DataField _department = new DataField(FIELD_DEPARTMENT, typeof(string), false);
		protected DataField _subDepartment = new DataField(FIELD_SUBDEPARTMENT, typeof(string), false);
		protected DataField _connectionID = new DataField(FIELD_CONNECTIONID, typeof(long), false);
		protected DataField _integrationID = new DataField(FIELD_INTEGRATIONID, typeof(string), false);
		protected DataField _lineEditTypeID = new DataField(FIELD_LINEEDITTYPEID, typeof(int), false);
		protected DataField _sysNotes = new DataField(FIELD_SYSNOTES, typeof(string), false);
		/// <summary>
		/// The timestamp defaults to the clock time at construction (see SetDefaults), and an
		/// insert overwrites it with the current time in the parameter rather than this field's
		/// value.
		/// </summary>
		protected DataField _recordTimeStamp = new DataField(FIELD_RECORDTIMESTAMP, typeof(DateTime), false);
        #endregion

        #region Constructors

        /// <summary>
        /// The fields must be registered before SetDefaults runs, because ValidateField later walks
        /// only the registered collection.
        /// </summary>
        public PersistentPurchaseOrderReturnLine() : base()
		{
            InitializeDataFieldCollection();
			SetDefaults();
		}

        #endregion
        
        #region Public Properties
		
        /// <summary>
        /// After a successful insert, Update replaces this with the key returned by the procedure.
        /// The update and delete procedures use it to find the row.
        /// </summary>
        public Int64 PurchaseOrderReturnLineID
        {
            get {
				return Convert.ToInt64(_purchaseOrderReturnLineID.CurrentValue);
            }
            // Every setter follows the same pattern. DataStateChanged is raised only when the
            // converted old value differs from the new one, but IsDirty is set even when the value
            // is unchanged. For example, assigning 5 over 5 marks the field dirty without touching
            // the row state.
            set {
                if (Convert.ToInt64(_purchaseOrderReturnLineID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_PURCHASEORDERRETURNLINEID);
                }
				
				_purchaseOrderReturnLineID.CurrentValue = Convert.ToInt64(value);
				_purchaseOrderReturnLineID.IsDirty = true;
            }
        }
		/// <summary>
		/// This field is set non-nullable in SetDefaults, but ValidateField checks only string and
		/// DateTime fields, so a default of 0 passes validation and reaches the insert procedure.
		/// </summary>
		public Int64 PurchaseOrderReturnID
        {
            get {
				return Convert.ToInt64(_purchaseOrderReturnID.CurrentValue);
            }
            set {
                if (Convert.ToInt64(_purchaseOrderReturnID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_PURCHASEORDERRETURNID);
                }
				
				_purchaseOrderReturnID.CurrentValue = Convert.ToInt64(value);
				_purchaseOrderReturnID.IsDirty = true;
            }
        }
		public Int32 LineNumber
        {
            get {
				return Convert.ToInt32(_lineNumber.CurrentValue);
            }
            set {
                if (Convert.ToInt32(_lineNumber.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINENUMBER);
                }
				
				_lineNumber.CurrentValue = Convert.ToInt32(value);
				_lineNumber.IsDirty = true;
            }
        }
		/// <summary>
		/// SetDefaults limits this field to 20 characters. A 21-character code is accepted here and
		/// only rejected by ValidateField when Update runs.
		/// </summary>
		public String ItemCode
        {
            get {
				// Convert.ToString on a null object returns an empty string, so this getter never
				// returns null, even if a setter stored null.
				return Convert.ToString(_itemCode.CurrentValue);
            }
            set {
                if (Convert.ToString(_itemCode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMCODE);
                }
				
				_itemCode.CurrentValue = Convert.ToString(value);
				_itemCode.IsDirty = true;
            }
        }
		public String ItemDescription
        {
            get {
				return Convert.ToString(_itemDescription.CurrentValue);
            }
            set {
                if (Convert.ToString(_itemDescription.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMDESCRIPTION);
                }
				
				_itemDescription.CurrentValue = Convert.ToString(value);
				_itemDescription.IsDirty = true;
            }
        }
		public String ItemBarcode
        {
            get {
				return Convert.ToString(_itemBarcode.CurrentValue);
            }
            set {
                if (Convert.ToString(_itemBarcode.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_ITEMBARCODE);
                }
				
				_itemBarcode.CurrentValue = Convert.ToString(value);
				_itemBarcode.IsDirty = true;
            }
        }
		/// <summary>
		/// After Populate, CurrentValue holds whatever type the reader returned for the column, so
		/// the getter converts on every read instead of casting.
		/// </summary>
		public Double CaseQuantity
        {
            get {
				return Convert.ToDouble(_caseQuantity.CurrentValue);
            }
            set {
                // The comparison is an exact double equality, so a value that differs only in the
                // last binary digit still counts as a change and raises DataStateChanged.
                if (Convert.ToDouble(_caseQuantity.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_CASEQUANTITY);
                }
				
				_caseQuantity.CurrentValue = Convert.ToDouble(value);
				_caseQuantity.IsDirty = true;
            }
        }
		public Double LineQuantity
        {
            get {
				return Convert.ToDouble(_lineQuantity.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_lineQuantity.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINEQUANTITY);
                }
				
				_lineQuantity.CurrentValue = Convert.ToDouble(value);
				_lineQuantity.IsDirty = true;
            }
        }
		/// <summary>
		/// A money column read as the decimal 12.50 comes back from this getter as the double 12.5.
		/// Assigning 12.5 then compares equal and does not raise a state change.
		/// </summary>
		public Double UnitPrice
        {
            get {
				return Convert.ToDouble(_unitPrice.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_unitPrice.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_UNITPRICE);
                }
				
				_unitPrice.CurrentValue = Convert.ToDouble(value);
				_unitPrice.IsDirty = true;
            }
        }
		/// <summary>
		/// Non-nullable per SetDefaults, yet, as with the other numeric fields, validation puts no
		/// check on its value.
		/// </summary>
		public Int32 UnitIdentifier
        {
            get {
				return Convert.ToInt32(_unitIdentifier.CurrentValue);
            }
            set {
                if (Convert.ToInt32(_unitIdentifier.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_UNITIDENTIFIER);
                }
				
				_unitIdentifier.CurrentValue = Convert.ToInt32(value);
				_unitIdentifier.IsDirty = true;
            }
        }
		public Double LineNetValue
        {
            get {
				return Convert.ToDouble(_lineNetValue.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_lineNetValue.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINENETVALUE);
                }
				
				_lineNetValue.CurrentValue = Convert.ToDouble(value);
				_lineNetValue.IsDirty = true;
            }
        }
		public Double LineTaxValue
        {
            get {
				return Convert.ToDouble(_lineTaxValue.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_lineTaxValue.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINETAXVALUE);
                }
				
				_lineTaxValue.CurrentValue = Convert.ToDouble(value);
				_lineTaxValue.IsDirty = true;
            }
        }
		public Double LineGrossValue
        {
            get {
				return Convert.ToDouble(_lineGrossValue.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_lineGrossValue.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINEGROSSVALUE);
                }
				
				_lineGrossValue.CurrentValue = Convert.ToDouble(value);
				_lineGrossValue.IsDirty = true;
            }
        }
		public Double LineDiscountValue
        {
            get {
				return Convert.ToDouble(_lineDiscountValue.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_lineDiscountValue.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINEDISCOUNTVALUE);
                }
				
				_lineDiscountValue.CurrentValue = Convert.ToDouble(value);
				_lineDiscountValue.IsDirty = true;
            }
        }
		public Double TaxRate
        {
            get {
				return Convert.ToDouble(_taxRate.CurrentValue);
            }
            set {
                if (Convert.ToDouble(_taxRate.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_TAXRATE);
                }
				
				_taxRate.CurrentValue = Convert.ToDouble(value);
				_taxRate.IsDirty = true;
            }
        }
		/// <summary>
		/// Department and SubDepartment are both capped at 10 characters, which matches the VarChar
		/// size of their command parameters.
		/// </summary>
		public String Department
        {
            get {
				return Convert.ToString(_department.CurrentValue);
            }
            set {
                if (Convert.ToString(_department.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_DEPARTMENT);
                }
				
				_department.CurrentValue = Convert.ToString(value);
				_department.IsDirty = true;
            }
        }
		public String SubDepartment
        {
            get {
				return Convert.ToString(_subDepartment.CurrentValue);
            }
            set {
                if (Convert.ToString(_subDepartment.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_SUBDEPARTMENT);
                }
				
				_subDepartment.CurrentValue = Convert.ToString(value);
				_subDepartment.IsDirty = true;
            }
        }
		public Int64 ConnectionID
        {
            get {
				return Convert.ToInt64(_connectionID.CurrentValue);
            }
            set {
                if (Convert.ToInt64(_connectionID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_CONNECTIONID);
                }
				
				_connectionID.CurrentValue = Convert.ToInt64(value);
				_connectionID.IsDirty = true;
            }
        }
		/// <summary>
		/// Capped at 50 characters by SetDefaults, and ValidateField enforces that limit before any
		/// write.
		/// </summary>
		public String IntegrationID
        {
            get {
				return Convert.ToString(_integrationID.CurrentValue);
            }
            set {
                if (Convert.ToString(_integrationID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_INTEGRATIONID);
                }
				
				_integrationID.CurrentValue = Convert.ToString(value);
				_integrationID.IsDirty = true;
            }
        }
		/// <summary>
		/// Non-nullable per SetDefaults. The default of 0 is sent as is, because ValidateField
		/// skips integer fields.
		/// </summary>
		public Int32 LineEditTypeID
        {
            get {
				return Convert.ToInt32(_lineEditTypeID.CurrentValue);
            }
            set {
                if (Convert.ToInt32(_lineEditTypeID.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_LINEEDITTYPEID);
                }
				
				_lineEditTypeID.CurrentValue = Convert.ToInt32(value);
				_lineEditTypeID.IsDirty = true;
            }
        }
		/// <summary>
		/// The longest text field, at 4000 characters, which matches the VarChar size of its
		/// parameter in both insert and update.
		/// </summary>
		public String SysNotes
        {
            get {
				return Convert.ToString(_sysNotes.CurrentValue);
            }
            set {
                if (Convert.ToString(_sysNotes.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_SYSNOTES);
                }
				
				_sysNotes.CurrentValue = Convert.ToString(value);
				_sysNotes.IsDirty = true;
            }
        }
		/// <summary>
		/// Setting this changes the in-memory value and the row state, but the insert command sends
		/// the current clock time instead, and the update command sends no timestamp at all.
		/// </summary>
		public DateTime RecordTimeStamp
        {
            get {
				return Convert.ToDateTime(_recordTimeStamp.CurrentValue);
            }
            set {
                // DateTime equality compares ticks, so two values that differ by less than a
                // second still count as a change.
                if (Convert.ToDateTime(_recordTimeStamp.CurrentValue) != value)
                {
                    DataStateChanged(DataRowState.Modified, FIELD_RECORDTIMESTAMP);
                }
				
				_recordTimeStamp.CurrentValue = Convert.ToDateTime(value);
				_recordTimeStamp.IsDirty = true;
            }
        }
		
        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// Copies each column of the reader's current row into its field. The reader must already
        /// be positioned on a row, and every named column must be present, because the
        /// SqlDataReader indexer throws for an unknown column name.
        /// </summary>
        protected override void Populate(SqlDataReader reader)
        {
            // A DBNull column is skipped, so the field keeps its SetDefaults value. For example, a
            // NULL ItemCode reads back as an empty string and a NULL LineQuantity as 0.
            if (reader[FIELD_PURCHASEORDERRETURNLINEID] != System.DBNull.Value)
            {
                // Both the current and the original value are set from the same column, so a
                // freshly loaded field shows no difference between them.
                _purchaseOrderReturnLineID.CurrentValue = reader[FIELD_PURCHASEORDERRETURNLINEID];
                _purchaseOrderReturnLineID.OriginalValue = reader[FIELD_PURCHASEORDERRETURNLINEID];
            }
			if (reader[FIELD_PURCHASEORDERRETURNID] != System.DBNull.Value)
            {
                _purchaseOrderReturnID.CurrentValue = reader[FIELD_PURCHASEORDERRETURNID];
                _purchaseOrderReturnID.OriginalValue = reader[FIELD_PURCHASEORDERRETURNID];
            }
			if (reader[FIELD_LINENUMBER] != System.DBNull.Value)
            {
                _lineNumber.CurrentValue = reader[FIELD_LINENUMBER];
                _lineNumber.OriginalValue = reader[FIELD_LINENUMBER];
            }
			if (reader[FIELD_ITEMCODE] != System.DBNull.Value)
            {
                _itemCode.CurrentValue = reader[FIELD_ITEMCODE];
                _itemCode.OriginalValue = reader[FIELD_ITEMCODE];
            }
			if (reader[FIELD_ITEMDESCRIPTION] != System.DBNull.Value)
            {
                _itemDescription.CurrentValue = reader[FIELD_ITEMDESCRIPTION];
                _itemDescription.OriginalValue = reader[FIELD_ITEMDESCRIPTION];
            }
			if (reader[FIELD_ITEMBARCODE] != System.DBNull.Value)
            {
                _itemBarcode.CurrentValue = reader[FIELD_ITEMBARCODE];
                _itemBarcode.OriginalValue = reader[FIELD_ITEMBARCODE];
            }
			if (reader[FIELD_CASEQUANTITY] != System.DBNull.Value)
            {
                _caseQuantity.CurrentValue = reader[FIELD_CASEQUANTITY];
                _caseQuantity.OriginalValue = reader[FIELD_CASEQUANTITY];
            }
			if (reader[FIELD_LINEQUANTITY] != System.DBNull.Value)
            {
                _lineQuantity.CurrentValue = reader[FIELD_LINEQUANTITY];
                _lineQuantity.OriginalValue = reader[FIELD_LINEQUANTITY];
            }
			if (reader[FIELD_UNITPRICE] != System.DBNull.Value)
            {
                _unitPrice.CurrentValue = reader[FIELD_UNITPRICE];
                _unitPrice.OriginalValue = reader[FIELD_UNITPRICE];
            }
			if (reader[FIELD_UNITIDENTIFIER] != System.DBNull.Value)
            {
                _unitIdentifier.CurrentValue = reader[FIELD_UNITIDENTIFIER];
                _unitIdentifier.OriginalValue = reader[FIELD_UNITIDENTIFIER];
            }
			if (reader[FIELD_LINENETVALUE] != System.DBNull.Value)
            {
                _lineNetValue.CurrentValue = reader[FIELD_LINENETVALUE];
                _lineNetValue.OriginalValue = reader[FIELD_LINENETVALUE];
            }
			if (reader[FIELD_LINETAXVALUE] != System.DBNull.Value)
            {
                _lineTaxValue.CurrentValue = reader[FIELD_LINETAXVALUE];
                _lineTaxValue.OriginalValue = reader[FIELD_LINETAXVALUE];
            }
			if (reader[FIELD_LINEGROSSVALUE] != System.DBNull.Value)
            {
                _lineGrossValue.CurrentValue = reader[FIELD_LINEGROSSVALUE];
                _lineGrossValue.OriginalValue = reader[FIELD_LINEGROSSVALUE];
            }
			if (reader[FIELD_LINEDISCOUNTVALUE] != System.DBNull.Value)
            {
                _lineDiscountValue.CurrentValue = reader[FIELD_LINEDISCOUNTVALUE];
                _lineDiscountValue.OriginalValue = reader[FIELD_LINEDISCOUNTVALUE];
            }
			if (reader[FIELD_TAXRATE] != System.DBNull.Value)
            {
                _taxRate.CurrentValue = reader[FIELD_TAXRATE];
                _taxRate.OriginalValue = reader[FIELD_TAXRATE];
            }
			if (reader[FIELD_DEPARTMENT] != System.DBNull.Value)
            {
                _department.CurrentValue = reader[FIELD_DEPARTMENT];
                _department.OriginalValue = reader[FIELD_DEPARTMENT];
            }
			if (reader[FIELD_SUBDEPARTMENT] != System.DBNull.Value)
            {
                _subDepartment.CurrentValue = reader[FIELD_SUBDEPARTMENT];
                _subDepartment.OriginalValue = reader[FIELD_SUBDEPARTMENT];
            }
			if (reader[FIELD_CONNECTIONID] != System.DBNull.Value)
            {
                _connectionID.CurrentValue = reader[FIELD_CONNECTIONID];
                _connectionID.OriginalValue = reader[FIELD_CONNECTIONID];
            }
			if (reader[FIELD_INTEGRATIONID] != System.DBNull.Value)
            {
                _integrationID.CurrentValue = reader[FIELD_INTEGRATIONID];
                _integrationID.OriginalValue = reader[FIELD_INTEGRATIONID];
            }
			if (reader[FIELD_LINEEDITTYPEID] != System.DBNull.Value)
            {
                _lineEditTypeID.CurrentValue = reader[FIELD_LINEEDITTYPEID];
                _lineEditTypeID.OriginalValue = reader[FIELD_LINEEDITTYPEID];
            }
			if (reader[FIELD_SYSNOTES] != System.DBNull.Value)
            {
                _sysNotes.CurrentValue = reader[FIELD_SYSNOTES];
                _sysNotes.OriginalValue = reader[FIELD_SYSNOTES];
            }
			if (reader[FIELD_RECORDTIMESTAMP] != System.DBNull.Value)
            {
                _recordTimeStamp.CurrentValue = reader[FIELD_RECORDTIMESTAMP];
                _recordTimeStamp.OriginalValue = reader[FIELD_RECORDTIMESTAMP];
            }

            // Loading marks the row Unchanged, so an Update straight after Populate does nothing
            // until a setter or the base class changes the state.
            _dataRowState = System.Data.DataRowState.Unchanged;
        }

        /// <summary>
        /// Sends this row to the database by running one stored procedure, chosen by the current
        /// row state, on the active connection. On success the row becomes Unchanged. If
        /// ValidateField or ExecuteNonQuery throws, the state is left as it was, so a later call
        /// tries the same operation again.
        /// </summary>
        public override void Update()
        {
            // An unchanged row costs no database round trip.
            if (this._dataRowState == System.Data.DataRowState.Unchanged)
                return;

            System.Data.SqlClient.SqlCommand cmd = new SqlCommand();
            // The inherited connection is cast to SqlConnection, so it must be an open SQL Server
            // connection when Update is called.
            cmd.Connection = (SqlConnection)_serverConnection.ActiveConnection;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // Using the active transaction lets this write commit or roll back together with the
            // other writes made through the same server connection.
            cmd.Transaction = _serverConnection.ActiveTransaction;

            if (this._dataRowState == System.Data.DataRowState.Added)
            {
                // Validation runs before any parameter is built, so a row with a blank required
                // string, an unset date or an over-long string never reaches the insert procedure.
                ValidateField();

                cmd.CommandText = "purchaseorderreturnline_Insert";
                // The insert parameters include a return value parameter, which the code after
                // ExecuteNonQuery reads to get the new key.
                InitAddParameters(cmd);
            }
            else if (this._dataRowState == System.Data.DataRowState.Modified)
            {
                // Updates are validated the same way as inserts.
                ValidateField();
                
                cmd.CommandText = "purchaseorderreturnline_Update";
                InitUpdateParameters(cmd);
            }
            else if (this._dataRowState == System.Data.DataRowState.Deleted)
            {
                // Deletes skip validation, because only the key is sent.
                cmd.CommandText = "purchaseorderreturnline_DeleteByDbKey";
                InitDeleteParameters(cmd);
            }

            // The stored procedure's result set is ignored. For an insert, the only output read
            // back is the return value.
            cmd.ExecuteNonQuery();

            if (this._dataRowState == System.Data.DataRowState.Added)
            {
                // The row state is still Added at this point, so only inserts read the return
                // value. For example, a return value of 1042 becomes both the current and the
                // original ID.
                _purchaseOrderReturnLineID.CurrentValue = Convert.ToInt64(cmd.Parameters["ReturnValue"].Value);
                _purchaseOrderReturnLineID.OriginalValue = _purchaseOrderReturnLineID.CurrentValue;
            }

            // Resetting to Unchanged after the write makes a second Update call a no-op until the
            // row is changed again.
            this._dataRowState = System.Data.DataRowState.Unchanged;
		}
        
        /// <summary>
        /// A derived class can override this to change or extend how a field is registered, for
        /// example to register extra fields.
        /// </summary>
        protected virtual void OnAddingDataFieldToCollection(DataField field)
        {
            _fields.Add(field);
        }

        /// <summary>
        /// Every DataField member is passed through the overridable hook. A field left out of this
        /// list is never checked by ValidateField.
        /// </summary>
        protected void InitializeDataFieldCollection()
        {
			OnAddingDataFieldToCollection( _purchaseOrderReturnLineID ); 
			OnAddingDataFieldToCollection( _purchaseOrderReturnID ); 
			OnAddingDataFieldToCollection( _lineNumber ); 
			OnAddingDataFieldToCollection( _itemCode ); 
			OnAddingDataFieldToCollection( _itemDescription ); 
			OnAddingDataFieldToCollection( _itemBarcode ); 
			OnAddingDataFieldToCollection( _caseQuantity ); 
			OnAddingDataFieldToCollection( _lineQuantity ); 
			OnAddingDataFieldToCollection( _unitPrice ); 
			OnAddingDataFieldToCollection( _unitIdentifier ); 
			OnAddingDataFieldToCollection( _lineNetValue ); 
			OnAddingDataFieldToCollection( _lineTaxValue ); 
			OnAddingDataFieldToCollection( _lineGrossValue ); 
			OnAddingDataFieldToCollection( _lineDiscountValue ); 
			OnAddingDataFieldToCollection( _taxRate ); 
			OnAddingDataFieldToCollection( _department ); 
			OnAddingDataFieldToCollection( _subDepartment ); 
			OnAddingDataFieldToCollection( _connectionID ); 
			OnAddingDataFieldToCollection( _integrationID ); 
			OnAddingDataFieldToCollection( _lineEditTypeID ); 
			OnAddingDataFieldToCollection( _sysNotes ); 
			OnAddingDataFieldToCollection( _recordTimeStamp ); 
		}

        /// <summary>
        /// Checks every registered field and collects all problems before throwing, so one
        /// AvValidationException lists every bad field at once rather than only the first.
        /// </summary>
        protected virtual void ValidateField()
        {
            bool isFaulted = false;
            List<AvDataException> exceptions = new List<AvDataException>();

            foreach (DataField field in _fields)
            {
                // Only non-nullable fields get the empty and minimum-date checks. Numeric
                // non-nullable fields fall through both branches unchecked.
                if (field.Nullable == false)
                {
                    if (field.DataType == typeof(System.String))
                    {
                        // Trimming means a value of only spaces counts as missing, and a null
                        // value becomes an empty string through Convert.ToString.
                        if (System.Convert.ToString(field.CurrentValue).Trim() == string.Empty)
                        {
                            isFaulted = true;
                            exceptions.Add(new AvMissingDataException(field));
                        }
                    }
                    else if (field.DataType == typeof(DateTime))
                    {
                        // The direct cast assumes a DateTime field always holds a DateTime value.
                        // A minimum date is treated as unset and reported as invalid data.
                        if (MyDateTime.IsMinValue((DateTime)field.CurrentValue))
                        {
                            isFaulted = true;
                            exceptions.Add(new AvInvalidDataException(field));
                        }
                    }
                }

                // The length check applies to every string field, nullable or not.
                if (field.DataType == typeof(System.String))
                {
                    // check if length of the string is less than or equal to field's MaxLength
                    if (field.MaxLength != -1)
                    {
                        // A MaxLength of -1 means no limit. For example, an ItemDescription of 61
                        // characters against a MaxLength of 60 adds an AvDataOverflowException.
                        if (System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                        {
                            isFaulted = true;
                            exceptions.Add(new AvDataOverflowException(field));
                        }
                    }
                }
            }

            // The exception names the operation as "Update" for both insert and update paths,
            // together with the table name and the collected list.
            if(isFaulted)
                    throw new AvValidationException("Update", TABLE_NAME, exceptions);
        }
        
        /// <summary>
        /// Gives each field a starting value, makes the original value equal to it so a new object
        /// looks unmodified, and sets the per-field Nullable, IsIdentity and MaxLength limits that
        /// ValidateField relies on.
        /// </summary>
        private void SetDefaults()
        {
			// The key starts at 0 and is marked as identity. It stays 0 until an insert returns
			// the real value.
			_purchaseOrderReturnLineID.CurrentValue = Convert.ToInt64( 0 );
			_purchaseOrderReturnLineID.OriginalValue = _purchaseOrderReturnLineID.CurrentValue;
			// Four fields are set non-nullable here: this ID, PurchaseOrderReturnID,
			// UnitIdentifier and LineEditTypeID.
			_purchaseOrderReturnLineID.Nullable = false;
			_purchaseOrderReturnLineID.IsIdentity = true;		
			_purchaseOrderReturnID.CurrentValue = Convert.ToInt64( 0 );
			_purchaseOrderReturnID.OriginalValue = _purchaseOrderReturnID.CurrentValue;
			_purchaseOrderReturnID.Nullable = false;			
			_lineNumber.CurrentValue = Convert.ToInt32( 0 );
			_lineNumber.OriginalValue = _lineNumber.CurrentValue;			
			_itemCode.CurrentValue = string.Empty;
			_itemCode.OriginalValue = _itemCode.CurrentValue;
			_itemCode.MaxLength = 20;			
			_itemDescription.CurrentValue = string.Empty;
			_itemDescription.OriginalValue = _itemDescription.CurrentValue;
			_itemDescription.MaxLength = 60;			
			_itemBarcode.CurrentValue = string.Empty;
			_itemBarcode.OriginalValue = _itemBarcode.CurrentValue;
			_itemBarcode.MaxLength = 30;			
			_caseQuantity.CurrentValue = Convert.ToDouble( 0 );
			_caseQuantity.OriginalValue = _caseQuantity.CurrentValue;			
			_lineQuantity.CurrentValue = Convert.ToDouble( 0 );
			_lineQuantity.OriginalValue = _lineQuantity.CurrentValue;			
			_unitPrice.CurrentValue = Convert.ToDouble( 0 );
			_unitPrice.OriginalValue = _unitPrice.CurrentValue;			
			_unitIdentifier.CurrentValue = Convert.ToInt32( 0 );
			_unitIdentifier.OriginalValue = _unitIdentifier.CurrentValue;
			_unitIdentifier.Nullable = false;			
			_lineNetValue.CurrentValue = Convert.ToDouble( 0 );
			_lineNetValue.OriginalValue = _lineNetValue.CurrentValue;			
			_lineTaxValue.CurrentValue = Convert.ToDouble( 0 );
			_lineTaxValue.OriginalValue = _lineTaxValue.CurrentValue;			
			_lineGrossValue.CurrentValue = Convert.ToDouble( 0 );
			_lineGrossValue.OriginalValue = _lineGrossValue.CurrentValue;			
			_lineDiscountValue.CurrentValue = Convert.ToDouble( 0 );
			_lineDiscountValue.OriginalValue = _lineDiscountValue.CurrentValue;			
			_taxRate.CurrentValue = Convert.ToDouble( 0 );
			_taxRate.OriginalValue = _taxRate.CurrentValue;			
			_department.CurrentValue = string.Empty;
			_department.OriginalValue = _department.CurrentValue;
			_department.MaxLength = 10;			
			_subDepartment.CurrentValue = string.Empty;
			_subDepartment.OriginalValue = _subDepartment.CurrentValue;
			_subDepartment.MaxLength = 10;			
			_connectionID.CurrentValue = Convert.ToInt64( 0 );
			_connectionID.OriginalValue = _connectionID.CurrentValue;			
			_integrationID.CurrentValue = string.Empty;
			_integrationID.OriginalValue = _integrationID.CurrentValue;
			_integrationID.MaxLength = 50;			
			_lineEditTypeID.CurrentValue = Convert.ToInt32( 0 );
			_lineEditTypeID.OriginalValue = _lineEditTypeID.CurrentValue;
			_lineEditTypeID.Nullable = false;			
			_sysNotes.CurrentValue = string.Empty;
			_sysNotes.OriginalValue = _sysNotes.CurrentValue;
			_sysNotes.MaxLength = 4000;			
			// The default timestamp is taken when the object is constructed, so it passes the
			// minimum-date check in ValidateField.
			_recordTimeStamp.CurrentValue = DateTime.Now;
			_recordTimeStamp.OriginalValue = _recordTimeStamp.CurrentValue;
		}

        /// <summary>
        /// Builds the insert parameters. The ID is left out because the procedure assigns it and
        /// reports it back through the return value.
        /// </summary>
        private void InitAddParameters(SqlCommand cmd)
        {
            // The parent return ID links the line to its return and is sent as a BigInt, like the
            // other long fields.
            cmd.Parameters.Add(FIELD_PURCHASEORDERRETURNID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_PURCHASEORDERRETURNID].Value = _purchaseOrderReturnID.CurrentValue;
            cmd.Parameters.Add(FIELD_LINENUMBER, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_LINENUMBER].Value = _lineNumber.CurrentValue;
            // The VarChar sizes here match the MaxLength values in SetDefaults, so strings that
            // pass ValidateField fit their parameters.
            cmd.Parameters.Add(FIELD_ITEMCODE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ITEMCODE].Value = _itemCode.CurrentValue;
            cmd.Parameters.Add(FIELD_ITEMDESCRIPTION, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ITEMDESCRIPTION].Value = _itemDescription.CurrentValue;
            cmd.Parameters.Add(FIELD_ITEMBARCODE, System.Data.SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_ITEMBARCODE].Value = _itemBarcode.CurrentValue;
            // Quantities and the tax rate go out as Decimal, while prices and line values go out
            // as Money.
            cmd.Parameters.Add(FIELD_CASEQUANTITY, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_CASEQUANTITY].Value = _caseQuantity.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEQUANTITY, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_LINEQUANTITY].Value = _lineQuantity.CurrentValue;
            cmd.Parameters.Add(FIELD_UNITPRICE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_UNITPRICE].Value = _unitPrice.CurrentValue;
            cmd.Parameters.Add(FIELD_UNITIDENTIFIER, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNITIDENTIFIER].Value = _unitIdentifier.CurrentValue;
            cmd.Parameters.Add(FIELD_LINENETVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINENETVALUE].Value = _lineNetValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINETAXVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINETAXVALUE].Value = _lineTaxValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEGROSSVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINEGROSSVALUE].Value = _lineGrossValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEDISCOUNTVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINEDISCOUNTVALUE].Value = _lineDiscountValue.CurrentValue;
            cmd.Parameters.Add(FIELD_TAXRATE, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_TAXRATE].Value = _taxRate.CurrentValue;
            cmd.Parameters.Add(FIELD_DEPARTMENT, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_DEPARTMENT].Value = _department.CurrentValue;
            cmd.Parameters.Add(FIELD_SUBDEPARTMENT, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SUBDEPARTMENT].Value = _subDepartment.CurrentValue;
            cmd.Parameters.Add(FIELD_CONNECTIONID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_CONNECTIONID].Value = _connectionID.CurrentValue;
            cmd.Parameters.Add(FIELD_INTEGRATIONID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_INTEGRATIONID].Value = _integrationID.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEEDITTYPEID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_LINEEDITTYPEID].Value = _lineEditTypeID.CurrentValue;
            cmd.Parameters.Add(FIELD_SYSNOTES, System.Data.SqlDbType.VarChar, 4000);
			cmd.Parameters[FIELD_SYSNOTES].Value = _sysNotes.CurrentValue;
            cmd.Parameters.Add(FIELD_RECORDTIMESTAMP, System.Data.SqlDbType.DateTime);
			// The insert stamps the row with the current time at write time, not with the value
			// held in _recordTimeStamp.
			cmd.Parameters[FIELD_RECORDTIMESTAMP].Value = DateTime.Now;
			
            // A BigInt return value parameter receives the procedure's RETURN value, which Update
            // reads back as the new line ID.
            cmd.Parameters.Add("ReturnValue", System.Data.SqlDbType.BigInt);
            cmd.Parameters["ReturnValue"].Direction = ParameterDirection.ReturnValue;
        }

        /// <summary>
        /// Builds the same column set as the insert, plus the key. It sends no timestamp and no
        /// return value, so an update does not change the in-memory ID or RecordTimeStamp.
        /// </summary>
        private void InitUpdateParameters(SqlCommand cmd)
        {
            // The key comes first and identifies which row the update procedure changes.
            cmd.Parameters.Add(FIELD_PURCHASEORDERRETURNLINEID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_PURCHASEORDERRETURNLINEID].Value = _purchaseOrderReturnLineID.CurrentValue;
            cmd.Parameters.Add(FIELD_PURCHASEORDERRETURNID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_PURCHASEORDERRETURNID].Value = _purchaseOrderReturnID.CurrentValue;
            cmd.Parameters.Add(FIELD_LINENUMBER, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_LINENUMBER].Value = _lineNumber.CurrentValue;
            cmd.Parameters.Add(FIELD_ITEMCODE, System.Data.SqlDbType.VarChar, 20);
			cmd.Parameters[FIELD_ITEMCODE].Value = _itemCode.CurrentValue;
            cmd.Parameters.Add(FIELD_ITEMDESCRIPTION, System.Data.SqlDbType.VarChar, 60);
			cmd.Parameters[FIELD_ITEMDESCRIPTION].Value = _itemDescription.CurrentValue;
            cmd.Parameters.Add(FIELD_ITEMBARCODE, System.Data.SqlDbType.VarChar, 30);
			cmd.Parameters[FIELD_ITEMBARCODE].Value = _itemBarcode.CurrentValue;
            cmd.Parameters.Add(FIELD_CASEQUANTITY, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_CASEQUANTITY].Value = _caseQuantity.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEQUANTITY, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_LINEQUANTITY].Value = _lineQuantity.CurrentValue;
            cmd.Parameters.Add(FIELD_UNITPRICE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_UNITPRICE].Value = _unitPrice.CurrentValue;
            cmd.Parameters.Add(FIELD_UNITIDENTIFIER, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_UNITIDENTIFIER].Value = _unitIdentifier.CurrentValue;
            cmd.Parameters.Add(FIELD_LINENETVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINENETVALUE].Value = _lineNetValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINETAXVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINETAXVALUE].Value = _lineTaxValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEGROSSVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINEGROSSVALUE].Value = _lineGrossValue.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEDISCOUNTVALUE, System.Data.SqlDbType.Money);
			cmd.Parameters[FIELD_LINEDISCOUNTVALUE].Value = _lineDiscountValue.CurrentValue;
            cmd.Parameters.Add(FIELD_TAXRATE, System.Data.SqlDbType.Decimal);
			cmd.Parameters[FIELD_TAXRATE].Value = _taxRate.CurrentValue;
            cmd.Parameters.Add(FIELD_DEPARTMENT, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_DEPARTMENT].Value = _department.CurrentValue;
            cmd.Parameters.Add(FIELD_SUBDEPARTMENT, System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters[FIELD_SUBDEPARTMENT].Value = _subDepartment.CurrentValue;
            cmd.Parameters.Add(FIELD_CONNECTIONID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_CONNECTIONID].Value = _connectionID.CurrentValue;
            cmd.Parameters.Add(FIELD_INTEGRATIONID, System.Data.SqlDbType.VarChar, 50);
			cmd.Parameters[FIELD_INTEGRATIONID].Value = _integrationID.CurrentValue;
            cmd.Parameters.Add(FIELD_LINEEDITTYPEID, System.Data.SqlDbType.Int);
			cmd.Parameters[FIELD_LINEEDITTYPEID].Value = _lineEditTypeID.CurrentValue;
            // SysNotes is the last parameter sent. RecordTimeStamp is deliberately absent from the
            // update command.
            cmd.Parameters.Add(FIELD_SYSNOTES, System.Data.SqlDbType.VarChar, 4000);
			cmd.Parameters[FIELD_SYSNOTES].Value = _sysNotes.CurrentValue;
		}

        /// <summary>
        /// The delete procedure needs only the row key, so this sends the current ID alone.
        /// </summary>
        private void InitDeleteParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add(FIELD_PURCHASEORDERRETURNLINEID, System.Data.SqlDbType.BigInt);
			cmd.Parameters[FIELD_PURCHASEORDERRETURNLINEID].Value = _purchaseOrderReturnLineID.CurrentValue;
        }

        #endregion
    }
}
