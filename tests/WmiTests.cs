/*
 * Drives the FuncLib WMI wrappers through System.Management on the local machine. FLibWMIProvider
 * handles queries, typed DataTables, object paths, copies, deletes, method calls and ping. The
 * same tests cover FLibComputer, FLibService, FLibStdRegProvider and the DMTF date converters.
 * Each test first writes its own FuncLib_TestDisk or Win32_Service instances with CreateInstance
 * and Put, each under a name no other test uses, and then reads them back. Registry tests write
 * under HKEY_CURRENT_USER\Software\FuncLibTests.
 */
using System;
using System.Data;
using System.Linq;
using System.Management;
using FuncLib;
using Microsoft.Win32;
using Xunit;

namespace FuncLib.Tests
{
    // Off Windows these run on the WMI stand-in in stubs/Windows.
    public class WmiTests
    {
        /// <summary>
        /// Paths and expected values use the real machine name, so each connection names this
        /// computer explicitly and GetValue results can be compared with it.
        /// </summary>
        private static readonly string Machine = Environment.MachineName;

        private static FLibWMIProvider Provider()
        {
            // Each call gives a new provider on \\<machine>\root\cimv2, so nothing is shared
            // between tests through a provider.
            return new FLibWMIProvider(TestProvider.Create(), @"\\" + Machine + @"\root\cimv2");
        }

        private static void StoreDisk(FLibWMIProvider wmi, string name, ulong size)
        {
            // CreateInstance gives an unsaved instance, and nothing reaches the repository until
            // Put. The values cover the column types checked later: a bool, a DateTime, a ulong, a
            // negative long, and a string array whose first item has a trailing space.
            ManagementObject disk = wmi.GetManagementClass("FuncLib_TestDisk").CreateInstance();
            disk["Name"] = name;
            disk["Healthy"] = true;
            disk["Checked"] = new DateTime(2024, 5, 1, 10, 30, 0);
            disk["Size"] = size;
            disk["Offset"] = -5L;
            disk["Labels"] = new[] { "system ", "boot" };
            disk.Put();
        }

        [Fact]
        public void QueriesReturnStoredInstancesAndTypedTables()
        {
            var wmi = Provider();
            StoreDisk(wmi, "QueryDisk", 512);
            Assert.NotNull(wmi.CurrentManagementScope);
            // Matching ignores case in class, property and value: the all-lowercase query still
            // finds QueryDisk.
            Assert.Equal(1, wmi.ExecuteQuery("SELECT * FROM FuncLib_TestDisk WHERE Name = 'QueryDisk'").Count);
            Assert.Equal(1, wmi.GetManagementObjectCollection("select Name from funclib_testdisk where name='querydisk' and Size=512").Count);
            Assert.Equal(0, wmi.ExecuteQuery("SELECT * FROM FuncLib_TestDisk WHERE Name = 'QueryDisk' AND Size = 1").Count);
            // GetValue returns the property as text ("512"), and an empty string when the query
            // matches nothing.
            Assert.Equal("512", wmi.GetValue("SELECT * FROM FuncLib_TestDisk WHERE Name = 'QueryDisk'", "Size"));
            Assert.Equal(string.Empty, wmi.GetValue("SELECT * FROM FuncLib_TestDisk WHERE Name = 'None'", "Size"));

            // Columns follow the order of the SELECT list, not the class order, and each column
            // takes the .NET type of the stored value.
            DataTable table = wmi.GetManagementDatatable("SELECT Size, Name, Healthy, Checked, Offset, Labels FROM FuncLib_TestDisk WHERE Name = 'QueryDisk'");
            Assert.Equal(new[] { "Size", "Name", "Healthy", "Checked", "Offset", "Labels" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(typeof(ulong), table.Columns["Size"].DataType);
            Assert.Equal(typeof(bool), table.Columns["Healthy"].DataType);
            Assert.Equal(typeof(DateTime), table.Columns["Checked"].DataType);
            Assert.Equal(typeof(long), table.Columns["Offset"].DataType);
            var row = table.Rows.Cast<DataRow>().Single();
            Assert.Equal(512UL, row["Size"]);
            Assert.Equal(true, row["Healthy"]);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), row["Checked"]);
            Assert.Equal(-5L, row["Offset"]);
            // Array items are trimmed and joined with ", ": "system " and "boot" give "system,
            // boot".
            Assert.Equal("system, boot", row["Labels"]);
            // A query that matches nothing gives a table with no columns rather than null.
            Assert.Empty(wmi.GetManagementDatatable("SELECT * FROM FuncLib_TestDisk WHERE Name = 'None'").Columns);
            // A value that its column cannot take is an error, not a short table.
            ManagementObject disk = wmi.GetManagementClass("FuncLib_TestDisk").CreateInstance();
            disk["Name"] = "ArrayDisk";
            disk["Size"] = new ulong[] { 1, 2 };
            disk.Put();
            // The Size column is typed from the class, so the ulong array in ArrayDisk cannot go
            // into it, and the call throws rather than dropping the row.
            Assert.ThrowsAny<Exception>(() => wmi.GetManagementDatatable("SELECT Name, Size FROM FuncLib_TestDisk WHERE Name = 'ArrayDisk'"));
        }

