-- CSV invoice import: the maps of the suppliers files and the folders of the shops.
CREATE TABLE [dbo].[CSVMap] (
	[CSVMapID] int IDENTITY(1,1) NOT NULL,
	[Name] varchar(50) NOT NULL,
	[DocTypeID] int NOT NULL,
	[Map] varchar(4000) NOT NULL,
	CONSTRAINT [PK_CSVMap] PRIMARY KEY CLUSTERED ([CSVMapID])
)
GO
CREATE PROCEDURE [dbo].[csvmap_Insert]
	@Name varchar(50),
	@DocTypeID int,
	@Map varchar(4000)
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CSVMap] ([Name], [DocTypeID], [Map])
	VALUES (@Name, @DocTypeID, @Map)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[csvmap_Update]
	@CSVMapID int,
	@Name varchar(50),
	@DocTypeID int,
	@Map varchar(4000)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CSVMap]
	SET [Name] = @Name,
		[DocTypeID] = @DocTypeID,
		[Map] = @Map
	WHERE [CSVMapID] = @CSVMapID
END
GO
CREATE PROCEDURE [dbo].[csvmap_DeleteByDbKey]
	@CSVMapID int
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CSVMap]
	WHERE [CSVMapID] = @CSVMapID
END
GO
CREATE PROCEDURE [dbo].[csvmap_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CSVMap]
END
GO
CREATE PROCEDURE [dbo].[csvmap_SelectByDbKey]
	@CSVMapID int
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CSVMap]
	WHERE [CSVMapID] = @CSVMapID
END
GO
CREATE TABLE [dbo].[CSVShopConfig] (
	[CSVShopConfigID] int IDENTITY(1,1) NOT NULL,
	[ShopCode] varchar(10) NOT NULL,
	[CSVMapID] int NOT NULL,
	[CSVShopCode] varchar(60) NOT NULL,
	[CSVFolderPath] varchar(255) NOT NULL,
	CONSTRAINT [PK_CSVShopConfig] PRIMARY KEY CLUSTERED ([CSVShopConfigID])
)
GO
CREATE PROCEDURE [dbo].[csvshopconfig_Insert]
	@ShopCode varchar(10),
	@CSVMapID int,
	@CSVShopCode varchar(60),
	@CSVFolderPath varchar(255)
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO [dbo].[CSVShopConfig] ([ShopCode], [CSVMapID], [CSVShopCode], [CSVFolderPath])
	VALUES (@ShopCode, @CSVMapID, @CSVShopCode, @CSVFolderPath)
	RETURN SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE [dbo].[csvshopconfig_Update]
	@CSVShopConfigID int,
	@ShopCode varchar(10),
	@CSVMapID int,
	@CSVShopCode varchar(60),
	@CSVFolderPath varchar(255)
AS
BEGIN
	SET NOCOUNT ON
	UPDATE [dbo].[CSVShopConfig]
	SET [ShopCode] = @ShopCode,
		[CSVMapID] = @CSVMapID,
		[CSVShopCode] = @CSVShopCode,
		[CSVFolderPath] = @CSVFolderPath
	WHERE [CSVShopConfigID] = @CSVShopConfigID
END
GO
CREATE PROCEDURE [dbo].[csvshopconfig_DeleteByDbKey]
	@CSVShopConfigID int
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[CSVShopConfig]
	WHERE [CSVShopConfigID] = @CSVShopConfigID
END
GO
CREATE PROCEDURE [dbo].[csvshopconfig_SelectAll]
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CSVShopConfig]
END
GO
CREATE PROCEDURE [dbo].[csvshopconfig_SelectByDbKey]
	@CSVShopConfigID int
AS
BEGIN
	SET NOCOUNT ON
	SELECT * FROM [dbo].[CSVShopConfig]
	WHERE [CSVShopConfigID] = @CSVShopConfigID
END
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 42
GO
