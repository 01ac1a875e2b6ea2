UPDATE [dbo].[SysInfo] SET [BuildVersion] = 69
GO
