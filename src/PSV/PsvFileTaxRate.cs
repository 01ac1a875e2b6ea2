/*
 * Replaces the current shop's tax rates with the rows of a file whose first line is a header.
 * ImportStart deletes the existing rates, each later row adds one rate built from its code and
 * percentage, and ImportEnd logs how many rates the collection holds.
 */
using System;
using Advent.Data.Core;
using VelriRia.ObjectStore;

namespace VelriRia.PSV
{
    class PsvFileTaxRate : PsvFileBase
    {
        private TaxRates _taxRates;

        public PsvFileTaxRate(string fileName)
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
                _taxRates = new TaxRates();
                LogService.WriteInfoEntry(string.Format("deleting TaxRates for shop: {0}", ShopCode));
                _taxRates.DeleteByShop(ShopCode);
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry("PsvFileTaxRate.ImportStart", ex);
                throw;
            }

        }

        public override bool ImportLine(int lineNo, string[] lineValues)
        {
            try
            {
                // The header row is skipped without any checks.
                if (lineNo == 1)
                {
                    return true;
                }
                if (lineValues.Length < 2)
                {
                    throw new Exception("Invalid number of columns");
                }

                TaxRate tax = _taxRates.AddNew();

                tax.ShopCode = ShopCode;
                // Both the code and the rate must parse, or the row fails and is logged.
                tax.Code = Convert.ToInt32(lineValues[0]);
                // Percent signs are removed before parsing, so "17.5%" gives a rate of 17.5 and
                // the name "17.5 %", cut to 20 characters.
                tax.Rate = Convert.ToDouble(lineValues[1].Replace("%", ""));
                tax.Name = string.Format("{0} %", lineValues[1].Replace("%", ""));
                if (tax.Name.Length > 20)
                {
                    tax.Name = tax.Name.Substring(0, 20);
                }
                tax.Update();
                return true;
            }
            catch (Exception ex)
            {
                LogService.WriteErrorEntry(string.Format("PsvFileTaxRate.ImportLine @ lineNo={0}", lineNo), ex);
                return false;
            }
        }

        public override void ImportEnd()
        {
            try
            {
                LogService.WriteInfoEntry(string.Format("{0} TaxRate records imported", _taxRates.Count));
            }
            catch (Exception)
            {
            }
        }
    }
}
