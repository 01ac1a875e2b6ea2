/*
 * Chooses the PSV handler for a file by testing its lower-cased file name, without folder, for
 * keywords in a fixed order, returning null when no keyword matches.
 */
using System.IO;

namespace VelriRia.PSV
{
    /// <summary>
    /// Creates a PSV import file process/manager object based on input file attributes
    /// </summary>
    class PsvImportFileFactory
    {
        public static PsvFileBase CreatePsvFile(string filePath)
        {
            var fileName = Path.GetFileName(filePath);
            // Checks run top to bottom and the first match wins, so a name holding both
            // "transactiontypes" and "sales" gets the transaction type handler.
            if (fileName.ToLower().Contains("transactiontypes"))
                return new PsvFileTransactionType(filePath);
            if (fileName.ToLower().Contains("purchase"))
                return new PsvFilePurchaseOrderReturn(filePath);
            if (fileName.ToLower().Contains("sales"))
                return new PsvFileTransaction(filePath);
            if (fileName.ToLower().Contains("nominals") || fileName.ToLower().Contains("departments"))
                return new PsvFileDepartment(filePath);
            if (fileName.ToLower().Contains("vat") || fileName.ToLower().Contains("tax"))
                return new PsvFileTaxRate(filePath);
            // Suppliers and customers share one handler class, told apart only by the ledger
            // value.
            if (fileName.ToLower().Contains("suppliers"))
                return new PsvFileTraderAccount(filePath, TraderAccountLedgerEnum.Purchase);
            if (fileName.ToLower().Contains("customers"))
                return new PsvFileTraderAccount(filePath, TraderAccountLedgerEnum.Sales);
            if (fileName.ToLower().Contains("product") || fileName.ToLower().Contains("stockitem"))
                return new PsvFileStockItem(filePath);

            return null;
        }
    }
}
