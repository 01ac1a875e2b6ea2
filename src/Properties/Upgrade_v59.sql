UPDATE [dbo].[SysInfo] SET [BuildVersion] = 59
GO
