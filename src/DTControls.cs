/*
 * Reusable WinForms pieces for the settings console. ConsoleControlBase gives each settings page a
 * binding source and helpers. A subclass builds its controls and then calls InitializeControl,
 * which hides and docks the page and runs the subclass's DataBind. ErrorReportingControl binds the
 * mail settings of the global data context and sends a test mail through Component.SendMail.
 * BrowsableButtonEdit lets an edit box pick a folder, and DTTablesGrid shows a checkable list of
 * tables whose description column fills the spare width.
 */
namespace VelriRia
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using Advent.Windows.Forms.XGrid;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using global::Xceed.Grid;
    using Advent.Windows.Forms;
    using Data;
    using Advent.CodeBase;

    #region DTControls
    /// <summary>
    /// Any button on the edit opens a folder browser that starts at the current text. Confirming
    /// writes the chosen path to EditValue, so bindings on EditValue see the change.
    /// </summary>
    public class BrowsableButtonEdit : ButtonEdit
    {
        public BrowsableButtonEdit()
        {
            this.ButtonClick += new ButtonPressedEventHandler(BrowsableButtonEdit_ButtonClick);
        }

        private void BrowsableButtonEdit_ButtonClick(Object sender, ButtonPressedEventArgs e)
        {
            try
            {
                FolderBrowserDialog fb = new FolderBrowserDialog();
                fb.SelectedPath = this.Text;
                fb.ShowNewFolderButton = true;
                if (fb.ShowDialog() == DialogResult.OK)
                {
                    this.EditValue = fb.SelectedPath;
                }
                fb.Dispose();
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBox(ex.Message);
            }
        }
    }
    #endregion DTControls

    #region ConsoleControlBase
    public class ConsoleControlBase : UserControl
    {
        protected string _title;
        protected BindingSource _settingBindingSource;
        protected ConsoleControlType _type;
        
        public ConsoleControlType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Must run after the subclass has created its child controls, since DataBind adds bindings
        /// to them; ErrorReportingControl calls InitializeComponent first for this reason. Pages
        /// start hidden and fill their parent, so the host decides which one to show.
        /// </summary>
        public void InitializeControl(ConsoleControlType type)
        {
            _type = type;
            _settingBindingSource = new BindingSource();
            this.Dock = DockStyle.Fill;
            this.Visible = false;
            DataBind();
        }

        protected virtual void DataBind()
        {
        }

        public virtual void RefreshControl()
        {
        }

        /// <summary>
        /// Formatting is enabled and the source updates on every property change rather than on
        /// validation, so edits reach the settings object immediately. The one-argument overload
        /// binds EditValue.
        /// </summary>
        protected Binding GetBinding(string propertyName, string dataMember)
        {
            return new Binding(propertyName, _settingBindingSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        protected Binding GetBinding(string dataMember)
        {
            return new Binding("EditValue", _settingBindingSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// FindForm returns null before the control is placed on a form; the resulting exception is
        /// ignored.
        /// </summary>
        protected void CursorBusy()
        {
            try
            {
                this.FindForm().Cursor = Cursors.WaitCursor;
            }
            catch (Exception)
            {
            }
        }

        protected void CursorDefault()
        {
            try
            {
                this.FindForm().Cursor = Cursors.Default;
            }
            catch (Exception)
            {
            }
        }

        protected void HandleError(Exception ex)
        {
            MyMessageBox.ErrorBox(ex.Message);
        }
    }
    #endregion ConsoleControlBase

    #region Error Reporting Control
    public class ErrorReportingControl : ConsoleControlBase
    {
        private DevExpress.XtraEditors.CheckEdit chkEnableErrorReporting;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit passwordTextBox;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit emailAddressTextBox;
        private DevExpress.XtraEditors.TextEdit userNameTextBox;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.TextEdit smtpPortTextBox;
        private DevExpress.XtraEditors.TextEdit smtpServerTextBox;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.GroupBox groupBox1;

        public ErrorReportingControl()
        {
            InitializeComponent();
            InitializeControl(ConsoleControlType.ErrorReportingSettings);
        }

        /// <summary>
        /// Points the binding source at the settings object and binds each field to one editor. The
        /// test button starts enabled only when reporting is on.
        /// </summary>
        protected override void DataBind()
        {
            _settingBindingSource.DataSource = Program.gDBContext.Settings;

            chkEnableErrorReporting.DataBindings.Add(this.GetBinding("Checked", "EnableErrorReporting"));
            smtpServerTextBox.DataBindings.Add(this.GetBinding("SMTPServer"));
            smtpPortTextBox.DataBindings.Add(this.GetBinding("SMTPPort"));
            emailAddressTextBox.DataBindings.Add(this.GetBinding("MailAddress"));
            userNameTextBox.DataBindings.Add(this.GetBinding("MailUserName"));
            passwordTextBox.DataBindings.Add(this.GetBinding("MailPasswordDecrypted"));

            simpleButton1.Enabled = chkEnableErrorReporting.Checked;
        }

        /// <summary>
        /// Needed after the global data context is replaced. Existing bindings go through the
        /// binding source, so swapping its DataSource rebinds every editor to the new settings
        /// object.
        /// </summary>
        public override void RefreshControl()
        {
            _settingBindingSource.DataSource = Program.gDBContext.Settings;
            simpleButton1.Enabled = chkEnableErrorReporting.Checked;
        }

        private void chkEnableErrorReporting_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                simpleButton1.Enabled = chkEnableErrorReporting.Checked;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends a report with no attachment using the currently bound settings; the cursor is
        /// restored even if sending throws.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();
                Component.SendMail("Test Mail", string.Empty);
                MyMessageBox.Show("Test mail was succesfully sent!");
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

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkEnableErrorReporting = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.passwordTextBox = new DevExpress.XtraEditors.TextEdit();
            this.userNameTextBox = new DevExpress.XtraEditors.TextEdit();
            this.emailAddressTextBox = new DevExpress.XtraEditors.TextEdit();
            this.smtpPortTextBox = new DevExpress.XtraEditors.TextEdit();
            this.smtpServerTextBox = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableErrorReporting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userNameTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailAddressTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpPortTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpServerTextBox.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkEnableErrorReporting
            // 
            this.chkEnableErrorReporting.Location = new System.Drawing.Point(12, 3);
            this.chkEnableErrorReporting.Name = "chkEnableErrorReporting";
            this.chkEnableErrorReporting.Properties.Caption = "Enable Error Reporting";
            this.chkEnableErrorReporting.Size = new System.Drawing.Size(137, 19);
            this.chkEnableErrorReporting.TabIndex = 0;
            this.chkEnableErrorReporting.CheckedChanged += new System.EventHandler(this.chkEnableErrorReporting_CheckedChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(11, 163);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(53, 13);
            this.labelControl4.TabIndex = 8;
            this.labelControl4.Text = "Password :";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(11, 118);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(59, 13);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "User Name :";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(11, 73);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(67, 13);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "Mail Address :";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(11, 182);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Properties.PasswordChar = '*';
            this.passwordTextBox.Properties.ReadOnly = true;
            this.passwordTextBox.Size = new System.Drawing.Size(213, 20);
            this.passwordTextBox.TabIndex = 9;
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Location = new System.Drawing.Point(11, 137);
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.Properties.ReadOnly = true;
            this.userNameTextBox.Size = new System.Drawing.Size(213, 20);
            this.userNameTextBox.TabIndex = 7;
            // 
            // emailAddressTextBox
            // 
            this.emailAddressTextBox.Location = new System.Drawing.Point(11, 92);
            this.emailAddressTextBox.Name = "emailAddressTextBox";
            this.emailAddressTextBox.Properties.ReadOnly = true;
            this.emailAddressTextBox.Size = new System.Drawing.Size(213, 20);
            this.emailAddressTextBox.TabIndex = 5;
            // 
            // smtpPortTextBox
            // 
            this.smtpPortTextBox.Location = new System.Drawing.Point(174, 47);
            this.smtpPortTextBox.Name = "smtpPortTextBox";
            this.smtpPortTextBox.Properties.ReadOnly = true;
            this.smtpPortTextBox.Size = new System.Drawing.Size(50, 20);
            this.smtpPortTextBox.TabIndex = 3;
            // 
            // smtpServerTextBox
            // 
            this.smtpServerTextBox.Location = new System.Drawing.Point(11, 47);
            this.smtpServerTextBox.Name = "smtpServerTextBox";
            this.smtpServerTextBox.Properties.ReadOnly = true;
            this.smtpServerTextBox.Size = new System.Drawing.Size(157, 20);
            this.smtpServerTextBox.TabIndex = 2;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(174, 28);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(27, 13);
            this.labelControl5.TabIndex = 1;
            this.labelControl5.Text = "Port :";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(11, 28);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(68, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "SMTP Server :";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(149, 208);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 23);
            this.simpleButton1.TabIndex = 10;
            this.simpleButton1.Text = "Test";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.smtpPortTextBox);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.smtpServerTextBox);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Controls.Add(this.labelControl5);
            this.groupBox1.Controls.Add(this.labelControl3);
            this.groupBox1.Controls.Add(this.emailAddressTextBox);
            this.groupBox1.Controls.Add(this.simpleButton1);
            this.groupBox1.Controls.Add(this.passwordTextBox);
            this.groupBox1.Controls.Add(this.labelControl4);
            this.groupBox1.Controls.Add(this.userNameTextBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(236, 246);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // ErrorReportingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkEnableErrorReporting);
            this.Controls.Add(this.groupBox1);
            this.Name = "ErrorReportingControl";
            this.Size = new System.Drawing.Size(306, 301);
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableErrorReporting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userNameTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailAddressTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpPortTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpServerTextBox.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion Error Reporting Control

    #region Tables Grid
    public class DTTablesGrid : XGridControl
    {
        /// <summary>
        /// An empty EntitySet gives the grid the entity's columns before any rows are supplied.
        /// Everything is read-only except the IsActive column, which stays editable as a tick box.
        /// </summary>
        public void InitializeGrid()
        {
            EntitySet<DALLARAShopTable> ds = new EntitySet<DALLARAShopTable>();
            this.DataSource = ds;

            ApplyVisualStyleSheet3();
            HideAllColumns();

            ReadOnly = true;
            this.RowSelectorPane.Visible = false;
            this.BorderStyle = BorderStyle.None;

            this.ShowColumn("IsActive", 0, "", 30).ReadOnly = false;
            ShowColumn("TableDescription", 1, "Table Description", 200);

            ResizeColumns();

            // The handler is added here rather than in a constructor, so column sizing starts only
            // once the columns exist.
            this.Resize += new EventHandler(DTTablesGrid_Resize);
        }

        private void DTTablesGrid_Resize(object sender, EventArgs e)
        {
            ResizeColumns();
        }

        /// <summary>
        /// The description column takes the remaining width: a 300-pixel grid with a 30-pixel
        /// IsActive column gives 245. Errors, such as the columns not existing yet, are ignored.
        /// </summary>
        public void ResizeColumns()
        {
            try
            {
                Columns["TableDescription"].Width = this.Width - Columns["IsActive"].Width - 25;
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion
}
