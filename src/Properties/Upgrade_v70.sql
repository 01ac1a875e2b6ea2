UPDATE [dbo].[SysInfo] SET [BuildVersion] = 70
GO
