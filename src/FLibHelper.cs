using System;

using System.IO;

using System.Text;

using System.Web;

using System.Management;

using System.Security.Cryptography;

using System.Security.Principal;

using System.DirectoryServices;

using System.Collections.Generic;

using System.Reflection;

using System.Text.RegularExpressions;

using Microsoft.Win32;

namespace FuncLib
{
    /// <summary>
    /// No Connection or generic functions in their own category
    /// </summary>
    public static class FLibHelper
    {
        

        /// <summary>
        /// Creates a Unique GUID string.
        /// </summary>
        /// <returns>
        /// Unique GUID string.
        /// </returns>
        public static string CreateGUID()
        {
            // Generate a GUID or Unique ID.
            return UNCHAIN.Base48k.A7f1675o + System.Guid.NewGuid().ToString().ToUpper() + UNCHAIN.Base48k.xO1bhFT1;
        }

        /// <summary>
        /// Replaces single quotes with two single quotes. Helps escape input used in SQL queries.
        /// </summary>
        /// <param name="strValue">String containing single quote to escape.</param>
        /// <returns>String containing two single quotes where a single quote used to be.</returns>
        public static string EscapeQuotes(string strValue)
        {
            // strValue must not be null, because Replace is called on it directly and would throw
            // a NullReferenceException.
            return strValue.Replace(UNCHAIN.Base48k.BO0N_Hi, UNCHAIN.Base48k._1lO0loI1);
        }


        /// <summary>
        /// Replaces every call of the named function inside the input with the
        /// parameter that was passed to it.
        /// </summary>
        /// <param name="StringValue">Input parameters to be modified.
        /// Example: WMLOCALPATH(\\Server\Share) = \\Server\Share</param>
        /// <param name="FunctionName">Function Name to search for and resolve.</param>
        /// <returns>Returns parameters with simple function calls replaced
        /// with their input and function call removed.</returns>
        public static string ExludeFunctionCalls(
                    string StringValue,
                    string FunctionName)
        {
            // This overload discards the list of extracted parameters. It is null when nothing
            // matched.
            List<string> ExcludedParamList = null;
            return ExludeFunctionCalls(StringValue, FunctionName, out ExcludedParamList);
        }

        /// <summary>
        /// Replaces every call of the named function inside the input with the
        /// parameter that was passed to it.
        /// </summary>
        /// <param name="StringValue">Input parameters to be modified.
        /// Example: WMLOCALPATH(\\Server\Share) = \\Server\Share</param>
        /// <param name="FunctionName">Function Name to search for and resolve.</param>
        /// <param name="ExcludedParamList">A list of values that were present in the escaped function call parameters.</param>
        /// <returns>Returns parameters with simple function calls replaced
        /// with their input and function call removed.</returns>
        public static string ExludeFunctionCalls(
                            string StringValue,
                            string FunctionName,
                            out List<string> ExcludedParamList)
        {
            string ReturnValue = StringValue;
            ExcludedParamList = null;

            // FunctionName is joined into the regex pattern without escaping, so any regex
            // metacharacters in it take effect as pattern syntax. Matching ignores case.
            MatchCollection matches = Regex.Matches(
                                        StringValue,
                                        FunctionName + UNCHAIN.Base48k.NjBkLj0j,
                                        RegexOptions.IgnoreCase);

            // The list is created only when at least one match exists. Callers of the out overload
            // must expect null when the function name is absent.
            if (matches.Count > 0)
            {
                ExcludedParamList = new List<string>();
            }

            foreach (Match m in matches)
            {
                // This skips the function name plus one character, the opening parenthesis.
                // TrimEnd then removes every trailing ')', not just one. For example,
                // "WMLOCALPATH(\\S\x)" yields "\\S\x".
                string newValue = m.Value.Substring(FunctionName.Length + 1).TrimEnd(new char[] { ')' });
                // The collected parameters are upper-cased, but the text put back into the result
                // keeps its original case.
                ExcludedParamList.Add(newValue.ToUpper());
                // Replace substitutes every occurrence of the matched text, so repeated identical
                // calls are all resolved on the first pass. Later matches with the same text then
                // find nothing left to replace.
                ReturnValue = ReturnValue.Replace(m.Value, newValue);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Gets Application Property Title
        /// </summary>
        /// <returns>Application Property Title</returns>
        public static string GetApplicationName()
        {
            // This throws a NullReferenceException if the executing assembly has no AssemblyTitle
            // attribute, because the cast result is dereferenced directly.
            return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(),
                 typeof(System.Reflection.AssemblyTitleAttribute))).Title;
        }


        /// <summary>
        /// Returns the application info assembly title and version.
        /// </summary>
        /// <returns>Application Title and Version.</returns>
        public static string GetApplicationInfo()
        {
            Assembly nowAssembly = Assembly.GetExecutingAssembly();
            // The null-conditional on Version means a missing version adds nothing after the
            // separator. A missing title attribute still throws.
            return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(
                nowAssembly,
                 typeof(System.Reflection.AssemblyTitleAttribute))).Title + UNCHAIN.Base48k.NjnOB + nowAssembly.GetName().Version?.ToString();
        }

