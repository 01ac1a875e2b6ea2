UPDATE [dbo].[SysInfo] SET [BuildVersion] = 73
GO
