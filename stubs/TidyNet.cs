// Stand-in for TidyNet (the HTML Tidy port that FLibTidyHtml derives from). No registry here
// serves it, so Parse hands on to NuGet HtmlAgilityPack: it reads the HTML, fixes the nesting of
// tags, writes the result and counts what it had to report. A tag left open, which the parser
// closes, counts as a warning; every other parse error counts as an error.
using System.IO;
using System.Text;
using HtmlAgilityPack;

namespace TidyNet
{
    public class TidyMessageCollection
    {
        public int Errors { get; internal set; }

        public int Warnings { get; internal set; }
    }

    public class Tidy
    {
        public void Parse(Stream input, Stream output, TidyMessageCollection messages)
        {
            var document = new HtmlDocument { OptionFixNestedTags = true, OptionAutoCloseOnEnd = true };
            document.Load(input, Encoding.UTF8);
            foreach (HtmlParseError error in document.ParseErrors)
            {
                if (error.Code == HtmlParseErrorCode.TagNotClosed)
                    messages.Warnings++;
                else
                    messages.Errors++;
            }
            document.Save(output, new UTF8Encoding(false));
        }
    }
}
