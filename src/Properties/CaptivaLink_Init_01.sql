-- Captiva link: its log, and how the payments of each provider are split (SiteID -1: every site).
CREATE TABLE [dbo].[CaptivaGetLog] (
	[CaptivaGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[GetSiteID] int NOT NULL,
	[GetDate] datetime NOT NULL,
	[GetModule] varchar(20) NOT NULL,
	[GetReference] varchar(60) NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_CaptivaGetLog] PRIMARY KEY CLUSTERED ([CaptivaGetLogID])
)
GO
CREATE PROCEDURE [dbo].[captivagetlog_Insert]
	@GetSiteID int,
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit,
	@RecordTimeStamp datetime
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CaptivaGetLog] ([GetSiteID], [GetDate], [GetModule], [GetReference], [GetResponse], [GetSuccess], [RecordTimeStamp])
	VALUES (@GetSiteID, @GetDate, @GetModule, @GetReference, @GetResponse, @GetSuccess, @RecordTimeStamp)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[captivagetlog_Update]
	@CaptivaGetLogID bigint,
	@GetSiteID int,
	@GetDate datetime,
	@GetModule varchar(20),
	@GetReference varchar(60),
	@GetResponse varchar(2000),
	@GetSuccess bit
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CaptivaGetLog]
	SET [GetSiteID] = @GetSiteID,
		[GetDate] = @GetDate,
		[GetModule] = @GetModule,
		[GetReference] = @GetReference,
		[GetResponse] = @GetResponse,
		[GetSuccess] = @GetSuccess
	WHERE [CaptivaGetLogID] = @CaptivaGetLogID
END
GO
CREATE PROCEDURE [dbo].[captivagetlog_DeleteByDbKey]
	@CaptivaGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CaptivaGetLog]
	WHERE [CaptivaGetLogID] = @CaptivaGetLogID
END
GO
CREATE PROCEDURE [dbo].[captivagetlog_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CaptivaGetLog]
END
GO
CREATE PROCEDURE [dbo].[captivagetlog_SelectByDbKey]
	@CaptivaGetLogID bigint
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CaptivaGetLog]
	WHERE [CaptivaGetLogID] = @CaptivaGetLogID
END
GO
CREATE TABLE [dbo].[CaptivaSplitProvider] (
	[SiteID] int NOT NULL,
	[Provider] varchar(100) NOT NULL,
	[PaymentTypeMultiplier] int NULL,
	[SalesDepartment] varchar(32) NULL,
	[SalesSubDepartment] varchar(20) NULL,
	CONSTRAINT [PK_CaptivaSplitProvider] PRIMARY KEY CLUSTERED ([SiteID], [Provider])
)
GO
