-- RS link, SQL mode: a shop's retail static data from the RS back office (the database RS on this server):
-- departments, sub-departments, tax codes and till transaction types, replaced.
CREATE PROCEDURE [dbo].[RS_Retail_init]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE s FROM [dbo].[SubDepartment] s, [dbo].[Department] d WHERE s.[DepartmentID] = d.[DepartmentID] AND d.[ShopCode] = @SiteID
	DELETE FROM [dbo].[Department] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[TransactionType] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[TaxRate] WHERE [ShopCode] = @SiteID
	INSERT INTO [dbo].[Department] ([ShopCode], [Code], [Name])
	SELECT @SiteID, [dept_no], [dept_name] FROM [RS].[dbo].[department] WHERE [shop_code] = @SiteID
	INSERT INTO [dbo].[SubDepartment] ([DepartmentID], [Code], [Name], [DepartmentCode])
	SELECT d.[DepartmentID], s.[sub_no], s.[sub_name], s.[dept_no]
	FROM [RS].[dbo].[sub_department] s JOIN [dbo].[Department] d ON d.[ShopCode] = @SiteID AND d.[Code] = s.[dept_no]
	WHERE s.[shop_code] = @SiteID
	INSERT INTO [dbo].[TransactionType] ([ShopCode], [Code], [Name])
	SELECT @SiteID, [type_code], [type_name] FROM [RS].[dbo].[trans_type] WHERE [shop_code] = @SiteID
	INSERT INTO [dbo].[TaxRate] ([ShopCode], [Code], [Rate], [Name])
	SELECT @SiteID, [tax_code], [tax_rate], [tax_name] FROM [RS].[dbo].[tax] WHERE [shop_code] = @SiteID
END
GO
