/*
 * Lets the user pick a shop configuration, listed by ShopCode from EdgePoSGetConfigs.SelectAll,
 * and a table name with an optional query string, then hands them to EdgePoSLink.ViewAPITableData.
 */
using System;

using Advent.Windows.Forms;
using VelriRia.ObjectStore;

namespace VelriRia
{
    /// <summary>
    /// Shows the rows of an EdgePoS API table for a shop's configuration, as a page in the log folder.
    /// </summary>
    public partial class EdgePosDataViewForm : BaseForm
    {
        public EdgePosDataViewForm()
        {
            InitializeComponent();
            configComboBox.DisplayMember = "ShopCode";
            configComboBox.DataSource = EdgePoSGetConfigs.SelectAll();
        }

        private void viewButton_Click(object sender, EventArgs e)
        {
            try
            {
                var config = (EdgePoSGetConfig)configComboBox.SelectedItem;
                // A blank or whitespace-only table name is refused before the busy cursor is set.
                if (config == null || string.IsNullOrEmpty(tableNameTextBox.Text.Trim()))
                {
                    MyMessageBox.ErrorBox("Please choose a shop and a table name.");
                    return;
                }

                CursorBusy();
                EdgePoSLink.EdgePoSLink.ViewAPITableData(config, new EdgePoSLink.APIUri(tableNameTextBox.Text.Trim(), queryStringTextBox.Text.Trim()));
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                // Runs after the early return or an error too, so the cursor is restored either
                // way.
                CursorDefault();
            }
        }
    }
}
