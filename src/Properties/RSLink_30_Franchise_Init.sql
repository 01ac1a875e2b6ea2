-- RS link, SQL mode: a shop's franchise static data from the RS back office: customer (ledger 0) and supplier
-- (ledger 1) accounts and products, replaced.
CREATE PROCEDURE [dbo].[RS_Franchise_init]
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM [dbo].[TraderAccount] WHERE [ShopCode] = @SiteID
	DELETE FROM [dbo].[StockItem] WHERE [ShopCode] = @SiteID
	INSERT INTO [dbo].[TraderAccount] ([ShopCode], [AccountLedgerID], [AccountReference], [VALVIDORAccountNumber], [AccountName],
		[AddressLine1], [AddressLine2], [ContactName], [TelephoneNo])
	SELECT @SiteID, [ledger], [account_no], [accounts_ref], [name], [address1], [address2], [contact], [phone]
	FROM [RS].[dbo].[account] WHERE [shop_code] = @SiteID
	INSERT INTO [dbo].[StockItem] ([ShopCode], [SupplierCode], [ItemCode], [ItemBarCode], [ItemDescription], [BarCodeType], [DepartmentCode], [SubDepartmentCode])
	SELECT @SiteID, [supplier_code], [item_code], [barcode], [description], 1, [dept_no], [sub_no]
	FROM [RS].[dbo].[product] WHERE [shop_code] = @SiteID
END
GO
