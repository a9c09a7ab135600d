#region namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace FuncLib {

    /// <summary>
    /// Functions library for Converter.
    /// <br></br><br></br>Please use reflection for execution.
    /// <br></br>Example: Assembly.GetExecutingAssembly().GetType(ClassName).
    /// </summary>
    public static class FLibConverter {

        #region BoolToIntString
        /// <summary>
        /// Convert a bool value to a int string.
        /// </summary>
        /// <param name="boolValue">Bool value to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result TRUE In as String will be the return value.</returns>
        public static string BoolToIntString(bool boolValue) {
            // True gives "1" and false gives "0".
            return Convert.ToInt32(boolValue).ToString();
        }
        #endregion

        #region ByteArrayToString
        /// <summary>
        /// Converts a byte[] value to a string.
        /// </summary>
        /// <param name="ByteArray">Byte[] value to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string ByteArrayToString(byte[] ByteArray) {
            try {
                // A dash-free upper-case hex string is returned. Example: {0x0A, 0xFF} gives
                // "0AFF". A null array throws and returns empty.
                return BitConverter.ToString(ByteArray).Replace("-", null);
            } catch {
                return string.Empty;
            }
        }
        #endregion

        #region DataTableRowToString
        /// <summary>
        /// Converts a DataTable Row to a string.
        /// <br></br>This function will be used to compare data within DataTable.
        /// <br></br>Please select which columns you need to exclude and which columns are part of the compare.
        /// </summary>
        /// <param name="dataTable">DataTable to convert.</param>
        /// <param name="row">Row to convert.</param>
        /// <param name="excludedColumns">Columns to exclude.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string DataTableRowToString(ref DataTable dataTable, int row, List<string> excludedColumns = null) {
            try {
                StringBuilder stringBuilder = new StringBuilder();
                for (int column = 0; column < dataTable.Columns.Count; column++) {
                    if (excludedColumns == null)
                        stringBuilder.Append(dataTable.Rows[row][dataTable.Columns[column].ColumnName].ToString().ToUpper());
                    else
                        if (!excludedColumns.Contains(dataTable.Columns[column].ColumnName.ToUpper()))
                            stringBuilder.Append(dataTable.Rows[row][dataTable.Columns[column].ColumnName].ToString().ToUpper());
                }
                return stringBuilder.ToString();
            } catch {
                return string.Empty;
            }
        }
        #endregion

        #region DateTimeToDMTFDateTime
        /// <summary>
        /// Converts a DateTime to a DMTF String in local time zone.
        /// <br></br>This Function will create output like 'yyyyMMddhhmmss.mmmmmmsutc'.
        /// </summary>
        /// <param name="oDate">DateTime to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string DateTimeToDMTFDateTime(DateTime oDate) {
            return ManagementDateTimeConverter.ToDmtfDateTime(oDate);
        }
        #endregion

        #region DateTimeToDCXDateTime
        /// <summary>
        /// Converts a DateTime to DCX format string.
        /// <br></br>This Function will create output like '####-##-## ##:##:##'.
        /// </summary>
        /// <param name="datetime">DateTime to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string DateTimeToDCXDateTime(DateTime datetime) {
            // Each part is zero-padded. Example: 5 Mar 2021 09:07:03 gives "2021-03-05 09:07:03".
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}",
                datetime.Year.ToString().PadLeft(4, '0'),
                datetime.Month.ToString().PadLeft(2, '0'),
                datetime.Day.ToString().PadLeft(2, '0'),
                datetime.Hour.ToString().PadLeft(2, '0'),
                datetime.Minute.ToString().PadLeft(2, '0'),
                datetime.Second.ToString().PadLeft(2, '0'));
        }
        #endregion

        #region DateTimeToSQLDate
        /// <summary>
        /// Converts a DateTime to SQL date format string
        /// <br></br>This Function will create output like '####-##-##'.
        /// </summary>
        /// <param name="datetime">DateTime to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string DateTimeToSQLDate(DateTime datetime) {
            // No separators are written despite the summary. Example: 5 Mar 2021 becomes
            // "20210305".
            return string.Format("{0}{1}{2}",
                datetime.Year.ToString().PadLeft(4, '0'),
                datetime.Month.ToString().PadLeft(2, '0'),
                datetime.Day.ToString().PadLeft(2, '0'));
        }
        #endregion

        #region DateTimeToSQLDateTime
        /// <summary>
        /// Converts a DateTime to SQL date time format string
        /// <br></br>This Function will create output like '####-##-## ##:##:##'.
        /// </summary>
        /// <param name="datetime">DateTime to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string DateTimeToSQLDateTime(DateTime datetime) {
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}",
                datetime.Year.ToString().PadLeft(4, '0'),
                datetime.Month.ToString().PadLeft(2, '0'),
                datetime.Day.ToString().PadLeft(2, '0'),
                datetime.Hour.ToString().PadLeft(2, '0'),
                datetime.Minute.ToString().PadLeft(2, '0'),
                datetime.Second.ToString().PadLeft(2, '0'));
        }
        #endregion

        #region DMTFDateTimeToDateTime
        /// <summary>
        /// Converts a DMTF DateTime to a DateTime.
        /// </summary>
        /// <param name="sDateTime">DMTF DateTime to convert.</param>
        /// <returns>DateTime with the converted value.
        /// <br></br>If it's was not possible to get the result an DateTime.MinValue will be the return value.</returns>
        public static DateTime DMTFDateTimeToDateTime(string sDateTime) {
            try {
                // A malformed DMTF string throws inside the converter and gives DateTime.MinValue.
                return ManagementDateTimeConverter.ToDateTime(sDateTime);
            } catch {
                return DateTime.MinValue;
            }
        }
        #endregion

        #region HexStringToString
        /// <summary>
        /// Converts a Hex to a string value.
        /// </summary>
        /// <param name="hex">Hex to convert to a string.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result NULL will be the return value.</returns>
        public static string HexStringToString(string hex) {
            try {
                // An odd length is rejected because each character takes exactly two hex digits.
                if (hex.Length % 2 != 0)
                    throw new Exception("Unable to convert hex to string becouse of odd hex digit.");
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < hex.Length / 2; i++)
                    stringBuilder.Append((char)Convert.ToUInt16(hex.Substring(i * 2, 2), 16));
                return stringBuilder.ToString();
            } catch {
                return null;
            }
        }
        #endregion

        #region ItemArrayToString
        /// <summary>
        /// Converts item array to string.
        /// </summary>
        /// <param name="itemArray">Item array to convert a string.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result an empty string will be the return value.</returns>
        public static string ItemArrayToString(Object[] itemArray) {
            try {
                // The capacity is only a starting size; items are joined upper-cased with no
                // separator. A null item throws and returns an empty string.
                StringBuilder stringBuilder = new StringBuilder(itemArray.Length);
                foreach (Object item in itemArray)
                    stringBuilder.Append(item.ToString().ToUpper());
                return stringBuilder.ToString();
            } catch {
                return string.Empty;
            }
        }
        #endregion

        #region StringToDateTime
        /// <summary>
        /// Converts a DateTime string to a DateTime value.
        /// </summary>
        /// <param name="strValue">DateTime string to converts.</param>
        /// <returns>DateTime with the converted value.
        /// <br></br>If it's was not possible to get the result a DateTime.MinValue will be the return value.</returns>
        public static DateTime StringToDateTime(string strValue) {
            DateTime retValue = new DateTime();
            // A failed parse leaves the default DateTime, which equals DateTime.MinValue.
            DateTime.TryParse(strValue, out retValue);
            return retValue;
        }

        /// <summary>
        /// Converts a DateTime string to a DateTime value.
        /// </summary>
        /// <param name="strValue">DateTime string to converts.</param>
        /// <returns>DateTime with the converted value.
        /// <br></br>If it's was not possible to get the result DateTime.Now will be the return value.</returns>
        public static DateTime StringToDateTimeSCCM(string strValue) {
            DateTime retValue = new DateTime();
            // Unlike StringToDateTime, a failed parse returns the current time rather than
            // MinValue.
            if (DateTime.TryParse(strValue, out retValue))
                return retValue;
            else
                return DateTime.Now;
        }
        #endregion

        #region StringToInt32
        /// <summary>
        /// Converts a string value to an int32 value.
        /// </summary>
        /// <param name="strValue">String value to convert.</param>
        /// <returns>Int32 to converted value.
        /// <br></br>If it's was not possible to get the result 0 will be the return value.</returns>
        public static Int32 StringToInt32(string strValue) {
            Int32 result = 0;
            // TryParse already sets the result to 0 on failure, including overflow and null input.
            if (Int32.TryParse(strValue, out result))
                return result;
            else
                return 0;
        }
        #endregion

        #region StringToBool
        /// <summary>
        /// Converts a string value to an bool value.
        /// <br></br>Converted value are supports TRUE, FALSE, ja, nein, yes and no.
        /// </summary>
        /// <param name="boolValue">String value to convert.</param>
        /// <returns>Bool with the converted value.
        /// <br></br>If it's was not possible to get the result FALSE will be the return value.</returns>
        public static bool StringToBool(string boolValue) {
            bool retValue = false;
            try {
                // The comparison is done upper-case, so "yes", "Yes" and "YES" all match. A null
                // input throws and returns false.
                boolValue = boolValue.ToUpper();
                if (boolValue == "TRUE" || boolValue == "JA" || boolValue == "YES" || boolValue == "TRUE")
                    retValue = true;
            } catch {
                return false;
            }
            return retValue;
        } 
        #endregion

        #region StringToByteArray
        /// <summary>
        /// Converts a string value to an byte[] value.
        /// </summary>
        /// <param name="byteString">String value to convert.</param>
        /// <returns>Byte[] with the converted value.
        /// <br></br>If it's was not possible to get the result a NULL will be the return value.</returns>
        public static byte[] StringToByteArray(string byteString) {
            try {
                // Two hex digits make each byte, so an odd length cannot be converted and returns
                // null.
                if (byteString.Length % 2 != 0)
                    throw new Exception("Unable to convert string to bye array becouse of odd string length.");
                byte[] bytes = new byte[byteString.Length / 2];
                for (int i = 0; i < byteString.Length; i += 2)
                    bytes[i / 2] = (byte)int.Parse(byteString.Substring(i, 2), NumberStyles.HexNumber);
                return bytes;
            } catch {
                return null;
            }
        }
        #endregion

        #region StringToHexString
        /// <summary>
        /// Converts a string value to an Hex value.
        /// </summary>
        /// <param name="str">String value to convert.</param>
        /// <returns>String with the converted hex value.
        /// <br></br>If it's was not possible to get the result a NULL will be the return value.</returns>
        public static string StringToHexString(string str) {
            try {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < str.Length; i++)
                    sb.Append(Convert.ToInt32(str[i]).ToString("X2"));
                return sb.ToString();
            } catch {
                return null;
            }
        }
        #endregion

        #region StringToTitleCase
        /// <summary>
        /// Converts a string value to an title case value.
        /// </summary>
        /// <param name="stringValue">String value to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result a empty string will be the return value.</returns>
        public static string StringToTitleCase(string stringValue) {
            // The first part of the pattern matches a lone letter and the second matches a letter
            // followed by more letters. Only the first letter is upper-cased, and the rest of each
            // run is lower-cased.
            return Regex.Replace(stringValue, @"(?<char>[a-z])(?<terminator>'?)(?<suffix>[^a-z]+|s\b|$)|(?<char>[a-z])(?<rest>[a-z]*)(?<terminator>'?)(?<suffix>[^a-z]+|s\b|$)", m => m.Groups["char"].Value.ToUpper() + m.Groups["rest"].Value.ToLower() + m.Groups["terminator"] + m.Groups["suffix"]);
        }
        #endregion

        #region StringToSecureString
        /// <summary>
        /// Converts a string value to a secure string.
        /// <br></br>The resulting value wil be read only!
        /// </summary>
        /// <param name="Password">String value to convert.</param>
        /// <returns>SecureString with the converted value.
        /// <br></br>If it's was not possible to get the result a NULL will be the return value.</returns>
        public static unsafe SecureString StringToSecureString(this String Password) {
            if (Password == null)
                throw new ArgumentNullException("Unable to convert empty string to secure String.");
            // Pinning the string lets SecureString copy the chars straight from memory without
            // creating another managed copy.
            fixed (char* passwordChars = Password) {
                SecureString secureString = new SecureString(passwordChars, Password.Length);
                // Read-only marking means callers cannot append to or change the result.
                secureString.MakeReadOnly();
                return secureString;
            }
        }
        #endregion

        #region StringToUnsecureString
        /// <summary>
        /// Converts a secure string to an string value.
        /// </summary>
        /// <param name="SecurePassword">SecureString value to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result a NULL will be the return value.</returns>
        public static string StringToUnsecureString(this SecureString SecurePassword) {
            if (SecurePassword == null)
                throw new ArgumentNullException("Unable to convert empty SecureString to String.");
            IntPtr unmanagedString = IntPtr.Zero;
            try {
                // The decrypted text is copied into unmanaged memory only long enough to build the
                // managed string.
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(SecurePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            } finally {
                // The unmanaged buffer is always zeroed and freed, even if the copy fails. The
                // returned managed string still holds the plain text.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }

        }
        #endregion

        #region ToString
        /// <summary>
        /// Converts a object to a string.
        /// </summary>
        /// <param name="obj">Object to convert.</param>
        /// <returns>String with the converted value.
        /// <br></br>If it's was not possible to get the result a empty string will be the return value.</returns>
        public static string ToString(object obj) {
            try {
                return obj.ToString();
            } catch {
                return string.Empty;
            }
        }
        #endregion
    }
}
