/*
 * Checks FLibHelper: names and folders come from the FuncLib assembly, and the requesting user
 * includes the current user name. Character counts are case-sensitive, and CreateGUID yields fresh
 * upper-case GUID text.
 */
using System;
using System.IO;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class HelperTests
    {
        [Fact]
        public void HelpersDescribeTheLibraryAndItsCaller()
        {
            Assert.Equal("FuncLib", FLibHelper.GetApplicationName());
            var folder = Path.GetDirectoryName(typeof(FLibHelper).Assembly.Location);
            // Both folders are the assembly's folder, not the process working directory.
            Assert.Equal(folder, FLibHelper.GetAssemblyDirectory());
            Assert.Equal(folder, FLibHelper.GetCurrentDirectory());
            Assert.False(string.IsNullOrWhiteSpace(FLibHelper.GetRequestingUser()));
            Assert.Contains(Environment.UserName, FLibHelper.GetRequestingUser());
            Assert.StartsWith("FuncLib", FLibHelper.GetApplicationInfo());
        }

        [Fact]
        public void HelpersCountAndCreateIds()
        {
            Assert.Equal(3, FLibHelper.OccurencesOfChar("Banana", 'a'));
            // Case-sensitive: only the capital B counts.
            Assert.Equal(1, FLibHelper.OccurencesOfChar("Banana", 'B'));
            Assert.Equal(0, FLibHelper.OccurencesOfChar("", 'x'));
            Assert.Equal(5, FLibHelper.GetEventID(unchecked((int)0xC0000005)));

            var first = FLibHelper.CreateGUID();
            // The GUID sits inside longer text, so the test takes 36 characters starting 8 before
            // the first hyphen.
            var guidText = first.Substring(first.IndexOf('-') - 8, 36);
            Assert.True(Guid.TryParse(guidText, out _));
            Assert.Equal(guidText.ToUpper(), guidText);
            Assert.NotEqual(first, FLibHelper.CreateGUID());
        }
    }
}
