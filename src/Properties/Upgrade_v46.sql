UPDATE [dbo].[SysInfo] SET [BuildVersion] = 46
GO
