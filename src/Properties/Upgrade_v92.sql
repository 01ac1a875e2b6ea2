UPDATE [dbo].[SysInfo] SET [BuildVersion] = 92
GO
