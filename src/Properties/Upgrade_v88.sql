UPDATE [dbo].[SysInfo] SET [BuildVersion] = 88
GO
