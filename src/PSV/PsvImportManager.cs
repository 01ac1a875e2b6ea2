/*
 * Prepares the database for PSV data and imports a shop's PSV files: each *.psv file in the shop's
 * import folder gets a handler from the factory, whose ImportFile runs it, and a failure in one
 * file is logged without stopping the rest.
 */
using System;
using System.IO;
using System.Linq;
using VelriRia.Data;
using VelriRia.Properties;

namespace VelriRia.PSV
{
    /// <summary>
    /// Import/Export based on PSV
    /// </summary>
    class PsvImportManager
    {
        // Initialize PSV database columns for handling
        public static void InitDatabaseColumns()
        {
            try
            {
                Component.AppServer.ExecuteNonQuery(Resources.Upgrade_v11);
            }
            catch (Exception ex)
            {
                // A failure whose message mentions an invalid column name, in any letter case, is
                // ignored and counted as success; any other failure is rethrown wrapped with a
                // fuller message.
                if (ex.Message.ToLower().Contains("invalid column name"))
                    return;

                throw new Exception(string.Format("An error occurred while initializing PSV handling database columns!{0}{0}{1}",
                    Environment.NewLine, ex.Message), ex);
            }
        }

        // Import PSV files for a specific Shop
        // Step 1. Import located PSV files for this shop
        public static bool ImportPsvFiles(DALLARAShop shop)
        {
            bool retVal = false;
            bool hasError = false;

            LogService.WriteInfoEntry("Starting PSV import for this shop...");

            string [] psvFiles = Directory.GetFiles(shop.PsvFileImportPath, "*.psv");
            if (psvFiles.Length == 0)
            {
                LogService.WriteWarningEntry(string.Format("No *.psv files found at location: {0}", shop.PsvFileImportPath));
                // An empty folder is only a warning and still reports success.
                return true;
            }
            foreach (string filePath in psvFiles)
            {
                try
                {
                    PsvFileBase psvFile = PsvImportFileFactory.CreatePsvFile(filePath);
                    // Unrecognized names are logged and skipped; the file stays in place and does
                    // not count as an error.
                    if (psvFile == null)
                        LogService.WriteWarningEntry(string.Format("*.psv file name not recognized: {0}", filePath));
                    else {
                        LogService.WriteInfoEntry(string.Format("Importing PSV file: {0}", filePath));
                        psvFile.ImportFile();
                    }
                }
                catch (Exception ex)
                {
                    // ImportFile has already moved the failed file to the error folder and added
                    // the line number, so only the message is logged here.
                    LogService.WriteErrorEntry("PsvImportManager.ImportPsvFiles", ex.Message);
                    hasError = true;
                }
            }
            if (hasError)
                LogService.WriteErrorEntry("some error occurred while importing PSV files");
            LogService.WriteSeparator();
            retVal = !hasError;

            return retVal;
        }

        public static bool ExportPsvFiles(DALLARAShop shop)
        {
            return true;
        }
    }
}
