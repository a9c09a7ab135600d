using System;

using System.ComponentModel;


using System.Management;

namespace FuncLib
{
    /// <summary>
    /// FuncLib Functions to Format small portions of output strings.
    /// </summary>
    public static class FLibFormatter
    {
        /// <summary>
        /// Enumeration all possible formats to be used with FormatValue
        /// </summary>
        public enum FormatTypes
        {
            /// <summary>
            /// Format for Win32 form factor. Will return a string for the value of the appropriate integer in the Win32 enumeration.
            /// </summary>
            [Description("FormFactor")]
            FormFactor,

            /// <summary>
            /// Format for Win32 memory type. Will return a string for the value of the appropriate integer in the Win32 enumeration.
            /// </summary>
            [Description("MemoryType")]
            MemoryType,

            /// <summary>
            /// Intended for byte, int16, int, and long values. Formats integer values to display with thousand seperators
            /// </summary>
            [Description("Long")]
            Long,

            /// <summary>
            /// Intended for Single Precission Float Values. Formats the value with two decimal places.
            /// </summary>
            [Description("Float")]
            Float,

            /// <summary>
            /// Format number value from bytes to kilobytes.
            /// </summary>
            [Description("B2KB")]
            B2KB,

            /// <summary>
            /// Format number value from bytes to megabytes.
            /// </summary>
            [Description("B2MB")]
            B2MB,

            /// <summary>
            /// Format number value from bytes to gigabytes.
            /// </summary>
            [Description("B2GB")]
            B2GB,

            /// <summary>
            /// Format number value from bytes to Terrabytes.
            /// </summary>
            [Description("B2TB")]
            B2TB,

            /// <summary>
            /// Format number value from kilobytes to megabytes.
            /// </summary>
            [Description("KB2MB")]
            KB2MB,

            /// <summary>
            /// Format number value from kilobytes to gigabytes.
            /// </summary>
            [Description("KB2GB")]
            KB2GB,

            /// <summary>
            /// Format number value from kilobytes to Terrabytes.
            /// </summary>
            [Description("KB2TB")]
            KB2TB,

            /// <summary>
            /// Format number value from megabytes to gigabytes.
            /// </summary>
            [Description("MB2GB")]
            MB2GB,

            /// <summary>
            /// Format number value from megabytes to Terrabytes.
            /// </summary>
            [Description("MB2TB")]
            MB2TB,

            /// <summary>
            /// Format number value from gigabytes to Terrabytes.
            /// </summary>
            [Description("GB2TB")]
            GB2TB,

            /// <summary>
            /// Format a string in the yyyymmddHHmmss.ffffff+-0000 format to a Standard Date Time string handled by the system.
            /// </summary>
            [Description("DMTF2DateTime")]
            DMTF2DateTime
        }

        /// <summary>
        /// Formats a FormFactor value as a string.
        /// </summary>
        /// <param name="FormFactor">Numeric Value as a string to format.</param>
        /// <returns>FormFactor in Readable Format string.</returns>
        public static string GetFormFactor(string FormFactor)
        {
            // The value is matched as exact text, so input such as "01", " 2" or "2.0" never hits
            // a numbered case and falls through to the default text. Callers pass the WMI integer
            // already converted to a string.
            switch (FormFactor)
            {
                case "0":
                    return UNCHAIN.Base48k.w3I7d;

                case "1":
                    return UNCHAIN.Base48k.nDCnH;

                case "2":
                    return UNCHAIN.Base1k._Input;

                case "3":
                    return UNCHAIN.Base1k.BOutLBinputLBInput;

                case "4":
                    return UNCHAIN.Base1k._lB_input_LB;

                case "5":
                    return UNCHAIN.Base1k._lBin_output_LB;

                case "6":
                    return UNCHAIN.Base1k.BINput;

                case "7":
                    return UNCHAIN.Base1k.Input_Inut;

                case "8":
                    return UNCHAIN.Base1k.INpuT;

                case "9":
                    return UNCHAIN.Base1k.BOuT;

                case "10":
                    return UNCHAIN.Base1k.lInput_inpUtL;

                case "11":
                    return UNCHAIN.Base1k._InPut_inpU_;

                case "12":
                    return UNCHAIN.Base1k.IIIInPUUTTTT;

                // Any code outside 0 to 12, including an empty string, maps to this one fallback
                // text rather than throwing.
                default:
                    return UNCHAIN.Base48k.PDASW_byte;
            }
        }

