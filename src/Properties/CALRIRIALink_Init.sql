-- Calriria link: its configuration per shop and its log.
CREATE TABLE [dbo].[CALRIRIAGetConfig] (
	[DALLARAShopID] int NOT NULL,
	[APICustomerID] varchar(50) NOT NULL,
	[APIKey] varchar(255) NOT NULL,
	[APISecret] varchar(255) NOT NULL,
	[StartDate] datetime NOT NULL,
	[ShipToLocationID] varchar(50) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[GoBackDays] int NOT NULL,
	CONSTRAINT [PK_CALRIRIAGetConfig] PRIMARY KEY CLUSTERED ([DALLARAShopID], [ShopCode])
)
GO
CREATE PROCEDURE [dbo].[calririagetconfig_Insert]
	@DALLARAShopID int,
	@APICustomerID varchar(50),
	@APIKey varchar(255),
	@APISecret varchar(255),
	@StartDate datetime,
	@ShipToLocationID varchar(50),
	@ShopCode varchar(6),
	@GoBackDays int
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CALRIRIAGetConfig] ([DALLARAShopID], [APICustomerID], [APIKey], [APISecret], [StartDate], [ShipToLocationID], [ShopCode], [GoBackDays])
	VALUES (@DALLARAShopID, @APICustomerID, @APIKey, @APISecret, @StartDate, @ShipToLocationID, @ShopCode, @GoBackDays)
END
GO
CREATE PROCEDURE [dbo].[calririagetconfig_Update]
	@DALLARAShopID int,
	@APICustomerID varchar(50),
	@APIKey varchar(255),
	@APISecret varchar(255),
	@StartDate datetime,
	@ShipToLocationID varchar(50),
	@ShopCode varchar(6),
	@GoBackDays int
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CALRIRIAGetConfig]
	SET [APICustomerID] = @APICustomerID,
		[APIKey] = @APIKey,
		[APISecret] = @APISecret,
		[StartDate] = @StartDate,
		[ShipToLocationID] = @ShipToLocationID,
		[GoBackDays] = @GoBackDays
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
CREATE PROCEDURE [dbo].[calririagetconfig_DeleteByDbKey]
	@DALLARAShopID int,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CALRIRIAGetConfig]
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
CREATE PROCEDURE [dbo].[calririagetconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CALRIRIAGetConfig]
END
GO
CREATE PROCEDURE [dbo].[calririagetconfig_SelectByDbKey]
	@DALLARAShopID int,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CALRIRIAGetConfig]
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
CREATE TABLE [dbo].[CALRIRIAGetLog] (
	[CALRIRIAGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[DALLARAShopID] int NOT NULL,
	[GetDate] datetime NOT NULL,
	[GetReference] varchar(60) NOT NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	[ShopCode] varchar(6) NULL,
	CONSTRAINT [PK_CALRIRIAGetLog] PRIMARY KEY CLUSTERED ([CALRIRIAGetLogID])
)
GO
CREATE PROCEDURE [dbo].[calririagetlog_Insert]
	@DALLARAShopID int,
	@GetDate datetime,
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit,
	@RecordTimeStamp datetime,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CALRIRIAGetLog] ([DALLARAShopID], [GetDate], [GetReference], [GetResponse], [GetSuccess], [RecordTimeStamp], [ShopCode])
	VALUES (@DALLARAShopID, @GetDate, @GetReference, @GetResponse, @GetSuccess, @RecordTimeStamp, @ShopCode)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[calririagetlog_Update]
	@CALRIRIAGetLogID bigint,
	@DALLARAShopID int,
	@GetDate datetime,
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CALRIRIAGetLog]
	SET [DALLARAShopID] = @DALLARAShopID,
		[GetDate] = @GetDate,
		[GetReference] = @GetReference,
		[GetResponse] = @GetResponse,
		[GetSuccess] = @GetSuccess,
		[ShopCode] = @ShopCode
	WHERE [CALRIRIAGetLogID] = @CALRIRIAGetLogID
END
GO
CREATE PROCEDURE [dbo].[calririagetlog_DeleteByDbKey]
	@CALRIRIAGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CALRIRIAGetLog]
	WHERE [CALRIRIAGetLogID] = @CALRIRIAGetLogID
END
GO
CREATE PROCEDURE [dbo].[calririagetlog_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CALRIRIAGetLog]
END
GO
CREATE PROCEDURE [dbo].[calririagetlog_SelectByDbKey]
	@CALRIRIAGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CALRIRIAGetLog]
	WHERE [CALRIRIAGetLogID] = @CALRIRIAGetLogID
END
GO
