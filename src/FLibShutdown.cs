/*
 * Logs off, restarts or shuts down a computer by running an external program. It uses either
 * Windows shutdown.exe found through this machine's SystemRoot, or PsExec.exe (when present beside
 * the program) to start psshutdown.exe from the target's ADMIN$ share. Callers set the properties,
 * then call Do. Do checks the computer name, builds the shutdown switches, picks the launch path
 * from m_usePSExecExe and waits up to the process timeout. Problems are logged through the
 * provider and caught, so Do reports failure as false instead of throwing.
 */
namespace FuncLib
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Win32;

    public sealed class FLibShutdown
    {
        /// <summary>
        /// Full path of PsExec.exe in the folder returned by FLibHelper.GetCurrentDirectory; fixed
        /// at construction and checked again whenever UsePsExecExe is set.
        /// </summary>
        private readonly string m_PSExecExe;

        private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Target machine name; it is concatenated straight into command-line arguments, so Do
        /// first passes it through IsValidComputerName.
        /// </summary>
        private string m_ComputerName;

        private string m_message = string.Empty;

        /// <summary>
        /// Seconds to wait for the launched process. In the PsExec path it is also passed after -w
        /// when above zero.
        /// </summary>
        private int m_processTimeoutSeconds = 10;

        /// <summary>
        /// Stays 0 until TimeoutSeconds is set; Do sends it with -t for logoff and shutdown only.
        /// </summary>
        private int m_timeoutSeconds;

        private bool m_usePSExecExe;

        public bool ForceSchutdown { get; set; }

        public ShutdownTypes ShutdownType { get; set; }

        public bool PSExecInteractWithDesktop { get; set; }

        public bool PSExecWaitForTermination { get; set; }

        public bool PSExecRunAsLocalSystem { get; set; }

        public string PSExecSuccessStatusMessage { get; set; }

        /// <summary>
        /// Leaves ComputerName null; IsValidComputerName accepts that, so Do can run with no name
        /// set.
        /// </summary>
        public FLibShutdown(FLibProvider flibProvider)
        {
            this.m_flibProvider = flibProvider;
            this.PSExecSuccessStatusMessage = "completed successfully";
            this.ShutdownType = ShutdownTypes.Shutdown;
            this.PSExecInteractWithDesktop = false;
            this.PSExecRunAsLocalSystem = true;
            this.PSExecWaitForTermination = false;
            this.m_PSExecExe = Path.Combine(FLibHelper.GetCurrentDirectory(), "PsExec.exe");
            // PsExec mode is on by default whenever PsExec.exe exists at construction time.
            this.m_usePSExecExe = File.Exists(this.m_PSExecExe);
        }

        public FLibShutdown(FLibProvider flibProvider, string ComputerName)
        {
            this.m_flibProvider = flibProvider;
            this.m_ComputerName = ComputerName;
            this.PSExecSuccessStatusMessage = "completed successfully";
            this.ShutdownType = ShutdownTypes.Shutdown;
            this.PSExecInteractWithDesktop = false;
            this.PSExecRunAsLocalSystem = true;
            this.PSExecWaitForTermination = false;
            this.m_PSExecExe = Path.Combine(FLibHelper.GetCurrentDirectory(), "PsExec.exe");
            this.m_usePSExecExe = File.Exists(this.m_PSExecExe);
        }

        public string ComputerName
        {
            get
            {
                return this.m_ComputerName;
            }
            set
            {
                this.m_ComputerName = value;
            }
        }

        public string Message
        {
            get
            {
                return this.m_message;
            }
            set
            {
                // A value rejected by FLibValidation.IsString leaves the previous message in place
                // rather than clearing it.
                if (FLibValidation.IsString(value))
                {
                    this.m_message = value;
                    // Longer messages are cut, e.g. a 200-character value keeps only its first 127
                    // characters.
                    if (this.m_message.Length > 127)
                    {
                        this.m_message = this.m_message.Substring(0, 127);
                    }
                }
            }
        }

        public int ProcessTimeoutSecondsSeconds
        {
            get
            {
                return this.m_processTimeoutSeconds;
            }
            set
            {
                this.m_processTimeoutSeconds = value;
                // Negative values fall back to 10. Zero is kept: it omits -w and makes WaitForExit
                // return at once.
                if (this.m_processTimeoutSeconds < 0)
                {
                    this.m_processTimeoutSeconds = 10;
                }
            }
        }

        public int TimeoutSeconds
        {
            get
            {
                return this.m_timeoutSeconds;
            }
            set
            {
                this.m_timeoutSeconds = value;
                // Anything outside 0..600 becomes 60, e.g. 900 or -5 both store 60.
                if (this.m_timeoutSeconds < 0 || this.m_timeoutSeconds > 600)
                {
                    this.m_timeoutSeconds = 60;
                }
            }
        }

        public bool UsePsExecExe
        {
            get
            {
                return this.m_usePSExecExe;
            }
            set
            {
                this.m_usePSExecExe = value;
                // Setting true is undone when PsExec.exe is absent, and the log entry then records
                // the resulting false.
                if (this.m_usePSExecExe && !File.Exists(this.m_PSExecExe))
                {
                    this.m_usePSExecExe = false;
                    this.m_flibProvider.Logging.LogEvent(nameof(this.UsePsExecExe), $"UsePSExecExe is set to '{this.m_usePSExecExe}'", FLibErrorLevels.Information);
                }
            }
        }

        public bool Do()
        {
            // int.MinValue marks "no result", so any exception or missing process makes the final
            // == 0 test return false.
            var flibResult = int.MinValue;
            var methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                if (!IsValidComputerName(this.m_ComputerName))
                {
                    throw new Exception("Invalid computer name '" + this.m_ComputerName + "'.");
                }

                // The same -l, -r, -s and -f switches serve both shutdown.exe and psshutdown.exe.
                var Arguments = string.Empty; // done this way for readability
                if (this.ShutdownType == ShutdownTypes.Logoff)
                {
                    Arguments = "-l";
                }
                else if (this.ShutdownType == ShutdownTypes.Restart)
                {
                    Arguments = "-r";
                }
                else if (this.ShutdownType == ShutdownTypes.Shutdown)
                {
                    Arguments = "-s";
                }
                else
                {
                    throw new Exception("Unknown shutdown type.");
                }

                if (this.ForceSchutdown)
                {
                    Arguments = Arguments + " -f";
                }

                // Only shutdown.exe needs -m; in PsExec mode the target is given as \\name to
                // PsExec instead.
                if (!this.m_usePSExecExe)
                {
                    Arguments = Arguments + " -m " + this.m_ComputerName;
                }

                // Restart gets no -t, -y or -c switches, so TimeoutSeconds and Message are ignored
                // for it.
                if (this.ShutdownType != ShutdownTypes.Restart)
                {
                    Arguments = Arguments + " -t " + this.m_timeoutSeconds.ToString();
                    Arguments = Arguments + " -y";
                    if (FLibValidation.IsString(this.m_message))
                    {
                        // Quotes are removed so the message cannot end its quoted argument early.
                        // Example: forced shutdown of PC1 via shutdown.exe, timeout 30, message
                        // Bye gives -s -f -m PC1 -t 30 -y -c "Bye".
                        Arguments = Arguments + " -c \"" + this.m_message.Replace("\"", string.Empty) + "\" ";
                    }
                }

                if (this.m_usePSExecExe)
                {
                    // psshutdown.exe must already exist on the target's ADMIN$ share; it is
                    // checked over the network before PsExec starts.
                    var psShutdownExe = @"\\" + this.m_ComputerName + @"\ADMIN$\system32\psshutdown.exe";
                    if (!File.Exists(psShutdownExe))
                    {
                        throw new Exception("psshutdown.exe file could not be found at '" + psShutdownExe + "'.");
                    }

                    // With defaults on PC1 this builds \\PC1 -s -d -w 10 followed by the quoted
                    // psshutdown.exe path and the shutdown switches. Here -s means run as local
                    // system, and -d means do not wait for termination.
                    var psExecArgs = @"\\" + this.m_ComputerName;

                    if (this.PSExecInteractWithDesktop)
                    {
                        psExecArgs = psExecArgs + " -i";
                    }

                    if (this.PSExecRunAsLocalSystem)
                    {
                        psExecArgs = psExecArgs + " -s";
                    }

                    if (!this.PSExecWaitForTermination)
                    {
                        psExecArgs = psExecArgs + " -d";
                    }

                    if (this.m_processTimeoutSeconds > 0)
                    {
                        psExecArgs = psExecArgs + " -w " + this.m_processTimeoutSeconds.ToString();
                    }

                    psExecArgs = psExecArgs + " \"" + psShutdownExe + "\" " + Arguments;
                    this.m_flibProvider.Logging.LogEvent(methodHandle, "About to Logoff computer using '" + this.m_PSExecExe + "':- " + psExecArgs + ".", FLibErrorLevels.Information);
                    using var psExecProcess = Process.Start(new ProcessStartInfo()
                    {
                        CreateNoWindow = true,
                        FileName = this.m_PSExecExe,
                        Arguments = psExecArgs,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    });

                    // Standard error is read to its end before waiting, so this blocks until
                    // PsExec closes the stream. Standard output is redirected but not read.
                    var errorOutput = psExecProcess.StandardError.ReadToEnd();

                    // The timeout is in seconds and is multiplied by 1000 because WaitForExit
                    // takes milliseconds. On expiry the process is killed, and reading ExitCode
                    // afterwards depends on it having exited.
                    if (!psExecProcess.WaitForExit(this.m_processTimeoutSeconds * 1000))
                    {
                        psExecProcess.Kill();
                        this.m_flibProvider.Logging.LogEvent(methodHandle, $"PsExec has not completed on the computer '{this.m_ComputerName}' after {this.m_processTimeoutSeconds} ms.", FLibErrorLevels.Error);
                    }

                    // %COMPUTERNAME% in the configured message is replaced first. If the text
                    // appears in PsExec's stderr, the result counts as 0 whatever the exit code.
                    var successMessage = this.PSExecSuccessStatusMessage.Replace("%COMPUTERNAME%", this.m_ComputerName);
                    flibResult = errorOutput.Contains(successMessage) ? 0 : psExecProcess.ExitCode;
                    this.m_flibProvider.Logging.LogEvent(methodHandle, $"Logoff of '{this.m_ComputerName}' returned '{flibResult.ToString()}'.", flibResult == 0 ? FLibErrorLevels.Information : FLibErrorLevels.Error);
                }
                else
                {
                    // SystemRoot is read from this machine's registry, so shutdown.exe runs
                    // locally and reaches the target through -m.
                    var systemRoot = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment", false).GetValue("SystemRoot").ToString();
                    var shutdownExe = Path.Combine(systemRoot, @"system32\shutdown.exe");
                    if (!File.Exists(shutdownExe))
                    {
                        throw new Exception("shutdown.exe file could not be found at '" + shutdownExe + "'.");
                    }

                    this.m_flibProvider.Logging.LogEvent(methodHandle, $"About to use '{shutdownExe}' {Arguments}.", FLibErrorLevels.Information);
                    using var shutdownProcess = System.Diagnostics.Process.Start(new ProcessStartInfo()
                    {
                        FileName = shutdownExe,
                        Arguments = Arguments,
                        WindowStyle = ProcessWindowStyle.Hidden
                    });

                    // Process.Start can return null, leaving flibResult at int.MinValue and
                    // therefore reporting failure.
                    if (shutdownProcess != null)
                    {
                        if (!shutdownProcess.WaitForExit(this.m_processTimeoutSeconds * 1000))
                        {
                            shutdownProcess.Kill();
                            this.m_flibProvider.Logging.LogEvent(methodHandle, $"Shutdown has not completed on the computer '{this.m_ComputerName}' after {this.m_processTimeoutSeconds} ms.", FLibErrorLevels.Error);
                        }

                        flibResult = shutdownProcess.ExitCode;
                    }
                    else
                    {
                        this.m_flibProvider.Logging.LogEvent(methodHandle, $"Unable to start Process remotely on the computer '{this.m_ComputerName}'.", FLibErrorLevels.Error);
                    }

                    this.m_flibProvider.Logging.LogEvent(methodHandle, $"Performed shutdown on the computer '{this.m_ComputerName}', returning '{flibResult}'.", flibResult == 0 ? FLibErrorLevels.Information : FLibErrorLevels.Error);
                }
            }
            catch (Exception ex)
            {
                this.m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }

            // True only for a zero exit code or a matched PsExec success message.
            return flibResult == 0;
        }

        /// <summary>
        /// Null or empty names pass. A leading - or / is rejected so the name cannot be read as a
        /// switch, and whitespace, control characters or quotes are rejected because they would
        /// split or break the argument string.
        /// </summary>
        private static bool IsValidComputerName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }

            if (name[0] == '-' || name[0] == '/')
            {
                return false;
            }

            return !name.Any(c => char.IsWhiteSpace(c) || char.IsControl(c) || c == '"');
        }
    }
}
