/*
 * Loads a delimited text file into a DataTable of string columns, one row per line. ReadFile reads
 * every line and builds the columns from the first line with CreateDataTable. It then splits each
 * line with SplitValues and checks the value count with ValidateColumnCount. The delimiter, error
 * handling, empty-line handling and column-number base must be set before ReadFile runs. Each call
 * replaces FilePath, FileContent and LoadingErrors, which callers read afterwards.
 */
namespace VelriRia.CSVImport
{
    public class CSVFileReader
    {
        private string _filePath;
        /// <summary>
        /// Keyed by the 1-based line number of the file; created on first access through
        /// LoadingErrors.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Exception> _loadingErrors;
        private System.Data.DataTable _fileContent;
        private char _delimiter = ',';
        private bool _continueOnError;
        private bool _doNotSkipEmptyLines;
        /// <summary>
        /// Base for the generated column names when the first row is not a header: 0 gives F0, F1,
        /// …, and 1 gives F1, F2, ….
        /// </summary>
        private int _fieldNumberStartsAt;

        public string FilePath
        {
            get { return _filePath; }
        }

        /// <summary>
        /// Created empty on first access, so it never returns null.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, System.Exception> LoadingErrors
        {
            get
            {
                if (_loadingErrors == null)
                {
                    _loadingErrors = new System.Collections.Generic.Dictionary<int, System.Exception>();
                }
                return _loadingErrors;
            }
        }

        /// <summary>
        /// Before any read this returns an empty table, so callers can test Rows.Count without a
        /// null check.
        /// </summary>
        public System.Data.DataTable FileContent
        {
            get
            {
                if (_fileContent == null)
                {
                    _fileContent = new System.Data.DataTable();
                }
                return _fileContent;
            }
        }

        public char Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        public bool ContinueOnError
        {
            get { return _continueOnError; }
            set { _continueOnError = value; }
        }

        public bool DoNotSkipEmptyLines
        {
            get { return _doNotSkipEmptyLines; }
            set { _doNotSkipEmptyLines = value; }
        }

        public int FieldNumberStartsAt
        {
            get { return _fieldNumberStartsAt; }
            set { _fieldNumberStartsAt = value; }
        }

        /// <summary>
        /// Keeps the comma delimiter from the field initializer, stops on the first bad line and
        /// skips blank lines.
        /// </summary>
        public CSVFileReader()
        {
        }

        public CSVFileReader(bool continueOnError) : this(continueOnError, false, ',')
        {
        }

        public CSVFileReader(bool continueOnError, char delimiter) : this(continueOnError, false, delimiter)
        {
        }

        public CSVFileReader(bool continueOnError, bool doNotSkipEmptyLines) : this(continueOnError, doNotSkipEmptyLines, ',')
        {
        }

        public CSVFileReader(bool continueOnError, bool doNotSkipEmptyLines, char delimiter)
        {
            _continueOnError = continueOnError;
            _doNotSkipEmptyLines = doNotSkipEmptyLines;
            _delimiter = delimiter;
        }

        public bool ReadFile(string filePath)
        {
            return ReadFile(filePath, false, 0);
        }

        public bool ReadFile(string filePath, bool firstRowAsNames)
        {
            return ReadFile(filePath, firstRowAsNames, 0);
        }

        /// <summary>
        /// Returns true only when no line was recorded as an error. The first line fixes the column
        /// count: later rows with more values drop the extras, and rows with fewer leave the
        /// missing cells as DBNull. An expectedColCount of zero or less turns the count check off.
        /// A missing or unreadable file, and an empty one, throw straight out without being
        /// recorded.
        /// </summary>
        public bool ReadFile(string filePath, bool firstRowAsNames, int expectedColCount)
        {
            _filePath = filePath;
            // Clearing both fields discards the results of an earlier read, so the lazy getters
            // start fresh.
            _loadingErrors = null;
            _fileContent = null;
            var lines = System.IO.File.ReadAllLines(filePath);

            if (System.Linq.Enumerable.Count(lines) == 0)
            {
                throw new System.Exception("The file is empty!");
            }

            var firstLine = SplitValues(lines[0]);
            // The first line is checked even when it is a header, so a header with the wrong count
            // throws before any row is read.
            ValidateColumnCount(0, firstLine, expectedColCount);
            _fileContent = CreateDataTable(firstLine, firstRowAsNames);

            // With a header the loop starts at index 1, so the names are not also added as data.
            for (var i = (firstRowAsNames ? 1 : 0); i <= System.Linq.Enumerable.Count(lines) - 1; i++)
            {
                var newDataRow = _fileContent.NewRow();

                try
                {
                    // A blank or whitespace-only line is skipped unless DoNotSkipEmptyLines is
                    // set. A kept blank line splits into one empty value, so it fails any expected
                    // column count other than one.
                    if (string.IsNullOrEmpty(lines[i].Trim()) && !_doNotSkipEmptyLines)
                    {
                        continue;
                    }

                    var row = SplitValues(lines[i]);
                    ValidateColumnCount(i, row, expectedColCount);

                    for (var j = 0; j <= _fileContent.Columns.Count - 1; j++)
                    {
                        if (row.Length > j)
                        {
                            newDataRow[j] = row[j];
                        }
                    }

                    _fileContent.Rows.Add(newDataRow);
                }
                catch (System.Exception ex)
                {
                    LoadingErrors.Add(i + 1, ex);

                    // Without ContinueOnError the error is both recorded and rethrown, which ends
                    // the read at this line.
                    if (!_continueOnError)
                    {
                        throw ex;
                    }
                }
            }

            return LoadingErrors.Count == 0;
        }

