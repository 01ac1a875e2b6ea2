-- EPoS (CBE) link: its configuration per site, its tender splits and its log.
CREATE TABLE [dbo].[CBEGetConfig] (
	[SiteID] varchar(10) NOT NULL,
	[RetailStartDate] datetime NOT NULL,
	[FranchiseStartDate] datetime NOT NULL,
	[IsLocal] bit NOT NULL,
	[SplitTenders] bit NOT NULL,
	[GetFastPayReceipts] bit NOT NULL,
	[FastPayTillNo] int NOT NULL,
	[FastPayTransactionCode] int NOT NULL,
	[FastPaySplitByTender] bit NOT NULL,
	[CutOffFrom] varchar(8) NULL,
	[CutOffTo] varchar(8) NULL,
	CONSTRAINT [PK_CBEGetConfig] PRIMARY KEY CLUSTERED ([SiteID])
)
GO
CREATE PROCEDURE [dbo].[cbegetconfig_Insert]
	@SiteID varchar(10),
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@SplitTenders bit,
	@GetFastPayReceipts bit,
	@FastPayTillNo int,
	@FastPayTransactionCode int,
	@FastPaySplitByTender bit,
	@CutOffFrom varchar(8),
	@CutOffTo varchar(8)
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CBEGetConfig] ([SiteID], [RetailStartDate], [FranchiseStartDate], [IsLocal], [SplitTenders], [GetFastPayReceipts], [FastPayTillNo], [FastPayTransactionCode], [FastPaySplitByTender], [CutOffFrom], [CutOffTo])
	VALUES (@SiteID, @RetailStartDate, @FranchiseStartDate, @IsLocal, @SplitTenders, @GetFastPayReceipts, @FastPayTillNo, @FastPayTransactionCode, @FastPaySplitByTender, @CutOffFrom, @CutOffTo)
END
GO
CREATE PROCEDURE [dbo].[cbegetconfig_Update]
	@SiteID varchar(10),
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@SplitTenders bit,
	@GetFastPayReceipts bit,
	@FastPayTillNo int,
	@FastPayTransactionCode int,
	@FastPaySplitByTender bit,
	@CutOffFrom varchar(8),
	@CutOffTo varchar(8)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CBEGetConfig]
	SET [RetailStartDate] = @RetailStartDate,
		[FranchiseStartDate] = @FranchiseStartDate,
		[IsLocal] = @IsLocal,
		[SplitTenders] = @SplitTenders,
		[GetFastPayReceipts] = @GetFastPayReceipts,
		[FastPayTillNo] = @FastPayTillNo,
		[FastPayTransactionCode] = @FastPayTransactionCode,
		[FastPaySplitByTender] = @FastPaySplitByTender,
		[CutOffFrom] = @CutOffFrom,
		[CutOffTo] = @CutOffTo
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[cbegetconfig_DeleteByDbKey]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CBEGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[cbegetconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetConfig]
END
GO
CREATE PROCEDURE [dbo].[cbegetconfig_SelectByDbKey]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
CREATE TABLE [dbo].[CBEGetConfigSplit] (
	[SiteID] varchar(10) NOT NULL,
	[TransactionCode] int NOT NULL,
	[WetStockTenderType] int NOT NULL,
	[JournalTenderSQLLikeValue] varchar(60) NOT NULL,
	[UnknownTransactionCode] int NOT NULL,
	CONSTRAINT [PK_CBEGetConfigSplit] PRIMARY KEY CLUSTERED ([SiteID], [TransactionCode])
)
GO
CREATE PROCEDURE [dbo].[cbegetconfigsplit_Insert]
	@SiteID varchar(10),
	@TransactionCode int,
	@WetStockTenderType int,
	@JournalTenderSQLLikeValue varchar(60),
	@UnknownTransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CBEGetConfigSplit] ([SiteID], [TransactionCode], [WetStockTenderType], [JournalTenderSQLLikeValue], [UnknownTransactionCode])
	VALUES (@SiteID, @TransactionCode, @WetStockTenderType, @JournalTenderSQLLikeValue, @UnknownTransactionCode)
