-- Base schema: the settings, the shops, the tables that they exchange and the files imported.
CREATE TABLE [dbo].[DALLARASetting] (
	[DALLARASettingID] int IDENTITY(1,1) NOT NULL,
	[AppEnviornment] int NOT NULL DEFAULT (2),
	[HeadOfficeName] varchar(50) NULL,
	[LogPath] varchar(255) NULL,
	[ArchivePath] varchar(255) NULL,
	[ErrorPath] varchar(255) NULL,
	[DeleteLogOlderThan] int NOT NULL DEFAULT (0),
	[DeleteArchivesOlderThan] int NOT NULL DEFAULT (0),
	[EnableErrorReporting] bit NOT NULL DEFAULT (0),
	[SMTPServer] varchar(100) NULL,
	[SMTPPort] int NULL,
	[MailAddress] varchar(100) NULL,
	[MailUserName] varchar(100) NULL,
	[MailPassword] varchar(500) NULL,
	[EPoSDBConnectionString] varchar(500) NULL,
	CONSTRAINT [PK_DALLARASetting] PRIMARY KEY CLUSTERED ([DALLARASettingID])
)
GO
INSERT INTO [dbo].[DALLARASetting] ([AppEnviornment]) VALUES (2)
GO
CREATE TABLE [dbo].[DALLARAShop] (
	[DALLARAShopID] int IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(10) NOT NULL,
	[ShopName] varchar(50) NOT NULL,
	[InboxPath] varchar(255) NOT NULL,
	[OutboxPath] varchar(255) NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	[RecordID] rowversion NOT NULL,
	CONSTRAINT [PK_DALLARAShop] PRIMARY KEY CLUSTERED ([DALLARAShopID])
)
GO
CREATE TABLE [dbo].[DALLARATable] (
	[DALLARATableID] int IDENTITY(1,1) NOT NULL,
	[TableName] varchar(50) NOT NULL,
	[TableDescription] varchar(100) NOT NULL,
	[PrimaryKey] varchar(50) NOT NULL,
	[ChildTableName] varchar(50) NULL,
	[TransferDirection] int NOT NULL DEFAULT (0),
	[ClearDataBeforeImport] bit NOT NULL DEFAULT (0),
	CONSTRAINT [PK_DALLARATable] PRIMARY KEY CLUSTERED ([DALLARATableID])
)
GO
CREATE TABLE [dbo].[DALLARAShopTable] (
	[DALLARAShopTableID] int IDENTITY(1,1) NOT NULL,
	[DALLARAShopID] int NOT NULL,
	[DALLARATableID] int NOT NULL,
	[AllowExport] bit NOT NULL DEFAULT (0),
	[AllowImport] bit NOT NULL DEFAULT (0),
	[IsActive] bit NOT NULL DEFAULT (0),
	CONSTRAINT [PK_DALLARAShopTable] PRIMARY KEY CLUSTERED ([DALLARAShopTableID])
)
GO
CREATE TABLE [dbo].[ImportedFileHistory] (
	[ImportedFileHistoryID] int IDENTITY(1,1) NOT NULL,
	[FileName] varchar(255) NOT NULL,
	[ImportDate] datetime NOT NULL,
	CONSTRAINT [PK_ImportedFileHistory] PRIMARY KEY CLUSTERED ([ImportedFileHistoryID])
)
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 9
GO
