/*
 * Guards construction with a hash string, then holds the logging object and, once a service URL is
 * set, a SOAP client for the data link layer service plus the database connection list fetched
 * from it. Each constructor recomputes GetHash from the library's own assembly file and throws
 * DllNotFoundException when the caller's string differs. Setting DataLinkLayerURL builds the
 * binding and client, loads the connection list and sets HasDataLinkLayer.
 * IsValidDatabaseConnectionName reads that list, so it returns false until a URL has been set
 * successfully.
 */
using FuncLib.DataLinkLayerService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace FuncLib
{
    public sealed class FLibProvider
    {

        // ------------------------------------------
        // Private variables
        // ------------------------------------------

        private FLibLogging m_logging;
        /// <summary>
        /// Replaced, not updated, on every accepted URL; null until the first one.
        /// </summary>
        private DataLinkLayerClient m_dataLinkLayerClient;
        /// <summary>
        /// A copy of the service's array, taken by the URL setter; null until then.
        /// </summary>
        private List<DatabaseConnection> m_databaseConnectionList;
        private string m_dataLinkLayerURL;

        // ------------------------------------------
        // A new instance of the FLibProvider class
        // ------------------------------------------

        public FLibProvider(string hash)
        {
            // The comparison is exact and case-sensitive, and GetHash produces only uppercase hex
            // digits.
            if (hash != GetHash())
            {
                throw new System.DllNotFoundException("FuncLib");
            }
            else
            {
                // Create default instances of objects

                m_logging = new FLibLogging(this);
            }
        }

        public FLibProvider(string hash,string EventLogName) 
        {
            if (hash != GetHash())
            {
                throw new System.DllNotFoundException("FuncLib");
            }
            else
            {
                // Create default instances of objects

                m_logging = new FLibLogging(this);
                // Logging must exist before this point, because the event log name is assigned
                // onto it.
                m_logging.EventLogName = EventLogName;
            }
        }

        // ------------------------------------------
        // Properties
        // ------------------------------------------

        public FLibLogging Logging
        {
            get { return m_logging; }
            set { m_logging = value; }
        }

        /// <summary>
        /// Starts false and becomes true only when a URL setter call gets through the
        /// connection-list fetch.
        /// </summary>
        public bool HasDataLinkLayer { get; private set; }

        public DataLinkLayerClient DataLinkLayerClient
        {
            get { return m_dataLinkLayerClient; }
        }

        public string DataLinkLayerURL
        {
            get
            {
                return m_dataLinkLayerURL;
            }
            set
            {
                // When the value fails this check, the previous URL, client and list are kept and
                // only HasDataLinkLayer drops to false.
                if (FLibValidation.IsString(value))
                {
                    m_dataLinkLayerURL = value;

                    var endpointAddress = new EndpointAddress(m_dataLinkLayerURL);

                    var basicHttpBinding = new BasicHttpBinding();
                    // Buffer and quota limits are raised to int.MaxValue (2147483647) so large
                    // service responses are not rejected; element nesting is capped at 32 levels.
                    basicHttpBinding.MaxBufferPoolSize = 2147483647;
                    basicHttpBinding.MaxBufferSize = int.MaxValue;
                    basicHttpBinding.MaxReceivedMessageSize = 2147483647;
                    basicHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxDepth = 32;
                    basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    basicHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    // Windows credentials; an https:// URL also encrypts the messages (Transport),
                    // an http:// URL sends them without message security. The Message settings
                    // below have no effect in either mode.
                    basicHttpBinding.Security.Mode = endpointAddress.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                    basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    basicHttpBinding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
                    basicHttpBinding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;

                    m_dataLinkLayerClient = new DataLinkLayerClient(basicHttpBinding, endpointAddress);
                    // The service sees the current process's Windows identity and may impersonate
                    // it.
                    m_dataLinkLayerClient.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
                    m_dataLinkLayerClient.ClientCredentials.Windows.ClientCredential = CredentialCache.DefaultNetworkCredentials;

                    // The connection list is fetched from the service of each URL set, so it
                    // belongs to the current client. The service call can throw out of this
                    // setter, and HasDataLinkLayer is set only after it succeeds.
                    m_databaseConnectionList = new List<DatabaseConnection>(m_dataLinkLayerClient.GetDatabaseConnections().DatabaseConnectionList);

                    this.HasDataLinkLayer = true;
                }
                else
                {
                    this.HasDataLinkLayer = false;
                }
            }
        }

        public List<DatabaseConnection> DatabaseConnectionList
        {
            // Returns the live list, so callers that change it also change what
            // IsValidDatabaseConnectionName matches.
            get { return m_databaseConnectionList; }
        }

        // ------------------------------------------
        // DatabaseConnection functions
        // ------------------------------------------

        public bool IsValidDatabaseConnectionName(string DatabaseConnectionName)
        {
            try
            {
                // Without a fetched list there is nothing to match, so every name is rejected.
                if (m_dataLinkLayerClient == null || m_databaseConnectionList == null)
                {
                    return false;
                }

                // Both sides are upper-cased, so "sales" matches a connection named "Sales". Any
                // exception, such as a null name, ends in the catch and returns false.
                DatabaseConnectionName = DatabaseConnectionName.ToUpper();

                foreach (DatabaseConnection databaseConnection in this.DatabaseConnectionList)
                {
                    if (databaseConnection.Name.ToUpper() == DatabaseConnectionName)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Provider functions
        // ------------------------------------------


        /// <summary>
        /// Builds the hash of the library file that callers embed in their code
        /// and pass to the constructor - helpful just incase the library is hacked
        /// </summary>
        internal string GetHash()
        {
            byte[] bytes;

            try
            {
                // Hashes this assembly's own .dll in the directory from
                // FLibHelper.GetAssemblyDirectory. FileShare.ReadWrite lets the file be read while
                // it is loaded. MD5 yields the 16 bytes the Guid constructor below requires.
                FileStream fs = new FileStream(Path.Combine(FLibHelper.GetAssemblyDirectory(), Assembly.GetExecutingAssembly().GetName().Name + ".dll"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
                bytes = md5Provider.ComputeHash(fs);
                fs.Close();
            }
            catch
            {
                // Used when reading or hashing the file fails for any reason, so the method still
                // returns a string.
                bytes = new byte[] { 37, 29, 31, 36, 38, 45, 8, 47, 10, 1, 3, 38, 30, 32, 37, 39 };
            }

            // Both strings use the braced, hyphenated 38-character form, so every index in the
            // loop below is valid in each.
            var strData = ("{" + new Guid(36, 28, 30, 35, 37, 44, 7, 46, 9, 0, 2).ToString() + "}").ToUpper();
            var md5HashData = ("{" + new Guid(bytes).ToString() + "}").ToUpper();
            var mixed = string.Empty;
            var c = 0;
            var d = 0;
            // XORs the two strings character by character and appends each code as uppercase hex
            // without padding. Matching braces and hyphens give 0, which is written as "0". An 'A'
            // (0x41) against a '3' (0x33) gives 0x72, which is written as "72". The length of the
            // result therefore varies.
            for (var i = 0; i <= md5HashData.Length - 1; i++)
            {
                d = System.Convert.ToChar(md5HashData.Substring(i, 1));
                c = System.Convert.ToChar(strData.Substring(i, 1));
                mixed = mixed + ((int)System.Convert.ToChar(c ^ d)).ToString("X").ToUpper();
            }
            return mixed;
        }

    }
}
