/*
 * Formats numeric text and numbers with FLibFormatter under the invariant culture, so thousands
 * are grouped with commas and decimals use a point. The thread's culture is restored in finally.
 * Size conversions divide by powers of 1024 and print two decimals, and input that is not a number
 * gives an empty string.
 */
using System.Globalization;
using System.Threading;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class FormatterTests
    {
        [Fact]
        public void NumbersAndSizesAreFormatted()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("1,234,567", FLibFormatter.FormatValue("1234567", FLibFormatter.FormatTypes.Long));
                // Long needs a whole number, so "12.5" is refused.
                Assert.Equal(string.Empty, FLibFormatter.FormatValue("12.5", FLibFormatter.FormatTypes.Long));
                Assert.Equal("3.14", FLibFormatter.FormatValue(3.14159, FLibFormatter.FormatTypes.Float));
                // 1536 / 1024 = 1.5, printed as "1.50"; an int is accepted as well as text.
                Assert.Equal("1.50", FLibFormatter.FormatValue(1536, FLibFormatter.FormatTypes.B2KB));
                Assert.Equal("5.00", FLibFormatter.FormatValue("5242880", FLibFormatter.FormatTypes.B2MB));
                // 8589934592 / 1024^3 = 8.
                Assert.Equal("8.00", FLibFormatter.FormatValue("8589934592", FLibFormatter.FormatTypes.B2GB));
                Assert.Equal("1.00", FLibFormatter.FormatValue("1099511627776", FLibFormatter.FormatTypes.B2TB));
                Assert.Equal("2.00", FLibFormatter.FormatValue("2048", FLibFormatter.FormatTypes.KB2MB));
                Assert.Equal("16.00", FLibFormatter.FormatValue("16777216", FLibFormatter.FormatTypes.KB2GB));
                // 1073741824 KB / 1024^3 = 1 TB.
                Assert.Equal("1.00", FLibFormatter.FormatValue("1073741824", FLibFormatter.FormatTypes.KB2TB));
                Assert.Equal("2.00", FLibFormatter.FormatValue("2048", FLibFormatter.FormatTypes.MB2GB));
                Assert.Equal("3.00", FLibFormatter.FormatValue("3145728", FLibFormatter.FormatTypes.MB2TB));
                // 512 / 1024 = 0.5.
                Assert.Equal("0.50", FLibFormatter.FormatValue("512", FLibFormatter.FormatTypes.GB2TB));
                Assert.Equal(string.Empty, FLibFormatter.FormatValue("lots", FLibFormatter.FormatTypes.B2KB));
                Assert.Equal(string.Empty, FLibFormatter.FormatValue(null, FLibFormatter.FormatTypes.Long));
                // Null and whitespace give the same empty result as "lots".
                Assert.Equal(string.Empty, FLibFormatter.FormatValue("  ", FLibFormatter.FormatTypes.Long));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
