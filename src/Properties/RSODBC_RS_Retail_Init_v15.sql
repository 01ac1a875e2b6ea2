-- RS link, ODBC mode, run on the RS back office: a shop's retail static data, as the Department, SubDepartment
-- (DepartmentID -1, linked by DepartmentCode), TransactionType and TaxRate rows of ConnectDT.
SELECT shop_code AS ShopCode, dept_no AS Code, dept_name AS Name, NOW() AS RecordTimeStamp FROM department WHERE shop_code = @ShopCode;
SELECT -1 AS DepartmentID, sub_no AS Code, sub_name AS Name, dept_no AS DepartmentCode, NOW() AS RecordTimeStamp FROM sub_department WHERE shop_code = @ShopCode;
SELECT shop_code AS ShopCode, type_code AS Code, type_name AS Name, NOW() AS RecordTimeStamp FROM trans_type WHERE shop_code = @ShopCode;
SELECT shop_code AS ShopCode, tax_code AS Code, tax_rate AS Rate, tax_name AS Name, NOW() AS RecordTimeStamp FROM tax WHERE shop_code = @ShopCode;
