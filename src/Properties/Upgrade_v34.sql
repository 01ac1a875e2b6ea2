-- Purchase orders, returns and deliveries.
CREATE TABLE [dbo].[PurchaseOrderReturn] (
	[PurchaseOrderReturnID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[DocumentTypeID] int NULL,
	[SupplierReference] varchar(20) NOT NULL,
	[OrderReturnNumber] varchar(20) NULL,
	[OrderReturnDate] datetime NULL,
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
	CONSTRAINT [PK_PurchaseOrderReturn] PRIMARY KEY CLUSTERED ([PurchaseOrderReturnID])
)
GO
CREATE PROCEDURE [dbo].[purchaseorderreturn_Insert]
	@ShopCode varchar(6),
	@DocumentTypeID int,
	@SupplierReference varchar(20),
	@OrderReturnNumber varchar(20),
	@OrderReturnDate datetime,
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
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[PurchaseOrderReturn] ([ShopCode], [DocumentTypeID], [SupplierReference], [OrderReturnNumber], [OrderReturnDate], [DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue], [DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SysNotes], [SendingDateTime], [ReceivingDateTime], [RecordTimeStamp])
	VALUES (@ShopCode, @DocumentTypeID, @SupplierReference, @OrderReturnNumber, @OrderReturnDate, @DeliveryDocumentNumber, @DeliveryDocumentDate, @TotalNetValue, @TotalTaxValue, @TotalAllowance, @TotalGrossValue, @DocumentStatusID, @ConnectionID, @IntegrationID, @DirectionID, @MessageID, @ProcessErrorID, @SysNotes, @SendingDateTime, @ReceivingDateTime, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturn_Update]
	@PurchaseOrderReturnID bigint,
	@ShopCode varchar(6),
	@DocumentTypeID int,
	@SupplierReference varchar(20),
	@OrderReturnNumber varchar(20),
	@OrderReturnDate datetime,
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
	@ReceivingDateTime datetime
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[PurchaseOrderReturn]
	SET [ShopCode] = @ShopCode,
		[DocumentTypeID] = @DocumentTypeID,
		[SupplierReference] = @SupplierReference,
		[OrderReturnNumber] = @OrderReturnNumber,
		[OrderReturnDate] = @OrderReturnDate,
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
		[ReceivingDateTime] = @ReceivingDateTime
	WHERE [PurchaseOrderReturnID] = @PurchaseOrderReturnID
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturn_DeleteByDbKey]
	@PurchaseOrderReturnID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[PurchaseOrderReturn]
	WHERE [PurchaseOrderReturnID] = @PurchaseOrderReturnID
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturn_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseOrderReturn]
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturn_SelectByDbKey]
	@PurchaseOrderReturnID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseOrderReturn]
	WHERE [PurchaseOrderReturnID] = @PurchaseOrderReturnID
