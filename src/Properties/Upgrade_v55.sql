UPDATE [dbo].[SysInfo] SET [BuildVersion] = 55
GO
