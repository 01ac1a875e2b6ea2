-- NISA link: the web service account, the shops' stores on it and the log of the documents got.
CREATE TABLE [dbo].[NISAApiConfig] (
	[NISAApiConfigID] int IDENTITY(1,1) NOT NULL,
	[APIUrl] varchar(255) NOT NULL,
	[APIUserName] varchar(100) NOT NULL,
	[APIPassword] varchar(100) NOT NULL,
	[SendConfirmation] bit NOT NULL DEFAULT (0),
	CONSTRAINT [PK_NISAApiConfig] PRIMARY KEY CLUSTERED ([NISAApiConfigID])
)
GO
CREATE TABLE [dbo].[NISAGetConfig] (
	[DALLARAShopID] int NOT NULL,
	[APIShopCode] varchar(20) NOT NULL,
	[APIUserName] varchar(100) NULL,
	[APIPassword] varchar(100) NULL,
	[StartDate] datetime NOT NULL,
	CONSTRAINT [PK_NISAGetConfig] PRIMARY KEY CLUSTERED ([DALLARAShopID])
)
GO
CREATE TABLE [dbo].[NISAGetLog] (
	[NISAGetLogID] bigint IDENTITY(1,1) NOT NULL,
	[DALLARAShopID] int NOT NULL,
	[GetDate] datetime NOT NULL,
	[GetReference] varchar(60) NULL,
	[GetResponse] varchar(2000) NOT NULL,
	[GetSuccess] bit NOT NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_NISAGetLog] PRIMARY KEY CLUSTERED ([NISAGetLogID])
)
GO
