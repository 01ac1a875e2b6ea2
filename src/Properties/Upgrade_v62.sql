UPDATE [dbo].[SysInfo] SET [BuildVersion] = 62
GO
