/*
 * Loads and deletes RSGetLog rows through a generic collection built on BaseDataObjectCollection.
 * Load runs the select-all procedure, or an ordered text query when a default ordering is set. The
 * keyed Load and Delete pass a single BigInt RSGetLogID to stored procedures. Items created
 * through AddNewCore receive this collection's server and the Added row state.
 */
using System;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentRSGetLogCollection<T> : BaseDataObjectCollection<T>
    {
        #region Constructor

        public PersistentRSGetLogCollection(ServerConnection serverConnection) : base(serverConnection)
        {
            _tableName = "[RSGetLog]";
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Yields default(T) when the collection is empty and the first loaded item otherwise.
        /// </summary>
        public T First
        {
            get
            {
                if (this.Items.Count == 0)
                {
                    return default(T);
                }
                else
                {
                    return this.Items[0];
                }
            }
        }



        #endregion

        #region Methods

        public bool Load()
        {
            SqlDataReader reader = null;
            // A non-empty _defaultOrderBy is appended after "[RSGetLog]" in a text query instead
            // of calling the procedure.
            if (_defaultOrderBy == string.Empty)
            {
                reader = _server.ExecuteProcAndReturnReader("rsgetlog_SelectAll");
            }
            else
            {
                reader = (SqlDataReader)PrepareTextCommand(String.Format("Select * From {0} {1}", _tableName, _defaultOrderBy)).ExecuteReader();
            }
            // Returns ProcessReader's result without checking _throwNoDataException.
            return ProcessReader(reader);
        }

        /// <summary>
        /// Throws AvLoadFailedException on an empty load only when _throwNoDataException is set.
        /// </summary>
        private bool ProcessDataReader(SqlDataReader reader)
        {
            if (!ProcessReader(reader))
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
		/// The key goes as BigInt, matching the Int64 RSGetLogID field.
		/// </summary>
		public bool Load(long rSGetLogID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("rsgetlog_SelectByDbKey");
			cmd.Parameters.Add("RSGetLogID", System.Data.SqlDbType.BigInt);
			cmd.Parameters["RSGetLogID"].Value = rSGetLogID;
			return ProcessDataReader(cmd.ExecuteReader());
		}
		
		
		/// <summary>
		/// Deletes in the database directly and leaves loaded items in place.
		/// </summary>
		public void Delete(long rSGetLogID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("rsgetlog_DeleteByDbKey");
			cmd.Parameters.Add("RSGetLogID", System.Data.SqlDbType.BigInt);
			cmd.Parameters["RSGetLogID"].Value = rSGetLogID;
			cmd.ExecuteNonQuery();
		}
				
		
		
		

        #endregion

        #region Misc

        /// <summary>
        /// New items get the server and the Added state; the cast requires T to implement
        /// IPersistentObject.
        /// </summary>
        protected override object AddNewCore()
        {
            IPersistentObject item = (IPersistentObject)base.AddNewCore();
            item.DBServer = _server;
            item.RowState = System.Data.DataRowState.Added;
            return item;
        }
		
		#endregion

    }

}
