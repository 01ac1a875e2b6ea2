/*
 * Builds a catalog with one Captiva site whose products, login and orders are written under
 * Run.StandIns, then runs the program silently and checks the departments, stock items,
 * transactions, get log and payload file it produces. CaptivaSite prepares the site, its config
 * row, its tax rates and a JustEat split row. The first test checks a plain silent run in detail.
 * The second adds a site with a wrong password and runs twice with a get= parameter string,
 * checking that fetching a day again leaves the same rows and that the failed login is logged.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace VelriRia.Tests
{
    public class CaptivaTests
    {
        /// <summary>
        /// Yesterday. Orders are dated Day and Day-2.
        /// </summary>
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Three products in two departments. P1 and P2 are under Pizza with rate B and no barcode;
        /// D1 is under Drinks with rate A and barcode 5000111. The tests expect an empty barcode to
        /// become the product number, and tax code 2 for the B items and 1 for D1.
        /// </summary>
        private const string Products = "<data><departments><department deptname=\"Pizza\"/><department deptname=\"Drinks\"/></departments><products>" +
            "<product><general productdescription=\"Margherita\" department=\"Pizza\" sortallowed=\"YES\"/><tax vat_rate=\"B\"/><numbering systemproductnumber=\"P1\" productbarcodenumber=\"\"/></product>" +
            "<product><general productdescription=\"Extra cheese\" department=\"Pizza\" sortallowed=\"NO\"/><tax vat_rate=\"B\"/><numbering systemproductnumber=\"P2\" productbarcodenumber=\"\"/></product>" +
            "<product><general productdescription=\"Cola\" department=\"Drinks\" sortallowed=\"YES\"/><tax vat_rate=\"A\"/><numbering systemproductnumber=\"D1\" productbarcodenumber=\"5000111\"/></product>" +
            "</products></data>";

        /// <summary>
        /// The date uses invariant dd MMM yyyy, so month names do not follow the machine's culture.
        /// Format argument 2 is the account and 3 the status, which is not the parameter order.
        /// </summary>
        private static string Order(DateTime day, string number, string status, string account, string delivery, string lines, string payments)
        {
            return string.Format("<order date=\"{0}\" time=\"12:00:00\" accname=\"{2}\"><header ordnum=\"{1}\" event=\"1\" orderstatus=\"{3}\"/>" +
                "<totals surchargea=\"0\" surchargeb=\"0\" deliverycharge=\"{4}\" sercharge=\"0\"/><customer/><products>{5}</products><payments>{6}</payments></order>",
                day.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), number, account, status, delivery, lines, payments);
        }

        /// <summary>
        /// A catalog with a Captiva site of the stand-in: its products, and orders yesterday and three days ago.
        /// </summary>
        private static string CaptivaSite(out int site, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            // Next excludes its upper bound, so the site lies in 10000..99998 and always formats
            // to five digits. A random number keeps tests from sharing a data folder.
            site = new Random().Next(10000, 99999);
            var data = Path.Combine(Run.StandIns, "captiva", site.ToString("00000"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "login.json"), "{\"user\": \"pizza\", \"password\": \"secret\"}");
            File.WriteAllText(Path.Combine(data, "products.xml"), Products);
            // Order 101 has a pizza with a 2.00 discount, a topping, X9 (which is not in
            // products.xml), a 2.50 delivery charge, and one paid and one void card payment. Order
            // 102 is void. Order 103 is on account ACC9 and paid through JustEat. Order 99 is two
            // days before Day.
            File.WriteAllText(Path.Combine(data, "orders.xml"), "<data>" +
                Order(Day, "101", "complete", "", "2.50", "<product prodid=\"P1\" description=\"Margherita\" qty=\"2\" sellprice=\"20.00\">" +
                    "<discount><discountitem name=\"Promo\" discvalue=\"2.00\"/></discount></product><product prodid=\"P2\" description=\"Extra cheese\" qty=\"1\" sellprice=\"1.00\"/>" +
                    "<product prodid=\"X9\" description=\"Gone\" qty=\"1\" sellprice=\"3.00\"/>",
                    "<payment method=\"1\" provider=\"\" status=\"paid\" cp_transresptxnstatus=\"\" desc=\"Card\" value=\"27.50\"/>" +
                    "<payment method=\"1\" provider=\"\" status=\"void\" cp_transresptxnstatus=\"\" desc=\"Card\" value=\"9.00\"/>") +
                Order(Day, "102", "void", "", "0", "<product prodid=\"D1\" description=\"Cola\" qty=\"1\" sellprice=\"2.46\"/>", "") +
                Order(Day, "103", "complete", "ACC9", "0", "<product prodid=\"D1\" description=\"Cola\" qty=\"1\" sellprice=\"2.46\"/>",
                    "<payment method=\"3\" provider=\"JustEat\" status=\"paid\" cp_transresptxnstatus=\"\" desc=\"Just Eat\" value=\"2.46\"/>") +
                Order(Day.AddDays(-2), "99", "complete", "", "0", "<product prodid=\"D1\" description=\"Cola\" qty=\"1\" sellprice=\"1.23\"/>",
                    "<payment method=\"0\" provider=\"\" status=\"paid\" cp_transresptxnstatus=\"\" desc=\"Cash\" value=\"1.23\"/>") +
                "</data>");
            // RetailStartDate is ten days back. LogPayload 1 goes with the sales payload file
            // checked at the end.
            Run.Execute(catalog, string.Format("insert into CaptivaGetConfig (SiteID, ShopCode, RetailStartDate, APIUser, APIPass, IsLocal, LogPayload) " +
                "values ({0}, 'PIZ1', '{1:yyyy-MM-dd}', 'pizza', 'secret', 0, 1)", site, Day.AddDays(-10)));
            // Code 1 at 23 and code 2 at 13.5 give the tax values expected below.
            Run.Execute(catalog, "insert into TaxRate (ShopCode, Code, Rate, Name) values ('PIZ1', 1, 23, 'Standard'), ('PIZ1', 2, 13.5, 'Reduced')");
            // The row is for SiteID -1, not the test site. The expected rows still show order 103
            // under department DELIV with payment code 503.
            Run.Execute(catalog, "insert into CaptivaSplitProvider (SiteID, Provider, PaymentTypeMultiplier, SalesDepartment, SalesSubDepartment) values (-1, 'JustEat', 5, 'DELIV', 'JE')");
            return catalog;
        }

        [Fact]
        public void SilentRunImportsTheLastFourDaysOfTheSite()
        {
            int site;
            string folder;
            var catalog = CaptivaSite(out site, out folder);

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            string pizza = "c6586b2e09d0ed0ee6431a1bb280657f", drinks = "0c96179df5834759b90ee5cb3834a365"; // MD5 of the department names
            Assert.Equal(string.Format("{0} Drinks|{1} Pizza", drinks, pizza), Run.Rows(catalog, "select Code, Name from Department where ShopCode = 'PIZ1' order by Name"));
            Assert.Equal(string.Format("D1 5000111 {0} 1|P1 P1 {1} 2|P2 P2 {1} 2", drinks, pizza), Run.Rows(catalog, "select ItemCode, ItemBarCode, DepartmentCode, " +
                "SubDepartmentCode from StockItem where ShopCode = 'PIZ1' order by ItemCode"));
            // Order 99 gives a Cola sale of 1.23 with tax 1.23 - 1.23/1.23 = 0.23 at code 1, and a
            // cash row with code 200 and no tax.
            Assert.Equal(string.Format("{0:yyyy-MM-dd} 2 99-1 D1-Cola 1.23 0.23 1 {1} False|{0:yyyy-MM-dd} 200 99-1 Cash 1.23 0 0  False", Day.AddDays(-2), drinks),
                Run.Rows(catalog, string.Format("select TransactionDate, TransactionCode, TransactionReference, TransactionSecondReference, GoodsValue, TaxValue, TaxCode, " +
                "isnull(Department, ''), TransferHasFailed from [Transaction] where ShopCode = 'PIZ1' and ShopTillNo = {0} and TransactionDate < '{1:yyyy-MM-dd}' " +
                "order by TransactionID", site, Day)));
            // The Margherita's 20 includes 13.5%: 20 - 20/1.135 = 2.3789. The Promo appears
            // negated as -2 with -0.2379. X9 gets tax code 0 and TransferHasFailed. The void
            // payment of 9.00 and order 102 give no rows. Cola in 103 at 2.46 carries 0.46 at 23%.
            Assert.Equal(string.Format("2 101-1 P1-Margherita 20 2.3789 2 {0}  False|2 101-1 Promo -2 -0.2379 2 {0}  False|2 101-1 P2-Extra cheese 2 0.2379 2 {0}  False|" +
                "2 101-1 X9-Gone 3 0 0   True|4 101-1 deliverycharge 2.5 0 0   False|201 101-1 Card 27.5 0 0   False|1 103-1 D1-Cola 2.46 0.46 1 DELIV ACC9 False|" +
                "503 103-1 Just Eat 2.46 0 0  ACC9 False", pizza), Run.Rows(catalog, string.Format("select TransactionCode, TransactionReference, TransactionSecondReference, " +
                "GoodsValue, TaxValue, TaxCode, isnull(Department, ''), isnull(CustomerAccountNumber, ''), TransferHasFailed from [Transaction] " +
                "where ShopCode = 'PIZ1' and ShopTillNo = {0} and TransactionDate = '{1:yyyy-MM-dd}' order by TransactionID", site, Day)));
            // Although RetailStartDate is ten days back, one successful retail get is expected for
            // each day from Day-3 to Day only.
            Assert.Equal(string.Format("{0:yyyy-MM-dd} retail True|{1:yyyy-MM-dd} retail True|{2:yyyy-MM-dd} retail True|{3:yyyy-MM-dd} retail True",
                Day.AddDays(-3), Day.AddDays(-2), Day.AddDays(-1), Day), Run.Rows(catalog, string.Format("select GetDate, GetModule, GetSuccess from CaptivaGetLog " +
                "where GetSiteID = {0} order by GetDate", site)));
            // The payload file is named by site and day.
            Assert.True(File.Exists(Path.Combine(folder, "log", string.Format("{0}_{1:yyyy-MM-dd}_sales.xml", site, Day))));
        }

        [Fact]
        public void ParameterStringGetsADayAgainAndAWrongLoginIsLogged()
        {
            int site;
            string folder;
            var catalog = CaptivaSite(out site, out folder);
            // The next site number, wrapping to 10000, so this data folder is not the first
            // site's.
            var other = site == 99999 ? 10000 : site + 1;
            Directory.CreateDirectory(Path.Combine(Run.StandIns, "captiva", other.ToString("00000")));
            // This login holds password secret, but the config row below gives wrong, so the site
            // fails to log in.
            File.WriteAllText(Path.Combine(Run.StandIns, "captiva", other.ToString("00000"), "login.json"), "{\"user\": \"pizza\", \"password\": \"secret\"}");
            Run.Execute(catalog, string.Format("insert into CaptivaGetConfig (SiteID, ShopCode, RetailStartDate, APIUser, APIPass, IsLocal, LogPayload) " +
                "values ({0}, 'PIZ2', '{1:yyyy-MM-dd}', 'pizza', 'wrong', 0, 0)", other, Day));
            // A department already on PIZ2, which the failed login must leave unchanged.
            Run.Execute(catalog, "insert into Department (DepartmentID, ShopCode, Code, Name) values (1, 'PIZ2', 'D1', 'Kept')");
            var installation = Run.Install(catalog);
            // get= names one day. The second call adds shop= to limit the run to the first site.
            var arguments = string.Format("get={0:yyyyMMdd};mod=rc", Day);

            Run.Program(installation, "/s", arguments);
            Run.Program(installation, "/s", arguments + ";shop=" + site);

            // Day yields the eight rows listed in the first test. After two gets of the same day
            // the count is still 8, so a repeated day replaces its rows instead of adding to them.
            Assert.Equal(8, Run.Scalar(catalog, string.Format("select count(*) from [Transaction] where ShopTillNo = {0}", site)));
            // Two successful log rows, one per run.
            Assert.Equal("True|True", Run.Rows(catalog, string.Format("select GetSuccess from CaptivaGetLog where GetSiteID = {0}", site)));
            Assert.Equal("Kept", Run.Scalar(catalog, "select Name from Department where ShopCode = 'PIZ2'"));
            // The wrong-password site logs the API's invalid-login response.
            Assert.StartsWith("API Invalid Response: invalid login", (string)Run.Scalar(catalog, string.Format("select GetResponse from CaptivaGetLog where GetSiteID = {0}", other)));
        }
    }
}
