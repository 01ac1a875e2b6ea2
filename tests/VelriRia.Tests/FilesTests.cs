/*
 * Integration tests for the file imports: supplier CSV invoices and credit notes, Euro data
 * journal CSVs, and a shop's PSV exports. CsvShop and PsvShop build a configured catalog whose
 * input folder lies under a temp folder; each test writes files there, runs the installed program
 * silently (or once calls the Euro data engine directly) and reads rows back. Imported files are
 * expected in the temp folder's archive subfolder, failed ones in error, and failure reasons in
 * the XML log under log. Files of other shops, or of kinds that are not imported, are expected to
 * stay where they are.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace VelriRia.Tests
{
    public class FilesTests
    {
        /// <summary>
        /// Target field to zero-based CSV column; quoted entries are constants. DocumentDate and
        /// DeliveryDocumentDate both read column 4, and DRSTotal reads column 19.
        /// </summary>
        private const string InvoiceMap = "ShopCode=0;DocumentNumber=1;DocumentTypeID=2;SupplierReference=3;DocumentDate=4;DeliveryDocumentNumber=5;" +
            "DeliveryDocumentDate=4;TotalGrossValue=6;TotalNetValue=7;TotalTaxValue=8;TotalAllowance=\"0\";LineNumber=9;ItemCode=10;ItemDescription=11;" +
            "ItemBarcode=12;CaseQuantity=\"0\";LineQuantity=13;UnitPrice=14;LineNetValue=15;LineTaxValue=16;LineGrossValue=\"0\";LineDiscountValue=\"0\";" +
            "TaxRate=17;Department=18;SubDepartment=\"\";DRSTotal=19";

        /// <summary>
        /// A configured catalog with a CSV map and the folder a supplier's files land in.
        /// </summary>
        private static string CsvShop(string map, int docType, out string folder, out string csvFolder)
        {
            var connectionString = Run.NewCatalog();
            folder = Run.TempFolder();
            csvFolder = Path.Combine(folder, "csv");
            Directory.CreateDirectory(csvFolder);
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.HeadOffice);
            Run.ConfigureFtp(connectionString);
            // docType becomes DocTypeID: 0 for the invoice map, 10 for the Euro data journals.
            Run.Execute(connectionString, string.Format("insert into CSVMap (Name, DocTypeID, Map) values ('Supplier', {0}, '{1}')", docType, map));
            // CSV shop code S01 in the files stands for catalog shop SHOP1; rows with any other
            // code are expected to be skipped.
            Run.Execute(connectionString, string.Format("insert into CSVShopConfig (ShopCode, CSVMapID, CSVShopCode, CSVFolderPath) " +
                "select 'SHOP1', CSVMapID, 'S01', '{0}' from CSVMap", csvFolder));
            return connectionString;
        }

        [Fact]
        public void SilentRunImportsInvoicesAndCreditNotesOfTheShopFromCsv()
        {
            string folder, csvFolder;
            var catalog = CsvShop(InvoiceMap, 0, out folder, out csvFolder);
            // A header line, then rows. The S02 row belongs to another shop and is expected to be
            // ignored.
            File.WriteAllLines(Path.Combine(csvFolder, "inv.csv"), new[]
            {
                "Shop,DocNo,DocType,Supplier,DocDate,DelNo,Gross,Net,Tax,LineNo,ItemCode,Description,Barcode,Qty,Price,LineNet,LineTax,VatRate,Dept,DRS",
                "S01,INV1,Invoice,SUPA,15/03/2024,DN1,24.60,20.00,4.60,1,ITM1,Widget,5012345678900,2,5.00,10.00,2.30,0.23,10,0.40",
                "S01,INV1,Invoice,SUPA,15/03/2024,DN1,24.60,20.00,4.60,0,ITM2,Gadget,5012345678917,1,10.00,10.00,2.30,23,10,0.40",
                "S01,CR1,Credit Note,SUPA,6/3/2024 10:00:00,DN2,-12.30,-10.00,-2.30,1,ITM2,\"Gadget \"\"XL\"\", boxed\",5012345678917,-1,10.00,-10.00,-2.30,23,10,0",
                "S02,X9,Invoice,SUPB,15/03/2024,DN9,1,1,0,1,ITMX,Other,1,1,1,1,0,0,10,5",
            });
            // This file holds only an S02 row.
            File.WriteAllText(Path.Combine(csvFolder, "other.csv"), "Shop,DocNo\nS02,X1\n");

            var run = Run.Program(Run.Install(catalog), "/s");

            Assert.True(run.ExitCode == 0, run.EventLog + run.Output);
            // The credit note's negative amounts come back positive with type 1, and 6/3/2024 with
            // a time is read day first as 2024-03-06.
            Assert.Equal("SHOP1 INV1 0 SUPA 2024-03-15 DN1 2024-03-15 24.6 20 4.6 1|SHOP1 CR1 1 SUPA 2024-03-06 DN2 2024-03-06 12.3 10 2.3 1", Run.Rows(catalog,
                "select ShopCode, DocumentNumber, DocumentTypeID, SupplierReference, DocumentDate, DeliveryDocumentNumber, DeliveryDocumentDate, " +
                "TotalGrossValue, TotalNetValue, TotalTaxValue, DirectionID from PurchaseInvoiceCredit order by PurchaseInvoiceCreditID"));
            // ITM1's rate 0.23 is stored as 23, and ITM2's line number 0 as 2. Gross is net plus
            // tax, 10 + 2.3 = 12.3, though the map fixes LineGrossValue at 0. INV1's DRS total
            // 0.40 adds a third line DRS, quantity 1 at 0.40 with no tax; CR1's DRS of 0 adds
            // none.
            Assert.Equal("INV1 1 ITM1 2 5 10 2.3 12.3 23 10|INV1 2 ITM2 1 10 10 2.3 12.3 23 10|INV1 3 DRS 1 0.4 0.4 0 0.4 0 DRS|CR1 1 ITM2 1 10 10 2.3 12.3 23 10",
                Run.Rows(catalog, "select h.DocumentNumber, l.LineNumber, l.ItemCode, l.LineQuantity, l.UnitPrice, l.LineNetValue, l.LineTaxValue, l.LineGrossValue, " +
                "l.TaxRate, l.Department from PurchaseInvoiceCreditLine l join PurchaseInvoiceCredit h on h.PurchaseInvoiceCreditID = l.PurchaseInvoiceCreditID " +
                "order by l.PurchaseInvoiceCreditLineID"));
            // The quoted field with doubled quotes and a comma is read as one value.
            Assert.Equal("Gadget \"XL\", boxed", Run.Scalar(catalog, "select ItemDescription from PurchaseInvoiceCreditLine where PurchaseInvoiceCreditID = " +
                "(select PurchaseInvoiceCreditID from PurchaseInvoiceCredit where DocumentNumber = 'CR1')"));
            Assert.True(File.Exists(Path.Combine(folder, "archive", "inv.csv")));
            // With no S01 rows, other.csv stays in the CSV folder.
            Assert.True(File.Exists(Path.Combine(csvFolder, "other.csv")));
        }

        [Fact]
        public void CsvFileThatCannotBeReadGoesToTheErrorFolderWithTheReasonInTheLog()
        {
            string folder, csvFolder;
            var catalog = CsvShop(InvoiceMap, 0, out folder, out csvFolder);
            // "15th March" in the date column cannot be parsed.
            File.WriteAllLines(Path.Combine(csvFolder, "bad.csv"), new[] { "Shop,DocNo,DocType,Supplier,DocDate", "S01,INV1,Invoice,SUPA,15th March" });

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.Equal(1, result.ExitCode);
            Assert.True(File.Exists(Path.Combine(folder, "error", "bad.csv")));
            Assert.Contains("Cannot convert value: [15th March] to valid Date", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single()));
            // Nothing from the failing file is left in the catalog.
            Assert.Equal(0, Run.Scalar(catalog, "select count(*) from PurchaseInvoiceCredit"));
        }

        /// <summary>
        /// Journal columns read by the asserts: date, shop, line number, category, account
        /// reference, text with a one-letter prefix, c or d, and amount.
        /// </summary>
        [Fact]
        public void SilentRunImportsTheEuroDataJournalsAndReplacesTheDayOnReimport()
        {
            string folder, csvFolder;
            var catalog = CsvShop("ACC=7", 10, out folder, out csvFolder);
            // Two old sales, on the journal day and the day before: the import is expected to
            // replace the first and keep the second.
            var sale = "insert into [Transaction] (ShopCode, ShopTillNo, TransactionCode, TransactionDate, TransactionReference, GoodsValue, TaxValue, " +
                "AccountPaymentType, IsAccountSaleChargedToTill, TaxCode) values ('SHOP1', 1, 1, '{0}', 'OLD', 1, 0, 0, 0, 0)";
            Run.Execute(catalog, string.Format(sale, "2024-03-15"));
            Run.Execute(catalog, string.Format(sale, "2024-03-14"));
            // A reference of the form dept-sub-tax is split into department, subdepartment and tax
            // code, so 10-01-1 is department 10, subdepartment 01, tax code 1.
            var journals = new[]
            {
                "2024-03-15,S01,,1,60 - Sales & Collections,,,10-01-1,S Grocery 23%,c,100.00",
                "2024-03-15,S01,,2,60 - Sales & Collections,,,10-01-1 VAT,V VAT 23%,c,23.00",
                "2024-03-15,S01,,3,60 - Sales & Collections,,,10-02-0,S Fresh 0%,c,40.00",
                "2024-03-15,S01,,4,60 - Sales & Collections,,,5,T Cash,d,163.00",
                "2024-03-15,S01,,5,60 - Sales & Collections,,,ACC-1,T On account,c,12.00",
                "2024-03-15,S01,,6,65 - Consignment,,,20-02-0,S Lottery,c,10.00",
                "2024-03-15,S01,,7,20 - Sales,,,CUST9,S Account sale,d,50.00",
                "2024-03-15,S01,,9,20 - Sales,,,CUST8,Refund,d,5.00",
                "2024-03-15,S02,,8,60 - Sales & Collections,,,10-01-1,S Other shop,c,999.00",
            };
            var installation = Run.Install(catalog);

            // Two passes over the same file must give the same rows, not doubled ones.
            for (var run = 0; run < 2; run++)
            {
                File.WriteAllLines(Path.Combine(csvFolder, "euro.csv"), journals);
                var result = Run.Program(installation, "/s");

                Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
                // The 10-01-1 VAT line (23.00) joins the 10-01-1 goods line (100.00) into goods
                // 123 with tax 23. Cash keeps 163 under code 5; On account takes code 7 from the
                // ACC=7 map and goes negative, -12. The Consignment line gets "[B]" before its
                // name, both 20 - Sales lines get code 2 with or without a prefix, and the S02
                // line is dropped.
                Assert.Equal("2024-03-14 1 OLD    0 1 0|2024-03-15 1 10-01-1 Grocery 23% 10 01 1 123 23|2024-03-15 1 10-02-0 Fresh 0% 10 02 0 40 0|" +
                    "2024-03-15 5 5 Cash   0 163 0|2024-03-15 7 ACC-1 On account   0 -12 0|2024-03-15 1 20-02-0 [B] Lottery 20 02 0 10 0|" +
                    "2024-03-15 2 CUST9 Account sale   0 50 0|2024-03-15 2 CUST8 Refund   0 5 0", Run.Rows(catalog, "select TransactionDate, TransactionCode, TransactionReference, " +
                    "isnull(TransactionSecondReference, ''), isnull(Department, ''), isnull(SubDepartment, ''), TaxCode, GoodsValue, TaxValue from [Transaction] " +
                    "where ShopCode = 'SHOP1' order by TransactionID"));
                Assert.True(File.Exists(Path.Combine(folder, "archive", "euro.csv")));
                // The archived copy is removed, so the second pass is checked for a new one.
                File.Delete(Path.Combine(folder, "archive", "euro.csv"));
            }
            // Departments, subdepartments, tax rates and transaction types are made from the
            // journal references and texts.
            Assert.Equal("10 01 Grocery 23%|10 02 Fresh 0%|20 02 Lottery", Run.Rows(catalog, "select d.Code, s.Code, s.Name from SubDepartment s " +
                "join Department d on d.DepartmentID = s.DepartmentID where d.ShopCode = 'SHOP1' order by d.Code, s.Code"));
            Assert.Equal("0 Fresh 0% 0|1 Grocery 23% 23", Run.Rows(catalog, "select Code, Name, Rate from TaxRate where ShopCode = 'SHOP1' order by Code"));
            Assert.Equal("1 Sales|2 Accont Sales|5 Cash|7 On account", Run.Rows(catalog, "select Code, Name from TransactionType where ShopCode = 'SHOP1' order by Code"));
        }

        /// <summary>
        /// Calls the Euro data engine directly: a file with an amount of "x" must throw, and a good
        /// file for the same department must then still save department 30 and subdepartment 01.
        /// </summary>
        [Fact]
        public void EuroDataImportAfterAFailedOneSavesTheDepartmentsAgain()
        {
            string folder, csvFolder;
            var catalog = CsvShop("ACC=7", 10, out folder, out csvFolder);
            var journal = "2024-03-15,S01,,1,60 - Sales & Collections,,,30-01-1,S Bakery 23%,c,{0}";
            File.WriteAllText(Path.Combine(csvFolder, "bad.csv"), string.Format(journal, "x"));
            File.WriteAllText(Path.Combine(csvFolder, "good.csv"), string.Format(journal, "10.00"));
            // Without Run.Program, the test connects, starts the log file and loads the shop
            // configs itself before calling ImportFile.
            Run.Connect(catalog);
            LogService.InitializeLogFile();
            var shopConfigs = new VelriRia.ObjectStore.CSVShopConfigs();
            shopConfigs.Load();

            Assert.ThrowsAny<System.Exception>(() => CSVImport.EuroDataImportEngine.ImportFile(shopConfigs.First, Path.Combine(csvFolder, "bad.csv")));
            Assert.True(CSVImport.EuroDataImportEngine.ImportFile(shopConfigs.First, Path.Combine(csvFolder, "good.csv")));
            Assert.Equal("30 01 Bakery 23%", Run.Rows(catalog, "select d.Code, s.Code, s.Name from SubDepartment s join Department d on d.DepartmentID = s.DepartmentID"));
        }

        /// <summary>
        /// A shop whose EPoS leaves PSV files in a folder of its own.
        /// </summary>
        private static string PsvShop(out string folder, out string psvFolder)
        {
            var connectionString = Run.NewCatalog();
            folder = Run.TempFolder();
            psvFolder = Path.Combine(folder, "psv");
            Directory.CreateDirectory(psvFolder);
            // Shop environment, unlike the head-office CSV setup; AddShop and the update switch
            // SHOP1 to PSV files read from psvFolder.
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.Shop);
            Run.ConfigureFtp(connectionString);
            Run.AddShop(connectionString, folder, "SHOP1", null);
            Run.Execute(connectionString, string.Format("update DALLARAShop set HasPsvFile = 1, PsvFileImportPath = '{0}'", psvFolder));
            return connectionString;
        }

        [Fact]
        public void SilentRunImportsEveryKindOfPsvFileOfTheShop()
        {
            string folder, psvFolder;
            var catalog = PsvShop(out folder, out psvFolder);
            // An old tax rate that the tax file is expected to replace.
            Run.Execute(catalog, "insert into TaxRate (ShopCode, Code, Rate, Name) values ('SHOP1', 9, 9, 'old')");
            // Each array is a file name followed by its lines, and every name starts with the shop
            // code. The stock items file has no header line, so its first row is data. misc.psv is
            // not a kind that is imported and is expected to stay.
            var files = new[]
            {
                new[] { "SHOP1_transactiontypes.psv", "CODE|NAME", "1|Sales", "5|Cash" },
                new[] { "SHOP1_tax.psv", "CODE|RATE", "1|23%", "2|13.5" },
                new[] { "SHOP1_departments.psv", "CODE|NAME", "10|Grocery", "AB|Alcohol", "30|1|x|Bakery/Bread", "30|2|x|Bakery -- Cakes", "40|1|x|Dairy/Milk" },
                new[] { "SHOP1_suppliers.psv", "REF|NAME|A1|A2|A3|A4|CONTACT|PHONE|STATION", "SUP1|Acme Foods|1 Main St|Town|County|X1|Joe|0123|A12", "SUP2||||||||" },
                new[] { "SHOP1_customers.psv", "REF|NAME|A1|A2|A3|A4|CONTACT|PHONE|STATION", "CUST1|Jane|||||||" },
                new[] { "SHOP1_stockitems.psv", "SUPP1|ITM1|5012345678900,5012345678917|05012345678924|Widget 500g|10", "SUPP1||5099999999999|5012345678931|Gadget|10" },
                new[] { "SHOP1_purchases.psv", "TH|PIN|SUPA|PO100|2024-03-15|SREF1|DN100", "TL|1|x|ITM1|5012345678900|Widget|2|5.00|0|x|23|10",
                    "TL|2|x|ITM2|5012345678917|Gadget|1|10.00|1.00|x|23|10|3", "TH|PCR|SUPA|RET5|2024-03-16||DN101", "TL|1|x|ITM1|5012345678900|Widget|1|5.00|0|x|23|10",
                    "TH|PIN|SUPB|PO200|2024-03-17|SREF2", "TL|1|x|ITM1|5012345678900|Widget|1|5.00|0|x|23|10" },
                new[] { "SHOP1_sales_240315.psv", "SHOP1|1||1|240315|R001|Grocery|12.30|2.30|10|01||1||0", "SHOP1|1|CUST1|2|240315|R002|Account sale|50.00|0||||||1" },
                new[] { "SHOP1_misc.psv", "1|2" },
            };
            foreach (var file in files)
                File.WriteAllLines(Path.Combine(psvFolder, file[0]), file.Skip(1));

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            Assert.Equal("1 Sales|5 Cash", Run.Rows(catalog, "select Code, Name from TransactionType where ShopCode = 'SHOP1' order by Code"));
            // A % sign on the rate is dropped and the name is the rate plus " %": "23%" gives 23
            // and "23 %".
            Assert.Equal("1 23 23 %|2 13.5 13.5 %", Run.Rows(catalog, "select Code, Rate, Name from TaxRate where ShopCode = 'SHOP1' order by Code"));
            // Two-field lines are departments; four-field lines split the last field on / or --
            // into department and subdepartment names. The numeric code 10 keeps 10 as
            // DepartmentID, and the others get 6566, 6567 and 6568 in file order.
            Assert.Equal("10 10 Grocery|6566 AB Alcohol|6567 30 Bakery|6568 40 Dairy", Run.Rows(catalog, "select DepartmentID, Code, Name from Department where ShopCode = 'SHOP1' order by DepartmentID"));
            Assert.Equal("30 1 Bread|30 2 Cakes|40 1 Milk", Run.Rows(catalog, "select d.Code, s.Code, s.Name from SubDepartment s " +
                "join Department d on d.DepartmentID = s.DepartmentID where d.ShopCode = 'SHOP1' order by d.Code, s.Code"));
            // Customers are ledger 0 and suppliers ledger 1. SUP1's station A12 is stored as A#12,
            // and SUP2, with no name, gets NO NAME FROM EPoS.
            Assert.Equal("0 CUST1 Jane |1 SUP1 Acme Foods A#12|1 SUP2 NO NAME FROM EPoS ", Run.Rows(catalog, "select AccountLedgerID, AccountReference, AccountName, " +
                "isnull(VALVIDORAccountNumber, '') from TraderAccount where ShopCode = 'SHOP1' order by AccountLedgerID, AccountReference"));
            // One StockItem row per barcode: the comma list gives type 1 and the next field type
            // 2. Gadget has no item code and is stored under 678931, the last six digits of its
            // type-2 barcode; its type-1 barcode is not stored.
            Assert.Equal("ITM1 5012345678900 1 10 Widget 500g|ITM1 5012345678917 1 10 Widget 500g|ITM1 05012345678924 2 10 Widget 500g|678931 5012345678931 2 10 Gadget",
                Run.Rows(catalog, "select ItemCode, ItemBarCode, BarCodeType, DepartmentCode, ItemDescription from StockItem where ShopCode = 'SHOP1' and SupplierCode = 'SUPP1' " +
                "order by StockItemID"));
            // PIN heads are type 2 and PCR type 3. PO100: net 10 + 10 = 20, tax 2.30 + 2.07 =
            // 4.37, allowance 1, gross 20 + 4.37 - 1 = 23.37. RET5 has no supplier reference and
            // takes SUPA; PO200 has no delivery number and takes PO200.
            Assert.Equal("2 SREF1 PO100 2024-03-15 DN100 20 4.37 1 23.37|3 SUPA RET5 2024-03-16 DN101 5 1.15 0 6.15|2 SREF2 PO200 2024-03-17 PO200 5 1.15 0 6.15", Run.Rows(catalog, "select DocumentTypeID, " +
                "SupplierReference, OrderReturnNumber, OrderReturnDate, DeliveryDocumentNumber, TotalNetValue, TotalTaxValue, TotalAllowance, TotalGrossValue " +
                "from PurchaseOrderReturn where ShopCode = 'SHOP1' order by PurchaseOrderReturnID"));
            Assert.Equal("PO100 1 10 2.3 12.3 0|PO100 2 10 2.07 11.07 3|RET5 1 5 1.15 6.15 0|PO200 1 5 1.15 6.15 0", Run.Rows(catalog, "select h.OrderReturnNumber, l.LineNumber, " +
                "l.LineNetValue, l.LineTaxValue, l.LineGrossValue, l.CaseQuantity from PurchaseOrderReturnLine l join PurchaseOrderReturn h " +
                "on h.PurchaseOrderReturnID = l.PurchaseOrderReturnID order by l.PurchaseOrderReturnLineID"));
            // 240315 in a sales line is yyMMdd, 2024-03-15. The account sale has tax code 0, and
            // its last field 1 sets IsAccountSaleChargedToTill.
            Assert.Equal("1  1 2024-03-15 R001 Grocery 10 01 12.3 2.3 1 False|1 CUST1 2 2024-03-15 R002 Account sale   50 0 0 True", Run.Rows(catalog,
                "select ShopTillNo, isnull(CustomerAccountNumber, ''), TransactionCode, TransactionDate, TransactionReference, TransactionSecondReference, " +
                "isnull(Department, ''), isnull(SubDepartment, ''), GoodsValue, TaxValue, TaxCode, IsAccountSaleChargedToTill from [Transaction] order by TransactionID"));
            // The first eight files are archived under their own names.
            Assert.Equal(files.Take(8).Select(f => f[0]).OrderBy(f => f), Directory.GetFiles(Path.Combine(folder, "archive")).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "SHOP1_misc.psv" }, Directory.GetFiles(psvFolder).Select(Path.GetFileName));
        }

        /// <summary>
        /// The sales file's second line is dated 240316, not its file's 240315, so the whole file
        /// is rolled back and moved to error. The purchases file, read with EPoSCode HT, has a head
        /// of unknown type XXX whose line is expected to be passed over without the PO line error,
        /// and a PO302 head with no lines.
        /// </summary>
        [Fact]
        public void PsvSalesFileWithABadLineIsRolledBackAndMovedToTheErrorFolder()
        {
            string folder, psvFolder;
            var catalog = PsvShop(out folder, out psvFolder);
            File.WriteAllLines(Path.Combine(psvFolder, "SHOP1_sales_240315.psv"), new[]
            {
                "SHOP1|1||1|240315|R001|Grocery|12.30|2.30|10|01||1||0",
                "SHOP1|1||1|240316|R002|Grocery|1.00|0|10|01||1||0",
            });
            Run.Execute(catalog, "update DALLARAShop set EPoSCode = 'HT'");
            File.WriteAllLines(Path.Combine(psvFolder, "SHOP1_purchases.psv"), new[] { "TH|PIN|SUPC|X|2024-03-18|S3|PO300", "TL|1|x|ITM1|5012345678900|Widget|2|5.00|0|x|23|10",
                "TH|XXX|SUPC|X|2024-03-18|S3|PO301", "TL|1|x|ITM2|5012345678917|Gadget|1|10.00|0|x|23|10", "TH|PIN|SUPC|X|2024-03-18|S3|PO302" });

            var result = Run.Program(Run.Install(catalog), "/s");

            Assert.Equal(1, result.ExitCode);
            // Even the valid first sales line is gone.
            Assert.Equal(0, Run.Scalar(catalog, "select count(*) from [Transaction]"));
            Assert.True(File.Exists(Path.Combine(folder, "error", "SHOP1_sales_240315.psv")));
            // Only PO300 has a stored line.
            Assert.Equal("PO300 1 2", Run.Rows(catalog, "select h.OrderReturnNumber, l.LineNumber, l.LineQuantity from PurchaseOrderReturn h " +
                "join PurchaseOrderReturnLine l on l.PurchaseOrderReturnID = h.PurchaseOrderReturnID"));
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single());
            Assert.Contains("does not match with Transaction Date", log);
            Assert.DoesNotContain("Unexpected error while adding PO Line", log);
        }
    }
}