        /// <summary>
        /// Formats a MemoryType value as a string.
        /// </summary>
        /// <param name="MemoryType">Numeric Value as a string to format.</param>
        /// <returns>MemoryType in Readable Format string.</returns>
        public static string GetMemoryType(string MemoryType)
        {
            // As with the form factor lookup, matching is on the exact string, so padded or
            // zero-prefixed numbers reach the default. There is no case for "0", so it also
            // reaches the default.
            switch (MemoryType)
            {
                case "1":
                    return UNCHAIN.Base48k.x041lAEdHAh;

                case "2":
                    return UNCHAIN.Base48k.x03801020x;

                case "3":
                    return UNCHAIN.Base48k.x02000901;

                case "4":
                    return UNCHAIN.Base48k.x010c0A09;

                case "5":
                    return UNCHAIN.Base48k.x06200a01;

                case "6":
                    return UNCHAIN.Base48k.x04a11801;

                case "7":
                    return UNCHAIN.Base48k.x05401001;

                case "8":
                    return UNCHAIN.Base48k.x06000c09;

                case "9":
                    return UNCHAIN.Base48k.x07211801;

                case "10":
                    return UNCHAIN.Base48k.x076f220A;

                case "11":
                    return UNCHAIN.Base48k.x05600f10;

                case "12":
                    return UNCHAIN.Base48k.x02800c08;

                case "13":
                    return UNCHAIN.Base48k.x02001801;

                case "14":
                    return UNCHAIN.Base48k.x0e181201;

                case "15":
                    return UNCHAIN.Base48k.x030c0c27;

                case "16":
                    return UNCHAIN.Base48k.x02801810;

                case "17":
                    return UNCHAIN.Base48k.x020c1801;

                case "18":
                    return UNCHAIN.Base48k.x09001001;

                case "19":
                    return UNCHAIN.Base48k.x0a000c01;

                // Every unlisted code, including an empty string, returns this single fallback
                // text.
                default:
                    return UNCHAIN.Base48k.x07499A0A;
            }
        }

        /// <summary>
        /// Specify a format operation to pass to FormatValue
        /// </summary>
        /// <param name="objectValue">A string or object type to be formatted.</param>
        /// <param name="formatType">One of the fixed format operations to use to format value.
        /// Types: Long, Float, B2KB, B2MB, B2GB, B2TB, KB2MB, KB2GB, KB2TB, MB2GB, MB2TB, GB2TB
        /// </param>
        /// <returns>The formatted value as a string, or empty if a conversion error occurs.</returns>
        public static string FormatValue(
                    object objectValue,
                    FLibFormatter.FormatTypes formatType)
        {
            // This overload passes an empty unit, so the suffix step in the main overload is
            // skipped and only the bare formatted value comes back.
            return FormatValue(objectValue, formatType, string.Empty);
        }

