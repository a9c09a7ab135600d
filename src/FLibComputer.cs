#region namespaces

using System;
using System.DirectoryServices;
using System.Management;
using System.Net;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

#endregion

namespace FuncLib {

    /// <summary>
    /// Functions library for Computer.
    /// <br></br><br></br>Please use reflection for execution.
    /// <br></br>Example: Assembly.GetExecutingAssembly().GetType(ClassName).
    /// </summary>
    public sealed class FLibComputer {
        #region constructor
        /// <summary>
        /// Instanze wich privide the functions library and common used objects.
        /// </summary>
        /// <param name="funcLibProvider"></param>
        public FLibComputer(FLibProvider funcLibProvider) {
            m_flibProvider = funcLibProvider;
        }
        #endregion

        #region Properties
        private readonly FLibProvider m_flibProvider;
        #endregion

        #region GetDefaultLanguage
        /// <summary>
        /// Reads the install language of the given computer from its remote registry and returns it
        /// upper-cased, or an empty string on any failure.
        /// </summary>
        public string GetDefaultLanguage(string ComputerName) {
            // The handle is captured before the try block so the catch can name this method in the
            // log entry.
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                string retValue = string.Empty;
                // A null, empty or whitespace-only name is rejected by throwing, so the failure is
                // logged as an error rather than returned silently.
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                {
                    throw new Exception("ComputerName is requiered!");
                }
                // The remote registry key is opened read-only; if the key or the InstallLanguage
                // value is missing, the chained call throws and the method logs the error and
                // returns an empty string.
                using RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName);
                using RegistryKey key = baseKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Nls\\Language", false);
                retValue = key.GetValue("InstallLanguage").ToString().ToUpper();
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }
        #endregion

        #region GetDefaultUserName
        /// <summary>
        /// Get the default user name from registry. 
        /// </summary>
        /// <returns>String with default user name.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public string GetDefaultUserName() { return GetDefaultUserName(Environment.MachineName); }

