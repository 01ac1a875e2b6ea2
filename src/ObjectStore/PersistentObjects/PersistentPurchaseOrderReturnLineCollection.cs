// Advent.Tier.Core.CollectionClass.cs.std
//
using System;

using Advent.Data.Core;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Data Access class representing the '[PurchaseOrderReturnLine]' table
	/// </summary>
  ///  DO NOT MODIFY THIS FILE.  USE PARTIAL CLASSES.
  public class PersistentPurchaseOrderReturnLineCollection<T> : BaseDataObjectCollection<T>
  {

    #region Constructors
 		/// <summary>
		/// Constructor that connects this object to a server connection
		/// </summary>
    /// <param name="serverConnection">The server connection to connect to</param>
    public PersistentPurchaseOrderReturnLineCollection(ServerConnection serverConnection) : base(serverConnection)
    {
      _tableName = "[PurchaseOrderReturnLine]";
    }

    #endregion //Constructors

    #region Collection Container Methods
    /// <summary>
    /// Returns the first item in the collection at index zero.  Convenience function- if there is at least
    /// one object in the collection, attempting to access '.First' is much cleaner than accessing '[0]'
    /// </summary>
    public T First
    {
      get
      {
        //return first item in list, if there is one
        if (this.Items.Count == 0)
        {
          // An empty collection yields default(T), null for reference types, rather than throwing.
          return default(T);
        }
        return this.Items[0];
      }
    }

		///<summary>
		/// Populate the collection
		///</summary>
		public bool Load()
		{
			SqlDataReader reader = null;
			//get all data
			///<summary>
			/// stored procedure name: purchaseorderreturnline_SelectAll
			///</summary>
			if (_defaultOrderBy == string.Empty)
			{
        reader = _server.ExecuteProcAndReturnReader("purchaseorderreturnline_SelectAll");
			}
			else
			{
				// When a default order is set, the stored procedure is bypassed and
				// _defaultOrderBy is appended verbatim after the table name, so it must be a
				// complete clause, e.g. "ORDER BY PurchaseOrderReturnLineID".
				SqlCommand cmd = (SqlCommand) PrepareTextCommand(string.Format("Select * From {0} {1}", _tableName, _defaultOrderBy));
				reader = cmd.ExecuteReader();
			}

      // ProcessReader's result is returned as is, so _throwNoDataException has no effect on this
      // overload.
      return ProcessReader(reader);
		}

    private bool ProcessDataReader(SqlDataReader reader)
    {
      // A failed read either throws AvLoadFailedException naming the table or returns false, as
      // _throwNoDataException selects.
      if (!ProcessReader(reader))
      {
          if (_throwNoDataException)
          {
            //throw the no data exception
            throw new AvLoadFailedException(_tableName);
          }
          else
          {
            return false;
          }
      }
      return true;
    }

		///<summary>
		/// Populate the collection
		///</summary>
    /// <param name="purchaseOrderReturnLineID">
    /// Parameter for 'PurchaseOrderReturnLineID' used in stored procedure 'purchaseorderreturnline_SelectByDbKey' 
    /// Purchase Order Return LineID - this uniquely identifies a single Record
    /// </param>
		public bool Load(System.Int64 purchaseOrderReturnLineID)
		{
			///<summary>
      /// stored procedure name: purchaseorderreturnline_SelectByDbKey
			///</summary>
			SqlCommand cmd = (SqlCommand)  PrepareSpCommand("purchaseorderreturnline_SelectByDbKey");
      cmd.Parameters.Add("PurchaseOrderReturnLineID", System.Data.SqlDbType.BigInt);
      cmd.Parameters["PurchaseOrderReturnLineID"].Value = purchaseOrderReturnLineID;
      return ProcessDataReader(cmd.ExecuteReader());
		}

		///<summary>
		/// Delete one or more record
		///</summary>
    /// <param name="purchaseOrderReturnLineID">
    /// Parameter for 'PurchaseOrderReturnLineID' used in stored procedure 'purchaseorderreturnline_DeleteByDbKey' 
    /// Purchase Order Return LineID - this uniquely identifies a single Record
    /// </param>
		public void Delete(System.Int64 purchaseOrderReturnLineID)
		{
			///<summary>
      /// stored procedure name: purchaseorderreturnline_DeleteByDbKey
			///</summary>
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("purchaseorderreturnline_DeleteByDbKey");
      cmd.Parameters.Add("PurchaseOrderReturnLineID", System.Data.SqlDbType.BigInt);
      cmd.Parameters["PurchaseOrderReturnLineID"].Value = purchaseOrderReturnLineID;
      // The affected row count is not checked, so deleting a key that does not exist returns
      // silently.
      cmd.ExecuteNonQuery();
		}
    #endregion  //Collection Container Methods

    #region Factory Methods
    /// <summary>
    /// Adds a new item of this collection's type to the collection.
    /// 
    /// </summary>
    /// <returns>
    /// An item derrived from BaseDataObject.
    /// </returns>
    /// <remarks> 
    /// This is overridden to have the new object serverconnection reference to be associated
    /// with the collection that its being added to.
    /// </remarks>
    protected override object AddNewCore()
    {
        // The cast throws InvalidCastException if the created item does not implement
        // IPersistentObject.
        IPersistentObject newObj = (IPersistentObject) base.AddNewCore();
        newObj.DBServer = _server;
        // The new item shares this collection's connection and is marked Added, as a row not yet
        // stored.
        newObj.RowState = System.Data.DataRowState.Added;
        return newObj;
    }
    #endregion //Factory Methods

  }	//class
}	//namespace
