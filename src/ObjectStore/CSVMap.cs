/*
 * Holds a CSV field mapping parsed from its Map text into a name-to-value dictionary, which is
 * built on first use and then cached. Lookups go through GetCSVFileMap, GetCSVFileID or
 * HasFieldMap. A value written in double quotes stays a string, and any other value must parse as
 * an int.
 */
using System;
using System.Collections.Generic;

namespace VelriRia.ObjectStore
{
    public class CSVMap : PersistentObjects.PersistentCSVMap
    {
        private Dictionary<string, object> _fieldMap;

        /// <summary>
        /// This property is prefered to be used as a wrapper around DocTypeID,
        /// but is in purely here to make the code more self describing.
        /// </summary>
        public CSVMapDocTypeEnum DocType
        {
            // The cast does not check the value, so an ID with no matching member still yields
            // that number as the enum.
            get { return (CSVMapDocTypeEnum)DocTypeID; }
        }

        private Dictionary<string, object> FieldMap
        {
            get
            {
                if (_fieldMap == null)
                {
                    _fieldMap = new Dictionary<string, object>();

                    // Example: Map Code=3;Desc="Item"; gives Code as the int 3 and Desc as the
                    // string Item. The empty piece after the last semicolon is skipped.
                    foreach (var field in Map.Split(';'))
                    {
                        if (!string.IsNullOrEmpty(field))
                        {
                            // A piece without = fails on split[1], a repeated name makes Add
                            // throw, and any text after a second = is dropped.
                            var split = field.Split('=');
                            var value = split[1];

                            // The value is checked before trimming, so a space before the opening
                            // quote sends it to ToInt32, which then throws.
                            if (value.StartsWith("\""))
                            {
                                _fieldMap.Add(split[0].Trim(), value.Replace("\"", "").Trim());
                            }
                            else
                            {
                                _fieldMap.Add(split[0].Trim(), Convert.ToInt32(value.Trim()));
                            }
                        }
                    }
                }

                return _fieldMap;
            }
        }

        public int GetCSVFileID(string fieldName)
        {
            // Unboxing throws InvalidCastException when the field was mapped to a quoted string.
            return (int)GetCSVFileMap(fieldName);
        }

        public object GetCSVFileMap(string fieldName)
        {
            if (!FieldMap.ContainsKey(fieldName))
            {
                throw new Exception(string.Format("Field [{0}] is not mapped", fieldName));
            }

            return FieldMap[fieldName];
        }

        public bool HasFieldMap(string fieldName)
        {
            return FieldMap.ContainsKey(fieldName);
        }
    }
}