        [Fact]
        public void ConnectionsOfEachKindReachTheRepository()
        {
            // The scope built here keeps the user name in its ConnectionOptions and is already
            // connected when the constructor returns.
            var withUser = new FLibWMIProvider(TestProvider.Create(), @"\\" + Machine + @"\root\cimv2", "admin", "secret", false);
            Assert.Equal("admin", withUser.CurrentManagementScope.Options.Username);
            Assert.True(withUser.CurrentManagementScope.IsConnected);

            // A scope passed in is used as the same instance and is connected by the constructor.
            // Its relative path resolves to the local machine, whose name Win32_ComputerSystem
            // returns (compared ignoring case).
            var scope = new ManagementScope(@"root\cimv2", new ConnectionOptions());
            var fromScope = new FLibWMIProvider(TestProvider.Create(), scope);
            Assert.Same(scope, fromScope.CurrentManagementScope);
            Assert.True(scope.IsConnected);
            Assert.Equal(Machine, fromScope.GetValue("SELECT Name FROM Win32_ComputerSystem", "Name"), StringComparer.OrdinalIgnoreCase);

            // Each options helper fills the Context of its options object. Application holds
            // FLibHelper.GetApplicationInfo(). RequestingMachine starts with the machine name in
            // the put options and contains the requesting user in the invoke options.
            var options = FLibWMIProvider.GetObjectGetOptions();
            Assert.Equal(FLibHelper.GetApplicationInfo(), options.Context["Application"]);
            Assert.StartsWith(Machine, (string)FLibWMIProvider.GetPutOptions().Context["RequestingMachine"]);
            Assert.Contains(FLibHelper.GetRequestingUser(), (string)FLibWMIProvider.GetInvokeMethodOptions().Context["RequestingMachine"]);
        }

        [Fact]
        public void ObjectsAreReadChangedCopiedAndDeleted()
        {
            var wmi = Provider();
            StoreDisk(wmi, "ChangeDisk", 100);
            // GetManagementObject takes a relative path of the form Class.Key='value'. When no
            // instance has that key it throws ManagementException, whereas GetValue would return
            // empty.
            ManagementObject disk = wmi.GetManagementObject("FuncLib_TestDisk.Name='ChangeDisk'");
            Assert.Equal(100UL, disk["Size"]);
            Assert.Throws<ManagementException>(() => wmi.GetManagementObject("FuncLib_TestDisk.Name='None'"));

            // SetValue takes the new value as a string; the uint64 Size then reads back as "200".
            wmi.SetValue(new ManagementPath("FuncLib_TestDisk.Name='ChangeDisk'"), "Size", "200");
            Assert.Equal("200", wmi.GetValue("SELECT Size FROM FuncLib_TestDisk WHERE Name='ChangeDisk'", "Size"));

            // Renaming the key on the fetched object and copying it under a class path stores a
            // second instance while ChangeDisk stays. The copy has Size 100 because disk was read
            // before SetValue changed Size to 200.
            disk["Name"] = "CopiedDisk";
            FLibWMIProvider.ManagementObjectCopy(disk, wmi.CurrentManagementScope, new ManagementPath("FuncLib_TestDisk"));
            Assert.Equal("100", wmi.GetValue("SELECT * FROM FuncLib_TestDisk WHERE Name='CopiedDisk'", "Size"));

            // DeleteQueryResults takes a query, with or without a namespace before it, and removes
            // the instances it matches.
            wmi.DeleteQueryResults("SELECT * FROM FuncLib_TestDisk WHERE Name='CopiedDisk'");
            wmi.DeleteQueryResults(@"root\cimv2", "SELECT * FROM FuncLib_TestDisk WHERE Name='ChangeDisk'");
            Assert.Equal(0, wmi.ExecuteQuery("SELECT * FROM FuncLib_TestDisk WHERE Name='CopiedDisk'").Count);
            Assert.Equal(0, wmi.ExecuteQuery("SELECT * FROM FuncLib_TestDisk WHERE Name='ChangeDisk'").Count);
        }

