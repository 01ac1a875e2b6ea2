UPDATE [dbo].[SysInfo] SET [BuildVersion] = 80
GO
