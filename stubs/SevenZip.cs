// Stand-in for the LZMA SDK types that FLibCompression calls (SevenZip.CoderPropID and
// SevenZip.Compression.LZMA.Encoder/Decoder). No registry here serves the LZMA SDK, so these
// hand on to the LZMA coder of NuGet SharpCompress; the stream layout (5 property bytes, then
// the raw LZMA data) is the SDK's.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public enum CoderPropID
    {
        DictionarySize,
        PosStateBits,
        LitContextBits,
        LitPosBits,
        Algorithm,
        NumFastBytes,
        MatchFinder,
        EndMarker
    }

    public interface ICodeProgress
    {
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private LzmaEncoderProperties m_properties = LzmaEncoderProperties.Default;

        // SharpCompress takes the dictionary size, the fast bytes and the end marker; the other
        // properties keep the LZMA defaults (lc 3, lp 0, pb 2, bt4).
        public void SetCoderProperties(CoderPropID[] propIDs, object[] properties)
        {
            int dictionary = 1 << 22, numFastBytes = 32;
            bool endMarker = false;
            for (int i = 0; i < propIDs.Length; i++)
            {
                switch (propIDs[i])
                {
                    case CoderPropID.DictionarySize: dictionary = (int)properties[i]; break;
                    case CoderPropID.NumFastBytes: numFastBytes = (int)properties[i]; break;
                    case CoderPropID.EndMarker: endMarker = (bool)properties[i]; break;
                }
            }
            m_properties = new LzmaEncoderProperties(endMarker, dictionary, numFastBytes);
        }

        public void WriteCoderProperties(Stream outStream)
        {
            byte[] propertyBytes = new LzmaStream(m_properties, false, new MemoryStream()).Properties;
            outStream.Write(propertyBytes, 0, propertyBytes.Length);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            using (var encoder = new LzmaStream(m_properties, false, outStream))
            {
                inStream.CopyTo(encoder);
            }
        }
    }

    public class Decoder
    {
        private byte[] m_properties;

        public void SetDecoderProperties(byte[] properties)
        {
            m_properties = properties;
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            // As the SDK's decoder, an output size of 0 decodes nothing.
            if (outSize == 0)
                return;
            using (var decoder = new LzmaStream(m_properties, inStream, inSize, outSize))
            {
                decoder.CopyTo(outStream);
            }
        }
    }
}
