UPDATE [dbo].[SysInfo] SET [BuildVersion] = 89
GO
