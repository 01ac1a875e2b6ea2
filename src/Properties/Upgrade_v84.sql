UPDATE [dbo].[SysInfo] SET [BuildVersion] = 84
GO
