UPDATE [dbo].[SysInfo] SET [BuildVersion] = 57
GO