        /// <summary>
        /// Format a value from the classification provided and add any optional strung on the end of the value.
        /// </summary>
        /// <param name="objectValue">A string or object type to be formatted.</param>
        /// <param name="formatType">One of the fixed format operations to use to format value.
        /// Types: Long, Float, B2KB, B2MB, B2GB, B2TB, KB2MB, KB2GB, KB2TB, MB2GB, MB2TB, GB2TB
        /// </param>
        /// <param name="formatUnit">Additional characters to append to the end of the value.</param>
        /// <returns>The formatted value as a string, or empty if a conversion error occurs.</returns>
        public static string FormatValue(
                    object objectValue,
                    FLibFormatter.FormatTypes formatType,
                    string formatUnit)
        {
            // Both strings start empty so that every early exit, failed parse or caught exception
            // returns an empty string rather than null.
            string objectValueString = string.Empty;
            string conversionResult = string.Empty;

            try
            {
                // Convert.ToString turns a null object into an empty string. The validation below
                // then exits early with the empty result.
                objectValueString = System.Convert.ToString(objectValue);

                // This check runs before the switch, so no format branch ever sees input that
                // fails validation.
                if (!FLibValidation.IsString(objectValueString))
                {
                    return conversionResult;
                }

                switch (formatType)
                {
                    case FLibFormatter.FormatTypes.Long:
                        long newLong;
                        // A parse failure leaves the result empty. Values with a decimal point or
                        // beyond the Int64 range fail here. For example, "1234567" becomes
                        // "1,234,567" under a culture that uses comma group separators.
                        if (Int64.TryParse(objectValueString, out newLong))
                        {
                            conversionResult = String.Format("{0:n0}", newLong);
                        }
                        break;
                    case FLibFormatter.FormatTypes.Float:
                        Single newSingle;

                        // The float format always shows two decimals. For example, "3.14159"
                        // becomes "3.14". Single precision holds about seven significant digits,
                        // so large values lose their low digits before formatting.
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            conversionResult = String.Format("{0:n2}", newSingle);
                        }
                        break;
                    case FLibFormatter.FormatTypes.B2KB:
                        newSingle = 0;
                        // Each size conversion divides by 1024 once per unit step. For example,
                        // "1536" bytes to KB gives 1536 / 1024 = "1.50".
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // The newSingle = 0 resets before each TryParse are overwritten by the
                            // out parameter. They only satisfy definite assignment, because the
                            // variable is declared in the Float case.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.B2MB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // Two steps of 1024 apply here. For example, 5,242,880 bytes /
                            // 1,048,576 = "5.00" MB.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.B2GB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // For example, 8,589,934,592 bytes / 1024^3 = "8.00" GB. A
                            // single-precision float keeps about seven significant digits, so
                            // exact byte counts this large are rounded before the division.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.B2TB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // Four steps of 1024 apply here, so 1,099,511,627,776 bytes gives
                            // "1.00" TB.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.KB2MB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // KB to MB is one 1024 step, the same arithmetic as B2KB.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.KB2GB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // For example, 16,777,216 KB / 1024 / 1024 = "16.00" GB.
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.KB2TB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.MB2GB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // MB to GB is one 1024 step. For example, "2048" gives "2.00".
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.MB2TB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.GB2TB:
                        newSingle = 0;
                        if (Single.TryParse(objectValueString, out newSingle))
                        {
                            // GB to TB is one 1024 step. For example, "512" gives "0.50".
                            conversionResult = String.Format("{0:n2}", (newSingle / 1024f));
                        }
                        break;
                    case FLibFormatter.FormatTypes.FormFactor:
                        // The lookups return their fallback text instead of throwing, so unknown
                        // codes still produce a non-empty result.
                        conversionResult = GetFormFactor(objectValueString);
                        break;
                    case FLibFormatter.FormatTypes.MemoryType:
                        conversionResult = GetMemoryType(objectValueString);
                        break;
                    case FLibFormatter.FormatTypes.DMTF2DateTime:
                        // ManagementDateTimeConverter.ToDateTime throws on text that is not in the
                        // DMTF form. The catch below turns that into an empty result. The output
                        // uses the current culture's default date and time format.
                        conversionResult = System.Management.ManagementDateTimeConverter.ToDateTime(objectValueString).ToString();
                        break;
                    default:
                        // Any enum value without its own case returns the input text unchanged.
                        conversionResult = objectValueString;
                        break;
                }

                // The unit is appended only when it holds non-blank text, and it is trimmed first.
                // An empty or all-space unit leaves the value bare, and a failed conversion stays
                // empty.
                if (FLibValidation.IsString(formatUnit) && formatUnit.Trim().Length > 0 && conversionResult.Length > 0)
                {
                    conversionResult = String.Format(UNCHAIN.Base48k.NjnPu, conversionResult, formatUnit.Trim());
                }
            }
            catch
            {
                // Every failure is swallowed, so callers must treat an empty string as "could not
                // format". No exception escapes this method.
                conversionResult = string.Empty;
            }

            return conversionResult;
        }
    }
}
