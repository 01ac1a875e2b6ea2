-- RS link: its configuration per site (SQL and ODBC modes), its tender splits and its log.
CREATE TABLE [dbo].[RSGetConfig] (
	[SiteID] varchar(10) NOT NULL,
	[RetailStartDate] datetime NOT NULL,
	[FranchiseStartDate] datetime NOT NULL,
	[IsLocal] bit NOT NULL,
	[SplitTenders] bit NOT NULL,
	[RSODBCConnString] varchar(255) NULL,
	[RSODBCScriptFilesPath] varchar(255) NULL,
	[GetDelayInDays] int NULL,
	CONSTRAINT [PK_RSGetConfig] PRIMARY KEY CLUSTERED ([SiteID])
)
GO
CREATE PROCEDURE [dbo].[rsgetconfig_Insert]
	@SiteID varchar(10),
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@SplitTenders bit,
	@RSODBCConnString varchar(255),
	@RSODBCScriptFilesPath varchar(255),
	@GetDelayInDays int
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[RSGetConfig] ([SiteID], [RetailStartDate], [FranchiseStartDate], [IsLocal], [SplitTenders], [RSODBCConnString], [RSODBCScriptFilesPath], [GetDelayInDays])
	VALUES (@SiteID, @RetailStartDate, @FranchiseStartDate, @IsLocal, @SplitTenders, @RSODBCConnString, @RSODBCScriptFilesPath, @GetDelayInDays)
END
GO
CREATE PROCEDURE [dbo].[rsgetconfig_Update]
	@SiteID varchar(10),
	@RetailStartDate datetime,
	@FranchiseStartDate datetime,
	@IsLocal bit,
	@SplitTenders bit,
	@RSODBCConnString varchar(255),
	@RSODBCScriptFilesPath varchar(255),
	@GetDelayInDays int
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[RSGetConfig]
	SET [RetailStartDate] = @RetailStartDate,
		[FranchiseStartDate] = @FranchiseStartDate,
		[IsLocal] = @IsLocal,
		[SplitTenders] = @SplitTenders,
		[RSODBCConnString] = @RSODBCConnString,
		[RSODBCScriptFilesPath] = @RSODBCScriptFilesPath,
		[GetDelayInDays] = @GetDelayInDays
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[rsgetconfig_DeleteByDbKey]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[RSGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
CREATE PROCEDURE [dbo].[rsgetconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetConfig]
END
GO
CREATE PROCEDURE [dbo].[rsgetconfig_SelectByDbKey]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetConfig]
	WHERE [SiteID] = @SiteID
END
GO
CREATE TABLE [dbo].[RSGetConfigSplit] (
	[SiteID] varchar(10) NOT NULL,
	[TransactionCode] int NOT NULL,
	[UnknownTransactionCode] int NOT NULL,
	CONSTRAINT [PK_RSGetConfigSplit] PRIMARY KEY CLUSTERED ([SiteID], [TransactionCode])
)
GO
CREATE PROCEDURE [dbo].[rsgetconfigsplit_Insert]
	@SiteID varchar(10),
	@TransactionCode int,
	@UnknownTransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[RSGetConfigSplit] ([SiteID], [TransactionCode], [UnknownTransactionCode])
	VALUES (@SiteID, @TransactionCode, @UnknownTransactionCode)
END
GO
CREATE PROCEDURE [dbo].[rsgetconfigsplit_Update]
	@SiteID varchar(10),
	@TransactionCode int,
	@UnknownTransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[RSGetConfigSplit]
	SET [UnknownTransactionCode] = @UnknownTransactionCode
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE PROCEDURE [dbo].[rsgetconfigsplit_DeleteByDbKey]
	@SiteID varchar(10),
	@TransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[RSGetConfigSplit]
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE PROCEDURE [dbo].[rsgetconfigsplit_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetConfigSplit]
END
GO
CREATE PROCEDURE [dbo].[rsgetconfigsplit_SelectByDbKey]
	@SiteID varchar(10),
	@TransactionCode int
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetConfigSplit]
	WHERE [SiteID] = @SiteID AND [TransactionCode] = @TransactionCode
END
GO
CREATE TABLE [dbo].[RSGetLog] (
	[RSGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[GetSiteID] varchar(10) NOT NULL,
	[GetDate] datetime NOT NULL,
	[GetModule] varchar(20) NOT NULL,
	[GetReference] varchar(60) NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_RSGetLog] PRIMARY KEY CLUSTERED ([RSGetLogID])
)
GO
CREATE PROCEDURE [dbo].[rsgetlog_Insert]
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
	INSERT INTO [dbo].[RSGetLog] ([GetSiteID], [GetDate], [GetModule], [GetReference], [GetResponse], [GetSuccess], [RecordTimeStamp])
	VALUES (@GetSiteID, @GetDate, @GetModule, @GetReference, @GetResponse, @GetSuccess, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[rsgetlog_Update]
	@RSGetLogID bigint,
	@GetSiteID varchar(10),
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[RSGetLog]
	SET [GetSiteID] = @GetSiteID,
		[GetDate] = @GetDate,
		[GetModule] = @GetModule,
		[GetReference] = @GetReference,
		[GetResponse] = @GetResponse,
		[GetSuccess] = @GetSuccess
	WHERE [RSGetLogID] = @RSGetLogID
END
GO
CREATE PROCEDURE [dbo].[rsgetlog_DeleteByDbKey]
	@RSGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[RSGetLog]
	WHERE [RSGetLogID] = @RSGetLogID
END
GO
CREATE PROCEDURE [dbo].[rsgetlog_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetLog]
END
GO
CREATE PROCEDURE [dbo].[rsgetlog_SelectByDbKey]
	@RSGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[RSGetLog]
	WHERE [RSGetLogID] = @RSGetLogID
END
GO
CREATE PROCEDURE [dbo].[RS_LinkServer]
AS
BEGIN
	-- The RS back-office database is on this server: the RS procedures read it by its three-part name [RS].[dbo],
	-- so there is no linked server to add.
	RETURN 0
END
GO
CREATE PROCEDURE [dbo].[RS_DropServer]
AS
BEGIN
	-- Nothing to drop: see RS_LinkServer.
	RETURN 0
END
GO
