/*
 * Edits one DALLARAShop at a time, picked in shopComboBox and shown through _settingBindingSource
 * and tablesGrid. Add builds a new shop with one DALLARAShopTable per DALLARATable, queues it for
 * insert on Program.gDBContext and locks the combo; Cancel queues its deletion again, and
 * RefreshControl also leaves add mode. The shared state is _newShop: while it is set, combo
 * changes are not shown, and RefreshControl reselects it by its ID. AddingNew and CancelNew tell
 * listeners when add mode starts and ends.
 */
using System;
using System.Linq;

using VelriRia.Data;

namespace VelriRia
{
    /// <summary>
    /// The "Shop Settings" page: the shops, their folders and the tables they exchange.
    /// </summary>
    public partial class ShopSettingsControl : ConsoleControlBase
    {
        public event AddingNewEventHandler AddingNew;

        public event CancelNewEventHandler CancelNew;

        /// <summary>
        /// Set only between Add and Cancel or the next refresh.
        /// </summary>
        private DALLARAShop _newShop;

        public ShopSettingsControl()
        {
            InitializeComponent();
            InitializeControl(ConsoleControlType.ShopSettings);
        }

        protected override void DataBind()
        {
            tablesGrid.InitializeGrid();

            // A Type as data source gives the binding source the shop's properties but no item, so
            // the bindings below can be added before any shop exists.
            _settingBindingSource.DataSource = typeof(DALLARAShop);
            shopCodeTextBox.DataBindings.Add(GetBinding("ShopCode"));
            shopNameTextBox.DataBindings.Add(GetBinding("ShopName"));
            eposCodeTextBox.DataBindings.Add(GetBinding("EPoSCode"));
            inboxPathEdit.DataBindings.Add(GetBinding("InboxPath"));
            outboxPathEdit.DataBindings.Add(GetBinding("OutboxPath"));
            hasPsvFileCheckEdit.DataBindings.Add(GetBinding("Checked", "HasPsvFile"));
            psvFileImportPathEdit.DataBindings.Add(GetBinding("PsvFileImportPath"));
            isMultishopCheckEdit.DataBindings.Add(GetBinding("Checked", "IsMultishop"));
            multishopCodeListTextBox.DataBindings.Add(GetBinding("MultishopCodeList"));

            RefreshControl();
        }

        public override void RefreshControl()
        {
            // A pending new shop wins; otherwise the combo's value, with null read as 0. E.g.
            // value 7 keeps shop 7 if it still exists; if not, the first shop is picked, or none
            // when the list is empty.
            int shopID = _newShop != null ? _newShop.DALLARAShopID : Convert.ToInt32(shopComboBox.EditValue ?? 0);
            // Cleared before the combo is rebound so that its selection changes are shown again.
            _newShop = null;

            shopComboBox.DataBind();
            shopComboBox.EditValue = Program.gDBContext.DALLARAShops.Any(s => s.DALLARAShopID == shopID) ? (object)shopID : null;
            if (shopComboBox.EditValue == null && shopComboBox.ItemCount > 0)
                shopComboBox.SelectedIndex = 0;

            ShowShop(shopComboBox.SelectedShop);
            // Runs after the combo is refilled so that the add-button rule sees the current
            // ItemCount.
            SetAddMode(false);
        }

        private void shopComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // While adding, the new shop stays on screen whatever the combo does.
                if (_newShop == null)
                    ShowShop(shopComboBox.SelectedShop);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            try
            {
                _newShop = new DALLARAShop { ShopCode = string.Empty, ShopName = string.Empty, InboxPath = string.Empty, OutboxPath = string.Empty, RecordTimeStamp = DateTime.Now };

                // Ordered by ID so the grid rows come in a stable order; every table starts
                // inactive, with export and import set from its direction as seen from this
                // installation.
                foreach (DALLARATable table in Program.gDBContext.DALLARATables.OrderBy(t => t.DALLARATableID))
                {
                    _newShop.DALLARAShopTables.Add(new DALLARAShopTable
                    {
                        DALLARATable = table,
                        AllowExport = IsSentFromHere(table.TransferDirection),
                        AllowImport = IsSentToHere(table.TransferDirection),
                        IsActive = false
                    });
                }

                // Only queued; nothing is written until the context submits.
                Program.gDBContext.DALLARAShops.InsertOnSubmit(_newShop);
                ShowShop(_newShop);
                SetAddMode(true);

                if (AddingNew != null)
                    AddingNew(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void cancelNewButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The shop's table rows are queued for deletion together with the shop itself.
                Program.gDBContext.DALLARAShopTables.DeleteAllOnSubmit(_newShop.DALLARAShopTables.ToList());
                Program.gDBContext.DALLARAShops.DeleteOnSubmit(_newShop);
                _newShop = null;

                ShowShop(shopComboBox.SelectedShop);
                SetAddMode(false);

                if (CancelNew != null)
                    CancelNew(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void ShowShop(DALLARAShop shop)
        {
            // With no shop, the Type keeps the bindings in place without an item, the group is
            // disabled and the grid gets an empty set instead of null.
            _settingBindingSource.DataSource = shop == null ? (object)typeof(DALLARAShop) : shop;
            shopGroupBox.Enabled = shop != null;
            tablesGrid.DataSource = shop == null ? new System.Data.Linq.EntitySet<DALLARAShopTable>() : shop.DALLARAShopTables;
            tablesGrid.ResizeColumns();
        }

        /// <summary>
        /// In add mode the combo is locked and Cancel is shown. Add is also off in the Shop
        /// environment once one shop exists: Shop with 1 shop gives disabled, head office with 5
        /// gives enabled.
        /// </summary>
        private void SetAddMode(bool adding)
        {
            shopComboBox.Enabled = !adding;
            cancelNewButton.Visible = adding;

            // a shop's own server holds one shop only
            addButton.Enabled = !adding && (Component.AppEnvironment != ApplicationEnvironmentEnum.Shop || shopComboBox.ItemCount == 0);
        }

        /// <summary>
        /// E.g. in the Shop environment a ShopToHO table is exported and not imported; elsewhere
        /// HOToShop is exported. BothWays is always both.
        /// </summary>
        private static bool IsSentFromHere(TransferDirectionEnum direction)
        {
            return direction == TransferDirectionEnum.BothWays ||
                direction == (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop ? TransferDirectionEnum.ShopToHO : TransferDirectionEnum.HOToShop);
        }

        private static bool IsSentToHere(TransferDirectionEnum direction)
        {
            return direction == TransferDirectionEnum.BothWays ||
                direction == (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop ? TransferDirectionEnum.HOToShop : TransferDirectionEnum.ShopToHO);
        }
    }
}
