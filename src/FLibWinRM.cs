using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;

namespace FuncLib
{
    /// <summary>
    /// WinRM library of FuncLib Lib.
    /// </summary>
    public class FLibWinRM
    {
        #region Members

        /// <summary>
        /// Reference to the FLibProvider.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Powershell message protocols that will be used when making a connection.
        /// </summary>
        private FLibWinRMProtocols _protocol;

        /// <summary>
        /// Port on which the remoting service is listening.
        /// </summary>
        private int _port;

        /// <summary>
        /// Destination computer name or IP address.
        /// </summary>
        private string _computerName;

        /// <summary>
        /// String containing the PowerShell script that must be executed on a remote computer.
        /// </summary>
        private string _powerShellScript;

        /// <summary>
        /// UserName for authentified connection.
        /// </summary>
        private string _userName;

        /// <summary>
        /// Password for authentified connection.
        /// </summary>
        private string _password;

        /// <summary>
        /// Last exception.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// PSObject collection with results.
        /// </summary>
        private Collection<PSObject> _psObjectCollection;

        /// <summary>
        /// Append String to command to return the result as a single string.
        /// </summary>
        private bool _getResultString;

        #endregion

        #region Properties

        /// <summary>
        /// Powershell message protocols that will be used when making a connection.
        /// </summary>
        public FLibWinRMProtocols Protocol
        {
            get
            {
                return this._protocol;
            }
            set
            {
                this._protocol = value;
            }
        }

        /// <summary>
        /// Port on which the remoting service is listening.
        /// </summary>
        public int Port
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }

        /// <summary>
        /// Destination computer name or IP address.
        /// </summary>
        public string ComputerName
        {
            get
            {
                return this._computerName;
            }
            set
            {
                this._computerName = value;
            }
        }

        /// <summary>
        /// String containing the PowerShell script that must be executed on a remote computer.
        /// </summary>
        public string PowerShellScript
        {
            get
            {
                return this._powerShellScript;
            }
            set
            {
                this._powerShellScript = value;
            }
        }

