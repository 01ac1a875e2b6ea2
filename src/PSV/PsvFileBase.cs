using System;
using System.IO;
using System.Linq;
using VelriRia.Data;
using VelriRia.Properties;

namespace VelriRia.PSV
{
    /// <summary>
    /// Base class for reading & processing data from a PSV file,
    /// some logic regarding database access is included in this class
    /// </summary>
    abstract class PsvFileBase
    {
        public abstract bool RunAsBatch { get; }
        public abstract void ImportStart();
        public abstract bool ImportLine(int lineNo, string[] lineValues);
        public abstract void ImportEnd();

        private string _fileName;
        public String FileName
        {
            get { return _fileName; }
        }

        public string ShopCode
        {
            get
            {
                string fn = Path.GetFileName(FileName);
                // The shop code is the file name up to its first underscore, so "S01_dept.psv"
                // gives "S01". A name with no underscore makes Substring throw.
                return fn.Substring(0, fn.IndexOf("_"));
            }
        }

        private DALLARAShop _shop;
        public DALLARAShop Shop
        {
            get { return _shop; }
        }

        public string ShopEPoSCode
        {
            get { return _shop != null ? _shop.EPoSCode : string.Empty; }
        }

        // Create PSV data file object from file
        //
        protected PsvFileBase(string fileName)
        {
            // _fileName must be set before the loop because ShopCode reads it. If no shop matches,
            // Shop stays null and ShopEPoSCode returns empty.
            _fileName = fileName;

            // retrieve current dallara shop
            foreach (DALLARAShop shop in Program.gDBContext.DALLARAShops)
                if (shop.ShopCode == ShopCode)
                {
                    _shop = shop;
                    break;
                }
        }

        // PSV file body process method
        public void ImportFile()
        {
            bool hasError = false;
            int lineNo = 0;
            try
            {
                // enforce single file atomic transaction of for supported PSV file type

                if (RunAsBatch)
                    Component.AppServer.BeginTransaction();

                // read all file lines
                string[] lines = File.ReadAllLines(_fileName);

                // Start importing PSV data
                ImportStart();

                // process each line into data context
                foreach (string line in lines)
                {
                    // Blank lines are counted but skipped, so lineNo always matches the physical
                    // line number in the file.
                    lineNo++;
                    if (!string.IsNullOrEmpty(line.Trim()))
                    {
                        // Split keeps empty fields, so "A||B" gives three values.
                        String[] lineValues = line.Split(new char[] { '|' });

                        // A failing line does not stop the loop. Every line is tried and logged,
                        // and the error is raised only afterwards.
                        if (!this.ImportLine(lineNo, lineValues))
                            hasError = true;
                    }
                }

                // Set to -1 so that failures in ImportEnd, the commit or the file move are
                // rethrown unchanged rather than blamed on the last line.
                lineNo = -1;

                // If any line failed, ImportEnd and the commit are skipped, and the file is moved
                // to the error folder.
                if (hasError)
                    throw new Exception("PSV Import Generated Error(s), see log file for more details...");

                // End current PSV import,
                ImportEnd();

                // Commit current transaction
                if (RunAsBatch)
                    Component.AppServer.Commit();

                // Move file to undelying shopm DALLARA Archive Folders
                DALLARAFileImportXML.MoveFile(FileName, Program.gDBContext.Settings.ArchivePath);
            }
            catch (Exception ex)
            {
                // Rollback current transaction
                if (RunAsBatch)
                    Component.AppServer.Rollback();

                // Mode file to DALLARA Error Folder
                DALLARAFileImportXML.MoveFile(FileName, Program.gDBContext.Settings.ErrorPath);
                if (lineNo > 0)
                    throw new Exception(string.Format("Error at line: {0} - {1}", lineNo, ex.Message), ex);
                else
                    throw;
            }
        }

        // SPECIFIC PSV implementation support ...
        protected int EPoSSpecific_HT_FormatTranType(string tranType) {
            // The result sums the upper-case code points, adds the count of non-space characters,
            // then adds the first character in upper case and the last in lower case. For example,
            // "ab" gives 65+66 plus 2 plus 65 plus 98, which is 296. An empty string throws at
            // tranType[0].
            int retVal = 0;
            int letterCnt = 0;
            string upperTranType = tranType.ToUpper();
            for (int x = 0; x < upperTranType.Length; x++)
            {
                char c = upperTranType[x];
                retVal += Char.ConvertToUtf32(c.ToString(), 0);
                if (c != ' ')
                    letterCnt += 1;
            }
            retVal += letterCnt;
            retVal += Char.ConvertToUtf32(tranType[0].ToString().ToUpper(), 0);
            retVal += Char.ConvertToUtf32(tranType[tranType.Length - 1].ToString().ToLower(), 0);
            return retVal;
        }

    }
}
