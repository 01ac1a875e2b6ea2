ALTER TABLE [dbo].[DALLARAShop] ADD [EPoSCode] varchar(20) NULL
GO
UPDATE [dbo].[SysInfo] SET [BuildVersion] = 41
GO
