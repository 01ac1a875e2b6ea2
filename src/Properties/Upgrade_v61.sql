UPDATE [dbo].[SysInfo] SET [BuildVersion] = 61
GO
