-- Runs before every upgrade, as one batch: SysInfo (the schema version that each upgrade step reads) and the
-- FTP account of this installation, with its one row.
IF OBJECT_ID('SysInfo') IS NULL
BEGIN
	CREATE TABLE [dbo].[SysInfo] (
		[BuildVersion] int NOT NULL
	)
	INSERT INTO [dbo].[SysInfo] ([BuildVersion]) VALUES (0)
END
IF OBJECT_ID('FTPAccount') IS NULL
BEGIN
	CREATE TABLE [dbo].[FTPAccount] (
		[FTPAccountID] int IDENTITY(1,1) NOT NULL,
		[AccountID] varchar(20) NULL,
		[RemoteURL] varchar(255) NOT NULL DEFAULT (''),
		[UserName] varchar(500) NULL,
		[Password] varchar(500) NULL,
		CONSTRAINT [PK_FTPAccount] PRIMARY KEY CLUSTERED ([FTPAccountID])
	)
	INSERT INTO [dbo].[FTPAccount] ([AccountID], [RemoteURL]) VALUES ('', '')
END
