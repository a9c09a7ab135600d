/*
 * Round-trips data through FLibCompression's plain and 7zip methods: a typed object through the
 * plain pair, raw bytes through 7zip, and a DataSet through both. It checks that column types,
 * dates, DBNull and Guid values survive, and that 7zip data holding another type is refused when
 * read back as a DataSet.
 */
using System;
using System.Data;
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
            // 200 repeats of one sentence must shrink below a quarter of their size, so the output
            // is really compressed and not only wrapped.
            Assert.True(compressed.Length < bytes.Length / 4);
            Assert.Equal(bytes, FLibCompression.Decompress7zip(compressed));
            // An empty input survives the round trip as an empty array rather than null or an
            // exception.
            Assert.Empty(FLibCompression.Decompress7zip(FLibCompression.Compress7zip(new byte[0])));
        }

        /// <summary>
        /// A fresh Guid per run, so the Id check below can't pass on a fixed value.
        /// </summary>
        private static readonly Guid DiskId = Guid.NewGuid();

        private static DataSet MakeDataSet()
        {
            var table = new DataTable("Disks");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Size", typeof(long));
            table.Columns.Add("Checked", typeof(DateTime));
            table.Columns.Add("Id", typeof(Guid));
            table.Rows.Add("C:", 512L, new DateTime(2024, 5, 1, 10, 0, 0), DiskId);
            // The second row holds DBNull in the DateTime column; it must come back as DBNull, not
            // as a default date.
            table.Rows.Add("D:", 1024L, DBNull.Value, Guid.Empty);
            var dataSet = new DataSet("Inventory");
            dataSet.Tables.Add(table);
            return dataSet;
        }

        [Fact]
        public void DataSetsRoundTripThroughDeflateAnd7zip()
        {
            // Both codecs go through the same checks, each on a freshly built DataSet.
            foreach (var back in new[]
            {
                FLibCompression.DecompressDataSet(FLibCompression.CompressDataSet(MakeDataSet())),
                FLibCompression.DecompressDataSet7zip(FLibCompression.CompressDataSet7zip(MakeDataSet()))
            })
            {
                var table = back.Tables["Disks"];
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal(typeof(long), table.Columns["Size"].DataType);
                Assert.Equal(1024L, table.Rows[1]["Size"]);
                Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), table.Rows[0]["Checked"]);
                Assert.Equal(DBNull.Value, table.Rows[1]["Checked"]);
                Assert.Equal(DiskId, table.Rows[0]["Id"]);
            }
        }

        [Fact]
        public void CompressedDataOfAnotherTypeIsRefused()
        {
            // A 7zip stream of a serialized Uri, which is not a DataSet, must make
            // DecompressDataSet7zip throw rather than return something.
            Assert.ThrowsAny<Exception>(() => FLibCompression.DecompressDataSet7zip(FLibCompression.Compress7zip(FLibSerialization.SerializeBinary(new Uri("http://localhost/")))));
        }
    }
}