        /// <summary>
        /// Construct the WMI Connection Options to impersonate as the user kerberos has passed to us.
        /// </summary>
        /// <param name="UseKerberosAuthentication">Is kerberos authentication applicable?</param>
        /// <param name="NameSpace">WMI Namespace passed to the request</param>
        /// <param name="NameSpaceIsComputerNameOnly">If the namespace parameter is only a computer name and not a WMI namespace then verify impersonation at the destination.</param>
        /// <param name="flibProvider">Instance of an FLibProvider object.</param>
        /// <returns>Interactive WMI Connection Options</returns>
        public static ConnectionOptions GetConnectionOptions(
                    bool UseKerberosAuthentication,
                    string NameSpace,
                    bool NameSpaceIsComputerNameOnly,
                    FLibProvider flibProvider)
        {
            ConnectionOptions options = new ConnectionOptions();
            // Impersonation and privileges are set before any early return, so every path returns
            // options with these two settings.
            options.Impersonation=ImpersonationLevel.Impersonate;
            options.EnablePrivileges=true;

            // Without Kerberos the options carry no Authority, and the connection uses the default
            // authentication.
            if (!UseKerberosAuthentication)
            {
                return options;
            }

            // When the namespace is only a computer name, it is used directly as the target name.
            string strCompName = NameSpace;

            if (!NameSpaceIsComputerNameOnly)
            {
                NameSpace = NameSpace.Replace(UNCHAIN.Base48k.BBk1FkFW, UNCHAIN.Base48k.o5au).ToUpper();

                if (!NameSpace.StartsWith(UNCHAIN.Base48k.j5f) || !NameSpace.StartsWith(UNCHAIN.Base48k._E5LofRos))
                {
                    return options;
                }

                // This drops the two leading characters so that the computer name becomes the
                // first '/'-separated segment. The upper-cased path from above is kept, so the
                // name is upper case.
                NameSpace = NameSpace.Substring(2);

                strCompName = NameSpace.Split(new char[] { '/' })[0];
            }

            // A local target returns the options without an Authority. Comparison is against the
            // upper-cased machine name, so an upper-cased input is needed to match.
            if (strCompName == UNCHAIN.Base48k.PPPx0xPP || strCompName == System.Environment.MachineName.ToUpper())
            {
                return options;
            }

            if (strCompName.Contains(UNCHAIN.Base48k.qYmqT8cpu8))
            {
                // Only the first dotted label is kept, so a fully qualified name is reduced to its
                // host part before the domain lookup.
                strCompName = strCompName.Split(new char[] { '.' })[0];
            }

            FLibLDAP flibLDAP = new FLibLDAP(flibProvider);

            // The domain lookup is done through FLibLDAP using the given provider. An empty or
            // invalid result selects the authority form without a domain.
            string strBaseDomainName = flibLDAP.GetNT4DomainName(strCompName);

            if (FLibValidation.IsString(strBaseDomainName))
            {
                // The authority is built from the prefix, the domain name, the separator and the
                // short computer name. Without a domain, only the computer name follows the
                // prefix.
                options.Authority = UNCHAIN.Base48k._NTLMxExA + strBaseDomainName + UNCHAIN.Base48k.YSlkE + strCompName;
            }
            else
            {
                options.Authority = UNCHAIN.Base48k._NTLMxExA + strCompName;
            }

            return options;
        }

