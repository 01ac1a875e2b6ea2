using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Advent.Data.Core
{
    /// <summary>
    /// Base of the generated row classes: the fields of one row, its state and the connection it is saved through.
    /// </summary>
    public abstract class BaseDataObject : IPersistentObject, INotifyPropertyChanged
    {
        protected List<DataField> _fields = new List<DataField>();
        protected DataRowState _dataRowState = DataRowState.Unchanged;
        protected ServerConnection _serverConnection;

        public event PropertyChangedEventHandler PropertyChanged;

        protected BaseDataObject()
        {
        }

        public IEnumerable<DataField> Fields
        {
            get { return _fields; }
        }

        public DataRowState RowState
        {
            get { return _dataRowState; }
            set { _dataRowState = value; }
        }

        public ServerConnection DBServer
        {
            get { return _serverConnection; }
            set { _serverConnection = value; }
        }

        /// <summary>
        /// Marks the row as changed. A new or deleted row keeps its state, so that it is still inserted or deleted.
        /// </summary>
        protected void DataStateChanged(DataRowState newState, string fieldName)
        {
            if (_dataRowState == DataRowState.Unchanged || _dataRowState == DataRowState.Detached)
                _dataRowState = newState;

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
        }

        protected internal abstract void Populate(SqlDataReader reader);

        public abstract void Update();
    }
}
