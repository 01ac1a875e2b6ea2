UPDATE [dbo].[SysInfo] SET [BuildVersion] = 75
GO