END
GO
CREATE PROCEDURE [dbo].[cbegetconfigsplit_Update]
	@SiteID varchar(10),
	@TransactionCode int,
	@WetStockTenderType int,
	@JournalTenderSQLLikeValue varchar(60),
	@UnknownTransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CBEGetConfigSplit]
	SET [WetStockTenderType] = @WetStockTenderType,
		[JournalTenderSQLLikeValue] = @JournalTenderSQLLikeValue,
		[UnknownTransactionCode] = @UnknownTransactionCode
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE PROCEDURE [dbo].[cbegetconfigsplit_DeleteByDbKey]
	@SiteID varchar(10),
	@TransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CBEGetConfigSplit]
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE PROCEDURE [dbo].[cbegetconfigsplit_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetConfigSplit]
END
GO
CREATE PROCEDURE [dbo].[cbegetconfigsplit_SelectByDbKey]
	@SiteID varchar(10),
	@TransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetConfigSplit]
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE TABLE [dbo].[CBEGetLog] (
	[CBEGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[GetSiteID] varchar(10) NOT NULL,
	[GetDate] datetime NOT NULL,
	[GetModule] varchar(20) NOT NULL,
	[GetReference] varchar(60) NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_CBEGetLog] PRIMARY KEY CLUSTERED ([CBEGetLogID])
)
GO
CREATE PROCEDURE [dbo].[cbegetlog_Insert]
	@GetSiteID varchar(10),
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit,
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CBEGetLog] ([GetSiteID], [GetDate], [GetModule], [GetReference], [GetResponse], [GetSuccess], [RecordTimeStamp])
	VALUES (@GetSiteID, @GetDate, @GetModule, @GetReference, @GetResponse, @GetSuccess, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[cbegetlog_Update]
	@CBEGetLogID bigint,
	@GetSiteID varchar(10),
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CBEGetLog]
	SET [GetSiteID] = @GetSiteID,
		[GetDate] = @GetDate,
		[GetModule] = @GetModule,
		[GetReference] = @GetReference,
		[GetResponse] = @GetResponse,
		[GetSuccess] = @GetSuccess
	WHERE [CBEGetLogID] = @CBEGetLogID
END
GO
CREATE PROCEDURE [dbo].[cbegetlog_DeleteByDbKey]
	@CBEGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CBEGetLog]
	WHERE [CBEGetLogID] = @CBEGetLogID
END
GO
CREATE PROCEDURE [dbo].[cbegetlog_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetLog]
END
GO
CREATE PROCEDURE [dbo].[cbegetlog_SelectByDbKey]
	@CBEGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CBEGetLog]
	WHERE [CBEGetLogID] = @CBEGetLogID
END
GO
-- The six procedures of the link. They read the CBE back office, the database CBE on the same server, and write the
-- site's rows under ShopCode = SiteID.
-- Retail static data: departments, sub-departments, VAT codes and till transaction types, replaced.
CREATE PROCEDURE [dbo].[CBE_Retail_init]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE s FROM [dbo].[Department] d, [dbo].[SubDepartment] s WHERE d.[DepartmentID] = s.[DepartmentID] AND d.[ShopCode] = @SiteID
	DELETE FROM [dbo].[Department] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[TaxRate] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[TransactionType] WHERE [ShopCode] = @SiteID
	INSERT INTO [dbo].[Department] ([ShopCode], [Code], [Name])
	SELECT @SiteID, [DeptCode], [DeptName] FROM [CBE].[dbo].[Dept] WHERE [SiteID] = @SiteID
	INSERT INTO [dbo].[SubDepartment] ([DepartmentID], [Code], [Name], [DepartmentCode])
	SELECT d.[DepartmentID], s.[SubDeptCode], s.[SubDeptName], s.[DeptCode]
	FROM [CBE].[dbo].[SubDept] s JOIN [dbo].[Department] d ON d.[ShopCode] = @SiteID AND d.[Code] = s.[DeptCode]
	WHERE s.[SiteID] = @SiteID
	INSERT INTO [dbo].[TaxRate] ([ShopCode], [Code], [Rate], [Name])
	SELECT @SiteID, [VatCode], [Rate], [Description] FROM [CBE].[dbo].[Vat] WHERE [SiteID] = @SiteID
	INSERT INTO [dbo].[TransactionType] ([ShopCode], [Code], [Name])
	SELECT @SiteID, [TypeCode], [TypeName] FROM [CBE].[dbo].[TillType] WHERE [SiteID] = @SiteID
END
GO
-- Franchise static data: customer (ledger 0) and supplier (ledger 1) accounts and products, replaced.
CREATE PROCEDURE [dbo].[CBE_Franchise_init]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[TraderAccount] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[StockItem] WHERE [ShopCode] = @SiteID
	INSERT INTO [dbo].[TraderAccount] ([ShopCode], [AccountLedgerID], [AccountReference], [VALVIDORAccountNumber], [AccountName],
		[AddressLine1], [AddressLine2], [AddressLine3], [AddressLine4], [ContactName], [TelephoneNo])
	SELECT @SiteID, [Ledger], [AccountNo], [AccountingRef], [Name], [Address1], [Address2], [Address3], [Address4], [Contact], [Phone]
	FROM [CBE].[dbo].[Account] WHERE [SiteID] = @SiteID
	INSERT INTO [dbo].[StockItem] ([ShopCode], [SupplierCode], [ItemCode], [ItemBarCode], [ItemDescription], [BarCodeType], [DepartmentCode], [SubDepartmentCode])
	SELECT @SiteID, [SupplierNo], [ItemCode], [Barcode], [Description], 1, [DeptCode], [SubDeptCode]
	FROM [CBE].[dbo].[Product] WHERE [SiteID] = @SiteID
