-- The tables that the shops and the head office exchange as XML files (TransferDirection: 1 head office to shops,
-- 2 shops to head office, 3 both ways), with the child table that travels in the same file.
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('Transaction', 'Sales Transactions', 'TransactionID', NULL, 2, 0)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('PurchaseOrderReturn', 'Purchase Orders, Returns and Deliveries', 'PurchaseOrderReturnID', 'PurchaseOrderReturnLine', 2, 0)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('PurchaseInvoiceCredit', 'Purchase Invoices and Credit Notes', 'PurchaseInvoiceCreditID', 'PurchaseInvoiceCreditLine', 1, 0)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('Department', 'Departments and Sub-Departments', 'DepartmentID', 'SubDepartment', 2, 1)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('TaxRate', 'Tax Rates', 'TaxRateID', NULL, 2, 1)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('TransactionType', 'Transaction Types', 'TransactionTypeID', NULL, 2, 1)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('TraderAccount', 'Trader Accounts', 'TraderAccountID', NULL, 2, 1)
INSERT INTO [dbo].[DALLARATable] ([TableName], [TableDescription], [PrimaryKey], [ChildTableName], [TransferDirection], [ClearDataBeforeImport])
VALUES ('StockItem', 'Stock Items', 'StockItemID', NULL, 2, 1)
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 43
GO
