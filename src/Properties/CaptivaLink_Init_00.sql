-- Captiva link: its configuration per site.
CREATE TABLE [dbo].[CaptivaGetConfig] (
	[SiteID] int NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[RetailStartDate] datetime NOT NULL,
	[APIUser] varchar(255) NOT NULL,
	[APIPass] varchar(255) NOT NULL,
	[IsLocal] bit NOT NULL,
	[LogPayload] bit NULL,
	CONSTRAINT [PK_CaptivaGetConfig] PRIMARY KEY CLUSTERED ([SiteID])
)
GO
CREATE PROCEDURE [dbo].[captivagetconfig_Insert]
	@SiteID int,
	@ShopCode varchar(6),
	@RetailStartDate datetime,
	@APIUser varchar(255),
	@APIPass varchar(255),
	@IsLocal bit,
	@LogPayload bit
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CaptivaGetConfig] ([SiteID], [ShopCode], [RetailStartDate], [APIUser], [APIPass], [IsLocal], [LogPayload])
	VALUES (@SiteID, @ShopCode, @RetailStartDate, @APIUser, @APIPass, @IsLocal, @LogPayload)
END
GO
CREATE PROCEDURE [dbo].[captivagetconfig_Update]
	@SiteID int,
	@ShopCode varchar(6),
	@RetailStartDate datetime,
	@APIUser varchar(255),
	@APIPass varchar(255),
	@IsLocal bit,
	@LogPayload bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CaptivaGetConfig]
	SET [ShopCode] = @ShopCode,
		[RetailStartDate] = @RetailStartDate,
		[APIUser] = @APIUser,
		[APIPass] = @APIPass,
		[IsLocal] = @IsLocal,
		[LogPayload] = @LogPayload
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[captivagetconfig_DeleteByDbKey]
	@SiteID int
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CaptivaGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[captivagetconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CaptivaGetConfig]
END
GO
CREATE PROCEDURE [dbo].[captivagetconfig_SelectByDbKey]
	@SiteID int
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CaptivaGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
