UPDATE [dbo].[SysInfo] SET [BuildVersion] = 86
GO
