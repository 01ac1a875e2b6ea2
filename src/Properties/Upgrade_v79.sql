UPDATE [dbo].[SysInfo] SET [BuildVersion] = 79
GO
