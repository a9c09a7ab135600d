/*
 * Checks the exact T-SQL text FLibSQL builds without a database: IN lists, Statement output for
 * Insert, Select and Update, single-value literals, bracket stripping, SqlCommand rendering and
 * quote escaping. Expectations use Environment.NewLine, as the generated text does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class SqlTextTests
    {
        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void InListsQuoteEachValue()
        {
            // Each value is quoted with its single quotes doubled, O'Neil becoming 'O''Neil', and
            // null becomes the empty literal ''.
            Assert.Equal("Name in ( -- list of values. Ensure no duplicates in list)" + NL + "'O''Neil'," + NL + "''" + NL + ") -- end of in statement for statement Name" + NL,
                FLibSQL.InSelectStatement.Get("Name", new[] { "O'Neil", null }));
            // Array, List and HashSet inputs give the same text for the same value.
            Assert.Equal(FLibSQL.InSelectStatement.Get("Id", new[] { "1" }), FLibSQL.InSelectStatement.Get("Id", new List<string> { "1" }));
            Assert.Equal(FLibSQL.InSelectStatement.Get("Id", new[] { "1" }), FLibSQL.InSelectStatement.Get("Id", new HashSet<string> { "1" }));
            Assert.StartsWith("Id IN (NULL)", FLibSQL.InSelectStatement.Get("Id", new string[0]));
        }

        [Fact]
        public void StatementsAreBuiltForEachType()
        {
            var insert = new FLibSQL.Statement(FLibSQL.Statement.Types.Insert, "[Disks]");
            insert.AddColumn("[Size]", 5.5m);
            insert.AddColumn("Active", true);
            insert.AddColumn("Removed");
            insert.IfNotExists("Size", 5.5m);
            // Traced: the table loses its brackets and gains dbo., each column is bracketed
            // exactly once, 5.5m becomes '5.5', true becomes 1, a column without a value gives
            // NULL, and IfNotExists wraps the insert using the bare column name.
            Assert.Equal("IF NOT EXISTS (SELECT Size FROM Disks WHERE Size = '5.5')" + NL + "BEGIN" + NL + "\t" + NL +
                " INSERT INTO " + NL + " dbo.Disks " + NL + " (" + NL + "[Size]" + NL + ", [Active]" + NL + ", [Removed]" + NL + " )" + NL +
                " VALUES " + NL + " (" + NL + "'5.5'," + NL + "1," + NL + "NULL" + NL + " )" + NL + "END" + NL, insert.Get());

            var select = new FLibSQL.Statement(TestProvider.Create(), FLibSQL.Statement.Types.Select, "Disks") { Where = "Size > 1", OrderBy = "Size", LogSqlQueries = true };
            select.AddColumn("Name");
            select.AddColumn("Size");
            // Select puts each further column on its own line with a leading comma, and WHERE and
            // ORDER BY follow the FROM line.
            Assert.Equal("SELECT [Name]" + NL + "      , [Size]" + NL + "FROM dbo.Disks" + NL + NL + " WHERE Size > 1" + NL + " ORDER BY Size" + NL, select.Get());
            // Get can be called repeatedly with the same result.
            Assert.Equal(select.Get(), select.Get());
            // Only the leading keyword is upper-cased, not the same words inside the clause.
            var literal = new FLibSQL.Statement(FLibSQL.Statement.Types.Select, "Disks") { Where = "where Note = 'somewhere'", OrderBy = "order by CASE Note WHEN 'reorder by size' THEN 0 END" };
            literal.AddColumn("Note");
            Assert.EndsWith(NL + "WHERE Note = 'somewhere'" + NL + "ORDER BY CASE Note WHEN 'reorder by size' THEN 0 END" + NL, literal.Get());

            var update = new FLibSQL.Statement(FLibSQL.Statement.Types.Update, "Disks") { Where = "where Id = 1" };
            update.AddColumn("Checked", new DateTime(2021, 3, 5, 9, 7, 3));
            update.AddColumn("Changed", "now()");
            // DateTime values render as yyyy-MM-dd HH:mm:ss, e.g. '2021-03-05 09:07:03', and now()
            // as GETDATE().
            Assert.Equal(" UPDATE dbo.Disks SET " + NL + " [Checked] = '2021-03-05 09:07:03'  , [Changed] = GETDATE()WHERE Id = 1" + NL, update.Get());
            // GetColumnsAndValues gives the same assignments without brackets, separated by a
            // comma and a newline.
            Assert.Equal("Checked = '2021-03-05 09:07:03', " + NL + "Changed = GETDATE()", update.GetColumnsAndValues());

            // A Select with no columns yields null instead of text.
            Assert.Null(new FLibSQL.Statement(FLibSQL.Statement.Types.Select, "Disks").Get());
        }

        [Fact]
        public void ValuesBecomeSqlLiterals()
        {
            Assert.Equal("NULL", FLibSQL.Statement.GetValue(null));
            // DateTime.MinValue counts as no value and becomes NULL.
            Assert.Equal("NULL", FLibSQL.Statement.GetValue(DateTime.MinValue));
            Assert.Equal("0", FLibSQL.Statement.GetValue(false));
            // The now() match ignores case.
            Assert.Equal("GETDATE()", FLibSQL.Statement.GetValue("NOW()"));
            Assert.Equal("'2.25'", FLibSQL.Statement.GetValue(2.25m));
            // Only an outer pair of brackets is removed, so inner ones stay, and a lone [ is
            // returned unchanged.
            Assert.Equal("a].[b", FLibSQL.Statement.RemoveSquareBrackets("[a].[b]"));
            Assert.Equal("[", FLibSQL.Statement.RemoveSquareBrackets("["));
            Assert.Null(FLibSQL.Statement.RemoveSquareBrackets(null));
        }

        [Fact]
        public void CommandsAndQuotesBecomeText()
        {
            var command = new SqlCommand("dbo.AddDisk") { CommandType = CommandType.StoredProcedure };
            command.Parameters.AddWithValue("@Name", "C:");
            command.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output });
            command.Parameters.AddWithValue("@Size", 5);
            Assert.Equal(" exec dbo.AddDisk @Name = C:, @Id OUTPUT /*@Id*/ @Size = 5", FLibSQL.SqlCommandToString(command));
            // A plain text command renders as an empty string.
            Assert.Equal(string.Empty, FLibSQL.SqlCommandToString(new SqlCommand("SELECT 1")));

            var sql = new FLibSQL(TestProvider.Create());
            Assert.Equal("O''Neil", sql.EscapeQuotes("O'Neil"));
            Assert.Equal(string.Empty, sql.EscapeQuotes(null));
        }
    }
}