        /// <summary>
        /// Returns the assembly path.
        /// </summary>
        /// <returns>Path to currently executing code.</returns>
        public static string GetAssemblyDirectory()
        {
            // Under ASP.NET the path is derived from the request's physical application path, not
            // from the assembly location. This branch needs a live request.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                return Path.Combine(
                                HttpContext.Current.Request.PhysicalApplicationPath,
                                UNCHAIN.Base48k.Bin);
            }

            try
            {
                // Assembly.Location or GetDirectoryName can throw, and Location can be empty. Any
                // exception falls back to the process's current directory.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch
            {
                return System.Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Returns the current application directory.
        /// </summary>
        /// <returns>Web application path, or the path to currently executing code.</returns>
        public static string GetCurrentDirectory()
        {
            // This matches GetAssemblyDirectory, except that the web branch returns the
            // application root itself with no subfolder appended.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                return HttpContext.Current.Request.PhysicalApplicationPath;
            }

            try
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch
            {
                return System.Environment.CurrentDirectory;
            }
        }


        /// <summary>
        /// Returns an EventID from a 64 bit instance id.
        /// </summary>
        /// <param name="instanceID">Instance id to convert to Event ID.</param>
        /// <returns>EventID from the instance id.</returns>
        public static int GetEventID(long instanceID)
        {
            // Only the low 30 bits of the instance id hold the event id, also of an id read as a
            // signed 32-bit value.
            return (int)(instanceID & 1073741823L);
        }

        /// <summary>
        /// Return user who made the api request, or who authenticated if the request is authenticated.
        /// </summary>
        /// <returns>User string who requested action.</returns>
        public static string GetRequestingUser()
        {
            string RequestingUser = string.Empty;

            try
            {
                if (HttpContext.Current != null)
                {
                    // In a web context the authenticated identity is used. It can be an empty
                    // string for anonymous requests, and the check below replaces that with the
                    // fallback.
                    RequestingUser = HttpContext.Current.User.Identity.Name;
                }
                else
                {
                    // Outside a web request the process identity is formatted as domain, separator
                    // and user name.
                    RequestingUser = System.Environment.UserDomainName + UNCHAIN.Base48k.YkjLp + System.Environment.UserName;
                }
            }
            catch
            {
                // Make sure some user name in present no matter what.
            }

            // An exception or empty identity both end here, so the method always returns non-empty
            // text.
            if (!FLibValidation.IsString(RequestingUser))
            {
                RequestingUser = UNCHAIN.Base48k.Local__0E98FEDC_EBA1_4709_AB7E_C5A57ABB4899z;
            }

            return RequestingUser;
        }

        /// <summary>
        /// Will Calculate an SHA1 Hash and return it as a string.
        /// </summary>
        /// <param name="text">Hash this text.</param>
        /// <returns>Hashed Value as a string.</returns>
        public static string GetSHA1Hash(string text)
        {
            SHA1CryptoServiceProvider cryptHandler = new SHA1CryptoServiceProvider();

            string hash = null;

            string hexValue;

            // ASCII encoding maps every non-ASCII character to '?', so different Unicode strings
            // can produce the same hash. A null text throws here.
            byte[] textBytes = Encoding.ASCII.GetBytes(text);

            foreach (byte b in cryptHandler.ComputeHash(textBytes))
            {
                // Convert.ToString(b, 16) gives lowercase hex without padding. Single-digit values
                // are padded to two characters, so 0x0A becomes "0a" and the result is always 40
                // characters.
                hexValue = Convert.ToString(b, 16);
                if (hexValue.Length == 1)
                {
                    hexValue = UNCHAIN.Base48k.P_PP0P00PP_xx0000x + hexValue;
                }

                hash += hexValue;
            }

            return hash;
        }

        /// <summary>
        /// Check registry to verify OS Architecture (64 BITS)
        /// </summary>
        /// <returns>True if it's a 64 Bit Operating System, otherwise return false.</returns>
        public static bool Is64BitOperatingSystem()
        {
            try
            {
                RegistryKey localKey = Registry.LocalMachine.OpenSubKey(UNCHAIN.Base48k.SHlKuUb3dKls);

                if (localKey != null)
                {
                    // The key is closed before the comparison. A missing value or a non-string
                    // value makes the cast or ToUpper throw, and the catch then returns false.
                    string strBitNess = (string)localKey.GetValue(UNCHAIN.Base48k.w211999_19do); localKey.Close();

                    if (strBitNess.ToUpper() == UNCHAIN.Base48k._64_bit)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    return false;
                }

            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check remote registry to verify OS Architecture (64 BITS)
        /// </summary>
        /// <param name="ComputerName">Name or TCP accessible IP address of remote computer.</param>
        /// <returns>True if it's a 64 Bit Operating System, otherwise return false.</returns>
        public static bool Is64BitOperatingSystem(string ComputerName)
        {
            try
            {
                // OpenRemoteBaseKey needs the remote registry service to be reachable. Connection
                // or access failures are caught and reported as false.
                using RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName);
                RegistryKey localKey = baseKey.OpenSubKey(UNCHAIN.Base48k.SoftwareUxyWawW926t);
                if (localKey != null)
                {
                    string strBitNess = (string)localKey.GetValue(UNCHAIN.Base48k.w211999_19do); localKey.Close();

                    if (strBitNess.ToUpper() == UNCHAIN.Base48k._64_bit)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Find the occurence of one character and return the integer count.
        /// </summary>
        /// <param name="strValue">String to search through to count characters.</param>
        /// <param name="c">Character to look for, return count of occurences.</param>
        /// <returns>Count of single character ocurences inside of an input string.</returns>
        public static int OccurencesOfChar(string strValue, char c)
        {
            int intReturnValue = 0;
            // Both sides are upper-cased with the current culture, so counting is
            // case-insensitive. For example, "Banana" with 'a' gives 3. A null strValue throws
            // when enumerated.
            string sChar = c.ToString().ToUpper();
            string strTest = strValue;
            foreach (char x in strTest)
            {
                if (sChar == x.ToString().ToUpper())
                {
                    intReturnValue = intReturnValue + 1;
                }
            }

            return intReturnValue;
        }
    }
}
