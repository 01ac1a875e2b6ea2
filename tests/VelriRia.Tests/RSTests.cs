using System;
using System.IO;
using Xunit;

namespace VelriRia.Tests
{
    public class RSTests
    {
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);
        private static readonly string MariaDbPort = Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3307";

        /// <summary>
        /// A catalog with an RS shop of its own in the back-office database: sales two days ago (already got), the day
        /// before yesterday in the archive only, yesterday in the journal; purchases yesterday.
        /// </summary>
        private static string RsShop(bool odbc, out string shop, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            shop = "R" + Guid.NewGuid().ToString("N").Substring(0, 5);
            var id = new Random().Next(1000000, 2000000000);
            Run.Execute(catalog, string.Format("insert into RSGetConfig (SiteID, RetailStartDate, FranchiseStartDate, IsLocal, SplitTenders, RSODBCConnString, " +
                "RSODBCScriptFilesPath, GetDelayInDays) values ('{0}', '{1:yyyy-MM-dd}', '{1:yyyy-MM-dd}', 0, 0, '{2}', '{3}', 0)", shop, Day.AddDays(-2),
                odbc ? "Driver={MariaDB Unicode};Server=127.0.0.1;Port=" + MariaDbPort + ";Database=RS;User=velriria;Password=velriria;Option=67108864" : "",
                Path.Combine(folder, "_rs_odbc_scripts")));
            Run.Execute(catalog, string.Format("insert into RSGetLog (GetSiteID, GetDate, GetModule, GetReference, GetResponse, GetSuccess) " +
                "values ('{0}', '{1:yyyy-MM-dd}', 'Retail', '1 records exported', 'Success', 1)", shop, Day.AddDays(-2)));
            foreach (var sql in new[]
            {
                "insert into [RS].[dbo].[department] values ('{0}', '1', 'Drinks'), ('{0}', '2', 'Snacks')",
                "insert into [RS].[dbo].[sub_department] values ('{0}', '1', '11', 'Soft drinks'), ('{0}', '2', '21', 'Crisps')",
                "insert into [RS].[dbo].[tax] values ('{0}', 1, 23, 'Standard'), ('{0}', 2, 13.5, 'Reduced')",
                "insert into [RS].[dbo].[trans_type] values ('{0}', 1, 'Sales'), ('{0}', 5, 'Cash')",
                "insert into [RS].[dbo].[account] values ('{0}', 0, 'C1', 'Club', 'Street', 'Town', 'Ann', '012', 'A#1'), ('{0}', 1, 'S1', 'Drinks Ltd', '', '', '', '', 'B#1')",
                "insert into [RS].[dbo].[product] values ('{0}', 'S1', 'D1', '5000111000011', 'Cola', '1', '11')",
                "insert into [RS].[dbo].[till_journal] values ('{0}', '{1:yyyy-MM-dd} 10:00', 1, 1, 'T1', 'Cola', '', '1', '11', 1, 2.46, 0.46), " +
                    "('{0}', '{1:yyyy-MM-dd} 10:00', 1, 5, 'T1', 'Cash', '', '', '', 2, 2.46, 0), ('{0}', '{3:yyyy-MM-dd} 10:00', 1, 1, 'T8', 'Cola', '', '1', '11', 1, 9, 1)",
                "insert into [RS].[dbo].[till_journal_archive] values ('{0}', '{2:yyyy-MM-dd} 10:00', 1, 1, 'T0', 'Crisps', 'C1', '2', '21', 2, 1.14, 0.14)",
                "insert into [RS].[dbo].[purchase] values ({4}, '{0}', 'PO', 'S1', 'PO-5', 'DN-5', '{1:yyyy-MM-dd}', 10, 2.3, 12.3), " +
                    "({4} + 1, '{0}', 'CRN', 'S1', 'CR-5', '', '{1:yyyy-MM-dd}', 5, 1.15, 6.15)",
                "insert into [RS].[dbo].[purchase_line] values ({4}, 1, 'D1', '5000111000011', 'Cola', '1', '11', 24, 24, 0.4167, 10, 2.3, 12.3, 23), " +
                    "({4} + 1, 1, 'D1', '5000111000011', 'Cola', '1', '11', 12, 12, 0.4167, 5, 1.15, 6.15, 23)",
            })
                Run.Execute(catalog, string.Format(sql, shop, Day, Day.AddDays(-1), Day.AddDays(-2), id));
            return catalog;
        }

