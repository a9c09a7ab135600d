/*
 * Runs FLibSQL's commands and queries against a separately named database per test on the shared
 * TestSqlServer fixture. Commands return a row count or -1, and FLibSQLException is null after
 * success and holds the SqlException after failure, so the tests check both after each call.
 * Further cases cover rollback of a failing transaction, PRINT output, column types, scalars,
 * schema checks, connection probing and query logging.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // FLibSQL's jobs against the SQL Server stand-in (TDS in front of SQLite) through Mono's SqlClient.
    public class SqlTests : IClassFixture<TestSqlServer>
    {
        private readonly TestSqlServer m_server;
        /// <summary>
        /// One FLibSQL serves every test in the class, so each assert on FLibSQLException refers to
        /// the call just before it.
        /// </summary>
        private readonly FLibSQL m_sql = new FLibSQL(TestProvider.Create());

        public SqlTests(TestSqlServer server)
        {
            m_server = server;
        }

        private string Database(string name)
        {
            return m_server.ConnectionString(name);
        }

        [Fact]
        public void CommandsWithoutTransactionCreateAndInsert()
        {
            string db = Database("Plain");
            // CREATE TABLE affects no rows, so -1 here is success, as the null FLibSQLException
            // confirms.
            Assert.Equal(-1, m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT, Size INTEGER)", db, false));
            Assert.Null(m_sql.FLibSQLException);
            // Row counts add up across the batch: one from the first INSERT and two from the
            // multi-row second give 3.
            Assert.Equal(3, m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('C', 100); INSERT INTO Disks VALUES ('D', 200), ('E', 300);", db, false));
            Assert.Equal("3", m_sql.GetSqlStringValue("SELECT COUNT(*) FROM Disks", db));

            // FLibSQL.Statement writes SQL Server's T-SQL: dbo.<table>, GETDATE(), IF NOT EXISTS ... BEGIN ... END.
            m_sql.ExecuteCommand("CREATE TABLE Servers (Id DECIMAL, Active BIT, Checked DATETIME, Added DATETIME)", db, false);
            var insert = new FLibSQL.Statement(FLibSQL.Statement.Types.Insert, "Servers");
            insert.IfNotExists("Id", 1.5m);
            insert.AddColumn("Id", 1.5m);
            insert.AddColumn("Active", true);
            insert.AddColumn("Checked", new DateTime(2026, 12, 1, 8, 30, 0));
            // The text now() becomes GETDATE(), so Added takes the server's clock.
            insert.AddColumn("Added", "now()");
            Assert.Equal(1, m_sql.ExecuteCommand(insert.Get(), db, false));
            // Running the same statement again is skipped by IF NOT EXISTS because Id 1.5 is
            // present, so no row is affected and -1 returns.
            Assert.Equal(-1, m_sql.ExecuteCommand(insert.Get(), db, false));
            var update = new FLibSQL.Statement(FLibSQL.Statement.Types.Update, "Servers") { Where = "Id = 1.5" };
            update.AddColumn("Active", false);
            Assert.Equal(1, m_sql.ExecuteCommand(update.Get(), db, false));
            var select = new FLibSQL.Statement(FLibSQL.Statement.Types.Select, "Servers");
            select.AddColumn("Active");
            select.AddColumn("Checked");
            select.AddColumn("Added");
            DataRow row = m_sql.GetDataTable(select.Get(), db).Rows.Cast<DataRow>().Single();
            // Read back through SQLite, BIT comes out as 0L and DATETIME as the text 2026-12-01
            // 08:30:00.
            Assert.Equal(new object[] { 0L, "2026-12-01 08:30:00" }, row.ItemArray.Take(2));
            // Added is only compared with a one-minute window ending now, as its exact server time
            // is unknown.
            Assert.InRange(DateTime.Parse((string)row["Added"]), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void CommandsInATransactionCommitTogetherOrRollBack()
        {
            string db = Database("Transactions");
            m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT NOT NULL, Size INTEGER)", db, false);
            Assert.Equal(2, m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('C', 100); INSERT INTO Disks VALUES ('D', 200);", db));
            Assert.Null(m_sql.FLibSQLException);

            // The second insert breaks NOT NULL; inside the transaction the first insert is rolled
            // back too, so the count stays at 2.
            Assert.Equal(-1, m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('E', 300); INSERT INTO Disks VALUES (NULL, 400);", db, true));
            Assert.IsType<SqlException>(m_sql.FLibSQLException);
            Assert.Contains("NOT NULL", m_sql.FLibSQLException.Message);
            Assert.Equal("2", m_sql.GetSqlStringValue("SELECT COUNT(*) FROM Disks", db));

            // The same through the overload that returns the server's messages.
            Assert.Equal(-1, m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('E', 300); INSERT INTO Disks VALUES (NULL, 400);", db, 30, true, out string messages));
            Assert.IsType<SqlException>(m_sql.FLibSQLException);
            Assert.Equal("2", m_sql.GetSqlStringValue("SELECT COUNT(*) FROM Disks", db));
        }

        [Fact]
        public void PrintedTextComesBackInMessages()
        {
            string messages;
            // PRINT affects no rows, so -1 with a null FLibSQLException is success.
            Assert.Equal(-1, m_sql.ExecuteCommand("PRINT 'disk C: checked'; PRINT 'it''s done';", Database("Print"), 30, true, out messages));
            Assert.Null(m_sql.FLibSQLException);
            // Mono's SqlClient repeats the text of each info message in its Message.
            Assert.Equal(new[] { "disk C: checked", "it's done" }, messages.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Distinct());
        }

        [Fact]
        public void QueriesFillTypedTablesAndDataSets()
        {
            string db = Database("Tables");
            m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT, Size INTEGER, Usage REAL, Serial BLOB); INSERT INTO Disks VALUES ('C', 100, 0.5, x'0102'), ('D', NULL, 0.25, NULL);", db);

            DataTable table = m_sql.GetDataTable("SELECT Name, Size, Usage, Serial FROM Disks ORDER BY Name", db);
            Assert.Null(m_sql.FLibSQLException);
            // TEXT, INTEGER, REAL and BLOB arrive as string, long, double and byte[].
            Assert.Equal(new[] { typeof(string), typeof(long), typeof(double), typeof(byte[]) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { "C", 100L, 0.5, new byte[] { 1, 2 } }, table.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, table.Rows[1]["Size"]);

            // Joined tables give two columns of one name; the second is numbered as DataAdapter does.
            table = m_sql.GetDataTable("SELECT a.Name, b.Name FROM Disks a JOIN Disks b ON b.Size = a.Size", db);
            Assert.Null(m_sql.FLibSQLException);
            Assert.Equal(new[] { "Name", "Name1" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Only C joins itself; D's NULL Size never equals anything, so one row results.
            Assert.Equal(new object[] { "C", "C" }, table.Rows.Cast<DataRow>().Single().ItemArray);
            // An empty IN list matches no row.
            Assert.Empty(m_sql.GetDataTable("SELECT Name FROM Disks WHERE " + FLibSQL.InSelectStatement.Get("Name", new string[0]) + "ORDER BY Name", db).Rows);
            Assert.Null(m_sql.FLibSQLException);

            DataSet dataSet = m_sql.GetDataSet("SELECT Name, Size * 2 AS Twice FROM Disks WHERE Size IS NOT NULL", db);
            // Only C has a Size, so the single row gives 100 * 2 = 200 as a long.
            Assert.Equal(200L, dataSet.Tables[0].Rows.Cast<DataRow>().Single()["Twice"]);
        }

        [Fact]
        public void AScalarIsTheFirstValueOrTheFailureValue()
        {
            string db = Database("Scalar");
            m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT); INSERT INTO Disks VALUES ('C'), ('D');", db);
            Assert.Equal("C", m_sql.GetSqlStringValue("SELECT Name FROM Disks ORDER BY Name", db));
            // An unknown column makes the scalar fail: an empty string comes back and the error is
            // kept.
            Assert.Equal(string.Empty, m_sql.GetSqlStringValue("SELECT Missing FROM Disks", db));
            Assert.IsType<SqlException>(m_sql.FLibSQLException);
        }

        [Fact]
        public void QueriesAreCheckedAgainstTheSchema()
        {
            string db = Database("Schema");
            m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT)", db);
            // CheckSqlQuery returns null for a valid query and the SqlException, naming the
            // unknown column, for an invalid one.
            Assert.Null(m_sql.CheckSqlQuery("SELECT Name FROM Disks", db));
            var error = m_sql.CheckSqlQuery("SELECT Size FROM Disks", db);
            Assert.IsType<SqlException>(error);
            Assert.Contains("Size", error.Message);
        }

        [Fact]
        public void TheConnectionIsAvailable()
        {
            string message;
            Assert.True(FLibSQL.IsSQLConnectionAvailable(Database("Available"), out message));
            Assert.Null(message);
        }

        [Fact]
        public void ExecutedQueriesAreLogged()
        {
            var provider = TestProvider.Create();
            var sql = new FLibSQL(provider) { LogSqlQueries = true };
            sql.ExecuteCommand("CREATE TABLE LoggedDisks (Name TEXT)", Database("Logged"));
            // With LogSqlQueries on, the executed text appears in the provider's log file.
            Assert.Contains("CREATE TABLE LoggedDisks (Name TEXT)", File.ReadAllText(provider.Logging.Logfile));
        }
    }
}
