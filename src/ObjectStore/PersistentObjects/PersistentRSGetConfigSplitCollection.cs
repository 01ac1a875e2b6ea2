/*
 * Loads and deletes RSGetConfigSplit rows through a generic collection built on
 * BaseDataObjectCollection. Load runs the select-all procedure, or a text query over the same
 * table when a default ordering is set. The keyed Load and Delete pass SiteID and TransactionCode
 * to stored procedures. Items created through AddNewCore receive this collection's server and the
 * Added row state.
 */
using System;
using System.Data.SqlClient;
using Advent.CodeBase;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentRSGetConfigSplitCollection<T> : BaseDataObjectCollection<T>
    {
        #region Constructor

        public PersistentRSGetConfigSplitCollection(ServerConnection serverConnection) : base(serverConnection)
        {
            _tableName = "[RSGetConfigSplit]";
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Returns default(T), which is null for reference types, when nothing is loaded, so
        /// callers must check the result before using it.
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
            // An empty _defaultOrderBy selects the stored procedure. Otherwise the order-by text
            // is appended after the table name, giving for example "Select * From
            // [RSGetConfigSplit] ORDER BY SiteID".
            if (_defaultOrderBy == string.Empty)
            {
                reader = _server.ExecuteProcAndReturnReader("rsgetconfigsplit_SelectAll");
            }
            else
            {
                reader = (SqlDataReader)PrepareTextCommand(String.Format("Select * From {0} {1}", _tableName, _defaultOrderBy)).ExecuteReader();
            }
            // ProcessReader's result is returned directly, so this path never consults
            // _throwNoDataException.
            return ProcessReader(reader);
        }

        /// <summary>
        /// A false result from ProcessReader becomes AvLoadFailedException when
        /// _throwNoDataException is set, and false otherwise.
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
		/// SiteID is sent as VarChar of size 10 and TransactionCode as Int; together they form the
		/// key the procedure selects by.
		/// </summary>
		public bool Load(string siteID
				,int transactionCode)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("rsgetconfigsplit_SelectByDbKey");
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			cmd.Parameters.Add("TransactionCode", System.Data.SqlDbType.Int);
			cmd.Parameters["TransactionCode"].Value = transactionCode;
			return ProcessDataReader(cmd.ExecuteReader());
		}
		
		
		/// <summary>
		/// The row is removed in the database at once; items already loaded in this collection stay
		/// in it.
		/// </summary>
		public void Delete(string siteID
				,int transactionCode)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("rsgetconfigsplit_DeleteByDbKey");
			cmd.Parameters.Add("SiteID", System.Data.SqlDbType.VarChar, 10);
			cmd.Parameters["SiteID"].Value = siteID;
			cmd.Parameters.Add("TransactionCode", System.Data.SqlDbType.Int);
			cmd.Parameters["TransactionCode"].Value = transactionCode;
			cmd.ExecuteNonQuery();
		}
				
		
		
		

        #endregion

        #region Misc

        /// <summary>
        /// Each new item gets this collection's server and is marked Added. The cast throws
        /// InvalidCastException if T does not implement IPersistentObject.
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