        [Fact]
        public void MethodsAreInvokedOnInstancesAndClasses()
        {
            var wmi = Provider();
            // The service is created just for this test, starting in Stopped with StartMode
            // Manual.
            StoreService(wmi, "FuncLibMethodSvc", "Stopped");
            ManagementObject service = wmi.GetManagementObject("Win32_Service.Name='FuncLibMethodSvc'");
            // ExecuteMethod returns the out-parameters object. A ReturnValue of 0 goes with State
            // turning to Running.
            Assert.Equal(0u, FLibWMIProvider.ExecuteMethod(service, "StartService")["ReturnValue"]);
            Assert.Equal("Running", wmi.GetValue("SELECT State FROM Win32_Service WHERE Name='FuncLibMethodSvc'", "State"));
            // The parameters come from the instance's own method signature. Automatic is stored as
            // StartMode Auto, while an unknown mode gets a nonzero ReturnValue and leaves
            // StartMode at Auto.
            var inParams = service.GetMethodParameters("ChangeStartMode");
            inParams["StartMode"] = "Automatic";
            Assert.Equal(0u, FLibWMIProvider.ExecuteMethod(service, "ChangeStartMode", inParams)["ReturnValue"]);
            Assert.Equal("Auto", wmi.GetValue("SELECT StartMode FROM Win32_Service WHERE Name='FuncLibMethodSvc'", "StartMode"));
            inParams["StartMode"] = "Sometimes";
            Assert.Equal(21u, FLibWMIProvider.ExecuteMethod(service, "ChangeStartMode", inParams)["ReturnValue"]);
            Assert.Equal("Auto", wmi.GetValue("SELECT StartMode FROM Win32_Service WHERE Name='FuncLibMethodSvc'", "StartMode"));
            // A null object gives null back instead of throwing.
            Assert.Null(FLibWMIProvider.ExecuteMethod(null, "StartService"));

            // This provider binds to root\default, and the overload that takes a class name calls
            // the method on that class in this scope.
            var registry = new FLibWMIProvider(TestProvider.Create(), @"root\default");
            Registry.CurrentUser.CreateSubKey(@"Software\FuncLibTests\Wmi").SetValue("Mode", "test");
            var enumParams = registry.GetManagementClass("StdRegProv").GetMethodParameters("EnumValues");
            // hDefKey is the unsigned hive number for the key written just above under
            // Registry.CurrentUser.
            enumParams["hDefKey"] = 0x80000001u;
            enumParams["sSubKeyName"] = @"Software\FuncLibTests\Wmi";
            Assert.Contains("Mode", (string[])registry.ExecuteMethod("StdRegProv", "EnumValues", enumParams)["sNames"]);
            // Called without in-parameters, the method still returns ReturnValue 0.
            Assert.Equal(0u, registry.ExecuteMethod("StdRegProv", "EnumValues")["ReturnValue"]);
        }

