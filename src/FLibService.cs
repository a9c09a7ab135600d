/*
 * Starts, stops, pauses, resumes and reconfigures Windows services on a named computer by reading
 * and invoking the WMI Win32_Service object in root\CIMV2. Every action goes through
 * ManageService, which cleans and DNS-resolves the computer name, pings it, checks the service's
 * current state against the request, calls the matching WMI method and returns either
 * "CompletedSuccessfully" or the text of whatever exception stopped it. Start and Stop then poll
 * State once a second, for up to ten checks, until the service reports the target state. State
 * reads the state on its own and returns UNDEFINED on any failure. Errors are logged through the
 * shared provider and returned as values, not thrown to the caller.
 */
using System;
using System.Management;
using System.Reflection;
using System.Threading;

namespace FuncLib
{
    public sealed class FLibService
    {
        /// <summary>
        /// Provider shared by every call: its Logging records results and errors, and it is handed
        /// to the FLibWMIProvider and FLibComputer created on each call.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        public FLibService(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        #region Public Methods

        /// <summary>
        /// Change the startup type of a service
        /// </summary>
        public string ChangeStartupType(string ComputerName, string ServiceName, FLibServiceStartModes StartupType)
        {
            // The requested mode goes to ManageService, which passes it to the WMI start-mode
            // change without checking the service's current state.
            return ManageService(ComputerName, ServiceName, FLibServiceActions.ChangeStartMode, StartupType);
        }



        /// <summary>
        /// Pause a running windows service
        /// </summary>
        public string Pause(string ComputerName, string ServiceName)
        {
            // Pause and Resume pass UNDEFINED because only the start-mode change uses the mode;
            // unlike Start and Stop, they return as soon as WMI accepts the request, without
            // waiting for the new state.
            return ManageService(ComputerName, ServiceName, FLibServiceActions.PauseService, FLibServiceStartModes.UNDEFINED);
        }


        /// <summary>
        /// Resume a paused windows service
        /// </summary>
        public string Resume(string ComputerName, string ServiceName)
        {
            return ManageService(ComputerName, ServiceName, FLibServiceActions.ResumeService, FLibServiceStartModes.UNDEFINED);
        }


        /// <summary>
        /// Get the service state 
        /// </summary>
        /// <returns>The current state of the service</returns>
        public FLibServiceStates State(string ComputerName, string ServiceName)
        {
            // The handle identifies this method in both the info log entry and the error log
            // entry.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                FLibWMIProvider WmiProvider = new FLibWMIProvider(m_flibProvider);
                // Replace removes every "\\" in the name, so "\\HOST" becomes "HOST"; because this
                // runs before the empty-name check, a bare "\\" is rejected as invalid.
                if (ComputerName != null && ComputerName.StartsWith(@"\\"))
                {
                    ComputerName = ComputerName.Replace(@"\\", null);

                }
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                {
                    throw new Exception("$Invalid_Computer_Name");
                }
                if (ServiceName == null || ServiceName.Trim().Length == 0)
                {
                    throw new Exception("$Invalid_Service_Name");
                }

                // Any nonzero Ping result counts as offline; unlike ManageService, this method
                // uses the name without DNS resolution.
                if (WmiProvider.Ping(ComputerName) != 0)
                {
                    throw new Exception("$Service_" + ServiceName + "_State_Get_Failed$:" + ComputerName + " $Not_Online");
                }

                ManagementPath managementPath = new ManagementPath();
                managementPath.Server = ComputerName;
                managementPath.NamespacePath = @"root\CIMV2";
                // Inside the quoted key value, backslashes are doubled and single quotes escaped,
                // so a service named a'b gives Win32_Service.Name='a\'b'.
                managementPath.RelativePath = "Win32_Service.Name='" + ServiceName.Replace(@"\", @"\\").Replace("'", @"\'") + "'";
                using ManagementObject managementObject = new ManagementObject(managementPath);


                // Any failure to reach the object or read State lands in the catch and yields
                // UNDEFINED.
                string state = Convert.ToString(managementObject.GetPropertyValue("State"));
                // The raw WMI text is logged before it is mapped, so the log holds the value even
                // when the mapping below fails.
                m_flibProvider.Logging.LogInfo(methodHandle, new object[] { ComputerName }, state);

                // The two pending states are matched on their exact WMI text; every other text
                // goes through the FLibEnums description lookup.
                if (state == @"Stop Pending")
                {
                    return FLibServiceStates.StopPending;
                }
                if (state == @"Start Pending")
                {
                    return FLibServiceStates.StartPending;
                }
                return (FLibServiceStates)FLibEnums.GetEnumValue(typeof(FLibServiceStates), FLibEnums.GetEnumDescription(typeof(FLibServiceStates), state));
            }
            catch (Exception exc)
            {
                // UNDEFINED stands for every failure here, from a bad name to an offline host, so
                // callers cannot tell these apart; Start and Stop treat it like any other
                // non-target state and keep polling.
                m_flibProvider.Logging.LogEvent(methodHandle, exc.Message, exc.StackTrace, FLibErrorLevels.Error);
                return FLibServiceStates.UNDEFINED;
            }
        }


