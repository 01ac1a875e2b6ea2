/*
 * Drives ConsoleForm in-process as a user would, through the Dialogs helpers, and checks what its
 * pages write to or read from a new catalog. Each test connects with Run.Connect before creating
 * the form and calls InitializeForm and Show before looking up controls. Dialogs.Answer wraps each
 * click that may open modal dialogs and answers them with Yes unless a callback sets a result. The
 * tests cover saving settings and a shop and cancelling an edit, refusing a shop with no code, the
 * folder clean-up on the Utils page, and the test mail.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VelriRia.Data;
using Xunit;

namespace VelriRia.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void SettingsAndAShopSavedThroughThePagesAreReadBack()
        {
            // No Run.Configure here: every setting comes from the setup page.
            var connectionString = Run.NewCatalog();
            Run.Connect(connectionString);
            var folder = Run.TempFolder();
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();

                var setup = Dialogs.Find<SetupControl>(form);
                // The index of HeadOffice; the read-back below expects AppEnviornment 0.
                Dialogs.Find<ComboBoxEdit>(setup, "appEnvironmentComboBox").SelectedIndex = (int)ApplicationEnvironmentEnum.HeadOffice;
                Dialogs.Find<TextEdit>(setup, "headOfficeNameTextBox").EditValue = "Head Office";
                Dialogs.Find<TextEdit>(setup, "logPathEdit").EditValue = Path.Combine(folder, "log");
                Dialogs.Find<TextEdit>(setup, "archivePathEdit").EditValue = Path.Combine(folder, "archive");
                Dialogs.Find<TextEdit>(setup, "errorPathEdit").EditValue = Path.Combine(folder, "error");
                Dialogs.Find<TextEdit>(setup, "deleteLogTextBox").EditValue = "30";
                Dialogs.Find<TextEdit>(setup, "accountIDTextBox").EditValue = "ACC1";
                Dialogs.Find<TextEdit>(setup, "remoteURLTextBox").EditValue = "ftp://127.0.0.1:2121";
                Dialogs.Find<TextEdit>(setup, "userNameTextBox").EditValue = "ftpuser";
                // Save may open confirmations. Answer closes each with Yes so that the click
                // returns.
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "saveButton").PerformClick());

                Dialogs.ClickLink(form, "Shop Settings");
                var shops = Dialogs.Find<ShopSettingsControl>(form);
                Dialogs.Find<Button>(shops, "addButton").PerformClick();
                Dialogs.Find<TextEdit>(shops, "shopCodeTextBox").EditValue = "S001";
                Dialogs.Find<TextEdit>(shops, "shopNameTextBox").EditValue = "First Shop";
                Dialogs.Find<TextEdit>(shops, "inboxPathEdit").EditValue = Path.Combine(folder, "in");
                Dialogs.Find<TextEdit>(shops, "outboxPathEdit").EditValue = Path.Combine(folder, "out");
                var tables = Dialogs.Find<DataGridView>(shops);
                // The grid lists one row per table; only Sales Transactions is switched on.
                var transactionRow = tables.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells["TableDescription"].Value, "Sales Transactions"));
                transactionRow.Cells["IsActive"].Value = true;
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "saveButton").PerformClick());
            }

            Assert.Equal("Head Office", Run.Scalar(connectionString, "select HeadOfficeName from DALLARASetting"));
            Assert.Equal(0, Run.Scalar(connectionString, "select AppEnviornment from DALLARASetting"));
            Assert.Equal(30, Run.Scalar(connectionString, "select DeleteLogOlderThan from DALLARASetting"));
            Assert.Equal("ACC1", Run.Scalar(connectionString, "select AccountID from FTPAccount"));
            Assert.True(Directory.Exists(Path.Combine(folder, "archive")));
            Assert.Equal("First Shop", Run.Scalar(connectionString, "select ShopName from DALLARAShop where ShopCode = 'S001'"));
            // Switching the Transaction table on through IsActive is expected to set AllowImport
            // as well.
            Assert.Equal(true, Run.Scalar(connectionString, "select t.IsActive from DALLARAShopTable t, DALLARATable d where t.DALLARATableID = d.DALLARATableID and d.TableName = 'Transaction'"));
            Assert.Equal(true, Run.Scalar(connectionString, "select t.AllowImport from DALLARAShopTable t, DALLARATable d where t.DALLARATableID = d.DALLARATableID and d.TableName = 'Transaction'"));
            // Eight shop table rows for the one shop.
            Assert.Equal(8, Run.Scalar(connectionString, "select count(*) from DALLARAShopTable"));

            // A new connection and a new form, so the shop code comes from the database and not
            // from the first form.
            Run.Connect(connectionString);
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Shop Settings");
                var shops = Dialogs.Find<ShopSettingsControl>(form);
                Assert.Equal("S001", Dialogs.Find<TextEdit>(shops, "shopCodeTextBox").EditValue);
                Dialogs.Find<TextEdit>(shops, "shopNameTextBox").EditValue = "Not saved";

                // Cancelling with an unsaved name opens exactly one dialog. Answered Yes, it hides
                // the form and drops the change.
                var dialogs = Dialogs.Answer(() => Dialogs.Find<Button>(form, "cancelButton").PerformClick());

                Assert.Single(dialogs);
                Assert.False(form.Visible);
            }
            Assert.Equal("First Shop", Run.Scalar(connectionString, "select ShopName from DALLARAShop"));
        }
    
        [Fact]
        public void ShopWithAnEmptyCodeIsRefusedWithItsMessage()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.Connect(connectionString);
            var shown = 0;
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Shop Settings");
                var shops = Dialogs.Find<ShopSettingsControl>(form);
                Dialogs.Find<Button>(shops, "addButton").PerformClick();
                Dialogs.Find<TextEdit>(shops, "shopNameTextBox").EditValue = "No Code";
                Dialogs.Find<TextEdit>(shops, "inboxPathEdit").EditValue = Path.Combine(folder, "in");
                Dialogs.Find<TextEdit>(shops, "outboxPathEdit").EditValue = Path.Combine(folder, "out");

                // The callback reads the viewer while it is open; shown counts its rows for Shop
                // Code.
                var dialogs = Dialogs.Answer(() => Dialogs.Find<Button>(form, "saveButton").PerformClick(), dialog =>
                {
                    var viewer = dialog as Advent.Windows.Forms.DataViewerForm;
                    if (viewer != null)
                        shown = Dialogs.Find<DataGridView>(viewer).Rows.Cast<DataGridViewRow>().Count(r => Equals(r.Cells["SettingName"].Value, "Shop Code"));
                });

                Assert.Contains("DataViewerForm", dialogs);
            }

            Assert.Equal(1, shown);
            // The section title is "Shop: " followed by the empty code.
            var error = Program.gDBContext.ValidationErrors.Single();
            Assert.Equal("Shop: ", error.SettingSectionTitle);
            Assert.Equal(Properties.Resources.ErrorMessage_EmptyValue, error.Message);
            Assert.Equal(0, Run.Scalar(connectionString, "select count(*) from DALLARAShop"));

            // A shop added straight to the context without OutboxPath must also fail
            // SaveDataContext and name Outbox Path.
            Program.gDBContext.DALLARAShops.InsertOnSubmit(new DALLARAShop { ShopCode = "S2", ShopName = "No Outbox", InboxPath = Path.Combine(folder, "in") });
            Assert.False(Program.gDBContext.SaveDataContext());
            Assert.Contains(Program.gDBContext.ValidationErrors.Cast<ValidationError>(), e => e.SettingName == "Outbox Path");
        }

        [Fact]
        public void FolderCleanUpDeletesOnlyTheLogsAndArchivesPastTheirLimits()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.HeadOffice);
            // Logs older than 2 days and archives older than 5 are due for deletion.
            Run.Execute(connectionString, "update DALLARASetting set DeleteLogOlderThan = 2, DeleteArchivesOlderThan = 5");
            var files = new[] { "log/old.xml", "log/new.xml", "archive/old.xml", "archive/new.xml", "archive/old.csv" };
            // Ages in days. log/old (3) and archive/old.xml (6) pass their limits. log/new (2) and
            // archive/new (5) sit exactly on their limits and must stay. archive/old.csv (9) is
            // also expected to stay.
            var ages = new[] { 3, 2, 6, 5, 9 };
            for (int i = 0; i < files.Length; i++)
            {
                var path = Path.Combine(folder, files[i]);
                // WriteAllText creates no folder, so the log and archive subfolders must already
                // exist after Run.Configure.
                File.WriteAllText(path, "<x/>");
                File.SetLastWriteTime(path, DateTime.Now.AddDays(-ages[i]));
            }
            Run.Connect(connectionString);

            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Utils");
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "runCleanUpButton").PerformClick());
            }

            // The survivors are compared in sorted order.
            Assert.Equal(new[] { "archive/new.xml", "archive/old.csv", "log/new.xml" },
                files.Where(f => File.Exists(Path.Combine(folder, f))).OrderBy(f => f).ToArray());
        }

        [Fact]
        public void TestMailReachesTheMailServer()
        {
            var connectionString = Run.NewCatalog();
            Run.Configure(connectionString, Run.TempFolder(), ApplicationEnvironmentEnum.HeadOffice);
            // The password is stored encrypted with DataProtectionService. Mail goes to localhost
            // on Run.SmtpPort.
            Run.Execute(connectionString, string.Format("update DALLARASetting set EnableErrorReporting = 1, SMTPServer = 'localhost', SMTPPort = {0}, " +
                "MailAddress = 'shop@example.com', MailUserName = 'velriria', MailPassword = '{1}'", Run.SmtpPort, new Advent.Security.DataProtectionService().EncryptConnectionString("velriria")));
            Run.Connect(connectionString);
            var mailbox = Path.Combine(Run.StandIns, "mail", "new");
            // A snapshot of the mailbox, so that only the mail sent by this test is read.
            var before = Directory.GetFiles(mailbox);

            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Error Reporting");
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "simpleButton1").PerformClick());
            }

            // Single fails if the click sent no mail or more than one.
            var mail = File.ReadAllText(Directory.GetFiles(mailbox).Except(before).Single());
            Assert.Contains("Subject: VelriRia Error Report - Test Mail", mail);
            Assert.Contains("From: shop@example.com", mail);
        }
    }
}
