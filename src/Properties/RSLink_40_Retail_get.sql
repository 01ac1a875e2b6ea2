-- RS link, SQL mode: the days of the till journal (and of its archive) from StartDate to yesterday not got yet, and
-- one day's journal into [Transaction], replacing the day; RS_Retail_get returns the number of rows.
CREATE PROCEDURE [dbo].[RS_Retail_getDates]
	@SiteID varchar(10),
	@StartDate datetime
AS
BEGIN
	SET NOCOUNT ON
	SELECT DISTINCT CONVERT(date, j.[trans_date]) AS [GetDate]
	FROM (SELECT [shop_code], [trans_date] FROM [RS].[dbo].[till_journal]
		UNION ALL SELECT [shop_code], [trans_date] FROM [RS].[dbo].[till_journal_archive]) j
	WHERE j.[shop_code] = @SiteID AND j.[trans_date] >= CONVERT(date, @StartDate) AND j.[trans_date] < CONVERT(date, GETDATE())
		AND NOT EXISTS (SELECT 1 FROM [dbo].[RSGetLog] l WHERE l.[GetSiteID] = @SiteID AND l.[GetModule] = 'Retail' AND l.[GetSuccess] = 1
			AND l.[GetReference] LIKE '% records exported' AND l.[GetDate] = CONVERT(date, j.[trans_date]))
	ORDER BY [GetDate]
END
GO
CREATE PROCEDURE [dbo].[RS_Retail_get]
	@ProcDate datetime,
	@SiteID varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Day datetime
	SET @Day = CONVERT(date, @ProcDate)
	DELETE FROM [dbo].[Transaction] WHERE [ShopCode] = @SiteID AND [TransactionDate] = @Day
	INSERT INTO [dbo].[Transaction] ([ShopCode], [ShopTillNo], [TransactionCode], [TransactionDate], [TransactionReference],
		[TransactionSecondReference], [CustomerAccountNumber], [Department], [SubDepartment], [AccountPaymentType],
		[IsAccountSaleChargedToTill], [GoodsValue], [TaxCode], [TaxValue])
	SELECT @SiteID, j.[till_no], j.[type_code], @Day, j.[reference], j.[description], j.[account], j.[dept_no], j.[sub_no], 0, 0, j.[goods], j.[tax_code], j.[tax]
	FROM (SELECT * FROM [RS].[dbo].[till_journal] UNION ALL SELECT * FROM [RS].[dbo].[till_journal_archive]) j
	WHERE j.[shop_code] = @SiteID AND j.[trans_date] >= @Day AND j.[trans_date] < DATEADD(day, 1, @Day)
	SELECT @@ROWCOUNT
END
GO
