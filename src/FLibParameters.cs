/*
 * Keeps a string-keyed dictionary of arbitrary values and converts it to and from a numbered XML
 * layout built through FLibXML helpers. DictionaryToXml writes one numbered item per entry,
 * starting at 1, with the key and the value's string form beneath it. XmlToDictionary walks the
 * same numbering back until the first missing item. The round trip loses types: values come back
 * as strings in a new dictionary, and the instance's own Dictionary is not refilled.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace FuncLib
{
    /// <summary>
    ///     This component stores and persists Key Value pairs. Bring your own storage (BYOS).
    /// </summary>
	public class FLibParameters
	{
        #region INTERNAL VARIABLES

        /// <summary>
        ///     Parameter key.
        /// </summary>
        public string Key ;

        /// <summary>
        ///     Parameter value.
        /// </summary>
        public object Value ;

        #endregion



        #region PROPERTIES

        /// <summary>
        ///     Dictionary containing parameter objects.
        /// </summary>
        public Dictionary<string,object> Dictionary 
        { 
            // The setter accepts any dictionary, including null, after which DictionaryToXml fails
            // when it enumerates it.
            get 
            { 
                return m_Dictionary ; 
            } 
            set 
            { 
                m_Dictionary = value; 
            } 
        }

        private Dictionary<string,object> m_Dictionary;

        #endregion



        #region CLASSES

        #region FLIBPARAMETERS

		public FLibParameters()
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
			Dictionary = new Dictionary<string,object>();
		}

		/// <summary>
		/// Seeds the dictionary with one entry and also keeps it in the public Key and Value
		/// fields; a null Key makes Dictionary.Add throw here.
		/// </summary>
		public FLibParameters(string Key, object Value)
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
			this.Key = Key;
			this.Value = Value;
			Dictionary = new Dictionary<string, object>();
			Dictionary.Add( Key, Value );
		}
		#endregion

        #endregion



        #region METHODS

        #region DICTIONARYTOXML

        /// <summary>
        ///     Converts a dictionary to an XML document.
        /// </summary>
        /// <returns>XmlDocument containing parameters information.</returns>
        public XmlDocument DictionaryToXml()
        {
            // The new document starts with only the root that every item node is then appended
            // under.
            XmlDocument xmlDocument = FLibXML.XMLDocumentNew(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-877839650 ^ -1362993399 ^ 1701788925)) ;

            // Numbering is 1-based because XmlToDictionary starts its lookup at 1 and stops at the
            // first gap. A dictionary with three entries produces items 1, 2 and 3 in the
            // dictionary's enumeration order.
            int i = 1 ;

            // Process each dictionary element.
            foreach ( KeyValuePair<string,object> keyValue in Dictionary )
            {
                // Stores the current dictionary element.
                FLibXML.XMLNodeAdd(
                    ref xmlDocument,
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-877839650 ^ -1362993399 ^ 1701788829),
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1946079977 ^ 1946061701),
                    FLibXMLModes.Append
                );

                // The key node's path combines a fixed prefix, the current counter and a suffix,
                // so it lands under the item just appended.
                FLibXML.XMLNodeAdd(
                    ref xmlDocument,
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(431817053 + -61351009) ^ 370443646) + i.ToString() + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-6955174 ^ -6948218),
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1406983517 ^ -1406960871),
                    keyValue.Key,
                    false,
                    FLibXMLModes.Append
                );

                // Convert.ToString turns a null value into an empty string and other values into
                // their default string form, so the original type is not recorded.
                FLibXML.XMLNodeAdd(
                    ref xmlDocument,
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-759506055 ^ -759528709) + i.ToString() + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-679272752 ^ -679265524),
                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-623742663 ^ -623761155),
                    Convert.ToString(keyValue.Value),
                    false,
                    FLibXMLModes.Append
                );

                i++;
            }

            return xmlDocument;
        }

		#endregion

        #region DICTIONARYTOXMLTOSTRING

        /// <summary>
        ///     Converts a dictionary to an XML string.
        /// </summary>
        /// <returns>String containing the serialized XML.</returns>
        public string DictionaryToXmlToString()
        {
            // Returns the document's InnerXml, with no indentation added here.
            return DictionaryToXml().InnerXml;
        }
        #endregion
		#region XMLTODICTIONARY

		/// <summary>
		///     Converts an XML to a dictionary.
		/// </summary>
		/// <param name="xmlDocument">XML document containing the parameters information.</param>
		/// <returns>Dictionary containing the parameter information.</returns>
		public Dictionary<string,string> XmlToDictionary(XmlDocument xmlDocument)
		{
			// Start with the items
			int i = 1 ;
			// Path of the first item; the loop below rebuilds it for each later counter value.
			string s_ParameterItem = unchecked(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2123472997 - -1904723626 ^ -266781043) + i.ToString() + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(15087292 + -2064020074 ^ -2048925298)) ;

			// A new dictionary is returned; the instance's Dictionary property is left untouched.
			Dictionary<string,string> dictionary = new Dictionary<string,string>();

			// Stops at the first missing number, so items after a gap in the numbering are never
			// read; a document without a first item yields an empty dictionary.
			while ( FLibXML.XMLNodeExist( ref xmlDocument, s_ParameterItem ) )
			{
				// Dictionary.Add throws on a repeated key and nothing here catches it, so a
				// document that repeats a key fails as a whole.
				dictionary.Add(
					FLibXML.XMLNodeGetInnerText( ref xmlDocument, s_ParameterItem + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(536366084)) ^ -536352210) ),
					FLibXML.XMLNodeGetInnerText( ref xmlDocument, s_ParameterItem + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-423230096 ^ -423207762) )
				);

				// The counter must move before the path is rebuilt, otherwise the loop would read
				// the same item forever.
				i ++ ;

				s_ParameterItem = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(24219355 >> 4 ^ 1524079) + i.ToString() + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1095411068 ^ 1095401639) ;
			}

			return dictionary;
		}
		#endregion

        #endregion
	}
}
