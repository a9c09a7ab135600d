/*
 * Checks FLibConfiguration: settings are read as "namespace.setting" from a configuration root. A
 * missing setting gives an empty string, while a missing file or a file with another root element
 * throws an Exception whose message names the problem.
 */
using System;
using System.IO;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsAreReadByNamespaceAndName()
        {
            var file = Path.GetTempFileName();
            // Port appears twice under Mail; the first value, 25, is the one GetSetting returns.
            File.WriteAllText(file,
                "<configuration>" +
                "<namespace name='Mail'><setting name='Server'><value>localhost</value></setting>" +
                "<setting name='Port'><value>25</value></setting><setting name='Port'><value>26</value></setting></namespace>" +
                "<namespace name='Log'><setting name='Level'><value>Full</value></setting></namespace>" +
                "</configuration>");
            try
            {
                var configuration = new FLibConfiguration(file);
                Assert.Equal("localhost", configuration.GetSetting("Mail.Server"));
                Assert.Equal("25", configuration.GetSetting("Mail.Port"));
                Assert.Equal("Full", configuration.GetSetting("Log.Level"));
                // An unknown setting yields an empty string, not null or an exception.
                Assert.Equal(string.Empty, configuration.GetSetting("Log.Missing"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingFilesAndOtherRootsAreRefused()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Assert.Throws requires exactly Exception here, since it doesn't accept derived
            // exception types.
            Assert.Contains("doesn't exist", Assert.Throws<Exception>(() => new FLibConfiguration(missing)).Message);

            var file = Path.GetTempFileName();
            // A well-formed file whose root isn't configuration is refused as well.
            File.WriteAllText(file, "<settings />");
            try
            {
                Assert.Contains("isn't a valid", Assert.Throws<Exception>(() => new FLibConfiguration(file)).Message);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