        /// <summary>
        /// Start a windows service
        /// </summary>
        /// <param name="ComputerName">Computer to connect to</param>
        /// <param name="ServiceName">Service to start</param>
        /// <returns>The status of the operation</returns>
        public string Start(string ComputerName, string ServiceName)
        {
            // Any status other than this exact string is an error message from ManageService and
            // is returned without polling.
            string Status = ManageService(ComputerName, ServiceName, FLibServiceActions.StartService, FLibServiceStartModes.UNDEFINED);
            if (Status != @"CompletedSuccessfully")
            {
                return Status;
            }

            // Up to ten checks run, with a one-second sleep after each miss. If the first check
            // shows Running, the loop breaks with no sleep. If all ten miss, the tenth sets the
            // timeout message and one last sleep runs, so the wait lasts about ten seconds plus
            // the WMI calls.
            for (int i = 1; i <= 10; i = i + 1)
            {
                // State gets the caller's computer name, not the DNS-resolved one that
                // ManageService used.
                if (State(ComputerName, ServiceName) == FLibServiceStates.Running)
                {
                    break;
                }
                else
                {
                    // The status becomes a timeout message only here, so a service that reaches
                    // Running on any of the ten checks keeps "CompletedSuccessfully".
                    if (i == 10) Status = "Service " + ServiceName + " did not Start on " + ComputerName + ". " + @"Operation is taking longer than usual.";
                }
                Thread.Sleep(1000);
            }

            return Status;
        }


        /// <summary>
        /// Stop a windows service
        /// </summary>
        /// <param name="ComputerName">Computer to connect to</param>
        /// <param name="ServiceName">Service to stop</param>
        /// <returns>The status of the operation</returns>
        public string Stop(string ComputerName, string ServiceName)
        {
            string Status = ManageService(ComputerName, ServiceName, FLibServiceActions.StopService, FLibServiceStartModes.UNDEFINED);
            if (Status != @"CompletedSuccessfully")
            {
                return Status;
            }

            // Same ten-check polling as Start, waiting for Stopped instead of Running.
            for (int i = 1; i <= 10; i = i + 1)
            {
                if (State(ComputerName, ServiceName) == FLibServiceStates.Stopped)
                {
                    break;
                }
                else
                {
                    if (i == 10) Status = @"Service " + ServiceName + @" did not Stop on " + ComputerName + ". " + @"Operation is taking longer than usual.";
                }
                Thread.Sleep(1000);
            }

            return Status;
        }

        #endregion Public Methods

        #region Service Management


        /// <summary>
        /// Manage a windows service
        /// </summary>
        public string ManageService(string ComputerName, string ServiceName, FLibServiceActions fLibServiceAction, FLibServiceStartModes StartMode)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                FLibComputer computer = new FLibComputer(m_flibProvider);
                FLibWMIProvider WmiProvider = new FLibWMIProvider(m_flibProvider);

                // Same stripping as in State, so a bare "\\" ends as an empty name and is
                // rejected.
                if (ComputerName != null && ComputerName.StartsWith(@"\\"))
                {
                    ComputerName = ComputerName.Replace(@"\\", null);
                }
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                {
                    throw new Exception("$Invalid_Computer_Name");
                }
                string dnsHostName = computer.GetDNSHostName(ComputerName);
                // An empty result means the name did not resolve; the message carries the name
                // as given.
                if (dnsHostName.Trim().Length == 0)
                {
                    throw new Exception(ComputerName + @" $Is_Not_A_Valid_Computer$");
                }
                // From here on, the ping, the WMI path, the log entry and every message use the
                // resolved name.
                ComputerName = dnsHostName;
                if (ServiceName == null || ServiceName.Trim().Length == 0)
                {
                    throw new Exception("$Invalid_Service_Name");
                }

                if (WmiProvider.Ping(ComputerName) != 0)
                {
                    throw new Exception("Manage Service: Service " + ServiceName + " on " + ComputerName + " $Not_Online");
                }

