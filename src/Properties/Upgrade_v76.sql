UPDATE [dbo].[SysInfo] SET [BuildVersion] = 76
GO
