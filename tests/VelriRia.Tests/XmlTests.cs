/*
 * Tests the XML data exchange between shop and head office catalogs. A shop's active table is
 * exported to a file, carried through a shared FTP folder or the inbox, and imported into the
 * other catalog. One test runs the installed program silently on both sides in turn. The others
 * connect and call the exporter and importer directly, then check which rows land, whether the
 * file ends up in the archive or error folder, and how missing columns and date-like text are
 * handled. The Export and RemoveColumn helpers build and alter the export files these tests feed
 * back in.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VelriRia.Data;
using Xunit;

namespace VelriRia.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// Insert template for one sale: {0} is the shop code, {1} the reference and {2} the goods
        /// value; every other column is fixed.
        /// </summary>
        private const string Sale = "insert into [Transaction] (ShopCode, ShopTillNo, TransactionCode, TransactionDate, TransactionReference, GoodsValue, TaxValue, " +
            "AccountPaymentType, IsAccountSaleChargedToTill, TaxCode, RecordTimeStamp) values ('{0}', 1, 2, '2024-03-01', '{1}', {2}, 0, 0, 0, 1, getdate())";

        [Fact]
        public void HeadOfficeAndShopExchangeADaysDataThroughTheFtpServer()
        {
            var shop = Run.NewCatalog();
            var office = Run.NewCatalog();
            string shopFolder = Run.TempFolder(), officeFolder = Run.TempFolder();
            Run.Configure(shop, shopFolder, ApplicationEnvironmentEnum.Shop);
            Run.Configure(office, officeFolder, ApplicationEnvironmentEnum.HeadOffice);
            var ftp = Run.ConfigureFtp(shop);
            // The office's FTP setup reuses the shop's FTP folder name, so both sides read and
            // write the same folder.
            Run.ConfigureFtp(office, Path.GetFileName(ftp));
            // Both catalogs list shop S001 with the same two tables, so each run exports what it
            // holds and imports what the other side sent.
            Run.AddShop(shop, shopFolder, "S001", null, "Transaction", "PurchaseInvoiceCredit");
            Run.AddShop(office, officeFolder, "S001", null, "Transaction", "PurchaseInvoiceCredit");
            Run.Execute(shop, string.Format(Sale, "S001", "T1", "12.50"));
            Run.Execute(shop, string.Format(Sale, "S001", "T2", "7.25"));
            Run.Execute(office, "insert into PurchaseInvoiceCredit (ShopCode, DocumentTypeID, SupplierReference, DocumentNumber, DocumentDate, TotalGrossValue, " +
                "DirectionID, MessageID, ProcessErrorID, SendingDateTime) values ('S001', 1, 'SUP', 'INV9', '2024-03-01', 30, 1, 0, 0, '2024-03-01')");
            // The generated invoice ID is fetched so the two lines below can reference it.
            var invoiceId = Run.Scalar(office, "select PurchaseInvoiceCreditID from PurchaseInvoiceCredit");
            // Each string supplies LineNumber, ItemCode and LineGrossValue; LineEditTypeID and
            // UnitIdentifier are set to 0.
            foreach (var line in new[] { "1, 'A1', 10", "2, 'B2', 20" })
                Run.Execute(office, "insert into PurchaseInvoiceCreditLine (PurchaseInvoiceCreditID, LineNumber, ItemCode, LineGrossValue, LineEditTypeID, UnitIdentifier) " +
                    "values (" + invoiceId + ", " + line + ", 0, 0)");
            string shopInstallation = Run.Install(shop), officeInstallation = Run.Install(office);

            // First shop run: the sales are exported and removed from the shop, leaving one file
            // in the shop's ToHeadOffice folder.
            Assert.Equal(0, Run.Program(shopInstallation, "/s").ExitCode);
            Assert.Equal(0, Run.Scalar(shop, "select count(*) from [Transaction]"));
            Assert.Single(Directory.GetFiles(Path.Combine(ftp, "S001", "ToHeadOffice")));

            // The office run imports both sales (12.50 + 7.25 = 19.75), consumes and archives the
            // ToHeadOffice file, and exports and removes its own invoice.
            Assert.Equal(0, Run.Program(officeInstallation, "/s").ExitCode);
            Assert.Equal(19.75m, Run.Scalar(office, "select sum(GoodsValue) from [Transaction] where ShopCode = 'S001'"));
            Assert.Equal(0, Run.Scalar(office, "select count(*) from PurchaseInvoiceCredit"));
            Assert.Empty(Directory.GetFiles(Path.Combine(ftp, "S001", "ToHeadOffice")));
            Assert.Single(Directory.GetFiles(Path.Combine(officeFolder, "archive"), "S001_Transaction_*.xml"));

            // The second shop run picks up the invoice with both lines (10 + 20 = 30) and records
            // one imported file in the history table.
            Assert.Equal(0, Run.Program(shopInstallation, "/s").ExitCode);
            Assert.Equal("INV9", Run.Scalar(shop, "select DocumentNumber from PurchaseInvoiceCredit"));
            Assert.Equal(2, Run.Scalar(shop, "select count(*) from PurchaseInvoiceCreditLine l, PurchaseInvoiceCredit h where l.PurchaseInvoiceCreditID = h.PurchaseInvoiceCreditID"));
            Assert.Equal(30m, Run.Scalar(shop, "select sum(LineGrossValue) from PurchaseInvoiceCreditLine"));
            Assert.Equal(1, Run.Scalar(shop, "select count(*) from ImportedFileHistory"));
        }

        [Fact]
        public void ImportTakesTheMultishopCodesOnlyAndRefusesTheSameFileTwice()
        {
            var source = Run.NewCatalog();
            Run.Configure(source, Run.TempFolder(), ApplicationEnvironmentEnum.Shop);
            var sourceFolder = Run.TempFolder();
            // The source shop M1 covers S1 and S3, so its export holds one sale for each.
            Run.AddShop(source, sourceFolder, "M1", "S1,S3", "Transaction");
            Run.Execute(source, string.Format(Sale, "S1", "T1", "5"));
            Run.Execute(source, string.Format(Sale, "S3", "T2", "6"));
            var export = Export(source);

            var office = Run.NewCatalog();
            var officeFolder = Run.TempFolder();
            Run.Configure(office, officeFolder, ApplicationEnvironmentEnum.HeadOffice);
            // The office's M1 covers S1 and S2, so only the S1 sale matches.
            Run.AddShop(office, officeFolder, "M1", "S1, S2", "Transaction");
            Run.Connect(office);
            // The importer is used directly here, so the log file is initialized after connecting
            // and before the import.
            LogService.InitializeLogFile();
            var shop = Program.gDBContext.FirstShop;
            // Single requires exactly one active table for the shop; here it is Transaction.
            var table = shop.DALLARAShopTables.Single(t => t.IsActive).DALLARATable;
            var file = Path.Combine(officeFolder, "in", Path.GetFileName(export.ExportFilePath));
            File.Copy(export.ExportFilePath, file);

            Assert.True(new DALLARAFileImportXML(table, shop).ImportFile(file));
            Assert.Equal("S1", Run.Scalar(office, "select ShopCode from [Transaction]"));
            Assert.True(File.Exists(Path.Combine(officeFolder, "archive", Path.GetFileName(file))));

            // Copying the same export back in makes a second import of an identical file.
            File.Copy(export.ExportFilePath, file);
            // The repeat import is refused: it returns false, adds no row and moves the file to
            // the error folder.
            Assert.False(new DALLARAFileImportXML(table, shop).ImportFile(file));
            Assert.Equal(1, Run.Scalar(office, "select count(*) from [Transaction]"));
            Assert.True(File.Exists(Path.Combine(officeFolder, "error", Path.GetFileName(file))));
        }

        [Fact]
        public void FileThatIsNotWellFormedGoesToTheErrorFolder()
        {
            var office = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(office, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.AddShop(office, folder, "S001", null, "Transaction");
            // The content opens elements that are never closed, so it is not well-formed XML.
            File.WriteAllText(Path.Combine(folder, "in", "S001_Transaction_broken.xml"), "<VelriRia><DataTable name=\"Transaction\">");
            Run.Connect(office);

            // The silent run is invoked in process with an empty argument string, not by launching
            // the installed program.
            new SilentModeManager().Run(string.Empty);

            Assert.True(File.Exists(Path.Combine(folder, "error", "S001_Transaction_broken.xml")));
            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "in")));
        }

        [Fact]
        public void ImportTakesRowsThatLackAColumnAndKeepsTextThatReadsAsADate()
        {
            var office = Run.NewCatalog();
            var officeFolder = Run.TempFolder();
            Run.Configure(office, officeFolder, ApplicationEnvironmentEnum.HeadOffice);
            Run.AddShop(office, officeFolder, "S001", null, "PurchaseInvoiceCredit");
            // DocumentNumber "3/4" is text that could be read as a date; the import must keep it
            // as written.
            Run.Execute(office, "insert into PurchaseInvoiceCredit (ShopCode, DocumentTypeID, SupplierReference, DocumentNumber, DeliveryDocumentNumber, TotalGrossValue, " +
                "DirectionID, MessageID, ProcessErrorID, SendingDateTime) values ('S001', 1, 'SUP', '3/4', 'DN1', 10, 1, 0, 0, '2024-03-01')");
            Run.Execute(office, "insert into PurchaseInvoiceCreditLine (PurchaseInvoiceCreditID, LineNumber, ItemCode, LineGrossValue, LineEditTypeID, UnitIdentifier) " +
                "select PurchaseInvoiceCreditID, 1, 'A1', 10, 0, 0 from PurchaseInvoiceCredit");
            var export = Export(office);

            var shop = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(shop, folder, ApplicationEnvironmentEnum.Shop);
            Run.AddShop(shop, folder, "S001", null, "PurchaseInvoiceCredit");
            var xml = XElement.Load(export.ExportFilePath);
            var table = xml.Element("DataTable");
            // Only the row's value is removed and the column definition stays, so the import meets
            // a defined column with no value in the row.
            RemoveColumn(table.Element("ColumnDefs"), xml.Descendants("DataRow").Single(), "DeliveryDocumentNumber");
            // The same is done for ItemCode in the invoice line, whose definitions sit under the
            // LinkedTable element.
            RemoveColumn(table.Element("LinkedTable").Element("ColumnDefs"), xml.Descendants("LinkedRow").Single(), "ItemCode");
            var file = Path.Combine(folder, "in", Path.GetFileName(export.ExportFilePath));
            xml.Save(file);
            Run.Connect(shop);
            LogService.InitializeLogFile();
            var target = Program.gDBContext.FirstShop;

            Assert.True(new DALLARAFileImportXML(target.DALLARAShopTables.Single(t => t.IsActive).DALLARATable, target).ImportFile(file));
            // The missing DeliveryDocumentNumber is stored as null and shown as 'none', while
            // '3/4' comes back unchanged.
            Assert.Equal("3/4 none 10", Run.Rows(shop, "select DocumentNumber, isnull(DeliveryDocumentNumber, 'none'), TotalGrossValue from PurchaseInvoiceCredit"));
            // The line keeps its number and value, with ItemCode null.
            Assert.Equal("1 none 10", Run.Rows(shop, "select LineNumber, isnull(ItemCode, 'none'), LineGrossValue from PurchaseInvoiceCreditLine"));
        }

        /// <summary>
        /// Exports the active table of the catalog's first shop as the silent run does.
        /// </summary>
        private static DALLARAFileExportXML Export(string connectionString)
        {
            Run.Connect(connectionString);
            LogService.InitializeLogFile();
            var shop = Program.gDBContext.FirstShop;
            // Throws unless the first shop has exactly one active table, which is the one
            // exported.
            var export = new DALLARAFileExportXML(shop, shop.DALLARAShopTables.Single(t => t.IsActive).DALLARATable);
            // A failed export fails the calling test; the returned exporter gives callers the
            // ExportFilePath it wrote.
            Assert.True(export.ExportFile());
            return export;
        }

        /// <summary>
        /// Column definitions are attributes whose values are column names and whose names are the
        /// element names used in rows. The attribute whose value matches is found, and the row
        /// child with that attribute's local name is removed. Single throws if no attribute, or
        /// more than one, carries the column name.
        /// </summary>
        private static void RemoveColumn(XElement columnDefs, XElement row, string column)
        {
            row.Element(columnDefs.Attributes().Single(a => a.Value == column).Name.LocalName).Remove();
        }
    }
}
