/*
 * Runs a separate SQL Server process for one test class at a time. The constructor starts it
 * through dotnet, passing 0 as the port and a fresh data folder, and learns the real port from the
 * first line of its standard output. ConnectionString builds strings for that port. Dispose shuts
 * the process down and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FuncLib.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer, built by the test build) on a free port of
    /// 127.0.0.1 with a data folder of its own, and stops it again.
    /// </summary>
    public sealed class TestSqlServer : IDisposable
    {
        private readonly Process m_process;
        /// <summary>
        /// A GUID-named folder under the temp path gives every instance its own data, so two
        /// servers never share files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "FuncLibSql" + Guid.NewGuid().ToString("N"));

        public TestSqlServer()
        {
            // tests/bin/<configuration>/net48/ -> stubs/SqlServer/bin/<configuration>/net10.0/
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            // Four Parent steps climb from net48 to the repository root, and output.Parent.Name is
            // the configuration folder, so a Debug test build looks for a Debug server build.
            string server = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "stubs", "SqlServer", "bin", output.Parent.Name, "net10.0", "FuncLib.SqlServer.dll");
            m_process = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" 0 \"" + m_folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // ReadLine blocks until the server prints its first line; any first line other than
            // the listening message fails the constructor through Assert.StartsWith.
            string line = m_process.StandardOutput.ReadLine();
            Assert.StartsWith("listening on ", line);
            Port = int.Parse(line.Substring("listening on ".Length));
        }

        public int Port { get; private set; }

        public string ConnectionString(string database)
        {
            return "Server=127.0.0.1," + Port + ";Database=" + database + ";User Id=funclib;Password=funclib;Connect Timeout=5";
        }

        public void Dispose()
        {
            // Standard input is closed first and the process gets up to 5000 ms to exit before
            // Kill; the folder is deleted last, once the process is gone.
            m_process.StandardInput.Close();
            if (!m_process.WaitForExit(5000))
                m_process.Kill();
            Directory.Delete(m_folder, true);
        }
    }
}