        /// <summary>
        /// Every column is typed string. Header names are used as given and must be distinct,
        /// because a DataTable rejects a repeated column name.
        /// </summary>
        private System.Data.DataTable CreateDataTable(string[] firstRow, bool firstRowAsNames)
        {
            var columnCount = System.Linq.Enumerable.Count(firstRow);
            var result = new System.Data.DataTable();

            for (var i = 0; i <= columnCount - 1; i++)
            {
                // With FieldNumberStartsAt 1, the third column (i = 2) is named F3.
                var colName = string.Format("F{0}", i + _fieldNumberStartsAt);
                if (firstRowAsNames)
                {
                    colName = firstRow[i];
                }
                result.Columns.Add(colName, typeof(string));
            }

            return result;
        }

        private void ValidateColumnCount(int rowIdx, string[] row, int expectedColCount)
        {
            var rowCount = System.Linq.Enumerable.Count(row);

            // rowIdx is zero-based, so the message adds one to show the line number of the file.
            if (expectedColCount > 0 && rowCount != expectedColCount)
            {
                throw new System.Exception(string.Format(
                              "Invalid number of columns at line {1}!{0}Expected column count is: {2}{0}Coulmns found in row: {3}",
                              System.Environment.NewLine, rowIdx + 1, expectedColCount, rowCount));
            }
        }

        /// <summary>
        /// Values inside double quotes may hold the delimiter and doubled quotes. The loop swaps
        /// these for #comma# and #quote# placeholders so a plain Split cannot cut them, then
        /// restores them in each value. For example a,"b,c",d gives a, b,c and d.
        /// </summary>
        private string[] SplitValues(string line)
        {
            var isInQuotes = false;
            // An opening quote clears this flag. An unquoted delimiter sets it again, and so does
            // a delimiter, or a space and a delimiter, right after a quote. A quote followed by
            // anything else therefore leaves the value in quotes.
            var correctDelimiter = true;

            for (var i = 0; i <= line.Length - 1; i++)
            {
                if (line[i] == '\"')
                {
                    if (isInQuotes && i < line.Length - 1 && line[i + 1] == '\"')
                    {
                        //a doubled quote in quotes is one quote of the value
                        line = line.Remove(i, 2).Insert(i, "#quote#");
                    }
                    else if (isInQuotes)
                    {
                        // A quote that ends the line has nothing after it to check, so isInQuotes
                        // stays set; no characters follow for this to affect.
                        if (i < line.Length - 1)
                        {
                            if (line.Substring(i + 1, 1) == _delimiter.ToString())
                            {
                                correctDelimiter = true;
                            }
                            else if (i < line.Length - 2 && line.Substring(i + 1, 1) == " " && line.Substring(i + 2, 1) == _delimiter.ToString())
                            {
                                correctDelimiter = true;
                            }
                        }

                        if (correctDelimiter)
                        {
                            isInQuotes = false;
                        }
                        else
                        {
                            isInQuotes = true;
                        }
                    }
                    else
                    {
                        isInQuotes = true;
                        correctDelimiter = false;
                    }
                }

                if (line[i] == _delimiter)
                {
                    //When comma is in quotes ignore and replace by #comma#
                    if (isInQuotes)
                    {
                        // After the swap line[i] is '#', and the loop walks on through the
                        // placeholder, which holds neither a quote nor the delimiter.
                        line = line.Remove(i, 1);
                        line = line.Insert(i, "#comma#");
                    }
                    else
                    {
                        correctDelimiter = true;
                    }
                }
            }

            // Any remaining quotes become spaces, and the Trim on each value removes them at the
            // edges.
            line = line.Replace('\"', ' ');
            var lineVals = line.Split(_delimiter);

            for (var i = 0; i < lineVals.Length; i++)
            {
                // Quotes are dropped and the value is trimmed before #quote# turns back into a
                // real quote, so an escaped quote at the edge of a value is kept.
                lineVals[i] = lineVals[i].Replace('\"', ' ').Replace("#comma#", _delimiter.ToString()).Trim().Replace("#quote#", "\"");
            }
            return lineVals;
        }
    }
}
