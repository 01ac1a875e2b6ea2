/*
 * Integration tests that seed a CBE back-office database with one site's reference data, sales
 * journal and deliveries, then run the installed program silently or press its console buttons,
 * and read the results back from the catalog. CbeSite builds the catalog and seeds the site,
 * Deliveries adds delivery documents, and Log reads the site's CBEGetLog rows in insert order.
 * Each test makes a fresh site ID and every query filters on it. Expected strings put '|' between
 * rows and spaces between columns.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VelriRia.Tests
{
    public class EPoSTests
    {
        /// <summary>
        /// Midnight of yesterday. Sales and deliveries are seeded on this day, and the asserted log
        /// rows show a default silent run exporting it.
        /// </summary>
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);

        /// <summary>
        /// A catalog with a CBE site of its own in the back-office database, configured from the given day.
        /// </summary>
        private static string CbeSite(DateTime start, out string site, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            // "C" plus five hex digits of a new GUID, so each test's rows in the [CBE] tables and
            // in the catalog can be picked out by it.
            site = "C" + Guid.NewGuid().ToString("N").Substring(0, 5);
            // Retail and franchise start dates both take the start argument, and IsLocal and every
            // split and fast-pay flag are zero.
            Run.Execute(catalog, string.Format("insert into CBEGetConfig (SiteID, RetailStartDate, FranchiseStartDate, IsLocal, SplitTenders, GetFastPayReceipts, " +
                "FastPayTillNo, FastPayTransactionCode, FastPaySplitByTender) values ('{0}', '{1:yyyy-MM-dd}', '{1:yyyy-MM-dd}', 0, 0, 0, 0, 0, 0)", site, start));
            // {1} is Day and {2} the day before it. The journal has three rows on Day (two at
            // 09:00 for R1, one at 23:59 for R2 with customer C100) and an R0 row a day earlier,
            // which the tests expect never to be taken.
            foreach (var sql in new[]
            {
                "insert into [CBE].[dbo].[Dept] values ('{0}', '10', 'Grocery'), ('{0}', '20', 'Tobacco')",
                "insert into [CBE].[dbo].[SubDept] values ('{0}', '10', '101', 'Tins'), ('{0}', '10', '102', 'Bread'), ('{0}', '20', '201', 'Cigarettes')",
                "insert into [CBE].[dbo].[Vat] values ('{0}', 1, 23, 'Standard 23%'), ('{0}', 2, 0, 'Zero')",
                "insert into [CBE].[dbo].[TillType] values ('{0}', 1, 'Sales'), ('{0}', 5, 'Cash')",
                "insert into [CBE].[dbo].[Account] values ('{0}', 0, 'C100', 'Jane', 'A1', 'A2', NULL, NULL, 'Jane', '0123', 'A#100'), " +
                    "('{0}', 1, 'S200', 'Bakers', NULL, NULL, NULL, NULL, NULL, NULL, 'B#200')",
                "insert into [CBE].[dbo].[Product] values ('{0}', 'S200', 'B1', '5012345000011', 'White pan', '10', '102')",
                "insert into [CBE].[dbo].[SaleJournal] values ('{0}', '{1:yyyy-MM-dd} 09:00', 1, 1, 'R1', 'Tins', '', '10', '101', 1, 12.30, 2.30), " +
                    "('{0}', '{1:yyyy-MM-dd} 09:00', 1, 5, 'R1', 'Cash', '', NULL, NULL, 2, 12.30, 0), " +
                    "('{0}', '{1:yyyy-MM-dd} 23:59', 2, 1, 'R2', 'Cigarettes', 'C100', '20', '201', 1, 15.99, 2.99), " +
                    "('{0}', '{2:yyyy-MM-dd} 10:00', 1, 1, 'R0', 'Tins', '', '10', '101', 1, 1, 0.19)",
            })
                Run.Execute(catalog, string.Format(sql, site, Day, Day.AddDays(-1)));
            return catalog;
        }

        /// <summary>
        /// Three documents on Day for supplier S200: INV and CRN come back as PurchaseInvoiceCredit
        /// types 0 and 1, and DEL as a PurchaseOrderReturn of type 2. IDs are the site ID plus a
        /// suffix, so they stay unique per test.
        /// </summary>
        private static void Deliveries(string catalog, string site)
        {
            Run.Execute(catalog, string.Format("insert into [CBE].[dbo].[Delivery] values ('{0}-1', '{0}', '{1:yyyy-MM-dd}', 'INV', 'S200', 'INV-1', 'DN-1', 20, 4.6, 24.6), " +
                "('{0}-2', '{0}', '{1:yyyy-MM-dd}', 'CRN', 'S200', 'CR-1', NULL, 5, 1.15, 6.15), ('{0}-3', '{0}', '{1:yyyy-MM-dd}', 'DEL', 'S200', 'PO-1', 'DN-1', 20, 4.6, 24.6)", site, Day));
            // Two lines on the invoice and one each on the credit and the delivery. Of the two
            // quantity columns, the second (24, 8, 10, 24) is what the asserts read back as
            // LineQuantity.
            Run.Execute(catalog, string.Format("insert into [CBE].[dbo].[DeliveryLine] values ('{0}-1', 1, 'B1', '5012345000011', 'White pan', '10', '102', 12, 24, 0.5, 12, 2.76, 14.76, 23), " +
                "('{0}-1', 2, 'B2', '5012345000028', 'Soda bread', '10', '102', 8, 8, 1, 8, 1.84, 9.84, 23), ('{0}-2', 1, 'B1', '5012345000011', 'White pan', '10', '102', 1, 10, 0.5, 5, 1.15, 6.15, 23), " +
                "('{0}-3', 1, 'B1', '5012345000011', 'White pan', '10', '102', 12, 24, 0.5, 12, 2.76, 14.76, 23)", site));
        }

        private static string Log(string catalog, string site)
        {
            // Ordered by CBEGetLogID, so asserts check both which days were logged and in what
            // order.
            return Run.Rows(catalog, string.Format("select GetModule, GetDate, GetReference, GetSuccess from CBEGetLog where GetSiteID = '{0}' order by CBEGetLogID", site));
        }

        /// <summary>
        /// A site starting on Day: static data is logged under today's date for both modules, and
        /// Day's three journal rows are exported for Retail and for Franchise, while the earlier R0
        /// row is not.
        /// </summary>
        [Fact]
        public void SilentRunMovesTheSiteStaticDataAndYesterdaysSalesAndDeliveries()
        {
            string site, folder;
            var catalog = CbeSite(Day, out site, out folder);
            Deliveries(catalog, site);

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            // The Replace calls put a table alias on ShopCode in the queries that join two tables.
            var where = string.Format(" where ShopCode = '{0}'", site);
            Assert.Equal("10 101 Tins|10 102 Bread|20 201 Cigarettes", Run.Rows(catalog, "select d.Code, s.Code, s.Name from Department d join SubDepartment s " +
                "on s.DepartmentID = d.DepartmentID" + where.Replace("ShopCode", "d.ShopCode") + " order by s.Code"));
            Assert.Equal("1 23 Standard 23%|2 0 Zero", Run.Rows(catalog, "select Code, Rate, Name from TaxRate" + where + " order by Code"));
            Assert.Equal("1 Sales|5 Cash", Run.Rows(catalog, "select Code, Name from TransactionType" + where + " order by Code"));
            Assert.Equal("0 C100 Jane A#100|1 S200 Bakers B#200", Run.Rows(catalog, "select AccountLedgerID, AccountReference, AccountName, VALVIDORAccountNumber " +
                "from TraderAccount" + where + " order by AccountLedgerID"));
            Assert.Equal("S200 B1 5012345000011 10 102", Run.Rows(catalog, "select SupplierCode, ItemCode, ItemBarCode, DepartmentCode, SubDepartmentCode from StockItem" + where));
            // The Cash row has no department or subdepartment, so isnull gives empty columns and
            // the expected row shows runs of spaces. The last column, TaxCode, matches the journal
            // column before the goods value (1, 2, 1).
            Assert.Equal(string.Format("1 1 {0:yyyy-MM-dd} R1 Tins  10 101 12.3 2.3 1|1 5 {0:yyyy-MM-dd} R1 Cash    12.3 0 2|2 1 {0:yyyy-MM-dd} R2 Cigarettes C100 20 201 15.99 2.99 1", Day),
                Run.Rows(catalog, "select ShopTillNo, TransactionCode, TransactionDate, TransactionReference, TransactionSecondReference, isnull(CustomerAccountNumber, ''), " +
                "isnull(Department, ''), isnull(SubDepartment, ''), GoodsValue, TaxValue, TaxCode from [Transaction]" + where + " order by TransactionID"));
            // INV-1 gives two lines and CR-1 one; the DEL document is not among them.
            Assert.Equal("INV-1 0 24.6 1 24 14.76|INV-1 0 24.6 2 8 9.84|CR-1 1 6.15 1 10 6.15", Run.Rows(catalog, "select h.DocumentNumber, h.DocumentTypeID, h.TotalGrossValue, " +
                "l.LineNumber, l.LineQuantity, l.LineGrossValue from PurchaseInvoiceCredit h join PurchaseInvoiceCreditLine l on l.PurchaseInvoiceCreditID = h.PurchaseInvoiceCreditID" +
                where.Replace("ShopCode", "h.ShopCode") + " order by l.PurchaseInvoiceCreditLineID"));
            Assert.Equal("PO-1 2 DN-1 1 24 14.76", Run.Rows(catalog, "select h.OrderReturnNumber, h.DocumentTypeID, h.DeliveryDocumentNumber, l.LineNumber, l.LineQuantity, " +
                "l.LineGrossValue from PurchaseOrderReturn h join PurchaseOrderReturnLine l on l.PurchaseOrderReturnID = h.PurchaseOrderReturnID" + where.Replace("ShopCode", "h.ShopCode")));
            // Static data rows carry today's date, export rows carry Day.
            Assert.Equal(string.Format("Retail {0:yyyy-MM-dd} Static Data True|Franchise {0:yyyy-MM-dd} Static Data True|Retail {1:yyyy-MM-dd} 3 records exported True|" +
                "Franchise {1:yyyy-MM-dd} 3 records exported True", DateTime.Today, Day), Log(catalog, site));
        }

        /// <summary>
        /// Starts two days before Day, with Retail already logged for the day between. The silent
        /// run exits 1 and only Day's three rows reach [Transaction]; the R0 row on the logged day
        /// is not taken again.
        /// </summary>
        [Fact]
        public void DailyGetTakesOnlyTheDaysNotYetGotAndReportsDaysWithoutData()
        {
            string site, folder;
            var catalog = CbeSite(Day.AddDays(-2), out site, out folder);
            Run.Execute(catalog, string.Format("insert into CBEGetLog (GetSiteID, GetDate, GetModule, GetReference, GetResponse, GetSuccess) " +
                "values ('{0}', '{1:yyyy-MM-dd}', 'Retail', '1 records exported', 'Success', 1)", site, Day.AddDays(-1)));
            var installation = Run.Install(catalog);

            Assert.Equal(1, Run.Program(installation, "/s").ExitCode);
            Assert.Equal(string.Format("{0:yyyy-MM-dd} 3", Day), Run.Rows(catalog, string.Format("select TransactionDate, count(*) from [Transaction] " +
                "where ShopCode = '{0}' group by TransactionDate", site)));
            // Single requires exactly one XML log file in the log subfolder of the configured
            // folder.
            Assert.Contains("No New Data to get!", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single()));

            // get=yyyyMMdd;mod=rc;shop=ID asks for one day of one site again. Day-2 has no journal
            // rows, so a failed Retail row with an empty reference is logged and the exit code is
            // 1.
            Assert.Equal(1, Run.Program(installation, "/s", string.Format("get={0:yyyyMMdd};mod=rc;shop={1}", Day.AddDays(-2), site)).ExitCode);
            Assert.Equal(string.Format("Retail {0:yyyy-MM-dd}  False", Day.AddDays(-2)), Log(catalog, site).Split('|').Last());
            Assert.Equal("No data to transfer for this day!", Run.Scalar(catalog, string.Format("select GetResponse from CBEGetLog where GetSiteID = '{0}' " +
                "and GetDate = '{1:yyyy-MM-dd}'", site, Day.AddDays(-2))));
        }

        /// <summary>
        /// No installation is made here: the catalog is connected directly, and ClickUtils is given
        /// the init, retail and franchise buttons in that order.
        /// </summary>
        [Fact]
        public void ConsoleButtonsInitialiseAndGetTheChosenDays()
        {
            string site, folder;
            var catalog = CbeSite(Day, out site, out folder);
            Deliveries(catalog, site);
            Run.Connect(catalog);

            Dialogs.ClickUtils("cbeInitButton", "cbeGetRetailButton", "cbeGetFranchiseButton");

            Assert.Equal(3, Run.Scalar(catalog, string.Format("select count(*) from SubDepartment s join Department d on d.DepartmentID = s.DepartmentID where d.ShopCode = '{0}'", site)));
            Assert.Equal(1, Run.Scalar(catalog, string.Format("select count(*) from StockItem where ShopCode = '{0}'", site)));
            Assert.Equal(3, Run.Scalar(catalog, string.Format("select count(*) from [Transaction] where ShopCode = '{0}'", site)));
            // Two headers, from the INV and CRN deliveries.
            Assert.Equal(2, Run.Scalar(catalog, string.Format("select count(*) from PurchaseInvoiceCredit where ShopCode = '{0}'", site)));
        }
    }
}
