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
// - T-SQL beyond SQLite's own: SET FMTONLY ON/OFF (columns without rows), PRINT '...' (an INFO
//   token), tables named dbo.<name> or [dbo].[<name>], GETDATE() (the local date and time) and
//   IF NOT EXISTS (<query>) BEGIN <statements> END. Transaction manager requests run BEGIN,
//   COMMIT and ROLLBACK on SQLite. Remote procedure calls of sp_executesql run their statement
//   with its parameters bound.
// - Service Broker is not rebuilt: a plain stand-in answers the batches SqlDependency sends (the
//   broker is enabled; creating and dropping its procedure, queue and service succeed) and keeps
//   each query-notification subscription of a request header with the tables SQLite reports its
//   query reads. A later statement that changes rows of such a table puts, once it is committed,
//   one query-notification message for each of those subscriptions in the service's queue, for the
//   WAITFOR(RECEIVE ...), TIMEOUT that waits there; a wait whose timeout passes returns no row.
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
        /// <summary>
        /// Only a single string literal is printed. SQL Server's PRINT also takes variables and
        /// expressions; here those reach SQLite, fail to prepare and end the batch with an error.
        /// </summary>
        private static readonly Regex Print = new Regex(@"^\s*PRINT\s+N?'((?:[^']|'')*)'\s*;?", RegexOptions.IgnoreCase);
        // A table of the default schema, dbo.<name> or [dbo].[<name>], is <name>; string literals are kept.
        private static readonly Regex DefaultSchema = new Regex(@"'(?:[^']|'')*'|(?<![\w.\]])(\[dbo\]|dbo)\s*\.\s*(?=[\[\w])", RegexOptions.IgnoreCase);
        // IF NOT EXISTS (<query>) BEGIN <statements> END, skipping string literals and nested parentheses.
        private static readonly Regex IfNotExists = new Regex(@"^\s*IF\s+NOT\s+EXISTS\s*\(((?>'(?:[^']|'')*'|[^'()]+|\((?<d>)|\)(?<-d>))*(?(d)(?!)))\)\s*BEGIN\b((?:'(?:[^']|'')*'|[^'])*?)\bEND\b\s*;?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Changes = new Regex(@"^\s*(INSERT|UPDATE|DELETE|REPLACE)\b", RegexOptions.IgnoreCase);
        private static readonly Regex BrokerEnabled = new Regex(@"^\s*select\s+is_broker_enabled\s+from\s+sys\.databases\b[^;]*;?", RegexOptions.IgnoreCase);
        // SqlDependency's own batches: creating its procedure, or its queue and service and a
        // dialog, fill a batch of their own; dropping them, ending a conversation and a
        // conversation timer are statements.
        private static readonly Regex BrokerObject = new Regex(@"^\s*(?:(?:CREATE\s+PROCEDURE|IF\s+OBJECT_ID)\b.*|(?:DROP\s+(?:SERVICE|QUEUE|PROCEDURE)|END\s+CONVERSATION|BEGIN\s+CONVERSATION\s+TIMER)\b[^;]*;?)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex WaitForReceive = new Regex(@"^\s*WAITFOR\s*\(\s*RECEIVE\b.*?\bFROM\s+\[?([^\]\)]+?)\]?\s*\)\s*,\s*TIMEOUT\s+(@\w+|-?\d+)\s*;?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private const string QueryNotification = "http://schemas.microsoft.com/SQL/Notifications/QueryNotification";
        private static long s_transactions;
        // Service Broker's stand-in: the subscriptions (database, notify id, service, tables) and
        // the messages of each queue, shared by all sessions.
        private static readonly object s_broker = new object();
        private static readonly List<string[]> s_subscriptions = new List<string[]>();
        private static readonly Dictionary<string, Queue<object[]>> s_queues = new Dictionary<string, Queue<object[]>>(StringComparer.OrdinalIgnoreCase);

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
        private string m_database;
        // The tables the statement being prepared reads and changes, as SQLite's authorizer tells.
        private readonly HashSet<string> m_reads = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_changes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string[] m_notification;
        // Changes (info, tables) not committed yet; a rollback drops them.
        private readonly List<KeyValuePair<string, string[]>> m_pending = new List<KeyValuePair<string, string[]>>();
        private Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        private List<string> m_ordinals = new List<string>();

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
                    // The reset above only rolls back an open transaction. SQL Server's reset of a
                    // pooled connection also clears session settings and temporary objects, which
                    // this stub leaves on the SQLite connection.
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(message); break;
                        case 0x01: Batch(message); break;
                        case 0x03: Rpc(message); break;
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
                // Bytes 4 and 5 carry SPID 52 for every session, where SQL Server puts each
                // session's own process id.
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
            // GETDATE() here gives a text formatted yyyy-MM-dd HH:mm:ss.fff, not a datetime as in
            // SQL Server. Its declared type is unknown and its values are text, so Kind sends such
            // a column as nvarchar.
            m_connection.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            // SQLite locks the whole database file for writing, unlike SQL Server's row and page
            // locks. A second writer on the same .db waits up to 30000 ms and then fails with a
            // busy error, reported through Fail. WAL mode lets readers run beside one writer.
            raw.sqlite3_busy_timeout(m_db, 30000);
            raw.sqlite3_exec(m_db, "PRAGMA journal_mode=WAL");
            m_database = database;
            raw.sqlite3_set_authorizer(m_db, (data, action, table, column, db, trigger) =>
            {
                if (action == raw.SQLITE_READ)
                    m_reads.Add(table.utf8_to_string());
                else if (action == raw.SQLITE_INSERT || action == raw.SQLITE_UPDATE || action == raw.SQLITE_DELETE)
                    m_changes.Add(table.utf8_to_string());
                return raw.SQLITE_OK;
            }, null);
            raw.sqlite3_rollback_hook(m_db, data => m_pending.Clear(), null);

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
            int headers = ReadHeaders(message);
            m_parameters = new Dictionary<string, object>();
            Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers), Done);
        }

        // ALL_HEADERS; a query notification header asks for a subscription (its id and service).
        private int ReadHeaders(byte[] message)
        {
            int total = BitConverter.ToInt32(message, 0);
            m_notification = null;
            for (int p = 4; p < total; p += BitConverter.ToInt32(message, p))
            {
                // Only the query notification header (type 1) is read. The transaction descriptor
                // header, which SQL Server checks against the session's open transaction, is
                // skipped, and whatever SQLite has open on this connection is the transaction that
                // counts.
                if (BitConverter.ToUInt16(message, p + 4) != 1)
                    continue;
                int q = p + 6, idLength = BitConverter.ToUInt16(message, q);
                string id = Encoding.Unicode.GetString(message, q + 2, idLength);
                // The timeout that follows the deployment text in this header is not read, so a
                // subscription here lasts until a change fires it. SQL Server ends a subscription
                // when that timeout runs out.
                string deployment = Encoding.Unicode.GetString(message, q + 4 + idLength, BitConverter.ToUInt16(message, q + 2 + idLength));
                m_notification = new[] { id, Regex.Match(deployment, @"service=""?([^;""]+)", RegexOptions.IgnoreCase).Groups[1].Value };
            }
            return total;
        }

        // sp_executesql (procedure id 10): the statement, the parameter list, then the parameters.
        private void Rpc(byte[] message)
        {
            int p = ReadHeaders(message);
            if (BitConverter.ToUInt16(message, p) != 0xFFFF || BitConverter.ToUInt16(message, p + 2) != 10)
                throw new InvalidDataException("Only sp_executesql is served");
            p += 6;
            var parameters = new List<KeyValuePair<string, object>>();
            while (p < message.Length)
            {
                string name = Encoding.Unicode.GetString(message, p + 1, message[p] * 2);
                p += 1 + message[p] * 2 + 1;
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message, ref p)));
            }
            m_parameters = parameters.Skip(2).ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
            m_ordinals = parameters.Select(x => x.Key).ToList();
            Execute((string)parameters[0].Value, 0xFE);
        }

        // A parameter's TYPE_INFO and value, for the types SqlClient sends here.
        private static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            if (type == 0x26 || type == 0x6D || type == 0x68 || type == 0x24)
            {
                int length = m[p + 1];
                p += 2 + length;
                int at = p - length;
                if (length == 0)
                    return null;
                switch (type)
                {
                    case 0x24: return new Guid(m.Skip(at).Take(16).ToArray());
                    case 0x68: return m[at] != 0;
                    case 0x6D: return length == 8 ? BitConverter.ToDouble(m, at) : BitConverter.ToSingle(m, at);
                    default: return length == 8 ? BitConverter.ToInt64(m, at) : length == 4 ? BitConverter.ToInt32(m, at) : length == 2 ? BitConverter.ToInt16(m, at) : m[at];
                }
            }
            byte[] bytes;
            if (type == 0x63)
            {
                // NTEXT: the maximum length, collation, then the value's length.
                int length = BitConverter.ToInt32(m, p + 9);
                p += 13;
                bytes = length < 0 ? null : m.Skip(p).Take(length).ToArray();
                p += Math.Max(length, 0);
            }
            else if (type == 0xE7 || type == 0xA5)
            {
                bool max = BitConverter.ToUInt16(m, p) == 0xFFFF;
                p += type == 0xE7 ? 7 : 2;
                bytes = max ? ReadPlp(m, ref p) : ReadShortValue(m, ref p);
            }
            else
                throw new InvalidDataException("Parameter type " + type);
            return bytes == null || type == 0xA5 ? (object)bytes : Encoding.Unicode.GetString(bytes);
        }

        private static byte[] ReadShortValue(byte[] m, ref int p)
        {
            int length = BitConverter.ToUInt16(m, p);
            p += 2;
            if (length == 0xFFFF)
                return null;
            p += length;
            return m.Skip(p - length).Take(length).ToArray();
        }

        private static byte[] ReadPlp(byte[] m, ref int p)
        {
            bool isNull = BitConverter.ToUInt64(m, p) == ulong.MaxValue;
            p += 8;
            if (isNull)
                return null;
            var bytes = new List<byte>();
            for (int chunk; (chunk = BitConverter.ToInt32(m, p)) != 0; p += chunk)
            {
                p += 4;
                bytes.AddRange(m.Skip(p).Take(chunk));
            }
            p += 4;
            return bytes.ToArray();
        }

        // Runs the statements of a batch in turn; the first error ends it.
        private void Execute(string sql, byte done)
        {
            Match fmtOnly = FmtOnly.Match(sql);
            m_fmtOnly = fmtOnly.Success;
            string rest = DefaultSchema.Replace(fmtOnly.Success ? fmtOnly.Groups[1].Value : sql, m => m.Groups[1].Success ? string.Empty : m.Value);
            while (true)
            {
                Match match = Print.Match(rest);
                if (match.Success)
                    WriteMessage(Info, 0, 0, match.Groups[1].Value.Replace("''", "'"));
                else if ((match = BrokerEnabled.Match(rest)).Success)
                    WriteResult(new[] { "is_broker_enabled" }, new[] { 't' }, new List<object[]> { new object[] { true } });
                else if ((match = WaitForReceive.Match(rest)).Success)
                    ReceiveFromQueue(match.Groups[1].Value, Convert.ToInt32(match.Groups[2].Value.StartsWith("@") ? m_parameters[match.Groups[2].Value] : match.Groups[2].Value, CultureInfo.InvariantCulture));
                else if ((match = BrokerObject.Match(rest)).Success)
                {
                    Match queue = Regex.Match(match.Value, @"CREATE\s+QUEUE\s+\[?([^\]\s;]+)", RegexOptions.IgnoreCase);
                    // Queues live only in this process's memory and are keyed by name alone, so
                    // databases share a queue of the same name. SQL Server keeps queues per
                    // database and stores them. Creating a queue again replaces it with an empty
                    // one.
                    if (queue.Success)
                        lock (s_broker)
                            s_queues[queue.Groups[1].Value] = new Queue<object[]>();
                    Match dialog = Regex.Match(match.Value, @"BEGIN\s+DIALOG\s+(@\w+)", RegexOptions.IgnoreCase);
                    // No conversation stands behind this handle. END CONVERSATION and BEGIN
                    // CONVERSATION TIMER on it match BrokerObject and are skipped without effect.
                    if (dialog.Success)
                        WriteReturnValue(dialog.Groups[1].Value, Guid.NewGuid());
                }
                else if ((match = IfNotExists.Match(rest)).Success)
                {
                    sqlite3_stmt query;
                    if (raw.sqlite3_prepare_v2(m_db, "SELECT EXISTS (" + match.Groups[1].Value + ")", out query) != raw.SQLITE_OK)
                    {
                        Fail();
                        return;
                    }
                    using (query)
                    {
                        if (raw.sqlite3_step(query) != raw.SQLITE_ROW)
                        {
                            Fail();
                            return;
                        }
                        rest = (raw.sqlite3_column_int(query, 0) == 0 ? match.Groups[2].Value + ";" : string.Empty) + rest.Substring(match.Length);
                    }
                    continue;
                }
                if (match.Success)
                {
                    rest = rest.Substring(match.Length);
                    continue;
                }
                sqlite3_stmt statement;
                string tail;
                m_reads.Clear();
                m_changes.Clear();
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
                Publish();
                rest = tail;
            }
            WriteDone(0, 0, 0, done);
        }

        private void Fail()
        {
            // Every SQLite failure goes out as error number 50000, class 16. SQL Server sends the
            // number and class of the specific error instead.
            WriteMessage(Error, 50000, 16, raw.sqlite3_errmsg(m_db).utf8_to_string());
            WriteDone(DoneError, 0, 0);
        }

        private bool Run(sqlite3_stmt statement, string text)
        {
            int count = raw.sqlite3_column_count(statement);
            var rows = new List<object[]>();
            for (int i = 1; i <= raw.sqlite3_bind_parameter_count(statement); i++)
            {
                object value;
                m_parameters.TryGetValue(raw.sqlite3_bind_parameter_name(statement, i).utf8_to_string(), out value);
                if (value is long || value is int || value is short || value is byte || value is bool)
                    raw.sqlite3_bind_int64(statement, i, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                else if (value is double || value is float)
                    raw.sqlite3_bind_double(statement, i, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                else if (value is byte[])
                    raw.sqlite3_bind_blob(statement, i, (byte[])value);
                else if (value != null)
                    raw.sqlite3_bind_text(statement, i, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            // Any statement that returns columns is subscribed, with the tables SQLite reports it
            // reads. SQL Server accepts only queries that meet its notification rules, such as
            // explicit column lists, and answers others with an invalid-subscription notification.
            if (m_notification != null && count > 0)
                lock (s_broker)
                    s_subscriptions.Add(new[] { m_database, m_notification[0], m_notification[1] }.Concat(m_reads).ToArray());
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
            Match change = Changes.Match(text);
            if (count > 0)
                WriteResult(Enumerable.Range(0, count).Select(i => raw.sqlite3_column_name(statement, i).utf8_to_string()).ToArray(),
                    Enumerable.Range(0, count).Select(i => Kind(raw.sqlite3_column_decltype(statement, i).utf8_to_string(), rows.Select(r => r[i]))).ToArray(), rows);
            else if (!m_fmtOnly && change.Success)
            {
                WriteDone(DoneMore | DoneCount, 0, raw.sqlite3_changes(m_db));
                string verb = change.Groups[1].Value.ToLowerInvariant();
                if (raw.sqlite3_changes(m_db) > 0)
                    m_pending.Add(new KeyValuePair<string, string[]>(verb == "replace" ? "update" : verb, m_changes.ToArray()));
            }
            else
                WriteDone(DoneMore, 0, 0);
            return true;
        }

        // Outside a transaction, the committed changes reach their subscriptions: one
        // query-notification message for each subscription on a changed table, once.
        private void Publish()
        {
            if (raw.sqlite3_get_autocommit(m_db) == 0)
                return;
            lock (s_broker)
            {
                foreach (var change in m_pending)
                foreach (var subscription in s_subscriptions.Where(x => x[0] == m_database && x.Skip(3).Intersect(change.Value, StringComparer.OrdinalIgnoreCase).Any()).ToList())
                {
                    s_subscriptions.Remove(subscription);
                    Queue<object[]> queue;
                    if (!s_queues.TryGetValue(subscription[2], out queue))
                        continue;
                    // The message's database_id is 5 whatever database the subscription is on. SQL
                    // Server puts the id of that database there.
                    queue.Enqueue(new object[]
                    {
                        QueryNotification, Guid.NewGuid(),
                        "<qn:QueryNotification xmlns:qn=\"" + QueryNotification + "\" id=\"" + s_subscriptions.Count + "\" type=\"change\" source=\"data\" info=\"" + change.Key
                            + "\" database_id=\"5\"><qn:Message>" + System.Security.SecurityElement.Escape(subscription[1]) + "</qn:Message></qn:QueryNotification>"
                    });
                }
                m_pending.Clear();
                Monitor.PulseAll(s_broker);
            }
        }

        // WAITFOR(RECEIVE TOP (1) ...): a message of the queue, or no row once the timeout (in
        // milliseconds, -1 without end) has passed or the client has sent something (an attention).
        private void ReceiveFromQueue(string queueName, int timeout)
        {
            var rows = new List<object[]>();
            var deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (s_broker)
            {
                Queue<object[]> queue;
                while (!(s_queues.TryGetValue(queueName, out queue) && queue.Count > 0) && (timeout < 0 || DateTime.UtcNow < deadline) && !m_stream.DataAvailable)
                    Monitor.Wait(s_broker, 100);
                if (queue != null && queue.Count > 0)
                    rows.Add(queue.Dequeue());
            }
            WriteResult(new[] { "message_type_name", "conversation_handle", "message_body" }, new[] { 's', 'g', 'x' }, rows);
        }

        // RETURNVALUE: an output parameter (a uniqueidentifier) of the remote procedure call.
        private void WriteReturnValue(string name, Guid value)
        {
            m_out.Write((byte)0xAC);
            m_out.Write((ushort)m_ordinals.IndexOf(name));
            m_out.Write(VarChar(name));
            m_out.Write(new byte[] { 1, 0, 0, 0, 0, 1, 0, 0x24, 16, 16 });
            m_out.Write(value.ToByteArray());
        }

        private void WriteResult(string[] names, char[] kinds, List<object[]> rows)
        {
            WriteColumns(names, kinds);
            foreach (var row in rows)
                WriteRow(row, kinds);
            WriteDone(m_fmtOnly ? DoneMore : (ushort)(DoneMore | DoneCount), SelectCommand, rows.Count);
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
                    case 't': m_out.Write(new byte[] { 0x68, 1 }); break;
                    case 'g': m_out.Write(new byte[] { 0x24, 16 }); break;
                    case 'x': m_out.Write(new byte[] { 0xF1, 0 }); break;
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
                byte[] bytes = row[i] == null ? null
                    : kinds[i] == 'i' ? BitConverter.GetBytes((long)row[i])
                    : kinds[i] == 'f' ? BitConverter.GetBytes(Convert.ToDouble(row[i], CultureInfo.InvariantCulture))
                    : kinds[i] == 't' ? new[] { (byte)((bool)row[i] ? 1 : 0) }
                    : kinds[i] == 'g' ? ((Guid)row[i]).ToByteArray()
                    : row[i] as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture));
                if ("iftg".IndexOf(kinds[i]) >= 0)
                {
                    m_out.Write((byte)(bytes == null ? 0 : bytes.Length));
                    if (bytes != null)
                        m_out.Write(bytes);
                    continue;
                }
                // Partially length-prefixed: the total length, then one chunk and a terminator.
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
            Publish();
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

        private void WriteDone(ushort status, ushort command, long rows, byte token = Done)
        {
            m_out.Write(token);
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
