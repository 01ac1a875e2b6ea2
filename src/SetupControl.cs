/*
 * Binds the setup page's editors to two sources: the shared settings object on Program.gDBContext
 * and the FTP account from FTPService. DataBind creates the FTP binding source and adds each
 * editor's binding once. RefreshControl only swaps the data sources under those bindings, so it
 * needs DataBind to have run first; before that _ftpAccountBindingSource is null. The environment
 * combo has no binding: ShowEnvironment copies the setting into it, and the selection handler
 * writes the choice back.
 */
using System;
using System.Windows.Forms;

namespace VelriRia
{
    /// <summary>
    /// The "Setup" page: the general settings and the FTP account.
    /// </summary>
    public partial class SetupControl : ConsoleControlBase
    {
        private BindingSource _ftpAccountBindingSource;

        public SetupControl()
        {
            InitializeComponent();
            InitializeControl(ConsoleControlType.SetupSettings);
        }

        protected override void DataBind()
        {
            _settingBindingSource.DataSource = Program.gDBContext.Settings;
            // Created once here and reused by RefreshControl, which only replaces its DataSource.
            _ftpAccountBindingSource = new BindingSource { DataSource = FTPService.FTPAccount };

            // The combo is filled first so that the index ShowEnvironment sets at the end refers
            // to a loaded item.
            appEnvironmentComboBox.DataBind();
            headOfficeNameTextBox.DataBindings.Add(GetBinding("HeadOfficeName"));
            logPathEdit.DataBindings.Add(GetBinding("LogPath"));
            archivePathEdit.DataBindings.Add(GetBinding("ArchivePath"));
            errorPathEdit.DataBindings.Add(GetBinding("ErrorPath"));
            deleteLogTextBox.DataBindings.Add(GetBinding("DeleteLogOlderThan"));
            deleteArchiveTextBox.DataBindings.Add(GetBinding("DeleteArchivesOlderThan"));

            accountIDTextBox.DataBindings.Add(GetFTPAccountBinding("AccountID"));
            remoteURLTextBox.DataBindings.Add(GetFTPAccountBinding("RemoteURL"));
            userNameTextBox.DataBindings.Add(GetFTPAccountBinding("UsernameDecrypted"));
            passwordTextBox.DataBindings.Add(GetFTPAccountBinding("PasswordDecrypted"));

            ShowEnvironment();
        }

        public override void RefreshControl()
        {
            _settingBindingSource.DataSource = Program.gDBContext.Settings;
            // The existing bindings move to whatever account object FTPService holds now.
            _ftpAccountBindingSource.DataSource = FTPService.FTPAccount;
            ShowEnvironment();
        }

        private void appEnvironmentComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Writes straight into the shared settings object; any failure goes to HandleError
                // instead of leaving the event handler.
                Program.gDBContext.Settings.AppEnvironment = appEnvironmentComboBox.SelectedEnvironment;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void ShowEnvironment()
        {
            var environment = Program.gDBContext.Settings.AppEnvironment;
            // None means no selection (-1); any other value is used as the item index, so the
            // enum's numbers must follow the combo's item order, e.g. value 2 selects the third
            // item.
            appEnvironmentComboBox.SelectedIndex = environment == ApplicationEnvironmentEnum.None ? -1 : (int)environment;
        }

        private Binding GetFTPAccountBinding(string dataMember)
        {
            // OnPropertyChanged pushes each edit into the account as soon as the editor value
            // changes, not when the editor loses focus.
            return new Binding("EditValue", _ftpAccountBindingSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged);
        }
    }
}
