// Part of the SQL Server stand-in (see Program.cs): the TDS 7.4 side of one client connection
// (MS-TDS): PRELOGIN without encryption, LOGIN7, SQL batches, RPC sp_executesql with typed
// parameters, transaction manager requests and attention.
using System.Data;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class TdsConnection
    {
        private const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18, Reply = 4;
        private const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly Settings _settings;
        private SqlSession _session;
        private int _packetSize = 4096;
        private long _transactionId;

        public TdsConnection(TcpClient client, Settings settings)
        {
            _client = client;
            _stream = client.GetStream();
            _settings = settings;
        }

        public async Task RunAsync()
        {
            try
            {
                while (true)
                {
                    var (type, payload) = await ReadMessageAsync();
                    if (payload == null)
                    {
                        break;
                    }

                    var reply = new TdsWriter();
                    try
                    {
                        await HandleAsync(type, payload, reply);
                    }
                    catch (Exception e) when (!(e is IOException || e is SocketException))
                    {
                        // Whatever the stand-in cannot carry goes back as an error, not a dropped connection.
                        Console.Error.WriteLine(e);
                        reply = new TdsWriter();
                        Error(reply, 50000, 16, e.Message);
                        Done(reply, 0xFD, DoneError, 0, 0);
                    }

                    await SendAsync(reply);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            finally
            {
                if (_session != null)
                {
                    await _session.DisposeAsync();
                }

                _client.Dispose();
            }
        }

        private async Task HandleAsync(byte type, byte[] payload, TdsWriter reply)
        {
            switch (type)
            {
                case PreLogin:
                    PreLoginReply(reply);
                    break;
                case Login7:
                    if (!await LoginAsync(payload, reply))
                    {
                        await SendAsync(reply);
                        _client.Close();
                    }

                    break;
                case SqlBatch:
                    await BatchAsync(payload, reply);
                    break;
                case Rpc:
                    await RpcAsync(payload, reply);
                    break;
                case TransactionManager:
                    await TransactionAsync(payload, reply);
                    break;
                case Attention:
                    // Attention only gets back a DONE with the attention flag set. Messages are
                    // handled one at a time, so the request it targets has already finished by
                    // then, whereas SQL Server cancels a batch that is still running.
                    Done(reply, 0xFD, DoneAttention, 0, 0);
                    break;
                default:
                    Error(reply, 50000, 16, "unsupported TDS message type " + type);
                    Done(reply, 0xFD, DoneError, 0, 0);
                    break;
            }
        }

        private async Task<(byte, byte[])> ReadMessageAsync()
        {
            var message = new MemoryStream();
            byte type = 0;
            var header = new byte[8];
            while (true)
            {
                if (!await ReadExactAsync(header))
                {
                    return (0, null);
                }

                type = header[0];
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                if (!await ReadExactAsync(body))
                {
                    return (0, null);
                }

                message.Write(body);
                if ((header[1] & 0x01) != 0)
                {
                    return (type, message.ToArray());
                }
            }
        }

        private async Task<bool> ReadExactAsync(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = await _stream.ReadAsync(buffer.AsMemory(read));
                if (n == 0)
                {
                    return false;
                }

                read += n;
            }

            return true;
        }

        private async Task SendAsync(TdsWriter reply)
        {
            byte[] data = reply.ToArray();
            int chunk = _packetSize - 8;
            byte packetId = 1;
            for (int offset = 0; offset < data.Length || offset == 0; offset += chunk)
            {
                int size = Math.Min(chunk, data.Length - offset);
                bool last = offset + size >= data.Length;
                var packet = new byte[size + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, size);
                await _stream.WriteAsync(packet);
                if (last)
                {
                    break;
                }
            }
        }

        private static void PreLoginReply(TdsWriter w)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off), terminator.
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0, 1, 2, 4 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Byte(tokens[i]);
                w.UShortBigEndian((ushort)offset);
                w.UShortBigEndian((ushort)options[i].Length);
                offset += options[i].Length;
            }

            w.Byte(0xFF);
            foreach (byte[] option in options)
            {
                w.Bytes(option);
            }
        }

        private async Task<bool> LoginAsync(byte[] p, TdsWriter w)
        {
            int packetSize = BitConverter.ToInt32(p, 8);
            string Field(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
            string user = Field(40);
            var pass = new byte[BitConverter.ToUInt16(p, 46) * 2];
            Array.Copy(p, BitConverter.ToUInt16(p, 44), pass, 0, pass.Length);
            for (int i = 0; i < pass.Length; i++)
            {
                // LOGIN7 carries the password with each byte XORed with 0xA5 and its halves swapped.
                int b = pass[i] ^ 0xA5;
                pass[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }

            string database = Field(68);
            database = string.IsNullOrEmpty(database) ? "master" : database;
            try
            {
                _session = await SqlSession.OpenAsync(_settings, user, Encoding.Unicode.GetString(pass), database);
            }
            catch (SqlError e)
            {
                Error(w, e.Number, e.Severity, e.Message);
                Done(w, 0xFD, DoneError, 0, 0);
                return false;
            }

            _packetSize = packetSize >= 512 && packetSize <= 32767 ? packetSize : 4096;
            EnvChange(w, 1, Ucs(database), Ucs("master"));
            EnvChange(w, 7, Bytes(Collation), Bytes(Array.Empty<byte>()));
            EnvChange(w, 4, Ucs(_packetSize.ToString()), Ucs("4096"));
            var ack = new TdsWriter();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("Microsoft SQL Server");
            ack.Bytes(new byte[] { 16, 0, 0, 0 });
            w.Byte(0xAD);
            w.UShort((ushort)ack.Length);
            w.Bytes(ack.ToArray());
            Done(w, 0xFD, 0, 0, 0);
            return true;
        }

        private static int SkipHeaders(byte[] p) => p.Length >= 4 ? BitConverter.ToInt32(p, 0) : 0;

        private async Task BatchAsync(byte[] p, TdsWriter w)
        {
            int at = SkipHeaders(p);
            string sql = Encoding.Unicode.GetString(p, at, p.Length - at);
            await ExecuteAsync(sql, new List<NpgsqlParameter>(), w, 0xFD);
        }

        private async Task ExecuteAsync(string sql, List<NpgsqlParameter> parameters, TdsWriter w, byte doneToken)
        {
            var results = new TdsWriter();
            try
            {
                await _session.ExecuteAsync(sql, parameters, async (reader, count) =>
                {
                    if (reader == null)
                    {
                        Done(results, doneToken, DoneMore | DoneCount, 0xC3, count);
                        return;
                    }

                    long rows = await RowsAsync(reader, results);
                    Done(results, doneToken, DoneMore | DoneCount, 0xC1, rows);
                });
                w.Bytes(results.ToArray());
                if (doneToken == 0xFD)
                {
                    Done(w, 0xFD, 0, 0, 0);
                }
            }
            catch (SqlError e)
            {
                w.Bytes(results.ToArray());
                Error(w, e.Number, e.Severity, e.Message);
                Done(w, doneToken, DoneError, 0, 0);
                if (doneToken != 0xFD)
                {
                    Done(w, 0xFE, DoneError, 0, 0);
                }

                return;
            }

            if (doneToken != 0xFD)
            {
                w.Byte(0x79);
                w.Int(0);
                Done(w, 0xFE, 0, 0, 0);
            }
        }

        private async Task RpcAsync(byte[] p, TdsWriter w)
        {
            var r = new TdsReader(p, SkipHeaders(p));
            ushort nameLength = r.UShort();
            string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "proc") : r.Ucs(nameLength);
            r.UShort();
            var values = new List<(string Name, object Value, NpgsqlDbType Type)>();
            while (!r.End)
            {
                string name = r.Ucs(r.Byte());
                r.Byte();
                values.Add(r.Parameter(name));
            }

            // Only sp_executesql is run, whether it is named or given as procedure id 10. Every
            // other procedure, including the other well-known procedure ids, is answered with
            // error 2812, where SQL Server would execute it.
            if (!string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            {
                Error(w, 2812, 16, $"Could not find stored procedure '{proc}'.");
                Done(w, 0xFE, DoneError, 0, 0);
                return;
            }

            // The first two values are the statement and its parameter declaration. The
            // declaration is skipped, so each parameter's type comes only from its own TYPE_INFO,
            // whereas SQL Server types the parameters by that declaration.
            var parameters = values.Skip(2)
                .Select(v => new NpgsqlParameter(v.Name.TrimStart('@'), v.Type) { Value = v.Value ?? DBNull.Value })
                .ToList();
            await ExecuteAsync((string)values[0].Value, parameters, w, 0xFF);
        }

        private async Task TransactionAsync(byte[] p, TdsWriter w)
        {
            // Transaction names come as a byte count and UCS-2 text.
            var r = new TdsReader(p, SkipHeaders(p));
            ushort request = r.UShort();
            try
            {
                switch (request)
                {
                    case 5:
                        r.Byte();
                        await _session.BeginAsync(r.End ? string.Empty : r.Ucs(r.Byte() / 2));
                        EnvChange(w, 8, Bytes(BitConverter.GetBytes(++_transactionId)), Bytes(Array.Empty<byte>()));
                        break;
                    case 7:
                        await _session.CommitAsync();
                        EnvChange(w, 9, Bytes(Array.Empty<byte>()), Bytes(BitConverter.GetBytes(_transactionId)));
                        break;
                    case 8:
                        if (await _session.RollbackAsync(r.End ? string.Empty : r.Ucs(r.Byte() / 2)))
                        {
                            EnvChange(w, 10, Bytes(Array.Empty<byte>()), Bytes(BitConverter.GetBytes(_transactionId)));
                        }

                        break;
                    case 9:
                        await _session.SaveAsync(r.Ucs(r.Byte() / 2));
                        break;
                    // Only begin, commit, rollback and save requests are handled here. Others,
                    // such as the distributed-transaction requests that SQL Server accepts, end in
                    // error 50000.
                    default:
                        throw new SqlError(50000, 16, "unsupported transaction request " + request);
                }

                Done(w, 0xFD, 0, 0, 0);
            }
            catch (SqlError e)
            {
                Error(w, e.Number, e.Severity, e.Message);
                Done(w, 0xFD, DoneError, 0, 0);
            }
        }

        private enum Wire { Int4, Int8, Bit, Float, Money, Decimal, DateTime, Text }

        private static async Task<long> RowsAsync(NpgsqlDataReader reader, TdsWriter w)
        {
            var wires = new Wire[reader.FieldCount];
            var scales = new byte[reader.FieldCount];
            var schema = await reader.GetColumnSchemaAsync();
            w.Byte(0x81);
            w.UShort((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type t = reader.GetFieldType(i);
                string pgType = reader.GetDataTypeName(i);
                // Column metadata differs from SQL Server's. A smallint goes out as a 4-byte int,
                // a real as an 8-byte float, a decimal with precision 38 and a scale taken from
                // the schema (or 10 when none is given). Every other type goes out as
                // nvarchar(max) text. SQL Server instead describes each column by its declared
                // type, size and precision.
                wires[i] = pgType == "money" ? Wire.Money
                    : t == typeof(int) || t == typeof(short) ? Wire.Int4
                    : t == typeof(long) ? Wire.Int8
                    : t == typeof(bool) ? Wire.Bit
                    : t == typeof(double) || t == typeof(float) ? Wire.Float
                    : t == typeof(decimal) ? Wire.Decimal
                    : t == typeof(DateTime) ? Wire.DateTime
                    : Wire.Text;
                w.Int(0);
                // Every column is flagged nullable here, while SQL Server clears that flag for NOT
                // NULL columns.
                w.UShort(0x0001 | 0x0008);
                switch (wires[i])
                {
                    case Wire.Int4: w.Bytes(new byte[] { 0x26, 4 }); break;
                    case Wire.Int8: w.Bytes(new byte[] { 0x26, 8 }); break;
                    case Wire.Bit: w.Bytes(new byte[] { 0x68, 1 }); break;
                    case Wire.Float: w.Bytes(new byte[] { 0x6D, 8 }); break;
                    case Wire.Money: w.Bytes(new byte[] { 0x6E, 8 }); break;
                    case Wire.DateTime: w.Bytes(new byte[] { 0x6F, 8 }); break;
                    case Wire.Decimal:
                        scales[i] = (byte)Math.Min(schema[i].NumericScale ?? 10, 38);
                        w.Bytes(new byte[] { 0x6A, 17, 38, scales[i] });
                        break;
                    default: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(Collation); break;
                }

                w.BVarChar(reader.GetName(i));
            }

            long rows = 0;
            while (await reader.ReadAsync())
            {
                rows++;
                w.Byte(0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    bool isNull = await reader.IsDBNullAsync(i);
                    object v = isNull ? null : reader.GetValue(i);
                    switch (wires[i])
                    {
                        case Wire.Int4: if (isNull) w.Byte(0); else { w.Byte(4); w.Int(Convert.ToInt32(v)); } break;
                        case Wire.Int8: if (isNull) w.Byte(0); else { w.Byte(8); w.Long((long)v); } break;
                        case Wire.Bit: if (isNull) w.Byte(0); else { w.Byte(1); w.Byte((byte)((bool)v ? 1 : 0)); } break;
                        case Wire.Float: if (isNull) w.Byte(0); else { w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
                        case Wire.Money:
                            if (isNull) w.Byte(0);
                            else
                            {
                                long m = (long)decimal.Round((decimal)v * 10000m);
                                w.Byte(8);
                                w.Int((int)(m >> 32));
                                w.Int((int)(m & 0xFFFFFFFF));
                            }

                            break;
                        case Wire.DateTime:
                            if (isNull) w.Byte(0);
                            else
                            {
                                var d = (DateTime)v;
                                w.Byte(8);
                                w.Int((d.Date - SqlEpoch).Days);
                                w.Int((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                            }

                            break;
                        case Wire.Decimal:
                            if (isNull) w.Byte(0);
                            else
                            {
                                var dec = (decimal)v;
                                var unscaled = BigInteger.Abs(new BigInteger(decimal.Round(Math.Abs(dec) * (decimal)Math.Pow(10, scales[i]))));
                                var bytes = new byte[16];
                                unscaled.ToByteArray(isUnsigned: true).CopyTo(bytes, 0);
                                w.Byte(17);
                                w.Byte((byte)(dec < 0 ? 0 : 1));
                                w.Bytes(bytes);
                            }

                            break;
                        default: w.Plp(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))); break;
                    }
                }
            }

            return rows;
        }

        private static byte[] Ucs(string s)
        {
            var w = new TdsWriter();
            w.BVarChar(s);
            return w.ToArray();
        }

        private static byte[] Bytes(byte[] b)
        {
            var w = new TdsWriter();
            w.Byte((byte)b.Length);
            w.Bytes(b);
            return w.ToArray();
        }

        private static void EnvChange(TdsWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Byte(0xE3);
            w.UShort((ushort)(1 + newValue.Length + oldValue.Length));
            w.Byte(type);
            w.Bytes(newValue);
            w.Bytes(oldValue);
        }

        private static void Error(TdsWriter w, int number, byte severity, string message)
        {
            var e = new TdsWriter();
            e.Int(number);
            e.Byte(1);
            e.Byte(severity);
            e.UShort((ushort)message.Length);
            e.Bytes(Encoding.Unicode.GetBytes(message));
            e.BVarChar("standin");
            e.BVarChar(string.Empty);
            e.Int(1);
            w.Byte(0xAA);
            w.UShort((ushort)e.Length);
            w.Bytes(e.ToArray());
        }

        private static void Done(TdsWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Byte(token);
            w.UShort(status);
            w.UShort(command);
            w.Long(count);
        }
    }

    public sealed class TdsWriter
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        public int Length => (int)_buffer.Length;

        public byte[] ToArray() => _buffer.ToArray();

        public void Byte(byte b) => _buffer.WriteByte(b);

        public void Bytes(byte[] b) => _buffer.Write(b, 0, b.Length);

        public void UShort(ushort v) => Bytes(BitConverter.GetBytes(v));

        public void UShortBigEndian(ushort v) => Bytes(new[] { (byte)(v >> 8), (byte)v });

        public void Int(int v) => Bytes(BitConverter.GetBytes(v));

        public void Long(long v) => Bytes(BitConverter.GetBytes(v));

        public void BVarChar(string s)
        {
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>A partially length-prefixed value: total length, one chunk, terminator.</summary>
        public void Plp(byte[] data)
        {
            if (data == null)
            {
                Long(-1);
                return;
            }

            Long(data.Length);
            if (data.Length > 0)
            {
                Int(data.Length);
                Bytes(data);
            }

            Int(0);
        }
    }

    public sealed class TdsReader
    {
        private readonly byte[] _data;
        private int _at;

        public TdsReader(byte[] data, int at)
        {
            _data = data;
            _at = at;
        }

        public bool End => _at >= _data.Length;

        public byte Byte() => _data[_at++];

        public ushort UShort()
        {
            ushort v = BitConverter.ToUInt16(_data, _at);
            _at += 2;
            return v;
        }

        public byte[] Take(int n)
        {
            var b = new byte[n];
            Array.Copy(_data, _at, b, 0, n);
            _at += n;
            return b;
        }

        public string Ucs(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

        private byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(Take(8), 0);
            if (total == ulong.MaxValue)
            {
                return null;
            }

            var data = new MemoryStream();
            while (true)
            {
                int chunk = BitConverter.ToInt32(Take(4), 0);
                if (chunk == 0)
                {
                    return data.ToArray();
                }

                data.Write(Take(chunk));
            }
        }

        /// <summary>TYPE_INFO and value of one RPC parameter.</summary>
        public (string, object, NpgsqlDbType) Parameter(string name)
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                {
                    Byte();
                    int len = Byte();
                    byte[] b = Take(len);
                    object v = len switch { 0 => null, 1 => (object)(int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
                    return (name, v, len == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer);
                }
                case 0x6E: // MONEYN
                {
                    Byte();
                    int len = Byte();
                    byte[] b = Take(len);
                    object v = len == 0 ? null
                        : len == 4 ? BitConverter.ToInt32(b) / 10000m
                        : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                    return (name, v, NpgsqlDbType.Money);
                }
                case 0x6F: // DATETIMN
                {
                    Byte();
                    int len = Byte();
                    byte[] b = Take(len);
                    object v = len == 0 ? null
                        : len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                    return (name, v, NpgsqlDbType.Timestamp);
                }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                {
                    Byte();
                    Byte();
                    byte scale = Byte();
                    int len = Byte();
                    if (len == 0)
                    {
                        return (name, null, NpgsqlDbType.Numeric);
                    }

                    byte sign = Byte();
                    var unscaled = new BigInteger(Take(len - 1), isUnsigned: true);
                    decimal v = (decimal)unscaled / (decimal)BigInteger.Pow(10, scale);
                    return (name, sign == 0 ? -v : v, NpgsqlDbType.Numeric);
                }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // VARCHAR
                case 0xAF: // CHAR
                {
                    ushort max = UShort();
                    Take(5);
                    byte[] b = max == 0xFFFF ? Plp() : UShort() is ushort len && len != 0xFFFF ? Take(len) : null;
                    Encoding enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    return (name, b == null ? null : enc.GetString(b), NpgsqlDbType.Text);
                }
                case 0x63: // NTEXT
                case 0x23: // TEXT
                {
                    Take(4);
                    Take(5);
                    int len = BitConverter.ToInt32(Take(4), 0);
                    byte[] b = len < 0 ? null : Take(len);
                    Encoding enc = type == 0x63 ? Encoding.Unicode : Encoding.Latin1;
                    return (name, b == null ? null : enc.GetString(b), NpgsqlDbType.Text);
                }
                default:
                    throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2"));
            }
        }
    }
}
