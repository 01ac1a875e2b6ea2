-- EdgePoS link: its log, and the transaction codes split by reason code, receipt text or card type
-- (FilterValue with % for contains, ends with, begins with).
CREATE TABLE [dbo].[EdgePoSGetLog] (
	[EdgePoSGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[DALLARAShopID] int NOT NULL,
	[ShopCode] varchar(6) NULL,
	[GetDate] datetime NOT NULL,
	[GetModule] varchar(20) NOT NULL,
	[GetReference] varchar(60) NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_EdgePoSGetLog] PRIMARY KEY CLUSTERED ([EdgePoSGetLogID])
)
GO
CREATE PROCEDURE [dbo].[edgeposgetlog_Insert]
	@DALLARAShopID int,
	@ShopCode varchar(6),
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit,
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[EdgePoSGetLog] ([DALLARAShopID], [ShopCode], [GetDate], [GetModule], [GetReference], [GetResponse], [GetSuccess], [RecordTimeStamp])
	VALUES (@DALLARAShopID, @ShopCode, @GetDate, @GetModule, @GetReference, @GetResponse, @GetSuccess, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[edgeposgetlog_Update]
	@EdgePoSGetLogID bigint,
	@DALLARAShopID int,
	@ShopCode varchar(6),
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[EdgePoSGetLog]
	SET [DALLARAShopID] = @DALLARAShopID,
		[ShopCode] = @ShopCode,
		[GetDate] = @GetDate,
		[GetModule] = @GetModule,
		[GetReference] = @GetReference,
		[GetResponse] = @GetResponse,
		[GetSuccess] = @GetSuccess
	WHERE [EdgePoSGetLogID] = @EdgePoSGetLogID
END
GO
CREATE PROCEDURE [dbo].[edgeposgetlog_DeleteByDbKey]
	@EdgePoSGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[EdgePoSGetLog]
	WHERE [EdgePoSGetLogID] = @EdgePoSGetLogID
END
GO
CREATE PROCEDURE [dbo].[edgeposgetlog_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[EdgePoSGetLog]
END
GO
CREATE PROCEDURE [dbo].[edgeposgetlog_SelectByDbKey]
	@EdgePoSGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[EdgePoSGetLog]
	WHERE [EdgePoSGetLogID] = @EdgePoSGetLogID
END
GO
CREATE TABLE [dbo].[EdgePoSGetConfigSplit] (
	[ConfigID] int IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(6) NOT NULL,
	[TransactionCode] int NOT NULL,
	[FilterName] varchar(20) NOT NULL,
	[FilterValue] varchar(100) NOT NULL,
	[UseTransactionCode] int NOT NULL,
	[SortIndex] int NOT NULL DEFAULT (0),
	CONSTRAINT [PK_EdgePoSGetConfigSplit] PRIMARY KEY CLUSTERED ([ConfigID])
)
GO
