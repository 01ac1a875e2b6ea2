/*
 * TaxRate collection bound to the application server. It adds a delete of all rates for a shop and
 * a lookup of one rate by shop code and tax code.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Advent.Data.Core;
using Advent.CodeBase;
using VelriRia.ObjectStore.PersistentObjects;

namespace VelriRia.ObjectStore
{
	internal class TaxRates : PersistentTaxRateCollection<TaxRate>
	{
		public TaxRates() : base( Component.AppServer )
		{
		}

		protected override object AddNewCore()
		{
			TaxRate data = (TaxRate)base.AddNewCore();
			data.RowState = DataRowState.Added;
			return data;
		}

		public void DeleteByShop( string shopCode )
		{
			// The shop code is sent as a parameter, and null becomes an empty string. The command
			// is allowed 600 seconds.
			SqlCommand cmd = (SqlCommand)PrepareTextCommand( string.Format( "delete from {0} where {1}=@shopCode", _tableName, PersistentTaxRate.FIELD_SHOPCODE ) );
			cmd.Parameters.AddWithValue( "@shopCode", shopCode ?? string.Empty );
			cmd.CommandTimeout = 600;
			cmd.ExecuteNonQuery();
		}

        public bool LoadByCode(String shopCode, Int32 taxCode)
        {
            String sql = "select * from {0} where {1} = @shopCode and {2} = {3}";
            // taxCode is an Int32 formatted into the SQL text, so it adds only digits and a sign;
            // a tax code of 5 yields "= 5" in the condition. The shop code stays a parameter.
            sql = String.Format(sql, "[TaxRate]", PersistentTaxRate.FIELD_SHOPCODE, PersistentTaxRate.FIELD_CODE, taxCode);

            SqlCommand cmd = (SqlCommand)this.PrepareTextCommand(sql);
            cmd.Parameters.AddWithValue("@shopCode", shopCode ?? String.Empty);
            return this.Load(cmd);
        }
        /// <summary>
        /// Builds a fresh collection on each call and returns its first row, or null when nothing
        /// matched.
        /// </summary>
        public static TaxRate FetchByCode(String shopCode, Int32 taxCode)
        {
            TaxRates collection = new TaxRates();
            if(collection.LoadByCode(shopCode, taxCode))
            {
                return collection[0];
            }
            return null;
        }
	}
}
