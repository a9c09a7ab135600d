using FuncLib;
using SevenZip;
using SevenZip.Compression.LZMA;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using static FuncLib.FLibValidation;

namespace FuncLib
{
    /// <summary>
    /// Compression library of FuncLib Lib.
    /// </summary>
    public static class FLibCompression
    {
        #region 7-Zip CompressionProperties

        /// <summary>
        /// Decoder-Properties for 7-Zip.
        /// </summary>
        static readonly CoderPropID[] propIDs = {
            SevenZip.CoderPropID.DictionarySize,
            SevenZip.CoderPropID.PosStateBits,
            SevenZip.CoderPropID.LitContextBits,
            SevenZip.CoderPropID.LitPosBits,
            SevenZip.CoderPropID.Algorithm,
            SevenZip.CoderPropID.NumFastBytes,
            SevenZip.CoderPropID.MatchFinder,
            SevenZip.CoderPropID.EndMarker
        };

        /// <summary>
        /// Decoder-Property values for 7-Zip.
        /// </summary>
        static readonly object[] properties = {
            1 << 23,
            2,
            3,
            0,
            2,
            128,
            "bt4",
            false
        };

        #endregion
        
        #region PublicMethods

        /// <summary>
        /// This method will compress the object into the byte array by using .NET DeflateStream.
        /// </summary>
        /// <param name="Object2Compress">Parameter object which will be serialized and compressed into the byte array.</param>
        /// <returns>Byte array containing the result or null if something wrong happens.</returns>
        public static byte[] Compress(object Object2Compress)
        {
            // The object travels as XML text, wrapped by BinaryFormatter as a string, then
            // deflated. Decompress undoes these steps in reverse and must keep the same format.
            XmlDocument uncompressedDocument = FLibSerialization.Serialize(Object2Compress);
            //Quits if the document is null
            if (uncompressedDocument == null)
            {
                return null;
            }

            string XMLInnerXML = uncompressedDocument.InnerXml; //Get the INNER XML of the document

            // XML text that IsString rejects yields null rather than an empty payload.
            if (!IsString(XMLInnerXML))
                return null;
            
            //Then serialize this raw string into a byte array...
            var serializedStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(serializedStream, XMLInnerXML);
            byte[] SerializedCompressableStringArray = serializedStream.ToArray();

            //The memory stream that will be used to compress the byte array
            MemoryStream outStream = new MemoryStream();

            //The Compression Deflate Stream, merits its own using
            DeflateStream compressDeflateStream = new DeflateStream(outStream, CompressionMode.Compress);
            compressDeflateStream.Write(SerializedCompressableStringArray, 0, SerializedCompressableStringArray.Length);
            //Flush and close the compressed stream
            compressDeflateStream.Flush();
            // The deflate stream must be closed before outStream.ToArray, because its last block
            // is written only on close. Reading earlier returns truncated data. ToArray still
            // works on the closed MemoryStream.
            compressDeflateStream.Close();
            //Read the uncompressed bytestream into the byte array
            byte[] bFinalCompressedArray = outStream.ToArray();
            compressDeflateStream.Dispose();

            return bFinalCompressedArray;
        }

        /// <summary>   Compress the 7zip. </summary>
        /// <param name="bytes">    The bytes. </param>
        /// <returns>   The result of the compression. </returns>
        public static byte[] Compress7zip(byte[] bytes)
        {
            // A null array throws from the MemoryStream constructor.
            MemoryStream newInStream = new MemoryStream(bytes); //Create a stream out of the bytes
            MemoryStream newOutStream = new MemoryStream();

            Encoder coder = new Encoder();
            // propIDs and properties are parallel arrays: each value belongs to the ID at the same
            // index, so both must change together. 1 << 23 sets an 8,388,608-byte dictionary.
            // EndMarker false means no end marker is written, so the decoder relies on the stored
            // length.
            coder.SetCoderProperties(propIDs, properties);
            // The output layout is 5 coder property bytes, then the uncompressed length as 8
            // little-endian bytes, then the LZMA data. Decompress7zip reads it back in that order.
            coder.WriteCoderProperties(newOutStream);
            Int64 fileSize = newInStream.Length;
            for (int i = 0; i < 8; i++)
            {
                // For example, a length of 300 (0x12C) is written as 2C 01 00 00 00 00 00 00.
                newOutStream.WriteByte((Byte)(fileSize >> (8 * i)));
            }
            // Passing -1 for both sizes lets the encoder read the input to its end.
            coder.Code(newInStream, newOutStream, -1, -1, null);

            return newOutStream.ToArray(); //Return them as a byte collecction...
        }

