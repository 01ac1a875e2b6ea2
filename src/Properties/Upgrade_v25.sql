-- Multi-shop moves from the settings to the shop.
ALTER TABLE [dbo].[DALLARAShop] ADD [IsMultishop] bit NOT NULL DEFAULT (0), [MultishopCodeList] varchar(500) NULL
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 11
GO
