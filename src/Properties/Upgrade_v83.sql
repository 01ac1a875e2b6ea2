UPDATE [dbo].[SysInfo] SET [BuildVersion] = 83
GO
