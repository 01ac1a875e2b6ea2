-- RS link, ODBC mode, run on the RS back office: one day's purchases (@TransactionDate yyyyMMdd), as the
-- PurchaseOrderReturn headers (orders, returns) and lines, then the PurchaseInvoiceCredit headers (invoices, credit
-- notes) and lines of ConnectDT; the ID columns only pair lines with their header.
SELECT purchase_id AS PurchaseOrderReturnID, shop_code AS ShopCode, CASE doc_type WHEN 'RET' THEN 3 ELSE 2 END AS DocumentTypeID,
    supplier_code AS SupplierReference, doc_no AS OrderReturnNumber, CAST(doc_date AS DATETIME) AS OrderReturnDate, delivery_no AS DeliveryDocumentNumber,
    CAST(doc_date AS DATETIME) AS DeliveryDocumentDate, net AS TotalNetValue, tax AS TotalTaxValue, 0 AS TotalAllowance, gross AS TotalGrossValue,
    0 AS DocumentStatusID, 0 AS ConnectionID, purchase_id AS IntegrationID, 1 AS DirectionID, 0 AS MessageID, 0 AS ProcessErrorID, NOW() AS SendingDateTime
FROM purchase WHERE shop_code = @ShopCode AND doc_type IN ('PO', 'RET') AND doc_date = @TransactionDate;
SELECT l.purchase_id AS PurchaseOrderReturnID, l.line_no AS LineNumber, l.item_code AS ItemCode, l.description AS ItemDescription, l.barcode AS ItemBarcode,
    l.case_qty AS CaseQuantity, l.qty AS LineQuantity, l.unit_cost AS UnitPrice, 0 AS UnitIdentifier, l.net AS LineNetValue, l.tax AS LineTaxValue,
    l.gross AS LineGrossValue, 0 AS LineDiscountValue, l.tax_rate AS TaxRate, l.dept_no AS Department, l.sub_no AS SubDepartment, 0 AS LineEditTypeID
FROM purchase_line l JOIN purchase p ON p.purchase_id = l.purchase_id
WHERE p.shop_code = @ShopCode AND p.doc_type IN ('PO', 'RET') AND p.doc_date = @TransactionDate;
SELECT purchase_id AS PurchaseInvoiceCreditID, shop_code AS ShopCode, CASE doc_type WHEN 'CRN' THEN 1 ELSE 0 END AS DocumentTypeID,
    supplier_code AS SupplierReference, doc_no AS DocumentNumber, CAST(doc_date AS DATETIME) AS DocumentDate, delivery_no AS DeliveryDocumentNumber,
    CAST(doc_date AS DATETIME) AS DeliveryDocumentDate, net AS TotalNetValue, tax AS TotalTaxValue, 0 AS TotalAllowance, gross AS TotalGrossValue,
    0 AS DocumentStatusID, 0 AS ConnectionID, purchase_id AS IntegrationID, 1 AS DirectionID, 0 AS MessageID, 0 AS ProcessErrorID, NOW() AS SendingDateTime
FROM purchase WHERE shop_code = @ShopCode AND doc_type IN ('INV', 'CRN') AND doc_date = @TransactionDate;
SELECT l.purchase_id AS PurchaseInvoiceCreditID, l.line_no AS LineNumber, l.item_code AS ItemCode, l.description AS ItemDescription, l.barcode AS ItemBarcode,
    l.case_qty AS CaseQuantity, l.qty AS LineQuantity, l.unit_cost AS UnitPrice, 0 AS UnitIdentifier, l.net AS LineNetValue, l.tax AS LineTaxValue,
    l.gross AS LineGrossValue, 0 AS LineDiscountValue, l.tax_rate AS TaxRate, l.dept_no AS Department, l.sub_no AS SubDepartment, 0 AS LineEditTypeID
FROM purchase_line l JOIN purchase p ON p.purchase_id = l.purchase_id
WHERE p.shop_code = @ShopCode AND p.doc_type IN ('INV', 'CRN') AND p.doc_date = @TransactionDate;
