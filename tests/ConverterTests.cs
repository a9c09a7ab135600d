/*
 * Checks FLibConverter and its string, date, byte and list extensions: date formats, lenient
 * parsing that falls back to defaults, hex and byte conversions, row fingerprints, secure strings,
 * title case and MD5 hashes. Most checks pair a static method with its extension form, since the
 * two differ in places, such as which words count as true or how a hex digit is padded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Month, day, hour, minute and second are all single digits, so the expected texts prove
        /// zero padding.
        /// </summary>
        private static readonly DateTime Sample = new DateTime(2021, 3, 5, 9, 7, 3);

        [Fact]
        public void DatesBecomeSqlAndDcxTexts()
        {
            Assert.Equal("2021-03-05 09:07:03", FLibConverter.DateTimeToDCXDateTime(Sample));
            Assert.Equal("2021-03-05 09:07:03", FLibConverter.DateTimeToSQLDateTime(Sample));
            Assert.Equal("20210305", FLibConverter.DateTimeToSQLDate(Sample));
            // The extension form is ISO style with a T and milliseconds, unlike the
            // space-separated FLibConverter forms above.
            Assert.Equal("2021-03-05T09:07:03.000", DateTimeExtensions.ToSQLDateTime(Sample));
        }

        [Fact]
        public void TextsParseToDatesNumbersAndBooleans()
        {
            Assert.Equal(Sample, FLibConverter.StringToDateTime("2021-03-05 09:07:03"));
            // Unparseable text gives DateTime.MinValue in the plain forms, but the SCCM forms
            // below fall back to a time no earlier than now.
            Assert.Equal(DateTime.MinValue, FLibConverter.StringToDateTime("not a date"));
            Assert.Equal(DateTime.MinValue, "not a date".ToDateTime());
            // Taken before the calls, so a fallback to the current time must be at or after it.
            var before = DateTime.Now;
            Assert.True(FLibConverter.StringToDateTimeSCCM("not a date") >= before);
            Assert.True("not a date".ToDateTimeSCCM() >= before);
            Assert.Equal(Sample, "2021-03-05 09:07:03".ToDateTimeSCCM());

            Assert.Equal(42, FLibConverter.StringToInt32("42"));
            // A number beyond the Int32 range yields 0 instead of throwing.
            Assert.Equal(0, FLibConverter.StringToInt32("99999999999"));
            Assert.Equal(-3, "-3".ToInt32());
            Assert.Equal(0, ((string)null).ToInt32());

            // StringToBool takes words such as ja and Yes but not 1, while the ToBoolean extension
            // also takes 1 and oui.
            Assert.True(FLibConverter.StringToBool("ja"));
            Assert.True(FLibConverter.StringToBool("Yes"));
            Assert.False(FLibConverter.StringToBool("1"));
            Assert.False(FLibConverter.StringToBool(null));
            Assert.True("oui".ToBoolean());
            Assert.True("1".ToBoolean());
            Assert.False("no".ToBoolean());

            Assert.Equal("1", FLibConverter.BoolToIntString(true));
            Assert.Equal("0", false.ToIntString());
        }

        [Fact]
        public void HexAndByteArraysConvertBothWays()
        {
            var bytes = new byte[] { 0x0A, 0xFF, 0x00 };
            Assert.Equal("0AFF00", FLibConverter.ByteArrayToString(bytes));
            Assert.Equal("0AFF00", bytes.ByteArrayToString());
            Assert.Equal(string.Empty, FLibConverter.ByteArrayToString(null));
            Assert.Equal(bytes, FLibConverter.StringToByteArray("0AFF00"));
            Assert.Equal(bytes, "0aff00".ToByteArray());
            // An odd count of hex digits or a non-hex digit gives null rather than an exception.
            Assert.Null(FLibConverter.StringToByteArray("0AF"));
            Assert.Null("GG".ToByteArray());

            // Each character becomes the two hex digits of its code: '9' is 0x39 and '0' is 0x30,
            // giving "3930".
            Assert.Equal("3930", FLibConverter.StringToHexString("90"));
            Assert.Equal("90", FLibConverter.HexStringToString("3930"));
            Assert.Equal("90", "3930".HexToString());
            // The extension doesn't pad and writes lower case: newline, code 10, comes out as "a",
            // not "0A".
            Assert.Equal("a", "\n".ToHexString());
            Assert.Null(FLibConverter.HexStringToString("393"));
            Assert.Null("3G".HexToString());
        }

        [Fact]
        public void RowsAndItemArraysBecomeUpperCaseFingerprints()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Site");
            table.Rows.Add("server", "north");
            // Cells are joined without a separator and upper-cased, so "server" and "north" give
            // "SERVERNORTH"; listing SITE leaves out the column named Site.
            Assert.Equal("SERVERNORTH", FLibConverter.DataTableRowToString(ref table, 0));
            Assert.Equal("SERVER", FLibConverter.DataTableRowToString(ref table, 0, new List<string> { "SITE" }));
            // A row index past the end gives an empty string.
            Assert.Equal(string.Empty, FLibConverter.DataTableRowToString(ref table, 5));
            Assert.Equal("AB1", FLibConverter.ItemArrayToString(new object[] { "a", "b", 1 }));
            // A null item empties the whole result rather than being skipped.
            Assert.Equal(string.Empty, FLibConverter.ItemArrayToString(new object[] { "a", null }));
        }

        [Fact]
        public void SecureStringsAndTextsRoundTrip()
        {
            var secure = FLibConverter.StringToSecureString("p@ss");
            // The result is read-only, and StringToUnsecureString reads it back as plain text.
            Assert.True(secure.IsReadOnly());
            Assert.Equal("p@ss", secure.StringToUnsecureString());
            Assert.Throws<ArgumentNullException>(() => FLibConverter.StringToSecureString(null));
            Assert.Equal(string.Empty, FLibConverter.ToString(null));
        }

        [Fact]
        public void TitleCaseAndHashes()
        {
            Assert.Equal("Hello World", FLibConverter.StringToTitleCase("hello world"));
            Assert.Equal("Hello World", "hello world".ToTitleCase());
            Assert.Equal("abc", "bca".StringToSortedString());
            // Sorting the characters first makes anagrams hash alike, as "bca" sorts to "abc"; the
            // expected text is MD5 of "abc" in upper-case hex.
            Assert.Equal("bca".StringToSortedMD5String(), "abc".StringToMD5String());
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".StringToMD5String());
            Assert.Equal(string.Empty, "".StringToMD5String());
        }

        [Fact]
        public void ListsJoinWithSemicolons()
        {
            // Items are joined by a semicolon and a space, with nothing after the last one.
            Assert.Equal("a; b", new List<string> { "a", "b" }.ToConcatenatedString());
            Assert.Equal(string.Empty, new List<string>().ToConcatenatedString());
        }
    }
}
