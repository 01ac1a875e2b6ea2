UPDATE [dbo].[SysInfo] SET [BuildVersion] = 45
GO