                ManagementPath managementPath = new ManagementPath();
                managementPath.Server = ComputerName;
                managementPath.NamespacePath = @"root\CIMV2";
                managementPath.RelativePath = "Win32_Service.Name='" + ServiceName.Replace(@"\", @"\\").Replace("'", @"\'") + "'";
                // Unlike State, this method gets the object from the WMI provider, and a null
                // result gets its own not-available message.
                ManagementObject managementObject = WmiProvider.GetManagementObject(managementPath);

                if (managementObject == null)
                {
                    throw new Exception("Service " + ServiceName + " on " + ComputerName + @" $Not_Available");
                }

                // The state, the start mode and the AcceptPause and AcceptStop flags are read
                // once, so the checks below judge the service as it was at this moment.
                FLibServiceStates serviceState = (FLibServiceStates)FLibEnums.GetEnumValue(typeof(FLibServiceStates), FLibEnums.GetEnumDescription(typeof(FLibServiceStates), Convert.ToString(managementObject.GetPropertyValue("State"))));
                FLibServiceStartModes serviceStartMode = (FLibServiceStartModes)FLibEnums.GetEnumValue(typeof(FLibServiceStartModes), FLibEnums.GetEnumDescription(typeof(FLibServiceStartModes), Convert.ToString(managementObject.GetPropertyValue("StartMode"))));
                bool pausable = Convert.ToBoolean(managementObject.GetPropertyValue("AcceptPause"));
                bool stoppable = Convert.ToBoolean(managementObject.GetPropertyValue("AcceptStop"));

                string methodName = FLibEnums.GetEnumDescription(fLibServiceAction);
                string startModeName = FLibEnums.GetEnumDescription(StartMode);
                // WMI's ChangeStartMode takes "Manual" for a demand-start service, so any
                // description starting with "On Demand" is rewritten to that value.
                if (startModeName.StartsWith(@"On Demand"))
                {
                    startModeName = "Manual";
                }

                uint returnValue;
                // The start-mode change skips every state check, so it runs on a stopped, running
                // or disabled service alike.
                if (fLibServiceAction == FLibServiceActions.ChangeStartMode)
                {
                    returnValue = Convert.ToUInt32(managementObject.InvokeMethod(methodName, new object[] { startModeName }));
                }
                else
                {
                    // A disabled service cannot be started here, so callers must change the
                    // startup type before they can start it; a running one can still be stopped.
                    if (serviceStartMode == FLibServiceStartModes.Disabled && fLibServiceAction == FLibServiceActions.StartService)
                    {
                        throw new Exception(@"Service " + ServiceName + @" is $Disabled$ on " + ComputerName + @". $Service_State_Change_Failed");
                    }

                    // Together these checks let through only Start from Stopped, Stop from Paused
                    // or from a stoppable Running service, Pause from a pausable Running service,
                    // and Resume from Paused. States other than these three skip every check and
                    // go straight to WMI.
                    if (serviceState == FLibServiceStates.Stopped)
                    {
                        if (fLibServiceAction == FLibServiceActions.StopService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Stopped" + @" on $ " + ComputerName + @"$." + @" $Terminated_The_Operation");
                        }
                        if (fLibServiceAction == FLibServiceActions.PauseService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Stopped" + @" on " + ComputerName + @"$, $Service_Should_Be_Running$.");
                        }
                        if (fLibServiceAction == FLibServiceActions.ResumeService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Stopped" + @" on " + ComputerName + @"$, $Service_Should_Be_Paused$.");
                        }
                    }
                    if (serviceState == FLibServiceStates.Paused)
                    {
                        if (fLibServiceAction == FLibServiceActions.PauseService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Paused" + @" on " + ComputerName + @"$");
                        }
                        if (fLibServiceAction == FLibServiceActions.StartService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Paused" + @" on " + ComputerName + @"$, $Service_Should_Be_Stopped$.");
                        }
                    }
                    if (serviceState == FLibServiceStates.Running)
                    {
                        if (fLibServiceAction == FLibServiceActions.StartService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Running" + @" on " + ComputerName + @"$");
                        }
                        if (fLibServiceAction == FLibServiceActions.PauseService && pausable == false)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is $Not_Designed_To_Be_Paused" + @" on " + ComputerName + ".");
                        }
                        if (fLibServiceAction == FLibServiceActions.ResumeService)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is already $Running" + @" on " + ComputerName + @"$, $Service_Should_Be_Paused$");
                        }
                        if (fLibServiceAction == FLibServiceActions.StopService && stoppable == false)
                        {
                            throw new Exception(@"Service " + ServiceName + @" is $Not_Designed_To_Be_Stopped" + @" on " + ComputerName + ".");
                        }
                    }
                    // The action's description is the WMI method name, so the enum description
                    // must match a Win32_Service method exactly.
                    returnValue = Convert.ToUInt32(managementObject.InvokeMethod(methodName, null, null)["ReturnValue"]);


                }

                // A nonzero WMI return code, such as 21 for a start mode it does not know or 4 for
                // a request the service does not accept, is a failure.
                if (returnValue != 0)
                {
                    // The return code is kept in the message so the caller can see which WMI
                    // failure occurred.
                    throw new Exception(@"Service " + ServiceName + @" on " + ComputerName + @" $Service_State_Change_Failed, return code " + returnValue + ".");
                }

                // Reached only after WMI accepted the request, so this log line marks a request
                // that was taken, not a state change that has finished.
                m_flibProvider.Logging.LogInfo(methodHandle, new object[] { ComputerName, ServiceName, fLibServiceAction.ToString(), StartMode.ToString() }, true);

                // Start and Stop compare against this exact string, so changing it means changing
                // both of their checks.
                return @"CompletedSuccessfully";
            }
            catch (Exception exc)
            {
                // Every failure, including the state checks above, is logged as an error, and its
                // message is returned as the status, so callers recognise success only by the
                // exact success string.
                m_flibProvider.Logging.LogEvent(methodHandle, exc.Message, exc.StackTrace, FLibErrorLevels.Error);
                return exc.Message;
            }
        }
        #endregion Service Management
    }
}
