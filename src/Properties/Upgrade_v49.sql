UPDATE [dbo].[SysInfo] SET [BuildVersion] = 49
GO
