/*
 * Checks the static FLibValidation predicates with inputs that pass and fail for each, and checks
 * IsGUID separately with braces and a GUID= prefix.
 */
using System.Data;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void ValidatorsAcceptGoodAndRefuseBadInput()
        {
            // An empty DataSet and a DataTable without columns both fail; once the set holds one
            // table with one column, both the set and the table pass.
            var dataSet = new DataSet();
            Assert.False(FLibValidation.IsDataSet(dataSet));
            Assert.False(FLibValidation.IsDataTable(new DataTable()));
            var table = dataSet.Tables.Add("t");
            table.Columns.Add("c");
            Assert.True(FLibValidation.IsDataSet(dataSet));
            Assert.True(FLibValidation.IsDataTable(table));
            Assert.False(FLibValidation.IsDataSet(null));

            // Labels may hold digits and inner hyphens, but a label that starts with a hyphen
            // fails, and a single label with no dot is not accepted.
            Assert.True(FLibValidation.IsFQDN("server01.example.com"));
            Assert.True(FLibValidation.IsFQDN("web-01.site2.example.com"));
            Assert.False(FLibValidation.IsFQDN("server01.-site.com"));
            Assert.False(FLibValidation.IsFQDN("server01"));
            Assert.False(FLibValidation.IsFQDN("-server.example.com"));

            Assert.True(FLibValidation.IsInt("-42"));
            Assert.False(FLibValidation.IsInt("4.2"));
            Assert.False(FLibValidation.IsInt(null));

            // Six hex pairs pass with colons or hyphens and in mixed case; the same digits without
            // separators fail.
            Assert.True(FLibValidation.IsMACAddress("00:1a:2B:3c:4D:5e"));
            Assert.True(FLibValidation.IsMACAddress("00-1A-2B-3C-4D-5E"));
            Assert.False(FLibValidation.IsMACAddress("001A2B3C4D5E"));

            Assert.True(FLibValidation.IsMailAddress("first.last@example.com"));
            Assert.True(FLibValidation.IsMailAddress("Jane.Doe@Example.org"));
            Assert.False(FLibValidation.IsMailAddress("first..last@example.com"));
            Assert.False(FLibValidation.IsMailAddress("nobody"));

            // IsNumeric takes an object: a string with a thousands separator and a decimal point
            // passes, and so does a boxed int.
            Assert.True(FLibValidation.IsNumeric("1,234.5"));
            Assert.True(FLibValidation.IsNumeric(7));
            Assert.False(FLibValidation.IsNumeric("seven"));

            Assert.True(FLibValidation.IsIPAddress("10.0.0.1"));
            Assert.True(FLibValidation.IsIPAddress("::1"));
            Assert.False(FLibValidation.IsIPAddress("10.0.0.256"));

            // Whitespace alone fails, but whitespace around a visible character passes.
            Assert.True(FLibValidation.IsString(" x "));
            Assert.False(FLibValidation.IsString("   "));
            Assert.False(FLibValidation.IsString(null));

            var document = FLibXML.XMLDocumentNew("root");
            // The second argument is an XPath that must select something: /root matches the root
            // made by XMLDocumentNew, and /other does not.
            Assert.True(FLibValidation.IsXmlDocument(document, "/root"));
            Assert.False(FLibValidation.IsXmlDocument(document, "/other"));
        }

        [Fact]
        public void GuidsAreAcceptedWithOrWithoutBracesAndPrefix()
        {
            const string guid = "0E98FEDC-EBA1-4709-AB7E-C5A57ABB4899";
            Assert.True(FLibValidation.IsGUID(guid));
            Assert.True(FLibValidation.IsGUID("{" + guid + "}"));
            Assert.True(FLibValidation.IsGUID("GUID=" + guid.ToLower()));
            // Dropping the first character leaves too few hex digits, so that GUID fails, and an
            // empty string fails too.
            Assert.False(FLibValidation.IsGUID(guid.Substring(1)));
            Assert.False(FLibValidation.IsGUID(""));
        }
    }
}
