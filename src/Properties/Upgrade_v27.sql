-- Trader accounts and stock items.
CREATE TABLE [dbo].[TraderAccount] (
	[TraderAccountID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(20) NOT NULL,
	[AccountLedgerID] int NOT NULL,
	[AccountReference] varchar(20) NOT NULL,
	[VALVIDORAccountNumber] varchar(20) NULL,
	[AccountName] varchar(60) NULL,
	[AddressLine1] varchar(60) NULL,
	[AddressLine2] varchar(60) NULL,
	[AddressLine3] varchar(60) NULL,
	[AddressLine4] varchar(60) NULL,
	[ContactName] varchar(60) NULL,
	[TelephoneNo] varchar(30) NULL,
	[FaxNo] varchar(30) NULL,
	[MailAddress] varchar(60) NULL,
	[URLAddress] varchar(60) NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_TraderAccount] PRIMARY KEY CLUSTERED ([TraderAccountID])
)
GO
CREATE PROCEDURE [dbo].[traderaccount_Insert]
	@ShopCode varchar(20),
	@AccountLedgerID int,
	@AccountReference varchar(20),
	@VALVIDORAccountNumber varchar(20),
	@AccountName varchar(60),
	@AddressLine1 varchar(60),
	@AddressLine2 varchar(60),
	@AddressLine3 varchar(60),
	@AddressLine4 varchar(60),
	@ContactName varchar(60),
	@TelephoneNo varchar(30),
	@FaxNo varchar(30),
	@MailAddress varchar(60),
	@URLAddress varchar(60),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[TraderAccount] ([ShopCode], [AccountLedgerID], [AccountReference], [VALVIDORAccountNumber], [AccountName], [AddressLine1], [AddressLine2], [AddressLine3], [AddressLine4], [ContactName], [TelephoneNo], [FaxNo], [MailAddress], [URLAddress], [RecordTimeStamp])
	VALUES (@ShopCode, @AccountLedgerID, @AccountReference, @VALVIDORAccountNumber, @AccountName, @AddressLine1, @AddressLine2, @AddressLine3, @AddressLine4, @ContactName, @TelephoneNo, @FaxNo, @MailAddress, @URLAddress, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[traderaccount_Update]
	@TraderAccountID bigint,
	@ShopCode varchar(20),
	@AccountLedgerID int,
	@AccountReference varchar(20),
	@VALVIDORAccountNumber varchar(20),
	@AccountName varchar(60),
	@AddressLine1 varchar(60),
	@AddressLine2 varchar(60),
	@AddressLine3 varchar(60),
	@AddressLine4 varchar(60),
	@ContactName varchar(60),
	@TelephoneNo varchar(30),
	@FaxNo varchar(30),
	@MailAddress varchar(60),
	@URLAddress varchar(60)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[TraderAccount]
	SET [ShopCode] = @ShopCode,
		[AccountLedgerID] = @AccountLedgerID,
		[AccountReference] = @AccountReference,
		[VALVIDORAccountNumber] = @VALVIDORAccountNumber,
		[AccountName] = @AccountName,
		[AddressLine1] = @AddressLine1,
		[AddressLine2] = @AddressLine2,
		[AddressLine3] = @AddressLine3,
		[AddressLine4] = @AddressLine4,
		[ContactName] = @ContactName,
		[TelephoneNo] = @TelephoneNo,
		[FaxNo] = @FaxNo,
		[MailAddress] = @MailAddress,
		[URLAddress] = @URLAddress
	WHERE [TraderAccountID] = @TraderAccountID
END
GO
CREATE PROCEDURE [dbo].[traderaccount_DeleteByDbKey]
	@TraderAccountID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[TraderAccount]
	WHERE [TraderAccountID] = @TraderAccountID
END
GO
CREATE PROCEDURE [dbo].[traderaccount_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TraderAccount]
END
GO
CREATE PROCEDURE [dbo].[traderaccount_SelectByDbKey]
	@TraderAccountID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TraderAccount]
	WHERE [TraderAccountID] = @TraderAccountID
END
GO
CREATE TABLE [dbo].[StockItem] (
	[StockItemID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[SupplierCode] varchar(20) NULL,
	[ItemCode] varchar(20) NOT NULL,
	[ItemBarCode] varchar(30) NULL,
	[ItemDescription] varchar(60) NULL,
	[BarCodeType] int NOT NULL,
	[DepartmentCode] varchar(32) NULL,
	[SubDepartmentCode] varchar(10) NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_StockItem] PRIMARY KEY CLUSTERED ([StockItemID])
)
GO
CREATE PROCEDURE [dbo].[stockitem_Insert]
	@ShopCode varchar(6),
	@SupplierCode varchar(20),
	@ItemCode varchar(20),
	@ItemBarCode varchar(30),
	@ItemDescription varchar(60),
	@BarCodeType int,
	@DepartmentCode varchar(32),
	@SubDepartmentCode varchar(10),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[StockItem] ([ShopCode], [SupplierCode], [ItemCode], [ItemBarCode], [ItemDescription], [BarCodeType], [DepartmentCode], [SubDepartmentCode], [RecordTimeStamp])
	VALUES (@ShopCode, @SupplierCode, @ItemCode, @ItemBarCode, @ItemDescription, @BarCodeType, @DepartmentCode, @SubDepartmentCode, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[stockitem_Update]
	@StockItemID bigint,
	@ShopCode varchar(6),
	@SupplierCode varchar(20),
	@ItemCode varchar(20),
	@ItemBarCode varchar(30),
	@ItemDescription varchar(60),
	@BarCodeType int,
	@DepartmentCode varchar(32),
	@SubDepartmentCode varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[StockItem]
	SET [ShopCode] = @ShopCode,
		[SupplierCode] = @SupplierCode,
		[ItemCode] = @ItemCode,
		[ItemBarCode] = @ItemBarCode,
		[ItemDescription] = @ItemDescription,
		[BarCodeType] = @BarCodeType,
		[DepartmentCode] = @DepartmentCode,
		[SubDepartmentCode] = @SubDepartmentCode
	WHERE [StockItemID] = @StockItemID
END
GO
CREATE PROCEDURE [dbo].[stockitem_DeleteByDbKey]
	@StockItemID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[StockItem]
	WHERE [StockItemID] = @StockItemID
END
GO
CREATE PROCEDURE [dbo].[stockitem_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[StockItem]
END
GO
CREATE PROCEDURE [dbo].[stockitem_SelectByDbKey]
	@StockItemID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[StockItem]
	WHERE [StockItemID] = @StockItemID
END
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 12
GO
