-- CBE EPoS back-office database stand-in (see README.md): the database CBE on the stand-ins' MariaDB, holding what the
-- CBE_* procedures of ConnectDT (EPoSLink_init) read, per site: departments, sub-departments, VAT codes, till
-- transaction types, customer and supplier accounts, products, the sales journal of each day and the deliveries with
-- their lines. start.sh loads it once, with a sample site CBE1 whose sales and deliveries are dated yesterday.
CREATE DATABASE CBE;
USE CBE;

CREATE TABLE Dept (SiteID varchar(10) NOT NULL, DeptCode varchar(32) NOT NULL, DeptName varchar(60) NOT NULL,
    PRIMARY KEY (SiteID, DeptCode));
CREATE TABLE SubDept (SiteID varchar(10) NOT NULL, DeptCode varchar(32) NOT NULL, SubDeptCode varchar(10) NOT NULL,
    SubDeptName varchar(60) NOT NULL, PRIMARY KEY (SiteID, DeptCode, SubDeptCode));
CREATE TABLE Vat (SiteID varchar(10) NOT NULL, VatCode int NOT NULL, Rate decimal(18, 4) NOT NULL, Description varchar(20) NOT NULL,
    PRIMARY KEY (SiteID, VatCode));
CREATE TABLE TillType (SiteID varchar(10) NOT NULL, TypeCode int NOT NULL, TypeName varchar(20) NOT NULL, PRIMARY KEY (SiteID, TypeCode));
-- Ledger 0: customers, 1: suppliers
CREATE TABLE Account (SiteID varchar(10) NOT NULL, Ledger int NOT NULL, AccountNo varchar(20) NOT NULL, Name varchar(60) NOT NULL,
    Address1 varchar(60), Address2 varchar(60), Address3 varchar(60), Address4 varchar(60), Contact varchar(60), Phone varchar(30),
    AccountingRef varchar(20), PRIMARY KEY (SiteID, Ledger, AccountNo));
CREATE TABLE Product (SiteID varchar(10) NOT NULL, SupplierNo varchar(20) NOT NULL, ItemCode varchar(20) NOT NULL, Barcode varchar(30) NOT NULL,
    Description varchar(60) NOT NULL, DeptCode varchar(32), SubDeptCode varchar(10), PRIMARY KEY (SiteID, ItemCode, Barcode));
CREATE TABLE SaleJournal (SiteID varchar(10) NOT NULL, SaleDate datetime NOT NULL, TillNo int NOT NULL, TypeCode int NOT NULL,
    Reference varchar(20), Description varchar(20), AccountNo varchar(8), DeptCode varchar(32), SubDeptCode varchar(20), VatCode int NOT NULL,
    Goods decimal(19, 4) NOT NULL, Vat decimal(19, 4) NOT NULL, KEY (SiteID, SaleDate));
-- DocType INV invoice, CRN credit note, DEL delivery, RET return
CREATE TABLE Delivery (DeliveryRef varchar(50) NOT NULL PRIMARY KEY, SiteID varchar(10) NOT NULL, DeliveryDate datetime NOT NULL,
    DocType char(3) NOT NULL, SupplierNo varchar(20) NOT NULL, DocumentNumber varchar(20) NOT NULL, DeliveryNumber varchar(20),
    Net decimal(19, 4) NOT NULL, Vat decimal(19, 4) NOT NULL, Gross decimal(19, 4) NOT NULL, KEY (SiteID, DeliveryDate));
CREATE TABLE DeliveryLine (DeliveryRef varchar(50) NOT NULL, LineNumber int NOT NULL, ItemCode varchar(20), Barcode varchar(30),
    Description varchar(60), DeptCode varchar(10), SubDeptCode varchar(10), CaseQty decimal(18, 4) NOT NULL, Qty decimal(18, 4) NOT NULL,
    UnitCost decimal(19, 4) NOT NULL, Net decimal(19, 4) NOT NULL, Vat decimal(19, 4) NOT NULL, Gross decimal(19, 4) NOT NULL,
    VatRate decimal(18, 4) NOT NULL, PRIMARY KEY (DeliveryRef, LineNumber));

INSERT INTO Dept VALUES ('CBE1', '10', 'Grocery'), ('CBE1', '20', 'Tobacco');
INSERT INTO SubDept VALUES ('CBE1', '10', '101', 'Tins'), ('CBE1', '10', '102', 'Bread'), ('CBE1', '20', '201', 'Cigarettes');
INSERT INTO Vat VALUES ('CBE1', 1, 23, 'Standard 23%'), ('CBE1', 2, 0, 'Zero');
INSERT INTO TillType VALUES ('CBE1', 1, 'Sales'), ('CBE1', 5, 'Cash'), ('CBE1', 6, 'Card');
INSERT INTO Account VALUES ('CBE1', 0, 'C100', 'Jane Byrne', '1 Main St', 'Town', NULL, NULL, 'Jane', '0123', 'A#100'),
    ('CBE1', 1, 'S200', 'Fresh Bakers', 'Unit 4', 'Estate', NULL, NULL, 'Tom', '0456', 'B#200');
INSERT INTO Product VALUES ('CBE1', 'S200', 'B1', '5012345000011', 'White sliced pan', '10', '102'),
    ('CBE1', 'S200', 'B2', '5012345000028', 'Brown soda bread', '10', '102');
INSERT INTO SaleJournal VALUES
    ('CBE1', CURDATE() - INTERVAL 1 DAY + INTERVAL 9 HOUR, 1, 1, 'R1001', 'Tins', '', '10', '101', 1, 12.30, 2.30),
    ('CBE1', CURDATE() - INTERVAL 1 DAY + INTERVAL 9 HOUR, 1, 5, 'R1001', 'Cash', '', NULL, NULL, 2, 12.30, 0),
    ('CBE1', CURDATE() - INTERVAL 1 DAY + INTERVAL 11 HOUR, 2, 1, 'R1002', 'Cigarettes', 'C100', '20', '201', 1, 15.99, 2.99),
    ('CBE1', CURDATE() - INTERVAL 1 DAY + INTERVAL 11 HOUR, 2, 6, 'R1002', 'Card', 'C100', NULL, NULL, 2, 15.99, 0);
INSERT INTO Delivery VALUES
    ('CBE1-D1', 'CBE1', CURDATE() - INTERVAL 1 DAY, 'INV', 'S200', 'INV-881', 'DN-881', 20.00, 4.60, 24.60),
    ('CBE1-D2', 'CBE1', CURDATE() - INTERVAL 1 DAY, 'DEL', 'S200', 'PO-17', 'DN-881', 20.00, 4.60, 24.60);
INSERT INTO DeliveryLine VALUES
    ('CBE1-D1', 1, 'B1', '5012345000011', 'White sliced pan', '10', '102', 12, 24, 0.5, 12.00, 2.76, 14.76, 23),
    ('CBE1-D1', 2, 'B2', '5012345000028', 'Brown soda bread', '10', '102', 8, 8, 1, 8.00, 1.84, 9.84, 23),
    ('CBE1-D2', 1, 'B1', '5012345000011', 'White sliced pan', '10', '102', 12, 24, 0.5, 12.00, 2.76, 14.76, 23);