        /// <summary>
        /// This method will serialize a dataset and compress it into the byte array (DeflateStream).
        /// </summary>
        /// <param name="dataSet">DataSet object which will be serialized and compressed into the byte array.</param>
        /// <returns>Byte array containing the result or null if something wrong happens.</returns>
        public static byte[] CompressDataSet(DataSet dataSet)
        {
            // This sets RemotingFormat on the caller's DataSet and leaves it changed.
            dataSet.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter f = new BinaryFormatter();
            MemoryStream destination = new MemoryStream();
            f.Serialize(destination, dataSet);

            //Then serialize this raw string into a byte array...
            byte[] SerializedCompressableStringArray = destination.ToArray();

            //The memory stream that will be used to compress the byte array
            MemoryStream outStream = new MemoryStream();

            //The Compression Deflate Stream, merits its own using
            DeflateStream compressDeflateStream = new DeflateStream(outStream, CompressionMode.Compress);
            compressDeflateStream.Write(SerializedCompressableStringArray, 0, SerializedCompressableStringArray.Length);
            //Flush and close the compressed stream
            compressDeflateStream.Flush();
            // As in Compress, closing comes before ToArray so that the final block is in the
            // output.
            compressDeflateStream.Close();
            //Read the uncompressed bytestream into the byte array
            byte[] bFinalCompressedArray = outStream.ToArray();
            compressDeflateStream.Dispose();

            return bFinalCompressedArray;
        }

        /// <summary>
        /// This method will serialize a dataset and compress it into the byte array (7-Zip).
        /// </summary>
        /// <param name="dataSet">DataSet object which will be serialized and compressed into the byte array.</param>
        /// <returns>Byte array containing the result or null if something wrong happens.</returns>
        public static byte[] CompressDataSet7zip(DataSet dataSet)
        {
            dataSet.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter f = new BinaryFormatter();
            MemoryStream destination = new MemoryStream();
            f.Serialize(destination, dataSet);

            // The output uses the layout of Compress7zip and must be read with
            // DecompressDataSet7zip.
            return FLibCompression.Compress7zip(destination.ToArray()); //this returns the compressed array
        }

        /// <summary>
        /// This method will decompress compressed bytes using DeflateStream and serialize the new raw XML string then deserialize the data to a typed object.
        /// </summary>
        /// <param name="CompressedBytes">Parameter object which will be decompressed into a byte array then serialized to raw xml, the deserialized into a typed object.</param>
        /// <param name="type">Parameter type which is the serializable .NET Type that you want to get.</param>
        /// <returns>Deserialized .NET Type object.</returns>
        public static object Decompress(Byte[] CompressedBytes, Type type)
        {
            XmlDocument decompressedxml = new XmlDocument();
            MemoryStream readStream = new MemoryStream(CompressedBytes);
            readStream.Seek(0, SeekOrigin.Begin);

            // leaveOpen keeps readStream usable after the deflate stream closes. Corrupt input
            // throws from the read, and malformed XML throws when InnerXml is set.
            using (DeflateStream decompressDeflateStream = new DeflateStream(readStream, CompressionMode.Decompress, true))
            {                
                byte[] decompressedBytes = ReadFullStream(decompressDeflateStream); //Fast chunk reading is not working, so now do it slowly...
                decompressDeflateStream.Flush();
                decompressDeflateStream.Close();
                //Then serialize this raw string into a byte array...
                MemoryStream serializedStream = new MemoryStream(decompressedBytes);
                serializedStream.Seek(0, SeekOrigin.Begin);
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder is only asked about types named in the stream, and every such request
                // throws SerializationException. Only the string that Compress wrote passes.
                formatter.Binder = new StringOnlyBinder(); //Only a plain string is expected here
                string decompressedResult = (string)formatter.Deserialize(serializedStream);
                decompressedxml.InnerXml = decompressedResult;
            }
            
            // Returns null when IsString rejects the restored XML. Otherwise, type decides the
            // result.
            if ((decompressedxml == null) || (!IsString(decompressedxml.InnerXml)))
            {
                return null;
            }

            return FLibSerialization.Deserialize(decompressedxml, type);
        }

        /// <summary>   Decompress the 7zip. </summary>
        /// <param name="compressedBytes">  The compressed bytes. </param>
        /// <returns>   Byte array. </returns>
        public static byte[] Decompress7zip(byte[] compressedBytes)
        {
            MemoryStream newInStream = new MemoryStream(compressedBytes); //Create a stream out of the bytes
            
            Decoder decoder = new Decoder();
            newInStream.Seek(0, 0);
            MemoryStream newOutStream = new MemoryStream();

            byte[] properties = new byte[5];
            // The header must mirror Compress7zip: 5 property bytes, then 8 length bytes, 13 bytes
            // in all. Shorter input throws.
            if (newInStream.Read(properties, 0, 5) != 5)
                throw (new Exception("input .lzma is too short"));
            long outSize = 0;
            for (int i = 0; i < 8; i++)
            {
                int v = newInStream.ReadByte();
                if (v < 0)
                    throw (new Exception("Can't Read 1"));
                // Rebuilds the little-endian length. For example, bytes 2C 01 followed by six
                // zeros give 300.
                outSize |= ((long)(byte)v) << (8 * i);
            }
            decoder.SetDecoderProperties(properties);

            // Everything after the 13-byte header is compressed data. outSize tells the decoder
            // where to stop, since no end marker is written.
            long compressedSize = newInStream.Length - newInStream.Position;
            decoder.Code(newInStream, newOutStream, compressedSize, outSize, null);

            return newOutStream.ToArray();
        }

