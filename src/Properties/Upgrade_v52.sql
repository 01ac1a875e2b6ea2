UPDATE [dbo].[SysInfo] SET [BuildVersion] = 52
GO
