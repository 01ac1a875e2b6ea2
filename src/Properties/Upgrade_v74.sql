UPDATE [dbo].[SysInfo] SET [BuildVersion] = 74
GO
