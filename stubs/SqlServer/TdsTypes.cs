// Part of the SQL Server stand-in (see README.md): the TDS encodings of SQL Server's types, read from the client's
// RPC parameters and written in result sets and output parameters (MS-TDS 2.2.5).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// TYPE_INFO as a client sends it for a parameter.
    /// </summary>
    sealed class TdsType
    {
        public byte Code;
        public int MaxLength;
        public byte Precision;
        public byte Scale;
        public byte[] Collation;

        public bool IsPlp
        {
            get { return (Code == 0xA7 || Code == 0xAF || Code == 0xE7 || Code == 0xEF || Code == 0xA5 || Code == 0xAD) && MaxLength == 0xFFFF; }
        }

        /// <summary>
        /// The SQL Server type name that the engine converts values to.
        /// </summary>
        public string SqlType
        {
            get
            {
                switch (Code)
                {
                    case 0x30: return "tinyint";
                    case 0x34: return "smallint";
                    case 0x38: return "int";
                    case 0x7F: return "bigint";
                    case 0x26: return MaxLength == 1 ? "tinyint" : MaxLength == 2 ? "smallint" : MaxLength == 4 ? "int" : "bigint";
                    case 0x32: case 0x68: return "bit";
                    case 0x3B: return "real";
                    case 0x3E: return "float";
                    case 0x6D: return MaxLength == 4 ? "real" : "float";
                    case 0x3C: case 0x7A: case 0x6E: return "money";
                    case 0x3A: case 0x3D: case 0x6F: case 0x28: case 0x2A: case 0x2B: return "datetime";
                    case 0x29: return "nvarchar(20)";
                    case 0x6A: case 0x6C: return string.Format(CultureInfo.InvariantCulture, "decimal({0},{1})", Precision, Scale);
                    case 0x24: return "uniqueidentifier";
                    case 0xA7: case 0xAF: case 0x23: return IsPlp || Code == 0x23 ? "varchar(max)" : "varchar(" + Math.Max(MaxLength, 1) + ")";
                    case 0xE7: case 0xEF: case 0x63: return IsPlp || Code == 0x63 ? "nvarchar(max)" : "nvarchar(" + Math.Max(MaxLength / 2, 1) + ")";
                    case 0xA5: case 0xAD: case 0x22: return IsPlp || Code == 0x22 ? "varbinary(max)" : "varbinary(" + Math.Max(MaxLength, 1) + ")";
                    default: throw new SqlError(8016, string.Format("The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Unknown type 0x{0:X2}.", Code));
                }
            }
        }
    }

    static class TdsTypes
    {
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
        private static Encoding _ansi;

        public static Encoding Ansi
        {
            get
            {
                if (_ansi == null)
                {
                    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                    // Non-Unicode text is always decoded with code page 1252, and the collation
                    // read with each parameter is ignored. SQL Server decodes such data with the
                    // code page of the collation that came with it.
                    _ansi = Encoding.GetEncoding(1252);
                }
                return _ansi;
            }
        }

        #region reading parameters

        public static TdsType ReadTypeInfo(BinaryReader reader)
        {
            var type = new TdsType { Code = reader.ReadByte() };
            switch (type.Code)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x32: case 0x3B: case 0x3E: case 0x3C: case 0x7A: case 0x3A: case 0x3D: case 0x28:
                    break;
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    type.MaxLength = reader.ReadByte();
                    break;
                case 0x6A: case 0x6C:
                    type.MaxLength = reader.ReadByte();
                    type.Precision = reader.ReadByte();
                    type.Scale = reader.ReadByte();
                    break;
                case 0x29: case 0x2A: case 0x2B:
                    type.Scale = reader.ReadByte();
                    break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    type.MaxLength = reader.ReadUInt16();
                    type.Collation = reader.ReadBytes(5);
                    break;
                case 0xA5: case 0xAD:
                    type.MaxLength = reader.ReadUInt16();
                    break;
                case 0x23: case 0x63:
                    type.MaxLength = reader.ReadInt32();
                    type.Collation = reader.ReadBytes(5);
                    break;
                case 0x22:
                    type.MaxLength = reader.ReadInt32();
                    break;
                // Types such as xml, sql_variant, table-valued and CLR types fail here with error
                // 8016, though SQL Server accepts them as RPC parameters.
                default:
                    throw new SqlError(8016, string.Format("The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Unknown type 0x{0:X2}.", type.Code));
            }
            return type;
        }

        public static object ReadValue(BinaryReader reader, TdsType type)
        {
            switch (type.Code)
            {
                case 0x30: return reader.ReadByte();
                case 0x34: return reader.ReadInt16();
                case 0x38: return reader.ReadInt32();
                case 0x7F: return reader.ReadInt64();
                case 0x32: return reader.ReadByte() != 0;
                case 0x3B: return reader.ReadSingle();
                case 0x3E: return reader.ReadDouble();
                case 0x3C: return ReadMoney8(reader);
                case 0x7A: return reader.ReadInt32() / 10000m;
                case 0x3A: return ReadSmallDateTime(reader);
                case 0x3D: return ReadDateTime(reader);
            }
            if (type.IsPlp)
                return ReadPlp(reader, type);
            switch (type.Code)
            {
                case 0x26:
                    {
                        int length = reader.ReadByte();
                        switch (length)
                        {
                            case 0: return null;
                            case 1: return reader.ReadByte();
                            case 2: return reader.ReadInt16();
                            case 4: return reader.ReadInt32();
                            default: return reader.ReadInt64();
                        }
                    }
                case 0x68:
                    return reader.ReadByte() == 0 ? null : (object)(reader.ReadByte() != 0);
                case 0x6D:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : length == 4 ? (object)(double)reader.ReadSingle() : reader.ReadDouble();
                    }
                case 0x6E:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : length == 4 ? (object)(reader.ReadInt32() / 10000m) : ReadMoney8(reader);
                    }
                case 0x6F:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : length == 4 ? (object)ReadSmallDateTime(reader) : ReadDateTime(reader);
                    }
                case 0x24:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : new Guid(reader.ReadBytes(16)).ToString();
                    }
                case 0x6A: case 0x6C:
                    {
                        int length = reader.ReadByte();
                        if (length == 0)
                            return null;
                        bool positive = reader.ReadByte() == 1;
                        var bytes = reader.ReadBytes(length - 1).Concat(new byte[] { 0 }).ToArray();
                        var unscaled = new BigInteger(bytes);
                        var value = (decimal)unscaled / (decimal)BigInteger.Pow(10, type.Scale);
                        return positive ? value : -value;
                    }
                case 0x28:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : (object)ReadDate(reader);
                    }
                case 0x29: case 0x2A: case 0x2B:
                    {
                        int length = reader.ReadByte();
                        if (length == 0)
                            return null;
                        int timeLength = type.Scale <= 2 ? 3 : type.Scale <= 4 ? 4 : 5;
                        var timeBytes = reader.ReadBytes(timeLength).Concat(new byte[8 - timeLength]).ToArray();
                        long ticks = BitConverter.ToInt64(timeBytes, 0) * (long)Math.Pow(10, 7 - type.Scale);
                        if (type.Code == 0x29)
                            return new TimeSpan(ticks).ToString();
                        var date = ReadDate(reader).AddTicks(ticks);
                        if (type.Code == 0x2B)
                            date = date.AddMinutes(reader.ReadInt16());
                        return date;
                    }
                case 0xA7: case 0xAF:
                    {
                        int length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : Ansi.GetString(reader.ReadBytes(length));
                    }
                case 0xE7: case 0xEF:
                    {
                        int length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
                    }
                case 0xA5: case 0xAD:
                    {
                        int length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : reader.ReadBytes(length);
                    }
                case 0x23: case 0x63: case 0x22:
                    {
                        int length = reader.ReadInt32();
                        if (length == -1)
                            return null;
                        var bytes = reader.ReadBytes(length);
                        return type.Code == 0x22 ? (object)bytes : type.Code == 0x63 ? Encoding.Unicode.GetString(bytes) : Ansi.GetString(bytes);
                    }
            }
            throw new SqlError(8016, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect.");
        }

        private static object ReadPlp(BinaryReader reader, TdsType type)
        {
            ulong total = reader.ReadUInt64();
            if (total == ulong.MaxValue)
                return null;
            var data = new MemoryStream();
            while (true)
            {
                uint chunk = reader.ReadUInt32();
                if (chunk == 0)
                    break;
                data.Write(reader.ReadBytes((int)chunk), 0, (int)chunk);
            }
            var bytes = data.ToArray();
            if (type.Code == 0xA5 || type.Code == 0xAD)
                return bytes;
            return type.Code == 0xE7 || type.Code == 0xEF ? Encoding.Unicode.GetString(bytes) : Ansi.GetString(bytes);
        }

        private static decimal ReadMoney8(BinaryReader reader)
        {
            long high = reader.ReadInt32();
            long low = reader.ReadUInt32();
            return ((high << 32) | low) / 10000m;
        }

        private static DateTime ReadDateTime(BinaryReader reader)
        {
            int days = reader.ReadInt32();
            uint ticks = reader.ReadUInt32();
            return BaseDate.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
        }

        private static DateTime ReadSmallDateTime(BinaryReader reader)
        {
            int days = reader.ReadUInt16();
            int minutes = reader.ReadUInt16();
            return BaseDate.AddDays(days).AddMinutes(minutes);
        }

        private static DateTime ReadDate(BinaryReader reader)
        {
            var bytes = reader.ReadBytes(3);
            int days = bytes[0] | (bytes[1] << 8) | (bytes[2] << 16);
            return new DateTime(1, 1, 1).AddDays(days);
        }

        #endregion

        #region writing values

        /// <summary>
        /// TYPE_INFO of a SQL Server type, as written in COLMETADATA and RETURNVALUE.
        /// </summary>
        public static void WriteTypeInfo(TdsWriter writer, string type)
        {
            string name = TSqlTypes.BaseName(type);
            switch (name)
            {
                case "tinyint": writer.Byte(0x26); writer.Byte(1); break;
                case "smallint": writer.Byte(0x26); writer.Byte(2); break;
                case "int": case "integer": writer.Byte(0x26); writer.Byte(4); break;
                case "bigint": writer.Byte(0x26); writer.Byte(8); break;
                case "bit": writer.Byte(0x68); writer.Byte(1); break;
                case "real": writer.Byte(0x6D); writer.Byte(4); break;
                case "float": writer.Byte(0x6D); writer.Byte(8); break;
                // date, datetime2 and smalldatetime all go out as 8-byte DATETIMEN. Clients
                // therefore see datetime columns, and values keep only 1/300-second steps, while
                // SQL Server sends each of these types in its own TDS encoding.
                case "datetime": case "datetime2": case "smalldatetime": case "date": writer.Byte(0x6F); writer.Byte(8); break;
                // money and smallmoney are sent as decimal(19,4) rather than as SQL Server's money
                // types, so clients read them as decimal columns.
                case "decimal": case "numeric": case "money": case "smallmoney":
                    writer.Byte(0x6A);
                    writer.Byte(17);
                    writer.Byte((byte)(name.EndsWith("money") ? 19 : TSqlTypes.Precision(type)));
                    writer.Byte((byte)(name.EndsWith("money") ? 4 : TSqlTypes.ScaleOf(type)));
                    break;
                // timestamp and rowversion are sent as varbinary, whereas SQL Server sends them as
                // 8-byte binary.
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                    {
                        int length = TSqlTypes.Length(type);
                        writer.Byte(0xA5);
                        writer.UInt16((ushort)(length < 0 || length > 8000 ? 0xFFFF : length));
                        break;
                    }
                // Every other type lands here and goes out as nvarchar with the fixed collation.
                // This includes char, varchar, text and uniqueidentifier, whereas SQL Server sends
                // non-Unicode strings as varchar types and uniqueidentifier as its GUID type.
                default:
                    {
                        int length = TSqlTypes.Length(type);
                        writer.Byte(0xE7);
                        writer.UInt16((ushort)(length < 0 || length > 4000 ? 0xFFFF : Math.Max(length, 1) * 2));
                        writer.Bytes(DefaultCollation);
                        break;
                    }
            }
        }

        public static void WriteValue(TdsWriter writer, string type, object value)
        {
            string name = TSqlTypes.BaseName(type);
            switch (name)
            {
                case "tinyint": case "smallint": case "int": case "integer": case "bigint":
                    {
                        int size = name == "tinyint" ? 1 : name == "smallint" ? 2 : name == "bigint" ? 8 : 4;
                        if (value == null) { writer.Byte(0); return; }
                        long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        writer.Byte((byte)size);
                        for (int i = 0; i < size; i++)
                            writer.Byte((byte)(number >> (8 * i)));
                        return;
                    }
                case "bit":
                    if (value == null) { writer.Byte(0); return; }
                    writer.Byte(1);
                    writer.Byte((byte)(Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? 1 : 0));
                    return;
                case "real":
                    if (value == null) { writer.Byte(0); return; }
                    writer.Byte(4);
                    writer.Bytes(BitConverter.GetBytes(Convert.ToSingle(value, CultureInfo.InvariantCulture)));
                    return;
                case "float":
                    if (value == null) { writer.Byte(0); return; }
                    writer.Byte(8);
                    writer.Bytes(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                    return;
                case "datetime": case "datetime2": case "smalldatetime": case "date":
                    {
                        if (value == null) { writer.Byte(0); return; }
                        var date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                        writer.Byte(8);
                        writer.Int32((date.Date - BaseDate).Days);
                        writer.UInt32((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                        return;
                    }
                case "decimal": case "numeric": case "money": case "smallmoney":
                    {
                        if (value == null) { writer.Byte(0); return; }
                        int scale = name.EndsWith("money") ? 4 : TSqlTypes.ScaleOf(type);
                        var number = Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture), scale, MidpointRounding.AwayFromZero);
                        var unscaled = new BigInteger(number * (decimal)Math.Pow(10, scale));
                        writer.Byte(17);
                        writer.Byte((byte)(unscaled.Sign < 0 ? 0 : 1));
                        var bytes = BigInteger.Abs(unscaled).ToByteArray();
                        var padded = new byte[16];
                        Array.Copy(bytes, padded, Math.Min(bytes.Length, 16));
                        writer.Bytes(padded);
                        return;
                    }
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                    {
                        var bytes = value as byte[];
                        int length = TSqlTypes.Length(type);
                        if (length < 0 || length > 8000)
                            WritePlp(writer, bytes);
                        else if (bytes == null)
                            writer.UInt16(0xFFFF);
                        else
                        {
                            writer.UInt16((ushort)bytes.Length);
                            writer.Bytes(bytes);
                        }
                        return;
                    }
                default:
                    {
                        var bytes = value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                        int length = TSqlTypes.Length(type);
                        if (length < 0 || length > 4000)
                            WritePlp(writer, bytes);
                        else if (bytes == null)
                            writer.UInt16(0xFFFF);
                        else
                        {
                            writer.UInt16((ushort)bytes.Length);
                            writer.Bytes(bytes);
                        }
                        return;
                    }
            }
        }

        private static void WritePlp(TdsWriter writer, byte[] bytes)
        {
            if (bytes == null)
            {
                writer.UInt64(ulong.MaxValue);
                return;
            }
            writer.UInt64((ulong)bytes.Length);
            if (bytes.Length > 0)
            {
                writer.UInt32((uint)bytes.Length);
                writer.Bytes(bytes);
            }
            writer.UInt32(0);
        }

        #endregion
    }
}
