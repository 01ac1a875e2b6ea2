UPDATE [dbo].[SysInfo] SET [BuildVersion] = 81
GO
