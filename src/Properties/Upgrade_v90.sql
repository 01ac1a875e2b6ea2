UPDATE [dbo].[SysInfo] SET [BuildVersion] = 90
GO
