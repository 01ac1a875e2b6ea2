UPDATE [dbo].[SysInfo] SET [BuildVersion] = 68
GO
