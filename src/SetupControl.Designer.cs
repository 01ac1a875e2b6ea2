namespace VelriRia
{
    partial class SetupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.generalGroupBox = new System.Windows.Forms.GroupBox();
            this.environmentLabel = new DevExpress.XtraEditors.LabelControl();
            this.appEnvironmentComboBox = new VelriRia.Controls.AppEnvironmentComboBox();
            this.headOfficeNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.headOfficeNameTextBox = new DevExpress.XtraEditors.TextEdit();
            this.logPathLabel = new DevExpress.XtraEditors.LabelControl();
            this.logPathEdit = new VelriRia.BrowsableButtonEdit();
            this.archivePathLabel = new DevExpress.XtraEditors.LabelControl();
            this.archivePathEdit = new VelriRia.BrowsableButtonEdit();
            this.errorPathLabel = new DevExpress.XtraEditors.LabelControl();
            this.errorPathEdit = new VelriRia.BrowsableButtonEdit();
            this.deleteLogLabel = new DevExpress.XtraEditors.LabelControl();
            this.deleteLogTextBox = new DevExpress.XtraEditors.TextEdit();
            this.deleteArchiveLabel = new DevExpress.XtraEditors.LabelControl();
            this.deleteArchiveTextBox = new DevExpress.XtraEditors.TextEdit();
            this.ftpGroupBox = new System.Windows.Forms.GroupBox();
            this.accountIDLabel = new DevExpress.XtraEditors.LabelControl();
            this.accountIDTextBox = new DevExpress.XtraEditors.TextEdit();
            this.remoteURLLabel = new DevExpress.XtraEditors.LabelControl();
            this.remoteURLTextBox = new DevExpress.XtraEditors.TextEdit();
            this.userNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.userNameTextBox = new DevExpress.XtraEditors.TextEdit();
            this.passwordLabel = new DevExpress.XtraEditors.LabelControl();
            this.passwordTextBox = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.headOfficeNameTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logPathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.archivePathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorPathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteLogTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteArchiveTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountIDTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.remoteURLTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userNameTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox.Properties)).BeginInit();
            this.generalGroupBox.SuspendLayout();
            this.ftpGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // generalGroupBox
            // 
            this.generalGroupBox.Controls.Add(this.environmentLabel);
            this.generalGroupBox.Controls.Add(this.appEnvironmentComboBox);
            this.generalGroupBox.Controls.Add(this.headOfficeNameLabel);
            this.generalGroupBox.Controls.Add(this.headOfficeNameTextBox);
            this.generalGroupBox.Controls.Add(this.logPathLabel);
            this.generalGroupBox.Controls.Add(this.logPathEdit);
            this.generalGroupBox.Controls.Add(this.archivePathLabel);
            this.generalGroupBox.Controls.Add(this.archivePathEdit);
            this.generalGroupBox.Controls.Add(this.errorPathLabel);
            this.generalGroupBox.Controls.Add(this.errorPathEdit);
            this.generalGroupBox.Controls.Add(this.deleteLogLabel);
            this.generalGroupBox.Controls.Add(this.deleteLogTextBox);
            this.generalGroupBox.Controls.Add(this.deleteArchiveLabel);
            this.generalGroupBox.Controls.Add(this.deleteArchiveTextBox);
            this.generalGroupBox.Location = new System.Drawing.Point(3, 3);
            this.generalGroupBox.Size = new System.Drawing.Size(640, 250);
            this.generalGroupBox.Text = "General";
            this.generalGroupBox.TabStop = false;
            this.generalGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.generalGroupBox.TabIndex = 0;
            this.generalGroupBox.Name = "generalGroupBox";
            // 
            // environmentLabel
            // 
            this.environmentLabel.Location = new System.Drawing.Point(11, 22);
            this.environmentLabel.Text = "Application Environment :";
            this.environmentLabel.TabIndex = 1;
            this.environmentLabel.Name = "environmentLabel";
            // 
            // appEnvironmentComboBox
            // 
            this.appEnvironmentComboBox.Location = new System.Drawing.Point(11, 41);
            this.appEnvironmentComboBox.Size = new System.Drawing.Size(200, 21);
            this.appEnvironmentComboBox.TabIndex = 2;
            this.appEnvironmentComboBox.Name = "appEnvironmentComboBox";
            this.appEnvironmentComboBox.SelectedIndexChanged += new System.EventHandler(this.appEnvironmentComboBox_SelectedIndexChanged);
            // 
            // headOfficeNameLabel
            // 
            this.headOfficeNameLabel.Location = new System.Drawing.Point(230, 22);
            this.headOfficeNameLabel.Text = "Head Office Name :";
            this.headOfficeNameLabel.TabIndex = 3;
            this.headOfficeNameLabel.Name = "headOfficeNameLabel";
            // 
            // headOfficeNameTextBox
            // 
            this.headOfficeNameTextBox.Location = new System.Drawing.Point(230, 41);
            this.headOfficeNameTextBox.Size = new System.Drawing.Size(250, 20);
            this.headOfficeNameTextBox.TabIndex = 4;
            this.headOfficeNameTextBox.Name = "headOfficeNameTextBox";
            // 
            // logPathLabel
            // 
            this.logPathLabel.Location = new System.Drawing.Point(11, 67);
            this.logPathLabel.Text = "Log Path :";
            this.logPathLabel.TabIndex = 5;
            this.logPathLabel.Name = "logPathLabel";
            // 
            // logPathEdit
            // 
            this.logPathEdit.Location = new System.Drawing.Point(11, 86);
            this.logPathEdit.Size = new System.Drawing.Size(470, 20);
            this.logPathEdit.TabIndex = 6;
            this.logPathEdit.Name = "logPathEdit";
            // 
            // archivePathLabel
            // 
            this.archivePathLabel.Location = new System.Drawing.Point(11, 112);
            this.archivePathLabel.Text = "Archive Path :";
            this.archivePathLabel.TabIndex = 7;
            this.archivePathLabel.Name = "archivePathLabel";
            // 
            // archivePathEdit
            // 
            this.archivePathEdit.Location = new System.Drawing.Point(11, 131);
            this.archivePathEdit.Size = new System.Drawing.Size(470, 20);
            this.archivePathEdit.TabIndex = 8;
            this.archivePathEdit.Name = "archivePathEdit";
            // 
            // errorPathLabel
            // 
            this.errorPathLabel.Location = new System.Drawing.Point(11, 157);
            this.errorPathLabel.Text = "Error Path :";
            this.errorPathLabel.TabIndex = 9;
            this.errorPathLabel.Name = "errorPathLabel";
            // 
            // errorPathEdit
            // 
            this.errorPathEdit.Location = new System.Drawing.Point(11, 176);
            this.errorPathEdit.Size = new System.Drawing.Size(470, 20);
            this.errorPathEdit.TabIndex = 10;
            this.errorPathEdit.Name = "errorPathEdit";
            // 
            // deleteLogLabel
            // 
            this.deleteLogLabel.Location = new System.Drawing.Point(11, 202);
            this.deleteLogLabel.Text = "Delete Logs Older Than (days) :";
            this.deleteLogLabel.TabIndex = 11;
            this.deleteLogLabel.Name = "deleteLogLabel";
            // 
            // deleteLogTextBox
            // 
            this.deleteLogTextBox.Location = new System.Drawing.Point(11, 221);
            this.deleteLogTextBox.Size = new System.Drawing.Size(60, 20);
            this.deleteLogTextBox.TabIndex = 12;
            this.deleteLogTextBox.Name = "deleteLogTextBox";
            // 
            // deleteArchiveLabel
            // 
            this.deleteArchiveLabel.Location = new System.Drawing.Point(230, 202);
            this.deleteArchiveLabel.Text = "Delete Archives Older Than (days) :";
            this.deleteArchiveLabel.TabIndex = 13;
            this.deleteArchiveLabel.Name = "deleteArchiveLabel";
            // 
            // deleteArchiveTextBox
            // 
            this.deleteArchiveTextBox.Location = new System.Drawing.Point(230, 221);
            this.deleteArchiveTextBox.Size = new System.Drawing.Size(60, 20);
            this.deleteArchiveTextBox.TabIndex = 14;
            this.deleteArchiveTextBox.Name = "deleteArchiveTextBox";
            // 
            // ftpGroupBox
            // 
            this.ftpGroupBox.Controls.Add(this.accountIDLabel);
            this.ftpGroupBox.Controls.Add(this.accountIDTextBox);
            this.ftpGroupBox.Controls.Add(this.remoteURLLabel);
            this.ftpGroupBox.Controls.Add(this.remoteURLTextBox);
            this.ftpGroupBox.Controls.Add(this.userNameLabel);
            this.ftpGroupBox.Controls.Add(this.userNameTextBox);
            this.ftpGroupBox.Controls.Add(this.passwordLabel);
            this.ftpGroupBox.Controls.Add(this.passwordTextBox);
            this.ftpGroupBox.Location = new System.Drawing.Point(3, 259);
            this.ftpGroupBox.Size = new System.Drawing.Size(640, 120);
            this.ftpGroupBox.Text = "FTP Account";
            this.ftpGroupBox.TabStop = false;
            this.ftpGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ftpGroupBox.TabIndex = 15;
            this.ftpGroupBox.Name = "ftpGroupBox";
            // 
            // accountIDLabel
            // 
            this.accountIDLabel.Location = new System.Drawing.Point(11, 22);
            this.accountIDLabel.Text = "Account ID :";
            this.accountIDLabel.TabIndex = 16;
            this.accountIDLabel.Name = "accountIDLabel";
            // 
            // accountIDTextBox
            // 
            this.accountIDTextBox.Location = new System.Drawing.Point(11, 41);
            this.accountIDTextBox.Size = new System.Drawing.Size(120, 20);
            this.accountIDTextBox.TabIndex = 17;
            this.accountIDTextBox.Name = "accountIDTextBox";
            // 
            // remoteURLLabel
            // 
            this.remoteURLLabel.Location = new System.Drawing.Point(150, 22);
            this.remoteURLLabel.Text = "Remote URL :";
            this.remoteURLLabel.TabIndex = 18;
            this.remoteURLLabel.Name = "remoteURLLabel";
            // 
            // remoteURLTextBox
            // 
            this.remoteURLTextBox.Location = new System.Drawing.Point(150, 41);
            this.remoteURLTextBox.Size = new System.Drawing.Size(330, 20);
            this.remoteURLTextBox.TabIndex = 19;
            this.remoteURLTextBox.Name = "remoteURLTextBox";
            // 
            // userNameLabel
            // 
            this.userNameLabel.Location = new System.Drawing.Point(11, 67);
            this.userNameLabel.Text = "User Name :";
            this.userNameLabel.TabIndex = 20;
            this.userNameLabel.Name = "userNameLabel";
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Location = new System.Drawing.Point(11, 86);
            this.userNameTextBox.Size = new System.Drawing.Size(200, 20);
            this.userNameTextBox.TabIndex = 21;
            this.userNameTextBox.Name = "userNameTextBox";
            // 
            // passwordLabel
            // 
            this.passwordLabel.Location = new System.Drawing.Point(230, 67);
            this.passwordLabel.Text = "Password :";
            this.passwordLabel.TabIndex = 22;
            this.passwordLabel.Name = "passwordLabel";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(230, 86);
            this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
            this.passwordTextBox.Properties.PasswordChar = '*';
            this.passwordTextBox.TabIndex = 23;
            this.passwordTextBox.Name = "passwordTextBox";
            // 
            // SetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ftpGroupBox);
            this.Controls.Add(this.generalGroupBox);
            this.Name = "SetupControl";
            this.Size = new System.Drawing.Size(650, 390);
            ((System.ComponentModel.ISupportInitialize)(this.headOfficeNameTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logPathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.archivePathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorPathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteLogTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteArchiveTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountIDTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.remoteURLTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userNameTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox.Properties)).EndInit();
            this.generalGroupBox.ResumeLayout(false);
            this.generalGroupBox.PerformLayout();
            this.ftpGroupBox.ResumeLayout(false);
            this.ftpGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox generalGroupBox;
        private DevExpress.XtraEditors.LabelControl environmentLabel;
        private VelriRia.Controls.AppEnvironmentComboBox appEnvironmentComboBox;
        private DevExpress.XtraEditors.LabelControl headOfficeNameLabel;
        private DevExpress.XtraEditors.TextEdit headOfficeNameTextBox;
        private DevExpress.XtraEditors.LabelControl logPathLabel;
        private VelriRia.BrowsableButtonEdit logPathEdit;
        private DevExpress.XtraEditors.LabelControl archivePathLabel;
        private VelriRia.BrowsableButtonEdit archivePathEdit;
        private DevExpress.XtraEditors.LabelControl errorPathLabel;
        private VelriRia.BrowsableButtonEdit errorPathEdit;
        private DevExpress.XtraEditors.LabelControl deleteLogLabel;
        private DevExpress.XtraEditors.TextEdit deleteLogTextBox;
        private DevExpress.XtraEditors.LabelControl deleteArchiveLabel;
        private DevExpress.XtraEditors.TextEdit deleteArchiveTextBox;
        private System.Windows.Forms.GroupBox ftpGroupBox;
        private DevExpress.XtraEditors.LabelControl accountIDLabel;
        private DevExpress.XtraEditors.TextEdit accountIDTextBox;
        private DevExpress.XtraEditors.LabelControl remoteURLLabel;
        private DevExpress.XtraEditors.TextEdit remoteURLTextBox;
        private DevExpress.XtraEditors.LabelControl userNameLabel;
        private DevExpress.XtraEditors.TextEdit userNameTextBox;
        private DevExpress.XtraEditors.LabelControl passwordLabel;
        private DevExpress.XtraEditors.TextEdit passwordTextBox;
    }
}
