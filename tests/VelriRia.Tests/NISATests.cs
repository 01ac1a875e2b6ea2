using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VelriRia.Tests
{
    public class NISATests
    {
        private static readonly DateTime Day = DateTime.Today.AddDays(-1);
        private static readonly string Port = Environment.GetEnvironmentVariable("NISA_PORT") ?? "8083";

        private static string Document(string response, string number, string store, DateTime date, string lines)
        {
            return string.Format("<{0}><docHeader><documentNumber>{1}</documentNumber><storeId>{2}</storeId><supplierId>NISA01</supplierId>" +
                "<documentDate>{3:yyyy-MM-dd}</documentDate><ocsOrderNumber>OCS5</ocsOrderNumber><orderDate>{4:yyyy-MM-dd}</orderDate>" +
                "<awrs_reference>AWRS1</awrs_reference><totalVolSurcharge>0.5</totalVolSurcharge></docHeader>{5}</{0}>", response, number, store, date, date.AddDays(-1), lines);
        }

        private static string Line(int number, string item, double net, double vat, double rate)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<docLine><lineNo>{0}</lineNo><itemCode>{1}</itemCode><itemDescription>Item {1}</itemDescription>" +
                "<unitsPerPack>12</unitsPerPack><confirmedQty>2</confirmedQty><unitPrice>{2}</unitPrice><lineNetVal>{2}</lineNetVal><lineVATVal>{3}</lineVATVal>" +
                "<vatRate>{4}</vatRate><outerEAN>50000000{0:00000}</outerEAN></docLine>", number, item, net, vat, rate);
        }

        /// <summary>
        /// A catalog with shop S001 on store ST1 of an account of the NISA stand-in, and an order of the shop under its dispatch number.
        /// </summary>
        private static string NisaShop(out string account, out string folder)
        {
            var catalog = Run.NewCatalog();
            folder = Run.TempFolder();
            Run.Configure(catalog, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(catalog);
            Run.AddShop(catalog, folder, "S001", null);
            account = "N" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var data = Path.Combine(Run.StandIns, "nisa", account);
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "account.json"), "{\"password\": \"pw\", \"stores\": [\"ST1\", \"ST9\"]}");
            File.WriteAllText(Path.Combine(data, "invoice.xml"), "<data>" + Document("invoiceResponse", "INV100", "ST1", Day, Line(1, "IT1", 12, 0, 0) + Line(2, "IT2", 10, 2.3, 23)) +
                Document("invoiceResponse", "INV101", "ST9", Day, Line(1, "IT1", 6, 0, 0)) + Document("invoiceResponse", "INV102", "ST1", Day.AddDays(-20), Line(1, "IT1", 6, 0, 0)) + "</data>");
            File.WriteAllText(Path.Combine(data, "cdnote.xml"), "<data>" + Document("creditNoteResponse", "CR200", "ST1", Day, Line(1, "IT2", 5, 1.15, 23)) + "</data>");
            File.WriteAllText(Path.Combine(data, "dispatch.xml"), string.Format("<data><dispatchResponse><storeId>ST1</storeId><ocsOrderNumber>OCS5</ocsOrderNumber>" +
                "<dispatchNumber>DSP77</dispatchNumber><deliveryDate>{0:yyyy-MM-dd}</deliveryDate></dispatchResponse></data>", Day));
            File.WriteAllText(Path.Combine(data, "catalogue.xml"), "<data><catalogueResponse store=\"ST1\"><product><productCode>IT1</productCode><innerEAN>5000000000011</innerEAN></product></catalogueResponse></data>");
            Run.Execute(catalog, string.Format("insert into NISAApiConfig (APIUrl, APIUserName, APIPassword, SendConfirmation) values ('http://127.0.0.1:{0}/nisa', '{1}', 'pw', 0)", Port, account));
            Run.Execute(catalog, string.Format("insert into NISAGetConfig (DALLARAShopID, APIShopCode, StartDate) select DALLARAShopID, 'ST1', '{0:yyyy-MM-dd}' from DALLARAShop", Day.AddDays(-30)));
            Run.Execute(catalog, "insert into PurchaseOrderReturn (ShopCode, DocumentTypeID, SupplierReference, OrderReturnNumber, DeliveryDocumentNumber, DirectionID, MessageID, " +
                "ProcessErrorID, SendingDateTime) values ('S001', 2, 'NISA', 'PO1', 'DSP77', 1, 0, 0, getdate())");
            return catalog;
        }

        [Fact]
        public void SilentRunImportsTheStoresDocumentsOnceAndReKeysItsOrders()
        {
            string account, folder;
            var catalog = NisaShop(out account, out folder);
            var installation = Run.Install(catalog);

            for (var run = 0; run < 2; run++)
            {
                var result = Run.Program(installation, "/s");
                Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            }

            Assert.Equal(string.Format("INV100 0 NISA01 {0:yyyy-MM-dd} OCS5 {1:yyyy-MM-dd} AWRS1 0.5 22 2.3 24.3|CR200 1 NISA01 {0:yyyy-MM-dd} OCS5 {1:yyyy-MM-dd} AWRS1 0.5 5 1.15 6.15",
                Day, Day.AddDays(-1)), Run.Rows(catalog, "select DocumentNumber, DocumentTypeID, SupplierReference, DocumentDate, DeliveryDocumentNumber, DeliveryDocumentDate, " +
                "SysNotes, Surcharge, TotalNetValue, TotalTaxValue, TotalGrossValue from PurchaseInvoiceCredit where ShopCode = 'S001' order by DocumentTypeID"));
            Assert.Equal("INV100 1 IT1 5000000000011 12 2 12 0 12 0|INV100 2 IT2 5000000000002 12 2 10 2.3 12.3 23|CR200 1 IT2 5000000000001 12 2 5 1.15 6.15 23",
                Run.Rows(catalog, "select h.DocumentNumber, l.LineNumber, l.ItemCode, l.ItemBarcode, l.CaseQuantity, l.LineQuantity, l.LineNetValue, l.LineTaxValue, " +
                "l.LineGrossValue, l.TaxRate from PurchaseInvoiceCreditLine l join PurchaseInvoiceCredit h on h.PurchaseInvoiceCreditID = l.PurchaseInvoiceCreditID " +
                "order by h.DocumentTypeID, l.LineNumber"));
            Assert.Equal(string.Format("OCS5 DSP77 {0:yyyy-MM-dd}", Day), Run.Rows(catalog, "select OcsOrderNumber, DispatchNumber, DeliveryDate from NISANumberLookUp"));
            Assert.Equal(string.Format("PO1 OCS5 DSP77 {0:yyyy-MM-dd}", Day), Run.Rows(catalog, "select OrderReturnNumber, DeliveryDocumentNumber, SysNotes, DeliveryDocumentDate from PurchaseOrderReturn"));
            Assert.Equal(4, Run.Scalar(catalog, "select count(*) from NISAGetLog where GetSuccess = 1"));
        }

        [Fact]
        public void QueueModeTakesTheDocumentsNotYetConfirmedAndAWrongPasswordIsLogged()
        {
            string account, folder;
            var catalog = NisaShop(out account, out folder);
            Run.Execute(catalog, "update NISAApiConfig set SendConfirmation = 1");
            var installation = Run.Install(catalog);
            var arguments = string.Format("mod=nisa;shop=S001;get={0:yyyyMMdd}", Day);

            Assert.Equal(0, Run.Program(installation, "/s", arguments).ExitCode);
            Assert.Equal(0, Run.Program(installation, "/s", arguments).ExitCode);

            Assert.Equal("CR200|INV100|INV102", Run.Rows(catalog, "select GetReference from NISAGetLog order by GetReference"));
            Run.Execute(catalog, "update NISAApiConfig set APIPassword = 'wrong'");
            Directory.Delete(Path.Combine(folder, "log"), true);
            Directory.CreateDirectory(Path.Combine(folder, "log"));

            Assert.Equal(1, Run.Program(installation, "/s").ExitCode);
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single());
            Assert.Contains("SilentModeManager.GetNisaInvoices: NISA Response Erroro: 401: Invalid user name or password", log);
            Assert.Contains("Starting Import Process...", log);
        }
    }
}
