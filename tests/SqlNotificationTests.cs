/*
 * Exercises FLibSQLNotification's loop, which hands each fresh result set to a callback until
 * stopped. The callback flattens the FUNCLIB table into Name=Size text and queues it in m_changes,
 * from which Next takes entries with a timeout. Each test creates Disks in a database of its own
 * name, starts the loop thread, and ends by checking that StopNotificationLoop or RunOnce lets the
 * thread finish within ten seconds. Covered are raising on change, RunOnce, Pause and Resume, and
 * retrying an unreachable server.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // FLibSQLNotification on Mono's SqlDependency against the SQL Server stand-in and its plain
    // Service Broker stand-in; the loop runs on its own thread, changes go through FLibSQL.
    public class SqlNotificationTests : IClassFixture<TestSqlServer>
    {
        private readonly TestSqlServer m_server;
        private readonly FLibSQL m_sql = new FLibSQL(TestProvider.Create());
        // The disk names of each DataSet the loop raised.
        private readonly BlockingCollection<string> m_changes = new BlockingCollection<string>();

        public SqlNotificationTests(TestSqlServer server)
        {
            m_server = server;
        }

        private FLibSQLNotification Watch(string database, out string connection, out Thread loop)
        {
            connection = m_server.ConnectionString(database);
            m_sql.ExecuteCommand("CREATE TABLE Disks (Name TEXT, Size INTEGER)", connection);
            var notification = new FLibSQLNotification(TestProvider.Create(), "127.0.0.1", connection, "SELECT Name, Size FROM dbo.Disks ORDER BY Name", CommandType.Text);
            // Rows become comma-joined Name=Size pairs, e.g. C0=1,C1=1, so the tests can match
            // them as text.
            loop = new Thread(() => notification.StartNotificationLoop(
                dataSet => m_changes.Add(string.Join(",", dataSet.Tables["FUNCLIB"].Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["Size"])))));
            return notification;
        }

        private string Next(int seconds = 10)
        {
            string change;
            // TryTake returns null after the wait runs out, so a missing event fails an assert
            // instead of hanging the test.
            return m_changes.TryTake(out change, seconds * 1000) ? change : null;
        }

        // The loop subscribes on its own thread: the first change is made again until it is seen,
        // then the events of the repeats are taken too.
        private string FirstChange(string connection, string name)
        {
            // Up to 20 inserts, each waited on for one second, give the subscription about 20
            // seconds to come up; each name gets the index, e.g. C0, C1.
            for (int i = 0; i < 20; i++)
            {
                m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('" + name + i + "', 1)", connection);
                string change = Next(1);
                if (change != null)
                {
                    // Draining with two-second waits discards the events of repeat inserts, so
                    // later takes see only the test's own change.
                    while (Next(2) != null)
                    {
                    }
                    return change;
                }
            }
            // Null means no event arrived in any of the 20 tries.
            return null;
        }

        [Fact]
        public void ChangesRaiseTheEventWithFreshData()
        {
            string connection;
            Thread loop;
            var notification = Watch("Notify", out connection, out loop);
            loop.Start();
            // C0 sorts first under ORDER BY Name, so the first event must start with C0=1.
            Assert.StartsWith("C0=1", FirstChange(connection, "C"));
            m_sql.ExecuteCommand("UPDATE Disks SET Size = 2", connection);
            // The update sets every row to 2, so the next event lists each inserted Cn row as
            // Cn=2.
            Assert.Matches("^(C\\d=2,?)+$", Next());
            notification.StopNotificationLoop();
            Assert.True(loop.Join(10000));
        }

        [Fact]
        public void RunOnceEndsAfterTheFirstChange()
        {
            string connection;
            Thread loop;
            var notification = Watch("RunOnce", out connection, out loop);
            notification.RunOnce = true;
            loop.Start();
            Assert.NotNull(FirstChange(connection, "D"));
            // With RunOnce the thread ends on its own after the first change, without
            // StopNotificationLoop.
            Assert.True(loop.Join(10000));
        }

        [Fact]
        public void NothingIsRaisedWhilePaused()
        {
            string connection;
            Thread loop;
            var notification = Watch("Pause", out connection, out loop);
            loop.Start();
            Assert.NotNull(FirstChange(connection, "E"));
            notification.Pause();
            // Past the loop's polling delay, so that the loop has seen the pause.
            Thread.Sleep(2500);
            m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('P', 1)", connection);
            Assert.Null(Next(3));

            notification.Resume();
            m_sql.ExecuteCommand("INSERT INTO Disks VALUES ('R', 1)", connection);
            // The R row may come in the first or a second event after resuming, so two takes are
            // joined before the check.
            Assert.Contains("R=1", Next() + Next(2));
            notification.StopNotificationLoop();
            Assert.True(loop.Join(10000));
        }

        [Fact]
        public void AnUnreachableServerIsRetriedUntilStopped()
        {
            var provider = TestProvider.Create();
            int warnings = 0;
            // Warnings logged by the loop count its failed connection attempts; two of them show
            // it retries instead of giving up.
            provider.Logging.Logged += (message, stacktrace, level) => { if (level == FLibErrorLevels.Warning) Interlocked.Increment(ref warnings); };
            var notification = new FLibSQLNotification(provider, "no-such-host.invalid", "Server=no-such-host.invalid;Database=x;User Id=u;Password=p", "SELECT 1", CommandType.Text)
            {
                DelayMilliseconds = 100
            };
            var loop = new Thread(() => notification.StartNotificationLoop(dataSet => m_changes.Add("unexpected")));
            loop.Start();
            // Polls for up to about ten seconds until the second warning.
            for (int i = 0; i < 100 && warnings < 2; i++)
                Thread.Sleep(100);
            Assert.True(warnings >= 2);
            notification.StopNotificationLoop();
            Assert.True(loop.Join(10000));
            // An unreachable server must never reach the change handler.
            Assert.Empty(m_changes);
        }
    }
}
