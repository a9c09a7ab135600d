/*
 * Runs FLibWinRM against localhost and checks three things. It runs a PowerShell script, with or
 * without parameters and credentials. Failures are kept in Exception and never thrown. A PSObject
 * collection is turned into a string, a DataTable or a list of property dictionaries. The static
 * constructor puts stubs/Windows at the front of PATH, found four levels up from the test output
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // Off Windows these run on the PowerShell stand-in in stubs/Windows, with its winrm.cmd on PATH.
    public class WinRMTests
    {
        static WinRMTests()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "Windows"));
            // The Contains check leaves PATH alone when it already holds the folder, so the folder
            // appears at most once.
            if (!Environment.GetEnvironmentVariable("PATH").Contains(stubs))
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        private static FLibWinRM WinRM(string script)
        {
            return new FLibWinRM(TestProvider.Create()) { ComputerName = "localhost", PowerShellScript = script };
        }

        [Fact]
        public void ScriptsRunWithAndWithoutUserNameAndParameters()
        {
            // $1 takes the first parameter. The parameter mixes an apostrophe with double quotes
            // and must come back unchanged in the second line. Each echo returns as its own
            // PSObject.
            var winrm = WinRM("echo first; echo \"second $1\"");
            // The exception text is the assertion message, so a failed run shows its cause.
            Assert.True(winrm.RunPowerShellScript(new List<string> { "it's \"quoted\"" }), winrm.Exception?.ToString());
            Assert.Null(winrm.Exception);
            Assert.Equal(new[] { "first", "second it's \"quoted\"" }, winrm.PSObjectCollection.Select(o => o.ToString()));

            // With a user name the computer joins the trusted hosts, which keep their entries.
            var trustedHosts = Path.GetTempFileName();
            File.WriteAllText(trustedHosts, "server01");
            // FUNCLIB_WINRM_TRUSTEDHOSTS points the trusted-hosts list at a temp file. The script
            // runs twice with a user name, and localhost must still appear only once after
            // server01.
            Environment.SetEnvironmentVariable("FUNCLIB_WINRM_TRUSTEDHOSTS", trustedHosts);
            winrm.UserName = "admin";
            winrm.Password = "secret";
            // With GetResultString the run yields one PSObject holding the whole output, as
            // Assert.Single below shows. These runs pass no parameter, so $1 is empty and the
            // second line ends in a space.
            winrm.GetResultString = true;
            Assert.True(winrm.RunPowerShellScript(), winrm.Exception?.ToString());
            Assert.True(winrm.RunPowerShellScript(), winrm.Exception?.ToString());
            Assert.Equal("server01,localhost", File.ReadAllText(trustedHosts));
            // The variable is cleared so later tests in the process do not use the deleted file.
            Environment.SetEnvironmentVariable("FUNCLIB_WINRM_TRUSTEDHOSTS", null);
            File.Delete(trustedHosts);
            Assert.Single(winrm.PSObjectCollection);
            Assert.Equal("first\nsecond \n", winrm.GetScriptResultString());
            Assert.Equal("first\nsecond \n", FLibWinRM.GetScriptResultString(winrm.PSObjectCollection));
        }

        [Fact]
        public void FailuresAreKeptAsTheException()
        {
            // Output on stderr plus a nonzero exit code makes RunPowerShellScript return false,
            // with the stderr text in Exception.Message.
            var failing = WinRM("echo broken >&2; exit 3");
            Assert.False(failing.RunPowerShellScript());
            Assert.Contains("broken", failing.Exception.Message);

            var unknown = WinRM("echo never");
            unknown.ComputerName = "no-such-host.invalid";
            Assert.False(unknown.RunPowerShellScript());
            Assert.NotNull(unknown.Exception);

            var untrusted = WinRM("echo never");
            untrusted.UserName = "admin";
            untrusted.Password = "secret";
            // With credentials, a computer name containing a space is refused as a trusted host,
            // and that refusal becomes the exception.
            untrusted.ComputerName = "bad host";
            Assert.False(untrusted.RunPowerShellScript());
            Assert.Contains("could not be trusted", untrusted.Exception.Message);

            // A null collection and a new FLibWinRM that never ran both give an empty string, not
            // null.
            Assert.Equal(string.Empty, FLibWinRM.GetScriptResultString(null));
            Assert.Equal(string.Empty, new FLibWinRM(TestProvider.Create()).GetScriptResultString());
        }

        public class Disk
        {
            public string Name { get; set; }
            public long Size { get; set; }
            public string[] Labels { get; set; }
            public string Empty { get; set; }
        }

        [Fact]
        public void ResultsBecomeTablesAndPropertyLists()
        {
            // The note property Site is added only to the first object. The NOTEPROPERTY_PREFIX_
            // property stays out of the table columns but is kept in the property list below.
            var disk = new PSObject(new Disk { Name = "C:", Size = 512, Labels = new[] { "a" } });
            disk.Properties.Add(new PSNoteProperty("Site", "north"));
            disk.Properties.Add(new PSNoteProperty("NOTEPROPERTY_PREFIX_hidden", 1));
            var objects = new Collection<PSObject> { disk, new PSObject(new Disk { Name = "D:", Size = 1024 }) };

            var table = FLibWinRM.GetScriptResultDataTable(objects);
            // Columns follow the first object's property order, then its extra note properties.
            // Size keeps its long type, while the string array column is typed string. The second
            // object has no Site, so that cell holds DBNull.
            Assert.Equal(new[] { "Name", "Size", "Labels", "Empty", "Site" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(typeof(long), table.Columns["Size"].DataType);
            Assert.Equal(typeof(string), table.Columns["Labels"].DataType);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(1024L, table.Rows[1]["Size"]);
            Assert.Equal("north", table.Rows[0]["Site"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Site"]);

            // Two objects with no properties give the columns CUSTOM_0_PROPERTY and
            // CUSTOM_1_PROPERTY, and row 0, column 1 holds the text System.Object. An empty
            // collection gives a table with no columns.
            var plain = FLibWinRM.GetScriptResultDataTable(new Collection<PSObject> { new PSObject(new object()), new PSObject(new object()) });
            Assert.Equal(new[] { "CUSTOM_0_PROPERTY", "CUSTOM_1_PROPERTY" }, plain.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("System.Object", plain.Rows[0][1]);
            Assert.Empty(FLibWinRM.GetScriptResultDataTable(new Collection<PSObject>()).Columns);

            var list = FLibWinRM.GetScriptResultPropertiesList(objects);
            Assert.Equal(2, list.Count);
            // Lookups ignore case ("site" finds Site), and the prefixed note property is kept.
            // Values keep their type, as the long 512 shows. A key exists only for properties that
            // object has.
            Assert.Equal("north", list[0]["site"]);
            Assert.Equal(1, list[0]["NOTEPROPERTY_PREFIX_hidden"]);
            Assert.Equal(512L, list[0]["Size"]);
            Assert.False(list[1].ContainsKey("Site"));
        }
    }
}
