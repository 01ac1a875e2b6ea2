UPDATE [dbo].[SysInfo] SET [BuildVersion] = 96
GO
