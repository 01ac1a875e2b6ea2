using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Advent.Data.Core
{
    /// <summary>
    /// Base of the generated collections: loads rows of one table through the shared connection.
    /// </summary>
    public class BaseDataObjectCollection<T> : BindingList<T>
    {
        protected ServerConnection _server;
        protected string _tableName = string.Empty;
        protected string _defaultOrderBy = string.Empty;
        protected bool _throwNoDataException = false;

        public BaseDataObjectCollection(ServerConnection serverConnection)
        {
            _server = serverConnection;
        }

        /// <summary>
        /// Column list that Load() sorts by; empty to load through the table's SelectAll procedure.
        /// </summary>
        public string OrderBy
        {
            get { return _defaultOrderBy.Length == 0 ? string.Empty : _defaultOrderBy.Substring("ORDER BY ".Length); }
            set { _defaultOrderBy = string.IsNullOrEmpty(value) ? string.Empty : "ORDER BY " + value; }
        }

        public SqlCommand PrepareTextCommand(string sql)
        {
            return _server.PrepareCommand(sql, CommandType.Text);
        }

        public SqlCommand PrepareSpCommand(string procName)
        {
            return _server.PrepareCommand(procName, CommandType.StoredProcedure);
        }

        public bool Load(SqlCommand cmd)
        {
            return ProcessReader(cmd.ExecuteReader());
        }

        /// <summary>
        /// Replaces the content of the collection with the rows of the reader, and closes it.
        /// </summary>
        /// <returns>True if at least 1 row of data retrieved</returns>
        protected bool ProcessReader(SqlDataReader reader)
        {
            try
            {
                ClearItems();

                while (reader.Read())
                {
                    var item = Activator.CreateInstance<T>();
                    var row = (BaseDataObject)(object)item;
                    row.DBServer = _server;
                    row.Populate(reader);
                    Add(item);
                }
            }
            finally
            {
                reader.Close();
            }

            return Count > 0;
        }
    }
}
