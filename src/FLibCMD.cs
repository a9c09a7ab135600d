using System;

namespace FuncLib
{
    /// <summary>
    /// Command line library of FuncLib Lib.
    /// </summary>
    public static class FLibCMD
    {
        #region PublicMethods

        /// <summary>
        /// Checks if a key is available on the command line.
        /// Key should start with -
        /// </summary>
        /// <param name="args">String array that you get from the main function.</param>
        /// <param name="Key">String containing the key value.</param>
        /// <param name="CheckValue">Boolean value which indicates wheter to take the left hand value.</param>
        /// <returns>Boolean whether the key is available in the command line or not</returns>
        public static Boolean CheckForCommandLineKey(string[] args, string Key, Boolean CheckValue)
        {
            // Only the first argument whose key matches decides the result, and later duplicates
            // are never looked at. A null Key or args throws.
            Boolean returnValue = false;
            // "name" and "-name" are treated alike, so callers may pass the key with or without
            // the dash.
            if (!Key.StartsWith("-"))
                Key = "-" + Key;
            Key = Key.ToUpper();
            for (int i = 0; i < args.Length; i++)
            {
                // Only the trimmed text before the first '=' is compared, upper-cased on both
                // sides, so "-Name=x" and "-NAME" both match the key "name".
                if (args[i].Split('=')[0].Trim().ToUpper() == Key) //We found our key...
                {
                    if (!CheckValue) //No value, return true...
                    {
                        returnValue = true;
                        break;
                    }
                    // With CheckValue, a bare "-name" fails but "-name=" passes, because Split
                    // gives two parts even when the value is empty.
                    if (args[i].Split('=').Length < 2) //Wrong value, return false...
                        break;
                    returnValue = true; //We found our key, it has a value!
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Checks if a command is available on the command line.
        /// Command => Key = Value
        /// </summary>
        /// <param name="args">String array that you get from the main function.</param>
        /// <param name="Command">String containing the command, behind the seperator.</param>
        /// <returns>Boolean whether the command is available in the command line or not</returns>
        public static Boolean GetCommand(string[] args, string Command)
        {
            Boolean returnValue = false;

            Command = Command.ToUpper();
            for (int i = 0; i < args.Length; i++)
            {
                // Any argument beginning with "command", in any case, counts. Only the first such
                // argument is checked, and a mismatch there ends the search.
                if (args[i].ToUpper().StartsWith("COMMAND")) //We found our key...
                {
                    String[] CommandValue = args[i].Split('=');
                    // Exactly one '=' is required and the value is compared untrimmed, so
                    // "command=a=b" and "command= run" never match.
                    if ((CommandValue.Length == 2) && (CommandValue[1].ToUpper() == Command.ToUpper()))
                    {
                        returnValue = true;
                        break;
                    }
                    else
                    {//Wrong value, return false...
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Checks key availability then return value. 
        /// </summary>
        /// <param name="args">String array that you get from the main function.</param>
        /// <param name="Key">String containing the key value.</param>
        /// <returns>String that gives the command value if the command is found. If nothing is found, an empty string is returned</returns>
        public static string GetCommandLineValue(string[] args, string Key)
        {
            string returnValue = String.Empty;
            if (!Key.StartsWith("-"))
                Key = "-" + Key;
            Key = Key.ToUpper();
            for (int i = 0; i < args.Length; i++)
            {
                // A key given without '=' returns an empty string, the same as a missing key.
                String[] KeyValue = args[i].Split('=');
                if (KeyValue[0].Trim().ToUpper() == Key)
                {
                    // Parts after the first '=' are trimmed and joined again with '=', so "-url =
                    // a = b" yields "a=b".
                    for (int j = 1; j < KeyValue.Length; j++)
                    {
                        returnValue += KeyValue[j].Trim();
                        if (j < (KeyValue.Length - 1))
                        {
                            returnValue += "=";
                        }
                    }
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Checks whether a command is present in the command line
        /// </summary>
        /// <param name="args">String array that you get from the main function.</param>
        /// <param name="Command">String containing the command, behind the seperator.</param>
        /// <returns>Boolean whether the command is available in the command line or not.</returns>
        public static Boolean HasCommand(string[] args, string Command)
        {
            // Follows the same rules as GetCommand.
            return (GetCommand(args, Command));
        }

        #endregion
    }
}