END
GO
-- The days from StartDate to yesterday that have sales and have not been got yet.
CREATE PROCEDURE [dbo].[CBE_Retail_getDates]
	@SiteID varchar(10),
	@StartDate datetime
AS
BEGIN
	SET NOCOUNT ON
	SELECT DISTINCT CONVERT(date, j.[SaleDate]) AS [GetDate]
	FROM [CBE].[dbo].[SaleJournal] j
	WHERE j.[SiteID] = @SiteID AND j.[SaleDate] >= CONVERT(date, @StartDate) AND j.[SaleDate] < CONVERT(date, GETDATE())
		AND NOT EXISTS (SELECT 1 FROM [dbo].[CBEGetLog] l WHERE l.[GetSiteID] = @SiteID AND l.[GetModule] = 'Retail' AND l.[GetSuccess] = 1
			AND l.[GetReference] LIKE '% records exported' AND l.[GetDate] = CONVERT(date, j.[SaleDate]))
	ORDER BY [GetDate]
END
GO
-- The days from StartDate to yesterday that have deliveries and have not been got yet.
CREATE PROCEDURE [dbo].[CBE_Franchise_getDates]
	@SiteID varchar(10),
	@StartDate datetime
AS
BEGIN
	SET NOCOUNT ON
	SELECT DISTINCT CONVERT(date, d.[DeliveryDate]) AS [GetDate]
	FROM [CBE].[dbo].[Delivery] d
	WHERE d.[SiteID] = @SiteID AND d.[DeliveryDate] >= CONVERT(date, @StartDate) AND d.[DeliveryDate] < CONVERT(date, GETDATE())
		AND NOT EXISTS (SELECT 1 FROM [dbo].[CBEGetLog] l WHERE l.[GetSiteID] = @SiteID AND l.[GetModule] = 'Franchise' AND l.[GetSuccess] = 1
			AND l.[GetReference] LIKE '% records exported' AND l.[GetDate] = CONVERT(date, d.[DeliveryDate]))
	ORDER BY [GetDate]
END
GO
-- One day's sales journal into [Transaction], replacing the day; returns the number of rows.
CREATE PROCEDURE [dbo].[CBE_Retail_get]
	@ProcDate datetime,
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Day datetime
	SET @Day = CONVERT(date, @ProcDate)
	DELETE FROM [dbo].[Transaction] WHERE [ShopCode] = @SiteID AND [TransactionDate] = @Day
	INSERT INTO [dbo].[Transaction] ([ShopCode], [ShopTillNo], [TransactionCode], [TransactionDate], [TransactionReference],
		[TransactionSecondReference], [CustomerAccountNumber], [Department], [SubDepartment], [AccountPaymentType],
		[IsAccountSaleChargedToTill], [GoodsValue], [TaxCode], [TaxValue])
	SELECT @SiteID, [TillNo], [TypeCode], @Day, [Reference], [Description], [AccountNo], [DeptCode], [SubDeptCode], 0, 0, [Goods], [VatCode], [Vat]
	FROM [CBE].[dbo].[SaleJournal]
	WHERE [SiteID] = @SiteID AND [SaleDate] >= @Day AND [SaleDate] < DATEADD(day, 1, @Day)
	SELECT @@ROWCOUNT
