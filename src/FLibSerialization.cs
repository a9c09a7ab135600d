using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FuncLib
{
    /// <summary>
    ///     This component allows serialization and deserialization of .NET Objects to and from XML document and strings (NOTE: Set the "Serializable" attribute for classes that need serialization).
    /// </summary>
    public static class FLibSerialization
    {
        #region METHODS

        #region DESERIALIZE

        /// <summary>
        ///     Converts a XML document to an object using XML sirialization.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument containing the XML.</param>
        /// <param name="type">The type of the object.</param>
        /// <returns>Object deserialized.</returns>
        public static object Deserialize(XmlDocument xmlDocument, Type type)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(type);

            // The document's markup is re-encoded as UTF-8 bytes so the serializer reads it
            // through a text reader.
            string s_XML = xmlDocument.OuterXml ;

            XmlTextReader xmlReader = new XmlTextReader(new MemoryStream(Encoding.UTF8.GetBytes(s_XML))) ;
            // With no resolver, no external resources are fetched while reading.
            xmlReader.XmlResolver = null ;

            try
            {
                // Any deserialization error returns null instead of throwing, so callers must
                // check for null.
                return xmlSerializer.Deserialize( xmlReader );
            }
                catch
            {
                // Does nothing.
            }
                finally
            {
                // Runs on success and on failure, so the reader is always closed.
                xmlReader.Close();
            }

            return null;
        }

        /// <summary>
        ///     Converts a byte array to an object.
        /// </summary>
        /// <param name="bytes">Byte array containing an object.</param>
        /// <returns>Object deserialized.</returns>
        public static object DeserializeBinary(byte[] bytes)
        {
            // Unlike the XML methods, errors here are not caught and reach the caller.
            BinaryFormatter binaryFormatter = new BinaryFormatter() ;
            MemoryStream memoryStream = new MemoryStream( bytes ) ;

            return binaryFormatter.Deserialize( memoryStream ) ;
        }

        /// <summary>
        ///     Converts an XML string to an object uisng XML serialization.
        /// </summary>
        /// <param name="String">String containg the XML.</param>
        /// <param name="type">Type of object.</param>
        /// <returns></returns>
        public static object DeserializeFromString(string String, Type type)
        {
            XmlDocument xmlDocument = new XmlDocument() ;
            
            // Malformed XML throws here; only errors inside Deserialize are turned into null.
            xmlDocument.LoadXml( String ) ;
            
            return Deserialize(
                xmlDocument,
                type
            );
        }

        #endregion

        #region SERIALIZE

        /// <summary>
        ///     Serializes an object to an XML document.
        /// </summary>
        /// <param name="Object">Object to be serialized.</param>
        /// <returns>XmlDocument containing the serialized XML.</returns>
        public static XmlDocument Serialize(object Object)
        {
            // Defaults to indented output, one tab per level.
            return Serialize( Object, Formatting.Indented );
        }

        /// <summary>
        ///     Serializes an object to an XML document.
        /// </summary>
        /// <param name="Object">Object to be serialized.</param>
        /// <param name="formatting">Intendation type.</param>
        /// <returns>XmlDocument containing the serialized XML.</returns>
		public static XmlDocument Serialize(object Object, Formatting formatting)
		{
			// Uses the runtime type, so a derived instance serializes as its own type. A null
			// Object throws before the try.
			XmlSerializer xmlSerializer = new XmlSerializer( Object.GetType() );

			MemoryStream memoryStream = new MemoryStream();

			// The parameterless UTF8Encoding writes no byte order mark, so the decoded string has
			// no leading mark for LoadXml to reject.
			XmlTextWriter xmlWriter = new XmlTextWriter( memoryStream, new UTF8Encoding() );
			xmlWriter.Formatting = formatting ;

			if ( formatting == Formatting.Indented )
			{
				xmlWriter.IndentChar = '\t';
				xmlWriter.Indentation = 1;
			}

			try
			{
				xmlSerializer.Serialize( xmlWriter, Object );

				XmlDocument xmlDocument = new XmlDocument() ;

				string s_XML = Encoding.UTF8.GetString( memoryStream.ToArray() ) ;

				xmlDocument.LoadXml( s_XML );

				return xmlDocument ;
			}
				catch
			{
				// Does nothing.
			}
				finally
			{
				xmlWriter.Close() ;
				memoryStream.Close() ;
			}

			// Reached only after a caught failure. SerializeToString turns this null into an empty
			// string.
			return null;
		}

        /// <summary>
        ///     Converts an object to a byte array.
        /// </summary>
        /// <param name="obj">Object to be serialized.</param>
        /// <returns>Byte array containing the serialized object.</returns>
        public static byte[] SerializeBinary( object obj )
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter() ;
            MemoryStream memoryStream = new MemoryStream() ;

            binaryFormatter.Serialize( memoryStream, obj ) ;

            return memoryStream.ToArray() ;
        }

        /// <summary>
        ///     Converts an object to an XML string uisng XML serialization.
        /// </summary>
        /// <param name="Object">Object to be serialized.</param>
        /// <returns>String containing the serialized XML.</returns>
        public static string SerializeToString(object Object)
        {
            XmlDocument xmlDocument = Serialize(
                Object,
                Formatting.None
            );

            // Uses compact formatting, so the string has no indentation or line breaks.
            return xmlDocument != null ? xmlDocument.InnerXml : string.Empty;
        }

        #endregion

        #endregion
    }
}
