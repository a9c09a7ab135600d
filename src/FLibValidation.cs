using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace FuncLib
{
    /// <summary>
    /// FLibValidation.
    /// </summary>
    public static class FLibValidation
    {
        /// <summary>
        /// IsDataSet.
        /// </summary>
        /// <param name="dataSet">DataSet.</param>
        /// <returns>bool.</returns>
        public static bool IsDataSet(DataSet dataSet)
        {
            try
            {
                // A DataSet with zero tables counts as false.
                if ((dataSet != null) && (dataSet.Tables != null) && (dataSet.Tables.Count > 0))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsDataTable.
        /// </summary>
        /// <param name="dataTable">DataTable.</param>
        /// <returns>bool.</returns>
        public static bool IsDataTable(DataTable dataTable)
        {
            try
            {
                // A table with no columns counts as false.
                if ((dataTable != null) && (dataTable.Columns.Count > 0))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsFQDN.
        /// </summary>
        /// <param name="FQDN">string.</param>
        /// <returns>bool.</returns>
        public static bool IsFQDN(string FQDN)
        {
            try
            {
                // Every label but the last may hold digits and inner hyphens; the last is letters.
                Regex regex = new Regex(@"^(?!-)[A-Za-z0-9-]{1,63}(?<!-)(\.(?!-)[A-Za-z0-9-]{1,63}(?<!-))*\.[A-Za-z]{2,}$");
                // Null input throws inside Match and yields false. At least one dot is required,
                // so "localhost" and names with a trailing dot fail.
                return regex.Match(FQDN).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsGUID.
        /// </summary>
        /// <param name="GUID">string.</param>
        /// <returns>bool.</returns>
        public static bool IsGUID(string GUID)
        {
            try
            {
                if (!IsString(GUID))
                {
                    return false;
                }

                // The "GUID=" prefix is matched case-insensitively and stripped. Exactly "GUID="
                // is left as is and fails the pattern.
                if (GUID.ToUpper().StartsWith("GUID=") && GUID.Length >= 6)
                {
                    GUID = GUID.Substring(5);
                }

                // Braces are optional on input. Adding the missing ones lets bare, one-sided and
                // braced forms all match.
                if (!GUID.StartsWith("{"))
                {
                    GUID = "{" + GUID;
                }

                if (!GUID.EndsWith("}"))
                {
                    GUID += "}";
                }

                // The pattern requires 8-4-4-4-12 hex digits inside braces.
                Regex reGUID = new Regex(@"^{[\da-fA-F]{8}-[\da-fA-F]{4}-[\da-fA-F]{4}-[\da-fA-F]{4}-[\da-fA-F]{12}}$");
                return reGUID.Match(GUID).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsInt.
        /// </summary>
        /// <param name="strValue">string.</param>
        /// <returns>bool.</returns>
        public static bool IsInt(string strValue)
        {
            try
            {
                if (strValue == null)
                {
                    return false;
                }

                // This uses the current culture and allows surrounding whitespace and a sign.
                // Values outside Int32 give false.
                if (int.TryParse(strValue, out _))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsMACAddress.
        /// </summary>
        /// <param name="MACAddress">string.</param>
        /// <returns>bool.</returns>
        public static bool IsMACAddress(string MACAddress)
        {
            try
            {
                // Six hex pairs separated by ':' or '-', which may be mixed. The bare 12-digit
                // form that SendWoLMagicPackage parses does not match.
                Regex regex = new Regex(@"^([0-9A-Fa-f]{2}[:-][0-9A-Fa-f]{2}[:-][0-9A-Fa-f]{2}[:-][0-9A-Fa-f]{2}[:-][0-9A-Fa-f]{2}[:-][0-9A-Fa-f]{2})$");
                return regex.Match(MACAddress).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsMailAddress.
        /// </summary>
        /// <param name="emailAddress">string.</param>
        /// <returns>bool.</returns>
        public static bool IsMailAddress(string emailAddress)
        {
			// There is no try here, so null input throws to the caller. The domain needs at least
			// one dot and must end in letters, and a quoted local part is allowed.
			Regex regex = new Regex(@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$", RegexOptions.IgnoreCase);
			return regex.IsMatch(emailAddress);
        }

        /// <summary>
        /// IsNumeric.
        /// </summary>
        /// <param name="Expression">object.</param>
        /// <returns>bool.</returns>
        public static bool IsNumeric(object Expression)
        {
            // Variable to collect the Return value of the TryParse method.
            bool isNum;

            // Define variable to collect out parameter of the TryParse method. If the conversion fails, the out parameter is zero.
            double retNum;

            // The TryParse method converts a string in a specified style and culture-specific format to its double-precision floating point number equivalent.
            // The TryParse method does not generate an exception if the conversion fails. If the conversion passes, True is returned. If it does not, False is returned.
            isNum = double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        /// <summary>
        /// IsIPAddress.
        /// </summary>
        /// <param name="ipAddress">string.</param>
        /// <returns>bool.</returns>
        public static bool IsIPAddress(string ipAddress)
        {
            try
            {
                IPAddress TempIP = null;

                // IPv6 and abbreviated IPv4 forms such as "10.1" also pass.
                if (IPAddress.TryParse(ipAddress, out TempIP))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsString.
        /// </summary>
        /// <param name="strValue">string.</param>
        /// <returns>bool.</returns>
        public static bool IsString(string strValue)
        {
			try
            {
                if (strValue == null)
                {
                    return false;
                }

                // Whitespace-only input counts as false.
                if (!string.IsNullOrEmpty(strValue.Trim()))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// IsXmlDocument.
        /// </summary>
        /// <param name="XMLDocument">XmlDocument.</param>
        /// <param name="RootNode">string.</param>
        /// <returns>bool.</returns>
        public static bool IsXmlDocument(XmlDocument XMLDocument, string RootNode)
        {
            try
            {
                // Any exception from the root-node lookup is reported as false.
                return FLibXML.XMLNodeExist(ref XMLDocument, RootNode);
            }
            catch
            {
                return false;
            }
        }
    }
}
