UPDATE [dbo].[SysInfo] SET [BuildVersion] = 87
GO
