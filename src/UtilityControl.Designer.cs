namespace VelriRia
{
    partial class UtilityControl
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
            this.runProcessButton = new DevExpress.XtraEditors.SimpleButton();
            this.runCleanUpButton = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.edgePosGetFranchiseButton = new DevExpress.XtraEditors.SimpleButton();
            this.edgePosGetRetailButton = new DevExpress.XtraEditors.SimpleButton();
            this.edgePosInitButton = new DevExpress.XtraEditors.SimpleButton();
            this.rsGetFranchiseButton = new DevExpress.XtraEditors.SimpleButton();
            this.rsGetRetailButton = new DevExpress.XtraEditors.SimpleButton();
            this.rsInitButton = new DevExpress.XtraEditors.SimpleButton();
            this.cbeGetFranchiseButton = new DevExpress.XtraEditors.SimpleButton();
            this.cbeGetRetailButton = new DevExpress.XtraEditors.SimpleButton();
            this.cbeInitButton = new DevExpress.XtraEditors.SimpleButton();
            this.runRemoteCleanUpButton = new DevExpress.XtraEditors.SimpleButton();
            this.edgePosAPIDataViewButton = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // runProcessButton
            // 
            this.runProcessButton.Location = new System.Drawing.Point(6, 116);
            this.runProcessButton.Name = "runProcessButton";
            this.runProcessButton.Size = new System.Drawing.Size(161, 23);
            this.runProcessButton.TabIndex = 3;
            this.runProcessButton.Text = "Run Process Now";
            this.runProcessButton.Click += new System.EventHandler(this.runProcessButton_Click);
            // 
            // runCleanUpButton
            // 
            this.runCleanUpButton.Location = new System.Drawing.Point(6, 19);
            this.runCleanUpButton.Name = "runCleanUpButton";
            this.runCleanUpButton.Size = new System.Drawing.Size(161, 23);
            this.runCleanUpButton.TabIndex = 2;
            this.runCleanUpButton.Text = "Run Folder Clean Up";
            this.runCleanUpButton.Click += new System.EventHandler(this.runCleanUpButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.edgePosAPIDataViewButton);
            this.groupBox1.Controls.Add(this.edgePosGetFranchiseButton);
            this.groupBox1.Controls.Add(this.edgePosGetRetailButton);
            this.groupBox1.Controls.Add(this.edgePosInitButton);
            this.groupBox1.Controls.Add(this.rsGetFranchiseButton);
            this.groupBox1.Controls.Add(this.rsGetRetailButton);
            this.groupBox1.Controls.Add(this.rsInitButton);
            this.groupBox1.Controls.Add(this.cbeGetFranchiseButton);
            this.groupBox1.Controls.Add(this.cbeGetRetailButton);
            this.groupBox1.Controls.Add(this.cbeInitButton);
            this.groupBox1.Controls.Add(this.runRemoteCleanUpButton);
            this.groupBox1.Controls.Add(this.runCleanUpButton);
            this.groupBox1.Controls.Add(this.runProcessButton);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(629, 263);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // edgePosGetFranchiseButton
            // 
            this.edgePosGetFranchiseButton.Location = new System.Drawing.Point(476, 77);
            this.edgePosGetFranchiseButton.Name = "edgePosGetFranchiseButton";
            this.edgePosGetFranchiseButton.Size = new System.Drawing.Size(135, 23);
            this.edgePosGetFranchiseButton.TabIndex = 13;
            this.edgePosGetFranchiseButton.Text = "EdgePoS Get (Franchise)";
            this.edgePosGetFranchiseButton.Click += new System.EventHandler(this.edgePosGetFranchiseButton_Click);
            // 
            // edgePosGetRetailButton
            // 
            this.edgePosGetRetailButton.Location = new System.Drawing.Point(476, 48);
            this.edgePosGetRetailButton.Name = "edgePosGetRetailButton";
            this.edgePosGetRetailButton.Size = new System.Drawing.Size(135, 23);
            this.edgePosGetRetailButton.TabIndex = 12;
            this.edgePosGetRetailButton.Text = "EdgePoS Get (Retail)";
            this.edgePosGetRetailButton.Click += new System.EventHandler(this.edgePosGetRetailButton_Click);
            // 
            // edgePosInitButton
            // 
            this.edgePosInitButton.Location = new System.Drawing.Point(476, 19);
            this.edgePosInitButton.Name = "edgePosInitButton";
            this.edgePosInitButton.Size = new System.Drawing.Size(135, 23);
            this.edgePosInitButton.TabIndex = 11;
            this.edgePosInitButton.Text = "EdgePoS Init";
            this.edgePosInitButton.Click += new System.EventHandler(this.edgePosInitButton_Click);
            // 
            // rsGetFranchiseButton
            // 
            this.rsGetFranchiseButton.Location = new System.Drawing.Point(335, 77);
            this.rsGetFranchiseButton.Name = "rsGetFranchiseButton";
            this.rsGetFranchiseButton.Size = new System.Drawing.Size(135, 23);
            this.rsGetFranchiseButton.TabIndex = 10;
            this.rsGetFranchiseButton.Text = "RS Get (Franchise)";
            this.rsGetFranchiseButton.Click += new System.EventHandler(this.rsGetFranchiseButton_Click);
            // 
            // rsGetRetailButton
            // 
            this.rsGetRetailButton.Location = new System.Drawing.Point(335, 48);
            this.rsGetRetailButton.Name = "rsGetRetailButton";
            this.rsGetRetailButton.Size = new System.Drawing.Size(135, 23);
            this.rsGetRetailButton.TabIndex = 9;
            this.rsGetRetailButton.Text = "RS Get (Retail)";
            this.rsGetRetailButton.Click += new System.EventHandler(this.rsGetRetailButton_Click);
            // 
            // rsInitButton
            // 
            this.rsInitButton.Location = new System.Drawing.Point(335, 19);
            this.rsInitButton.Name = "rsInitButton";
            this.rsInitButton.Size = new System.Drawing.Size(135, 23);
            this.rsInitButton.TabIndex = 8;
            this.rsInitButton.Text = "RS Init";
            this.rsInitButton.Click += new System.EventHandler(this.rsInitButton_Click);
            // 
            // cbeGetFranchiseButton
            // 
            this.cbeGetFranchiseButton.Location = new System.Drawing.Point(194, 77);
            this.cbeGetFranchiseButton.Name = "cbeGetFranchiseButton";
            this.cbeGetFranchiseButton.Size = new System.Drawing.Size(135, 23);
            this.cbeGetFranchiseButton.TabIndex = 7;
            this.cbeGetFranchiseButton.Text = "CBE Get (Franchise)";
            this.cbeGetFranchiseButton.Click += new System.EventHandler(this.cbeGetFranchiseButton_Click);
            // 
            // cbeGetRetailButton
            // 
            this.cbeGetRetailButton.Location = new System.Drawing.Point(194, 48);
            this.cbeGetRetailButton.Name = "cbeGetRetailButton";
            this.cbeGetRetailButton.Size = new System.Drawing.Size(135, 23);
            this.cbeGetRetailButton.TabIndex = 6;
            this.cbeGetRetailButton.Text = "CBE Get (Retail)";
            this.cbeGetRetailButton.Click += new System.EventHandler(this.cbeGetRetailButton_Click);
            // 
            // cbeInitButton
            // 
            this.cbeInitButton.Location = new System.Drawing.Point(194, 19);
            this.cbeInitButton.Name = "cbeInitButton";
            this.cbeInitButton.Size = new System.Drawing.Size(135, 23);
            this.cbeInitButton.TabIndex = 5;
            this.cbeInitButton.Text = "CBE Init";
            this.cbeInitButton.Click += new System.EventHandler(this.cbeInitButton_Click);
            // 
            // runRemoteCleanUpButton
            // 
            this.runRemoteCleanUpButton.Location = new System.Drawing.Point(6, 48);
            this.runRemoteCleanUpButton.Name = "runRemoteCleanUpButton";
            this.runRemoteCleanUpButton.Size = new System.Drawing.Size(161, 23);
            this.runRemoteCleanUpButton.TabIndex = 4;
            this.runRemoteCleanUpButton.Text = "Delete Old Remote Log Files";
            this.runRemoteCleanUpButton.Click += new System.EventHandler(this.runRemoteCleanUpButton_Click);
            // 
            // edgePosAPIDataViewButton
            // 
            this.edgePosAPIDataViewButton.Location = new System.Drawing.Point(476, 116);
            this.edgePosAPIDataViewButton.Name = "edgePosAPIDataViewButton";
            this.edgePosAPIDataViewButton.Size = new System.Drawing.Size(135, 23);
            this.edgePosAPIDataViewButton.TabIndex = 14;
            this.edgePosAPIDataViewButton.Text = "EdgePoS API Data View";
            this.edgePosAPIDataViewButton.Click += new System.EventHandler(this.edgePosAPIDataViewButton_Click);
            // 
            // UtilityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "UtilityControl";
            this.Size = new System.Drawing.Size(632, 269);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton runProcessButton;
        private DevExpress.XtraEditors.SimpleButton runCleanUpButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.SimpleButton runRemoteCleanUpButton;
        private DevExpress.XtraEditors.SimpleButton cbeGetFranchiseButton;
        private DevExpress.XtraEditors.SimpleButton cbeGetRetailButton;
        private DevExpress.XtraEditors.SimpleButton cbeInitButton;
        private DevExpress.XtraEditors.SimpleButton rsGetFranchiseButton;
        private DevExpress.XtraEditors.SimpleButton rsGetRetailButton;
        private DevExpress.XtraEditors.SimpleButton rsInitButton;
        private DevExpress.XtraEditors.SimpleButton edgePosGetFranchiseButton;
        private DevExpress.XtraEditors.SimpleButton edgePosGetRetailButton;
        private DevExpress.XtraEditors.SimpleButton edgePosInitButton;
        private DevExpress.XtraEditors.SimpleButton edgePosAPIDataViewButton;
    }
}
