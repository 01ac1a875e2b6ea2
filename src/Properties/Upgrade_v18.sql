-- Shop static data and sales.
CREATE TABLE [dbo].[Department] (
	[DepartmentID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[Code] varchar(32) NOT NULL,
	[Name] varchar(60) NOT NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_Department] PRIMARY KEY CLUSTERED ([DepartmentID])
)
GO
CREATE PROCEDURE [dbo].[department_Insert]
	@DepartmentID bigint,
	@ShopCode varchar(6),
	@Code varchar(32),
	@Name varchar(60),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	SET IDENTITY_INSERT [dbo].[Department] ON
	INSERT INTO [dbo].[Department] ([DepartmentID], [ShopCode], [Code], [Name], [RecordTimeStamp])
	VALUES (@DepartmentID, @ShopCode, @Code, @Name, @RecordTimeStamp)
	SET IDENTITY_INSERT [dbo].[Department] OFF
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[department_Update]
	@DepartmentID bigint,
	@ShopCode varchar(6),
	@Code varchar(32),
	@Name varchar(60)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[Department]
	SET [ShopCode] = @ShopCode,
		[Code] = @Code,
		[Name] = @Name
	WHERE [DepartmentID] = @DepartmentID
END
GO
CREATE PROCEDURE [dbo].[department_DeleteByDbKey]
	@ShopCode varchar(6),
	@Code varchar(32)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[Department]
	WHERE [ShopCode] = @ShopCode AND [Code] = @Code
