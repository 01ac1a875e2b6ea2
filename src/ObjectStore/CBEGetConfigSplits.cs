/*
 * Collection of CBEGetConfigSplit records on Component.AppServer. Its only change to the base is
 * marking each item created by AddNew as Added.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace VelriRia.ObjectStore
{
    public class CBEGetConfigSplits : PersistentObjects.PersistentCBEGetConfigSplitCollection<CBEGetConfigSplit>
    {
        public CBEGetConfigSplits() : base(Component.AppServer) { }

        protected override object AddNewCore()
        {
            var newCBEGetConfigSplit = (CBEGetConfigSplit)base.AddNewCore();
            newCBEGetConfigSplit.RowState = DataRowState.Added;

            return newCBEGetConfigSplit;
        }
    }
}
