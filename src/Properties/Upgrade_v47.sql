UPDATE [dbo].[SysInfo] SET [BuildVersion] = 47
GO
