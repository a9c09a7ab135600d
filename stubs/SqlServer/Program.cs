// Stand-in for SQL Server, which cannot run on these machines: a small TDS 7.4 server on
// 127.0.0.1 in front of SQLite (NuGet Microsoft.Data.Sqlite), so that FuncLib's own SQL code runs
// through Mono's real SqlClient. Usage: dotnet FuncLib.SqlServer.dll <port, 0 for a free one>
// <data folder>; it prints "listening on <port>" and stops when its standard input closes.
// - PRELOGIN answers that encryption is not supported (no TLS); LOGIN7 accepts any login, and
//   the login's database picks <data folder>/<database>.db, shared by every connection to it.
// - A SQL batch is handed to SQLite statement by statement (SQLite's own parser splits it).
//   Result sets go back as COLMETADATA and ROW tokens typed from the declared column type or the
//   values (integer: bigint, real: float, text: nvarchar(max), blob: varbinary(max)); each
//   statement ends with DONE and its row count; a SQLite error ends the batch with an ERROR token
//   of class 16 carrying SQLite's message.
// - T-SQL beyond SQLite's own: SET FMTONLY ON/OFF (columns without rows) and PRINT '...' (an INFO
//   token). Transaction manager requests run BEGIN, COMMIT and ROLLBACK on SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace FuncLib.SqlServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0], CultureInfo.InvariantCulture));
            listener.Start();
            Console.WriteLine("listening on " + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() =>
            {
                Console.In.ReadToEnd();
                Environment.Exit(0);
            }).Start();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => new Session(client, args[1]).Run()) { IsBackground = true }.Start();
            }
        }
    }

    internal sealed class Session
    {
        private const byte ColMetadata = 0x81, Row = 0xD1, Done = 0xFD, Error = 0xAA, Info = 0xAB, EnvChange = 0xE3, LoginAck = 0xAD;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const ushort SelectCommand = 0xC1;
        // SQL_Latin1_General_CP1_CI_AS
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        // As SqlClient sends CommandBehavior.SchemaOnly: SET FMTONLY OFF; SET FMTONLY ON;<batch> SET FMTONLY OFF;
        private static readonly Regex FmtOnly = new Regex(@"^\s*(?:SET\s+FMTONLY\s+OFF\s*;)?\s*SET\s+FMTONLY\s+ON\s*;(.*?)\s*SET\s+FMTONLY\s+OFF\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Print = new Regex(@"^\s*PRINT\s+N?'((?:[^']|'')*)'\s*;?", RegexOptions.IgnoreCase);
        private static readonly Regex Changes = new Regex(@"^\s*(INSERT|UPDATE|DELETE|REPLACE)\b", RegexOptions.IgnoreCase);
        private static long s_transactions;

        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly string m_folder;
        private readonly MemoryStream m_reply = new MemoryStream();
        private readonly BinaryWriter m_out;
        private int m_packetSize = 4096;
        private SqliteConnection m_connection;
        private sqlite3 m_db;
        private bool m_fmtOnly;
        private long m_transaction;

        public Session(TcpClient client, string folder)
        {
            m_client = client;
            m_stream = client.GetStream();
            m_folder = folder;
            m_out = new BinaryWriter(m_reply, Encoding.Unicode);
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    byte[] message = Receive(out type, out status);
                    if (message == null)
                        return;
                    // A pooled connection asks for a reset with its next request.
                    if ((status & 0x08) != 0 && m_transaction != 0)
                        EndTransaction(10, "ROLLBACK", false);
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(message); break;
                        case 0x01: Batch(message); break;
                        case 0x0E: TransactionManager(message); break;
                        case 0x06: WriteDone(DoneAttention, 0, 0); break;
                        default: throw new InvalidDataException("TDS message type " + type);
                    }
                    Send();
                }
            }
            catch (Exception e)
            {
                // The client went away, or sent what this stand-in does not take: the session ends.
                if (!(e is IOException))
                    Console.Error.WriteLine(e);
            }
            finally
            {
                m_client.Dispose();
                if (m_connection != null)
                    m_connection.Dispose();
            }
        }

        // One message: the payloads of its packets up to the one marked end of message.
        private byte[] Receive(out byte type, out byte status)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = status = 0;
            do
            {
                if (!ReadFully(header, 8))
                    return null;
                type = header[0];
                status |= header[1];
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(payload, payload.Length))
                    return null;
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = m_stream.Read(buffer, read, count - read)) == 0)
                    return false;
            return true;
        }

        // The reply as tabular result packets of the negotiated size.
        private void Send()
        {
            byte[] data = m_reply.ToArray();
            m_reply.SetLength(0);
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(m_packetSize - 8, data.Length - offset);
                int total = length + 8;
                bool last = offset + length == data.Length;
                m_stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(total >> 8), (byte)total, 0, 52, packetId++, 0 }, 0, 8);
                m_stream.Write(data, offset, length);
                offset += length;
            }
            while (offset < data.Length);
        }

        private void PreLogin()
        {
            // VERSION 15.0.2000, ENCRYPTION not supported, INSTOPT, THREADID, MARS off.
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                m_out.Write((byte)i);
                WriteBigEndian((ushort)offset);
                WriteBigEndian((ushort)options[i].Length);
                offset += options[i].Length;
            }
            m_out.Write((byte)0xFF);
            foreach (var option in options)
                m_out.Write(option);
        }

        private void Login(byte[] message)
        {
            int packetSize = BitConverter.ToInt32(message, 8);
            string database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
            if (database.Length == 0)
                database = "master";
            Directory.CreateDirectory(m_folder);
            m_connection = new SqliteConnection("Data Source=" + Path.Combine(m_folder, database + ".db"));
            m_connection.Open();
            m_db = m_connection.Handle;
            raw.sqlite3_busy_timeout(m_db, 30000);
            raw.sqlite3_exec(m_db, "PRAGMA journal_mode=WAL");

            WriteEnvChange(1, VarChar(database), VarChar("master"));
            WriteEnvChange(7, VarByte(Collation), VarByte(new byte[0]));
            WriteEnvChange(4, VarChar(packetSize.ToString(CultureInfo.InvariantCulture)), VarChar(m_packetSize.ToString(CultureInfo.InvariantCulture)));
            m_packetSize = packetSize;
            WriteToken(LoginAck, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0, 0, 0x04 });
                w.Write(VarChar("Microsoft SQL Server"));
                w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            WriteDone(0, 0, 0);
        }

        private void Batch(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers));
        }

        // Runs the statements of a batch in turn; the first error ends it.
        private void Execute(string sql)
        {
            Match fmtOnly = FmtOnly.Match(sql);
            m_fmtOnly = fmtOnly.Success;
            string rest = fmtOnly.Success ? fmtOnly.Groups[1].Value : sql;
            while (true)
            {
                Match match = Print.Match(rest);
                if (match.Success)
                {
                    WriteMessage(Info, 0, 0, match.Groups[1].Value.Replace("''", "'"));
                    rest = rest.Substring(match.Length);
                    continue;
                }
                sqlite3_stmt statement;
                string tail;
                if (raw.sqlite3_prepare_v2(m_db, rest, out statement, out tail) != raw.SQLITE_OK)
                {
                    Fail();
                    return;
                }
                if (statement.IsInvalid)
                    break;
                using (statement)
                {
                    if (!Run(statement, rest.Substring(0, rest.Length - tail.Length)))
                        return;
                }
                rest = tail;
            }
            WriteDone(0, 0, 0);
        }

        private void Fail()
        {
            WriteMessage(Error, 50000, 16, raw.sqlite3_errmsg(m_db).utf8_to_string());
            WriteDone(DoneError, 0, 0);
        }

        private bool Run(sqlite3_stmt statement, string text)
        {
            int count = raw.sqlite3_column_count(statement);
            var rows = new List<object[]>();
            if (!m_fmtOnly)
            {
                int result;
                while ((result = raw.sqlite3_step(statement)) == raw.SQLITE_ROW)
                    rows.Add(Enumerable.Range(0, count).Select(i => Value(statement, i)).ToArray());
                if (result != raw.SQLITE_DONE)
                {
                    Fail();
                    return false;
                }
            }
            if (count > 0)
            {
                char[] kinds = Enumerable.Range(0, count).Select(i => Kind(raw.sqlite3_column_decltype(statement, i).utf8_to_string(), rows.Select(r => r[i]))).ToArray();
                WriteColumns(Enumerable.Range(0, count).Select(i => raw.sqlite3_column_name(statement, i).utf8_to_string()).ToArray(), kinds);
                foreach (var row in rows)
                    WriteRow(row, kinds);
                WriteDone(m_fmtOnly ? DoneMore : (ushort)(DoneMore | DoneCount), SelectCommand, rows.Count);
            }
            else if (!m_fmtOnly && Changes.IsMatch(text))
                WriteDone(DoneMore | DoneCount, 0, raw.sqlite3_changes(m_db));
            return true;
        }

        private static object Value(sqlite3_stmt statement, int i)
        {
            switch (raw.sqlite3_column_type(statement, i))
            {
                case raw.SQLITE_INTEGER: return raw.sqlite3_column_int64(statement, i);
                case raw.SQLITE_FLOAT: return raw.sqlite3_column_double(statement, i);
                case raw.SQLITE_TEXT: return raw.sqlite3_column_text(statement, i).utf8_to_string();
                case raw.SQLITE_BLOB: return raw.sqlite3_column_blob(statement, i).ToArray();
                default: return null;
            }
        }

        // i bigint, f float, s nvarchar, b varbinary: from SQLite's affinity rules for the declared
        // type, else from the values; values that do not fit one type make the column text.
        private static char Kind(string declared, IEnumerable<object> values)
        {
            string type = (declared ?? string.Empty).ToUpperInvariant();
            char kind = type.Contains("INT") ? 'i' : new[] { "CHAR", "CLOB", "TEXT" }.Any(type.Contains) ? 's'
                : new[] { "REAL", "FLOA", "DOUB" }.Any(type.Contains) ? 'f' : type.Contains("BLOB") ? 'b' : '?';
            var present = values.Where(v => v != null).ToList();
            if (kind == '?')
                kind = present.Count == 0 ? 's' : present.All(v => v is long) ? 'i' : present.All(v => v is long || v is double) ? 'f' : present.All(v => v is byte[]) ? 'b' : 's';
            bool fits = present.All(v => kind == 's' || (kind == 'i' && v is long) || (kind == 'f' && (v is double || v is long)) || (kind == 'b' && v is byte[]));
            return fits ? kind : 's';
        }

        private void WriteColumns(string[] names, char[] kinds)
        {
            m_out.Write(ColMetadata);
            m_out.Write((ushort)names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                m_out.Write(0u);
                m_out.Write((ushort)0x0001);
                switch (kinds[i])
                {
                    case 'i': m_out.Write(new byte[] { 0x26, 8 }); break;
                    case 'f': m_out.Write(new byte[] { 0x6D, 8 }); break;
                    case 'b': m_out.Write((byte)0xA5); m_out.Write((ushort)0xFFFF); break;
                    default: m_out.Write((byte)0xE7); m_out.Write((ushort)0xFFFF); m_out.Write(Collation); break;
                }
                m_out.Write(VarChar(names[i]));
            }
        }

        private void WriteRow(object[] row, char[] kinds)
        {
            m_out.Write(Row);
            for (int i = 0; i < row.Length; i++)
            {
                if (kinds[i] == 'i' || kinds[i] == 'f')
                {
                    m_out.Write((byte)(row[i] == null ? 0 : 8));
                    if (row[i] != null && kinds[i] == 'i')
                        m_out.Write((long)row[i]);
                    else if (row[i] != null)
                        m_out.Write(Convert.ToDouble(row[i], CultureInfo.InvariantCulture));
                    continue;
                }
                // Partially length-prefixed: the total length, then one chunk and a terminator.
                byte[] bytes = row[i] as byte[] ?? (row[i] == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture)));
                if (bytes == null)
                {
                    m_out.Write(ulong.MaxValue);
                    continue;
                }
                m_out.Write((ulong)bytes.Length);
                if (bytes.Length > 0)
                {
                    m_out.Write(bytes.Length);
                    m_out.Write(bytes);
                }
                m_out.Write(0);
            }
        }

        private void TransactionManager(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            switch (BitConverter.ToUInt16(message, headers))
            {
                case 5:
                    if (raw.sqlite3_exec(m_db, "BEGIN") != raw.SQLITE_OK)
                    {
                        Fail();
                        return;
                    }
                    m_transaction = Interlocked.Increment(ref s_transactions);
                    WriteEnvChange(8, VarByte(BitConverter.GetBytes(m_transaction)), VarByte(new byte[0]));
                    break;
                case 7: EndTransaction(9, "COMMIT", true); break;
                case 8: EndTransaction(10, "ROLLBACK", true); break;
                default: throw new InvalidDataException("Transaction manager request");
            }
            WriteDone(0, 0, 0);
        }

        private void EndTransaction(byte change, string statement, bool answer)
        {
            // SQLite may have rolled back already after an error: the transaction ends either way.
            if (raw.sqlite3_exec(m_db, statement) != raw.SQLITE_OK && statement == "COMMIT")
            {
                raw.sqlite3_exec(m_db, "ROLLBACK");
                if (answer)
                    WriteMessage(Error, 50000, 16, raw.sqlite3_errmsg(m_db).utf8_to_string());
            }
            if (answer)
                WriteEnvChange(change, VarByte(new byte[0]), VarByte(BitConverter.GetBytes(m_transaction)));
            m_transaction = 0;
        }

        private void WriteToken(byte token, Action<BinaryWriter> body)
        {
            var content = new MemoryStream();
            body(new BinaryWriter(content));
            m_out.Write(token);
            m_out.Write((ushort)content.Length);
            m_out.Write(content.ToArray());
        }

        private void WriteEnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            WriteToken(EnvChange, w =>
            {
                w.Write(type);
                w.Write(newValue);
                w.Write(oldValue);
            });
        }

        private void WriteMessage(byte token, int number, byte severity, string text)
        {
            WriteToken(token, w =>
            {
                w.Write(number);
                w.Write((byte)1);
                w.Write(severity);
                w.Write((ushort)text.Length);
                w.Write(Encoding.Unicode.GetBytes(text));
                w.Write(VarChar("FUNCLIB"));
                w.Write((byte)0);
                w.Write(1);
            });
        }

        private void WriteDone(ushort status, ushort command, long rows)
        {
            m_out.Write(Done);
            m_out.Write(status);
            m_out.Write(command);
            m_out.Write(rows);
        }

        private void WriteBigEndian(ushort value)
        {
            m_out.Write((byte)(value >> 8));
            m_out.Write((byte)value);
        }

        private static byte[] VarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        private static byte[] VarByte(byte[] bytes)
        {
            return new[] { (byte)bytes.Length }.Concat(bytes).ToArray();
        }
    }
}
