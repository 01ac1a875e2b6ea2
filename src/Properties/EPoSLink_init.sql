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
