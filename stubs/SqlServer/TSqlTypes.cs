// Part of the SQL Server stand-in (see README.md): values of SQL Server's types, and MariaDB's columns as SQL Server
// would type them.
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn
{
    static class TSqlTypes
    {
        public static string Normalize(string type)
        {
            return type.ToLowerInvariant().Replace(" ", string.Empty);
        }

        public static string BaseName(string type)
        {
            type = Normalize(type);
            int paren = type.IndexOf('(');
            return paren < 0 ? type : type.Substring(0, paren);
        }

        public static void Check(string type)
        {
            Translator.ColumnTypeOf(Normalize(type));
        }

        public static object NumberLiteral(string text)
        {
            if (text.Contains("e") || text.Contains("E"))
                return double.Parse(text, CultureInfo.InvariantCulture);
            if (text.Contains("."))
                return decimal.Parse(text, CultureInfo.InvariantCulture);
            long number;
            if (long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
            return decimal.Parse(text, CultureInfo.InvariantCulture);
        }

        public static object ToMariaDb(object value)
        {
            return value ?? DBNull.Value;
        }

        /// <summary>
        /// A value converted to a SQL Server type, as an assignment or a conversion would do.
        /// </summary>
        public static object ConvertTo(object value, string type)
        {
            if (value == null || value is DBNull)
                return null;
            type = Normalize(type);
            string name = BaseName(type);
            var culture = CultureInfo.InvariantCulture;
            try
            {
                switch (name)
                {
                    case "int": case "integer": return (int)Integer(value);
                    case "bigint": return Integer(value);
                    case "smallint": return (short)Integer(value);
                    case "tinyint": return (byte)Integer(value);
                    case "bit":
                        {
                            if (value is bool) return value;
                            var text = value as string;
                            if (text != null)
                            {
                                if (text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                                if (text.Trim().Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                            }
                            return Convert.ToDecimal(value, culture) != 0;
                        }
                    case "decimal": case "numeric":
                        {
                            // Only the scale is applied. A value with more integer digits than the
                            // precision allows is kept, where SQL Server raises an arithmetic
                            // overflow.
                            int scale = Scale(type);
                            return Math.Round(Decimal(value), scale, MidpointRounding.AwayFromZero);
                        }
                    case "money": case "smallmoney":
                        return Math.Round(Decimal(value), 4, MidpointRounding.AwayFromZero);
                    case "float":
                        return value is string ? double.Parse(((string)value).Trim().Length == 0 ? "0" : (string)value, culture) : Convert.ToDouble(value, culture);
                    case "real":
                        return value is string ? float.Parse(((string)value).Trim().Length == 0 ? "0" : (string)value, culture) : Convert.ToSingle(value, culture);
                    // All three types keep the parsed value unchanged. SQL Server rounds datetime
                    // to steps of about 3 ms and smalldatetime to the minute.
                    case "datetime": case "datetime2": case "smalldatetime":
                        return DateTimeValue(value);
                    case "date":
                        return DateTimeValue(value).Date;
                    // uniqueidentifier is kept as any text, without the GUID format check that SQL
                    // Server makes.
                    case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname": case "xml": case "uniqueidentifier":
                        {
                            string text;
                            if (value is DateTime) text = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", culture);
                            else if (value is bool) text = (bool)value ? "1" : "0";
                            else if (value is byte[]) text = Encoding.UTF8.GetString((byte[])value);
                            else text = Convert.ToString(value, culture);
                            int length = Length(type);
                            return length > 0 && text.Length > length ? text.Substring(0, length) : text;
                        }
                    case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                        return value is byte[] ? value : value is string ? Encoding.UTF8.GetBytes((string)value) : BitConverter.GetBytes(Convert.ToInt64(value, culture));
                    default:
                        return value;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                throw new SqlError(245, string.Format("Conversion failed when converting the value '{0}' to data type {1}.", value, name));
            }
        }

        private static long Integer(object value)
        {
            var text = value as string;
            if (text != null)
            {
                text = text.Trim();
                return text.Length == 0 ? 0 : long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            }
            if (value is bool)
                return (bool)value ? 1 : 0;
            if (value is decimal)
                return (long)decimal.Truncate((decimal)value);
            if (value is double || value is float)
                return (long)Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (value is byte[])
            {
                long number = 0;
                foreach (var b in (byte[])value)
                    number = (number << 8) | b;
                return number;
            }
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        private static decimal Decimal(object value)
        {
            var text = value as string;
            if (text != null)
                return text.Trim().Length == 0 ? 0 : decimal.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            if (value is bool)
                return (bool)value ? 1 : 0;
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        private static DateTime DateTimeValue(object value)
        {
            if (value is DateTime)
                return (DateTime)value;
            var text = value as string;
            if (text != null)
            {
                text = text.Trim();
                if (text.Length == 0)
                    return new DateTime(1900, 1, 1);
                DateTime date;
                // Only these layouts parse. SQL Server also accepts month names and slash forms
                // that depend on DATEFORMAT and language.
                if (DateTime.TryParseExact(text, new[] { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return date;
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            }
            if (value is int || value is long || value is decimal || value is double)
                return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        private static int Scale(string type)
        {
            int paren = type.IndexOf('(');
            if (paren < 0)
                return 0;
            var args = type.Substring(paren + 1).TrimEnd(')').Split(',');
            return args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 0;
        }

        public static int Length(string type)
        {
            int paren = type.IndexOf('(');
            if (paren < 0)
                return BaseName(type) == "varchar" || BaseName(type) == "nvarchar" || BaseName(type) == "char" || BaseName(type) == "nchar" ? 1 : -1;
            var arg = type.Substring(paren + 1).TrimEnd(')').Split(',')[0];
            return arg == "max" ? -1 : int.Parse(arg, CultureInfo.InvariantCulture);
        }

        public static int Precision(string type)
        {
            int paren = type.IndexOf('(');
            return paren < 0 ? 18 : int.Parse(type.Substring(paren + 1).TrimEnd(')').Split(',')[0], CultureInfo.InvariantCulture);
        }

        public static int ScaleOf(string type)
        {
            return Scale(type);
        }

        /// <summary>
        /// The SQL Server type of a column that MariaDB returns.
        /// </summary>
        public static string FromMariaDb(DbColumn column)
        {
            var mysql = column as MySqlDbColumn;
            var type = mysql == null ? MySqlDbType.VarChar : mysql.ProviderType;
            int size = column.ColumnSize ?? 0;
            switch (type)
            {
                case MySqlDbType.Bool: return "bit";
                case MySqlDbType.UByte: return "tinyint";
                case MySqlDbType.Byte: case MySqlDbType.Int16: return "smallint";
                case MySqlDbType.UInt16: case MySqlDbType.Int24: case MySqlDbType.UInt24: case MySqlDbType.Int32: case MySqlDbType.Year: return "int";
                case MySqlDbType.UInt32: case MySqlDbType.Int64: case MySqlDbType.UInt64: case MySqlDbType.Bit: return "bigint";
                case MySqlDbType.Decimal: case MySqlDbType.NewDecimal:
                    return string.Format(CultureInfo.InvariantCulture, "decimal({0},{1})", Math.Min(Math.Max(column.NumericPrecision ?? 18, 1), 38), Math.Min(column.NumericScale ?? 0, 38));
                case MySqlDbType.Float: return "real";
                case MySqlDbType.Double: return "float";
                case MySqlDbType.DateTime: case MySqlDbType.Date: case MySqlDbType.Timestamp: case MySqlDbType.Newdate: return "datetime";
                case MySqlDbType.Null: return "int";
                case MySqlDbType.Blob: case MySqlDbType.TinyBlob: case MySqlDbType.MediumBlob: case MySqlDbType.LongBlob: case MySqlDbType.Binary: case MySqlDbType.VarBinary:
                    return size > 0 && size <= 8000 ? "varbinary(" + size + ")" : "varbinary(max)";
                default:
                    return size > 0 && size <= 4000 ? "nvarchar(" + size + ")" : "nvarchar(max)";
            }
        }
    }
}
