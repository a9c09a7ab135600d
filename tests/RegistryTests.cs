/*
 * Exercises FLibRegistry and FLibComputer against this machine's registry, reached both by host
 * name "localhost" and through the overloads without a host. xUnit makes a new instance for each
 * test and calls Dispose afterwards. Each test therefore starts from WriteValues and ends with
 * both test trees under HKEY_CURRENT_USER removed. String, DWord, multi-string and expand-string
 * values are written, read back, probed, and copied with their subkeys.
 */
using System;
using FuncLib;
using Microsoft.Win32;
using Xunit;

namespace FuncLib.Tests
{
    // Off Windows the remote registry is the stand-in in stubs/Windows: this machine's registry.
    public class RegistryTests : IDisposable
    {
        private const string TestPath = @"Software\FuncLibTests\Registry";
        private const string CopyPath = @"Software\FuncLibTests\RegistryCopy";
        /// <summary>
        /// Built for each test instance, since xUnit creates one instance per test.
        /// </summary>
        private readonly FLibRegistry m_registry = new FLibRegistry(TestProvider.Create());

        public void Dispose()
        {
            // false means no error when a test never created the key.
            Registry.CurrentUser.DeleteSubKeyTree(TestPath, false);
            Registry.CurrentUser.DeleteSubKeyTree(CopyPath, false);
        }

        /// <summary>
        /// Mixes the host-name and local overloads; the expand-string value lands in a Sub subkey.
        /// </summary>
        private void WriteValues()
        {
            Assert.True(m_registry.SetRegistryValue("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name", "server01", RegistryValueKind.String));
            Assert.True(m_registry.SetRegistryValue("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Count", 42, RegistryValueKind.DWord));
            Assert.True(m_registry.SetRegistryValue("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Names", new[] { "a", "b" }, RegistryValueKind.MultiString));
            Assert.True(m_registry.SetRegistryValue(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Sub", "Home", "%HOME%/funclib", RegistryValueKind.ExpandString));
        }

        [Fact]
        public void ValuesAreSetAndRead()
        {
            WriteValues();
            Assert.Equal("server01", m_registry.GetRegistryValue("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name"));
            // The DWord comes back as text.
            Assert.Equal("42", m_registry.GetRegistryValue(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Count"));
            Assert.Equal(new[] { "a", "b" }, Registry.CurrentUser.OpenSubKey(TestPath).GetValue("Names"));
            // The multi-string is stored, but reading it through this method gives an empty
            // string.
            Assert.Equal(string.Empty, m_registry.GetRegistryValue(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Names"));
            // Read without expansion, to see the variable as it was written.
            Assert.Equal("%HOME%/funclib", Registry.CurrentUser.OpenSubKey(TestPath + @"\Sub").GetValue("Home", null, RegistryValueOptions.DoNotExpandEnvironmentNames));

            // An unresolvable host gives empty on read and false on write.
            Assert.Equal(string.Empty, m_registry.GetRegistryValue("no-such-host.invalid", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name"));
            Assert.False(m_registry.SetRegistryValue("no-such-host.invalid", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name", "x", RegistryValueKind.String));
        }

        [Fact]
        public void KindsKeysAndPathsAreFound()
        {
            WriteValues();
            Assert.Equal(RegistryValueKind.String, m_registry.GetRegistryValueKind(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name"));
            Assert.Equal(RegistryValueKind.DWord, m_registry.GetRegistryValueKind("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Count"));
            Assert.Equal(RegistryValueKind.MultiString, m_registry.GetRegistryValueKind(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Names"));
            Assert.Equal(RegistryValueKind.ExpandString, m_registry.GetRegistryValueKind(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Sub", "Home"));
            // A missing key reports Unknown rather than throwing.
            Assert.Equal(RegistryValueKind.Unknown, m_registry.GetRegistryValueKind(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Missing", "Name"));

            // The third argument is a value name inside the key, not a subkey.
            Assert.True(m_registry.RegistryKeyExists(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Name"));
            Assert.False(m_registry.RegistryKeyExists(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Missing"));
            // A multi-string or an empty value exists as well.
            Assert.True(m_registry.RegistryKeyExists(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Names"));
            // An empty string still counts as a value.
            Assert.True(m_registry.SetRegistryValue(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Blank", string.Empty, RegistryValueKind.String));
            Assert.True(m_registry.RegistryKeyExists(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, "Blank"));
            // RegistryPathExists checks for a key, not a value.
            Assert.True(m_registry.RegistryPathExists("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Sub"));
            Assert.False(m_registry.RegistryPathExists(FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Missing"));

            var key = m_registry.GetRegistryKey("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, false);
            Assert.Equal("server01", key.GetValue("Name"));
            // The subkey name is compared ignoring case.
            Assert.Equal("Sub", Assert.Single(key.GetSubKeyNames()), ignoreCase: true);
            Assert.Null(m_registry.GetRegistryKey("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Missing", false));
            // Null both for a missing key and for an unreachable host.
            Assert.Null(m_registry.GetRegistryKey("no-such-host.invalid", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, false));
        }

        [Fact]
        public void KeysAreCopiedWithTheirValuesAndSubkeys()
        {
            WriteValues();
            Assert.True(m_registry.CopyRegistryKey("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath, FLibRegistryFolders.HKEY_CURRENT_USER, CopyPath));
            var copy = Registry.CurrentUser.OpenSubKey(CopyPath);
            Assert.Equal("server01", copy.GetValue("Name"));
            // The DWord is copied as an int, keeping its kind.
            Assert.Equal(42, copy.GetValue("Count"));
            Assert.Equal(new[] { "a", "b" }, copy.GetValue("Names"));
            Assert.Equal(RegistryValueKind.ExpandString, copy.OpenSubKey("Sub").GetValueKind("Home"));
            // The copy keeps the variable, not its value on this machine.
            Assert.Equal("%HOME%/funclib", copy.OpenSubKey("Sub").GetValue("Home", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
            // Copying from a missing key reports false.
            Assert.False(m_registry.CopyRegistryKey("localhost", FLibRegistryFolders.HKEY_CURRENT_USER, TestPath + @"\Missing", FLibRegistryFolders.HKEY_CURRENT_USER, CopyPath + @"\Other"));
        }

        [Fact]
        public void ComputerLanguageAndUserNameComeFromTheRegistry()
        {
            const string language = @"SYSTEM\CurrentControlSet\Control\Nls\Language";
            const string winlogon = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
            // Creates the values that the two computer lookups read from HKEY_LOCAL_MACHINE, which
            // requires write access there.
            Registry.LocalMachine.CreateSubKey(language).SetValue("InstallLanguage", "040c");
            Registry.LocalMachine.CreateSubKey(winlogon).SetValue("DefaultUserName", "jdoe");
            try
            {
                var computer = new FLibComputer(TestProvider.Create());
                // "040c" is returned upper-cased.
                Assert.Equal("040C", computer.GetDefaultLanguage("localhost"));
                // The overload without a host reads this machine.
                Assert.Equal("jdoe", computer.GetDefaultUserName());
                // An unresolvable host gives an empty string.
                Assert.Equal(string.Empty, computer.GetDefaultUserName("no-such-host.invalid"));
            }
            finally
            {
                // Removes both keys with everything beneath them.
                Registry.LocalMachine.DeleteSubKeyTree(language);
                Registry.LocalMachine.DeleteSubKeyTree(winlogon);
            }
        }
    }
}
