/*
 * Defines Transaction and TransactionType with their collections on the application server, plus
 * the sale transaction codes. A Transaction cuts over-long string fields down to their maximum
 * length just before saving. The collections mark new items Added so that saving them inserts, and
 * TransactionTypes can delete every type for a shop.
 */
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Advent.Data.Core;
using Advent.CodeBase;
using VelriRia.ObjectStore.PersistentObjects;

namespace VelriRia.ObjectStore
{
	internal class Transaction : PersistentTransaction
	{

        /// <summary>
        /// Truncates instead of rejecting: with MaxLength 6, the value "ABCDEFGH" becomes "ABCDEF"
        /// before base.Update runs. The new value is written straight to CurrentValue rather than
        /// through a property setter.
        /// </summary>
        public override void Update()
        {
            foreach (DataField field in this.Fields)
            {
                if (field.DataType == typeof(string))
                {
                    // Convert.ToString turns a null value into an empty string, so a null field
                    // passes this test and is left unchanged. A field with MaxLength -1 is never
                    // cut.
                    if (field.MaxLength != -1 && System.Convert.ToString(field.CurrentValue).Length > field.MaxLength)
                    {
                        field.CurrentValue = field.CurrentValue.ToString().Substring(0, field.MaxLength);
                    }
                }
            }
            base.Update();
        }

		public Transaction ()
		{
		}
	}

	internal class Transactions : PersistentTransactionCollection<Transaction>
	{
		public Transactions() : base( Component.AppServer )
		{
		}

		/// <summary>
		/// New transactions start as Added so that their Update inserts them.
		/// </summary>
		protected override object AddNewCore()
		{
			Transaction data = (Transaction)base.AddNewCore();
			data.RowState = DataRowState.Added;
			return data;
		}
	}
    
    internal class TransactionType : PersistentTransactionType
    {
        public TransactionType()
        {
        }
    }

    internal class TransactionTypes : PersistentTransactionTypeCollection<TransactionType>
    {
        public TransactionTypes()
            : base(Component.AppServer)
        {
        }

        protected override object AddNewCore()
        {
            TransactionType data = (TransactionType)base.AddNewCore();
            data.RowState = DataRowState.Added;
            return data;
        }

        /// <summary>
        /// Deletes every transaction type for the shop in one statement. Null is sent as an empty
        /// string, and the command is allowed 600 seconds.
        /// </summary>
        public void DeleteByShop(string shopCode)
        {
            SqlCommand cmd = (SqlCommand)PrepareTextCommand(string.Format("delete from {0} where {1}=@shopCode", _tableName, PersistentTransactionType.FIELD_SHOPCODE));
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? string.Empty);
            cmd.CommandTimeout = 600;
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Transaction codes of the sales that a link writes itself; an account customer's code is the cash one's neighbour.
    /// </summary>
    internal enum TransactionCodeEnum
    {
        SaleAccount = 1,
        Sale = 2,
        MiscellaneousAccount = 3,
        Miscellaneous = 4
    }
}
