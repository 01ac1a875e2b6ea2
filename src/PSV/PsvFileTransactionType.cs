/*
 * Replaces the current shop's transaction types with the rows of a file that has a header.
 * ImportStart deletes the existing types, each data row adds a type from its numeric code and
 * name, and ImportEnd logs the count. For HT shops the stored code is derived from the name
 * instead of taken from the file's code column.
 */
using System;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    class PsvFileTransactionType : PsvFileBase
    {
        /// <summary>
        /// Created here and again in ImportStart, so each import starts with a fresh collection.
        /// </summary>
        private TransactionTypes _transactionTypes = new TransactionTypes();

        public PsvFileTransactionType(string fileName)
            : base(fileName)
        { }

        public override bool RunAsBatch
        {
            get { return false; }
        }

        public override void ImportStart()
        {
            try
            {
                _transactionTypes = new TransactionTypes();
                LogService.WriteInfoEntry(string.Format("deleting TransactionTypes for shop: {0}", ShopCode));
                _transactionTypes.DeleteByShop(ShopCode);
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFileTransactionType.ImportStart", ex);
                throw;
            }
        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                if (lineNo == 1)
                {
                    return true;
                }
                if (lineValues.Length < 2)
                {
                    throw new Exception("Invalid number of columns");
                }

                TransactionType t = _transactionTypes.AddNew();

                t.ShopCode = ShopCode;
                // Column 0 must be an integer even for HT shops, whose code is replaced
                // afterwards.
                t.Code = Convert.ToInt32(lineValues[0]);
                t.Name = lineValues[1];

                if (ShopEPoSCode == "HT")
                {
                    // The code is derived from the full name, before the name is cut to 20
                    // characters below.
                    t.Code = EPoSSpecific_HT_FormatTranType(t.Name);
                }
                

                if (t.Name.Length > 20)
                {
                    t.Name = t.Name.Substring(0, 20);
                }

                t.Update();
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileTransactionType.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        public override void ImportEnd()
        {
            try
            {
                LogService.WriteInfoEntry(string.Format("{0} Transaction Type records imported", _transactionTypes.Count));
            }
            catch (Exception)
            {
            }
        }
    }
}
