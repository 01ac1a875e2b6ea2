-- RS link, ODBC mode, run on the RS back office: the days with purchases from the start date to the day before
-- @TodayDate (both yyyyMMdd), as yyyyMMdd.
SELECT DISTINCT DATE_FORMAT(doc_date, '%Y%m%d') AS DocDate
FROM purchase
WHERE shop_code = @ShopCode AND doc_date >= @StartDate AND doc_date < @TodayDate
    AND DATE_FORMAT(doc_date, '%Y-%m-%d') NOT IN (@TransactionDates)
ORDER BY DocDate;