        [Fact]
        public void PingReportsReachableAndUnknownHosts()
        {
            var wmi = Provider();
            // Ping returns 0 for a host that answers, and nonzero for a name that does not resolve
            // or an empty name.
            Assert.Equal(0, wmi.Ping(Machine));
            Assert.NotEqual(0, wmi.Ping("no-such-host.invalid"));
            Assert.NotEqual(0, wmi.Ping(string.Empty));
        }

        /// <summary>
        /// Internal rather than private, unlike StoreDisk. AcceptPause and AcceptStop start true,
        /// which the pause and resume checks below rely on.
        /// </summary>
        internal static void StoreService(FLibWMIProvider wmi, string name, string state)
        {
            ManagementObject service = wmi.GetManagementClass("Win32_Service").CreateInstance();
            service["Name"] = name;
            service["State"] = state;
            service["StartMode"] = "Manual";
            service["AcceptPause"] = true;
            service["AcceptStop"] = true;
            service.Put();
        }

        [Fact]
        public void ComputerFactsComeThroughWmi()
        {
            var computer = new FLibComputer(TestProvider.Create());
            var zone = computer.GetTimeZoneInfo();
            // Bias is the base UTC offset in whole minutes, so an offset of one hour reads as 60.
            Assert.Equal(System.TimeZoneInfo.Local.DisplayName, zone.Description);
            Assert.Equal((int)System.TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes, zone.Bias);
            // The Windows directory comes back as a UNC path on the machine's C$ share.
            Assert.Equal(@"\\" + Machine + @"\C$\WINDOWS", computer.GetWindowsDirectory());
            Assert.False(computer.IsPartOfDomain());
            // A computer that does not resolve cannot be reached.
            Assert.Null(computer.GetTimeZoneInfo("FARAWAY-PC").Description);
            // An empty name also gives an empty string.
            Assert.Equal(string.Empty, computer.GetWindowsDirectory("FARAWAY-PC"));
            Assert.Equal(string.Empty, computer.GetWindowsDirectory(string.Empty));

            // A Win32_ComputerSystem instance named localhost with PartOfDomain true is written
            // here. IsPartOfDomain with \\localhost reads it, leading backslashes included, and a
            // name with no instance gives false.
            ManagementObject member = Provider().GetManagementClass("Win32_ComputerSystem").CreateInstance();
            member["Name"] = "localhost";
            member["PartOfDomain"] = true;
            member.Put();
            Assert.True(computer.IsPartOfDomain(@"\\localhost"));
            Assert.False(computer.IsPartOfDomain("UNKNOWNPC"));
        }

