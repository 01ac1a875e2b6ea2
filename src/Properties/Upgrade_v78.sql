UPDATE [dbo].[SysInfo] SET [BuildVersion] = 78
GO
