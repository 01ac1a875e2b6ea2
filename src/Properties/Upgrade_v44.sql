UPDATE [dbo].[SysInfo] SET [BuildVersion] = 44
GO
