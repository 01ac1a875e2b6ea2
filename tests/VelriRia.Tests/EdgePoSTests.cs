using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using Xunit;

namespace VelriRia.Tests
{
    public class EdgePoSTests
    {
        /// <summary>
        /// 8081 when EDGEPOS_PORT is unset; AddConfig writes this value into every shop's config.
        /// </summary>
        private static readonly string Port = Environment.GetEnvironmentVariable("EDGEPOS_PORT") ?? "8081";
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);

        /// <summary>
        /// A back office of the EdgePoS stand-in, under a key of its own.
        /// </summary>
        private static string BackOffice()
        {
            // The key names this test's folder and is also stored as the shop's APIKey, so each
            // test reads only its own tables.
            var key = "K" + Guid.NewGuid().ToString("N");
            var folder = Path.Combine(Run.StandIns, "edgepos", key);
            Directory.CreateDirectory(folder);
            // Each row has a deleted flag. The deleted VAT code 2, department 99 and commodity
            // group 202 are expected not to be stored.
            Write(key, "vatDetail", new { vatCode = "1", vatRate = 23, description = "Standard 23%", deleted = false },
                new { vatCode = "0", vatRate = 0, description = "Zero", deleted = false }, new { vatCode = "2", vatRate = 13.5, description = "Old", deleted = true });
            Write(key, "deptDetail", new { deptCode = "10", description = "Grocery", deleted = false }, new { deptCode = "20", description = "Fresh", deleted = false },
                new { deptCode = "99", description = "Gone", deleted = true });
            Write(key, "comgDetail", new { deptCode = "10", cgCode = "101", description = "Tea", deleted = false },
                new { deptCode = "10", cgCode = "102", description = "Coffee", deleted = false }, new { deptCode = "20", cgCode = "201", description = "Fruit", deleted = false },
                new { deptCode = "20", cgCode = "202", description = "Old", deleted = true });
            Write(key, "custDetail", new { custNo = "C1", name = "Jane", accsReference = "ACC-C1", deleted = false });
            Write(key, "suppDetail", new { suppNo = "S1", name = "Acme", accsReference = "ACC-S1", deleted = false });
            // A2 has no EAN, and the asserts expect its main code as its barcode; A3 has
            // statAllowSale false and is expected not to be stored.
            Write(key, "articleDetail", new { mainCode = "A1", eanCode = "5000000000011", SELName = "Tea 80", deptCode = "10", cgCode = "101", deleted = false, statAllowSale = true },
                new { mainCode = "A2", eanCode = "", SELName = "Apples", deptCode = "20", cgCode = "201", deleted = false, statAllowSale = true },
                new { mainCode = "A3", eanCode = "", SELName = "Not for sale", deptCode = "20", cgCode = "201", deleted = false, statAllowSale = false });
            // 5001 and 5002 are complete and 5003 is open. 5002 has an empty invoice number, so
            // only 5001 is expected as a purchase invoice, while both complete heads become
            // order/returns.
            Func<string, string, object> head = (seq, status) => new { ShopNo = "E01", grseq = seq, grn = seq == "5002" ? "GRN2" : "GRN1",
                invoice = seq == "5002" ? "" : "INV" + seq, suppNo = "S1", grStatus = status, completionDate = Day.ToString("yyyy-MM-dd") + "T14:00:00" };
            Write(key, "grHead", head("5001", "Complete"), head("5002", "Complete"), head("5003", "Open"));
            Func<string, int, double, double, double, string, object> received = (seq, caseQty, delCases, totalCost, tax, vat) => new { ShopNo = "E01", GRN = seq,
                lineNo = 1, recDate = Day.ToString("yyyy-MM-dd") + "T09:00:00", delDate = "", delivNo = "DN" + seq, deptCode = "10", cgCode = "101", productCode = "A1",
                SELName = "Tea 80", ean = "5000000000011", caseQty, delCases, caseCost = 12, totalCost, totalCostTax = tax, vatCode = vat };
            Write(key, "goodsReceived", received("5001", 6, 2, 29.52, 5.52, "1"), received("5002", 0, 3, 36, 0, "0"));
            Write(key, "salesData", Sale(Day, "T1", 1, "SALE", "", null, new[] { SaleLine("1", "10", "101", "A1", "Tea 80", "1", 12.3, false),
                    SaleLine("2", "10", "101", "A1", "Tea 80", "1", 12.3, true), SaleLine("3", "20", "201", "", "Lottery ticket", "0", 5, false) },
                    new[] { Tender("CASH", "", 10), Tender("CARD", "VISA DEBIT", 5), Tender("CARD", "MASTERCARD", 2.3) }),
                Sale(Day, "T2", 2, "SALE", "C1", "STAFF", new[] { SaleLine("1", "10", "102", "A9", "Coffee", "1", 6.15, false) }, new[] { Tender("ACCOUNT", "", 6.15) }),
                Sale(Day, "T3", 1, "AP", "C1", null, new[] { SaleLine("1", "", "", "", "Payment", "", 20, false) }, new[] { Tender("CASH", "", 20) }),
                Sale(Day, "T4", 1, "CP", "", null, new[] { SaleLine("1", "", "", "", "Cash back", "", -3, false) }, new[] { Tender("CASHFX", "", -3) }),
                Sale(Day.AddDays(-2), "T0", 1, "SALE", "", null, new[] { SaleLine("1", "10", "101", "A1", "Tea 80", "1", 1, false) }, new object[0]));
            return key;
        }

