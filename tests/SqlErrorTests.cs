/*
 * Checks that, when the connection cannot open, FLibSQL's jobs return their failure values instead
 * of throwing and keep the caught error in FLibSQLException.
 */
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // A closed port on this machine shows the failure values of a connection that cannot open.
    public class SqlErrorTests
    {
        /// <summary>
        /// Port 1 on the loopback address refuses the connection, and the 3-second connect timeout
        /// bounds each wait.
        /// </summary>
        private const string Closed = "Server=127.0.0.1,1;Database=FuncLib;User Id=funclib;Password=funclib;Connect Timeout=3";

        [Fact]
        public void JobsReturnTheirFailureValuesAndKeepTheError()
        {
            var sql = new FLibSQL(TestProvider.Create()) { LogSqlQueries = true };

            Assert.Equal(-1, sql.ExecuteCommand("DELETE FROM Disks", Closed));
            Assert.NotNull(sql.FLibSQLException);
            Assert.Equal(-1, sql.ExecuteCommand("DELETE FROM Disks", Closed, false));
            Assert.NotNull(sql.FLibSQLException);
            Assert.Equal(-1, sql.ExecuteCommand("DELETE FROM Disks", Closed, 5, true, out string messages));
            // The messages out-parameter stays null when the connection never opens.
            Assert.Null(messages);
            Assert.NotNull(sql.FLibSQLException);

            var table = sql.GetDataTable("SELECT * FROM Disks", Closed);
            // A failed query gives a DataTable without columns, while GetDataSet still returns one
            // table with no rows.
            Assert.Empty(table.Columns);
            Assert.NotNull(sql.FLibSQLException);

            var dataSet = sql.GetDataSet("SELECT * FROM Disks", Closed);
            Assert.Single(dataSet.Tables);
            Assert.Empty(dataSet.Tables[0].Rows);
            Assert.NotNull(sql.FLibSQLException);

            // The connection probe reports failure through its return value and fills the message.
            Assert.False(FLibSQL.IsSQLConnectionAvailable(Closed, out string message));
            Assert.False(string.IsNullOrEmpty(message));
        }
    }
}
