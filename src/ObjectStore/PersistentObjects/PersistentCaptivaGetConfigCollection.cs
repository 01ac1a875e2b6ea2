/*
 * Loads, deletes and creates [CaptivaGetConfig] items in a collection of T through the base
 * class's server connection. Load reads every row and Load(siteID) reads one key, and only the
 * keyed load can throw when nothing is found. Delete removes a row in the database directly, and
 * AddNewCore prepares new items for insertion.
 */
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;

namespace VelriRia.ObjectStore.PersistentObjects
{
    public class PersistentCaptivaGetConfigCollection<T> : BaseDataObjectCollection<T>
    {
        public PersistentCaptivaGetConfigCollection(ServerConnection serverConnection)
            : base(serverConnection)
        {
            _tableName = "[CaptivaGetConfig]";
        }

        /// <summary>
        /// On an empty collection this returns default(T), which is null for a reference type,
        /// instead of throwing.
        /// </summary>
        public T First
        {
            get
            {
                if (Items.Count == 0)
                {
                    return default(T);
                }

                return base[0];
            }
        }


        public bool Load()
        {
            SqlDataReader reader = null;

            // _defaultOrderBy is appended verbatim after the table name. For example, "Order By
            // ShopCode" gives the query "Select * From [CaptivaGetConfig] Order By ShopCode".
            if (this._defaultOrderBy == string.Empty)
            {
                reader = this._server.ExecuteProcAndReturnReader("captivagetconfig_SelectAll");
            }
            else
            {
                reader = ((SqlCommand)this.PrepareTextCommand(string.Format("Select * From {0} {1}", this._tableName, this._defaultOrderBy))).ExecuteReader();
            }

            // The result comes straight from ProcessReader, so this load skips the
            // _throwNoDataException check that Load(siteID) applies.
            return this.ProcessReader(reader);
        }
        /// <summary>
        /// Turns a false result from ProcessReader into AvLoadFailedException when
        /// _throwNoDataException is set, and otherwise returns false.
        /// </summary>
        private bool ProcessDataReader(SqlDataReader reader)
        {
            if (!this.ProcessReader(reader))
            {
                if (this._throwNoDataException)
                {
                    throw new AvLoadFailedException(this._tableName);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }


        public bool Load(int siteID)
        {
            SqlCommand cmd = (SqlCommand)this.PrepareSpCommand("captivagetconfig_SelectByDbKey");

            cmd.Parameters.Add("SiteID", SqlDbType.Int);
            cmd.Parameters["SiteID"].Value = siteID;

            return ProcessDataReader(cmd.ExecuteReader());
        }


        /// <summary>
        /// Runs the delete procedure against the database at once. Items already loaded into this
        /// collection stay in it.
        /// </summary>
        public void Delete(int siteID)
        {
            SqlCommand cmd = (SqlCommand)this.PrepareSpCommand("captivagetconfig_DeleteByDbKey");

            cmd.Parameters.Add("SiteID", SqlDbType.Int);
            cmd.Parameters["SiteID"].Value = siteID;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Each new item gets this collection's server and the Added state, so its Update runs the
        /// insert procedure.
        /// </summary>
        protected override object AddNewCore()
        {
            IPersistentObject data = (IPersistentObject)base.AddNewCore();
            data.DBServer = this._server;

            data.RowState = DataRowState.Added;
            return data;
        }
    }
}
