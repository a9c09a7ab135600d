/*
 * Checks FLibTidyHtml.ParseHtml: an unclosed tag inside a closed one is repaired and counted as a
 * warning, while a stray closing tag counts as an error and the input comes back unchanged.
 */
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class TidyHtmlTests
    {
        [Fact]
        public void OpenTagsAreClosedAsWarnings()
        {
            var tidy = new FLibTidyHtml();
            var result = tidy.ParseHtml(tidy, "<div><b>bold</div>", out int errors, out int warnings);
            Assert.Equal(0, errors);
            Assert.True(warnings > 0);
            Assert.Equal("<div><b>bold</b></div>", result);
        }

        [Fact]
        public void ErrorsGiveTheOriginalHtmlBack()
        {
            var tidy = new FLibTidyHtml();
            const string html = "<p>text</span></p>";
            Assert.Equal(html, tidy.ParseHtml(tidy, html, out int errors, out _));
            Assert.True(errors > 0);
        }
    }
}
