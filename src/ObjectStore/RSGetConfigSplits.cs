/*
 * Collection of RSGetConfigSplit records on Component.AppServer. The one override marks each item
 * created by AddNew as Added.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class RSGetConfigSplits : PersistentObjects.PersistentRSGetConfigSplitCollection<RSGetConfigSplit>
    {
        public RSGetConfigSplits() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newRSGetConfigSplit = (RSGetConfigSplit)base.AddNewCore();
            newRSGetConfigSplit.RowState = DataRowState.Added;

            return newRSGetConfigSplit;
        }
    }
}
