-- Purchase invoices and credit notes.
CREATE TABLE [dbo].[PurchaseInvoiceCredit] (
	[PurchaseInvoiceCreditID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[DocumentTypeID] int NULL,
	[SupplierReference] varchar(20) NOT NULL,
	[DocumentNumber] varchar(20) NULL,
	[DocumentDate] datetime NULL,
	[DeliveryDocumentNumber] varchar(20) NULL,
	[DeliveryDocumentDate] datetime NULL,
	[TotalNetValue] money NULL,
	[TotalTaxValue] money NULL,
	[TotalAllowance] money NULL,
	[TotalGrossValue] money NULL,
	[DocumentStatusID] int NULL,
	[ConnectionID] bigint NULL,
	[IntegrationID] varchar(50) NULL,
	[DirectionID] int NOT NULL,
	[MessageID] int NOT NULL,
	[ProcessErrorID] int NOT NULL,
	[SysNotes] varchar(4000) NULL,
	[SendingDateTime] datetime NOT NULL,
	[ReceivingDateTime] datetime NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	[Surcharge] money NULL,
	CONSTRAINT [PK_PurchaseInvoiceCredit] PRIMARY KEY CLUSTERED ([PurchaseInvoiceCreditID])
)
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecredit_Insert]
	@ShopCode varchar(6),
	@DocumentTypeID int,
	@SupplierReference varchar(20),
	@DocumentNumber varchar(20),
	@DocumentDate datetime,
	@DeliveryDocumentNumber varchar(20),
	@DeliveryDocumentDate datetime,
	@TotalNetValue money,
	@TotalTaxValue money,
	@TotalAllowance money,
	@TotalGrossValue money,
	@DocumentStatusID int,
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@DirectionID int,
	@MessageID int,
	@ProcessErrorID int,
	@SysNotes varchar(4000),
	@SendingDateTime datetime,
	@ReceivingDateTime datetime,
	@RecordTimeStamp datetime,
	@Surcharge money
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[PurchaseInvoiceCredit] ([ShopCode], [DocumentTypeID], [SupplierReference], [DocumentNumber], [DocumentDate], [DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue], [DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SysNotes], [SendingDateTime], [ReceivingDateTime], [RecordTimeStamp], [Surcharge])
	VALUES (@ShopCode, @DocumentTypeID, @SupplierReference, @DocumentNumber, @DocumentDate, @DeliveryDocumentNumber, @DeliveryDocumentDate, @TotalNetValue, @TotalTaxValue, @TotalAllowance, @TotalGrossValue, @DocumentStatusID, @ConnectionID, @IntegrationID, @DirectionID, @MessageID, @ProcessErrorID, @SysNotes, @SendingDateTime, @ReceivingDateTime, @RecordTimeStamp, @Surcharge)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecredit_Update]
	@PurchaseInvoiceCreditID bigint,
	@ShopCode varchar(6),
	@DocumentTypeID int,
	@SupplierReference varchar(20),
	@DocumentNumber varchar(20),
	@DocumentDate datetime,
	@DeliveryDocumentNumber varchar(20),
	@DeliveryDocumentDate datetime,
	@TotalNetValue money,
	@TotalTaxValue money,
	@TotalAllowance money,
	@TotalGrossValue money,
	@DocumentStatusID int,
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@DirectionID int,
	@MessageID int,
	@ProcessErrorID int,
	@SysNotes varchar(4000),
	@SendingDateTime datetime,
	@ReceivingDateTime datetime,
	@Surcharge money
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[PurchaseInvoiceCredit]
	SET [ShopCode] = @ShopCode,
		[DocumentTypeID] = @DocumentTypeID,
		[SupplierReference] = @SupplierReference,
		[DocumentNumber] = @DocumentNumber,
		[DocumentDate] = @DocumentDate,
		[DeliveryDocumentNumber] = @DeliveryDocumentNumber,
		[DeliveryDocumentDate] = @DeliveryDocumentDate,
		[TotalNetValue] = @TotalNetValue,
		[TotalTaxValue] = @TotalTaxValue,
		[TotalAllowance] = @TotalAllowance,
		[TotalGrossValue] = @TotalGrossValue,
		[DocumentStatusID] = @DocumentStatusID,
		[ConnectionID] = @ConnectionID,
		[IntegrationID] = @IntegrationID,
		[DirectionID] = @DirectionID,
		[MessageID] = @MessageID,
		[ProcessErrorID] = @ProcessErrorID,
		[SysNotes] = @SysNotes,
		[SendingDateTime] = @SendingDateTime,
		[ReceivingDateTime] = @ReceivingDateTime,
		[Surcharge] = @Surcharge
	WHERE [PurchaseInvoiceCreditID] = @PurchaseInvoiceCreditID
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecredit_DeleteByDbKey]
	@PurchaseInvoiceCreditID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[PurchaseInvoiceCredit]
	WHERE [PurchaseInvoiceCreditID] = @PurchaseInvoiceCreditID
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecredit_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseInvoiceCredit]
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecredit_SelectByDbKey]
	@PurchaseInvoiceCreditID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseInvoiceCredit]
	WHERE [PurchaseInvoiceCreditID] = @PurchaseInvoiceCreditID
