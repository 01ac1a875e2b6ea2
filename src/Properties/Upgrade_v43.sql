UPDATE [dbo].[SysInfo] SET [BuildVersion] = 43
GO
