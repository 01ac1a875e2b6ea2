UPDATE [dbo].[SysInfo] SET [BuildVersion] = 77
GO
