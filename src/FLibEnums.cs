#region namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

#endregion

namespace FuncLib {

    /// <summary>
    /// Functions library for Enums.
    /// <br></br><br></br>Please use reflection for execution.
    /// <br></br>Example: Assembly.GetExecutingAssembly().GetType(ClassName).
    /// </summary>
    public static class FLibEnums {

        #region GetEnumDescription
        /// <summary>
        /// Gets the description of the enum.
        /// </summary>
        /// <param name="value">Value to get description from.</param>
        /// <returns>String with the enum description.</returns>
        public static string GetEnumDescription(Enum value) {
            // A combined flags value or an undefined number has no field by that name, so an empty
            // string is returned.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi == null)
                return string.Empty;
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0)
                return value.ToString();
            else
                return attributes[0].Description;	
        }
        
        /// <summary>
        /// Gets the value of the enum.
        /// </summary>
        /// <param name="value">Value to get description from.</param>
        /// <param name="name">Value which we need to get the description of.</param>
        /// <returns>String with the enum description.</returns>
        public static string GetEnumDescription(Type value, string name) {
            FieldInfo fi = value.GetField(name);
            if (fi == null)
                return string.Empty;
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0)
                return name;
            else
                return attributes[0].Description;
        } 
        #endregion

        #region GetEnumDescriptions
        /// <summary>
        /// Gets the description of all items in the enum.
        /// </summary>
        /// <param name="type">Type of enum to get the descriptions from.</param>
        /// <returns>IEnumerable of strings with the enum description.</returns>
        public static IEnumerable<string> GetEnumDescriptions(Type type) {
            List<string> retList = new List<string>();
            foreach (string name in Enum.GetNames(type))
                foreach (DescriptionAttribute attribute in type.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), true))
                    retList.Add(attribute.Description);
            return retList;
        } 
        #endregion

        #region GetEnumValue
        /// <summary>
        /// Gets an enum value by specific description. 
        /// </summary>
        /// <param name="TypeOfEnum">Type of enum to get the item from.</param>
        /// <param name="EnumDescription">Description to search in all descriptions.</param>
        /// <returns>Return value has the real name in enum.</returns>
        public static Object GetEnumValue(Type TypeOfEnum, string EnumDescription) {
            // GetFields also returns the instance field value__; it carries no Description
            // attribute and its name is unlikely to match.
            foreach (FieldInfo fi in TypeOfEnum.GetFields()) {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0 && attributes[0].Description == EnumDescription)
                    return fi.GetValue(fi.Name);
                if (fi.Name == EnumDescription)
                    return fi.GetValue(fi.Name);
            }
            // If nothing matches, the input string itself is returned, so callers must check the
            // type of the result.
            return EnumDescription;
        } 
        #endregion

        #region GetEnumByName
        /// <summary>
        /// Gets an enum value by specific name. 
        /// </summary>
        /// <param name="TypeOfEnum">Type of enum to get the item from.</param>
        /// <param name="Name">Name to search in all names.</param>
        /// <returns>Return value has the real name in enum.</returns>
        public static Object GetEnumByName(Type TypeOfEnum, string Name) {
            foreach (FieldInfo fi in TypeOfEnum.GetFields())
                if (fi.Name == Name)
                    return fi.GetValue(fi.Name);
            return Name;
        } 
        #endregion

        #region GetEventID
        /// <summary>
        /// Returns the id for new entry in windows event log.
        /// </summary>
        /// <param name="instanceID"></param>
        /// <returns></returns>
        public static int GetEventID(long instanceID)
        {
            // The low 30 bits hold the event id; the severity bits above them are dropped, also
            // from an id read as a signed 32-bit value. Example: 0x40000005 and 0xC0000005 give 5.
            return (int)(instanceID & 0x3FFFFFFF);
        }
        #endregion

        #region ToConcatenatedString
        /// <summary>
        /// Concatenate the enum to a string and seperate all items with ','.
        /// </summary>
        /// <param name="TypeOfEnum">
        /// Type of enum to connect.
        /// <br></br>typeof(TheEnumType).
        /// </param>
        /// <param name="getValues">TRUE returns all values in the string.
        /// <br></br>FALSE returns all names in the string.
        /// </param>
        /// <returns></returns>
        public static String ToConcatenatedString(Type TypeOfEnum, bool getValues) {
            string result = string.Empty;
            FieldInfo[] fields = TypeOfEnum.GetFields();
            int count = 0;
            foreach (FieldInfo field in fields) {
                // The first field GetFields returns is skipped; this relies on value__ coming
                // first.
                if (count == 0) {
                    count++;
                } else if (getValues)
                    result += ((int)field.GetValue(field.Name)).ToString() + ",";
                else
                    result += field.Name + ",";
            }
            return result.TrimEnd(',');
        }
        #endregion

        #region ToInt
        /// <summary>
        /// Convert a object to a Int32.
        /// </summary>
        /// <param name="EnumObject">Object to convert.</param>
        /// <returns></returns>
        public static int ToInt(object EnumObject) {
            return (int)EnumObject;
        }
        #endregion

        #region ToString
        /// <summary>
        /// Converts a Enum value to a string value.
        /// </summary>
        /// <param name="EnumObject">Enum item.</param>
        /// <returns>String with enum value.</returns>
        public static String ToString(object EnumObject) {
            return ((int)EnumObject).ToString();
        }
        #endregion

        #region handling to flag enums
        #region IsSet
        /// <summary>
        /// Check if the flag bit is set.
        /// </summary>
        /// <typeparam name="T">Type of enum.</typeparam>
        /// <param name="flags">Flags enum.</param>
        /// <param name="flag">Flags to search.</param>
        /// <returns>Bool if it's set.</returns>
        public static bool IsSet<T>(T flags, T flag) where T : struct
        {
            // The unboxing casts work only for enums whose underlying type is int; other types
            // throw InvalidCastException.
            int flagsValue = (int)(ValueType)flags;
            int flagValue = (int)(ValueType)flag;

            // The result is true if any bit of flag is set, not only if all of them are. A zero
            // flag always gives false.
            return (flagsValue & flagValue) != 0;
        } 
        #endregion

        #region Set
        /// <summary>
        /// Sets the flag bit.
        /// </summary>
        /// <typeparam name="T">Type of enum.</typeparam>
        /// <param name="flags">Flags enum.</param>
        /// <param name="flag">Flags to set.</param>
        /// <returns>Reference of enum.</returns>
        public static void Set<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(ValueType)flags;
            int flagValue = (int)(ValueType)flag;

            // Boxing an int and unboxing it as T works for int-based enums because they have the
            // same underlying type.
            flags = (T)(object)(flagsValue | flagValue);
        }
        #endregion

        #region Unset
        /// <summary>
        /// Unsets the flag bit.
        /// </summary>
        /// <typeparam name="T">Type of enum.</typeparam>
        /// <param name="flags">Flags enum.</param>
        /// <param name="flag">Flags to unset.</param>
        /// <returns>Reference of enum.</returns>
        public static void Unset<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(ValueType)flags;
            int flagValue = (int)(ValueType)flag;

            flags = (T)(object)(flagsValue & (~flagValue));
        } 
        #endregion
        #endregion
    }
}
