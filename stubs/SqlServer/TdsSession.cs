// Stands in for Microsoft SQL Server: one client connection. It answers pre-login, login, SQL
// batches, sp_executesql and transaction requests, running the statements on its own SQLite
// connection, so that each client has its own transaction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Serves one TDS client on one SQLite connection.
    /// </summary>
    internal sealed class TdsSession : IDisposable
    {
        private static long s_LastTransactionID;

        /// <summary>The value of a parameter sent as "default" (a SqlParameter whose Value is null).</summary>
        private static readonly object s_NotSupplied = new object();

        private readonly Stream m_Stream;
        private readonly SqliteConnection m_Connection;
        private readonly TdsWriter m_Writer = new TdsWriter();

        /// <summary>Descriptor of the open transaction, 0 when there is none.</summary>
        private long m_TransactionID;

        public TdsSession(Stream stream, SqliteConnection connection)
        {
            m_Stream = stream;
            m_Connection = connection;
        }

        /// <summary>Answers requests until the client disconnects.</summary>
        public void Run()
        {
            int type, status;
            byte[] message;
            while ((message = ReadMessage(out type, out status)) != null)
            {
                // RESETCONNECTION: a pooled connection is taken again; its transaction ends.
                if ((status & 0x08) != 0 && m_TransactionID != 0) EndTransaction(false);
                TdsReader reader = new TdsReader(message);
                switch (type)
                {
                    case 0x12: WritePreLogin(); break;
                    case 0x10: WriteLogin(reader); break;
                    case 0x01:
                        reader.SkipHeaders();
                        ExecuteBatch(reader.UnicodeToEnd(), null, false);
                        break;
                    case 0x03: ExecuteRpc(reader); break;
                    case 0x0E: ExecuteTransactionRequest(reader); break;
                    // The attention is acknowledged at once and nothing is cancelled, since each
                    // earlier request was answered in full before this message was read.
                    case 0x06: m_Writer.Done(TdsWriter.DoneToken, TdsWriter.DoneAttention, 0, 0); break;
                    default:
                        m_Writer.Error(50000, "Unsupported TDS message type " + type.ToString(CultureInfo.InvariantCulture) + ".");
                        m_Writer.Done(TdsWriter.DoneToken, TdsWriter.DoneError, 0, 0);
                        break;
                }
                m_Writer.Send(m_Stream);
            }
        }

        /// <summary>Reads the packets of one message; null when the client has gone.</summary>
        private byte[] ReadMessage(out int type, out int status)
        {
            type = status = 0;
            MemoryStream payload = new MemoryStream();
            byte[] header = new byte[8];
            for (bool first = true; ; first = false)
            {
                if (!ReadFully(header)) return null;
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(body)) return null;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                payload.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return payload.ToArray();
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int offset = 0, read; offset < buffer.Length; offset += read)
            {
                read = m_Stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0) return false;
            }
            return true;
        }

        #region Pre-login and login

        /// <summary>
        /// The reply is the same for every client and ignores the options it sent; encryption 2
        /// (not supported) keeps the connection unencrypted, where SQL Server can negotiate TLS.
        /// </summary>
        private void WritePreLogin()
        {
            // VERSION 11.0.3128, ENCRYPTION 2 (not supported), INSTOPT 0, MARS 0.
            m_Writer.Bytes(new byte[]
            {
                0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
                11, 0, 0x0C, 0x38, 0, 0, 2, 0, 0
            });
        }

        private void WriteLogin(TdsReader login)
        {
            // Only the database name is read from the login record; user name, password and the
            // other fields are not checked, so every login succeeds, where SQL Server
            // authenticates the login and rejects an unknown database.
            login.Seek(68);
            int offset = login.UShort(), length = login.UShort();
            login.Seek(offset);
            string database = length > 0 ? login.Unicode(length) : "master";
            m_Writer.EnvChange(1, database, "master");
            m_Writer.EnvChange(7, TdsWriter.Collation, new byte[0]);
            m_Writer.LoginAck();
            string packetSize = TdsWriter.PacketSize.ToString(CultureInfo.InvariantCulture);
            // The packet size is fixed at 4096 and the size requested in the login record is
            // ignored, where SQL Server grants the requested size within its limits.
            m_Writer.EnvChange(4, packetSize, packetSize);
            m_Writer.Done(TdsWriter.DoneToken, 0, 0, 0);
        }

        #endregion

        #region Requests

        /// <summary>An RPC request: only sp_executesql (by name or by procedure ID 10) is known.</summary>
        private void ExecuteRpc(TdsReader reader)
        {
            reader.SkipHeaders();
            int nameLength = reader.UShort();
            // Only sp_executesql can be called; any other procedure name gets "Could not find
            // stored procedure", where SQL Server would run an existing procedure.
            string procedure = nameLength == 0xFFFF ? (reader.UShort() == 10 ? "sp_executesql" : "") : reader.Unicode(nameLength);
            reader.UShort();
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            try
            {
                while (!reader.AtEnd && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
                {
                    string name = reader.Unicode(reader.Byte());
                    bool isDefault = (reader.Byte() & 0x02) != 0;
                    object value = reader.TypedValue();
                    values.Add(new KeyValuePair<string, object>(name, isDefault ? s_NotSupplied : value));
                }
                if (!string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0 || !(values[0].Value is string))
                    throw new NotSupportedException("Could not find stored procedure '" + procedure + "'.");
            }
            catch (Exception ex)
            {
                // Every error in this session carries number 50000, so a client checking
                // SqlException.Number sees 50000 instead of the number SQL Server would give for
                // the same failure.
                m_Writer.Error(50000, ErrorText(ex));
                m_Writer.Done(TdsWriter.DoneProcToken, TdsWriter.DoneError, 0xE0, 0);
                return;
            }
            // sp_executesql @stmt, @params (the declarations), then the named values.
            Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < values.Count; i++) parameters[values[i].Key] = values[i].Value;
            ExecuteBatch((string)values[0].Value, parameters, true);
        }

        /// <summary>
        /// A transaction manager request of SqlTransaction: begin (5), commit (7), rollback (8),
        /// answered with the ENVCHANGE that carries the transaction descriptor.
        /// </summary>
        private void ExecuteTransactionRequest(TdsReader reader)
        {
            reader.SkipHeaders();
            // Only the request type is read; the isolation level and transaction name that follow
            // are ignored, and every begin runs SQLite's BEGIN IMMEDIATE. Requests other than 5, 7
            // and 8, such as a savepoint, get a plain DONE with nothing done, where SQL Server
            // acts on them.
            int request = reader.UShort();
            try
            {
                if (request == 5)
                {
                    Execute("BEGIN IMMEDIATE");
                    m_TransactionID = Interlocked.Increment(ref s_LastTransactionID);
                    m_Writer.EnvChange(8, BitConverter.GetBytes(m_TransactionID), new byte[0]);
                }
                else if (request == 7 || request == 8)
                {
                    long transactionID = m_TransactionID;
                    EndTransaction(request == 7);
                    m_Writer.EnvChange(request == 7 ? 9 : 10, new byte[0], BitConverter.GetBytes(transactionID));
                }
                m_Writer.Done(TdsWriter.DoneToken, 0, 0, 0);
            }
            catch (Exception ex)
            {
                m_Writer.Error(50000, ErrorText(ex));
                m_Writer.Done(TdsWriter.DoneToken, TdsWriter.DoneError, 0, 0);
            }
        }

        private void EndTransaction(bool commit)
        {
            m_TransactionID = 0;
            try
            {
                Execute(commit ? "COMMIT" : "ROLLBACK");
            }
            catch (SqliteException) when (!commit)
            {
                // SQLite has already rolled the transaction back after an error.
            }
        }

        private void Execute(string sql)
        {
            using (SqliteCommand command = new SqliteCommand(sql, m_Connection)) command.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the statements of a batch (or of sp_executesql), each with its own result or count;
        /// the first failing statement ends the batch with an ERROR token.
        /// </summary>
        private void ExecuteBatch(string sql, Dictionary<string, object> parameters, bool isRpc)
        {
            int doneToken = isRpc ? TdsWriter.DoneInProcToken : TdsWriter.DoneToken;
            int errorStatus = 0;
            try
            {
                List<SqlStatement> statements = SqlRewriter.Split(sql);
                for (int i = 0; i < statements.Count; i++)
                    ExecuteStatement(statements[i], parameters, doneToken, isRpc || i < statements.Count - 1 ? TdsWriter.DoneMore : 0);
                if (statements.Count == 0 && !isRpc) m_Writer.Done(doneToken, 0, 0, 0);
            }
            catch (Exception ex)
            {
                errorStatus = TdsWriter.DoneError;
                m_Writer.Error(50000, ErrorText(ex));
                m_Writer.Done(doneToken, TdsWriter.DoneError | (isRpc ? TdsWriter.DoneMore : 0), 0, 0);
            }
            if (isRpc)
            {
                m_Writer.ReturnStatus(0);
                m_Writer.Done(TdsWriter.DoneProcToken, errorStatus, 0xE0, 0);
            }
        }

        private void ExecuteStatement(SqlStatement statement, Dictionary<string, object> parameters, int doneToken, int doneStatus)
        {
            using (SqliteCommand command = new SqliteCommand(statement.Text, m_Connection))
            {
                foreach (string name in statement.Parameters)
                {
                    object value;
                    if (parameters == null || !parameters.TryGetValue(name, out value))
                        throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
                    if (value == s_NotSupplied)
                        throw new InvalidOperationException("The parameterized query expects the parameter '" + name + "', which was not supplied.");
                    command.Parameters.Add(new SqliteParameter(name, ToSqlite(value)));
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        reader.Close();
                        int code = statement.Verb == "INSERT" ? 0xC3 : statement.Verb == "DELETE" ? 0xC4 : statement.Verb == "UPDATE" ? 0xC5 : 0;
                        m_Writer.Done(doneToken, doneStatus | (code != 0 ? TdsWriter.DoneCount : 0), code, Math.Max(0, reader.RecordsAffected));
                        return;
                    }
                    string[] names = new string[reader.FieldCount];
                    string[] declaredTypes = new string[names.Length];
                    for (int c = 0; c < names.Length; c++)
                    {
                        names[c] = reader.GetName(c);
                        declaredTypes[c] = reader.GetDataTypeName(c);
                    }
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[names.Length];
                        for (int c = 0; c < row.Length; c++) row[c] = reader.GetValue(c);
                        rows.Add(row);
                    }
                    ColumnKind[] kinds = new ColumnKind[names.Length];
                    for (int c = 0; c < kinds.Length; c++) kinds[c] = GetColumnKind(declaredTypes[c], rows, c);
                    m_Writer.ColumnMetadata(names, kinds);
                    foreach (object[] row in rows) m_Writer.Row(kinds, row);
                    m_Writer.Done(doneToken, doneStatus | TdsWriter.DoneCount, 0xC1, rows.Count);
                }
            }
        }

        #endregion

        #region Types

        /// <summary>The message of an error, without Mono.Data.Sqlite's first line ("SQLite error").</summary>
        private static string ErrorText(Exception ex)
        {
            int newLine = ex.Message.IndexOf('\n');
            return ex is SqliteException && newLine >= 0 ? ex.Message.Substring(newLine + 1) : ex.Message;
        }

        /// <summary>A parameter value as SQLite stores it: bit as 0/1, datetime as sortable text.</summary>
        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is DateTime) return ((DateTime)value).ToString(SqlRewriter.DateFormat, CultureInfo.InvariantCulture);
            // Decimal parameters are stored as double, so values with more than about 15
            // significant digits lose precision, where SQL Server keeps decimal values exact.
            if (value is decimal) return (double)(decimal)value;
            return value;
        }

        /// <summary>
        /// The TDS type of a result column: from the declared column type, or for an expression
        /// (MAX(x), COUNT(*), ...) from its values, as SQL Server would type it.
        /// </summary>
        private static ColumnKind GetColumnKind(string declaredType, List<object[]> rows, int column)
        {
            string type = (declaredType ?? "").ToLowerInvariant();
            int parenthesis = type.IndexOf('(');
            switch (parenthesis < 0 ? type.Trim() : type.Substring(0, parenthesis).Trim())
            {
                case "int":
                case "integer": return ColumnKind.Int;
                case "smallint": return ColumnKind.SmallInt;
                case "bigint": return ColumnKind.BigInt;
                case "bit": return ColumnKind.Bit;
                case "float":
                case "real":
                case "decimal":
                // Decimal and numeric columns are sent as float, so the client reads double values
                // where SQL Server would send decimal.
                case "numeric": return ColumnKind.Float;
                case "datetime": return ColumnKind.DateTime;
                case "nvarchar":
                case "varchar":
                case "nchar":
                case "char":
                case "ntext":
                case "text": return ColumnKind.NVarChar;
                case "varbinary":
                case "binary":
                case "image": return ColumnKind.VarBinary;
            }
            bool hasBig = false, hasReal = false, hasDate = false, hasText = false, hasBlob = false, hasInt = false;
            foreach (object[] row in rows)
            {
                object value = row[column];
                DateTime date;
                if (value is long)
                {
                    hasInt = true;
                    hasBig |= (long)value < int.MinValue || (long)value > int.MaxValue;
                }
                else if (value is double || value is decimal) hasReal = true;
                else if (value is byte[]) hasBlob = true;
                else if (value is string && SqlRewriter.TryParseDate((string)value, out date)) hasDate = true;
                else if (value is string) hasText = true;
            }
            if (hasBlob) return ColumnKind.VarBinary;
            if (hasText || hasDate && (hasInt || hasReal)) return ColumnKind.NVarChar;
            if (hasDate) return ColumnKind.DateTime;
            if (hasReal) return ColumnKind.Float;
            return hasBig ? ColumnKind.BigInt : ColumnKind.Int;
        }

        #endregion

        public void Dispose()
        {
            m_Connection.Dispose();
        }
    }
}
