namespace VelriRia
{
    // VELRIRIA_SETTINGS
    public enum CSVMapDocTypeEnum
    {
        InvoiceCredit = 0,
        PurchaseInvoiceCreditNote = InvoiceCredit,
        EuroDataTransaction = 10,
    }

    public enum TransferDirectionEnum
    {
        None,
        HOToShop,
        ShopToHO,
        BothWays
    }

    // VELRIRIA_TRANSACTIONS
    public enum TraderAccountLedgerEnum
    {
        Sales,
        Purchase,
    }
}