        /// <summary>
        /// Get the default user name from registry. 
        /// </summary>
        /// <param name="ComputerName">Computer name where to get default user name from.</param>
        /// <returns>String with default user name.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public string GetDefaultUserName(string ComputerName) {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                // Unlike GetDefaultLanguage, a missing name returns an empty string directly
                // without writing a log entry.
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                    return string.Empty;
                // The value is read from the Winlogon key of the local machine hive; a missing key
                // or value throws into the catch below.
                using RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName);
                using RegistryKey key = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon", false);
                string retValue = key.GetValue("DefaultUserName").ToString();
                m_flibProvider.Logging.LogInfo(method, new object[] { ComputerName }, retValue);
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        } 
        #endregion

        #region GetDNSName

        #region GetDNSHostName
        /// <summary>
        /// Get's the DNS host name.
        /// </summary>
        /// <param name="ComputerName">Computer name to get dns host name from.</param>
        /// <returns>String with the dns host name.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public string GetDNSHostName(string ComputerName)
        {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                string retValue = string.Empty;
                // No name check here: a null name makes GetHostEntry throw, which the catch turns
                // into a logged error and an empty result.
                retValue = Dns.GetHostEntry(ComputerName).HostName;
                m_flibProvider.Logging.LogInfo(method, new string[] { ComputerName }, retValue);
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        } 
        #endregion

        #region GetDNSHostNameFromActiveDirectory
         /// <summary>
        /// Get's the DNS host name from Active Directory.
        /// </summary>
        /// <param name="ComputerName">Computer name to get the result from.</param>
        /// <returns>DNSHostName</returns>
        public string GetDNSHostNameFromActiveDirectory(string ComputerName) {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                    throw new Exception("ComputerName is requiered.");
                // The default naming context is read from RootDSE, so the search runs in the
                // domain of the current security context.
                using DirectoryEntry oRootDSE = new DirectoryEntry("LDAP://RootDSE");
                string strDefaultNamingContext = oRootDSE.Invoke("Get", new Object[] { "defaultNamingContext" }).ToString();
                using DirectoryEntry oRoot = new DirectoryEntry("LDAP://" + strDefaultNamingContext);
                // The name is escaped so characters with filter meaning, such as '*' or '(', match
                // literally instead of widening or breaking the query.
                using DirectorySearcher ds = new DirectorySearcher(oRoot) { Filter = "(&(name=" + EscapeLdapFilterValue(ComputerName) + ")(objectCategory=computer))", SearchScope = SearchScope.Subtree };
                SearchResult result = ds.FindOne();
                if (result == null)
                    throw new Exception("Unable to locate the computer " + ComputerName + " in the directory.");
                // The dNSHostName attribute is read from the directory object that was found; an
                // empty value is treated as a failure below.
                using DirectoryEntry computerEntry = result.GetDirectoryEntry();
                string retValue = computerEntry.Invoke("Get", new Object[] { "dNSHostName" }).ToString();
                if (!FLibValidation.IsString(retValue))
                    throw new Exception("Unable to get DNSHostName for '" + ComputerName + "'");
                m_flibProvider.Logging.LogInfo(method, new string[] { ComputerName }, retValue);
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        } 

        /// <summary>
        /// Escapes the special characters of a value used inside an LDAP filter.
        /// </summary>
        /// <param name="value">Value to escape.</param>
        /// <returns>Escaped value.</returns>
        private static string EscapeLdapFilterValue(string value) {
            // Each special character becomes a backslash followed by its two hex digits. Example:
            // "PC*(1)" becomes "PC\2a\281\29".
            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value) {
                switch (c) {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
        #endregion

        #endregion

        #region GetTimeZoneInfo
        /// <summary>
        /// Get's the timezone info of this computer.
        /// </summary>
        /// <returns>FuncLibTimeZone with the TimeZone Info setted.
        /// <br></br>If it's was not possible to get the result an FuncLibTimeZone with NULL properties will be the return value.</returns>
        public TimeZoneInfo GetTimeZoneInfo() { return GetTimeZoneInfo(Environment.MachineName); }

        /// <summary>
        /// Get's the timezone info of the passed computername.
        /// </summary>
        /// <param name="ComputerName">Computer name to get the result from.</param>
        /// <returns>FuncLibTimeZone with the TimeZone Info setted.
        /// <br></br>If it's was not possible to get the result an FuncLibTimeZone with NULL properties will be the return value.</returns>
        public TimeZoneInfo GetTimeZoneInfo(string ComputerName) {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            TimeZoneInfo retValue;
            retValue = new TimeZoneInfo();
            // Leading backslashes are removed so that both "PC1" and "\\PC1" build the same WMI
            // path. A null name throws here, before the try block, so the exception reaches the
            // caller.
            ComputerName = ComputerName.Replace(@"\\", null);
            try {
                FLibWMIProvider wmiProvider = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");
                // Only the first Win32_TimeZone instance is used. If there are no instances, the
                // default TimeZoneInfo is returned.
                foreach (ManagementObject wmiObject in wmiProvider.ExecuteQuery("SELECT * FROM Win32_TimeZone")) {
                    retValue.Description = wmiObject["Description"].ToString();
                    // Bias is the offset in minutes that WMI reports; it is parsed from its string
                    // form.
                    retValue.Bias = Int32.Parse(wmiObject["Bias"].ToString());
                    break;
                }
                m_flibProvider.Logging.LogInfo(method, new string[] { ComputerName }, retValue.Description);
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
            }
            // On failure the partly filled or default object is still returned, never null.
            return retValue;
        }
        #endregion

        #region GetWindowsDirectory
        /// <summary>
        /// Get's the windows directory for this computer.
        /// <br></br>Format D:\\WINDOWS
        /// </summary>
        /// <returns>String with the windows directory system.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public string GetWindowsDirectory() { return GetWindowsDirectory(Environment.MachineName); }

        /// <summary>
        /// Get's the windows directory for the passed computername.
        /// <br></br>Format \\\\computer\C$\WINDOWS
        /// </summary>
        /// <param name="ComputerName">Computer name to get the result from.</param>
        /// <returns>String with the windows directory system.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public string GetWindowsDirectory(string ComputerName) {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                string retValue = string.Empty;
                FLibWMIProvider wmiProvider = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");
                foreach (ManagementBaseObject wmiObject in wmiProvider.ExecuteQuery("SELECT * FROM Win32_OperatingSystem")) {
                    retValue = (string)((ManagementObject)wmiObject).GetPropertyValue("WindowsDirectory");
                    break;
                }
                // Paths of three characters or fewer, such as "C:\" or an empty result, are
                // returned unchanged. Longer paths become admin-share UNC paths. Example:
                // "C:\WINDOWS" on PC1 becomes "\\PC1\C$\WINDOWS".
                if (retValue.Trim().Length > 3) {
                    // Replace affects every colon, not only the drive colon; a local Windows path
                    // normally has only one.
                    retValue = retValue.Replace(":", @"$");
                    retValue = @"\\" + ComputerName + @"\" + retValue;
                }
                m_flibProvider.Logging.LogInfo(method, new string[] { ComputerName }, retValue);
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }
        #endregion

        #region IsPartOfDomain
        /// <summary>
        /// Determine if this computer is part of a domain.
        /// </summary>
        /// <returns>TRUE is part of domain.
        /// <br></br>FALSE is not part of domain or execution result not TRUE.</returns>
        public bool IsPartOfDomain() { return IsPartOfDomain(Environment.MachineName); }

        /// <summary>
        /// Determine if the passed computername is part of a domain.
        /// </summary>
        /// <param name="ComputerName">Computer name to get the result from.</param>
        /// <returns>TRUE is part of domain.
        /// <br></br>FALSE is not part of domain or execution result not TRUE.</returns>
        public bool IsPartOfDomain(string ComputerName) {
            RuntimeMethodHandle method = MethodBase.GetCurrentMethod().MethodHandle;
            try {
                bool retValue = false;
                // Leading backslashes are removed because the name is used both in the WMI path
                // and as the key of the Win32_ComputerSystem object path.
                ComputerName = ComputerName.Replace(@"\\", null);
                FLibWMIProvider wmiProvider = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");
                // The name goes into the object path without quoting, so it must not contain a
                // single quote.
                ManagementObject wmiObject = wmiProvider.GetManagementObject(@"Win32_ComputerSystem.Name='" + ComputerName + "'");
                if (wmiObject != null)
                    retValue = Convert.ToBoolean(wmiObject.GetPropertyValue("PartOfDomain"));
                else
                    retValue = false;
                m_flibProvider.Logging.LogInfo(method, new string[] { ComputerName }, retValue);
                return retValue;
            } catch (Exception exception) {
                m_flibProvider.Logging.LogEvent(method, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Time zone of a computer as WMI's Win32_TimeZone reports it.
    /// </summary>
    public class TimeZoneInfo {
        public string Description { get; set; }

        /// <summary>Offset from UTC in minutes.</summary>
        public int Bias { get; set; }
    }
}
