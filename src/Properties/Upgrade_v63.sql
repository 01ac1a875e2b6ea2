UPDATE [dbo].[SysInfo] SET [BuildVersion] = 63
GO
