UPDATE [dbo].[SysInfo] SET [BuildVersion] = 71
GO
