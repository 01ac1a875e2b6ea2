/*
 * Breaks a transaction reference into parts by splitting the raw value on '-'. A reference with
 * exactly three parts is a sale and yields a department, a subdepartment and a tax code. Other
 * references yield a transaction code taken from the first part or from the journal type. The sign
 * text and the sale flag together decide InvertSign.
 */
namespace VelriRia.CSVImport
{
    internal class EuroDataFileTranRef
    {
        private string[] _refValues;
        private string _jType;
        private string _description;
        private string _rawValue;
        private string _sign;
        private int _tranCode;

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string RawValue
        {
            get
            {
                return _rawValue;
            }
        }

        public string Sign
        {
            get
            {
                return _sign;
            }
        }

        /// <summary>
        /// True only for exactly three parts, such as A-B-5; references with two or four parts are
        /// not sales.
        /// </summary>
        public bool IsSale
        {
            get
            {
                return _refValues.Length == 3;
            }
        }

        /// <summary>
        /// Sales give "1", non-sale references of JTYPE_ACC_SALES give "2", and all others give the
        /// text before the first '-'.
        /// </summary>
        public string TransactionCode
        {
            get
            {
                if (IsSale) return "1";
                if (_jType == EuroDataFile.JTYPE_ACC_SALES) return "2";
                return _refValues[0];
            }
        }

        public string Department
        {
            get
            {
                if (IsSale) return _refValues[0];
                return string.Empty;
            }
        }

        public string SubDepartment
        {
            get
            {
                if (IsSale) return _refValues[1];
                return string.Empty;
            }
        }

        public int TaxCode
        {
            get
            {
                // The third part must be integer text, or Convert.ToInt32 throws.
                if (IsSale) return System.Convert.ToInt32(_refValues[2]);
                return 0;
            }
        }

        /// <summary>
        /// For sales, a sign of "c" gives 1 and anything else gives -1; for other references the
        /// result is reversed.
        /// </summary>
        public double InvertSign
        {
            get
            {
                if (IsSale)
                {
                    return (_sign == "c" ? 1 : -1);
                }
                else
                {
                    return (_sign == "c" ? -1 : 1);
                }
            }
        }

        /// <summary>
        /// Not derived from the reference; callers set it.
        /// </summary>
        public int TransactionCodeInt
        {
            get
            {
                return _tranCode;
            }
            set
            {
                _tranCode = value;
            }
        }

        public EuroDataFileTranRef(string jType, string rawValue, string descr, string sign)
        {
            _rawValue = rawValue;
            _refValues = rawValue.Split('-');
            _sign = sign;
            _jType = jType;
            // Keeps the text after the first space, trimmed; with no space, IndexOf returns -1 and
            // the whole text is kept.
            _description = descr.Substring(descr.IndexOf(" ") + 1).Trim();
        }
    }
}
