UPDATE [dbo].[SysInfo] SET [BuildVersion] = 93
GO
