/*
 * Joins a list of strings into one string with "; " between them, and a null or empty list gives
 * an empty string. Trim followed by TrimEnd(';') drops the final separator, so ["a","b"] gives "a;
 * b".
 */
using System;
using System.Collections.Generic;

namespace FuncLib
{
    public static class FLibListExtensions
    {
        public static string ToConcatenatedString(this List<string> strListValue)
        {
            if (strListValue == null || strListValue.Count == 0)
            {
                return String.Empty;
            }

            var outputValue = String.Empty;

            foreach (var stringToConcat in strListValue)
            {
                outputValue += stringToConcat + "; ";
            }

            return outputValue.Trim().TrimEnd(';');
        }
    }
}
