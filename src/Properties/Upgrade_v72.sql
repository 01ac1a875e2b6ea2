UPDATE [dbo].[SysInfo] SET [BuildVersion] = 72
GO
