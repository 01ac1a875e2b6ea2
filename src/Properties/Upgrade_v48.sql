UPDATE [dbo].[SysInfo] SET [BuildVersion] = 48
GO
