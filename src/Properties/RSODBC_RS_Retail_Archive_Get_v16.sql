-- RS link, ODBC mode, run on the RS back office: one day of the archive of the till journal, for a day that the
-- journal no longer holds, as [Transaction] rows of ConnectDT.
SELECT shop_code AS ShopCode, till_no AS ShopTillNo, type_code AS TransactionCode, CAST(trans_date AS DATE) AS TransactionDate,
    reference AS TransactionReference, description AS TransactionSecondReference, account AS CustomerAccountNumber,
    dept_no AS Department, sub_no AS SubDepartment, 0 AS AccountPaymentType, 0 AS IsAccountSaleChargedToTill,
    goods AS GoodsValue, tax_code AS TaxCode, tax AS TaxValue, NOW() AS RecordTimeStamp
FROM till_journal_archive
WHERE shop_code = @ShopCode AND trans_date >= @TransactionDate AND trans_date < @TransactionDate + INTERVAL 1 DAY;