        /// <summary>
        /// A dictionary, not an anonymous object, so the ReasonCode key exists only when a reason
        /// is given. txDateTime is yyyyMMdd followed by 101500.
        /// </summary>
        private static object Sale(DateTime day, string txNo, int tillNo, string txType, string custNo, string reasonCode, object[] lines, object[] tenders)
        {
            var sale = new System.Collections.Generic.Dictionary<string, object> { { "ShopNo", "E01" }, { "txDateTime", day.ToString("yyyyMMdd") + "101500" },
                { "txNo", txNo }, { "tillNo", tillNo }, { "txType", txType }, { "custNo", custNo }, { "Lines", lines }, { "Tenders", tenders } };
            if (reasonCode != null)
                sale["ReasonCode"] = reasonCode;
            return sale;
        }

        private static object SaleLine(string lineNo, string deptCode, string cgCode, string productCode, string rcptText, string taxCode, double total, bool statVoided)
        {
            // barCode is "50" plus the product code, or empty when there is none; in that case the
            // asserts expect rcptText in the second reference, as in "3:201:Lottery ticket".
            return new { lineNo, deptCode, cgCode, productCode, barCode = productCode == "" ? "" : "50" + productCode, rcptText, taxCode, total, statVoided };
        }

        private static object Tender(string tendType, string cardType, double tendAmt)
        {
            return new { tendType, cardType, tendAmt };
        }

        private static void Write(string key, string table, params object[] rows)
        {
            // One JSON array file per table in the key's folder. Rewriting a file replaces the
            // whole table, which the parameter-string test relies on.
            File.WriteAllText(Path.Combine(Run.StandIns, "edgepos", key, table + ".json"), JsonConvert.SerializeObject(rows));
        }

        /// <summary>
        /// A catalog with shop E01 linked to a back office of the stand-in from the given day, and the EdgePoS transaction types and splits.
        /// </summary>
        private static string EdgePoSShop(string key, DateTime start, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            AddConfig(catalog, "E01", key, start);
            // These types go in under ShopCode EDGP99, not E01. Split gives {0} the name and {1}
            // the code, so "CARD 6" is code 6 named CARD.
            foreach (var type in new[] { "SALE 1", "CASH 5", "CARD 6", "ACCOUNT 7", "AP 8", "CP 9", "CPFX 10", "CASHFX 11" })
                Run.Execute(catalog, string.Format("insert into TransactionType (ShopCode, Code, Name) values ('EDGP99', {1}, '{0}')", type.Split(' ')));
            // Each entry is TransactionCode, FilterName, FilterValue with % wildcards,
            // UseTransactionCode and SortIndex. For card tenders (code 6), VISA DEBIT matches
            // %DEBIT at sort 1 and gets 61; MASTERCARD falls to the catch-all % at sort 2 and gets
            // 62.
            foreach (var split in new[] { "1 rcptText %lottery% 40 1", "1 ReasonCode STAFF 45 1", "6 cardType %DEBIT 61 1", "6 cardType % 62 2" })
                Run.Execute(catalog, string.Format("insert into EdgePoSGetConfigSplit (ShopCode, TransactionCode, FilterName, FilterValue, UseTransactionCode, SortIndex) " +
                    "values ('E01', {0}, '{1}', '{2}', {3}, {4})", split.Split(' ')));
            return catalog;
        }

