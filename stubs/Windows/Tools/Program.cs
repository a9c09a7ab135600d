// Stand-in for the Windows tools shutdown.exe and PsExec.exe, copied under those names. It does
// nothing to the machine: it reports the arguments it got, one per tab-separated field, on
// standard output and as a line appended to the file that FUNCLIB_TOOL_LOG names, and exits 0.
// As PsExec.exe it also writes PsExec's success text on standard error, and with -d (don't wait)
// it exits with the started process's id, as PsExec does.
using System;
using System.IO;
using System.Reflection;

namespace FuncLib.WindowsTool
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string tool = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            string line = tool + "\t" + string.Join("\t", args);
            Console.WriteLine(line);
            string log = Environment.GetEnvironmentVariable("FUNCLIB_TOOL_LOG");
            if (!string.IsNullOrEmpty(log))
                File.AppendAllText(log, line + Environment.NewLine);
            if (tool.Equals("PsExec.exe", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine(Path.GetFileName(args.Length > 0 ? args[0] : string.Empty) + ": the command completed successfully.");
                // Only the low byte of an exit code survives here, so the id is kept non-zero.
                if (Array.IndexOf(args, "-d") >= 0)
                    return 1 + System.Diagnostics.Process.GetCurrentProcess().Id % 255;
            }
            return 0;
        }
    }
}
