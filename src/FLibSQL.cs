/*
 * Runs SQL Server commands and queries through SqlClient, and builds SQL text from values. Each
 * public database method opens its own connection from the given connection string and clears
 * FLibSQLException. Any failure is caught into that field and logged through the provider, and the
 * method returns a fallback value instead of throwing: a null exception, -1, an empty table or an
 * empty string. The overloads without a timeout forward SQLTimeoutSeconds, and LogSqlQueries adds
 * an information log entry with the query text. InSelectStatement and Statement only assemble
 * plain SQL text, which can then be passed to ExecuteCommand or GetDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace FuncLib
{
    public sealed class FLibSQL
    {
        /// <summary>
        /// Every catch block logs through this provider, so the constructor's argument must not be
        /// null for failures to be reported instead of thrown.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        public bool LogSqlQueries { get; set; }

        /// <summary>
        /// Seconds given to SqlCommand.CommandTimeout by every overload that takes no timeout; as
        /// with CommandTimeout itself, 0 means no limit.
        /// </summary>
        public int SQLTimeoutSeconds { get; set; }

        /// <summary>
        /// Holds the exception of the most recent failed call on this instance; each database
        /// method clears it first, so null after a call means that call succeeded.
        /// </summary>
        public Exception FLibSQLException;

        public FLibSQL(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
            LogSqlQueries = false;
            this.SQLTimeoutSeconds = 30; // Default value
        }

        /// <summary>
        /// This method checks the Sql query and the database schema to returns the exact column
        /// response to what is declared in the Sql query itself
        /// </summary>
        /// <param name="SQLQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <returns>Exception if thrown</returns>
        public Exception CheckSqlQuery(string SQLQuery, string SqlConnectionString)
        {
            // The handle identifies this method in the log entries written below.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;

            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    using (var cmd = new SqlCommand(SQLQuery, sqlConnection))
                    {
                        sqlConnection.Open();
                        // SchemaOnly has the server return column metadata without producing rows,
                        // so a syntax error or an unknown column surfaces here as an exception;
                        // CloseConnection closes the connection once the reader closes.
                        cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.CloseConnection);
                    }
                }

                // Success is reported as null; on failure the returned exception is the same
                // object stored in FLibSQLException.
                return null;

            }
            catch (Exception ex)
            {
                this.FLibSQLException = ex;
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return ex;
            }
        }

        /// <summary>
        /// Escapes any string which might contain quotes
        /// Example, some text which has ' in the text in which case we need to either use ''
        /// Instead of ' or we can use '+char(39)+' for the same purpose for character value 39
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string EscapeQuotes(string strValue)
        {
            // Null and empty input both give an empty string, so the result is never null.
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = string.Empty;
            }

            // Each single quote becomes two, e.g. O'Brien becomes O''Brien, which SQL Server reads
            // as one quote inside a literal; the caller still adds the surrounding quotes.
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// The three short overloads fill in SQLTimeoutSeconds and/or UseTransaction = true and
        /// forward to the four-argument version.
        /// </summary>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString)
        {
            return ExecuteCommand(SqlCmd, SqlConnectionString, this.SQLTimeoutSeconds, true);
        }

        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout)
        {
            return ExecuteCommand(SqlCmd, SqlConnectionString, SqlTimeout, true);
        }

        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, bool UseTransaction)
        {
            return ExecuteCommand(SqlCmd, SqlConnectionString, this.SQLTimeoutSeconds, UseTransaction);
        }

        /// <summary>
        /// Returns ExecuteNonQuery's count of affected rows, or -1 when a step fails;
        /// ExecuteNonQuery also returns -1 for statements that report no count, so FLibSQLException
        /// is what tells the two cases apart.
        /// </summary>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout, bool UseTransaction)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;
            // Stays -1 if opening the connection or running the statement throws.
            int cmdOutcome = -1;

            if (UseTransaction)
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    try
                    {
                        sqlConnection.Open();
                        // The transaction begins only after Open has succeeded, so the inner catch
                        // always has a transaction to roll back.
                        SqlTransaction transaction = sqlConnection.BeginTransaction();

                        try
                        {
                            using (var cmd = new SqlCommand(SqlCmd, sqlConnection, transaction))
                            {
                                cmd.CommandTimeout = SqlTimeout;
                                cmdOutcome = cmd.ExecuteNonQuery();
                                // cmdOutcome is already set when Commit runs, so a failing Commit
                                // still returns the row count, with the failure in
                                // FLibSQLException.
                                transaction.Commit();
                            }
                        }
                        catch (Exception commandRelatedException)
                        {
                            this.FLibSQLException = commandRelatedException;
                            // Rolls back the whole batch, including any statements in it that ran
                            // before the failing one; if Rollback itself throws, the outer catch
                            // replaces FLibSQLException with that exception.
                            transaction.Rollback();
                            m_flibProvider.Logging.LogEvent(methodHandle, commandRelatedException.Message, commandRelatedException.StackTrace, FLibErrorLevels.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached when Open or BeginTransaction fails, or when Rollback throws.
                        this.FLibSQLException = ex;
                        m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                    }
                }
            }
            else
            {
                try
                {
                    using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                    {
                        using (var cmd = new SqlCommand(SqlCmd, sqlConnection))
                        {
                            // Without a transaction each statement commits on its own, so a
                            // failure partway through a batch leaves the earlier statements'
                            // changes in place.
                            sqlConnection.Open();
                            cmd.CommandTimeout = SqlTimeout;
                            cmdOutcome = cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.FLibSQLException = ex;
                    m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                }
            }

            // The query is logged after the outcome is known, whether or not it failed.
            if (this.LogSqlQueries)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, SqlCmd, FLibErrorLevels.Information);
            }

            return cmdOutcome;
        }

        /// <summary>
        /// Works like the four-argument overload, but also hands back through Messages the
        /// informational messages the server sent, such as PRINT output, or null when there were
        /// none.
        /// </summary>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout, bool UseTransaction, out string Messages)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;
            int cmdOutcome = -1;
            // Cleared first so that messages left from an earlier call on this instance are not
            // returned again.
            m_Messages = null;

            if (UseTransaction)
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    try
                    {
                        sqlConnection.Open();
                        // Removing the handler before adding it leaves exactly one subscription,
                        // so each message is appended once.
                        sqlConnection.InfoMessage -= SqlConnection_InfoMessage;
                        sqlConnection.InfoMessage += SqlConnection_InfoMessage;
                        // With this flag off, only informational messages arrive as InfoMessage
                        // events; an error throws, and the transaction is rolled back below.
                        sqlConnection.FireInfoMessageEventOnUserErrors = false;

                        SqlTransaction transaction = sqlConnection.BeginTransaction();

                        try
                        {
                            using (var cmd = new SqlCommand(SqlCmd, sqlConnection, transaction))
                            {
                                cmd.CommandTimeout = SqlTimeout;
                                cmdOutcome = cmd.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                        catch (Exception commandRelatedException)
                        {
                            this.FLibSQLException = commandRelatedException;
                            transaction.Rollback();
                            m_flibProvider.Logging.LogEvent(methodHandle, commandRelatedException.Message, commandRelatedException.StackTrace, FLibErrorLevels.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.FLibSQLException = ex;
                        m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                    }
                }
            }
            else
            {
                // Without a transaction the handler collects the messages on this connection too.
                try
                {
                    using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                    {
                        // Here the handler is attached before Open, while the transaction branch
                        // attaches it after Open.
                        sqlConnection.InfoMessage += SqlConnection_InfoMessage;
                        using (var cmd = new SqlCommand(SqlCmd, sqlConnection))
                        {
                            sqlConnection.Open();
                            cmd.CommandTimeout = SqlTimeout;
                            cmdOutcome = cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.FLibSQLException = ex;
                    m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                }
            }

            if (this.LogSqlQueries)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, SqlCmd, FLibErrorLevels.Information);
            }

            // Copied out after the connection is disposed, when all of this call's messages have
            // been appended.
            Messages = m_Messages;
            return cmdOutcome;
        }

        /// <summary>
        /// Per instance, so overlapping calls on one FLibSQL object append into the same text.
        /// </summary>
        private volatile string m_Messages;
        /// <summary>
        /// Appends each message on its own line: after PRINT 'a' and PRINT 'b', the field holds a,
        /// a line break, then b.
        /// </summary>
        void SqlConnection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            if (string.IsNullOrEmpty(m_Messages))
            {
                m_Messages = e.Message;
            }
            else
            {
                m_Messages += Environment.NewLine + e.Message;
            }
        }

        /// <summary>
        /// Returns true with a null ErrorMessage when Open succeeds, or false with the exception's
        /// message; a malformed connection string already fails at the assignment and is reported
        /// the same way.
        /// </summary>
        public static bool IsSQLConnectionAvailable(string SqlConnectionString, out string ErrorMessage)
        {
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = SqlConnectionString;
                conn.Open();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
            finally
            {
                // Runs on both paths, including after the return in the catch, and closes only a
                // connection that Open actually opened.
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }

            ErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Get SQL Dataset
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <returns></returns>
        public DataSet GetDataSet(string SqlQuery, string SqlConnectionString)
        {
            return GetDataSet(SqlQuery, SqlConnectionString, this.SQLTimeoutSeconds);
        }

        /// <summary>
        /// Get SQL Dataset Table
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <param name="SqlTimeout"></param>
        /// <returns></returns>
        public DataSet GetDataSet(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            // Wraps GetDataTable's result as the only table of a new DataSet.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;
            DataSet ds = new DataSet();

            try
            {
                // GetDataTable catches its own errors and then returns an empty table, so on
                // failure the DataSet still holds one table with no columns, and GetDataTable has
                // already set FLibSQLException.
                DataTable dt = GetDataTable(SqlQuery, SqlConnectionString, SqlTimeout);

                if (dt != null)
                {
                    ds.Tables.Add(dt);
                    ds.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                this.FLibSQLException = ex;
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }
            finally
            {
                // With LogSqlQueries on, the query is logged here a second time, after
                // GetDataTable logged it before running.
                if (this.LogSqlQueries)
                {
                    m_flibProvider.Logging.LogEvent(methodHandle, SqlQuery, FLibErrorLevels.Information);
                }
            }

            return ds;
        }

        /// <summary>
        /// Get SQL Dataset Table
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string SqlQuery, string SqlConnectionString)
        {
            return GetDataTable(SqlQuery, SqlConnectionString, this.SQLTimeoutSeconds);
        }

        /// <summary>
        /// Get SQL Dataset Table
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <param name="SqlTimeout"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            // Reads the query's first result set into a new DataTable; further result sets in the
            // batch are not read.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;
            // Returned unchanged, with no columns or rows, if opening or reading throws.
            DataTable dt = new DataTable();

            try
            {
                // Logged before the query runs, unlike the other methods, which log afterward.
                if (this.LogSqlQueries)
                {
                    m_flibProvider.Logging.LogEvent(methodHandle, SqlQuery, FLibErrorLevels.Information);
                }

                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    sqlConnection.Open();
                    IDataReader dataReader = new SqlCommand(SqlQuery, sqlConnection) { CommandTimeout = SqlTimeout }.ExecuteReader();
                    dt = GetDataTableFromDataReader(dataReader);
                }
            }
            catch (Exception ex)
            {
                this.FLibSQLException = ex;
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }

            return dt;
        }

        /// <summary>
        /// Builds columns from the reader's schema table, then loads every row, copying values by
        /// position.
        /// </summary>
        private DataTable GetDataTableFromDataReader(IDataReader dataReader)
        {
            // One schema row per result column, in column order; the copy loop below relies on
            // that order when it uses the same index for reader and table.
            DataTable schemaTable = dataReader.GetSchemaTable();
            DataTable resultTable = new DataTable();

            foreach (DataRow dataRow in schemaTable.Rows)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = dataRow["ColumnName"].ToString();
                // A name that an earlier column has, as two joined tables give, is numbered as
                // DataAdapter.Fill does: Name, Name1, Name2, ...
                for (int n = 1; resultTable.Columns.Contains(dataColumn.ColumnName); n++)
                {
                    dataColumn.ColumnName = dataRow["ColumnName"].ToString() + n;
                }
                // The DataType entry holds the column's CLR type; its full name, such as
                // System.Int32, is resolved back to the type here.
                dataColumn.DataType = Type.GetType(dataRow["DataType"].ToString());
                dataColumn.ReadOnly = false;
                dataColumn.AutoIncrement = (bool)dataRow["IsAutoIncrement"];
                // A Unique column gets a constraint, which the table checks again when EndLoadData
                // turns constraints back on.
                dataColumn.Unique = (bool)dataRow["IsUnique"];
                resultTable.Columns.Add(dataColumn);
            }

            // BeginLoadData turns off notifications, index upkeep and constraint checks while rows
            // are filled.
            resultTable.BeginLoadData();

            while (dataReader.Read())
            {
                DataRow dataRow = resultTable.NewRow();
                // The row is added before its fields are set; DBNull values from the reader are
                // stored as they are.
                resultTable.Rows.Add(dataRow);

                for (int i = 0; i < resultTable.Columns.Count; i++)
                {
                    dataRow[i] = dataReader[i];
                }
            }

            resultTable.EndLoadData();
            // Marks the loaded rows Unchanged, so GetChanges later reports only edits made
            // afterward.
            resultTable.AcceptChanges();

            return resultTable;
        }

        /// <summary>
        /// Get a string value of the SQL Query
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <returns></returns>
        public string GetSqlStringValue(string SqlQuery, string SqlConnectionString)
        {
            return GetSqlStringValue(SqlQuery, SqlConnectionString, this.SQLTimeoutSeconds);
        }

        /// <summary>
        /// Get a string value of the SQL Query
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="SqlConnectionString"></param>
        /// <returns></returns>
        public string GetSqlStringValue(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            this.FLibSQLException = null;
            string resultString = string.Empty;

            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    using (var sqlCommand = new SqlCommand(SqlQuery, sqlConnection))
                    {
                        sqlCommand.CommandTimeout = SqlTimeout;
                        sqlConnection.Open();
                        // ExecuteScalar gives the first column of the first row, null when there
                        // is no row, and DBNull for a NULL value, whose ToString is empty; so no
                        // row, NULL and a failure all return an empty string.
                        object resultValue = sqlCommand.ExecuteScalar();

                        if (resultValue != null)
                        {
                            resultString = resultValue.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.FLibSQLException = ex;
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }
            finally
            {
                if (this.LogSqlQueries)
                {
                    m_flibProvider.Logging.LogEvent(methodHandle, SqlQuery, FLibErrorLevels.Information);
                }
            }

            return resultString;
        }

        /// <summary>
        /// Returns the SqlCommand as a text sql command string such as
        ///
        /// exec dbo.StoredProcedure a = 1, b = 2
        /// The above sample is to test the stored procedure
        ///
        /// ************ This method is being used to log SQL queries ************
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <returns></returns>
        public static string SqlCommandToString(SqlCommand sqlCommand)
        {
            // Only stored-procedure commands are rendered; for any other CommandType the result is
            // an empty string.
            string returnValue = string.Empty;

            if (sqlCommand.CommandType == CommandType.StoredProcedure)
            {
                // For dbo.P with input parameters @a = 1 and @b = 2, the result is " exec dbo.P @a
                // = 1, @b = 2", leading space included.
                returnValue = returnValue + " exec " + sqlCommand.CommandText;
                foreach (SqlParameter param in sqlCommand.Parameters)
                {
                    // Only the Output direction is written with OUTPUT; InputOutput and
                    // ReturnValue parameters take the assignment form below.
                    if (param.Direction == ParameterDirection.Output)
                    {
                        returnValue = returnValue + " " + param.ParameterName + " OUTPUT" + " /*" + param.ParameterName + "*/";
                    }
                    else
                    {
                        // Values are written unquoted, as their ToString text; a null Value leaves
                        // nothing after the equals sign.
                        returnValue = returnValue + " " + param.ParameterName + " = " + param.Value?.ToString() + ",";
                    }
                }

                // Trim comma at the end of the line
                returnValue = returnValue.TrimEnd(',');
            }

            return returnValue;
        }

        /// <summary>
        /// Builds a SQL IN condition from string values, writing one quoted value per line.
        /// </summary>
        public class InSelectStatement
        {
            public static string Get(string columnName, HashSet<string> hashSet)
            {
                // The set is copied in its enumeration order, which HashSet does not define.
                return Get(columnName, hashSet.ToArray());
            }

            public static string Get(string columnName, List<string> list)
            {
                return Get(columnName, list.ToArray());
            }

            public static string Get(string columnName, string[] values)
            {
                if (values == null || values.Length == 0)
                {
                    // With no values, the condition IN (NULL) matches no row; as below, a
                    // trailing comment ends the line.
                    return columnName + " IN (NULL) -- no rows for statement " + columnName + Environment.NewLine;
                }

                StringBuilder stringBuilder = new StringBuilder();
                // The header ends in a line comment, so the values have to start on the next line,
                // as AppendLine places them.
                stringBuilder.AppendLine(columnName + " in ( -- list of values. Ensure no duplicates in list)");

                for (int i = 0; i < values.Length; i++)
                {
                    // Null elements become the empty literal ''. For example, Get("Code", {"A",
                    // "O'B"}) writes 'A', on one line and 'O''B' on the next, then the closing
                    // line.
                    string escapedValue = (values[i] ?? string.Empty).Replace("'", "''");

                    if (i < values.Length - 1)
                    {
                        stringBuilder.AppendLine("'" + escapedValue + "',");
                    }
                    else
                    {
                        stringBuilder.AppendLine("'" + escapedValue + "'");
                    }
                }

                // The text ends with a line break after a comment, so anything appended to it
                // starts on a fresh line.
                stringBuilder.AppendLine(") -- end of in statement for statement " + columnName);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Collects columns with values and renders them as one INSERT, SELECT or UPDATE against
        /// dbo. plus the table name, with optional WHERE and ORDER BY text and, for inserts, an IF
        /// NOT EXISTS guard.
        /// </summary>
        public class Statement
        {
            private readonly List<Column> m_columnList;
            private readonly FLibProvider m_flibProvider;

            private readonly string m_tableName;
            private readonly Types m_type;
            /// <summary>
            /// Set only by IfNotExists; Get places it before an insert and closes it with END.
            /// </summary>
            private string m_IfNotExists;

            /// <summary>
            /// Where clause
            /// </summary>
            public string Where { get; set; }

            /// <summary>
            /// Order by clause
            /// </summary>
            public string OrderBy { get; set; }

            /// <summary>
            /// Determines whether to log the SQL query
            /// </summary>
            public bool LogSqlQueries { get; set; }

            /// <summary>
            /// Method to add this Insert statement if the record does not already exist
            ///
            /// IF NOT EXISTS (SELECT <column> FROM <table> WHERE <column> = <value>)
            /// BEGIN
            /// </summary>
            public void IfNotExists(string column, object value)
            {
                // The column is used as given, without bracket removal, and the table without the
                // dbo. prefix; IfNotExists("IsDeleted", false) on table Items gives IF NOT EXISTS
                // (SELECT IsDeleted FROM Items WHERE IsDeleted = 0), then BEGIN on the next line.
                m_IfNotExists = "IF NOT EXISTS (SELECT " + column + " FROM " + m_tableName + " WHERE " + column + " = " + GetValue(value) + ")" + Environment.NewLine + "BEGIN";
            }

            /// <summary>
            ///
            /// </summary>
            /// <param name="funcLibProvider"></param>
            /// <param name="type"></param>
            /// <param name="TableName"></param>
            public Statement(FLibProvider funcLibProvider, Types type, string TableName)
            {
                m_flibProvider = funcLibProvider;
                m_type = type;
                m_columnList = new List<Column>();
                // Outer brackets are stripped so that Get can prefix dbo. directly.
                m_tableName = RemoveSquareBrackets(TableName);
            }

            /// <summary>
            ///
            /// </summary>
            /// <param name="type"></param>
            /// <param name="TableName"></param>
            public Statement(Types type, string TableName)
            {
                // Without a provider, Get skips logging even when LogSqlQueries is on.
                m_type = type;
                m_columnList = new List<Column>();
                m_tableName = RemoveSquareBrackets(TableName);
            }

            /// <summary>
            /// Returns the live list; because Column is a struct, an entry is changed by assigning
            /// a new Column at its index.
            /// </summary>
            public List<Column> ColumnList
            {
                get
                {
                    return m_columnList;
                }
            }

            public void AddColumn(string Name)
            {
                // A column without a value suits a Select; in an Insert or Update it renders as
                // NULL.
                AddColumn(Name, null);
            }

            public void AddColumn(string Name, object Value)
            {
                // Brackets are stripped because Get writes [Name] itself.
                Column Col = new Column
                {
                    Name = RemoveSquareBrackets(Name),
                    Value = Value
                };

                m_columnList.Add(Col);
            }

            /// <summary>
            /// This method will create a SQL version of the columns and values in the statement
            /// For example
            /// Isactive = true, itemId = 5, ItemDescription = 'Blah', ItemDate = '2019-12-12', Active = True
            /// </summary>
            /// <returns></returns>
            public string GetColumnsAndValues()
            {
                // Columns Active = true and Note = null give Active = 1, a comma and line break,
                // then Note = NULL; names carry no brackets here, and an empty list gives an empty
                // string.
                StringBuilder stringBuilder = new StringBuilder();

                for (int i = 0; i < m_columnList.Count; i++)
                {
                    Column Col = m_columnList[i];

                    if (i < m_columnList.Count - 1)
                    {
                        // GetValue has already quoted and escaped the value, as Get writes it.
                        stringBuilder.Append(Col.Name + " = " + GetValue(Col.Value) + ", " + Environment.NewLine);
                    }
                    else
                    {
                        stringBuilder.Append(Col.Name + " = " + GetValue(Col.Value));
                    }
                }

                return stringBuilder.ToString();
            }

            /// <summary>
            /// get the complete SQL Statement
            /// </summary>
            /// <returns></returns>
            public string Get()
            {
                RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

                // With no columns, Get returns null whatever the type, Where, OrderBy or
                // IfNotExists settings.
                if (m_columnList.Count == 0)
                {
                    return null;
                }

                StringBuilder stringBuilder = new StringBuilder();

                switch (m_type)
                {
                    case Types.Insert:

                        if (!string.IsNullOrEmpty(m_IfNotExists))
                        {
                            stringBuilder.AppendLine(m_IfNotExists);
                            // A line holding a tab separates the guard from the INSERT.
                            stringBuilder.AppendLine("	");
                        }

                        stringBuilder.AppendLine(" INSERT INTO ");
                        stringBuilder.AppendLine(" dbo." + m_tableName + " ");

                        string columnNames = string.Empty;
                        string columnValues = string.Empty;

                        // Names and values are built side by side, so the nth value lines up with
                        // the nth column: columns A = true and B = null give [A], [B] and 1, NULL.
                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];

                            if (i < m_columnList.Count - 1)
                            {
                                columnNames = columnNames + "[" + column.Name + "]" + Environment.NewLine + ", ";
                                columnValues = columnValues + GetValue(column.Value) + "," + Environment.NewLine;
                            }
                            else
                            {
                                columnNames = columnNames + "[" + column.Name + "]" + Environment.NewLine;
                                columnValues = columnValues + GetValue(column.Value) + Environment.NewLine;
                            }
                        }

                        stringBuilder.AppendLine(" (");
                        stringBuilder.Append(columnNames);
                        stringBuilder.AppendLine(" )");
                        stringBuilder.AppendLine(" VALUES ");
                        stringBuilder.AppendLine(" (");
                        stringBuilder.Append(columnValues);
                        stringBuilder.AppendLine(" )");
                        break;

                    case Types.Select:

                        stringBuilder = new StringBuilder();

                        // Values are ignored; for columns A and B the text is SELECT [A], then "
                        // , [B]", then FROM dbo.T and an empty line.
                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];

                            if (i == 0)
                            {
                                stringBuilder.Append("SELECT [" + column.Name + "]" + Environment.NewLine);
                            }
                            else
                            {
                                stringBuilder.Append("     , [" + column.Name + "]" + Environment.NewLine);
                            }

                            // After each column but the last, a space is appended, which indents
                            // the next line; after the last comes FROM, which joins the table name
                            // appended below.
                            stringBuilder.Append(i < m_columnList.Count - 1 ? " " : "FROM");
                        }

                        stringBuilder.AppendLine(" dbo." + m_tableName + Environment.NewLine);
                        break;

                    case Types.Update:

                        stringBuilder = new StringBuilder();
                        // All assignments stay on one line after SET, and the Where text follows
                        // on that same line; without Where, the UPDATE applies to every row.
                        stringBuilder.AppendLine(" UPDATE dbo." + m_tableName + " SET ");

                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];

                            if (i == 0)
                            {
                                stringBuilder.Append(" [" + column.Name + "] = " + GetValue(column.Value));
                            }
                            else
                            {
                                stringBuilder.Append(" , [" + column.Name + "] = " + GetValue(column.Value));
                            }

                            stringBuilder.Append(i < m_columnList.Count - 1 ? " " : "");
                        }

                        break;
                }

                // Where and OrderBy are appended for every type, inserts included. The property is
                // rewritten in place with its keyword, e.g. Id = 5 becomes " WHERE Id = 5", so a
                // second Get finds the keyword present and produces the same text.
                if (FLibValidation.IsString(this.Where))
                {
                    if (!this.Where.TrimStart().ToUpper().StartsWith("WHERE"))
                    {
                        this.Where = " WHERE " + this.Where;
                    }
                    else
                    {
                        // Only a leading all-lowercase "where" is upper-cased; the same word
                        // further on, as inside a literal, stays as it is.
                        this.Where = Regex.Replace(this.Where, @"^(\s*)where", "$1WHERE");
                    }

                    stringBuilder.AppendLine(this.Where);
                }

                if (FLibValidation.IsString(this.OrderBy))
                {
                    if (!this.OrderBy.TrimStart().ToUpper().StartsWith("ORDER BY"))
                    {
                        this.OrderBy = " ORDER BY " + this.OrderBy;
                    }
                    else
                    {
                        // Matches only a leading lowercase order by with one space; other
                        // spellings that passed the case-insensitive test above are kept as
                        // written.
                        this.OrderBy = Regex.Replace(this.OrderBy, @"^(\s*)order by", "$1ORDER BY");
                    }

                    stringBuilder.AppendLine(this.OrderBy);
                }

                if (m_type == Types.Insert && !string.IsNullOrEmpty(m_IfNotExists))
                {
                    // END closes the guard's BEGIN and comes after any WHERE or ORDER BY text.
                    stringBuilder.AppendLine("END");
                }

                if (m_flibProvider != null && this.LogSqlQueries)
                {
                    m_flibProvider.Logging.LogEvent(methodHandle, stringBuilder.ToString(), FLibErrorLevels.Information);
                }

                return stringBuilder.ToString();
            }

            /// <summary>
            /// Turns a CLR value into SQL literal text; the checks run in order, so a DateTime
            /// never reaches the NOW() test.
            /// </summary>
            public static string GetValue(object Value)
            {
                if (Value == null)
                {
                    return "NULL";
                }

                // DateTime.MinValue, the default of an unset DateTime, is written as NULL.
                if (Value is DateTime)
                {
                    if ((DateTime)Value != DateTime.MinValue)
                    {
                        return "'" + FLibConverter.DateTimeToSQLDateTime((DateTime)Value) + "'";
                    }
                    else
                    {
                        return "NULL";
                    }
                }
                else if (Value.ToString().ToUpper() == "NOW()")
                {
                    // Any value whose text is NOW() in any letter case, such as the string now(),
                    // becomes the unquoted server function GETDATE().
                    return "GETDATE()";
                }
                else if (Value is bool)
                {
                    // Booleans become the unquoted bit literals 1 and 0.
                    return (bool)Value ? "1" : "0";
                }
                else if (Value is decimal)
                {
                    // decimal's ToString follows the current culture, so 12,50 under a
                    // comma-decimal culture is written as '12.50'; the value is sent quoted.
                    return "'" + Value.ToString().Replace(",", ".") + "'";
                }
                else
                {
                    // other types
                    return "'" + FLibHelper.EscapeQuotes(Value.ToString()) + "'";
                }
            }

            /// <summary>
            /// Removes at most one [ at the start and one ] at the end: [Orders] gives Orders,
            /// [dbo].[T] gives dbo].[T, and a lone [ or ] stays because of the length checks.
            /// </summary>
            public static string RemoveSquareBrackets(string Value)
            {
                if (!FLibValidation.IsString(Value))
                {
                    return Value;
                }

                // Remove [ at start
                if (Value.StartsWith("[") && Value.Length > 1)
                {
                    Value = Value.Substring(1);
                }

                // Remove ] at end
                if (Value.EndsWith("]") && Value.Length > 1)
                {
                    Value = Value.Substring(0, Value.Length - 1);
                }

                return Value;
            }

            public enum Types { Insert, Select, Update }

            /// <summary>
            /// A value type, so reading an entry from ColumnList yields a copy.
            /// </summary>
            public struct Column
            {
                public string Name;
                public object Value;
            }
        }
    }
}
