/*
 * A dialog that edits a SQL Server connection string through four text boxes. The constructor adds
 * no controls, so InitializeForm must be called before the form is shown. Setting ConnectionString
 * splits a string into the boxes, and getting it builds a new string from them. The OK and Cancel
 * buttons close a modal showing with their own DialogResult.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Advent.Windows.Forms
{
    /// <summary>
    /// Asks the user for the SQL Server, database and login that the application connects to.
    /// </summary>
    public class SqlServerConnectionForm : BaseForm
    {
        private readonly TextBox _serverTextBox = new TextBox();
        private readonly TextBox _databaseTextBox = new TextBox();
        private readonly TextBox _userTextBox = new TextBox();
        private readonly TextBox _passwordTextBox = new TextBox { PasswordChar = '*' };
        private readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public void InitializeForm()
        {
            Text = string.Format("{0} - SQL Server Connection", Application.ProductName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 230);

            // Each field takes 50 pixels, with the label at the top and the box 18 pixels below
            // it, so the last box starts at 178, above the buttons at 200.
            AddField("Server :", _serverTextBox, 10);
            AddField("Database :", _databaseTextBox, 60);
            AddField("User Name :", _userTextBox, 110);
            AddField("Password :", _passwordTextBox, 160);

            _okButton.Location = new Point(150, 200);
            _cancelButton.Location = new Point(235, 200);
            _okButton.Name = "okButton";
            _cancelButton.Name = "cancelButton";
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
        }

        public string ConnectionString
        {
            get
            {
                // Server, database and user are trimmed, while the password is kept exactly as
                // typed, spaces included.
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = _serverTextBox.Text.Trim(),
                    InitialCatalog = _databaseTextBox.Text.Trim(),
                    UserID = _userTextBox.Text.Trim(),
                    Password = _passwordTextBox.Text
                };
                // An empty user name selects Windows authentication; otherwise the typed user and
                // password are used as a SQL Server login.
                builder.IntegratedSecurity = builder.UserID.Length == 0;
                return builder.ConnectionString;
            }
            set
            {
                // A null value is treated as an empty string, which clears all four boxes. A
                // string with an unknown keyword makes the builder throw ArgumentException, and
                // the boxes are left unchanged.
                var builder = new SqlConnectionStringBuilder(value ?? string.Empty);
                _serverTextBox.Text = builder.DataSource;
                _databaseTextBox.Text = builder.InitialCatalog;
                _userTextBox.Text = builder.UserID;
                _passwordTextBox.Text = builder.Password;
            }
        }

        private void AddField(string caption, TextBox textBox, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, top), AutoSize = true });
            textBox.Location = new Point(10, top + 18);
            textBox.Width = 300;
            // The control name is the caption without spaces or colons; for example, "User Name :"
            // gives "UserNameTextBox".
            textBox.Name = caption.Replace(" ", string.Empty).Replace(":", string.Empty) + "TextBox";
            Controls.Add(textBox);
        }
    }
}
