namespace VelriRia
{
    partial class ShopSettingsControl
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
            this.shopLabel = new DevExpress.XtraEditors.LabelControl();
            this.shopComboBox = new VelriRia.Controls.ShopComboBox();
            this.addButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelNewButton = new DevExpress.XtraEditors.SimpleButton();
            this.shopGroupBox = new System.Windows.Forms.GroupBox();
            this.shopCodeLabel = new DevExpress.XtraEditors.LabelControl();
            this.shopCodeTextBox = new DevExpress.XtraEditors.TextEdit();
            this.shopNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.shopNameTextBox = new DevExpress.XtraEditors.TextEdit();
            this.eposCodeLabel = new DevExpress.XtraEditors.LabelControl();
            this.eposCodeTextBox = new DevExpress.XtraEditors.TextEdit();
            this.inboxPathLabel = new DevExpress.XtraEditors.LabelControl();
            this.inboxPathEdit = new VelriRia.BrowsableButtonEdit();
            this.outboxPathLabel = new DevExpress.XtraEditors.LabelControl();
            this.outboxPathEdit = new VelriRia.BrowsableButtonEdit();
            this.hasPsvFileCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.isMultishopCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.psvFileImportPathLabel = new DevExpress.XtraEditors.LabelControl();
            this.psvFileImportPathEdit = new VelriRia.BrowsableButtonEdit();
            this.multishopCodeListLabel = new DevExpress.XtraEditors.LabelControl();
            this.multishopCodeListTextBox = new DevExpress.XtraEditors.TextEdit();
            this.tablesGroupBox = new System.Windows.Forms.GroupBox();
            this.tablesGrid = new VelriRia.DTTablesGrid();
            ((System.ComponentModel.ISupportInitialize)(this.shopCodeTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shopNameTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eposCodeTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inboxPathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outboxPathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hasPsvFileCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.isMultishopCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.psvFileImportPathEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.multishopCodeListTextBox.Properties)).BeginInit();
            this.shopGroupBox.SuspendLayout();
            this.tablesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // shopLabel
            // 
            this.shopLabel.Location = new System.Drawing.Point(3, 6);
            this.shopLabel.Text = "Shop :";
            this.shopLabel.TabIndex = 0;
            this.shopLabel.Name = "shopLabel";
            // 
            // shopComboBox
            // 
            this.shopComboBox.Location = new System.Drawing.Point(50, 3);
            this.shopComboBox.Size = new System.Drawing.Size(200, 21);
            this.shopComboBox.TabIndex = 1;
            this.shopComboBox.Name = "shopComboBox";
            this.shopComboBox.SelectedIndexChanged += new System.EventHandler(this.shopComboBox_SelectedIndexChanged);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(260, 2);
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.Text = "Add";
            this.addButton.TabIndex = 2;
            this.addButton.Name = "addButton";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // cancelNewButton
            // 
            this.cancelNewButton.Location = new System.Drawing.Point(340, 2);
            this.cancelNewButton.Size = new System.Drawing.Size(75, 23);
            this.cancelNewButton.Text = "Cancel";
            this.cancelNewButton.Visible = false;
            this.cancelNewButton.TabIndex = 3;
            this.cancelNewButton.Name = "cancelNewButton";
            this.cancelNewButton.Click += new System.EventHandler(this.cancelNewButton_Click);
            // 
            // shopGroupBox
            // 
            this.shopGroupBox.Controls.Add(this.shopCodeLabel);
            this.shopGroupBox.Controls.Add(this.shopCodeTextBox);
            this.shopGroupBox.Controls.Add(this.shopNameLabel);
            this.shopGroupBox.Controls.Add(this.shopNameTextBox);
            this.shopGroupBox.Controls.Add(this.eposCodeLabel);
            this.shopGroupBox.Controls.Add(this.eposCodeTextBox);
            this.shopGroupBox.Controls.Add(this.inboxPathLabel);
            this.shopGroupBox.Controls.Add(this.inboxPathEdit);
            this.shopGroupBox.Controls.Add(this.outboxPathLabel);
            this.shopGroupBox.Controls.Add(this.outboxPathEdit);
            this.shopGroupBox.Controls.Add(this.hasPsvFileCheckEdit);
            this.shopGroupBox.Controls.Add(this.isMultishopCheckEdit);
            this.shopGroupBox.Controls.Add(this.psvFileImportPathLabel);
            this.shopGroupBox.Controls.Add(this.psvFileImportPathEdit);
            this.shopGroupBox.Controls.Add(this.multishopCodeListLabel);
            this.shopGroupBox.Controls.Add(this.multishopCodeListTextBox);
            this.shopGroupBox.Location = new System.Drawing.Point(3, 30);
            this.shopGroupBox.Size = new System.Drawing.Size(640, 235);
            this.shopGroupBox.Text = "Shop";
            this.shopGroupBox.TabStop = false;
            this.shopGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.shopGroupBox.TabIndex = 4;
            this.shopGroupBox.Name = "shopGroupBox";
            // 
            // shopCodeLabel
            // 
            this.shopCodeLabel.Location = new System.Drawing.Point(11, 22);
            this.shopCodeLabel.Text = "Shop Code :";
            this.shopCodeLabel.TabIndex = 5;
            this.shopCodeLabel.Name = "shopCodeLabel";
            // 
            // shopCodeTextBox
            // 
            this.shopCodeTextBox.Location = new System.Drawing.Point(11, 41);
            this.shopCodeTextBox.Size = new System.Drawing.Size(100, 20);
            this.shopCodeTextBox.TabIndex = 6;
            this.shopCodeTextBox.Name = "shopCodeTextBox";
            // 
            // shopNameLabel
            // 
            this.shopNameLabel.Location = new System.Drawing.Point(130, 22);
            this.shopNameLabel.Text = "Shop Name :";
            this.shopNameLabel.TabIndex = 7;
            this.shopNameLabel.Name = "shopNameLabel";
            // 
            // shopNameTextBox
            // 
            this.shopNameTextBox.Location = new System.Drawing.Point(130, 41);
            this.shopNameTextBox.Size = new System.Drawing.Size(250, 20);
            this.shopNameTextBox.TabIndex = 8;
            this.shopNameTextBox.Name = "shopNameTextBox";
            // 
            // eposCodeLabel
            // 
            this.eposCodeLabel.Location = new System.Drawing.Point(400, 22);
            this.eposCodeLabel.Text = "EPoS Code :";
            this.eposCodeLabel.TabIndex = 9;
            this.eposCodeLabel.Name = "eposCodeLabel";
            // 
            // eposCodeTextBox
            // 
            this.eposCodeTextBox.Location = new System.Drawing.Point(400, 41);
            this.eposCodeTextBox.Size = new System.Drawing.Size(120, 20);
            this.eposCodeTextBox.TabIndex = 10;
            this.eposCodeTextBox.Name = "eposCodeTextBox";
            // 
            // inboxPathLabel
            // 
            this.inboxPathLabel.Location = new System.Drawing.Point(11, 67);
            this.inboxPathLabel.Text = "Inbox Path :";
            this.inboxPathLabel.TabIndex = 11;
            this.inboxPathLabel.Name = "inboxPathLabel";
            // 
            // inboxPathEdit
            // 
            this.inboxPathEdit.Location = new System.Drawing.Point(11, 86);
            this.inboxPathEdit.Size = new System.Drawing.Size(470, 20);
            this.inboxPathEdit.TabIndex = 12;
            this.inboxPathEdit.Name = "inboxPathEdit";
            // 
            // outboxPathLabel
            // 
            this.outboxPathLabel.Location = new System.Drawing.Point(11, 112);
            this.outboxPathLabel.Text = "Outbox Path :";
            this.outboxPathLabel.TabIndex = 13;
            this.outboxPathLabel.Name = "outboxPathLabel";
            // 
            // outboxPathEdit
            // 
            this.outboxPathEdit.Location = new System.Drawing.Point(11, 131);
            this.outboxPathEdit.Size = new System.Drawing.Size(470, 20);
            this.outboxPathEdit.TabIndex = 14;
            this.outboxPathEdit.Name = "outboxPathEdit";
            // 
            // hasPsvFileCheckEdit
            // 
            this.hasPsvFileCheckEdit.Location = new System.Drawing.Point(11, 158);
            this.hasPsvFileCheckEdit.Properties.Caption = "Has PSV File";
            this.hasPsvFileCheckEdit.Size = new System.Drawing.Size(200, 19);
            this.hasPsvFileCheckEdit.TabIndex = 15;
            this.hasPsvFileCheckEdit.Name = "hasPsvFileCheckEdit";
            // 
            // isMultishopCheckEdit
            // 
            this.isMultishopCheckEdit.Location = new System.Drawing.Point(330, 158);
            this.isMultishopCheckEdit.Properties.Caption = "Is Multi-shop";
            this.isMultishopCheckEdit.Size = new System.Drawing.Size(200, 19);
            this.isMultishopCheckEdit.TabIndex = 16;
            this.isMultishopCheckEdit.Name = "isMultishopCheckEdit";
            // 
            // psvFileImportPathLabel
            // 
            this.psvFileImportPathLabel.Location = new System.Drawing.Point(11, 182);
            this.psvFileImportPathLabel.Text = "PSV File Import Path :";
            this.psvFileImportPathLabel.TabIndex = 17;
            this.psvFileImportPathLabel.Name = "psvFileImportPathLabel";
            // 
            // psvFileImportPathEdit
            // 
            this.psvFileImportPathEdit.Location = new System.Drawing.Point(11, 201);
            this.psvFileImportPathEdit.Size = new System.Drawing.Size(300, 20);
            this.psvFileImportPathEdit.TabIndex = 18;
            this.psvFileImportPathEdit.Name = "psvFileImportPathEdit";
            // 
            // multishopCodeListLabel
            // 
            this.multishopCodeListLabel.Location = new System.Drawing.Point(330, 182);
            this.multishopCodeListLabel.Text = "Multi-shop Code List :";
            this.multishopCodeListLabel.TabIndex = 19;
            this.multishopCodeListLabel.Name = "multishopCodeListLabel";
            // 
            // multishopCodeListTextBox
            // 
            this.multishopCodeListTextBox.Location = new System.Drawing.Point(330, 201);
            this.multishopCodeListTextBox.Size = new System.Drawing.Size(240, 20);
            this.multishopCodeListTextBox.TabIndex = 20;
            this.multishopCodeListTextBox.Name = "multishopCodeListTextBox";
            // 
            // tablesGroupBox
            // 
            this.tablesGroupBox.Controls.Add(this.tablesGrid);
            this.tablesGroupBox.Location = new System.Drawing.Point(3, 271);
            this.tablesGroupBox.Size = new System.Drawing.Size(640, 180);
            this.tablesGroupBox.Text = "Tables";
            this.tablesGroupBox.TabStop = false;
            this.tablesGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tablesGroupBox.TabIndex = 21;
            this.tablesGroupBox.Name = "tablesGroupBox";
            // 
            // tablesGrid
            // 
            this.tablesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablesGrid.TabIndex = 22;
            this.tablesGrid.Name = "tablesGrid";
            // 
            // ShopSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablesGroupBox);
            this.Controls.Add(this.shopGroupBox);
            this.Controls.Add(this.cancelNewButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.shopComboBox);
            this.Controls.Add(this.shopLabel);
            this.Name = "ShopSettingsControl";
            this.Size = new System.Drawing.Size(650, 460);
            ((System.ComponentModel.ISupportInitialize)(this.shopCodeTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shopNameTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eposCodeTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inboxPathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outboxPathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hasPsvFileCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.isMultishopCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.psvFileImportPathEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.multishopCodeListTextBox.Properties)).EndInit();
            this.shopGroupBox.ResumeLayout(false);
            this.shopGroupBox.PerformLayout();
            this.tablesGroupBox.ResumeLayout(false);
            this.tablesGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl shopLabel;
        private VelriRia.Controls.ShopComboBox shopComboBox;
        private DevExpress.XtraEditors.SimpleButton addButton;
        private DevExpress.XtraEditors.SimpleButton cancelNewButton;
        private System.Windows.Forms.GroupBox shopGroupBox;
        private DevExpress.XtraEditors.LabelControl shopCodeLabel;
        private DevExpress.XtraEditors.TextEdit shopCodeTextBox;
        private DevExpress.XtraEditors.LabelControl shopNameLabel;
        private DevExpress.XtraEditors.TextEdit shopNameTextBox;
        private DevExpress.XtraEditors.LabelControl eposCodeLabel;
        private DevExpress.XtraEditors.TextEdit eposCodeTextBox;
        private DevExpress.XtraEditors.LabelControl inboxPathLabel;
        private VelriRia.BrowsableButtonEdit inboxPathEdit;
        private DevExpress.XtraEditors.LabelControl outboxPathLabel;
        private VelriRia.BrowsableButtonEdit outboxPathEdit;
        private DevExpress.XtraEditors.CheckEdit hasPsvFileCheckEdit;
        private DevExpress.XtraEditors.CheckEdit isMultishopCheckEdit;
        private DevExpress.XtraEditors.LabelControl psvFileImportPathLabel;
        private VelriRia.BrowsableButtonEdit psvFileImportPathEdit;
        private DevExpress.XtraEditors.LabelControl multishopCodeListLabel;
        private DevExpress.XtraEditors.TextEdit multishopCodeListTextBox;
        private System.Windows.Forms.GroupBox tablesGroupBox;
        private VelriRia.DTTablesGrid tablesGrid;
    }
}
