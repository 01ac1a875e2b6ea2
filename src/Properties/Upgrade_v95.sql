UPDATE [dbo].[SysInfo] SET [BuildVersion] = 95
GO
