/*
 * Sends log messages to several sinks: the Windows event log, a size-limited text file, optionally
 * a SQL table and, for errors, an e-mail. The LogInfo overloads format a function name, its
 * parameters and a return value into one line and pass it to LogEvent. LogEvent adds the
 * function-name prefix, writes to the event log when EventLoggingLevel allows it, then hands off
 * to WriteLogFile. WriteLogFile raises Logged, then writes the file, the database row and the
 * mail. LoggingLevel and DisableLogging gate these paths, and LogEvent and WriteLogFile catch and
 * discard every exception in their bodies, so a failing sink stays silent.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace FuncLib;

/// <summary>
/// Receives the message as WriteLogFile got it, which includes any function-name prefix added by
/// LogEvent, plus the stack trace and the level.
/// </summary>
public delegate void LoggedEventHandler(string message, string stacktrace, FLibErrorLevels level);

/// <summary>
/// Every public setter writes straight into a field with no check. The only validation of these
/// values happens when WriteLogFile runs, and each call reads the current field values.
/// </summary>
public sealed class FLibLogging
{
    /// <summary>
    /// Used only by the named-connection database path in WriteLogFile. It is dereferenced only
    /// when Log2Sql is on and DatabaseConnectionName is set, so a null provider fails there and
    /// nowhere else.
    /// </summary>
    private readonly FLibProvider m_flibProvider;
    /// <summary>
    /// Goes into every file line and into the database statement. The constructor starts it as
    /// FLibHelper.GetApplicationInfo().
    /// </summary>
    private string m_EventLogComponent;


    private string m_EventLogName;


    private string m_EventLogSource;


    /// <summary>
    /// Threshold for the event log only. Errors lets only errors through, ErrorsAndWarnings adds
    /// warnings, and Full lets every level through. Any other value skips the event log.
    /// </summary>
    private FLibLoggingLevels m_EventLoggingLevel;

    /// <summary>
    /// Turns on the database write in WriteLogFile. That write also needs a connection string or a
    /// connection name.
    /// </summary>
    private bool m_Log2SQL;


    /// <summary>
    /// Raw connection string, used only when the named connection below is not set or not valid.
    /// </summary>
    private string m_LogDBConnectionString;
    /// <summary>
    /// Name resolved through the provider. It takes priority over the raw connection string when
    /// the provider accepts it.
    /// </summary>
    private string m_DatabaseConnectionName;

    /// <summary>
    /// Base path without the prefix. The Logfile getter inserts LogfilePrefix, so every read of
    /// Logfile can differ from what was stored here.
    /// </summary>
    private string m_LogFile;

    private string m_LogFilePrefix;

    /// <summary>
    /// Master level. None stops LogEvent and WriteLogFile. Anything below Full stops LogInfo.
    /// Inside the event log and file steps it also filters Information and Warning per level.
    /// </summary>
    private FLibLoggingLevels m_LoggingLevel;


    /// <summary>
    /// Size in bytes at which the file is moved to a backup. The next write replaces any value
    /// under 102400 with 2048000.
    /// </summary>
    private int m_MaxLogFileSize;

    /// <summary>
    /// WriteLogFile refreshes this on every call, so a value set through RequestingUser only lasts
    /// until the next write.
    /// </summary>
    private string m_RequestingUser;

    /// <summary>
    /// Picks which of two separators goes between the time and the date in each file line.
    /// </summary>
    private bool m_use2012Format;

    /// <summary>
    /// Raised from WriteLogFile before its level checks, so subscribers also receive messages that
    /// never reach the file.
    /// </summary>
    public event LoggedEventHandler Logged;

    /// <summary>
    /// Only Error-level messages are mailed, and only while this is true.
    /// </summary>
    private bool m_SendMailOnError;

    public bool SendMailOnError
    {
        get { return m_SendMailOnError; }
        set { m_SendMailOnError = value; }
    }
    private string m_MailSender;

    public string MailSender
    {
        get { return m_MailSender; }
        set { m_MailSender = value; }
    }
    private string m_MailServer;

    public string MailServer
    {
        get { return m_MailServer; }
        set { m_MailServer = value; }
    }
    private string m_MailUsername;

    public string MailUsername
    {
        get { return m_MailUsername; }
        set { m_MailUsername = value; }
    }
    private string m_MailPassword;

    public string MailPassword
    {
        get { return m_MailPassword; }
        set { m_MailPassword = value; }
    }
    private string m_MailSubject;

    public string MailSubject
    {
        get { return m_MailSubject; }
        set { m_MailSubject = value; }
    }
    private string m_MailBody;

    public string MailBody
    {
        get { return m_MailBody; }
        set { m_MailBody = value; }
    }
    /// <summary>
    /// May hold several addresses joined by either of two separators. WriteLogFile drops entries
    /// that fail FLibValidation.IsMailAddress.
    /// </summary>
    private string m_MailRecipients;

    public string MailRecipients
    {
        get { return m_MailRecipients; }
        set { m_MailRecipients = value; }
    }
    /// <summary>
    /// Has the same effect as LoggingLevel None for LogInfo, LogEvent and WriteLogFile. A direct
    /// WriteLogFile call still raises Logged.
    /// </summary>
    private bool m_DisableLogging;

    public bool DisableLogging
    {
        get { return m_DisableLogging; }
        set { m_DisableLogging = value; }
    }

    /// <summary>
    /// Sets the defaults: the event log takes only errors, the file takes everything, the size
    /// limit is 2048000 bytes and there is no prefix. The log file sits in the current directory
    /// and is named after the application plus fixed text.
    /// </summary>
    public FLibLogging(FLibProvider flibProvider)
    {
        JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
        m_EventLogComponent = FLibHelper.GetApplicationInfo();
        m_EventLogName = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(524553535 - -592042656) ^ 1116592363);
        m_EventLogSource = FLibHelper.GetApplicationName();
        m_EventLoggingLevel = FLibLoggingLevels.Errors;
        m_LogFile = Path.Combine(FLibHelper.GetCurrentDirectory(),
            FLibHelper.GetApplicationName() +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-250920586 ^ -250932590));
        m_LogFilePrefix = string.Empty;
        m_LoggingLevel = FLibLoggingLevels.Full;
        m_MaxLogFileSize = 2048000;
        m_RequestingUser = FLibHelper.GetRequestingUser();
        // The provider is stored without a check.
        m_flibProvider = flibProvider;
    }

    public string DatabaseConnectionName
    {
        get { return m_DatabaseConnectionName; }
        set { m_DatabaseConnectionName = value; }
    }

    /// <summary>
    /// When FLibValidation.IsString accepts Prefix, the prefix and fixed text are put in front of
    /// the file name, in the same directory. Example: base "C:\logs\app" with Prefix "Job1" becomes
    /// "C:\logs\" + "Job1" + text + "app". Otherwise the base path is returned unchanged.
    /// </summary>
    public string GetLogFile(string Prefix)
    {
        if (FLibValidation.IsString(Prefix))
            return Path.Combine(Path.GetDirectoryName(m_LogFile),
                Prefix + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-596045148)) ^ 596029204) +
                Path.GetFileName(m_LogFile));
        return m_LogFile;
    }

    public bool Use2012Format
    {
        get { return m_use2012Format; }
        set { m_use2012Format = value; }
    }

    public FLibLoggingLevels EventLoggingLevel
    {
        get { return m_EventLoggingLevel; }
        set { m_EventLoggingLevel = value; }
    }

    public string EventLogName
    {
        get { return m_EventLogName; }
        set { m_EventLogName = value; }
    }

    public string EventLogSource
    {
        get { return m_EventLogSource; }
        set { m_EventLogSource = value; }
    }

    /// <summary>
    /// Builds "declaring type + text + method name", resolving the handle twice. When the method
    /// has no declaring type, the ?. yields null, which concatenates as nothing, so the result
    /// starts with the text.
    /// </summary>
    internal static string GetFunctionName(RuntimeMethodHandle MethodHandle)
    {
        return MethodBase.GetMethodFromHandle(MethodHandle).DeclaringType?.ToString() +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-796515973 ^ -796499149) + MethodBase.GetMethodFromHandle(MethodHandle).Name;
    }

    public bool Log2Sql
    {
        get { return m_Log2SQL; }
        set { m_Log2SQL = value; }
    }

    public string LogDBConnectionString
    {
        get { return m_LogDBConnectionString; }
        set { m_LogDBConnectionString = value; }
    }

    /// <summary>
    /// The getter returns the prefixed path but the setter stores the base path. With a prefix set,
    /// reading back gives a different string than the one assigned.
    /// </summary>
    public string Logfile
    {
        get { return GetLogFile(m_LogFilePrefix); }
        set { m_LogFile = value; }
    }

    public string LogfilePrefix
    {
        get { return m_LogFilePrefix; }
        set { m_LogFilePrefix = value; }
    }

    public string EventLogComponent
    {
        get { return m_EventLogComponent; }
        set { m_EventLogComponent = value; }
    }

    public FLibLoggingLevels LoggingLevel
    {
        get { return m_LoggingLevel; }
        set { m_LoggingLevel = value; }
    }

    /// <summary>
    /// No check on set. WriteLogFile corrects values under 102400 when it runs.
    /// </summary>
    public int MaxLogFileSize
    {
        get { return m_MaxLogFileSize; }
        set { m_MaxLogFileSize = value; }
    }

    public string RequestingUser
    {
        get { return m_RequestingUser; }
        set { m_RequestingUser = value; }
    }


    #region LogInfo Überladungen

    /// <summary>
    /// Maps true to return code 0 and false to 1 before delegating.
    /// </summary>
    public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, bool RetValue)
    {
        var FunctionName = GetFunctionName(MethodHandle);
        LogInfo(FunctionName, Parameters, RetValue ? 0 : 1);
    }

    public void LogInfo(string FunctionName, object[] Parameters)
    {
        // Passes int.MinValue as the return code, so the line ends in -2147483648.
        LogInfo(FunctionName, Parameters, int.MinValue);
    }

    public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, int ReturnCode)
    {
        var FunctionName = GetFunctionName(MethodHandle);
        LogInfo(FunctionName, Parameters, ReturnCode);
    }

    /// <summary>
    /// Logs only when LoggingLevel is Full and logging is not disabled. Null entries are replaced
    /// with string.Empty in the caller's own array, so the caller sees that change. Each value is
    /// trimmed, and the separator text goes between values, never after the last. Example: {"a ",
    /// null, 5} gives "a", "" and "5". An empty array has upper bound -1, so the loop is skipped
    /// and Params stays empty.
    /// </summary>
    public void LogInfo(string FunctionName, object[] Parameters, int ReturnCode)
    {
        if (m_LoggingLevel != FLibLoggingLevels.Full || DisableLogging)
            return;
        var Params = string.Empty;
        if (Parameters != null)
            for (var i = 0; i <= Parameters.GetUpperBound(0); i++)
            {
                if (Parameters[i] == null)
                    Parameters[i] = string.Empty;
                Params += Convert.ToString(Parameters[i]).Trim();
                if (i < Parameters.GetUpperBound(0))
                    Params += lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-839711955 << 4 ^ -550499026);
            }

        // An empty function name is passed on, so LogEvent adds no prefix. The whole line,
        // including the name, is the message at Information level.
        LogEvent(string.Empty,
            FunctionName + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-251868162 ^ -251881458) + Params +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(24219355 >> 4 ^ 1526555) + Convert.ToInt32(ReturnCode),
            FLibErrorLevels.Information);
    }

    public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, string ReturnValue)
    {
        var FunctionName = GetFunctionName(MethodHandle);
        LogInfo(FunctionName, Parameters, ReturnValue);
    }

    /// <summary>
    /// Same as the int overload but appends the string return value. A null ReturnValue
    /// concatenates as nothing.
    /// </summary>
    public void LogInfo(string FunctionName, object[] Parameters, string ReturnValue)
    {
        if (m_LoggingLevel != FLibLoggingLevels.Full || DisableLogging)
            return;
        var Params = string.Empty;
        if (Parameters != null)
            for (var i = 0; i <= Parameters.GetUpperBound(0); i++)
            {
                if (Parameters[i] == null)
                    Parameters[i] = string.Empty;
                Params += Convert.ToString(Parameters[i]).Trim();
                if (i < Parameters.GetUpperBound(0))
                    Params += lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-991272657 ^ -991273263);
            }

        LogEvent(string.Empty,
            FunctionName + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-797910888)) ^ 797930648) +
            Params +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-520945863 >> 5 ^ -16268273) + Convert.ToString(ReturnValue),
            FLibErrorLevels.Information);
    }

    #endregion

    #region LogEvent Überladungen

    /// <summary>
    /// Appends fixed text to the resolved function name and uses an empty stack trace.
    /// </summary>
    public void LogEvent(RuntimeMethodHandle MethodHandle, string Message, FLibErrorLevels Level)
    {
        var FunctionName =
            GetFunctionName(MethodHandle) +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(1239666814 - -1613748026) ^ -1441532994);
        LogEvent(FunctionName, Message, string.Empty, Level);
    }

    public void LogEvent(string FunctionName, string Message, FLibErrorLevels Level)
    {
        LogEvent(FunctionName, Message, string.Empty, Level);
    }

    public void LogEvent(RuntimeMethodHandle MethodHandle, string Message, string StackTrace,
        FLibErrorLevels Level)
    {
        // Same as the overload above, with different fixed text after the function name and the
        // caller's stack trace passed through.
        var FunctionName =
            GetFunctionName(MethodHandle) +
            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2086957169 ^ -2086937719);
        LogEvent(FunctionName, Message, StackTrace, Level);
    }

    /// <summary>
    /// Returns without any output when LoggingLevel is None or logging is disabled. Otherwise the
    /// event log step runs inside its own try, and WriteLogFile runs after it in every case that
    /// got past the early return.
    /// </summary>
    public void LogEvent(string FunctionName, string Message, string StackTrace, FLibErrorLevels Level)
    {
        try
        {
            // An EventLoggingLevel of None only keeps the message out of the event log below; the
            // log file, the database and the mail still take it.
            if (m_LoggingLevel == FLibLoggingLevels.None || DisableLogging)
                return;
            // A whitespace-only name adds no prefix. A null name throws on Trim, the catch skips
            // the event log, and the file gets the message without a prefix.
            if (FunctionName.Trim().Length > 0)
                Message = FunctionName +
                          lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1981277218 ^ 1981263916) + Message;
            // By operator precedence this reads as: (Errors and Error) or (ErrorsAndWarnings and
            // Error or Warning) or Full.
            if ((m_EventLoggingLevel == FLibLoggingLevels.Errors &&
                 Level == FLibErrorLevels.Error) ||
                (m_EventLoggingLevel == FLibLoggingLevels.ErrorsAndWarnings &&
                    (Level == FLibErrorLevels.Error || Level == FLibErrorLevels.Warning) ||
                    m_EventLoggingLevel == FLibLoggingLevels.Full))
            {
                EventLog localLog = null;
                // A source already registered under another log, compared case-insensitively, is
                // deleted so it can be created again under m_EventLogName. These calls can fail
                // without the needed rights, and the catch then skips the event log.
                if (EventLog.SourceExists(m_EventLogSource) &&
                    EventLog.LogNameFromSourceName(m_EventLogSource,
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1828184133 ^ 1828168205)).ToUpper() !=
                    m_EventLogName.ToUpper())
                    EventLog.DeleteEventSource(m_EventLogSource);
                if (!EventLog.SourceExists(m_EventLogSource))
                {
                    EventLog.CreateEventSource(m_EventLogSource, m_EventLogName);
                    // If the source still does not show up after creation, it is created under an
                    // alternate log, and entries go there instead.
                    if (!EventLog.SourceExists(m_EventLogSource))
                    {
                        EventLog.CreateEventSource(m_EventLogSource,
                            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(79115553 >> 4 ^ 4934758));
                        localLog = new EventLog(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1569745188 ^ -1569740312))
                        {
                            Source = m_EventLogSource
                        };
                    }
                    else
                    {
                        localLog = new EventLog(m_EventLogName) { Source = m_EventLogSource };
                    }
                }
                else
                {
                    localLog = new EventLog(m_EventLogName) { Source = m_EventLogSource };
                }

                // The using disposes localLog after the switch has written, or skipped, the entry.
                using (localLog)
                switch (Level)
                {
                    // Information needs LoggingLevel Full, and Warning needs ErrorsAndWarnings or
                    // Full. Error and any unlisted level are always written as Error entries.
                    case FLibErrorLevels.Information:
                        if (m_LoggingLevel == FLibLoggingLevels.Full)
                            localLog.WriteEntry(Message, EventLogEntryType.Information);
                        break;
                    case FLibErrorLevels.Warning:
                        if (m_LoggingLevel == FLibLoggingLevels.ErrorsAndWarnings ||
                            m_LoggingLevel == FLibLoggingLevels.Full)
                            localLog.WriteEntry(Message, EventLogEntryType.Warning);
                        break;
                    case FLibErrorLevels.Error:
                        localLog.WriteEntry(Message, EventLogEntryType.Error);
                        break;
                    default:
                        localLog.WriteEntry(Message, EventLogEntryType.Error);
                        break;
                }
            }
        }
        catch
        {
            // ignored
        }

        // Message already carries the function-name prefix if it was added before any exception in
        // the block above.
        WriteLogFile(Message, StackTrace, Level);
    }

    /// <summary>
    /// Raises Logged, moves an oversized file to a backup, and appends one formatted line.
    /// Depending on settings, it then inserts a database row and sends an error mail. All of this
    /// runs in one try, so an exception at any step skips every later step.
    /// </summary>
    public void WriteLogFile(string Message, string StackTrace, FLibErrorLevels Level)
    {
        try
        {
            // This runs before the None and DisableLogging check below. A direct caller's
            // subscribers therefore get messages even when file output is off.
            OnLogged(Message, StackTrace, Level);
            var Separator =
                lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-1190552646)) ^ 1190539354);
            if (m_use2012Format)
                Separator = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(79115553 >> 4 ^ 4925280);
            var Text = string.Empty;
            if (m_LoggingLevel == FLibLoggingLevels.None || DisableLogging)
                return;
            // Example: 50000 is below 102400, so the field becomes 2048000, and the new value
            // stays for later calls.
            if (m_MaxLogFileSize < 102400)
                m_MaxLogFileSize = 2048000;
            // Keeps a single backup. An existing backup with the changed extension is deleted
            // before the current file is moved onto that name.
            if (File.Exists(Logfile))
            {
                var Info = new FileInfo(Logfile);
                if (Info.Length >= m_MaxLogFileSize)
                {
                    var BackupFile = Path.ChangeExtension(Logfile,
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1187727031 ^ -36969009 ^ 1157564608));
                    if (File.Exists(BackupFile))
                        File.Delete(BackupFile);
                    Info.MoveTo(BackupFile);
                }
            }

            // One timestamp serves both the file line and the mail placeholders. Each part is
            // zero-padded, so 9:05:03 becomes "09", "05" and "03".
            var Zeitpunkt = DateTime.Now;
            var Stunde = Zeitpunkt.Hour.ToString().PadLeft(2, '0');
            var Minute = Zeitpunkt.Minute.ToString().PadLeft(2, '0');
            var Sekunde = Zeitpunkt.Second.ToString().PadLeft(2, '0');
            var Monat = Zeitpunkt.Month.ToString().PadLeft(2, '0');
            var Tag = Zeitpunkt.Day.ToString().PadLeft(2, '0');
            var Jahr = Zeitpunkt.Year.ToString().PadLeft(4, '0');
            // Re-reads the user on every write, overwriting any value set through RequestingUser.
            m_RequestingUser = FLibHelper.GetRequestingUser();
            // Text stays empty for filtered levels and unlisted levels. The append below still
            // opens the file, creating it if it is missing, and writes nothing.
            switch (Level)
            {
                case FLibErrorLevels.Information:
                    if (m_LoggingLevel == FLibLoggingLevels.Full)
                        Text = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1093384709 ^ -1093398101) +
                               m_RequestingUser +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1263442269 ^ 1263455551) +
                               Message +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1715332129 << 5 ^ -943927126) +
                               Stunde + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(290174355 >> 5 ^ 9049160) +
                               Minute + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1569745188 ^ -1569726664) +
                               Sekunde + Separator + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-491515643 ^ -491502161) +
                               Monat + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2105563692 ^ 2105566656) +
                               Tag + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1468155924 ^ 1468168184) +
                               Jahr + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(290174355 >> 5 ^ 9046290) +
                               m_EventLogComponent +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(701615144 ^ 701602036) +
                               FLibEnums.ToInt(Level) +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-491515643 ^ -491502589);
                    break;
                case FLibErrorLevels.Warning:
                    if (m_LoggingLevel == FLibLoggingLevels.ErrorsAndWarnings ||
                        m_LoggingLevel == FLibLoggingLevels.Full)
                        Text = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(701615144 ^ 701601912) +
                               m_RequestingUser +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2121100664 ^ 2121087054) +
                               Message +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(15087292 + -2064020074) ^ -2048945960) +
                               Stunde + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(753498009 << 2 ^ -1280993408) +
                               Minute + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1348726491 ^ -1348708159) +
                               Sekunde + Separator + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-596016251 >> 5 ^ -18638666) +
                               Monat + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1569745188 ^ -1569740496) +
                               Tag + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1408055536 ^ -1408042756) +
                               Jahr + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(830191203 ^ 830202589) +
                               m_EventLogComponent +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2089135450 ^ -2089154950) +
                               FLibEnums.ToInt(Level) +
                               lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~1693777008 ^ -1693755767);
                    break;
                case FLibErrorLevels.Error:
                    // Error is the only level whose file line includes StackTrace.
                    Text = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-558709472 ^ 384037020 ^ -934190612) +
                           m_RequestingUser + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-632669874 ^ -632656872) +
                           Message +
                           lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2065237642 ^ -2065257468) +
                           StackTrace +
                           lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-423230096 ^ -423210502) +
                           Stunde + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1442630580 ^ -1442611800) +
                           Minute + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2121100664 ^ 2121082012) +
                           Sekunde + Separator + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1583723989 ^ 1583735167) +
                           Monat + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-799303255 << 5 ^ 192088780) +
                           Tag + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(15087292 + -2064020074) ^ -2048918594) +
                           Jahr + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-799303255 << 5 ^ 192111006) +
                           m_EventLogComponent +
                           lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-190176785 ^ -190155469) +
                           FLibEnums.ToInt(Level) +
                           lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(15087292 + -2064020074) ^ -2048945836);
                    break;
            }

            // Opens in append mode. The using disposes the writer at the end of the method, after
            // the explicit Close.
            using var f = new StreamWriter(Logfile, true);
            f.Write(Text);
            f.Flush();
            f.Close();
            // Runs when Log2Sql is on and either a connection string is set, or a connection name
            // is set and the provider has a data link layer.
            if (m_Log2SQL && FLibValidation.IsString(m_LogDBConnectionString) ||
                m_Log2SQL && FLibValidation.IsString(m_DatabaseConnectionName) && m_flibProvider.HasDataLinkLayer)
            {
                // The statement is fixed lines, with placeholders filled in by plain text
                // replacement. Before insertion, a fixed substring is rewritten in the component,
                // the message and the stack trace. A null StackTrace throws here, which also skips
                // the mail.
                var sb = new StringBuilder();
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1569745188 ^ -1569733726));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-345564792 ^ -345551848));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-251868162 ^ -251879864));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1442028254 >> 6 ^ -22518696));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~1693777008 ^ -1693756029));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1485208969 ^ 1485188043));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-796515973 ^ -796494075));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1921892966 << 4 ^ 685535454));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1555347360 ^ -1555358028));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-199317501 ^ 199295562));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1571216510 ^ 1571195530));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1946079977 ^ 1946060241));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1530010051 ^ -1530023601));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1382654777 << 6 ^ -1704420878));
                sb.AppendLine(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-250920586 ^ -250931584));
                var Statement = sb.ToString();
                Statement = Statement.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1919146641 ^ 1919124122), m_EventLogComponent.Replace(
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-6955174 ^ -6974854),
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1635637723 << 6 ^ -1601584026)));
                Statement = Statement.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1187727031 ^ -36969009 ^ 1157563564),
                    FLibEnums.ToString(Level));
                Statement = Statement.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1069206391 ^ -1069191991),
                    Message.Replace(
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-596045148)) ^ 596025468),
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2105563692 ^ 2105546506)));
                Statement = Statement.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-759506055 ^ -759528667),
                    StackTrace.Replace(
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-289262125 ^ -289244941),
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1154308848 ^ -1154291658)));
                // Prefers the provider's named connection, with a 30-second timeout, when the
                // provider accepts the name. If the name is rejected and no connection string is
                // set, nothing is executed.
                if (m_Log2SQL && FLibValidation.IsString(m_DatabaseConnectionName) &&
                    m_flibProvider.HasDataLinkLayer &&
                    m_flibProvider.IsValidDatabaseConnectionName(m_DatabaseConnectionName))
                    m_flibProvider.DataLinkLayerClient.ExecuteNonQuery1(m_DatabaseConnectionName, Statement, 30,
                        true, FLibDateTimeAccessToken.Get());
                else if (m_Log2SQL && FLibValidation.IsString(m_LogDBConnectionString))
                {
                    // Opens a fresh connection for each message. The using declarations dispose
                    // the command and the connection at the end of the method.
                    using var c = new SqlConnection(m_LogDBConnectionString);
                    using var cmd = new SqlCommand(Statement, c);
                    c.Open();
                    cmd.ExecuteNonQuery();
                    if (c.State == System.Data.ConnectionState.Open)
                        c.Close();
                }
            }

            // Mails only Error-level messages, and only when an earlier step has not thrown.
            if (m_SendMailOnError &&
                Level == FLibErrorLevels.Error)
            {
                using var smtpServer = new SmtpClient(m_MailServer);
                // Uses explicit credentials when a username is set, otherwise the process's
                // default network credentials.
                smtpServer.Credentials = FLibValidation.IsString(m_MailUsername)
                    ? new System.Net.NetworkCredential(m_MailUsername, m_MailPassword)
                    : System.Net.CredentialCache.DefaultNetworkCredentials;
                using var mailMessage = new MailMessage();
                mailMessage.From = new MailAddress(m_MailSender);
                // Splits on the first separator when present, otherwise on the second. Otherwise
                // the whole string is one recipient. A null MailRecipients throws and is caught.
                var RecipientArray = new string[] { };
                if (m_MailRecipients.Contains(
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1843507806 ^ -1843500992)))
                    RecipientArray = m_MailRecipients.Split(new string[]
                    {
                        lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1773952089 ^ -1773959611)
                    }, StringSplitOptions.RemoveEmptyEntries);
                else if (m_MailRecipients.Contains(
                             lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-892494047 << 5 ^ 1504953228)))
                    RecipientArray = m_MailRecipients.Split(
                        new[]
                        {
                            lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-892494047 << 5 ^ 1504953228)
                        },
                        StringSplitOptions.RemoveEmptyEntries);
                else
                    RecipientArray = new[] { m_MailRecipients };
                // Trims each entry and adds only addresses that pass FLibValidation.IsMailAddress.
                // If none pass, Send fails and the catch discards the error.
                for (var i = 0; i < RecipientArray.Length; i++)
                {
                    var Recipient = RecipientArray[i].Trim();
                    if (FLibValidation.IsMailAddress(Recipient))
                        mailMessage.To.Add(Recipient);
                }

                // Replaces four placeholders in the subject with the application info, the
                // message, the stack trace and the timestamp.
                mailMessage.Subject = m_MailSubject.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2089135450 ^ -2089153832),
                    FLibHelper.GetApplicationInfo()).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2063275288 ^ 2051847264 ^ -12057068), Message).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1382654777 << 6 ^ -1704421646),
                    StackTrace).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-413757804 << 4 ^ 1969795470),
                    Zeitpunkt.ToString());
                mailMessage.IsBodyHtml = false;
                mailMessage.BodyEncoding = Encoding.UTF8;
                // Fills the same four placeholders in the body, which is sent as UTF-8 plain text.
                mailMessage.Body = m_MailBody.Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(504249237)) ^ -504259563),
                    FLibHelper.GetApplicationInfo()).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-648884708 ^ -648898944), Message).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1387540412 ^ -1387558666),
                    StackTrace).Replace(
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1263442269 ^ 1263452563),
                    Zeitpunkt.ToString());
                smtpServer.Send(mailMessage);
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Uses a null-conditional invoke, so nothing happens when there is no subscriber. A subscriber
    /// that throws stops WriteLogFile before it writes anything.
    /// </summary>
    private void OnLogged(string message, string stacktrace, FLibErrorLevels level)
    {
        Logged?.Invoke(message, stacktrace, level);
    }

    #endregion
}
