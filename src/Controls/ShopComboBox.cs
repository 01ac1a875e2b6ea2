/*
 * Lookup editor bound to the database context's shops, showing code and name and keeping the shop
 * id as its value. SelectedShop and ItemCount run a new query against the context each time they
 * are read, using the query that DataBind sets as the data source.
 */
using System;
using System.Linq;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using VelriRia.Data;

namespace VelriRia.Controls
{
    class ShopComboBox : LookUpEdit
    {
        #region props
        /// <summary>
        /// Returns null when nothing is selected or no shop has that id.
        /// </summary>
        public DALLARAShop SelectedShop
        {
            get
            {
                if (this.EditValue == null)
                    return null;
                return Program.gDBContext.DALLARAShops.Where(p => p.DALLARAShopID == Convert.ToInt64(this.EditValue)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs a count query each time it is read, and returns 0 before DataBind.
        /// </summary>
        public int ItemCount
        {
            get
            {
                if (this.Properties.DataSource == null)
                    return 0;
                return ((IQueryable<DALLARAShop>)this.Properties.DataSource).Count();
            }
        }
        #endregion

        #region methods
        public void DataBind()
        {
            IQueryable<DALLARAShop> shops = Program.gDBContext.DALLARAShops.Select(s => s);
            this.Properties.DataSource = shops;
            this.Properties.DisplayMember = "ShopCode";
            this.Properties.ValueMember = "DALLARAShopID";

            // Columns are added only on the first bind, so binding again does not duplicate them.
            if (this.Properties.Columns.Count == 0)
            {
                var cis = this.Properties.Columns;
                cis.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("ShopCode", 0));
                cis.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("ShopName", 1));
            }
            // Index 1 is the ShopName column, so typing searches by name.
            this.Properties.AutoSearchColumnIndex = 1;
            this.Properties.PopupWidth = 550;
            // With fewer than 30 shops the drop-down shows every row; otherwise the editor's
            // default row count is kept.
            if (shops.Count() < 30)
            {
                this.Properties.DropDownRows = shops.Count();
            }
            this.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoComplete;
            this.Properties.BestFit();
            
        }
        #endregion
    }
}