        private static void AddConfig(string catalog, string shopCode, string key, DateTime start)
        {
            // The shop ID column is always 1, both start dates take start, and IsLocal and
            // LogPayload are off.
            Run.Execute(catalog, string.Format("insert into EdgePoSGetConfig (DALLARAShopID, ShopCode, APIKey, RemoteIP, Port, RetailStartDate, FranchiseStartDate, IsLocal, LogPayload) " +
                "values (1, '{0}', '{1}', '127.0.0.1', {2}, '{3:yyyy-MM-dd}', '{3:yyyy-MM-dd}', 0, 0)", shopCode, key, Port, start));
        }

        /// <summary>
        /// Columns shared by the E01 transaction asserts; isnull turns a missing customer into an
        /// empty column.
        /// </summary>
        private const string Transactions = "select ShopTillNo, TransactionCode, TransactionReference, TransactionSecondReference, isnull(CustomerAccountNumber, ''), " +
            "GoodsValue, TaxValue, TaxCode, AccountPaymentType from [Transaction] where ShopCode = 'E01' order by TransactionID";

        /// <summary>
        /// Shop starting on Day with a full back office: every table is got, and the log shows one
        /// static data row for Both modules and one row per module.
        /// </summary>
        [Fact]
        public void SilentRunGetsTheStaticDataAndYesterdaysSalesAndDeliveries()
        {
            string folder;
            var catalog = EdgePoSShop(BackOffice(), Day, out folder);

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            Assert.Equal("10 101 Tea|10 102 Coffee|20 201 Fruit", Run.Rows(catalog, "select d.Code, s.Code, s.Name from Department d join SubDepartment s " +
                "on s.DepartmentID = d.DepartmentID where d.ShopCode = 'E01' order by s.Code"));
            // VAT code 0 is expected as tax code 48 and code 1 as 49, with rates 0 and 23.
            Assert.Equal("48 0 Zero|49 23 Standard 23%", Run.Rows(catalog, "select Code, Rate, Name from TaxRate where ShopCode = 'E01' order by Code"));
            Assert.Equal("0 C1 Jane ACC-C1|1 S1 Acme ACC-S1", Run.Rows(catalog, "select AccountLedgerID, AccountReference, AccountName, VALVIDORAccountNumber " +
                "from TraderAccount where ShopCode = 'E01' order by AccountLedgerID"));
            // Stock items are read with SupplierCode E01, the shop's own code.
            Assert.Equal("A1 5000000000011 Tea 80 10 101|A2 A2 Apples 20 201", Run.Rows(catalog, "select ItemCode, ItemBarCode, ItemDescription, DepartmentCode, " +
                "SubDepartmentCode from StockItem where ShopCode = 'E01' and SupplierCode = 'E01' order by ItemCode"));
            Assert.Equal("1 1 T1 1:101:50A1  12.3 2.3 49 0|1 40 T1 3:201:Lottery ticket  5 0 48 0|1 5 T1 CASH:  10 0 0 0|1 61 T1 CARD:VISA DEBIT  5 0 0 0|" +
                "1 62 T1 CARD:MASTERCARD  2.3 0 0 0|2 90045 T2 1:102:50A9 C1 6.15 1.15 49 0|2 90007 T2 ACCOUNT: C1 6.15 0 0 0|1 90008 T3 1::Payment C1 20 0 0 5|" +
                "1 10 T4 1::Cash back  -3 0 0 0|1 11 T4 CASHFX:  -3 0 0 0", Run.Rows(catalog, Transactions));
            // Net is gross minus tax, 29.52 - 5.52 = 24; the invoice is the document number, the
            // GRN the delivery document number and the sequence the integration ID.
            Assert.Equal("INV5001 GRN1 5001 S1 29.52 5.52 24", Run.Rows(catalog, "select DocumentNumber, DeliveryDocumentNumber, IntegrationID, SupplierReference, " +
                "TotalGrossValue, TotalTaxValue, TotalNetValue from PurchaseInvoiceCredit where ShopCode = 'E01'"));
            // 5001 has caseQty 6 and 2 cases, so 12 units at 12/6 = 2.00 and gross 29.52. 5002 has
            // caseQty 0, stored as case quantity 1, so 3 units at 12.00 with no tax, gross 36.
            Assert.Equal("5001 DN5001 1 6 12 2 23 29.52|5002 DN5002 1 1 3 12 0 36", Run.Rows(catalog, "select h.OrderReturnNumber, h.DeliveryDocumentNumber, " +
                "l.LineNumber, l.CaseQuantity, l.LineQuantity, l.UnitPrice, l.TaxRate, l.LineGrossValue from PurchaseOrderReturn h join PurchaseOrderReturnLine l " +
                "on l.PurchaseOrderReturnID = h.PurchaseOrderReturnID where h.ShopCode = 'E01' order by h.OrderReturnNumber"));
            // Retail counts the ten transaction rows and Franchise three records.
            Assert.Equal("Both Static Data True|Retail 10 records exported True|Franchise 3 records exported True", Run.Rows(catalog,
                "select GetModule, GetReference, GetSuccess from EdgePoSGetLog where ShopCode = 'E01' order by EdgePoSGetLogID"));
        }