        /// <summary>
        /// This method will decompress a byte array (DeflateStream) into a DataSet.
        /// </summary>
        /// <param name="compressedDataSet">Byte array that you want to convert into a dataset.</param>
        /// <returns>Decompressed dataset or empty dataset if decompression fails.</returns>
        public static DataSet DecompressDataSet(byte[] compressedDataSet)
        {
            // Decoding and binding errors are not caught and reach the caller.
            DataSet result = new DataSet();

            //Decompress bytes into raw XML string
            MemoryStream readStream = new MemoryStream(compressedDataSet);
            readStream.Seek(0, SeekOrigin.Begin);
            using (DeflateStream decompressDeflateStream = new DeflateStream(readStream, CompressionMode.Decompress, true))
            {
                //Fast shunk reading is not working, so now do it slow...
                byte[] decompressedBytes = ReadFullStream(decompressDeflateStream);
                decompressDeflateStream.Flush();
                decompressDeflateStream.Close();
                //Then serialize this raw string into a byte array...
                MemoryStream serializedStream = new MemoryStream(decompressedBytes);
                serializedStream.Seek(0, SeekOrigin.Begin);
                result.RemotingFormat = SerializationFormat.Binary;
                BinaryFormatter formatter = new BinaryFormatter();
                // DataSetBinder limits what the stream may instantiate. A type outside its list
                // throws SerializationException.
                formatter.Binder = new DataSetBinder(); //Only a DataSet is expected here
                result = (DataSet)formatter.Deserialize(serializedStream);
            }
            return result;
        }

        /// <summary>
        /// This method will decompress a byte array (7-Zip) into a DataSet.
        /// </summary>
        /// <param name="compressedDataSet">Byte array that you want to convert into a dataset.</param>
        /// <returns>Decompressed dataset or empty dataset if decompression fails.</returns>
        public static DataSet DecompressDataSet7zip(byte[] compressedDataSet)
        {            
            // The input must have the layout written by Compress7zip.
            MemoryStream destination = new MemoryStream(FLibCompression.Decompress7zip(compressedDataSet));
            destination.Seek(0, SeekOrigin.Begin);
            DataSet result = new DataSet();
            result.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter f = new BinaryFormatter();
            f.Binder = new DataSetBinder(); //Only a DataSet is expected here
            return (DataSet)f.Deserialize(destination);
        }

        #endregion

        #region SupportingMethods

        /// <summary>
        /// Reads the whole stream into a byte array.
        /// </summary>
        /// <param name="stream">The parameter stream.</param>
        /// <returns>The result byte array.</returns>
        private static byte[] ReadFullStream(Stream stream)
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    // Read may return fewer bytes than asked, so reading continues until it
                    // returns 0 at the end of the stream.
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        return ms.ToArray();
                    ms.Write(buffer, 0, read);
                }
            }
        }

        /// <summary>
        /// Binder that refuses every type, so that only a plain string can be read.
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Every type lookup fails. Plain strings are read without asking the binder.
                throw new SerializationException("Unexpected type in compressed data: " + typeName);
            }
        }

        /// <summary>
        /// Binder that only accepts a DataSet (or a typed DataSet) and what a DataSet's own
        /// serialization writes: System.Data types, the collections and version it keeps its
        /// state in, and value types of mscorlib for column values (Guid, TimeSpan, ...).
        /// </summary>
        private sealed class DataSetBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Names that cannot be resolved come back null and are refused. Accepted types are
                // DataSet and its subclasses, anything from the System.Data assembly, ArrayList,
                // BitArray, Hashtable, Version, and value types from the core library. Each added
                // entry widens what a stream can create.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if ((type != null) && (typeof(DataSet).IsAssignableFrom(type) || (type.Assembly == typeof(DataSet).Assembly) || (type == typeof(System.Collections.ArrayList)) || (type == typeof(System.Collections.BitArray))
                    || (type == typeof(System.Collections.Hashtable)) || (type == typeof(Version)) || (type.IsValueType && type.Assembly == typeof(object).Assembly)))
                    return type;
                throw new SerializationException("Unexpected type in compressed data: " + typeName);
            }
        }

        #endregion
    }
}
