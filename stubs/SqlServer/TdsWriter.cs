// Part of the SQL Server stand-in (see README.md): writes a response message as TDS packets (MS-TDS 2.2.3) and its
// tokens (MS-TDS 2.2.7).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Buffers token bytes and sends them as TDS packets of type 0x04, each at most PacketSize
    /// bytes including its 8-byte header and numbered from 1 within a message; EndMessage sends the
    /// last packet and flushes the stream.
    /// </summary>
    sealed class TdsWriter
    {
        public const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        private readonly Stream _stream;
        private readonly MemoryStream _buffer = new MemoryStream();
        private byte _packetId = 1;

        public TdsWriter(Stream stream)
        {
            _stream = stream;
            PacketSize = 4096;
        }

        public int PacketSize { get; set; }

        public void Byte(byte value)
        {
            _buffer.WriteByte(value);
            if (_buffer.Length >= PacketSize - 8)
                SendPacket(false);
        }

        public void Bytes(byte[] values)
        {
            foreach (var value in values)
                Byte(value);
        }

        public void UInt16(ushort value) { Byte((byte)value); Byte((byte)(value >> 8)); }

        public void Int32(int value) { UInt32((uint)value); }

        public void UInt32(uint value) { for (int i = 0; i < 4; i++) Byte((byte)(value >> (8 * i))); }

        public void UInt64(ulong value) { for (int i = 0; i < 8; i++) Byte((byte)(value >> (8 * i))); }

        public void BVarChar(string value)
        {
            value = value ?? string.Empty;
            Byte((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void USVarChar(string value)
        {
            value = value ?? string.Empty;
            UInt16((ushort)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>
        /// Sends what is left of the message, as its last packet.
        /// </summary>
        public void EndMessage()
        {
            SendPacket(true);
            _packetId = 1;
        }

        private void SendPacket(bool last)
        {
            var payload = _buffer.ToArray();
            _buffer.SetLength(0);
            int length = payload.Length + 8;
            var header = new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)(length >> 8), (byte)length, 0, 0, _packetId++, 0 };
            _stream.Write(header, 0, 8);
            _stream.Write(payload, 0, payload.Length);
            if (last)
                _stream.Flush();
        }

        #region tokens

        public void Done(byte token, ushort status, ushort command, long count)
        {
            Byte(token);
            UInt16(status);
            UInt16(command);
            UInt64((ulong)count);
        }

        public void Error(int number, byte severity, string message, string server, string procedure)
        {
            var body = new TdsWriter(Stream.Null) { PacketSize = int.MaxValue };
            body.Int32(number);
            // The state here and the line number below are always 1, while SQL Server sends each
            // error's own state and line.
            body.Byte(1);
            body.Byte(severity);
            body.USVarChar(message);
            body.BVarChar(server);
            body.BVarChar(procedure ?? string.Empty);
            body.Int32(1);
            Byte(0xAA);
            var bytes = body._buffer.ToArray();
            UInt16((ushort)bytes.Length);
            Bytes(bytes);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UInt16((ushort)(1 + newValue.Length + oldValue.Length));
            Byte(type);
            Bytes(newValue);
            Bytes(oldValue);
        }

        public static byte[] BVarCharBytes(string value)
        {
            var bytes = new List<byte> { (byte)value.Length };
            bytes.AddRange(Encoding.Unicode.GetBytes(value));
            return bytes.ToArray();
        }

        public static byte[] BVarByteBytes(byte[] value)
        {
            var bytes = new List<byte> { (byte)value.Length };
            bytes.AddRange(value);
            return bytes.ToArray();
        }

        public void ColumnMetadata(List<Column> columns)
        {
            Byte(0x81);
            UInt16((ushort)columns.Count);
            foreach (var column in columns)
            {
                UInt32(0);
                // Flags 0x0009 mark every column nullable whatever its definition, unlike SQL
                // Server, which reports each column's real nullability.
                UInt16(0x0009);
                TdsTypes.WriteTypeInfo(this, column.Type);
                BVarChar(column.Name);
            }
        }

        public void Row(List<Column> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
                TdsTypes.WriteValue(this, columns[i].Type, values[i]);
        }

        public void ReturnStatus(int value)
        {
            Byte(0x79);
            Int32(value);
        }

        #endregion
    }
}