        [Fact]
        public void ServicesAreStartedStoppedPausedAndReconfigured()
        {
            // Success is the text "CompletedSuccessfully". A refusal is text with a $-prefixed
            // reason such as $Running, $Paused or $Disabled$, which is why those checks use
            // Contains.
            var service = new FLibService(TestProvider.Create());
            StoreService(Provider(), "FuncLibSvc", "Stopped");
            Assert.Equal(FLibServiceStates.Stopped, service.State(Machine, "FuncLibSvc"));
            Assert.Equal("CompletedSuccessfully", service.Start(Machine, "FuncLibSvc"));
            // State accepts the machine name with or without leading backslashes.
            Assert.Equal(FLibServiceStates.Running, service.State(@"\\" + Machine, "FuncLibSvc"));
            // Starting a service that is running is refused and names its state. Starting a paused
            // one is refused too, rather than resuming it.
            Assert.Contains("$Running", service.Start(Machine, "FuncLibSvc"));
            Assert.Equal("CompletedSuccessfully", service.Pause(Machine, "FuncLibSvc"));
            Assert.Equal(FLibServiceStates.Paused, service.State(Machine, "FuncLibSvc"));
            Assert.Contains("$Paused", service.Start(Machine, "FuncLibSvc"));
            Assert.Equal("CompletedSuccessfully", service.Resume(Machine, "FuncLibSvc"));
            Assert.Equal("CompletedSuccessfully", service.Stop(Machine, "FuncLibSvc"));
            // Pausing a stopped service is refused with a reason that names the state it needs.
            Assert.Contains("Should_Be_Running", service.Pause(Machine, "FuncLibSvc"));

            // ChangeStartupType and ManageService with ChangeStartMode both set the mode, and
            // Manual reads back from WMI as Manual. Start is refused while the mode is Disabled
            // and succeeds after Auto.
            Assert.Equal("CompletedSuccessfully", service.ChangeStartupType(Machine, "FuncLibSvc", FLibServiceStartModes.Disabled));
            Assert.Contains("$Disabled$", service.Start(Machine, "FuncLibSvc"));
            Assert.Equal("CompletedSuccessfully", service.ManageService(Machine, "FuncLibSvc", FLibServiceActions.ChangeStartMode, FLibServiceStartModes.Manual));
            Assert.Equal("Manual", Provider().GetValue("SELECT StartMode FROM Win32_Service WHERE Name='FuncLibSvc'", "StartMode"));
            Assert.Equal("CompletedSuccessfully", service.ChangeStartupType(Machine, "FuncLibSvc", FLibServiceStartModes.Auto));
            Assert.Equal("CompletedSuccessfully", service.Start(Machine, "FuncLibSvc"));
            // A start mode or a request that WMI refuses (21, 4) is no success.
            Assert.NotEqual("CompletedSuccessfully", service.ChangeStartupType(Machine, "FuncLibSvc", FLibServiceStartModes.UNDEFINED));
            StoreService(Provider(), "FuncLibPausedSvc", "Paused");
            // AcceptPause is turned off on a paused service, so Resume fails with the state-change
            // failure reason.
            Provider().SetValue(new ManagementPath("Win32_Service.Name='FuncLibPausedSvc'"), "AcceptPause", "false");
            Assert.Contains("$Service_State_Change_Failed", service.Resume(Machine, "FuncLibPausedSvc"));

            // An unknown service is not a success and has state UNDEFINED. A blank name gives
            // $Invalid_Service_Name, and a null computer also gives UNDEFINED.
            Assert.NotEqual("CompletedSuccessfully", service.Start(Machine, "NoSuchService"));
            Assert.Equal(FLibServiceStates.UNDEFINED, service.State(Machine, "NoSuchService"));
            Assert.Equal("$Invalid_Service_Name", service.Stop(Machine, " "));
            Assert.Equal(FLibServiceStates.UNDEFINED, service.State(null, "FuncLibSvc"));
        }