        /// <summary>
        /// UserName for authentified connection.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        /// <summary>
        /// Password for authentified connection.
        /// </summary>
        public string Password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
            }
        }

        /// <summary>
        /// Last exception.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return this._exception;
            }

            private set
            {
                this._exception = value;
            }
        }

        /// <summary>
        /// PSObject collection with results.
        /// </summary>
        public Collection<PSObject> PSObjectCollection
        {
            get
            {
                return this._psObjectCollection;
            }
            private set
            {
                this._psObjectCollection = value;
            }
        }

        /// <summary>
        /// Append String to command to return the result as a single string.
        /// </summary>
        public bool GetResultString
        {
            get
            {
                return this._getResultString;
            }
            set
            {
                this._getResultString = value;
            }
        }

        #endregion

        #region Creator

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="funcLibProvider">Provider object to the FuncLibProvider.</param>
        public FLibWinRM(FLibProvider funcLibProvider)
        {
            // Defaults are http on 5985, the usual WinRM HTTP port, against the local machine.
            // Port does not follow Protocol, so switching to https still uses 5985 unless Port is
            // set.
            this.m_flibProvider = funcLibProvider;

            this.Protocol = FLibWinRMProtocols.http;
            this.Port = 5985;
            this.ComputerName = Environment.MachineName;

            // Exception and PSObjectCollection hold the outcome of the last call.
            this.Exception = null;
            this.PSObjectCollection = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Run PowerShell script on remote computer using WinRM.
        /// </summary>
        /// <param name="ParameterList">Optional list of parameters.</param>
        /// <returns>True if runs successfully.</returns>
        public bool RunPowerShellScript(List<string> ParameterList = null)
        {
            //Get the handle of the current method
            RuntimeMethodHandle methodHandle = MethodInfo.GetCurrentMethod().MethodHandle;

            // Declared outside try so that finally can close and dispose it, including when Open
            // throws.
            Runspace remoteRunspace = null;

            try
            {
                //Which protocol is used?
                string protocol = "";
                switch (this.Protocol)
                {
                    case FLibWinRMProtocols.http:
                        protocol = "http";
                        break;
                    case FLibWinRMProtocols.https:
                        protocol = "https";
                        break;
                    default:
                        throw new Exception("Unknown protocol.");
                }

                //If username and password supplied...
                if (FLibValidation.IsString(this.UserName))
                {
                    // With explicit credentials, the target must be listed in the client's
                    // TrustedHosts. The run stops if the target cannot be added.
                    if (!this.SetTrustedHost())
                    {
                        throw new Exception("This computer could not be trusted.\nPlease set the trusted host of your computer by using the command line:\n\nwinrm set winrm / config / client @{TrustedHosts = \"" + this.ComputerName + "\"}");
                    }

                    //Open new remote runspace.
                    openRunspace(string.Format(@"{0}://{1}:{2}/wsman", protocol, this.ComputerName, this.Port), "http://schemas.microsoft.com/powershell/Microsoft.PowerShell", this.UserName, this.Password, ref remoteRunspace, AuthenticationMechanism.Negotiate);
                }
                else
                {
                    //Open new remote runspace.
                    openRunspace(string.Format(@"{0}://{1}:{2}/wsman", protocol, this.ComputerName, this.Port), ref remoteRunspace);
                }

                //Run script on remote computer...
                using (PowerShell powerPipe = PowerShell.Create())
                {
                    // The pipeline runs in the remote runspace. Without this assignment, Invoke
                    // would use a local one.
                    powerPipe.Runspace = remoteRunspace;

                    //Add the script and optional parameters...
                    powerPipe.AddScript(this.PowerShellScript);

                    if ((ParameterList != null) && (ParameterList.Count > 0))
                    {
                        // A list of strings is passed to the script as positional arguments.
                        powerPipe.AddParameters(ParameterList);
                    }

                    // Out-String after the script turns all output into text.
                    // GetScriptResultString reads that text from the first result object.
                    if (this.GetResultString)
                        powerPipe.AddCommand("Out-String");

                    //Invoke the powershell object..
                    PSObjectCollection = powerPipe.Invoke();
                }
                // On failure, PSObjectCollection keeps the results of the previous successful run,
                // and only Exception is updated.
                this.Exception = null;
                return true;
            }
            catch (Exception ex)
            {
                // Errors, including a null Password when a user name is set, are stored in
                // Exception and logged. The caller sees only false.
                this.Exception = ex;
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
            finally
            {
                //Close runspace...!!
                if ((remoteRunspace != null) && (remoteRunspace.RunspaceStateInfo.State == RunspaceState.Opened))
                    remoteRunspace.Close();
                // Dispose runs whenever a runspace was created, even when it never reached Opened.
                if (remoteRunspace != null)
                    remoteRunspace.Dispose();
            }
        }

        /// <summary>
        /// This function returns a collection that contains the properties of the PSObject in the PSObjectCollection.
        /// </summary>
        /// <param name="psObjectCollection">PSObjectCollection.</param>
        /// <returns>List of Property Dictionary.</returns>
        public static List<Dictionary<string, object>> GetScriptResultPropertiesList(Collection<PSObject> psObjectCollection)
        {
            // A null collection throws.
            List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();

            foreach (PSObject psObject in psObjectCollection)
            {
                // Keys ignore case. When two properties differ only in case, the first one wins.
                Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
                {
                    // Only real and note properties are copied. Script, alias and code properties
                    // are skipped.
                    if ((psPropertyInfo.MemberType == PSMemberTypes.Property) ||
                        (psPropertyInfo.MemberType == PSMemberTypes.NoteProperty))
                    {
                        if (!properties.ContainsKey(psPropertyInfo.Name))
                            properties.Add(psPropertyInfo.Name, psPropertyInfo.Value);
                    }
                }
                results.Add(properties);
            }
            return results;
        }

        /// <summary>
        /// This function returns a DataTable that contains the properties of the PSObject in the PSObjectCollection.
        /// </summary>
        /// <param name="psObjectCollection">PSObjectCollection.</param>
        /// <returns>Filled PSObject DataTable.</returns>
        public static DataTable GetScriptResultDataTable(Collection<PSObject> psObjectCollection)
        {
            // Null or empty input yields an empty table with no columns.
            if ((psObjectCollection == null) || (psObjectCollection.Count == 0))
                return new DataTable();

            // Columns keep these types. Any other value type, arrays, and names that cannot be
            // resolved become string columns.
            List<Type> validTypes = new List<Type>
            {
                typeof(bool),
                typeof(byte),
                typeof(char),
                typeof(DateTime),                
                typeof(decimal),
                typeof(double),
                typeof(Int16),
                typeof(Int32),
                typeof(Int64),
                typeof(sbyte),
                typeof(Single),
                typeof(string),
                typeof(TimeSpan),
                typeof(UInt16),
                typeof(UInt32),
                typeof(UInt64)
            };

            DataTable result = new DataTable();

            //Create columns with names of properties...
            int columnId = 0;
            // Set to true on the first property of any object, valid or not, and never reset.
            bool validRowsExist = false;
            foreach (PSObject psObject in psObjectCollection)
            {
                foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
                {
                    validRowsExist = true;

                    // A column is made from the first object that has the property, so later
                    // objects cannot change its type.
                    if (IsValidPSPropertyInfo(psPropertyInfo, false) && !result.Columns.Contains(psPropertyInfo.Name))
                    {
                        //Let's find a valid TYPE to use!
                        Type psPropertyValueType = Type.GetType(psPropertyInfo.TypeNameOfValue);

                        if (!validTypes.Contains(psPropertyValueType)) //Ignore arrays and other special types..
                            psPropertyValueType = typeof(string);

                        //We're done!
                        result.Columns.Add(psPropertyInfo.Name, psPropertyValueType);
                    }
                }
                //This PSObject does not contain properties, so add the string value of PSObject...
                if (!validRowsExist)
                {
                    result.Columns.Add("CUSTOM_" + columnId.ToString() + "_PROPERTY", typeof(string));
                    columnId++;
                }
            }

            //Fill datatable with PSObject information...
            if (validRowsExist)
            {
                foreach (PSObject psObject in psObjectCollection)
                {
                    DataRow row = result.NewRow();

                    foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
                    {
                        // Null values are skipped, leaving DBNull in the cell.
                        if (IsValidPSPropertyInfo(psPropertyInfo, true) && result.Columns.Contains(psPropertyInfo.Name))
                        {
                            try
                            {
                                // A value that cannot be stored in the column's type is dropped
                                // silently, and the cell stays empty.
                                row[psPropertyInfo.Name] = psPropertyInfo.Value;
                            }
                            catch
                            {
                            }
                        }
                    }
                    result.Rows.Add(row);
                }
            }
            //This PSObject does not contain properties, so add the string value of PSObject...
            else
            {
                // When no object has properties, each object becomes one column of a single row.
                // For example, three such objects give CUSTOM_0_PROPERTY to CUSTOM_2_PROPERTY in
                // one row.
                DataRow row = result.NewRow();
                columnId = 0;
                foreach (PSObject psObject in psObjectCollection)
                {
                    row["CUSTOM_" + columnId.ToString() + "_PROPERTY"] = psObject.ToString();
                    columnId++;
                }
                result.Rows.Add(row);
            }

            // Rows are marked unchanged, so the table reports no pending changes.
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// This function returns a string that contains a Out-String formatted string of the Commands that were run.
        /// </summary>
        /// <param name="psObjectCollection">PSObjectCollection.</param>
        /// <returns>Filled PSObject string.</returns>
        public static string GetScriptResultString(Collection<PSObject> psObjectCollection)
        {
            if ((psObjectCollection == null) || (psObjectCollection.Count == 0))
                return string.Empty;

            // Only the first object is read. That is the whole output when Out-String ran;
            // otherwise it is just the first result's text.
            if (psObjectCollection[0] != null) //We assume this PSObject was returned by .Out-String method!!
                return psObjectCollection[0].ToString();

            return string.Empty;
        }

        /// <summary>
        /// This function returns a string that contains a Out-String formatted string of the Commands that were run.
        /// </summary>
        /// <returns>Filled PSObject string.</returns>
        public string GetScriptResultString()
        {
            //Get the handle of the current method
            RuntimeMethodHandle methodHandle = MethodInfo.GetCurrentMethod().MethodHandle;

            try
            {
                // Exception is cleared first and set only if reading the result throws.
                this.Exception = null;
                return FLibWinRM.GetScriptResultString(this.PSObjectCollection);
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                this.Exception = ex;
            }
            return string.Empty;
        }

        #endregion

        #region References

        /// <summary>
        /// Open a Runspace and connect to a remote computer using the WinRM protocol.
        /// </summary>
        /// <param name="uri">The URI of remote computer to connect to.</param>
        /// <param name="schema">Connection Endpoint.</param>
        /// <param name="username">Username to use for authentification of connection.</param>
        /// <param name="password">Password to use for authentification of connection.</param>
        /// <param name="remoteRunspace">Parameter variable to Runspace that must be created.</param>
        /// <param name="authenticationMechanism">Supplied authentication mechanism.</param>
        static void openRunspace(string uri, string schema, string username, string password, ref Runspace remoteRunspace, AuthenticationMechanism authenticationMechanism)
        {
            SecureString securedPassword = new SecureString();
            // Each character is appended to a SecureString for PSCredential. A null password
            // throws here.
            foreach (char ch in password)
            {
                securedPassword.AppendChar(ch);
            }
            PSCredential creds = new PSCredential(username, securedPassword);

            WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri(uri), schema, creds);
            connectionInfo.AuthenticationMechanism = authenticationMechanism;
            // Proxy authentication is Negotiate on both connection paths.
            connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;

            remoteRunspace = RunspaceFactory.CreateRunspace(connectionInfo);
            remoteRunspace.Open();
        }

        /// <summary>
        /// Open a Runspace and connect to a remote computer using the WinRM protocol.
        /// </summary>
        /// <param name="uri">The URI of remote computer to connect to.</param>
        /// <param name="remoteRunspace">Parameter variable to Runspace that must be created.</param>
        static void openRunspace(string uri, ref Runspace remoteRunspace)
        {
            WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri(uri));
            // Without a user name, the connection uses Kerberos with the current Windows identity.
            connectionInfo.AuthenticationMechanism = AuthenticationMechanism.Kerberos;
            connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;

            remoteRunspace = RunspaceFactory.CreateRunspace(connectionInfo);
            remoteRunspace.Open();
        }

        #endregion

        #region SupportingMehods

        /// <summary>
        /// This checks if the host computer on which we are running is in the list of trustedhosts, if not add the host computer.
        /// </summary>
        /// <returns>True if host computer is trusted.</returns>
        private bool SetTrustedHost()
        {
            //Only plain host names and addresses may be passed to the command line...
            if (this.ComputerName != null)
            {
                // Only letters, digits and . - _ : [ ] pass, so the name cannot close the quoted
                // argument, add another list entry or append further options. Host names, IPv4
                // addresses and bracketed IPv6 addresses fit. A null name skips the check.
                foreach (char ch in this.ComputerName)
                {
                    if (!char.IsLetterOrDigit(ch) && (".-_:[]".IndexOf(ch) < 0))
                        return false;
                }
            }

            // The list is read first: a host that is in it already is trusted, any other is
            // added to the hosts that are there, which the set call below would replace.
            using var list = System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = "winrm.cmd",
                Arguments = "get winrm/config/client",
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // ReadToEnd comes before WaitForExit so that a full output buffer cannot leave both
            // processes waiting on each other. The capture stops at whitespace and is empty when
            // no TrustedHosts value is shown.
            string trustedHosts = Regex.Match(list.StandardOutput.ReadToEnd(), @"TrustedHosts\s*=\s*(\S*)").Groups[1].Value;
            list.WaitForExit();
            // Entries match exactly, ignoring case. A wildcard such as * is not treated as
            // covering the host, so the host is then appended.
            if (trustedHosts.Split(',').Contains(this.ComputerName, StringComparer.OrdinalIgnoreCase))
                return true;
            if (trustedHosts.Length > 0)
                trustedHosts += ",";

            using var process = System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = "winrm.cmd",
                Arguments = "set winrm/config/client @{TrustedHosts=\"" + trustedHosts + this.ComputerName + "\"}",
                WindowStyle = ProcessWindowStyle.Hidden
            });
            process.WaitForExit();
            // Success means the set command exited with code 0.
            return process.ExitCode == 0;
        }

        /// <summary>
        /// Checks whether a property of a PSObject may be used in the result table.
        /// </summary>
        /// <param name="psPropertyInfo">Property to check.</param>
        /// <param name="CheckValue">Whether the property must also have a value.</param>
        /// <returns>True if the property is usable.</returns>
        private static bool IsValidPSPropertyInfo(PSPropertyInfo psPropertyInfo, bool CheckValue = false)
        {
            // Names starting with these literal prefixes are hidden from the table, each prefix
            // for its own member type.
            if ((psPropertyInfo.MemberType == PSMemberTypes.NoteProperty) && psPropertyInfo.Name.StartsWith("NOTEPROPERTY_PREFIX"))
                return false;

            if ((psPropertyInfo.MemberType == PSMemberTypes.Property) && psPropertyInfo.Name.StartsWith("PROPERTY_PREFIX"))
                return false;

            // With CheckValue, properties with a null value are refused as well.
            return !CheckValue || (psPropertyInfo.Value != null);
        }

        #endregion
    }
}
