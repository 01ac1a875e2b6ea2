UPDATE [dbo].[SysInfo] SET [BuildVersion] = 64
GO
