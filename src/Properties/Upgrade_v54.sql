UPDATE [dbo].[SysInfo] SET [BuildVersion] = 54
GO
