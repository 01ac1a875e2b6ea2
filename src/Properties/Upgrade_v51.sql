UPDATE [dbo].[SysInfo] SET [BuildVersion] = 51
GO
