UPDATE [dbo].[SysInfo] SET [BuildVersion] = 65
GO
