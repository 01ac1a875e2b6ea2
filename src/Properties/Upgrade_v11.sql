-- Initialize PSV database columns (run at every start)
IF COL_LENGTH('DALLARAShop', 'HasPsvFile') IS NULL
	ALTER TABLE [dbo].[DALLARAShop] ADD [HasPsvFile] bit NOT NULL DEFAULT (0), [PsvFileImportPath] varchar(500) NULL
