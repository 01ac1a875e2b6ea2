// Part of the SQL Server stand-in (see README.md): one client connection. It answers the TDS messages that
// System.Data.SqlClient sends (pre-login, login, SQL batch, RPC, transaction manager, attention) and has the Engine
// run their T-SQL on a MariaDB connection of its own, opened with the login's user and password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn
{
    sealed class TdsSession : IResultSink
    {
        private const string ServerName = "VELRIRIA-SQL";
        private const ushort CurSelect = 0xC1, CurInsert = 0xC3, CurDelete = 0xC4, CurUpdate = 0xC5;

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly TdsWriter _writer;
        private readonly string _mariaDbHost;
        private readonly int _mariaDbPort;
        private MySqlConnection _db;
        private Engine _engine;
        private long _transactionId;
        private byte[] _transactionDescriptor = new byte[8];

        // the DONE of the statement before, written once it is known whether more follows
        private bool _pendingDone;
        private ushort _pendingStatus, _pendingCommand;
        private long _pendingCount;
        private bool _inProcedure;

        public TdsSession(TcpClient client, string mariaDbHost, int mariaDbPort)
        {
            _client = client;
            _stream = client.GetStream();
            _writer = new TdsWriter(_stream);
            _mariaDbHost = mariaDbHost;
            _mariaDbPort = mariaDbPort;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    var message = ReadMessage(out type, out status);
                    if (message == null)
                        return;
                    if ((status & 0x08) != 0 && _engine != null)
                        _engine.Reset();
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: if (!Login(message)) return; break;
                        case 0x01: Respond(() => SqlBatch(message)); break;
                        case 0x03: Respond(() => Rpc(message)); break;
                        case 0x0E: Respond(() => TransactionManager(message)); break;
                        // Attention is answered with a DONE that carries the attention flag, as
                        // SQL Server does, but nothing is cancelled, because each request runs to
                        // completion before the next message is read.
                        case 0x06:
                            _writer.Done(0xFD, TdsWriter.DoneAttention, 0, 0);
                            _writer.EndMessage();
                            break;
                        default:
                            return;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("session error: " + ex);
            }
            finally
            {
                if (_db != null)
                    _db.Dispose();
                _client.Close();
            }
        }

        private byte[] ReadMessage(out byte type, out byte firstStatus)
        {
            var message = new MemoryStream();
            type = 0;
            firstStatus = 0;
            bool first = true;
            while (true)
            {
                var header = ReadExactly(8);
                if (header == null)
                    return null;
                if (first)
                {
                    type = header[0];
                    firstStatus = header[1];
                    first = false;
                }
                int length = (header[2] << 8) | header[3];
                var payload = ReadExactly(length - 8);
                if (payload == null)
                    return null;
                message.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        #region login

        /// <summary>
        /// The client's pre-login payload is never read, so every client gets the same fixed reply.
        /// SQL Server instead answers according to what the client offered and can negotiate TLS.
        /// </summary>
        private void PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off)
            var options = new List<Tuple<byte, byte[]>>
            {
                Tuple.Create((byte)0, new byte[] { 10, 50, 0x06, 0x40, 0, 0 }),
                Tuple.Create((byte)1, new byte[] { 2 }),
                Tuple.Create((byte)2, new byte[] { 0 }),
                Tuple.Create((byte)3, new byte[0]),
                Tuple.Create((byte)4, new byte[] { 0 }),
            };
            int offset = options.Count * 5 + 1;
            foreach (var option in options)
            {
                _writer.Byte(option.Item1);
                _writer.Byte((byte)(offset >> 8));
                _writer.Byte((byte)offset);
                _writer.Byte((byte)(option.Item2.Length >> 8));
                _writer.Byte((byte)option.Item2.Length);
                offset += option.Item2.Length;
            }
            _writer.Byte(0xFF);
            foreach (var option in options)
                _writer.Bytes(option.Item2);
            _writer.EndMessage();
        }

        private bool Login(byte[] message)
        {
            Func<int, string> field = position =>
            {
                int start = BitConverter.ToUInt16(message, position);
                int length = BitConverter.ToUInt16(message, position + 2);
                return Encoding.Unicode.GetString(message, start, length * 2);
            };
            int packetSize = BitConverter.ToInt32(message, 8);
            string user = field(40);
            int passwordStart = BitConverter.ToUInt16(message, 44);
            int passwordLength = BitConverter.ToUInt16(message, 46) * 2;
            var password = new byte[passwordLength];
            for (int i = 0; i < passwordLength; i++)
            {
                byte b = (byte)(message[passwordStart + i] ^ 0xA5);
                password[i] = (byte)((b << 4) | (b >> 4));
            }
            string database = field(68);
            if (string.IsNullOrEmpty(database))
                database = "master";

            try
            {
                var builder = new MySqlConnectionStringBuilder
                {
                    Server = _mariaDbHost,
                    Port = (uint)_mariaDbPort,
                    UserID = user,
                    Password = Encoding.Unicode.GetString(password),
                    AllowUserVariables = true,
                    IgnoreCommandTransaction = true,
                    GuidFormat = MySqlGuidFormat.None,
                    SslMode = MySqlSslMode.None,
                    Pooling = false,
                    DefaultCommandTimeout = 0,
                };
                _db = new MySqlConnection(builder.ConnectionString);
                _db.Open();
                // A database that does not exist is created here. SQL Server instead fails the
                // login with error 4060 when the requested database is missing.
                using (var command = new MySqlCommand(string.Format(
                    "SET SESSION sql_mode = 'STRICT_TRANS_TABLES,ANSI_QUOTES,NO_ZERO_IN_DATE,NO_ENGINE_SUBSTITUTION'; " +
                    "CREATE DATABASE IF NOT EXISTS `{0}` CHARACTER SET utf8mb4; USE `{0}`; " +
                    "CREATE TABLE IF NOT EXISTS `__procedures` (name VARCHAR(128) NOT NULL PRIMARY KEY, definition LONGTEXT NOT NULL) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4; " +
                    "CREATE SEQUENCE IF NOT EXISTS `__rowversion` START WITH 2000 NOCACHE",
                    database.Replace("`", "``")), _db))
                    command.ExecuteNonQuery();
                _engine = new Engine(_db);
            }
            catch (MySqlException ex)
            {
                bool denied = ex.ErrorCode == MySqlErrorCode.AccessDenied || ex.ErrorCode == MySqlErrorCode.DatabaseAccessDenied;
                _writer.Error(denied ? 18456 : 4060, 14, denied ? string.Format("Login failed for user '{0}'.", user) : string.Format("Cannot open database \"{0}\" requested by the login. The login failed. {1}", database, ex.Message), ServerName, null);
                _writer.Done(0xFD, TdsWriter.DoneError, 0, 0);
                _writer.EndMessage();
                return false;
            }

            _writer.PacketSize = Math.Max(512, Math.Min(packetSize, 32767));
            _writer.EnvChange(1, TdsWriter.BVarCharBytes(database), TdsWriter.BVarCharBytes("master"));
            _writer.EnvChange(7, TdsWriter.BVarByteBytes(TdsTypes.DefaultCollation), new byte[] { 0 });
            _writer.EnvChange(2, TdsWriter.BVarCharBytes("us_english"), new byte[] { 0 });
            _writer.EnvChange(4, TdsWriter.BVarCharBytes(_writer.PacketSize.ToString()), TdsWriter.BVarCharBytes("4096"));

            // LOGINACK: TDS 7.4, "Microsoft SQL Server" 10.50.1600
            var progName = "Microsoft SQL Server";
            // The TDS version the client requested in its login record is not read, so LOGINACK
            // always names the same protocol and server version. SQL Server answers with the
            // version it negotiates and its own build.
            _writer.Byte(0xAD);
            _writer.UInt16((ushort)(1 + 4 + 1 + progName.Length * 2 + 4));
            _writer.Byte(1);
            _writer.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            _writer.BVarChar(progName);
            _writer.Bytes(new byte[] { 10, 50, 0x06, 0x40 });
            _writer.Done(0xFD, 0, 0, 0);
            _writer.EndMessage();
            return true;
        }

        #endregion

        #region requests

        /// <summary>
        /// Runs a request and ends its response, with the error as SQL Server reports it when there is one.
        /// </summary>
        private void Respond(Action request)
        {
            _pendingDone = false;
            _inProcedure = false;
            try
            {
                request();
                FlushDone(false);
                if (!_wroteFinal)
                    _writer.Done(0xFD, 0, 0, 0);
            }
            catch (Exception ex)
            {
                var error = ToSqlError(ex);
                FlushDone(true);
                _writer.Error(error.Number, error.Severity, error.Message, ServerName, null);
                _writer.Done((byte)(_inProcedure ? 0xFE : 0xFD), TdsWriter.DoneError, 0, 0);
            }
            _wroteFinal = false;
            _writer.EndMessage();
        }

        private bool _wroteFinal;

        private static SqlError ToSqlError(Exception ex)
        {
            var sqlError = ex as SqlError;
            if (sqlError != null)
                return sqlError;
            var mysql = ex as MySqlException;
            if (mysql == null)
            {
                Console.Error.WriteLine("stand-in error: " + ex);
                return new SqlError(50000, ex.Message);
            }
            string message = mysql.Message;
            switch (mysql.ErrorCode)
            {
                case MySqlErrorCode.BadFieldError:
                    return new SqlError(207, string.Format("Invalid column name '{0}'.", Quoted(message)));
                case MySqlErrorCode.NoSuchTable:
                    {
                        var name = Quoted(message);
                        return new SqlError(208, string.Format("Invalid object name '{0}'.", name.Substring(name.IndexOf('.') + 1)));
                    }
                case MySqlErrorCode.TableExists:
                    return new SqlError(2714, string.Format("There is already an object named '{0}' in the database.", Quoted(message)));
                case MySqlErrorCode.DuplicateKeyEntry:
                    return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE constraint. Cannot insert duplicate key. " + message, 14);
                case MySqlErrorCode.DataTooLong:
                    return new SqlError(8152, "String or binary data would be truncated.");
                case MySqlErrorCode.ColumnCannotBeNull:
                case MySqlErrorCode.NoDefaultForField:
                    return new SqlError(515, string.Format("Cannot insert the value NULL into column '{0}'; column does not allow nulls. INSERT fails.", Quoted(message)));
                case MySqlErrorCode.DuplicateFieldName:
                    return new SqlError(2705, string.Format("Column names in each table must be unique. Column name '{0}' is specified more than once.", Quoted(message)));
                case MySqlErrorCode.ParseError:
                    return new SqlError(102, "Incorrect syntax: " + message);
                // Any MariaDB error without a mapping above becomes number 50000 with MariaDB's
                // own text, while SQL Server reports each error under its own number and wording.
                default:
                    return new SqlError(50000, message);
            }
        }

        private static string Quoted(string message)
        {
            int start = message.IndexOf('\'');
            int end = start < 0 ? -1 : message.IndexOf('\'', start + 1);
            return end < 0 ? message : message.Substring(start + 1, end - start - 1);
        }

        private static int SkipAllHeaders(byte[] message)
        {
            int total = BitConverter.ToInt32(message, 0);
            return total >= 4 && total < message.Length ? total : 0;
        }

        private void SqlBatch(byte[] message)
        {
            int start = SkipAllHeaders(message);
            var sql = Encoding.Unicode.GetString(message, start, message.Length - start);
            _engine.ExecuteBatch(sql, null, this);
        }

        private sealed class RpcParameter
        {
            public string Name;
            public TdsType Type;
            public object Value;
        }

        private void Rpc(byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.BaseStream.Position = SkipAllHeaders(message);
            int nameLength = reader.ReadUInt16();
            string procedure;
            if (nameLength == 0xFFFF)
            {
                int id = reader.ReadUInt16();
                // Only procedure ID 10 gets a name here. Any other ID becomes '#' plus the number,
                // whereas SQL Server also accepts IDs for its other system procedures, such as
                // sp_prepexec and the cursor procedures.
                procedure = id == 10 ? "sp_executesql" : "#" + id;
            }
            else
                procedure = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            reader.ReadUInt16();

            var parameters = new List<RpcParameter>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                byte next = (byte)reader.PeekChar();
                if (next == 0x80 || next == 0xFF || next == 0xFE)
                    break;
                int length = reader.ReadByte();
                var parameter = new RpcParameter { Name = Encoding.Unicode.GetString(reader.ReadBytes(length * 2)) };
                reader.ReadByte();
                parameter.Type = TdsTypes.ReadTypeInfo(reader);
                parameter.Value = TdsTypes.ReadValue(reader, parameter.Type);
                parameters.Add(parameter);
            }

            _inProcedure = true;
            int returnValue = 0;
            string bareName = procedure.Substring(procedure.LastIndexOf('.') + 1).Trim('[', ']');
            if (bareName.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var sql = Convert.ToString(parameters[0].Value);
                var variables = parameters.Count > 1 ? Engine.ParameterDeclarations(Convert.ToString(parameters[1].Value)) : new Dictionary<string, Variable>();
                foreach (var parameter in parameters.Skip(2))
                {
                    var name = parameter.Name.StartsWith("@") ? parameter.Name : "@" + parameter.Name;
                    Variable variable;
                    if (!variables.TryGetValue(name, out variable))
                        variables[name] = variable = new Variable { Type = parameter.Type.SqlType };
                    variable.Value = TSqlTypes.ConvertTo(parameter.Value, variable.Type);
                }
                _engine.ExecuteBatch(sql, variables, this);
            }
            else
            {
                var arguments = parameters.Select(p => new KeyValuePair<string, object>(string.IsNullOrEmpty(p.Name) ? null : p.Name, p.Value)).ToList();
                returnValue = _engine.ExecuteProcedure(bareName, arguments, this);
            }

            FlushDone(true);
            _writer.ReturnStatus(returnValue);
            _writer.Done(0xFE, 0, 0, 0);
            _wroteFinal = true;
        }

        private void TransactionManager(byte[] message)
        {
            int position = SkipAllHeaders(message);
            int request = BitConverter.ToUInt16(message, position);
            switch (request)
            {
                case 5:
                    _engine.BeginTransaction(this);
                    break;
                case 7:
                    _engine.Commit(this);
                    if (HasBeginFlag(message, position))
                        _engine.BeginTransaction(this);
                    break;
                case 8:
                    if (_engine.InTransaction)
                        _engine.Rollback(this);
                    if (HasBeginFlag(message, position))
                        _engine.BeginTransaction(this);
                    break;
                default:
                    // Savepoints and distributed-transaction requests are rejected with error
                    // 3910, whereas SQL Server's transaction manager request supports them.
                    throw new SqlError(3910, "Transaction savepoints and distributed transactions are not supported by this server.");
            }
        }

        private static bool HasBeginFlag(byte[] message, int position)
        {
            int nameLength = message[position + 2];
            int flags = position + 3 + nameLength * 2;
            return flags < message.Length && (message[flags] & 0x01) != 0;
        }

        #endregion

        #region IResultSink

        private void FlushDone(bool more)
        {
            if (!_pendingDone)
                return;
            _writer.Done((byte)(_inProcedure ? 0xFF : 0xFD), (ushort)(_pendingStatus | (more || _inProcedure ? TdsWriter.DoneMore : 0)), _pendingCommand, _pendingCount);
            _pendingDone = false;
            if (!more && !_inProcedure)
                _wroteFinal = true;
        }

        public void Rows(List<Column> columns, IEnumerable<object[]> rows)
        {
            FlushDone(true);
            _writer.ColumnMetadata(columns);
            foreach (var row in rows)
                _writer.Row(columns, row);
        }

        public void Done(string command, long? rowCount)
        {
            FlushDone(true);
            _pendingDone = true;
            _pendingStatus = rowCount.HasValue ? TdsWriter.DoneCount : (ushort)0;
            _pendingCount = rowCount ?? 0;
            switch (command)
            {
                case "SELECT": _pendingCommand = CurSelect; break;
                case "INSERT": _pendingCommand = CurInsert; break;
                case "UPDATE": _pendingCommand = CurUpdate; break;
                case "DELETE": _pendingCommand = CurDelete; break;
                default: _pendingCommand = 0; break;
            }
        }

        public void TransactionChanged(bool begun)
        {
            FlushDone(true);
            if (begun)
            {
                _transactionDescriptor = BitConverter.GetBytes(++_transactionId);
                _writer.EnvChange(8, TdsWriter.BVarByteBytes(_transactionDescriptor), new byte[] { 0 });
            }
            else
                _writer.EnvChange(10, new byte[] { 0 }, TdsWriter.BVarByteBytes(_transactionDescriptor));
        }

        #endregion
    }
}
