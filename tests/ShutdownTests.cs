/*
 * Drives FLibShutdown and FLibPowerManagement and compares the arguments its launched programs and
 * user32 calls record. Each launched tool is expected to append one tab-separated line, program
 * name first, to the file named by FUNCLIB_TOOL_LOG, which NewLog points at a fresh temp file. The
 * local shutdown.exe is looked up under the SystemRoot value of the machine registry's Session
 * Manager environment, so the first test redirects that value to a temporary folder and restores
 * it afterwards. The PsExec test places PsExec.exe beside the FuncLib assembly and the remote
 * psshutdown.exe under the target's ADMIN$ share.
 */
using System;
using System.IO;
using System.Linq;
using FuncLib;
using Microsoft.Win32;
using Xunit;

namespace FuncLib.Tests
{
    // Off Windows these run on the stand-ins for shutdown.exe, PsExec.exe (stubs/Windows/Tools)
    // and user32 (stubs/Windows/user32.c), found through the host's own settings.
    public class ShutdownTests
    {
        /// <summary>
        /// Registry path whose SystemRoot value the first test overrides, so shutdown.exe is taken
        /// from system32 inside a temporary folder.
        /// </summary>
        private const string EnvironmentKey = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

        private static string[][] Calls(string log)
        {
            // A missing log means no tool ran and gives an empty array instead of an exception,
            // which the PsExec test relies on.
            return File.Exists(log) ? File.ReadAllLines(log).Select(line => line.Split('\t')).ToArray() : new string[0][];
        }

        private static string NewLog()
        {
            // A GUID in the name keeps each test's log separate; the process-level variable is
            // inherited by the programs FLibShutdown starts.
            var log = Path.Combine(Path.GetTempPath(), "FuncLibTool" + Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("FUNCLIB_TOOL_LOG", log);
            return log;
        }

        [Fact]
        public void ShutdownExeGetsTheArgumentsOfEachType()
        {
            var systemRoot = Path.Combine(Path.GetTempPath(), "FuncLibWindows" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(systemRoot, "system32"));
            File.Copy(Path.Combine(Output, "WindowsTool.exe"), Path.Combine(systemRoot, "system32", "shutdown.exe"));
            var key = Registry.LocalMachine.CreateSubKey(EnvironmentKey);
            // The earlier SystemRoot value is kept so finally can restore it, or delete the value
            // if there was none.
            var previous = key.GetValue("SystemRoot");
            key.SetValue("SystemRoot", systemRoot);
            var log = NewLog();
            try
            {
                var shutdown = new FLibShutdown(TestProvider.Create(), "SERVER01") { UsePsExecExe = false, ForceSchutdown = true, TimeoutSeconds = 30, Message = "Patch \"night\"" };
                Assert.True(shutdown.Do());
                shutdown.ShutdownType = ShutdownTypes.Restart;
                shutdown.ForceSchutdown = false;
                Assert.True(shutdown.Do());
                shutdown.ShutdownType = ShutdownTypes.Logoff;
                shutdown.TimeoutSeconds = 9999;
                Assert.True(shutdown.Do());

                var calls = Calls(log);
                // Traced: Shutdown type gives -s, ForceSchutdown adds -f, the 30-second timeout
                // gives -t 30 and -y, and the message loses its double quotes, Patch "night"
                // arriving as Patch night.
                Assert.Equal(new[] { "shutdown.exe", "-s", "-f", "-m", "SERVER01", "-t", "30", "-y", "-c", "Patch night" }, calls[0]);
                Assert.Equal(new[] { "shutdown.exe", "-r", "-m", "SERVER01" }, calls[1]);
                // A timeout of 9999 is expected to reach shutdown.exe as -t 60.
                Assert.Equal(new[] { "shutdown.exe", "-l", "-m", "SERVER01", "-t", "60", "-y", "-c", "Patch night" }, calls[2]);

                // Targets that look like a switch or carry extra arguments make Do return false
                // without launching shutdown.exe, so the log still holds three calls.
                Assert.False(new FLibShutdown(TestProvider.Create(), "-r") { UsePsExecExe = false }.Do());
                Assert.False(new FLibShutdown(TestProvider.Create(), "SERVER01 -f") { UsePsExecExe = false }.Do());
                Assert.Equal(3, Calls(log).Length);

                File.Delete(Path.Combine(systemRoot, "system32", "shutdown.exe"));
                Assert.False(new FLibShutdown(TestProvider.Create(), "SERVER01").Do());
            }
            finally
            {
                if (previous == null)
                    key.DeleteValue("SystemRoot");
                else
                    key.SetValue("SystemRoot", previous);
                Directory.Delete(systemRoot, true);
                File.Delete(log);
            }
        }

        [Fact]
        public void PsExecRunsPsShutdownOnTheTarget()
        {
            var psExec = Path.Combine(Path.GetDirectoryName(typeof(FLibShutdown).Assembly.Location), "PsExec.exe");
            // FLibShutdown is expected to find PsExec.exe next to the FuncLib assembly; overwrite
            // true lets the copy succeed if the file already exists.
            File.Copy(Path.Combine(Output, "WindowsTool.exe"), psExec, true);
            // With MONO_IOMAP=all, \\FUNCLIBPC\ADMIN$\system32 is the local folder /FUNCLIBPC/ADMIN$/system32.
            var share = "/FUNCLIBPC/ADMIN$/system32";
            var log = NewLog();
            try
            {
                var shutdown = new FLibShutdown(TestProvider.Create(), "FUNCLIBPC") { ShutdownType = ShutdownTypes.Restart };
                Assert.True(shutdown.UsePsExecExe);
                // Until psshutdown.exe exists in the target's ADMIN$\system32 folder, Do returns
                // false and PsExec is never started.
                Assert.False(shutdown.Do());
                Assert.Empty(Calls(log));

                Directory.CreateDirectory(share);
                File.WriteAllText(Path.Combine(share, "psshutdown.exe"), "stand-in");
                shutdown.PSExecInteractWithDesktop = true;
                Assert.True(shutdown.Do());
                // Mono's command-line parsing reads the leading \\ of the UNC names as one \.
                var expected = new[] { "PsExec.exe", @"\\FUNCLIBPC", "-i", "-s", "-d", "-w", "10", @"\\FUNCLIBPC\ADMIN$\system32\psshutdown.exe", "-r" };
                Assert.Equal(expected.Select(a => a.Replace(@"\\", @"\")), Calls(log).Single());

                // With a success status message set, the same call is expected to return false.
                shutdown.PSExecSuccessStatusMessage = "%COMPUTERNAME% is down";
                Assert.False(shutdown.Do());
            }
            finally
            {
                File.Delete(psExec);
                // The folder is removed only if it was created, since Directory.Delete throws for
                // a missing path.
                if (Directory.Exists("/FUNCLIBPC"))
                    Directory.Delete("/FUNCLIBPC", true);
                File.Delete(log);
            }
        }

        [Fact]
        public void User32CallsReachTheLibrary()
        {
            var log = Path.Combine(Path.GetTempPath(), "FuncLibUser32" + Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("FUNCLIB_USER32_LOG", log);
            try
            {
                FLibPowerManagement.LockWorkStation();
                Assert.Equal(1, FLibPowerManagement.ExitWindowsEx(4, 2));
                // Both calls reach the library in order, and ExitWindowsEx's two arguments arrive
                // unchanged while its return value 1 comes straight back.
                Assert.Equal(new[] { "LockWorkStation", "ExitWindowsEx 4 2" }, File.ReadAllLines(log));
            }
            finally
            {
                File.Delete(log);
            }
        }
    }
}
