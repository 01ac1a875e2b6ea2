UPDATE [dbo].[SysInfo] SET [BuildVersion] = 82
GO
