// Stands in for Microsoft SQL Server: the TDS 7.4 framing and tokens that System.Data.SqlClient
// (Mono 6.8, managed SNI) reads and writes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServer
{
    /// <summary>
    /// The TDS type of a result column.
    /// </summary>
    internal enum ColumnKind { Int, SmallInt, BigInt, Bit, Float, DateTime, NVarChar, VarBinary }

    /// <summary>
    /// Reads the payload of one client message (packets already joined).
    /// </summary>
    internal sealed class TdsReader
    {
        private static readonly DateTime s_BaseDate = new DateTime(1900, 1, 1);
        private readonly byte[] m_Data;
        private int m_Position;

        public TdsReader(byte[] data)
        {
            m_Data = data;
        }

        public bool AtEnd { get { return m_Position >= m_Data.Length; } }

        public int Peek() { return m_Data[m_Position]; }

        public int Byte() { return m_Data[m_Position++]; }

        public int UShort() { return Byte() | Byte() << 8; }

        public int Int() { return UShort() | UShort() << 16; }

        public long Long() { return (uint)Int() | (long)Int() << 32; }

        public byte[] Bytes(int count)
        {
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(m_Data, m_Position, bytes, 0, count);
            m_Position += count;
            return bytes;
        }

        public string Unicode(int chars) { return Encoding.Unicode.GetString(Bytes(chars * 2)); }

        public string UnicodeToEnd() { return Unicode((m_Data.Length - m_Position) / 2); }

        /// <summary>Moves to the given offset of the payload (login record fields).</summary>
        public void Seek(int offset) { m_Position = offset; }

        /// <summary>Skips ALL_HEADERS (transaction descriptor, request count) in front of a request.</summary>
        public void SkipHeaders()
        {
            int length = Int();
            m_Position += length - 4;
        }

        /// <summary>
        /// Reads TYPE_INFO and value of an RPC parameter: null, long, bool, double, decimal, DateTime,
        /// string or byte[].
        /// </summary>
        public object TypedValue()
        {
            int type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                {
                    Byte();
                    int scale = 0;
                    if (type == 0x6A || type == 0x6C)
                    {
                        Byte();
                        scale = Byte();
                    }
                    int length = Byte();
                    if (length == 0) return null;
                    switch (type)
                    {
                        case 0x26:
                            return length == 1 ? Byte() : length == 2 ? (short)UShort() : length == 4 ? Int() : Long();
                        case 0x68:
                            return Byte() != 0;
                        case 0x6D:
                            return length == 4 ? BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
                        case 0x6F:
                            if (length == 4) return s_BaseDate.AddDays(UShort()).AddMinutes(UShort());
                            int days = Int();
                            return s_BaseDate.AddDays(days).AddMilliseconds(Math.Round((uint)Int() * 10 / 3.0));
                        default:
                            bool negative = Byte() == 0;
                            byte[] magnitude = new byte[16];
                            Buffer.BlockCopy(Bytes(length - 1), 0, magnitude, 0, length - 1);
                            return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4),
                                BitConverter.ToInt32(magnitude, 8), negative, (byte)scale);
                    }
                }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // BIGVARCHAR
                case 0xAF: // BIGCHAR
                case 0xA5: // BIGVARBINARY
                case 0xAD: // BIGBINARY
                {
                    bool isBinary = type == 0xA5 || type == 0xAD;
                    bool isMax = UShort() == 0xFFFF;
                    byte[] collation = isBinary ? null : Bytes(5);
                    byte[] data = isMax ? PlpData() : ShortData();
                    if (data == null || isBinary) return data;
                    return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : CollationEncoding(collation)).GetString(data);
                }
                case 0x22: // IMAGE
                case 0x23: // TEXT
                case 0x63: // NTEXT
                {
                    Int();
                    byte[] collation = type == 0x22 ? null : Bytes(5);
                    int length = Int();
                    if (length == -1) return null;
                    byte[] data = Bytes(length);
                    if (type == 0x22) return data;
                    return (type == 0x63 ? Encoding.Unicode : CollationEncoding(collation)).GetString(data);
                }
                default:
                    // Parameter types outside this switch, such as uniqueidentifier, date, time,
                    // datetime2 or money, end in this exception, where SQL Server accepts them.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2", CultureInfo.InvariantCulture) + " is not supported.");
            }
        }

        private byte[] ShortData()
        {
            int length = UShort();
            return length == 0xFFFF ? null : Bytes(length);
        }

        private byte[] PlpData()
        {
            if (Long() == -1) return null;
            MemoryStream data = new MemoryStream();
            for (int chunk = Int(); chunk != 0; chunk = Int())
            {
                data.Write(m_Data, m_Position, chunk);
                m_Position += chunk;
            }
            return data.ToArray();
        }

        /// <summary>The ANSI code page of a collation (varchar and text parameters).</summary>
        private static Encoding CollationEncoding(byte[] collation)
        {
            int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
            return Encoding.GetEncoding(CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage);
        }
    }

    /// <summary>
    /// Builds the token stream of one server reply and sends it as TDS packets.
    /// </summary>
    internal sealed class TdsWriter
    {
        /// <summary>The packet size the server uses and tells the client.</summary>
        public const int PacketSize = 4096;

        /// <summary>Chinese_PRC_CI_AS (LCID 0x804, case-insensitive, code page 936), the server's collation.</summary>
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

        public const int DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        private static readonly DateTime s_BaseDate = new DateTime(1900, 1, 1);
        private readonly MemoryStream m_Buffer = new MemoryStream();

        #region Primitives

        public void Byte(int value) { m_Buffer.WriteByte((byte)value); }

        public void UShort(int value) { Byte(value); Byte(value >> 8); }

        public void Int(int value) { UShort(value); UShort(value >> 16); }

        public void Long(long value) { Int((int)value); Int((int)(value >> 32)); }

        public void Bytes(byte[] value) { m_Buffer.Write(value, 0, value.Length); }

        private void BVarChar(string value)
        {
            Byte(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        private void Plp(byte[] value)
        {
            if (value == null)
            {
                Long(-1);
                return;
            }
            Long(value.Length);
            if (value.Length > 0)
            {
                Int(value.Length);
                Bytes(value);
            }
            Int(0);
        }

        #endregion

        #region Tokens

        /// <summary>ENVCHANGE with text values (database, packet size).</summary>
        public void EnvChange(int type, string newValue, string oldValue)
        {
            Byte(0xE3);
            UShort(3 + 2 * (newValue.Length + oldValue.Length));
            Byte(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        /// <summary>ENVCHANGE with binary values (collation, transaction begin/commit/rollback).</summary>
        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UShort(3 + newValue.Length + oldValue.Length);
            Byte(type);
            Byte(newValue.Length);
            Bytes(newValue);
            Byte(oldValue.Length);
            Bytes(oldValue);
        }

        /// <summary>LOGINACK for TDS 7.4 (SQL Server 2012).</summary>
        public void LoginAck()
        {
            const string name = "Microsoft SQL Server";
            Byte(0xAD);
            UShort(10 + 2 * name.Length);
            Byte(1);
            // TDS 7.4 and server version 11.0.3128 are always reported, whatever TDS version the
            // client asked for in its login record, where SQL Server answers with the version it
            // negotiates with the client.
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(name);
            Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
        }

        /// <summary>ERROR, class 16, so that the client raises SqlException.</summary>
        public void Error(int number, string message)
        {
            if (message.Length > 4000) message = message.Substring(0, 4000);
            const string server = "SqlServer";
            Byte(0xAA);
            UShort(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4);
            Int(number);
            Byte(1);
            Byte(16);
            UShort(message.Length);
            Bytes(Encoding.Unicode.GetBytes(message));
            BVarChar(server);
            BVarChar("");
            Int(1);
        }

        /// <summary>DONE, DONEPROC or DONEINPROC.</summary>
        public void Done(int token, int status, int command, long count)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(count);
        }

        /// <summary>RETURNSTATUS of a procedure.</summary>
        public void ReturnStatus(int value)
        {
            Byte(0x79);
            Int(value);
        }

        /// <summary>COLMETADATA: every column nullable; text and binary as the max (PLP) types.</summary>
        public void ColumnMetadata(string[] names, ColumnKind[] kinds)
        {
            Byte(0x81);
            UShort(names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                Int(0);
                // Flags 0x0001 mark every column nullable and none as identity, key or computed,
                // so the client's schema information shows no NOT NULL or identity columns that
                // SQL Server would report.
                UShort(0x0001);
                switch (kinds[i])
                {
                    case ColumnKind.Int: Byte(0x26); Byte(4); break;
                    case ColumnKind.SmallInt: Byte(0x26); Byte(2); break;
                    case ColumnKind.BigInt: Byte(0x26); Byte(8); break;
                    case ColumnKind.Bit: Byte(0x68); Byte(1); break;
                    case ColumnKind.Float: Byte(0x6D); Byte(8); break;
                    case ColumnKind.DateTime: Byte(0x6F); Byte(8); break;
                    // Character and binary columns always go out as nvarchar(max) and
                    // varbinary(max), so the declared length and the char, varchar and binary
                    // types are not reported as SQL Server reports them.
                    case ColumnKind.NVarChar: Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
                    default: Byte(0xA5); UShort(0xFFFF); break;
                }
                BVarChar(names[i].Length > 128 ? names[i].Substring(0, 128) : names[i]);
            }
        }

        /// <summary>ROW: the values converted to the column types.</summary>
        public void Row(ColumnKind[] kinds, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < kinds.Length; i++)
            {
                object value = values[i] is DBNull ? null : values[i];
                CultureInfo invariant = CultureInfo.InvariantCulture;
                if (value == null && kinds[i] < ColumnKind.NVarChar)
                {
                    Byte(0);
                    continue;
                }
                switch (kinds[i])
                {
                    case ColumnKind.Int: Byte(4); Int(Convert.ToInt32(value, invariant)); break;
                    case ColumnKind.SmallInt: Byte(2); UShort(Convert.ToInt16(value, invariant)); break;
                    case ColumnKind.BigInt: Byte(8); Long(Convert.ToInt64(value, invariant)); break;
                    case ColumnKind.Bit: Byte(1); Byte(Convert.ToBoolean(value, invariant) ? 1 : 0); break;
                    case ColumnKind.Float: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value, invariant))); break;
                    case ColumnKind.DateTime:
                        DateTime date;
                        if (!(value is DateTime) && SqlRewriter.TryParseDate(value.ToString(), out date)) value = date;
                        date = Convert.ToDateTime(value, invariant);
                        long ticks = (long)Math.Round(date.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        int days = (date.Date - s_BaseDate).Days + (int)(ticks / (300L * 86400));
                        Byte(8);
                        Int(days);
                        Int((int)(ticks % (300L * 86400)));
                        break;
                    case ColumnKind.NVarChar:
                        string text = value == null ? null : value is byte[] ? Encoding.UTF8.GetString((byte[])value) :
                            value is double ? ((double)value).ToString("R", invariant) : Convert.ToString(value, invariant);
                        Plp(text == null ? null : Encoding.Unicode.GetBytes(text));
                        break;
                    default:
                        Plp(value == null ? null : value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, invariant)));
                        break;
                }
            }
        }

        #endregion

        /// <summary>Sends what was written as one message of packets of the given type, and clears it.</summary>
        public void Send(Stream stream, int type = 0x04)
        {
            byte[] data = m_Buffer.ToArray();
            m_Buffer.SetLength(0);
            MemoryStream packets = new MemoryStream();
            int offset = 0, packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool isLast = offset + length >= data.Length;
                // The SPID bytes of every packet header stay 0, where SQL Server puts the session
                // ID of the connection.
                packets.Write(new byte[] { (byte)type, (byte)(isLast ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)packetId++, 0 }, 0, 8);
                packets.Write(data, offset, length);
                offset += length;
            }
            while (offset < data.Length);
            packets.WriteTo(stream);
            stream.Flush();
        }
    }
}
