/*
 * What every persistent row exposes: the connection it is saved through and its DataRowState.
 */
using System.Data;

namespace Advent.Data.Core
{
    public interface IPersistentObject
    {
        ServerConnection DBServer { get; set; }

        DataRowState RowState { get; set; }
    }
}
