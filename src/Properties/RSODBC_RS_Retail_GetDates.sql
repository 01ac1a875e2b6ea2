-- RS link, ODBC mode, run on the RS back office: the days of the till journal and of its archive from the start date
-- to the day before @TodayDate, less the days already got.
SELECT DISTINCT CAST(trans_date AS DATE) AS TransDate
FROM (SELECT shop_code, trans_date FROM till_journal UNION ALL SELECT shop_code, trans_date FROM till_journal_archive) j
WHERE shop_code = @ShopCode AND trans_date >= @StartDate AND trans_date < @TodayDate
    AND CAST(trans_date AS DATE) NOT IN (@TransactionDates)
ORDER BY TransDate;
