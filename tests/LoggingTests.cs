/*
 * Checks FLibLogging from TestProvider.Create, pointed at a unique temp log file. LoggingLevel
 * filters what reaches the file and EventLoggingLevel what reaches the event log, while the Logged
 * event still fires for messages the filters drop. Other tests check rollover once the file
 * reaches MaxLogFileSize, renaming through LogfilePrefix, and event log writes under a new source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Returns the Logging of a new provider plus the path its file will use; the helper itself
        /// creates no file.
        /// </summary>
        private static FLibLogging NewLogging(out string logFile)
        {
            logFile = Path.Combine(Path.GetTempPath(), "FuncLibLog" + Guid.NewGuid().ToString("N") + ".log");
            var logging = TestProvider.Create().Logging;
            logging.Logfile = logFile;
            return logging;
        }

        [Fact]
        public void LogFileTakesTheLevelsItIsSetTo()
        {
            var logging = NewLogging(out var logFile);
            var raised = new List<string>();
            // Records level, message and stack trace in the order the handler receives them.
            logging.Logged += (message, stacktrace, level) => raised.Add(level + ":" + message + ":" + stacktrace);

            // Information reaches the file at the level the provider starts with.
            logging.LogEvent("Job", "all is well", FLibErrorLevels.Information);
            logging.LoggingLevel = FLibLoggingLevels.ErrorsAndWarnings;
            logging.LogEvent("Job", "info is dropped", FLibErrorLevels.Information);
            logging.LogEvent("Job", "disk nearly full", FLibErrorLevels.Warning);
            logging.LoggingLevel = FLibLoggingLevels.Errors;
            logging.LogEvent("Job", "warning is dropped", FLibErrorLevels.Warning);
            // This overload takes a stack trace, which is written to the file and passed to
            // Logged.
            logging.LogEvent("Job", "disk failed", "at Disk.Check()", FLibErrorLevels.Error);
            // No event log entries, the file still takes the message.
            logging.EventLoggingLevel = FLibLoggingLevels.None;
            logging.LogEvent("Job", "file only", FLibErrorLevels.Error);
            // None stops file output as well.
            logging.LoggingLevel = FLibLoggingLevels.None;
            logging.LogEvent("Job", "nothing at all", FLibErrorLevels.Error);

            var text = File.ReadAllText(logFile);
            Assert.Contains("all is well", text);
            Assert.Contains("disk nearly full", text);
            Assert.Contains("disk failed", text);
            Assert.Contains("at Disk.Check()", text);
            Assert.Contains("file only", text);
            Assert.DoesNotContain("dropped", text);
            Assert.DoesNotContain("nothing at all", text);
            // Each entry records the current user.
            Assert.Contains(Environment.UserName, text);
            Assert.Contains(raised, r => r.StartsWith("Error:") && r.Contains("disk failed") && r.EndsWith("at Disk.Check()"));
            // Logged fired for a warning that the file level had dropped.
            Assert.Contains(raised, r => r.StartsWith("Warning:") && r.Contains("warning is dropped"));
            File.Delete(logFile);
        }

        [Fact]
        public void LogFileRollsOverAndTakesItsPrefix()
        {
            var logging = NewLogging(out var logFile);
            logging.MaxLogFileSize = 102400;
            // A file exactly at the limit is rolled over on the next write.
            File.WriteAllText(logFile, new string('x', 102400));
            logging.LogEvent("Job", "after rollover", FLibErrorLevels.Error);
            var text = File.ReadAllText(logFile);
            Assert.Contains("after rollover", text);
            Assert.DoesNotContain("xxxx", text);
            // Backups share the log's base name, so the live log is filtered out.
            var backups = Directory.GetFiles(Path.GetDirectoryName(logFile), Path.GetFileNameWithoutExtension(logFile) + "*").Where(f => f != logFile).ToList();
            Assert.Single(backups);
            // The backup holds the original 102400 bytes untouched.
            Assert.Equal(102400, new FileInfo(backups[0]).Length);
            File.Delete(backups[0]);
            File.Delete(logFile);

            // Setting a prefix renames Logfile: same folder, with "Night" in front of the file
            // name.
            logging.LogfilePrefix = "Night";
            Assert.Equal(Path.GetDirectoryName(logFile), Path.GetDirectoryName(logging.Logfile));
            Assert.StartsWith("Night", Path.GetFileName(logging.Logfile));
            Assert.EndsWith(Path.GetFileName(logFile), logging.Logfile);
            logging.LogEvent("Job", "with prefix", FLibErrorLevels.Error);
            Assert.Contains("with prefix", File.ReadAllText(logging.Logfile));
            File.Delete(logging.Logfile);
        }

        [Fact]
        public void EventLogTakesErrorsForAFreshSource()
        {
            var store = Path.Combine(Path.GetTempPath(), "FuncLibEventLog" + Guid.NewGuid().ToString("N"));
            // The "local:" event log type keeps entries in the given folder, which is removed in
            // finally.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
            try
            {
                var logging = NewLogging(out var logFile);
                logging.EventLogName = "FuncLibTests";
                // A GUID-named source is not yet registered, so the write has to create it.
                logging.EventLogSource = "FuncLibTest" + Guid.NewGuid().ToString("N");
                logging.LogEvent("Job", "written to the event log", FLibErrorLevels.Error);
                // With EventLoggingLevel as created, errors go to the event log but warnings do
                // not.
                logging.LogEvent("Job", "not for the event log", FLibErrorLevels.Warning);

                var entries = new EventLog("FuncLibTests").Entries.Cast<EventLogEntry>().ToList();
                Assert.Contains(entries, e => e.Message.Contains("written to the event log") && e.EntryType == EventLogEntryType.Error && e.Source == logging.EventLogSource);
                Assert.DoesNotContain(entries, e => e.Message.Contains("not for the event log"));
                File.Delete(logFile);
            }
            finally
            {
                // Unset so that later tests use the default event log.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                if (Directory.Exists(store))
                    Directory.Delete(store, true);
            }
        }
    }
}
