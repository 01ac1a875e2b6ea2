-- True when a database of version 1.0.0.11 or later still has the multi-shop setting of older versions turned on.
-- The setting is gone from newer schemas: reading it then fails with "Invalid column name", which counts as false.
IF OBJECT_ID('DALLARASetting') IS NULL
	SELECT CAST(0 AS bit)
ELSE
	SELECT CAST(COUNT(*) AS bit) FROM [dbo].[DALLARASetting] WHERE [IsMultiShop] = 1
