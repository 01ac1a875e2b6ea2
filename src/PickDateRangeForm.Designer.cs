namespace VelriRia
{
    partial class PickDateRangeForm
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
            this.dateFromLabel = new DevExpress.XtraEditors.LabelControl();
            this.dateFromPicker = new System.Windows.Forms.DateTimePicker();
            this.dateToLabel = new DevExpress.XtraEditors.LabelControl();
            this.dateToPicker = new System.Windows.Forms.DateTimePicker();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // dateFromLabel
            // 
            this.dateFromLabel.Location = new System.Drawing.Point(12, 15);
            this.dateFromLabel.Text = "From :";
            this.dateFromLabel.TabIndex = 0;
            this.dateFromLabel.Name = "dateFromLabel";
            // 
            // dateFromPicker
            // 
            this.dateFromPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateFromPicker.Location = new System.Drawing.Point(12, 34);
            this.dateFromPicker.Size = new System.Drawing.Size(120, 20);
            this.dateFromPicker.TabIndex = 1;
            this.dateFromPicker.Name = "dateFromPicker";
            // 
            // dateToLabel
            // 
            this.dateToLabel.Location = new System.Drawing.Point(150, 15);
            this.dateToLabel.Text = "To :";
            this.dateToLabel.TabIndex = 2;
            this.dateToLabel.Name = "dateToLabel";
            // 
            // dateToPicker
            // 
            this.dateToPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateToPicker.Location = new System.Drawing.Point(150, 34);
            this.dateToPicker.Size = new System.Drawing.Size(120, 20);
            this.dateToPicker.TabIndex = 3;
            this.dateToPicker.Name = "dateToPicker";
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(114, 70);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.TabIndex = 4;
            this.okButton.Name = "okButton";
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(195, 70);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Name = "cancelButton";
            // 
            // PickDateRangeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.dateToPicker);
            this.Controls.Add(this.dateToLabel);
            this.Controls.Add(this.dateFromPicker);
            this.Controls.Add(this.dateFromLabel);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pick Date Range";
            this.Name = "PickDateRangeForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl dateFromLabel;
        private System.Windows.Forms.DateTimePicker dateFromPicker;
        private DevExpress.XtraEditors.LabelControl dateToLabel;
        private System.Windows.Forms.DateTimePicker dateToPicker;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
    }
}
