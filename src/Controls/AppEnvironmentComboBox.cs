/*
 * Combo box with the HeadOffice and Shop environments, whose selected position is cast back to the
 * enum.
 */
using DevExpress.XtraEditors;

namespace VelriRia.Controls
{
    class AppEnvironmentComboBox : ComboBoxEdit
    {
        #region props
        /// <summary>
        /// The index is cast directly, so this depends on DataBind adding items in the same order
        /// as the enum's numeric values. With nothing selected it returns None.
        /// </summary>
        public ApplicationEnvironmentEnum SelectedEnvironment
        {
            get
            {
                if (this.SelectedIndex < 0)
                    return ApplicationEnvironmentEnum.None;
                return (ApplicationEnvironmentEnum)this.SelectedIndex;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Appends items without clearing, so calling it twice lists each environment twice.
        /// </summary>
        public void DataBind()
        {
            this.Properties.Items.Add(ApplicationEnvironmentEnum.HeadOffice.ToString());
            this.Properties.Items.Add(ApplicationEnvironmentEnum.Shop.ToString());
        }
        #endregion
    }
}