END
GO
CREATE PROCEDURE [dbo].[department_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[Department]
END
GO
CREATE PROCEDURE [dbo].[department_SelectByDbKey]
	@ShopCode varchar(6),
	@Code varchar(32)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[Department]
	WHERE [ShopCode] = @ShopCode AND [Code] = @Code
END
GO
CREATE TABLE [dbo].[SubDepartment] (
	[SubDepartmentID] bigint IDENTITY(1,1) NOT NULL,
	[DepartmentID] bigint NOT NULL,
	[Code] varchar(10) NOT NULL,
	[Name] varchar(60) NOT NULL,
	[DepartmentCode] varchar(50) NOT NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_SubDepartment] PRIMARY KEY CLUSTERED ([SubDepartmentID])
)
GO
CREATE PROCEDURE [dbo].[subdepartment_Insert]
	@DepartmentID bigint,
	@Code varchar(10),
	@Name varchar(60),
	@DepartmentCode varchar(50),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[SubDepartment] ([DepartmentID], [Code], [Name], [DepartmentCode], [RecordTimeStamp])
	VALUES (@DepartmentID, @Code, @Name, @DepartmentCode, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[subdepartment_Update]
	@SubDepartmentID bigint,
	@DepartmentID bigint,
	@Code varchar(10),
	@Name varchar(60),
	@DepartmentCode varchar(50)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[SubDepartment]
	SET [DepartmentID] = @DepartmentID,
		[Code] = @Code,
		[Name] = @Name,
		[DepartmentCode] = @DepartmentCode
	WHERE [SubDepartmentID] = @SubDepartmentID
END
GO
CREATE PROCEDURE [dbo].[subdepartment_DeleteByDbKey]
	@DepartmentID bigint,
	@Code varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[SubDepartment]
	WHERE [DepartmentID] = @DepartmentID AND [Code] = @Code
END
GO
CREATE PROCEDURE [dbo].[subdepartment_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[SubDepartment]
END
GO
CREATE PROCEDURE [dbo].[subdepartment_SelectByDbKey]
	@DepartmentID bigint,
	@Code varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[SubDepartment]
	WHERE [DepartmentID] = @DepartmentID AND [Code] = @Code
END
GO
CREATE TABLE [dbo].[TaxRate] (
	[TaxRateID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[Code] int NOT NULL,
	[Rate] decimal(18, 4) NOT NULL,
	[Name] varchar(20) NOT NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_TaxRate] PRIMARY KEY CLUSTERED ([TaxRateID])
)
GO
CREATE PROCEDURE [dbo].[taxrate_Insert]
	@ShopCode varchar(6),
	@Code int,
	@Rate decimal(18, 4),
	@Name varchar(20),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[TaxRate] ([ShopCode], [Code], [Rate], [Name], [RecordTimeStamp])
	VALUES (@ShopCode, @Code, @Rate, @Name, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[taxrate_Update]
	@TaxRateID bigint,
	@ShopCode varchar(6),
	@Code int,
	@Rate decimal(18, 4),
	@Name varchar(20)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[TaxRate]
	SET [ShopCode] = @ShopCode,
		[Code] = @Code,
		[Rate] = @Rate,
		[Name] = @Name
	WHERE [TaxRateID] = @TaxRateID
END
GO
CREATE PROCEDURE [dbo].[taxrate_DeleteByDbKey]
	@TaxRateID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[TaxRate]
	WHERE [TaxRateID] = @TaxRateID
END
GO
CREATE PROCEDURE [dbo].[taxrate_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TaxRate]
END
GO
CREATE PROCEDURE [dbo].[taxrate_SelectByDbKey]
	@TaxRateID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TaxRate]
	WHERE [TaxRateID] = @TaxRateID
END
GO
CREATE TABLE [dbo].[TransactionType] (
	[TransactionTypeID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[Code] int NOT NULL,
	[Name] varchar(20) NOT NULL,
	[Description] varchar(20) NULL,
	[RecordTimeStamp] datetime NULL DEFAULT (getdate()),
	CONSTRAINT [PK_TransactionType] PRIMARY KEY CLUSTERED ([TransactionTypeID])
)
GO
CREATE PROCEDURE [dbo].[transactiontype_Insert]
	@ShopCode varchar(6),
	@Code int,
	@Name varchar(20),
	@Description varchar(20),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[TransactionType] ([ShopCode], [Code], [Name], [Description], [RecordTimeStamp])
	VALUES (@ShopCode, @Code, @Name, @Description, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[transactiontype_Update]
	@TransactionTypeID bigint,
	@ShopCode varchar(6),
	@Code int,
	@Name varchar(20),
	@Description varchar(20)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[TransactionType]
	SET [ShopCode] = @ShopCode,
		[Code] = @Code,
		[Name] = @Name,
		[Description] = @Description
	WHERE [TransactionTypeID] = @TransactionTypeID
END
GO
CREATE PROCEDURE [dbo].[transactiontype_DeleteByDbKey]
	@TransactionTypeID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[TransactionType]
	WHERE [TransactionTypeID] = @TransactionTypeID
END
GO
CREATE PROCEDURE [dbo].[transactiontype_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TransactionType]
END
GO
CREATE PROCEDURE [dbo].[transactiontype_SelectByDbKey]
	@TransactionTypeID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[TransactionType]
	WHERE [TransactionTypeID] = @TransactionTypeID
END
GO
CREATE TABLE [dbo].[Transaction] (
	[TransactionID] bigint IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[ShopTillNo] int NOT NULL,
	[TransactionCode] int NOT NULL,
	[TransactionDate] datetime NOT NULL,
	[TransactionReference] varchar(20) NULL,
	[TransactionSecondReference] varchar(20) NULL,
	[CustomerAccountNumber] varchar(8) NULL,
	[Department] varchar(32) NULL,
	[SubDepartment] varchar(20) NULL,
	[CostCentre] varchar(20) NULL,
	[AccountPaymentType] int NOT NULL,
	[IsAccountSaleChargedToTill] bit NOT NULL,
	[GoodsValue] money NOT NULL,
	[TaxCode] int NOT NULL,
	[TaxValue] money NOT NULL,
	[TransferHasFailed] bit NULL,
	[TransferFailureMessage] varchar(4000) NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_Transaction] PRIMARY KEY CLUSTERED ([TransactionID])
)
GO
CREATE PROCEDURE [dbo].[transaction_Insert]
	@ShopCode varchar(6),
	@ShopTillNo int,
	@TransactionCode int,
	@TransactionDate datetime,
	@TransactionReference varchar(20),
	@TransactionSecondReference varchar(20),
	@CustomerAccountNumber varchar(8),
	@Department varchar(32),
	@SubDepartment varchar(20),
	@CostCentre varchar(20),
	@AccountPaymentType int,
	@IsAccountSaleChargedToTill bit,
	@GoodsValue money,
	@TaxCode int,
	@TaxValue money,
	@TransferHasFailed bit,
	@TransferFailureMessage varchar(4000),
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[Transaction] ([ShopCode], [ShopTillNo], [TransactionCode], [TransactionDate], [TransactionReference], [TransactionSecondReference], [CustomerAccountNumber], [Department], [SubDepartment], [CostCentre], [AccountPaymentType], [IsAccountSaleChargedToTill], [GoodsValue], [TaxCode], [TaxValue], [TransferHasFailed], [TransferFailureMessage], [RecordTimeStamp])
	VALUES (@ShopCode, @ShopTillNo, @TransactionCode, @TransactionDate, @TransactionReference, @TransactionSecondReference, @CustomerAccountNumber, @Department, @SubDepartment, @CostCentre, @AccountPaymentType, @IsAccountSaleChargedToTill, @GoodsValue, @TaxCode, @TaxValue, @TransferHasFailed, @TransferFailureMessage, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[transaction_Update]
	@TransactionID bigint,
	@ShopCode varchar(6),
	@ShopTillNo int,
	@TransactionCode int,
	@TransactionDate datetime,
	@TransactionReference varchar(20),
	@TransactionSecondReference varchar(20),
	@CustomerAccountNumber varchar(8),
	@Department varchar(32),
	@SubDepartment varchar(20),
	@CostCentre varchar(20),
	@AccountPaymentType int,
	@IsAccountSaleChargedToTill bit,
	@GoodsValue money,
	@TaxCode int,
	@TaxValue money,
	@TransferHasFailed bit,
	@TransferFailureMessage varchar(4000)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[Transaction]
	SET [ShopCode] = @ShopCode,
		[ShopTillNo] = @ShopTillNo,
		[TransactionCode] = @TransactionCode,
		[TransactionDate] = @TransactionDate,
		[TransactionReference] = @TransactionReference,
		[TransactionSecondReference] = @TransactionSecondReference,
		[CustomerAccountNumber] = @CustomerAccountNumber,
		[Department] = @Department,
		[SubDepartment] = @SubDepartment,
		[CostCentre] = @CostCentre,
		[AccountPaymentType] = @AccountPaymentType,
		[IsAccountSaleChargedToTill] = @IsAccountSaleChargedToTill,
		[GoodsValue] = @GoodsValue,
		[TaxCode] = @TaxCode,
		[TaxValue] = @TaxValue,
		[TransferHasFailed] = @TransferHasFailed,
		[TransferFailureMessage] = @TransferFailureMessage
	WHERE [TransactionID] = @TransactionID
END
GO
CREATE PROCEDURE [dbo].[transaction_DeleteByDbKey]
	@TransactionID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[Transaction]
	WHERE [TransactionID] = @TransactionID
END
GO
CREATE PROCEDURE [dbo].[transaction_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[Transaction]
END
GO
CREATE PROCEDURE [dbo].[transaction_SelectByDbKey]
	@TransactionID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[Transaction]
	WHERE [TransactionID] = @TransactionID
END
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 10
GO