END
GO
CREATE TABLE [dbo].[PurchaseOrderReturnLine] (
	[PurchaseOrderReturnLineID] bigint IDENTITY(1,1) NOT NULL,
	[PurchaseOrderReturnID] bigint NOT NULL,
	[LineNumber] int NULL,
	[ItemCode] varchar(20) NULL,
	[ItemDescription] varchar(60) NULL,
	[ItemBarcode] varchar(30) NULL,
	[CaseQuantity] decimal(18, 4) NULL,
	[LineQuantity] decimal(18, 4) NULL,
	[UnitPrice] money NULL,
	[UnitIdentifier] int NOT NULL,
	[LineNetValue] money NULL,
	[LineTaxValue] money NULL,
	[LineGrossValue] money NULL,
	[LineDiscountValue] money NULL,
	[TaxRate] decimal(18, 4) NULL,
	[Department] varchar(10) NULL,
	[SubDepartment] varchar(10) NULL,
	[ConnectionID] bigint NULL,
	[IntegrationID] varchar(50) NULL,
	[LineEditTypeID] int NOT NULL,
	[SysNotes] varchar(4000) NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_PurchaseOrderReturnLine] PRIMARY KEY CLUSTERED ([PurchaseOrderReturnLineID])
)
GO
CREATE PROCEDURE [dbo].[purchaseorderreturnline_Insert]
	@PurchaseOrderReturnID bigint,
	@LineNumber int,
	@ItemCode varchar(20),
	@ItemDescription varchar(60),
	@ItemBarcode varchar(30),
	@CaseQuantity decimal(18, 4),
	@LineQuantity decimal(18, 4),
	@UnitPrice money,
	@UnitIdentifier int,
	@LineNetValue money,
	@LineTaxValue money,
	@LineGrossValue money,
	@LineDiscountValue money,
	@TaxRate decimal(18, 4),
	@Department varchar(10),
	@SubDepartment varchar(10),
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@LineEditTypeID int,
	@SysNotes varchar(4000),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[PurchaseOrderReturnLine] ([PurchaseOrderReturnID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode], [CaseQuantity], [LineQuantity], [UnitPrice], [UnitIdentifier], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue], [TaxRate], [Department], [SubDepartment], [ConnectionID], [IntegrationID], [LineEditTypeID], [SysNotes], [RecordTimeStamp])
	VALUES (@PurchaseOrderReturnID, @LineNumber, @ItemCode, @ItemDescription, @ItemBarcode, @CaseQuantity, @LineQuantity, @UnitPrice, @UnitIdentifier, @LineNetValue, @LineTaxValue, @LineGrossValue, @LineDiscountValue, @TaxRate, @Department, @SubDepartment, @ConnectionID, @IntegrationID, @LineEditTypeID, @SysNotes, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturnline_Update]
	@PurchaseOrderReturnLineID bigint,
	@PurchaseOrderReturnID bigint,
	@LineNumber int,
	@ItemCode varchar(20),
	@ItemDescription varchar(60),
	@ItemBarcode varchar(30),
	@CaseQuantity decimal(18, 4),
	@LineQuantity decimal(18, 4),
	@UnitPrice money,
	@UnitIdentifier int,
	@LineNetValue money,
	@LineTaxValue money,
	@LineGrossValue money,
	@LineDiscountValue money,
	@TaxRate decimal(18, 4),
	@Department varchar(10),
	@SubDepartment varchar(10),
	@ConnectionID bigint,
	@IntegrationID varchar(50),
	@LineEditTypeID int,
	@SysNotes varchar(4000)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[PurchaseOrderReturnLine]
	SET [PurchaseOrderReturnID] = @PurchaseOrderReturnID,
		[LineNumber] = @LineNumber,
		[ItemCode] = @ItemCode,
		[ItemDescription] = @ItemDescription,
		[ItemBarcode] = @ItemBarcode,
		[CaseQuantity] = @CaseQuantity,
		[LineQuantity] = @LineQuantity,
		[UnitPrice] = @UnitPrice,
		[UnitIdentifier] = @UnitIdentifier,
		[LineNetValue] = @LineNetValue,
		[LineTaxValue] = @LineTaxValue,
		[LineGrossValue] = @LineGrossValue,
		[LineDiscountValue] = @LineDiscountValue,
		[TaxRate] = @TaxRate,
		[Department] = @Department,
		[SubDepartment] = @SubDepartment,
		[ConnectionID] = @ConnectionID,
		[IntegrationID] = @IntegrationID,
		[LineEditTypeID] = @LineEditTypeID,
		[SysNotes] = @SysNotes
	WHERE [PurchaseOrderReturnLineID] = @PurchaseOrderReturnLineID
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturnline_DeleteByDbKey]
	@PurchaseOrderReturnLineID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[PurchaseOrderReturnLine]
	WHERE [PurchaseOrderReturnLineID] = @PurchaseOrderReturnLineID
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturnline_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseOrderReturnLine]
END
GO
CREATE PROCEDURE [dbo].[purchaseorderreturnline_SelectByDbKey]
	@PurchaseOrderReturnLineID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[PurchaseOrderReturnLine]
	WHERE [PurchaseOrderReturnLineID] = @PurchaseOrderReturnLineID
END
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 13
GO
