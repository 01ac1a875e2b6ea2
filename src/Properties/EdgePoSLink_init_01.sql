-- EdgePoS link: its configuration per shop.
CREATE TABLE [dbo].[EdgePoSGetConfig] (
	[DALLARAShopID] int NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[APIKey] varchar(255) NOT NULL,
	[RemoteIP] varchar(32) NOT NULL,
	[Port] int NOT NULL,
	[RetailStartDate] datetime NOT NULL,
	[FranchiseStartDate] datetime NOT NULL,
	[IsLocal] bit NOT NULL,
	[LogPayload] bit NULL,
	CONSTRAINT [PK_EdgePoSGetConfig] PRIMARY KEY CLUSTERED ([DALLARAShopID], [ShopCode])
)
GO
CREATE PROCEDURE [dbo].[edgeposgetconfig_Insert]
	@DALLARAShopID int,
	@ShopCode varchar(6),
	@APIKey varchar(255),
	@RemoteIP varchar(32),
	@Port int,
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@LogPayload bit
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[EdgePoSGetConfig] ([DALLARAShopID], [ShopCode], [APIKey], [RemoteIP], [Port], [RetailStartDate], [FranchiseStartDate], [IsLocal], [LogPayload])
	VALUES (@DALLARAShopID, @ShopCode, @APIKey, @RemoteIP, @Port, @RetailStartDate, @FranchiseStartDate, @IsLocal, @LogPayload)
END
GO
CREATE PROCEDURE [dbo].[edgeposgetconfig_Update]
	@DALLARAShopID int,
	@ShopCode varchar(6),
	@APIKey varchar(255),
	@RemoteIP varchar(32),
	@Port int,
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@LogPayload bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[EdgePoSGetConfig]
	SET [APIKey] = @APIKey,
		[RemoteIP] = @RemoteIP,
		[Port] = @Port,
		[RetailStartDate] = @RetailStartDate,
		[FranchiseStartDate] = @FranchiseStartDate,
		[IsLocal] = @IsLocal,
		[LogPayload] = @LogPayload
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
CREATE PROCEDURE [dbo].[edgeposgetconfig_DeleteByDbKey]
	@DALLARAShopID int,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[EdgePoSGetConfig]
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
CREATE PROCEDURE [dbo].[edgeposgetconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[EdgePoSGetConfig]
END
GO
CREATE PROCEDURE [dbo].[edgeposgetconfig_SelectByDbKey]
	@DALLARAShopID int,
	@ShopCode varchar(6)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[EdgePoSGetConfig]
	WHERE [DALLARAShopID] = @DALLARAShopID AND [ShopCode] = @ShopCode
END
GO
