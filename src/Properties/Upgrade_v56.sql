UPDATE [dbo].[SysInfo] SET [BuildVersion] = 56
GO
