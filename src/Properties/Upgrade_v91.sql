UPDATE [dbo].[SysInfo] SET [BuildVersion] = 91
GO