        private static void AssertDaysMoved(string catalog, string shop)
        {
            var where = string.Format(" where ShopCode = '{0}'", shop);
            Assert.Equal("1 11 Soft drinks|2 21 Crisps", Run.Rows(catalog, "select d.Code, s.Code, s.Name from Department d join SubDepartment s " +
                "on s.DepartmentID = d.DepartmentID" + where.Replace("ShopCode", "d.ShopCode") + " order by s.Code"));
            Assert.Equal("1 23 Standard|2 13.5 Reduced", Run.Rows(catalog, "select Code, Rate, Name from TaxRate" + where + " order by Code"));
            Assert.Equal("1 Sales|5 Cash", Run.Rows(catalog, "select Code, Name from TransactionType" + where + " order by Code"));
            Assert.Equal("0 C1 Club A#1|1 S1 Drinks Ltd B#1", Run.Rows(catalog, "select AccountLedgerID, AccountReference, AccountName, VALVIDORAccountNumber " +
                "from TraderAccount" + where + " order by AccountLedgerID"));
            Assert.Equal("S1 D1 5000111000011 1 11", Run.Rows(catalog, "select SupplierCode, ItemCode, ItemBarCode, DepartmentCode, SubDepartmentCode from StockItem" + where));
            Assert.Equal(string.Format("{1:yyyy-MM-dd} 1 1 T0 Crisps C1 2 21 1.14 0.14 2|{0:yyyy-MM-dd} 1 1 T1 Cola  1 11 2.46 0.46 1|{0:yyyy-MM-dd} 1 5 T1 Cash    2.46 0 2",
                Day, Day.AddDays(-1)), Run.Rows(catalog, "select TransactionDate, ShopTillNo, TransactionCode, TransactionReference, TransactionSecondReference, " +
                "isnull(CustomerAccountNumber, ''), isnull(Department, ''), isnull(SubDepartment, ''), GoodsValue, TaxValue, TaxCode from [Transaction]" + where +
                " order by TransactionDate, TransactionCode"));
            Assert.Equal(string.Format("PO-5 2 DN-5 {0:yyyy-MM-dd} 12.3 1 24 12.3", Day), Run.Rows(catalog, "select h.OrderReturnNumber, h.DocumentTypeID, " +
                "h.DeliveryDocumentNumber, h.OrderReturnDate, h.TotalGrossValue, l.LineNumber, l.LineQuantity, l.LineGrossValue from PurchaseOrderReturn h " +
                "join PurchaseOrderReturnLine l on l.PurchaseOrderReturnID = h.PurchaseOrderReturnID" + where.Replace("ShopCode", "h.ShopCode")));
            Assert.Equal(string.Format("CR-5 1 {0:yyyy-MM-dd} 6.15 1 12 6.15", Day), Run.Rows(catalog, "select h.DocumentNumber, h.DocumentTypeID, h.DocumentDate, " +
                "h.TotalGrossValue, l.LineNumber, l.LineQuantity, l.LineGrossValue from PurchaseInvoiceCredit h join PurchaseInvoiceCreditLine l " +
                "on l.PurchaseInvoiceCreditID = h.PurchaseInvoiceCreditID" + where.Replace("ShopCode", "h.ShopCode")));
            Assert.Equal(string.Format("Retail {0:yyyy-MM-dd} Static Data True|Franchise {0:yyyy-MM-dd} Static Data True|Retail {1:yyyy-MM-dd} 1 records exported True|" +
                "Retail {2:yyyy-MM-dd} 2 records exported True|Franchise {2:yyyy-MM-dd} 2 records exported True", DateTime.Today, Day.AddDays(-1), Day),
                Run.Rows(catalog, string.Format("select GetModule, GetDate, GetReference, GetSuccess from RSGetLog where GetSiteID = '{0}' and GetDate <> '{1:yyyy-MM-dd}' " +
                "order by RSGetLogID", shop, Day.AddDays(-2))));
        }

        [Fact]
        public void SqlModeSilentRunMovesTheStaticDataAndTheDaysNotYetGot()
        {
            string shop, folder;
            var catalog = RsShop(false, out shop, out folder);
            var installation = Run.Install(catalog);

            var result = Run.Program(installation, "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            AssertDaysMoved(catalog, shop);
            Assert.Equal(1, Run.Program(installation, "/s", "get=20200101;mod=rc;shop=" + shop).ExitCode);
        }

        [Fact]
        public void OdbcModeSilentRunMovesTheStaticDataAndTheDaysNotYetGotWithTheArchiveFallback()
        {
            string shop, folder;
            var catalog = RsShop(true, out shop, out folder);

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            AssertDaysMoved(catalog, shop);

            Run.Execute(catalog, string.Format("delete from [RS].[dbo].[account] where shop_code = '{0}'", shop));
            Run.Connect(catalog);
            Dialogs.ClickUtils("rsInitButton");
            Assert.Equal(0, Run.Scalar(catalog, string.Format("select count(*) from TraderAccount where ShopCode = '{0}'", shop)));
        }

        [Fact]
        public void ConsoleButtonsInitialiseAndGetTheChosenDays()
        {
            string shop, folder;
            var catalog = RsShop(false, out shop, out folder);
            Run.Connect(catalog);

            Dialogs.ClickUtils("rsInitButton", "rsGetRetailButton", "rsGetFranchiseButton");

            Assert.Equal(2, Run.Scalar(catalog, string.Format("select count(*) from TaxRate where ShopCode = '{0}'", shop)));
            Assert.Equal(2, Run.Scalar(catalog, string.Format("select count(*) from [Transaction] where ShopCode = '{0}'", shop)));
            Assert.Equal(1, Run.Scalar(catalog, string.Format("select count(*) from PurchaseInvoiceCredit where ShopCode = '{0}'", shop)));
        }
    }
}
