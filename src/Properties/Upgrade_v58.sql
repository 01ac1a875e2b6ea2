UPDATE [dbo].[SysInfo] SET [BuildVersion] = 58
GO
