/*
 * Holds a list of EdgePoSGetLog rows loaded through the base collection's server connection,
 * either all rows or one row by key. Every load passes its reader to the base ProcessReader, and
 * new items added through the collection come back ready to be inserted.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    /// <summary>
    /// Summary description for PersistentEdgePoSGetLogCollection.
    /// </summary>
    public class PersistentEdgePoSGetLogCollection<T> : BaseDataObjectCollection<T>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentEdgePoSGetLogCollection{T}"/> class.
        /// </summary>
        public PersistentEdgePoSGetLogCollection(ServerConnection serverConnection) : base(serverConnection)
        {
            // The table name feeds the ordered text query in Load and is passed to
            // AvLoadFailedException.
            _tableName = PersistentEdgePoSGetLog.TABLE_NAME;
        }
        #endregion

        public T First
        {
            get
            {
                // Returns default(T), which is null for a reference type, when nothing is loaded,
                // instead of throwing.
                if (this.Items.Count == 0)
                {
                    return default(T);
                }
                return this.Items[0];
            }
        }
        #region Methods
        #region Load Methods
        /// <summary>
		/// Loads collection.
		/// </summary>
        public bool Load()
        {
            SqlDataReader reader = null;
            // With no default ordering the stored procedure is used. Otherwise a text query is
            // built; for example, an ORDER BY GetDate clause gives "Select * From [EdgePoSGetLog]
            // ORDER BY GetDate".
            if (_defaultOrderBy == string.Empty)
            {
                reader = _server.ExecuteProcAndReturnReader("edgeposgetlog_SelectAll");
            }
            else
            {
                SqlCommand cmd = (SqlCommand)PrepareTextCommand("Select * From " + _tableName + " " + _defaultOrderBy);
                reader = cmd.ExecuteReader();
            }
            // Unlike the keyed Load, an empty result returns ProcessReader's false without
            // consulting _throwNoDataException.
            return ProcessReader(reader);
        }

        /// <summary>
        /// Lets _throwNoDataException choose between returning false and throwing
        /// AvLoadFailedException when the reader yields no rows.
        /// </summary>
        private bool ProcessDataReader(SqlDataReader reader)
        {
            if (ProcessReader(reader) == false)
            {
                if (_throwNoDataException)
                {
                    throw new AvLoadFailedException(_tableName);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the collection by primary key.
		/// </summary>
		/// <param name="edgePoSGetLogID">EdgePoSGetLogID value for the primary key.</param>
        public bool Load(Int64 edgePoSGetLogID)
        {
            SqlCommand cmd = (SqlCommand)PrepareSpCommand("edgeposgetlog_SelectByDbKey");
            cmd.Parameters.Add("EdgePoSGetLogID", System.Data.SqlDbType.BigInt);
            cmd.Parameters["EdgePoSGetLogID"].Value = edgePoSGetLogID;
            SqlDataReader reader = cmd.ExecuteReader();
            return ProcessDataReader(reader);
        }

        #endregion

		 /// <param name="edgePoSGetLogID">EdgePoSGetLogID value for the primary key.</param>
        public void Delete(Int64 edgePoSGetLogID)
        {
            // Deletes the row directly in the database; items already held in this collection are
            // not removed.
            SqlCommand cmd = (SqlCommand)PrepareSpCommand("edgeposgetlog_DeleteByDbKey");
            cmd.Parameters.Add("EdgePoSGetLogID", System.Data.SqlDbType.BigInt);
            cmd.Parameters["EdgePoSGetLogID"].Value = edgePoSGetLogID;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Overrides the base implementation of AddNewCore, to initialize the added object.
        /// </summary>
        /// <returns>The added object.</returns>
        protected override object AddNewCore()
        {
            // Setting DBServer and the Added state means that, for PersistentEdgePoSGetLog items,
            // Update runs the insert procedure instead of returning as Unchanged.
            IPersistentObject obj = (IPersistentObject)base.AddNewCore();
            obj.DBServer = _server;
            obj.RowState = DataRowState.Added;
            return obj;
        }
        #endregion
    }
}
