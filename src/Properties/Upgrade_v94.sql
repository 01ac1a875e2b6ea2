UPDATE [dbo].[SysInfo] SET [BuildVersion] = 94
GO
