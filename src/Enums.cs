#region ***** Imports *****


#endregion

#region ***** Namespace Def *****

namespace VelriRia
{
    #region ***** StockItemBarCodeTypeEnum *****
    /// <summary>
    /// Unknown is 0, so an unset value of this type reads as Unknown.
    /// </summary>
    public enum StockItemBarCodeTypeEnum
    {
        /// <summary>
        /// has not been identified - uses BARCODEMASTER::BARCODELINK to determine inner/outer barcode
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// inner barcode
        /// </summary>
        Inner = 1,
        /// <summary>
        /// outer barcode
        /// </summary>
        Outer = 2


    }
    #endregion ***** StockItemBarCodeTypeEnum *****

    #region ***** ApplicationEnvironmentEnum *****

    /// <summary>
    /// values to denote which application environment that this object is being run in
    /// </summary>
    public enum ApplicationEnvironmentEnum
    {
        /// <summary>
        /// condider the admin environment to be in a head office
        /// </summary>
        HeadOffice,
        /// <summary>
        /// shop environment
        /// </summary>
        Shop,
        None
    }
    #endregion

    // VELRIRIA_SETTINGS
    public enum CSVMapDocTypeEnum
    {
        InvoiceCredit = 0,
        /// <summary>
        /// This is an alias with the same value, 0, as InvoiceCredit. Code that switches on or
        /// prints the value cannot tell the two names apart.
        /// </summary>
        PurchaseInvoiceCreditNote = InvoiceCredit,
        EuroDataTransaction = 10,
    }

    public enum TransferDirectionEnum
    {
        /// <summary>
        /// None is 0, so an unset direction means no transfer.
        /// </summary>
        None,
        HOToShop,
        ShopToHO,
        BothWays
    }

    // VELRIRIA_TRANSACTIONS
    public enum TraderAccountLedgerEnum
    {
        /// <summary>
        /// Sales is 0 and Purchase is 1.
        /// </summary>
        Sales,
        Purchase,
    }
}

#endregion
