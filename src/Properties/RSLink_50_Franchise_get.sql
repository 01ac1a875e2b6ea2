-- RS link, SQL mode: the days with purchases from StartDate to yesterday not got yet, and one day's purchases: orders
-- and returns into PurchaseOrderReturn, invoices and credit notes into PurchaseInvoiceCredit, with their lines;
-- documents already got are kept, or replaced when forced. RS_Franchise_get returns the number of documents.
CREATE PROCEDURE [dbo].[RS_Franchise_getDates]
	@SiteID varchar(10),
	@StartDate datetime
AS
BEGIN
	SET NOCOUNT ON
	SELECT DISTINCT CONVERT(datetime, p.[doc_date]) AS [GetDate]
	FROM [RS].[dbo].[purchase] p
	WHERE p.[shop_code] = @SiteID AND p.[doc_date] >= CONVERT(date, @StartDate) AND p.[doc_date] < CONVERT(date, GETDATE())
		AND NOT EXISTS (SELECT 1 FROM [dbo].[RSGetLog] l WHERE l.[GetSiteID] = @SiteID AND l.[GetModule] = 'Franchise' AND l.[GetSuccess] = 1
			AND l.[GetReference] LIKE '% records exported' AND l.[GetDate] = p.[doc_date])
	ORDER BY [GetDate]
END
GO
CREATE PROCEDURE [dbo].[RS_Franchise_get]
	@ProcDate datetime,
	@SiteID varchar(10),
	@Force bit
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Day datetime, @Count int
	SET @Day = CONVERT(date, @ProcDate)
	IF @Force = 1
	BEGIN
		DELETE l FROM [dbo].[PurchaseOrderReturn] h, [dbo].[PurchaseOrderReturnLine] l, [RS].[dbo].[purchase] p
		WHERE l.[PurchaseOrderReturnID] = h.[PurchaseOrderReturnID] AND h.[ShopCode] = @SiteID
			AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]) AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
		DELETE h FROM [dbo].[PurchaseOrderReturn] h, [RS].[dbo].[purchase] p
		WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]) AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
		DELETE l FROM [dbo].[PurchaseInvoiceCredit] h, [dbo].[PurchaseInvoiceCreditLine] l, [RS].[dbo].[purchase] p
		WHERE l.[PurchaseInvoiceCreditID] = h.[PurchaseInvoiceCreditID] AND h.[ShopCode] = @SiteID
			AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]) AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
		DELETE h FROM [dbo].[PurchaseInvoiceCredit] h, [RS].[dbo].[purchase] p
		WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]) AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
	END
	INSERT INTO [dbo].[PurchaseOrderReturn] ([ShopCode], [DocumentTypeID], [SupplierReference], [OrderReturnNumber], [OrderReturnDate],
		[DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue],
		[DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SendingDateTime])
	SELECT @SiteID, CASE p.[doc_type] WHEN 'RET' THEN 3 ELSE 2 END, p.[supplier_code], p.[doc_no], @Day, p.[delivery_no], @Day,
		p.[net], p.[tax], 0, p.[gross], 0, 0, CONVERT(varchar(20), p.[purchase_id]), 1, 0, 0, GETDATE()
	FROM [RS].[dbo].[purchase] p
	WHERE p.[shop_code] = @SiteID AND p.[doc_type] IN ('PO', 'RET') AND p.[doc_date] = @Day
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseOrderReturn] h WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]))
	SET @Count = @@ROWCOUNT
	INSERT INTO [dbo].[PurchaseOrderReturnLine] ([PurchaseOrderReturnID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode],
		[CaseQuantity], [LineQuantity], [UnitPrice], [UnitIdentifier], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue],
		[TaxRate], [Department], [SubDepartment], [ConnectionID], [LineEditTypeID])
	SELECT h.[PurchaseOrderReturnID], l.[line_no], l.[item_code], l.[description], l.[barcode], l.[case_qty], l.[qty], l.[unit_cost], 0,
		l.[net], l.[tax], l.[gross], 0, l.[tax_rate], l.[dept_no], l.[sub_no], 0, 0
	FROM [dbo].[PurchaseOrderReturn] h JOIN [RS].[dbo].[purchase_line] l ON h.[IntegrationID] = CONVERT(varchar(20), l.[purchase_id])
		JOIN [RS].[dbo].[purchase] p ON p.[purchase_id] = l.[purchase_id] AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
	WHERE h.[ShopCode] = @SiteID
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseOrderReturnLine] x WHERE x.[PurchaseOrderReturnID] = h.[PurchaseOrderReturnID])
	INSERT INTO [dbo].[PurchaseInvoiceCredit] ([ShopCode], [DocumentTypeID], [SupplierReference], [DocumentNumber], [DocumentDate],
		[DeliveryDocumentNumber], [DeliveryDocumentDate], [TotalNetValue], [TotalTaxValue], [TotalAllowance], [TotalGrossValue],
		[DocumentStatusID], [ConnectionID], [IntegrationID], [DirectionID], [MessageID], [ProcessErrorID], [SendingDateTime])
	SELECT @SiteID, CASE p.[doc_type] WHEN 'CRN' THEN 1 ELSE 0 END, p.[supplier_code], p.[doc_no], @Day, p.[delivery_no], @Day,
		p.[net], p.[tax], 0, p.[gross], 0, 0, CONVERT(varchar(20), p.[purchase_id]), 1, 0, 0, GETDATE()
	FROM [RS].[dbo].[purchase] p
	WHERE p.[shop_code] = @SiteID AND p.[doc_type] IN ('INV', 'CRN') AND p.[doc_date] = @Day
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseInvoiceCredit] h WHERE h.[ShopCode] = @SiteID AND h.[IntegrationID] = CONVERT(varchar(20), p.[purchase_id]))
	SET @Count = @Count + @@ROWCOUNT
	INSERT INTO [dbo].[PurchaseInvoiceCreditLine] ([PurchaseInvoiceCreditID], [LineNumber], [ItemCode], [ItemDescription], [ItemBarcode],
		[CaseQuantity], [LineQuantity], [UnitPrice], [LineNetValue], [LineTaxValue], [LineGrossValue], [LineDiscountValue], [TaxRate],
		[ConnectionID], [LineEditTypeID], [UnitIdentifier], [Department], [SubDepartment])
	SELECT h.[PurchaseInvoiceCreditID], l.[line_no], l.[item_code], l.[description], l.[barcode], l.[case_qty], l.[qty], l.[unit_cost],
		l.[net], l.[tax], l.[gross], 0, l.[tax_rate], 0, 0, 0, l.[dept_no], l.[sub_no]
	FROM [dbo].[PurchaseInvoiceCredit] h JOIN [RS].[dbo].[purchase_line] l ON h.[IntegrationID] = CONVERT(varchar(20), l.[purchase_id])
		JOIN [RS].[dbo].[purchase] p ON p.[purchase_id] = l.[purchase_id] AND p.[shop_code] = @SiteID AND p.[doc_date] = @Day
	WHERE h.[ShopCode] = @SiteID
		AND NOT EXISTS (SELECT 1 FROM [dbo].[PurchaseInvoiceCreditLine] x WHERE x.[PurchaseInvoiceCreditID] = h.[PurchaseInvoiceCreditID])
	SELECT @Count
END
GO