        /// <summary>
        /// E01 starts at Day-2 but has Retail logged for Day-3 and Day-1, so only Day is got and T0
        /// on Day-2 is skipped. A second shop, E02, has a key the server does not know.
        /// </summary>
        [Fact]
        public void DailyGetResumesAfterTheLastDayGotAndLogsAnApiErrorAsAFailedDay()
        {
            string folder;
            var catalog = EdgePoSShop(BackOffice(), Day.AddDays(-2), out folder);
            Run.Execute(catalog, string.Format("insert into EdgePoSGetLog (DALLARAShopID, ShopCode, GetDate, GetModule, GetReference, GetResponse, GetSuccess, " +
                "RecordTimeStamp) values (1, 'E01', '{0:yyyy-MM-dd}', 'Retail', '0 records exported', 'Success', 1, getdate())", Day.AddDays(-3)));
            Run.Execute(catalog, string.Format("insert into EdgePoSGetLog (DALLARAShopID, ShopCode, GetDate, GetModule, GetReference, GetResponse, GetSuccess, " +
                "RecordTimeStamp) values (1, 'E01', '{0:yyyy-MM-dd}', 'Retail', '0 records exported', 'Success', 1, getdate())", Day.AddDays(-1)));
            // E02 starts on Day; its static data and both gets are expected to fail with the API's
            // message.
            AddConfig(catalog, "E02", "unknown-key", Day);
            Run.Execute(catalog, "insert into TaxRate (ShopCode, Code, Rate, Name) values ('E02', 49, 23, 'Kept')");

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.Equal(1, result.ExitCode);
            Assert.Equal(10, Run.Scalar(catalog, string.Format("select count(*) from [Transaction] where ShopCode = 'E01' and TransactionDate = '{0:yyyy-MM-dd}'", Day)));
            // Ten in all shows that E02 added nothing and no other day of E01 was taken.
            Assert.Equal(10, Run.Scalar(catalog, "select count(*) from [Transaction]"));
            Assert.Equal("Both Static Data False|Franchise  False|Retail  False", Run.Rows(catalog, "select distinct GetModule, GetReference, GetSuccess " +
                "from EdgePoSGetLog where ShopCode = 'E02' order by GetModule"));
            Assert.Contains("APIKey: Invalid API key", (string)Run.Scalar(catalog, "select max(GetResponse) from EdgePoSGetLog where ShopCode = 'E02' and GetModule = 'Retail'"));
            // The failed static data get leaves E02's existing tax rate as it was.
            Assert.Equal("Kept", Run.Scalar(catalog, "select Name from TaxRate where ShopCode = 'E02'"));
        }

