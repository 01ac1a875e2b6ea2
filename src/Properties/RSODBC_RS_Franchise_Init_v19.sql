-- RS link, ODBC mode, run on the RS back office: a shop's franchise static data, as the TraderAccount (ledger 0
-- customers, 1 suppliers) and StockItem rows of ConnectDT.
SELECT shop_code AS ShopCode, ledger AS AccountLedgerID, account_no AS AccountReference, accounts_ref AS VALVIDORAccountNumber, name AS AccountName,
    address1 AS AddressLine1, address2 AS AddressLine2, contact AS ContactName, phone AS TelephoneNo, NOW() AS RecordTimeStamp
FROM account WHERE shop_code = @ShopCode;
SELECT shop_code AS ShopCode, supplier_code AS SupplierCode, item_code AS ItemCode, barcode AS ItemBarCode, description AS ItemDescription,
    1 AS BarCodeType, dept_no AS DepartmentCode, sub_no AS SubDepartmentCode, NOW() AS RecordTimeStamp
FROM product WHERE shop_code = @ShopCode;
