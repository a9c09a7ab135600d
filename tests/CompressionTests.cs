using System.Linq;
using System.Text;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class CompressionTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void ObjectRoundTripsThroughDeflate()
        {
            var compressed = FLibCompression.Compress(new Sample { Name = "disk", Count = 3 });
            var back = (Sample)FLibCompression.Decompress(compressed, typeof(Sample));
            Assert.Equal("disk", back.Name);
            Assert.Equal(3, back.Count);
        }

        [Fact]
        public void BytesRoundTripThrough7zip()
        {
            var bytes = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("FuncLib 7-zip round trip. ", 200)));
            var compressed = FLibCompression.Compress7zip(bytes);
            Assert.True(compressed.Length < bytes.Length / 4);
            Assert.Equal(bytes, FLibCompression.Decompress7zip(compressed));
        }
    }
}
