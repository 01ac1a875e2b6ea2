UPDATE [dbo].[SysInfo] SET [BuildVersion] = 60
GO
