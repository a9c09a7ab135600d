/*
 * Collects general-purpose helpers: a thread-safe cancel flag, an FTP file upload, extension
 * methods that convert bools, byte arrays, strings, dates and DataTable rows, a time-limited
 * encrypted access token, an XML-serializable SqlParameter wrapper, an XML settings reader and an
 * HTML tidy wrapper. Most converters catch their own exceptions and return a fallback value (null,
 * empty string, 0, false or a fixed DateTime) instead of throwing, so callers must test for those
 * values. The access token goes through FLibSerialization and FLibStringTransformer in both
 * directions, so Get and IsValid depend on Encrypt and Decrypt matching. FLibConfiguration parses
 * its file once in the constructor, and later lookups only read the resulting dictionary.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Management;
using System.Management.Automation;
using System.Net;
using System.Reflection;
using System.Runtime.Caching;
using System.ServiceModel.Security;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Globalization;
using System.IO.Compression;
using System.Linq;

namespace FuncLib
{
    /// <summary>
    /// A one-way cancel flag shared between threads: once Cancel sets it there is no reset, and
    /// workers either poll IsCancellationRequested or call ThrowIfCancellationRequested at safe
    /// points.
    /// </summary>
    public class FLibCanceler
    {
        /// <summary>
        /// Created in the constructor and used for every read and write of m_CancelRequest, so a
        /// Cancel on one thread is seen by readers on others.
        /// </summary>
        private readonly object m_CancelLocker;
        private bool m_CancelRequest;

        public bool IsCancellationRequested
        {
            get
            {
                lock (this.m_CancelLocker)
                {
                    return this.m_CancelRequest;
                }
            }
        }

        public void Cancel()
        {
            lock (this.m_CancelLocker)
            {
                this.m_CancelRequest = true;
            }
        }

        public void ThrowIfCancellationRequested()
        {
            // Throws the standard OperationCanceledException so callers can unwind with the usual
            // cancellation handling.
            if (this.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
        }
        public FLibCanceler()
        {
            this.m_CancelLocker = new object();
        }
    }

    /// <summary>
    /// Uploads one local file to an FTP server; failures are logged through the provider and
    /// reported as false rather than thrown.
    /// </summary>
    public sealed class FLibFTP
    {
        /// <summary>
        /// Used only in the catch path of UploadFile, to log the failure.
        /// </summary>
        private readonly FLibProvider m_flibProvider = null;

        public FLibFTP(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        // http://msdn.microsoft.com/en-us/library/ms229715.aspx
        public bool UploadFile(string FTPAddress, string FilePath, string UserName = null, string Password = null)
        {
            // Captured before the try so the catch block can tell the logger which method failed.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

            try
            {
                var request = (FtpWebRequest)WebRequest.Create(FTPAddress + "/" + Path.GetFileName(FilePath));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                // A null UserName selects the process's default credentials and Password is then
                // ignored.
                if (UserName == null)
                {
                    request.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    request.Credentials = new NetworkCredential(UserName, Password);
                }
                // Passive mode, binary transfer, and the control connection is not kept alive
                // after this request.
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;

                // Copy the contents of the file to the request stream.
                using FileStream fileStreamSource = File.OpenRead(FilePath);
                // The whole file is buffered in memory before the request stream is opened.
                var fileContents = new byte[fileStreamSource.Length];
                fileStreamSource.Read(fileContents, 0, fileContents.Length);
                fileStreamSource.Close();

                using Stream requestStream = request.GetRequestStream();
                requestStream.Write(fileContents, 0, fileContents.Length);
                requestStream.Close();

                // Success is reported once the bytes are written without an exception; the method
                // does not call GetResponse.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing file or a network error, is logged at Error
                // level and turned into false.
                m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
    }

    public static class BoolExtensions
    {
        /// <summary>
        /// true gives "1" and false gives "0".
        /// </summary>
        public static string ToIntString(this bool b)
        {
            return Convert.ToInt32(b).ToString();
        }
    }

    public static class ByteExtensions
    {
        public static string ByteArrayToString(this byte[] b)
        {
            try
            {
                // Produces uppercase hex pairs with no separators, e.g. {0x0A, 0xFF} gives "0AFF";
                // a null array throws inside BitConverter and ends in the empty-string fallback.
                return BitConverter.ToString(b).Replace("-", "");
            }
            catch
            {
                return String.Empty;
            }
        }
    }

    /// <summary>
    /// Maps DataTable rows to new objects by reflection, one object per row, in row order.
    /// </summary>
    public static class FLibDataTableExtensions
    {
        public static IList<T> ToList<T>(this DataTable table) where T : new()
        {
            // Every public property of T is used, so each needs a column of the same name; a
            // missing column makes the row indexer throw, and the value must already be assignable
            // to the property type because SetValue does not convert.
            IList<PropertyInfo> properties = typeof(T).GetProperties().ToList();
            IList<T> result = new List<T>();

            foreach (var row in table.Rows)
            {
                var item = CreateItemFromRow<T>((DataRow)row, properties);
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// In mappings the keys are property names and the values are column names.
        /// </summary>
        public static IList<T> ToList<T>(this DataTable table, Dictionary<string, string> mappings) where T : new()
        {
            IList<PropertyInfo> properties = typeof(T).GetProperties().ToList();
            IList<T> result = new List<T>();

            foreach (var row in table.Rows)
            {
                var item = CreateItemFromRow<T>((DataRow)row, properties, mappings);
                result.Add(item);
            }

            return result;
        }

        private static T CreateItemFromRow<T> (DataRow row, IList<PropertyInfo> properties) where T : new()
        {
            var item = new T();
            foreach (var property in properties)
            {
                // A DBNull cell leaves the property at whatever new T() gave it.
                if (row[property.Name] != DBNull.Value)
                {
                    property.SetValue(item, row[property.Name], null);
                }
            }
            return item;
        }

        private static T CreateItemFromRow<T>(DataRow row, IList<PropertyInfo> properties, Dictionary<string, string> mappings) where T : new()
        {
            var item = new T();
            foreach (var property in properties)
            {
                if (mappings.ContainsKey(property.Name) && row[mappings[property.Name]] != DBNull.Value)
                {
                    // Only properties listed in mappings are filled, from the mapped column name;
                    // as above, DBNull leaves the property at its default.
                    property.SetValue(item, row[mappings[property.Name]], null);
                }
            }
            return item;
        }
    }

    /// <summary>
    /// A time-limited token: Get encrypts the current UTC time and IsValid decrypts it and checks
    /// its age.
    /// </summary>
    public static class FLibDateTimeAccessToken
    {
        public static string Get()
        {
            // The token carries only the serialized UTC issue time.
            string sSerializedDateTime = FLibSerialization.SerializeToString(DateTime.Now.ToUniversalTime());
            FLibStringTransformer stringTransformer = new FLibStringTransformer();
            return stringTransformer.Encrypt(sSerializedDateTime);
        }

        /// <summary>
        /// Seconds is the maximum accepted age; the default of 600 is ten minutes.
        /// </summary>
        public static bool IsValid(string DateTimeAccessToken, int Seconds = 600)
        {
            try
            {
                DateTime now = DateTime.Now; now = now.ToUniversalTime();
                // dtMax is the oldest accepted issue time: at now 12:10:00 with 600 seconds it is
                // 12:00:00, so a token issued at 11:59:59 fails. Only this lower bound is checked,
                // so a later issue time also passes.
                DateTime dtMax = now.AddSeconds(Seconds * -1);
                FLibStringTransformer stringTransformer = new FLibStringTransformer();
                DateTime dtSerial = (DateTime)FLibSerialization.DeserializeFromString(stringTransformer.Decrypt(DateTimeAccessToken), typeof(DateTime));
                return dtSerial >= dtMax;
            }
            catch
            {
                // Any exception while decrypting or deserializing makes the token invalid instead
                // of propagating.
                return false;
            }
        }
    }

    public static class DateTimeExtensions
    {
        // Transform a DateTime to DMTF format
        // http://stackoverflow.com/a/8975246
        public static string ToDMTFDateTime(this DateTime d)
        {
            // Produces the DMTF date-time string format used by WMI.
            return ManagementDateTimeConverter.ToDmtfDateTime(d);
        }

        // http://stackoverflow.com/a/8975246
        public static string ToSQLDateTime(DateTime d)
        {
            // Not an extension method, since the parameter lacks this. Each part is zero-padded,
            // e.g. month 3 becomes "03" and hour 7 becomes "07"; the milliseconds are always
            // ".000" and the time zone is not converted.
            return
                string.Format("{0}-{1}-{2}T{3}:{4}:{5}.000",
                    d.Year.ToString().PadLeft(4, '0'),
                    d.Month.ToString().PadLeft(2, '0'),
                    d.Day.ToString().PadLeft(2, '0'),
                    d.Hour.ToString().PadLeft(2, '0'),
                    d.Minute.ToString().PadLeft(2, '0'),
                    d.Second.ToString().PadLeft(2, '0')
                );
        }

        public static DateTime DMTFToDateTime(this string d)
        {
            try
            {
                // A malformed DMTF string yields DateTime.MinValue instead of an exception, so
                // callers should compare against MinValue.
                return ManagementDateTimeConverter.ToDateTime(d);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
    }

    /// <summary>
    /// Wraps a SqlParameter so that its five exposed settings can be XML-serialized while the
    /// SqlParameter itself is XmlIgnore. The parameterless constructor, which XmlSerializer needs,
    /// creates an empty SqlParameter that deserialization then fills through the properties.
    /// </summary>
    [Serializable()]
    public class FLibSQLParameter
    {
        private SqlParameter m_param;

        public FLibSQLParameter()
        {
            m_param = new SqlParameter();
        }

        /// <summary>
        /// The given parameter is stored as-is; with null, every wrapper property would throw
        /// NullReferenceException.
        /// </summary>
        public FLibSQLParameter(SqlParameter param)
        {
            SqlParam = param;
        }

        [XmlIgnore()]
        public SqlParameter SqlParam
        {
            get
            {
                return m_param;
            }
            set
            {
                m_param = value;
            }
        }

        /// <summary>
        /// This and the following properties read and write the wrapped SqlParameter directly, so
        /// changes show on SqlParam at once.
        /// </summary>
        public System.Data.DbType DbType
        {
            get
            {
                return this.SqlParam.DbType;
            }
            set
            {
                this.SqlParam.DbType = value;
            }
        }
        public System.Data.ParameterDirection Direction
        {
            get
            {
                return this.SqlParam.Direction;
            }
            set
            {
                this.SqlParam.Direction = value;
            }
        }
        public string ParameterName
        {
            get
            {
                return this.SqlParam.ParameterName;
            }
            set
            {
                this.SqlParam.ParameterName = value;
            }
        }
        public int Size
        {
            get
            {
                return this.SqlParam.Size;
            }
            set
            {
                this.SqlParam.Size = value;
            }
        }
        public object Value
        {
            get
            {
                return this.SqlParam.Value;
            }
            set
            {
                this.SqlParam.Value = value;
            }
        }
    }

    /// <summary>
    /// Loads an XML settings file once and flattens it into "namespace.setting" keys.
    /// </summary>
    public class FLibConfiguration
    {
        private readonly string m_ConfigurationFile;
        private readonly Dictionary<string, string> m_Dictionary;
        private XmlDocument m_ConfigurationXmlFile;

        public FLibConfiguration(string ConfigurationFile)
        {
            this.m_ConfigurationFile = string.Empty;
            this.m_Dictionary = new Dictionary<string, string>();
            this.m_ConfigurationXmlFile = new XmlDocument();

            // A missing file, or a root element other than "configuration", throws at
            // construction, so a constructed instance always holds a parsed file.
            if (!File.Exists(ConfigurationFile)) { throw new Exception("The configuration file " + ConfigurationFile + " doesn't exist."); }
            this.m_ConfigurationFile = ConfigurationFile;

            this.m_ConfigurationXmlFile.Load(this.m_ConfigurationFile);
            if (this.m_ConfigurationXmlFile.DocumentElement.Name != "configuration") { throw new Exception("The configuraiton file " + this.m_ConfigurationFile + " isn't a valid xml configuration file."); }
            this.ReadConfigurationFile();
        }

        // Returns the value of Namespace.Setting.
        public string GetSetting(string NameSpaceDotSetting)
        {
            // An unknown key returns an empty string, not null, so an absent setting and an
            // empty-valued one look the same.
            if (this.m_Dictionary.ContainsKey(NameSpaceDotSetting))
            {
                return m_Dictionary[NameSpaceDotSetting];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Walks namespace elements by 1-based XPath position until the first missing index, and
        /// walks each namespace's setting elements the same way. For example, namespace name="db"
        /// holding setting name="host" with value "x" gives the key "db.host" mapped to "x".
        /// </summary>
        private void ReadConfigurationFile()
        {
            int i = 1; string xPathNameSpace = "/configuration/namespace[" + i.ToString() + "]";
            while (FLibXML.XMLNodeExist(ref this.m_ConfigurationXmlFile, xPathNameSpace))
            {
                string NameSpaceName = FLibXML.XMLNodeGetAttributeValue(ref this.m_ConfigurationXmlFile, xPathNameSpace, "name");

                int j = 1; string xPathSetting = "/configuration/namespace[@name='" + NameSpaceName + "']/setting[" + j.ToString() + "]";
                while (FLibXML.XMLNodeExist(ref this.m_ConfigurationXmlFile, xPathSetting))
                {
                    string SettingName = FLibXML.XMLNodeGetAttributeValue(ref this.m_ConfigurationXmlFile, xPathSetting, "name");
                    string SettingValue = FLibXML.XMLNodeGetInnerText(ref this.m_ConfigurationXmlFile, xPathSetting + "/value");
                    // Apostrophes are removed from the namespace part of the key only, so
                    // namespace "o'k" with setting "a" gives "ok.a".
                    string hashkey = NameSpaceName.Replace("'", "") + "." + SettingName;
                    // The first occurrence of a key wins; later duplicates are ignored.
                    if (!this.m_Dictionary.ContainsKey(hashkey)) { this.m_Dictionary.Add(hashkey, SettingValue); }
                    j++; xPathSetting = "/configuration/namespace[@name='" + NameSpaceName + "']/setting[" + j.ToString() + "]";
                }

                i++; xPathNameSpace = "/configuration/namespace[" + i.ToString() + "]";
            }
        }
    }

    public static class StringExtensions
    {
        // Transform a hex string to a string
        // Example: 3930 => 90
        public static string HexToString(this string hex)
        {
            try
            {
                // An odd length or a non-hex pair returns null through the catch. Each pair
                // becomes one character code, e.g. "4142" gives "AB".
                if ((hex.Length % 2) != 0) { throw new Exception(); }
                var sb = new StringBuilder();
                for (int i = 0; i < (hex.Length / 2); i++)
                {
                    sb.Append((char)Convert.ToUInt16(hex.Substring(i * 2, 2), 16));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unparseable text gives the default DateTime (MinValue), because TryParse sets the out
        /// value to default on failure; parsing uses the current culture.
        /// </summary>
        public static DateTime ToDateTime(this string strValue)
        {
            DateTime dt = new DateTime();
            DateTime.TryParse(strValue, out dt);
            return dt;
        }

        /// <summary>
        /// Like ToDateTime, but falls back to the current local time instead of MinValue.
        /// </summary>
        public static DateTime ToDateTimeSCCM(this string strValue)
        {
            DateTime result = new DateTime();
            if (DateTime.TryParse(strValue, out result))
            {
                return result;
            }
            else
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Non-numeric, out-of-range or null input gives 0.
        /// </summary>
        public static int ToInt32(this string strValue)
        {
            int result;
            if (int.TryParse(strValue, out result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Accepts TRUE, YES, OUI or 1 in any letter case; anything else gives false, and null also
        /// gives false because ToUpper throws into the catch.
        /// </summary>
        public static bool ToBoolean (this string boolValue)
        {
            bool result = false;
            try
            {
                boolValue = boolValue.ToUpper();
                if (boolValue == "TRUE" || boolValue == "YES" || boolValue == "OUI" || boolValue == "1") { result = true; }
            }
            catch
            {
                return false;
            }
            return result;
        }

        // Transform a hex string to a byte array
        // Example: FF00EE01
        public static byte[] ToByteArray(this string byteString)
        {
            try
            {
                // An odd length, like a non-hex pair, returns null through the catch.
                if ((byteString.Length % 2) != 0) { throw new Exception(); }
                var bytes = new byte[byteString.Length / 2];
                // Steps by two characters; bytes[i / 2] maps each pair to one byte, e.g. "FF00" gives
                // {255, 0}.
                for (int i = 0; i < byteString.Length; i += 2)
                {
                    bytes[i / 2] = byte.Parse(byteString.Substring(i, 2), NumberStyles.HexNumber);
                }
                return bytes;
            }
            catch
            {
                return null;
            }
        }

        public static string ToHexString(this string str)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < str.Length; i++)
                {
                    // Each character becomes lowercase hex with no padding, so codes below 0x10
                    // give one digit, e.g. "A\n" gives "41a", and the output does not always split
                    // into fixed pairs.
                    sb.Append(Convert.ToInt32(str[i]).ToString("x"));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        public static string StringToMD5String(this string stringValue)
        {
            // When FLibValidation.IsString rejects the input, an empty string is returned without
            // hashing.
            if (!FLibValidation.IsString(stringValue)) { return string.Empty; }
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] md5Data = ASCIIEncoding.Default.GetBytes(stringValue);
            // The result is 32 uppercase hex characters with the dashes removed.
            return BitConverter.ToString(md5.ComputeHash(md5Data)).Replace("-", null);
        }

        public static string StringToSortedMD5String(this string stringValue)
        {
            // Sorting first makes anagrams such as "abc" and "cab" hash the same.
            return StringToMD5String(StringToSortedString(stringValue));
        }

        public static string StringToSortedString(this string stringValue)
        {
            if (!FLibValidation.IsString(stringValue)) { return string.Empty; }
            char[] sorted = stringValue.ToCharArray();
            // Chars sort by ordinal value, so uppercase comes before lowercase: "baA" gives "Aab".
            Array.Sort(sorted);
            return new string(sorted);
        }

        public static string ToTitleCase(this string stringValue)
        {
            // Uppercases a word character only at the start or right after a whitespace character
            // and leaves the rest unchanged, e.g. "hello wORLD" gives "Hello WORLD".
            return Regex.Replace(stringValue, @"(^\w)|(\s\w)", m => m.Value.ToUpper());
        }
    }

    /// <summary>
    /// Derives from Tidy, but ParseHtml works on the Tidy instance passed in, not on this object.
    /// </summary>
    public sealed class FLibTidyHtml : TidyNet.Tidy
    {
        public string ParseHtml(TidyNet.Tidy tidy, string html)
        {
            int Errors, Warnings;
            // The error and warning counts are computed and then discarded.
            return ParseHtml(tidy, html, out Errors, out Warnings);
        }

        public string ParseHtml(TidyNet.Tidy tidy, string html, out int Errors, out int Warnings)
        {
            TidyNet.TidyMessageCollection messages = new TidyNet.TidyMessageCollection();
            MemoryStream input_doc = new MemoryStream();
            MemoryStream output_doc = new MemoryStream();

            byte[] htmlBytes = System.Text.Encoding.UTF8.GetBytes(html);
            input_doc.Write(htmlBytes, 0, htmlBytes.Length);
            // Rewinds the stream so Parse reads the HTML from its first byte.
            input_doc.Position = 0;
            tidy.Parse(input_doc, output_doc, messages);
            string sResult = System.Text.Encoding.UTF8.GetString(output_doc.ToArray());

            Errors = messages.Errors;
            Warnings = messages.Warnings;
            // Any parse error returns the original html unchanged; warnings alone still return the
            // tidied output.
            if (Errors != 0) { sResult = html; }

            return sResult;
        }
    }
}