END
GO
-- One day's deliveries: invoices and credit notes into PurchaseInvoiceCredit, deliveries and returns into
-- PurchaseOrderReturn, with their lines; documents already got are kept, or replaced when forced. Returns the number of
-- documents.
CREATE PROCEDURE [dbo].[CBE_Franchise_get]
	@ProcDate datetime,
	@SiteID varchar(10),
	@Force bit
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Day datetime, @Count int
	SET @Day = CONVERT(date, @ProcDate)
	IF @Force = 1
	BEGIN
		DELETE l FROM [dbo].[PurchaseInvoiceCredit] h, [dbo].[PurchaseInvoiceCreditLine] l, [CBE].[dbo].[Delivery] d
		WHERE l.[PurchaseInvoiceCreditID] = h.[PurchaseInvoiceCreditID] AND h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef]
			AND d.[SiteID] = @SiteID AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
		DELETE h FROM [dbo].[PurchaseInvoiceCredit] h, [CBE].[dbo].[Delivery] d
		WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef]
			AND d.[SiteID] = @SiteID AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
		DELETE l FROM [dbo].[PurchaseOrderReturn] h, [dbo].[PurchaseOrderReturnLine] l, [CBE].[dbo].[Delivery] d
		WHERE l.[PurchaseOrderReturnID] = h.[PurchaseOrderReturnID] AND h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef]
			AND d.[SiteID] = @SiteID AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
		DELETE h FROM [dbo].[PurchaseOrderReturn] h, [CBE].[dbo].[Delivery] d
		WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef]
			AND d.[SiteID] = @SiteID AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
	END
	INSERT INTO [dbo].[PurchaseInvoiceCredit] ([ShopCode], [DocumentTypeID], [SupplierReference], [DocumentNumber], [DocumentDate],
		[DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue],
		[DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SendingDateTime])
	SELECT @SiteID, CASE d.[DocType] WHEN 'CRN' THEN 1 ELSE 0 END, d.[SupplierNo], d.[DocumentNumber], d.[DeliveryDate],
		d.[DeliveryNumber], d.[DeliveryDate], d.[Net], d.[Vat], 0, d.[Gross], 0, 0, d.[DeliveryRef], 1, 0, 0, GETDATE()
	FROM [CBE].[dbo].[Delivery] d
	WHERE d.[SiteID] = @SiteID AND d.[DocType] IN ('INV', 'CRN') AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseInvoiceCredit] h WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef])
	SET @Count = @@ROWCOUNT
	INSERT INTO [dbo].[PurchaseInvoiceCreditLine] ([PurchaseInvoiceCreditID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode],
		[CaseQuantity], [LineQuantity], [UnitPrice], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue], [TaxRate],
		[ConnectionID], [LineEditTypeID], [UnitIdentifier], [Department], [SubDepartment])
	SELECT h.[PurchaseInvoiceCreditID], l.[LineNumber], l.[ItemCode], l.[Description], l.[Barcode], l.[CaseQty], l.[Qty], l.[UnitCost],
		l.[Net], l.[Vat], l.[Gross], 0, l.[VatRate], 0, 0, 0, l.[DeptCode], l.[SubDeptCode]
	FROM [dbo].[PurchaseInvoiceCredit] h JOIN [CBE].[dbo].[DeliveryLine] l ON l.[DeliveryRef] = h.[IntegrationID]
	WHERE h.[ShopCode] = @SiteID
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseInvoiceCreditLine] x WHERE x.[PurchaseInvoiceCreditID] = h.[PurchaseInvoiceCreditID])
	INSERT INTO [dbo].[PurchaseOrderReturn] ([ShopCode], [DocumentTypeID], [SupplierReference], [OrderReturnNumber], [OrderReturnDate],
		[DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue],
		[DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SendingDateTime])
	SELECT @SiteID, CASE d.[DocType] WHEN 'RET' THEN 3 ELSE 2 END, d.[SupplierNo], d.[DocumentNumber], d.[DeliveryDate],
		d.[DeliveryNumber], d.[DeliveryDate], d.[Net], d.[Vat], 0, d.[Gross], 0, 0, d.[DeliveryRef], 1, 0, 0, GETDATE()
	FROM [CBE].[dbo].[Delivery] d
	WHERE d.[SiteID] = @SiteID AND d.[DocType] IN ('DEL', 'RET') AND d.[DeliveryDate] >= @Day AND d.[DeliveryDate] < DATEADD(day, 1, @Day)
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseOrderReturn] h WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = d.[DeliveryRef])
	SET @Count = @Count + @@ROWCOUNT
	INSERT INTO [dbo].[PurchaseOrderReturnLine] ([PurchaseOrderReturnID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode],
		[CaseQuantity], [LineQuantity], [UnitPrice], [UnitIdentifier], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue],
		[TaxRate], [Department], [SubDepartment], [ConnectionID], [LineEditTypeID])
	SELECT h.[PurchaseOrderReturnID], l.[LineNumber], l.[ItemCode], l.[Description], l.[Barcode], l.[CaseQty], l.[Qty], l.[UnitCost], 0,
		l.[Net], l.[Vat], l.[Gross], 0, l.[VatRate], l.[DeptCode], l.[SubDeptCode], 0, 0
	FROM [dbo].[PurchaseOrderReturn] h JOIN [CBE].[dbo].[DeliveryLine] l ON l.[DeliveryRef] = h.[IntegrationID]
	WHERE h.[ShopCode] = @SiteID
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseOrderReturnLine] x WHERE x.[PurchaseOrderReturnID] = h.[PurchaseOrderReturnID])
	SELECT @Count
END
GO
