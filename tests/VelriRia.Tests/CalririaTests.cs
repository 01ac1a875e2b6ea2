/*
 * Runs the installed program silently against a Calriria shop set up in a new catalog, then reads
 * back with SQL the purchase invoices and get log it leaves. CalririaShop writes customer, product
 * and invoice JSON into a folder under Run.StandIns and inserts two configuration rows.
 * WriteInvoices rewrites the invoices between runs, so a fresh import can be told from a kept one
 * by its unit price. The first test imports, runs again, then forces one day with a parameter
 * string; the second uses a wrong secret and expects a failed run with no invoices.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace VelriRia.Tests
{
    public class CalririaTests
    {
        /// <summary>
        /// Yesterday. The invoices fall on Day and Day-1, both inside the window that the CAL1 row
        /// opens.
        /// </summary>
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Builds one invoice with three lines. I1 matches the single product by itemId and
        /// barcode, I9 has only a skuMin, and I2 has no alternate id. The raised date is the day
        /// before delivery, and the tests expect it as DeliveryDocumentDate.
        /// </summary>
        private static object Invoice(string order, string location, DateTime day, double price)
        {
            return new
            {
                orderId = order, billToId = "B" + order, shipToLocationId = location, shipToDeliverAt = day.ToString("yyyy-MM-dd") + "T07:00:00",
                orderRaisedDate = day.AddDays(-1).ToString("yyyy-MM-dd") + "T10:00:00",
                items = new object[]
                {
                    new { itemId = "I1", itemLineId = 1, itemDescription = "Milk", itemCaseSize = 6, quantityAccounted = 12, priceConfirmedAmount = price,
                        billToNetAmount = 12 * price, billToTaxAmount = 1.38, itemAlternateId = new { barcodeEan = "501", skuMin = "M1" } },
                    new { itemId = "I9", itemLineId = 2, itemDescription = "Bread", itemCaseSize = 1, quantityAccounted = 10, priceConfirmedAmount = 1,
                        billToNetAmount = 10, billToTaxAmount = 1.35, itemAlternateId = new { skuMin = "M9" } },
                    new { itemId = "I2", itemLineId = 3, itemDescription = "Eggs", itemCaseSize = 1, quantityAccounted = 4, priceConfirmedAmount = 1,
                        billToNetAmount = 4, billToTaxAmount = 0, itemAlternateId = new { } },
                },
            };
        }

        /// <summary>
        /// A catalog with shop CAL1 on a customer of the Calriria stand-in (location LOC1), from three days ago, after a shop CAL0
        /// that starts tomorrow.
        /// </summary>
        private static string CalririaShop(string secret, out string customer, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            // A fresh customer code per call gives each test its own data folder.
            customer = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var data = Path.Combine(Run.StandIns, "calriria", customer);
            Directory.CreateDirectory(data);
            // The file holds key k1 and secret s1, while the config row takes the secret passed to
            // CalririaShop. With "wrong", the second test expects a 401.
            File.WriteAllText(Path.Combine(data, "customer.json"), "{\"key\": \"k1\", \"secret\": \"s1\"}");
            File.WriteAllText(Path.Combine(data, "products.json"), JsonConvert.SerializeObject(new[]
            {
                new { itemId = "I1", barcodeEan = "501", availability = "ACTIVE", prices = new[] { new { type = "RRP", value = 2.0 }, new { type = "VAT", value = 23.0 } } },
            }));
            // Starting price 0.5, which the final assertion expects to stay on BO1.
            WriteInvoices(customer, 0.5);
            // CAL0 starts tomorrow, so nothing is expected for it. CAL1 starts three days ago with
            // GoBackDays 1 and location LOC1, so invoice O3 for LOC2 does not show up.
            Run.Execute(catalog, string.Format("insert into CALRIRIAGetConfig (DALLARAShopID, APICustomerID, APIKey, APISecret, StartDate, ShipToLocationID, ShopCode, GoBackDays) " +
                "values (1, '{0}', 'k1', '{1}', '{2:yyyy-MM-dd}', 'LOC1', 'CAL0', 1), (1, '{0}', 'k1', '{1}', '{3:yyyy-MM-dd}', 'LOC1', 'CAL1', 1)",
                customer, secret, DateTime.Today.AddDays(1), Day.AddDays(-2)));
            return catalog;
        }

        private static void WriteInvoices(string customer, double price)
        {
            // Overwrites the file in place. O1 falls on Day-1 and O2 and O3 on Day; only the price
            // changes between calls.
            File.WriteAllText(Path.Combine(Run.StandIns, "calriria", customer, "invoices.json"), JsonConvert.SerializeObject(new[]
            {
                Invoice("O1", "LOC1", Day.AddDays(-1), price), Invoice("O2", "LOC1", Day, price), Invoice("O3", "LOC2", Day, price),
            }));
        }

        [Fact]
        public void SilentRunImportsTheDeliveryDaysOnceAndAgainWhenDatesAreGiven()
        {
            string customer, folder;
            var catalog = CalririaShop("s1", out customer, out folder);
            var installation = Run.Install(catalog);

            // Only the first run's exit code is checked. The second run, after the price rises to
            // 0.75, must leave both imported days as they were, which the 0.5 unit price on BO2
            // below shows.
            var result = Run.Program(installation, "/s");
            WriteInvoices(customer, 0.75);
            Run.Program(installation, "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            // BO2 totals trace as net 12 × 0.5 + 10 + 4 = 20, tax 1.38 + 1.35 + 0 = 2.73, gross
            // 22.73. DocumentNumber is B plus the order id, DocumentDate is the delivery day, and
            // DeliveryDocumentDate is the raised day.
            Assert.Equal(string.Format("BO1 CALRIRIA {0:yyyy-MM-dd} O1 {1:yyyy-MM-dd} 20 2.73 22.73|BO2 CALRIRIA {2:yyyy-MM-dd} O2 {0:yyyy-MM-dd} 20 2.73 22.73",
                Day.AddDays(-1), Day.AddDays(-2), Day), Run.Rows(catalog, "select DocumentNumber, SupplierReference, DocumentDate, DeliveryDocumentNumber, " +
                "DeliveryDocumentDate, TotalNetValue, TotalTaxValue, TotalGrossValue from PurchaseInvoiceCredit where ShopCode = 'CAL1' order by DocumentNumber"));
            // I1 takes its rate of 23 from the VAT price in products.json. I9 is not in
            // products.json, has M9 as its barcode and carries the note; its 1.35 tax on 10 net is
            // expected with rate 14. I2 has no barcode and no tax.
            Assert.Equal("1 I1 501 6 12 0.5 6 1.38 7.38 23 |2 I9 M9 1 10 1 10 1.35 11.35 14 No API Item Found|3 I2  1 4 1 4 0 4 0 ", Run.Rows(catalog,
                "select l.LineNumber, l.ItemCode, l.ItemBarcode, l.CaseQuantity, l.LineQuantity, l.UnitPrice, l.LineNetValue, l.LineTaxValue, l.LineGrossValue, " +
                "l.TaxRate, isnull(l.SysNotes, '') from PurchaseInvoiceCreditLine l join PurchaseInvoiceCredit h on h.PurchaseInvoiceCreditID = l.PurchaseInvoiceCreditID " +
                "where h.DocumentNumber = 'BO2' order by l.LineNumber"));
            // One successful get per delivery day, each with its order reference.
            Assert.Equal(string.Format("{0:yyyy-MM-dd} O1 True|{1:yyyy-MM-dd} O2 True", Day.AddDays(-1), Day), Run.Rows(catalog,
                "select GetDate, GetReference, GetSuccess from CALRIRIAGetLog where ShopCode = 'CAL1' order by GetDate"));

            // Naming a day with get= fetches it again even though it is already logged, so only
            // BO2 picks up the 0.75 price.
            Run.Program(installation, "/s", string.Format("mod=calririas;get={0:yyyyMMdd}", Day));

            Assert.Equal("0.5|0.75", Run.Rows(catalog, "select l.UnitPrice from PurchaseInvoiceCreditLine l join PurchaseInvoiceCredit h " +
                "on h.PurchaseInvoiceCreditID = l.PurchaseInvoiceCreditID where l.ItemCode = 'I1' and h.ShopCode = 'CAL1' order by h.DocumentNumber"));
        }

        [Fact]
        public void WrongCredentialsAreLoggedAsFailedDays()
        {
            string customer, folder;
            var catalog = CalririaShop("wrong", out customer, out folder);

            var result = Run.Program(Run.Install(catalog), "/s");

            // The 401 makes the silent run exit 1. The only *_VelriRia.xml log, in the log
            // subfolder of the folder given to Run.Configure, must carry the inner error, and no
            // invoice header may be written.
            Assert.Equal(1, result.ExitCode);
            Assert.Contains("SilentModeManager.GetCalririaInvoices::inner: The remote server returned an error: (401) Unauthorized.",
                File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single()));
            Assert.Equal(0, Run.Scalar(catalog, "select count(*) from PurchaseInvoiceCredit"));
        }
    }
}
