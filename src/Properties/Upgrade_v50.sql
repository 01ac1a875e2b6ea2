UPDATE [dbo].[SysInfo] SET [BuildVersion] = 50
GO
