/*
 * Runs a settings console window and a static log helper. InitializeForm fills the status bar,
 * adds four content controls to mainContentPanel, tags each navigation item with a
 * ConsoleControlType and wires the handlers. A navigation click goes through ShowControl, which
 * makes the matching control visible and records it in _currentControl. Save writes
 * Program.gDBContext and then refreshes the view and the navigation state, and closing the form
 * asks for confirmation when changes are unsaved. LogService wraps a single XmlLogWriter, and
 * InitializeLogFile must run before any other logging call because LogFile throws until it does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelriRia.Properties;
using Advent.CodeBase;
using Advent.Diagnostics;
using Advent.Messages;
using Advent.Security;
using Advent.Windows.Forms;
using System.Diagnostics;


namespace VelriRia
{
    public class ConsoleForm : BaseForm
    {
        /// <summary>
        /// Null until the first ShowControl call. saveButton_Click calls RefreshControl on it
        /// directly, so it relies on InitializeForm having already shown the Setup control.
        /// </summary>
        private ConsoleControlBase _currentControl = null;

        /// <summary>
        /// Builds only the designer layout. Data, content controls and event handlers are set up
        /// later by InitializeForm.
        /// </summary>
        public ConsoleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Meant to run once per form. A second call would add four more content controls and
        /// subscribe every handler again.
        /// </summary>
        public void InitializeForm()
        {
            Size = new Size(800, 630);
            this.Text = Application.ProductName;
            Icon = Resources.CxDALLARAIcon;

            // Queries SysInfo for the database build version, so a database connection is needed
            // before this form is shown.
            versionStatusLabel.Text = string.Format("Product Version : {0} - DB Version: {1}",
                                        Application.ProductVersion,
                                        Component.ExecuteScalarToInteger("select BuildVersion from SysInfo"));
            serverStatusLabel.Text = string.Format("{0}\\{1}", Component.AppServer.ActiveConnection.DataSource,
                                                                Component.AppServer.ActiveConnection.Database);

            this.Resize += new EventHandler(ConsoleForm_Resize);
            // Uses the same offset as ConsoleForm_Resize, which keeps the group height matching
            // the nav bar after every resize.
            this.mainNavBarGroup.GroupClientHeight = this.mainNavBar.Height - 24;

            //Initialize and attach controls

            ShopSettingsControl shopSettingsControl = new ShopSettingsControl();
            // Only the shop settings control is wired this way. Its AddingNew event locks all
            // navigation, and its CancelNew event unlocks it again.
            shopSettingsControl.AddingNew += new AddingNewEventHandler(ctrl_OnAddingNew);
            shopSettingsControl.CancelNew += new CancelNewEventHandler(ctrl_CancelNew);

            // ShowControl casts each child of this panel to ConsoleControlBase, so anything else
            // added here would make that loop throw.
            this.mainContentPanel.Controls.Add(new SetupControl());
            this.mainContentPanel.Controls.Add(shopSettingsControl);
            this.mainContentPanel.Controls.Add(new ErrorReportingControl());
            this.mainContentPanel.Controls.Add(new UtilityControl());

            // Must come after the controls are added. It sets _currentControl, which later save
            // and navigation calls depend on.
            ShowControl(ConsoleControlType.SetupSettings);

            this.mainContentPanelOuter.Text = generalSettingNavBarItem.Caption;
            // navBarItem_LinkClicked unboxes Tag as ConsoleControlType, so every item wired to
            // that handler needs a tag of this type.
            generalSettingNavBarItem.Tag = ConsoleControlType.SetupSettings;
            shopSettingsNavBarItem.Tag = ConsoleControlType.ShopSettings;
            errorReportingNavBarItem.Tag = ConsoleControlType.ErrorReportingSettings;
            utilsNavBarItem.Tag = ConsoleControlType.Uitlity;

            generalSettingNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(navBarItem_LinkClicked);
            shopSettingsNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(navBarItem_LinkClicked);
            errorReportingNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(navBarItem_LinkClicked);
            utilsNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(navBarItem_LinkClicked);

            this.FormClosing += new FormClosingEventHandler(ConsoleForm_FormClosing);

            RefreshOptions();

        }

        #region Events

        /// <summary>
        /// Cancels the close only when the context has unsaved changes and the user declines the
        /// prompt. Errors are reported and leave the close to proceed.
        /// </summary>
        void ConsoleForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (Program.gDBContext.IsDirty)
                {
                    if (!MyMessageBox.IsConfirmed(Resources.ConfirmationMessage_AppSettingsDirty))
                    {
                        e.Cancel = true;
                    }
                }

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                if(FTPService.FTPAccount.AccountIDIsNotSet)
                {
                    // The prompt is skipped only in the Shop environment with no first shop. For
                    // example, HeadOffice is always prompted, and Shop is prompted only once
                    // FirstShop is set.
                    if (Component.AppEnvironment != ApplicationEnvironmentEnum.Shop || Program.gDBContext.FirstShop != null)
                    {
                        if (!MyMessageBox.IsConfirmed("No FTP Account set, are you sure you want to proceed?"))
                        {
                            return;
                        }
                    }
                }

                // On success, data is reloaded and RefreshOptions re-enables navigation items that
                // AddingNew had disabled. On failure, the validation errors are shown in a dialog.
                if (Program.gDBContext.SaveDataContext())
                {
                    Component.RefreshDataContext();         //Refresh all stored information after save
                    _currentControl.RefreshControl();
                    MyMessageBox.SaveCompleted();
                    RefreshOptions();
                }
                else
                {
                    MyMessageBox.ErrorBox(Resources.ErrorMessage_SaveFailed);
                    ShowSaveErrors();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                // Runs on every path, including the early return when the user declines the FTP
                // prompt, so the cursor never stays busy.
                CursorDefault();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void navBarItem_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            try
            {
                CursorBusy();
                var nbItem = (DevExpress.XtraNavBar.NavBarItem)sender;
                // Tag was set in InitializeForm, and the header caption is updated only after the
                // control switch succeeds.
                ConsoleControlType ctrlType = (ConsoleControlType)nbItem.Tag;
                ShowControl(ctrlType);
                mainContentPanelOuter.Text = nbItem.Caption;

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        /// <summary>
        /// RefreshOptions restores navigation according to the parameter state rather than simply
        /// enabling everything.
        /// </summary>
        void ctrl_CancelNew(object sender, EventArgs e)
        {
            try
            {
                RefreshOptions();
            }
            catch (Exception err)
            {
                HandleError(err);
            }
        }

        void ctrl_OnAddingNew(object sender, EventArgs e)
        {
            try
            {
                // Even the Setup item is disabled here. Only RefreshOptions, called on cancel or
                // after a successful save, turns them back on.
                generalSettingNavBarItem.Enabled = false;
                shopSettingsNavBarItem.Enabled = false;
                errorReportingNavBarItem.Enabled = false;
                utilsNavBarItem.Enabled = false;
            }
            catch (Exception err)
            {
                HandleError(err);
            }
        }

        void ConsoleForm_Resize(object sender, EventArgs e)
        {

            // Any failure during layout is ignored, so resizing never raises an error dialog.
            try
            {
                this.mainNavBarGroup.GroupClientHeight = this.mainNavBar.Height - 24;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Shows the control whose Type matches and hides the others. If the matching control is
        /// already current, it returns at once without refreshing it; controls later in the loop
        /// are left as they are, which holds because they were hidden on the previous switch.
        /// </summary>
        private void ShowControl(ConsoleControlType type)
        {
            foreach (ConsoleControlBase item in this.mainContentPanel.Controls)
            {
                if (item.Type == type)
                {

                    if (_currentControl != null && _currentControl.Type == type)
                        return;

                    item.Visible = true;
                    item.RefreshControl();
                    _currentControl = item;
                }
                else
                {
                    item.Visible = false;
                }
            }
        }

        private void ShowSaveErrors()
        {
            DataViewerForm errorForm = new DataViewerForm();
            // ValidationErrors is boxed into an object local because InitializeForm takes the
            // value by ref.
            object errorObject = Program.gDBContext.ValidationErrors;
            
            errorForm.InitializeForm(ref errorObject);
            
            // Column 0 is hidden and the rows are grouped by SettingSectionTitle instead. Column 2
            // takes the remaining width: an 800-pixel form gives 800 - 220 = 580.
            errorForm.XGridControl.Columns[0].Title = "Setting Section";
            errorForm.XGridControl.Columns[0].Visible = false;
            errorForm.XGridControl.Columns[1].Width = 150;
            errorForm.XGridControl.Columns[2].Width = errorForm.Width - 220;
            errorForm.XGridControl.GroupTemplates.Add(new Xceed.Grid.Group("SettingSectionTitle"));
            errorForm.XGridControl.UpdateGrouping();
            // Modal, so the form is disposed only after the user closes it.
            errorForm.ShowDialog();
            errorForm.Dispose();
        }

        private void RefreshOptions()
        {
            generalSettingNavBarItem.Enabled = true;
            // Setup is always reachable. The other three items follow IsParametersSet, so they
            // stay disabled until parameters exist.
            shopSettingsNavBarItem.Enabled = Program.gDBContext.IsParametersSet();
            errorReportingNavBarItem.Enabled = shopSettingsNavBarItem.Enabled;
            utilsNavBarItem.Enabled = shopSettingsNavBarItem.Enabled;
        }


        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components such as bindingSource1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.BindingSource bindingSource1;

        /// <summary>
        /// WinForms docks controls in reverse order of adding. The status strip takes the bottom
        /// first, then the nav bar the left, then the button panel the bottom of what remains, and
        /// the content panel fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConsoleForm));
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.mainNavBar = new DevExpress.XtraNavBar.NavBarControl();
            this.mainNavBarGroup = new DevExpress.XtraNavBar.NavBarGroup();
            this.generalSettingNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.shopSettingsNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.errorReportingNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.utilsNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.saveButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.versionStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.serverStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainContentPanelOuter = new TD.Eyefinder.HeaderControl();
            this.mainContentPanel = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainNavBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.mainContentPanelOuter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainContentPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // mainNavBar
            // 
            this.mainNavBar.ActiveGroup = this.mainNavBarGroup;
            this.mainNavBar.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.mainNavBar.ContentButtonHint = null;
            this.mainNavBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.mainNavBar.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.mainNavBarGroup});
            this.mainNavBar.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.shopSettingsNavBarItem,
            this.generalSettingNavBarItem,
            this.errorReportingNavBarItem,
            this.utilsNavBarItem});
            this.mainNavBar.LinkInterval = 7;
            this.mainNavBar.Location = new System.Drawing.Point(0, 0);
            this.mainNavBar.Name = "mainNavBar";
            this.mainNavBar.OptionsNavPane.ExpandedWidth = 130;
            this.mainNavBar.OptionsNavPane.ShowOverflowPanel = false;
            this.mainNavBar.OptionsNavPane.ShowSplitter = false;
            this.mainNavBar.Size = new System.Drawing.Size(130, 472);
            this.mainNavBar.TabIndex = 0;
            this.mainNavBar.Text = "navBarControl1";
            this.mainNavBar.View = new DevExpress.XtraNavBar.ViewInfo.NavigationPaneViewInfoRegistrator();
            // 
            // mainNavBarGroup
            // 
            this.mainNavBarGroup.Caption = "Options";
            this.mainNavBarGroup.Expanded = true;
            this.mainNavBarGroup.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.generalSettingNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.shopSettingsNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.errorReportingNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.utilsNavBarItem)});
            this.mainNavBarGroup.Name = "mainNavBarGroup";
            this.mainNavBarGroup.NavigationPaneVisible = false;
            // 
            // generalSettingNavBarItem
            // 
            this.generalSettingNavBarItem.Appearance.Options.UseTextOptions = true;
            this.generalSettingNavBarItem.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.generalSettingNavBarItem.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.generalSettingNavBarItem.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.generalSettingNavBarItem.Caption = "Setup";
            this.generalSettingNavBarItem.Name = "generalSettingNavBarItem";
            this.generalSettingNavBarItem.SmallImage = ((System.Drawing.Image)(resources.GetObject("generalSettingNavBarItem.SmallImage")));
            // 
            // shopSettingsNavBarItem
            // 
            this.shopSettingsNavBarItem.Appearance.Options.UseTextOptions = true;
            this.shopSettingsNavBarItem.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.shopSettingsNavBarItem.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.shopSettingsNavBarItem.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.shopSettingsNavBarItem.Caption = "Shop Settings";
            this.shopSettingsNavBarItem.Name = "shopSettingsNavBarItem";
            this.shopSettingsNavBarItem.SmallImage = ((System.Drawing.Image)(resources.GetObject("shopSettingsNavBarItem.SmallImage")));
            // 
            // errorReportingNavBarItem
            // 
            this.errorReportingNavBarItem.Appearance.Options.UseTextOptions = true;
            this.errorReportingNavBarItem.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.errorReportingNavBarItem.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.errorReportingNavBarItem.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.errorReportingNavBarItem.Caption = "Error Reporting";
            this.errorReportingNavBarItem.Name = "errorReportingNavBarItem";
            this.errorReportingNavBarItem.SmallImage = ((System.Drawing.Image)(resources.GetObject("errorReportingNavBarItem.SmallImage")));
            // 
            // utilsNavBarItem
            // 
            this.utilsNavBarItem.Caption = "Utils";
            this.utilsNavBarItem.Name = "utilsNavBarItem";
            this.utilsNavBarItem.SmallImage = ((System.Drawing.Image)(resources.GetObject("utilsNavBarItem.SmallImage")));
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.saveButton);
            this.panelControl1.Controls.Add(this.cancelButton);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(130, 438);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(562, 34);
            this.panelControl1.TabIndex = 2;
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(6, 6);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.Location = new System.Drawing.Point(482, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Close";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.versionStatusLabel,
            this.serverStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 472);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(692, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // versionStatusLabel
            // 
            this.versionStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("versionStatusLabel.Image")));
            this.versionStatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.versionStatusLabel.Name = "versionStatusLabel";
            this.versionStatusLabel.Size = new System.Drawing.Size(475, 17);
            this.versionStatusLabel.Spring = true;
            this.versionStatusLabel.Text = "<VersionNumber>";
            this.versionStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // serverStatusLabel
            // 
            this.serverStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("serverStatusLabel.Image")));
            this.serverStatusLabel.Name = "serverStatusLabel";
            this.serverStatusLabel.Size = new System.Drawing.Size(202, 17);
            this.serverStatusLabel.Text = "<Connected To Server/Database>";
            this.serverStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainContentPanelOuter
            // 
            this.mainContentPanelOuter.Controls.Add(this.mainContentPanel);
            this.mainContentPanelOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainContentPanelOuter.HeaderFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainContentPanelOuter.Location = new System.Drawing.Point(130, 0);
            this.mainContentPanelOuter.Name = "mainContentPanelOuter";
            this.mainContentPanelOuter.Size = new System.Drawing.Size(562, 438);
            this.mainContentPanelOuter.TabIndex = 4;
            this.mainContentPanelOuter.Text = "<Title>";
            // 
            // mainContentPanel
            // 
            this.mainContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainContentPanel.Location = new System.Drawing.Point(1, 25);
            this.mainContentPanel.Name = "mainContentPanel";
            this.mainContentPanel.Size = new System.Drawing.Size(560, 412);
            this.mainContentPanel.TabIndex = 0;
            // 
            // ConsoleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 494);
            this.Controls.Add(this.mainContentPanelOuter);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.mainNavBar);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConsoleForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConnectDT File Service";
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainNavBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.mainContentPanelOuter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainContentPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraNavBar.NavBarControl mainNavBar;
        private DevExpress.XtraNavBar.NavBarGroup mainNavBarGroup;
        private DevExpress.XtraNavBar.NavBarItem generalSettingNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem shopSettingsNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem errorReportingNavBarItem;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton saveButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraNavBar.NavBarItem utilsNavBarItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel serverStatusLabel;
        private ToolStripStatusLabel versionStatusLabel;
        private TD.Eyefinder.HeaderControl mainContentPanelOuter;
        private DevExpress.XtraEditors.PanelControl mainContentPanel;
    }

    /// <summary>
    /// All state is static, so one log file is shared by the whole process.
    /// </summary>
    class LogService
    {
        /// <summary>
        /// Set to a minute-resolution timestamp plus _VelriRia. Before initialization it is null,
        /// and LogFileName then formats to just ".xml".
        /// </summary>
        private static string _logFileName;
        public static string LogFileName { get { return string.Format("{0}.xml", _logFileName); } }

        public static string LogFileFullName
        {
            get
            {
                // Combines the configured log folder with the .xml file name. FinalizeLogFile
                // saves using the name without the extension.
                return MyFile.Join(Program.gDBContext.Settings.LogPath, LogFileName);
            }
        }

        static XmlLogWriter _logFile;
        public static XmlLogWriter LogFile
        {
            get
            {
                // Every write method goes through this property, so logging before
                // InitializeLogFile raises this exception.
                if (_logFile == null)
                    throw new Exception("Log File is not initilaized!");

                return _logFile;
            }
        }

        public static void InitializeLogFile()
        {
            // Two initializations within the same minute produce the same file name.
            _logFileName = string.Format("{0}_VelriRia", DateTime.Now.ToString("yyyy.MM.dd_HH.mm"));
            _logFile = new XmlLogWriter();
            LogFile.Initialize(System.Reflection.Assembly.GetExecutingAssembly());

            string strInfoEntry = "VelriRia: From {0} to {1}";
            // Any environment other than HeadOffice reads FirstShop.ShopCode, so a first shop must
            // exist in that case.
            if (Program.gDBContext.Settings.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice)
            {
                strInfoEntry = string.Format(strInfoEntry, "Head Office", "Shops");
            }
            else
            {
                strInfoEntry = string.Format(strInfoEntry, string.Format("Shop [{0}]", Program.gDBContext.FirstShop.ShopCode), "Head Office");
            }

            LogFile.WriteEntry(strInfoEntry, EventLogEntryType.Information);
            LogFile.WriteSeparator();
        }

        /// <summary>
        /// Writes the closing entries and saves to LogPath. If any step throws, it saves to the
        /// current directory instead; that fallback is unguarded, so its own failure propagates to
        /// the caller.
        /// </summary>
        public static void FinalizeLogFile(string status)
        {
            try
            {
                LogFile.WriteSeparator();
                LogFile.WriteEntry("Application is shutting down...", EventLogEntryType.Information);
                LogFile.Close(status);
                LogFile.Save(Program.gDBContext.Settings.LogPath, _logFileName, true);

            }
            catch (Exception)
            {
                LogFile.Save(Environment.CurrentDirectory, _logFileName, true);
            }
        }

        public static void WriteInfoEntry(string message)
        {
            LogFile.WriteEntry(message, EventLogEntryType.Information);
        }

        public static void WriteWarningEntry(string warningMessage)
        {
            LogFile.WriteEntry(warningMessage, EventLogEntryType.Warning);
        }

        public static void WriteSeparator()
        {
            LogFile.WriteSeparator();
        }

        /// <summary>
        /// Only the message is logged; the exception type and stack trace are not recorded.
        /// </summary>
        public static void WriteErrorEntry(Exception ex)
        {
            LogFile.WriteEntry(ex.Message, EventLogEntryType.Error);
        }

        public static void WriteErrorEntry(string errorMessage)
        {
            LogFile.WriteEntry(errorMessage, EventLogEntryType.Error);
        }

        public static void WriteErrorEntry(string throwingProcedure, string errorMessage)
        {
            // Produces "procedure: message", the same layout as the Exception overload below.
            LogFile.WriteEntry(string.Format("{0}: {1}", throwingProcedure, errorMessage), EventLogEntryType.Error);
        }

        public static void WriteErrorEntry(string throwingProcedure, Exception ex)
        {
            LogFile.WriteEntry(string.Format("{0}: {1}", throwingProcedure, ex.Message), EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes to the Windows event log under Application.ProductName and does not use LogFile,
        /// so it works before InitializeLogFile. Any failure is swallowed.
        /// </summary>
        public static void LogErrorOnWindowsLog(string throwingProcedure, Exception ex, string additionalText)
        {
            try
            {
                string details = string.Format("{0}: {1}", throwingProcedure, ex.Message);
                if (!string.IsNullOrEmpty(additionalText))
                {
                    // Additional text is appended after " - " only when it is non-empty.
                    details = details + " - " + additionalText;
                }

                EventLog.WriteEntry(Application.ProductName, details, EventLogEntryType.Error);
            }
            catch (Exception)
            {
            }
        }

    }
}
