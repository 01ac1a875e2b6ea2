UPDATE [dbo].[SysInfo] SET [BuildVersion] = 85
GO