        [Fact]
        public void RegistryValuesGoThroughStdRegProv()
        {
            // The key is created first and removed with its subtree at the end. Hive, key, value
            // name and type name are all passed as strings.
            const string path = @"Software\FuncLibTests\StdRegProv";
            Registry.CurrentUser.CreateSubKey(path).Close();
            var registry = new FLibStdRegProvider(TestProvider.Create(), Machine);

            // Type names match in any case (STRING, string, dword, DWORD). The DWORD "42" is
            // stored as the int 42 and read back as "42", and %HOME% stays unexpanded in the
            // expanded string.
            Assert.True(registry.SetRegistryValue("HKEY_CURRENT_USER", path, "Name", "STRING", "server01"));
            Assert.True(registry.SetRegistryValue("HKEY_CURRENT_USER", path, "Count", "dword", "42"));
            Assert.True(registry.SetRegistryValue("HKEY_CURRENT_USER", path, "Home", "EXPANDED_STRING", "%HOME%/funclib"));
            Assert.Equal("server01", registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Name", "string"));
            Assert.Equal("42", registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Count", "DWORD"));
            Assert.Equal("%HOME%/funclib", registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Home", "EXPANDED_STRING"));
            Assert.Equal(42, Registry.CurrentUser.OpenSubKey(path).GetValue("Count"));

            // QWORD takes values beyond int range: 5000000000 is stored as a long and read back as
            // the same text.
            Assert.True(registry.SetRegistryValue("HKEY_CURRENT_USER", path, "Big", "QWORD", "5000000000"));
            Assert.Equal(5000000000L, Registry.CurrentUser.OpenSubKey(path).GetValue("Big"));
            Assert.Equal("5000000000", registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Big", "QWORD"));
            // A value of another type, or a missing value parameter, is refused as WMI does.
            Assert.Equal(string.Empty, registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Count", "STRING"));
            Assert.Equal(string.Empty, registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Name", "DWORD"));
            // Writing BINARY is refused, but a binary value set directly reads back as its bytes
            // joined with ", ": 1, 2, 255.
            Assert.False(registry.SetRegistryValue("HKEY_CURRENT_USER", path, "Blob", "BINARY", "01"));
            Registry.CurrentUser.OpenSubKey(path, true).SetValue("Blob", new byte[] { 1, 2, 255 }, RegistryValueKind.Binary);
            Assert.Equal("1, 2, 255", registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Blob", "BINARY"));

            // Names come back in no fixed order, so they are sorted before comparing.
            Assert.Equal(new[] { "Big", "Blob", "Count", "Home", "Name" }, registry.EnumRegistryValueNames("HKEY_CURRENT_USER", path).OrderBy(n => n));
            // A value can be deleted only once: the second call returns false, and reading the
            // value then gives an empty string.
            Assert.True(registry.DeleteRegistryValue("HKEY_CURRENT_USER", path, "Name"));
            Assert.False(registry.DeleteRegistryValue("HKEY_CURRENT_USER", path, "Name"));
            Assert.Equal(string.Empty, registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Name", "STRING"));
            // A key that does not exist gives an empty name list, and writing into it returns
            // false.
            Assert.Empty(registry.EnumRegistryValueNames("HKEY_CURRENT_USER", path + @"\Missing"));
            Assert.False(registry.SetRegistryValue("HKEY_CURRENT_USER", path + @"\Missing", "Name", "STRING", "x"));
            // An unknown hive name or type name throws a plain Exception, while a value of the
            // wrong type only reads as empty.
            Assert.Throws<Exception>(() => registry.GetRegistryValue("HKEY_NOWHERE", path, "Name", "STRING"));
            Assert.Throws<Exception>(() => registry.GetRegistryValue("HKEY_CURRENT_USER", path, "Name", "MULTI"));
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\FuncLibTests\StdRegProv");
        }

        [Fact]
        public void DmtfDatesConvertBothWays()
        {
            var local = new DateTime(2024, 5, 1, 10, 30, 15, 250);
            // The DMTF text is yyyyMMddHHmmss.ffffff followed by the UTC offset, so local
            // 10:30:15.250 begins 20240501103015.250000. The extension methods must match the
            // FLibConverter statics.
            string dmtf = FLibConverter.DateTimeToDMTFDateTime(local);
            Assert.StartsWith("20240501103015.250000", dmtf);
            Assert.Equal(dmtf, local.ToDMTFDateTime());
            Assert.Equal(local, FLibConverter.DMTFDateTimeToDateTime(dmtf));
            Assert.Equal(local, dmtf.DMTFToDateTime());
            // The +120 suffix is a UTC offset in minutes, so 10:30 at +120 is 08:30 UTC.
            Assert.Equal(new DateTime(2024, 5, 1, 8, 30, 15, DateTimeKind.Utc), FLibConverter.DMTFDateTimeToDateTime("20240501103015.000000+120").ToUniversalTime());
            // Text that is not a DMTF date gives DateTime.MinValue from both forms, and an empty
            // string from FormatValue.
            Assert.Equal(DateTime.MinValue, FLibConverter.DMTFDateTimeToDateTime("yesterday"));
            Assert.Equal(DateTime.MinValue, "yesterday".DMTFToDateTime());
            // FormatValue returns the local time's default ToString, which shows no milliseconds,
            // so the fraction is zeroed in the input and 250 ms is removed from the expected
            // value.
            Assert.Equal(local.AddMilliseconds(-250).ToString(), FLibFormatter.FormatValue(dmtf.Replace(".250000", ".000000"), FLibFormatter.FormatTypes.DMTF2DateTime));
            Assert.Equal(string.Empty, FLibFormatter.FormatValue("yesterday", FLibFormatter.FormatTypes.DMTF2DateTime));
        }
    }
}
