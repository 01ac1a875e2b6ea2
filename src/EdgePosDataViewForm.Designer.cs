namespace VelriRia
{
    partial class EdgePosDataViewForm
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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.configLabel = new DevExpress.XtraEditors.LabelControl();
            this.configComboBox = new System.Windows.Forms.ComboBox();
            this.tableNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.tableNameTextBox = new DevExpress.XtraEditors.TextEdit();
            this.queryStringLabel = new DevExpress.XtraEditors.LabelControl();
            this.queryStringTextBox = new DevExpress.XtraEditors.TextEdit();
            this.viewButton = new DevExpress.XtraEditors.SimpleButton();
            this.closeButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.tableNameTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.queryStringTextBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // configLabel
            // 
            this.configLabel.Location = new System.Drawing.Point(12, 15);
            this.configLabel.Text = "Shop :";
            this.configLabel.TabIndex = 0;
            this.configLabel.Name = "configLabel";
            // 
            // configComboBox
            // 
            this.configComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.configComboBox.Location = new System.Drawing.Point(12, 34);
            this.configComboBox.Size = new System.Drawing.Size(150, 21);
            this.configComboBox.TabIndex = 1;
            this.configComboBox.Name = "configComboBox";
            // 
            // tableNameLabel
            // 
            this.tableNameLabel.Location = new System.Drawing.Point(180, 15);
            this.tableNameLabel.Text = "Table Name :";
            this.tableNameLabel.TabIndex = 2;
            this.tableNameLabel.Name = "tableNameLabel";
            // 
            // tableNameTextBox
            // 
            this.tableNameTextBox.Location = new System.Drawing.Point(180, 34);
            this.tableNameTextBox.Size = new System.Drawing.Size(150, 20);
            this.tableNameTextBox.TabIndex = 3;
            this.tableNameTextBox.Name = "tableNameTextBox";
            // 
            // queryStringLabel
            // 
            this.queryStringLabel.Location = new System.Drawing.Point(12, 65);
            this.queryStringLabel.Text = "Query String :";
            this.queryStringLabel.TabIndex = 4;
            this.queryStringLabel.Name = "queryStringLabel";
            // 
            // queryStringTextBox
            // 
            this.queryStringTextBox.Location = new System.Drawing.Point(12, 84);
            this.queryStringTextBox.Size = new System.Drawing.Size(400, 20);
            this.queryStringTextBox.TabIndex = 5;
            this.queryStringTextBox.Name = "queryStringTextBox";
            // 
            // viewButton
            // 
            this.viewButton.Location = new System.Drawing.Point(256, 120);
            this.viewButton.Size = new System.Drawing.Size(75, 23);
            this.viewButton.Text = "View";
            this.viewButton.TabIndex = 6;
            this.viewButton.Name = "viewButton";
            this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(337, 120);
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.Text = "Close";
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.TabIndex = 7;
            this.closeButton.Name = "closeButton";
            // 
            // EdgePosDataViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 155);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.viewButton);
            this.Controls.Add(this.queryStringTextBox);
            this.Controls.Add(this.queryStringLabel);
            this.Controls.Add(this.tableNameTextBox);
            this.Controls.Add(this.tableNameLabel);
            this.Controls.Add(this.configComboBox);
            this.Controls.Add(this.configLabel);
            this.AcceptButton = this.viewButton;
            this.CancelButton = this.closeButton;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EdgePoS API Data View";
            this.Name = "EdgePosDataViewForm";
            ((System.ComponentModel.ISupportInitialize)(this.tableNameTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.queryStringTextBox.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl configLabel;
        private System.Windows.Forms.ComboBox configComboBox;
        private DevExpress.XtraEditors.LabelControl tableNameLabel;
        private DevExpress.XtraEditors.TextEdit tableNameTextBox;
        private DevExpress.XtraEditors.LabelControl queryStringLabel;
        private DevExpress.XtraEditors.TextEdit queryStringTextBox;
        private DevExpress.XtraEditors.SimpleButton viewButton;
        private DevExpress.XtraEditors.SimpleButton closeButton;
    }
}