END
GO
CREATE TABLE [dbo].[PurchaseInvoiceCreditLine] (
	[PurchaseInvoiceCreditLineID] bigint IDENTITY(1,1) NOT NULL,
	[PurchaseInvoiceCreditID] bigint NOT NULL,
	[LineNumber] int NULL,
	[ItemCode] varchar(20) NULL,
	[ItemDescription] varchar(60) NULL,
	[ItemBarcode] varchar(30) NULL,
	[CaseQuantity] decimal(18, 4) NULL,
	[LineQuantity] decimal(18, 4) NULL,
	[UnitPrice] money NULL,
	[LineNetValue] money NULL,
	[LineTaxValue] money NULL,
	[LineGrossValue] money NULL,
	[LineDiscountValue] money NULL,
	[TaxRate] decimal(18, 4) NULL,
	[ConnectionID] bigint NULL,
	[IntegrationID] varchar(50) NULL,
	[LineEditTypeID] int NOT NULL,
	[SysNotes] varchar(4000) NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	[UnitIdentifier] int NOT NULL,
	[Department] varchar(10) NULL,
	[SubDepartment] varchar(10) NULL,
	CONSTRAINT [PK_PurchaseInvoiceCreditLine] PRIMARY KEY CLUSTERED ([PurchaseInvoiceCreditLineID])
)
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecreditline_Insert]
	@PurchaseInvoiceCreditID bigint,
	@LineNumber int,
	@ItemCode varchar(20),
	@ItemDescription varchar(60),
	@ItemBarcode varchar(30),
	@CaseQuantity decimal(18, 4),
	@LineQuantity decimal(18, 4),
	@UnitPrice money,
	@LineNetValue money,
	@LineTaxValue money,
	@LineGrossValue money,
	@LineDiscountValue money,
	@TaxRate decimal(18, 4),
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@LineEditTypeID int,
	@SysNotes varchar(4000),
	@RecordTimeStamp datetime,
	@UnitIdentifier int,
	@Department varchar(10),
	@SubDepartment varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[PurchaseInvoiceCreditLine] ([PurchaseInvoiceCreditID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode], [CaseQuantity], [LineQuantity], [UnitPrice], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue], [TaxRate], [ConnectionID], [IntegrationID], [LineEditTypeID], [SysNotes], [RecordTimeStamp], [UnitIdentifier], [Department], [SubDepartment])
	VALUES (@PurchaseInvoiceCreditID, @LineNumber, @ItemCode, @ItemDescription, @ItemBarcode, @CaseQuantity, @LineQuantity, @UnitPrice, @LineNetValue, @LineTaxValue, @LineGrossValue, @LineDiscountValue, @TaxRate, @ConnectionID, @IntegrationID, @LineEditTypeID, @SysNotes, @RecordTimeStamp, @UnitIdentifier, @Department, @SubDepartment)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecreditline_Update]
	@PurchaseInvoiceCreditLineID bigint,
	@PurchaseInvoiceCreditID bigint,
	@LineNumber int,
	@ItemCode varchar(20),
	@ItemDescription varchar(60),
	@ItemBarcode varchar(30),
	@CaseQuantity decimal(18, 4),
	@LineQuantity decimal(18, 4),
	@UnitPrice money,
	@LineNetValue money,
	@LineTaxValue money,
	@LineGrossValue money,
	@LineDiscountValue money,
	@TaxRate decimal(18, 4),
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@LineEditTypeID int,
	@SysNotes varchar(4000),
	@UnitIdentifier int,
	@Department varchar(10),
	@SubDepartment varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[PurchaseInvoiceCreditLine]
	SET [PurchaseInvoiceCreditID] = @PurchaseInvoiceCreditID,
		[LineNumber] = @LineNumber,
		[ItemCode] = @ItemCode,
		[ItemDescription] = @ItemDescription,
		[ItemBarcode] = @ItemBarcode,
		[CaseQuantity] = @CaseQuantity,
		[LineQuantity] = @LineQuantity,
		[UnitPrice] = @UnitPrice,
		[LineNetValue] = @LineNetValue,
		[LineTaxValue] = @LineTaxValue,
		[LineGrossValue] = @LineGrossValue,
		[LineDiscountValue] = @LineDiscountValue,
		[TaxRate] = @TaxRate,
		[ConnectionID] = @ConnectionID,
		[IntegrationID] = @IntegrationID,
		[LineEditTypeID] = @LineEditTypeID,
		[SysNotes] = @SysNotes,
		[UnitIdentifier] = @UnitIdentifier,
		[Department] = @Department,
		[SubDepartment] = @SubDepartment
	WHERE [PurchaseInvoiceCreditLineID] = @PurchaseInvoiceCreditLineID
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecreditline_DeleteByDbKey]
	@PurchaseInvoiceCreditLineID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[PurchaseInvoiceCreditLine]
	WHERE [PurchaseInvoiceCreditLineID] = @PurchaseInvoiceCreditLineID
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecreditline_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseInvoiceCreditLine]
END
GO
CREATE PROCEDURE [dbo].[purchaseinvoicecreditline_SelectByDbKey]
	@PurchaseInvoiceCreditLineID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseInvoiceCreditLine]
	WHERE [PurchaseInvoiceCreditLineID] = @PurchaseInvoiceCreditLineID
END
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 14
GO
