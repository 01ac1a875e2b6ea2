UPDATE [dbo].[SysInfo] SET [BuildVersion] = 53
GO