        /// <summary>
        /// The same get= string run twice still leaves ten rows, so a re-get replaces the day
        /// instead of adding to it. mod=rc touches only sales, so no purchase or department rows
        /// appear.
        /// </summary>
        [Fact]
        public void ParameterStringGetsTheDaysOfOneModuleAgain()
        {
            string folder;
            var key = BackOffice();
            var catalog = EdgePoSShop(key, Day, out folder);
            var installation = Run.Install(catalog);
            var arguments = string.Format("get={0:yyyyMMdd};mod=rc;shop=E01", Day);

            Assert.Equal(0, Run.Program(installation, "/s", arguments).ExitCode);
            Assert.Equal(0, Run.Program(installation, "/s", arguments).ExitCode);

            Assert.Equal(10, Run.Scalar(catalog, "select count(*) from [Transaction] where ShopCode = 'E01'"));
            Assert.Equal(0, Run.Scalar(catalog, "select count(*) from PurchaseInvoiceCredit"));
            Assert.Equal(0, Run.Scalar(catalog, "select count(*) from Department"));

            // The sales table now holds only a REFUND sale, a type not among those inserted. The
            // get fails with exit 1 and the ten earlier rows stay.
            Write(key, "salesData", Sale(Day, "T9", 1, "REFUND", "", null, new[] { SaleLine("1", "10", "101", "A1", "Tea 80", "1", -12.3, false) }, new object[0]));
            Assert.Equal(1, Run.Program(installation, "/s", arguments).ExitCode);
            Assert.Equal(10, Run.Scalar(catalog, "select count(*) from [Transaction] where ShopCode = 'E01'"));
        }

        /// <summary>
        /// Drives the console form in this process. Dialogs.Answer runs a click and hands each
        /// dialog it opens to the callback: the date range form is accepted as shown, and the data
        /// view form gets a table name and a filter and is then viewed.
        /// </summary>
        [Fact]
        public void ConsoleButtonsInitialiseGetADayAndViewATable()
        {
            string folder;
            var catalog = EdgePoSShop(BackOffice(), Day, out folder);
            Run.Connect(catalog);
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Utils");
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "edgePosInitButton").PerformClick());
                Dialogs.Answer(() => Dialogs.Find<Button>(form, "edgePosGetRetailButton").PerformClick(), dialog =>
                {
                    if (dialog is PickDateRangeForm)
                        dialog.DialogResult = DialogResult.OK;
                });
                var opened = Dialogs.Answer(() => Dialogs.Find<Button>(form, "edgePosAPIDataViewButton").PerformClick(), dialog =>
                {
                    if (!(dialog is EdgePosDataViewForm))
                        return;
                    Dialogs.Find<TextEdit>(dialog, "tableNameTextBox").EditValue = "comgDetail";
                    Dialogs.Find<TextEdit>(dialog, "queryStringTextBox").EditValue = "deptCode = '10' and deleted = false";
                    Dialogs.Find<SimpleButton>(dialog, "viewButton").PerformClick();
                });
                // Answer returns the type names of the dialogs that opened; the data view must be
                // the first.
                Assert.Equal("EdgePosDataViewForm", opened.First());
            }

            Assert.Equal(3, Run.Scalar(catalog, "select count(*) from SubDepartment"));
            Assert.Equal(10, Run.Scalar(catalog, "select count(*) from [Transaction]"));
            // The view writes an HTML page ending in _comgDetail.html into the log folder. The
            // filter keeps Tea and Coffee of department 10, hence "2 Record(s)" and no Fruit.
            var page = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_comgDetail.html").Single());
            Assert.Contains("<td>Coffee</td>", page);
            Assert.DoesNotContain("Fruit", page);
            Assert.Contains("2 Record(s)", page);
        }
    }
}
