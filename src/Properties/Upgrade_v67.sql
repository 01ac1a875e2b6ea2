UPDATE [dbo].[SysInfo] SET [BuildVersion] = 67
GO
