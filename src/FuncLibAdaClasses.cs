/*
 * Keeps a SQL Server query-notification subscription alive, and reads and writes registry values
 * on a remote machine through WMI. FLibSQLNotification runs a blocking loop. It pings the server,
 * starts SqlDependency, fills a DataSet with the watched query and subscribes to OnChange. Each
 * change notification re-runs the query, subscribes again and raises DataChangedEvent with the
 * refilled DataSet, while the loop polls the server and restarts everything after errors. Stop
 * requests travel through the shared m_StopNotificationLoop flag, which Delay checks between
 * one-second sleeps. FLibStdRegProvider binds the StdRegProv class in a remote root\default
 * namespace, maps hive names and value types onto its methods, and treats ReturnValue 0 as
 * success.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.ServiceModel;
using System.Net.NetworkInformation;
using System.Data.SqlClient;
using System.Data;
using System.Management;
using Microsoft.Win32;
using System.Reflection;
using System.DirectoryServices;
using System.Security.Principal;
using System.Threading;
using System.Net.Sockets;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Security.AccessControl;
using System.Reflection.Emit;
using System.Runtime.Serialization.Json;
using System.Runtime.Caching;

namespace FuncLib
{
	public sealed class FLibSQLNotification
	{
		/// <summary>
		/// Receives the shared m_DataSet after a refill. SetupNotification clears and refills that
		/// same instance on the next notification, so a handler that keeps rows must copy them.
		/// </summary>
		public delegate void DataChanged(DataSet dataSet);

		/// <summary>
		/// Start and Resume set Running, Pause sets Pause, and Stop sets Stopped. The loop's inner
		/// polling ends as soon as it sees Stopped.
		/// </summary>
		public enum SqlDependencyState
		{
			Running = 0,
			Pause = 1,
			Stopped = 2
		}

		private readonly CommandType m_CommandType;

		private readonly string m_ConnectionString;

		private readonly Ping m_Ping;

		private readonly string m_Query;

		private readonly string m_SQLServer;

		private readonly FLibProvider m_flibProvider;

		/// <summary>
		/// Created once in Start, then cleared and refilled in place by each SetupNotification
		/// under the table name FUNCLIB.
		/// </summary>
		private DataSet m_DataSet;

		private SqlCommand m_SqlCommand;

		private SqlConnection m_SqlConnection;

		/// <summary>
		/// Null while no subscription is active. StopNotificationLoop waits for the loop to set it
		/// back to null on exit.
		/// </summary>
		private SqlDependency m_SqlDependency;

		private SqlDependencyState m_SqlDependencyState;

		/// <summary>
		/// Holds the Info of the last notification. Start resets it to Unknown, and Error ends the
		/// polling loop.
		/// </summary>
		private SqlNotificationInfo m_SqlNotificationInfo;

		private readonly string m_QueueName;

		private readonly string m_ServiceName;

		/// <summary>
		/// Set by StopNotificationLoop, or by SetupNotification in run-once mode. The loop and
		/// Delay read it to end early.
		/// </summary>
		private bool m_StopNotificationLoop;

		/// <summary>
		/// Wait between polling passes, and before a retry after an exception. Delay splits it into
		/// one-second steps, so a stop is seen within about a second.
		/// </summary>
		public int DelayMilliseconds
		{
			get;
			set;
		}

		public int PingTimeoutMilliSeconds
		{
			get;
			set;
		}

		public bool SQLServerPingEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// When true, a change notification refills the DataSet without subscribing again and then
		/// raises the stop flag.
		/// </summary>
		public bool RunOnce
		{
			get;
			set;
		}

		public event DataChanged DataChangedEvent;

		/// <summary>
		/// SQLServer is the host that gets pinged, which is separate from the connection string.
		/// When FLibValidation.IsString rejects ServiceName or QueueName, the default SqlDependency
		/// service or queue is used. Pinging is on by default, and the delay and ping timeout both
		/// start at 1000 ms.
		/// </summary>
		public FLibSQLNotification(FLibProvider funcLibProvider, string SQLServer, string connectionString, string query, CommandType commandType, string ServiceName = null, string QueueName = null)
		{
			m_Ping = new Ping();
			m_SqlNotificationInfo = SqlNotificationInfo.Unknown;
			m_flibProvider = funcLibProvider;
			m_SQLServer = SQLServer;
			m_SqlDependencyState = SqlDependencyState.Running;
			m_StopNotificationLoop = false;
			m_ConnectionString = connectionString;
			m_CommandType = commandType;
			m_Query = query;
			m_QueueName = QueueName;
			m_ServiceName = ServiceName;
			SQLServerPingEnabled = true;
			DelayMilliseconds = 1000;
			PingTimeoutMilliSeconds = 1000;
			RunOnce = false;
		}

		/// <summary>
		/// Blocks the calling thread until a stop is requested. Each outer pass removes and then
		/// re-adds the handler, so it stays attached once across restarts. It then stops any
		/// earlier subscription, pings the server and starts a new subscription.
		/// </summary>
		public void StartNotificationLoop(DataChanged dataChangedEvent)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			while (true)
			{
				try
				{
					DataChangedEvent -= dataChangedEvent;
					Stop();
					PingSQLServer();
					DataChangedEvent += dataChangedEvent;
					Start();
					// If Pause ran after Start, the loop waits here in 100 ms steps until Resume
					// or a stop.
					while (m_SqlDependencyState == SqlDependencyState.Pause)
					{
						Delay(100, ref m_StopNotificationLoop);
						if (m_StopNotificationLoop)
						{
							break;
						}
					}
					// This loop ends when a notification reports Error, when a stop is requested,
					// or when the state becomes Stopped, for example after the OnChange handler
					// calls Stop; a pause goes on polling until Resume. Any of these falls through
					// to a full restart unless a stop was requested.
					while (m_SqlNotificationInfo != SqlNotificationInfo.Error && !m_StopNotificationLoop && m_SqlDependencyState != SqlDependencyState.Stopped)
					{
						PingSQLServer();
						CheckSQLConnection();
						GC.Collect();
						if (!m_StopNotificationLoop)
						{
							Delay(DelayMilliseconds, ref m_StopNotificationLoop);
						}
					}
					// Reached when polling ends without a stop request. The outer loop then
					// restarts the subscription at once, with no delay.
					if (!m_StopNotificationLoop)
					{
						continue;
					}
				}
				catch (Exception ex)
				{
					// Ping failures, connection failures and query errors land here. They are
					// logged as warnings, and the whole setup is retried after DelayMilliseconds
					// unless a stop was requested.
					m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Warning);
					GC.Collect();
					if (!m_StopNotificationLoop)
					{
						Delay(DelayMilliseconds, ref m_StopNotificationLoop);
						continue;
					}
				}
				// Only a stop request reaches this break.
				break;
			}
			// Detaching the handler and stopping the subscription come first. Clearing
			// m_SqlDependency then releases a StopNotificationLoop caller waiting on it.
			DataChangedEvent -= dataChangedEvent;
			Stop();
			m_SqlDependency = null;
		}

		/// <summary>
		/// Must run on a thread other than the one running StartNotificationLoop, because it waits
		/// in 1 ms steps until that loop clears m_SqlDependency. If no subscription exists, it
		/// returns at once.
		/// </summary>
		public void StopNotificationLoop()
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			m_StopNotificationLoop = true;
			while (m_SqlDependency != null)
			{
				Delay(1, ref m_StopNotificationLoop);
			}
			m_flibProvider.Logging.LogEvent(methodHandle, "Started !", FLibErrorLevels.Information);
		}

		/// <summary>
		/// Restarts the SqlDependency listener for the connection string, and for the queue when
		/// one is given. It creates the connection, command and DataSet only on first use, logs the
		/// target, then subscribes through SetupNotification.
		/// </summary>
		private void Start()
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			m_SqlDependencyState = SqlDependencyState.Running;
			m_SqlNotificationInfo = SqlNotificationInfo.Unknown;
			if (FLibValidation.IsString(m_QueueName))
			{
				SqlDependency.Stop(m_ConnectionString, m_QueueName);
				SqlDependency.Start(m_ConnectionString, m_QueueName);
			}
			else
			{
				SqlDependency.Stop(m_ConnectionString);
				SqlDependency.Start(m_ConnectionString);
			}
			if (m_SqlConnection == null)
			{
				m_SqlConnection = new SqlConnection(m_ConnectionString);
			}
			if (m_SqlCommand == null)
			{
				m_SqlCommand = new SqlCommand(m_Query, m_SqlConnection)
				{
					CommandType = m_CommandType
				};
			}
			if (m_DataSet == null)
			{
				m_DataSet = new DataSet();
			}
			m_SqlDependency = null;
			m_flibProvider.Logging.LogEvent(methodHandle, "Notification configured on " + m_SqlConnection.DataSource + "/" + m_SqlConnection.Database, FLibErrorLevels.Information);
			if (m_CommandType == CommandType.StoredProcedure)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, "Notification stored procedure " + m_Query, FLibErrorLevels.Information);
			}
			else
			{
				m_flibProvider.Logging.LogEvent(methodHandle, "Notification query " + m_Query, FLibErrorLevels.Information);
			}
			SetupNotification();
		}

		/// <summary>
		/// Stops the listener, marks the state Stopped and closes the shared connection. Both the
		/// loop and the OnChange handler call it, and the Stopped state ends the loop's polling.
		/// </summary>
		private void Stop()
		{
			if (FLibValidation.IsString(m_QueueName))
			{
				SqlDependency.Stop(m_ConnectionString, m_QueueName);
			}
			else
			{
				SqlDependency.Stop(m_ConnectionString);
			}
			m_SqlDependencyState = SqlDependencyState.Stopped;
			if (m_SqlConnection != null)
			{
				m_SqlConnection.Close();
			}
		}

		/// <summary>
		/// Acts only while a subscription is running. With OnChange unhooked, a notification that
		/// arrives during the pause is not handled.
		/// </summary>
		public void Pause()
		{
			if (m_SqlDependency != null && m_SqlDependencyState == SqlDependencyState.Running)
			{
				m_SqlDependencyState = SqlDependencyState.Pause;
				m_SqlDependency.OnChange -= SqlDependencyOnChange;
			}
		}

		/// <summary>
		/// Re-hooks OnChange only when paused, but logs the resume message in every case.
		/// </summary>
		public void Resume()
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			if (m_SqlDependency != null && m_SqlDependencyState == SqlDependencyState.Pause)
			{
				m_SqlDependencyState = SqlDependencyState.Running;
				m_SqlDependency.OnChange += SqlDependencyOnChange;
			}
			if (m_CommandType == CommandType.StoredProcedure)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, "Notification resumed stored procedure " + m_Query, FLibErrorLevels.Information);
			}
			else
			{
				m_flibProvider.Logging.LogEvent(methodHandle, "Notification resumed query " + m_Query, FLibErrorLevels.Information);
			}
		}

		/// <summary>
		/// Runs on a notification thread. Error, Invalid and Expired tear the subscription down and
		/// call Stop, which ends the loop's polling so StartNotificationLoop builds a new
		/// subscription. Any other Info re-runs the query under a new dependency and raises
		/// DataChangedEvent with the refilled DataSet.
		/// </summary>
		private void SqlDependencyOnChange(object sender, SqlNotificationEventArgs e)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			m_SqlNotificationInfo = e.Info;
			if (e.Info == SqlNotificationInfo.Error || e.Info == SqlNotificationInfo.Invalid || e.Info == SqlNotificationInfo.Expired)
			{
				m_SqlDependency.OnChange -= SqlDependencyOnChange;
				m_SqlDependency = null;
				Stop();
				m_flibProvider.Logging.LogEvent(methodHandle, e.Info.ToString() + " received. ", FLibErrorLevels.Warning);
			}
			else
			{
				// Detaches from the dependency that just fired before SetupNotification replaces
				// m_SqlDependency.
				if (m_SqlDependency != null)
				{
					m_SqlDependency.OnChange -= SqlDependencyOnChange;
				}
				SetupNotification(RunOnce);
				if (this.DataChangedEvent != null)
				{
					this.DataChangedEvent(m_DataSet);
				}
			}
		}

		/// <summary>
		/// Clearing Notification lets a new SqlDependency bind to the reused command. The
		/// dependency is created before Fill so that the executed query carries the subscription.
		/// </summary>
		private void SetupNotification(bool runOnce = false)
		{
			m_DataSet.Clear();
			m_SqlCommand.Notification = null;
			if (FLibValidation.IsString(m_ServiceName))
			{
				// The options string routes notifications to the named Service Broker service in
				// the connection's database; the 0 means the subscription has no timeout set by
				// this call.
				m_SqlDependency = new SqlDependency(m_SqlCommand, "service=" + m_ServiceName + ";local database=" + m_SqlConnection.Database, 0);
			}
			else
			{
				m_SqlDependency = new SqlDependency(m_SqlCommand);
			}
			// Start always passes false. Only a refill from the OnChange handler with RunOnce set
			// skips the handler, making this fill the last one, and the stop flag is raised after
			// it.
			if (!runOnce)
			{
				m_SqlDependency.OnChange += SqlDependencyOnChange;
			}
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(m_SqlCommand))
			{
				sqlDataAdapter.Fill(m_DataSet, "FUNCLIB");
			}
			if (runOnce)
			{
				m_StopNotificationLoop = true;
			}
		}

		/// <summary>
		/// Throws on any status other than Success, including a timeout after
		/// PingTimeoutMilliSeconds. The loop's catch logs the exception and retries.
		/// </summary>
		private void PingSQLServer()
		{
			if (SQLServerPingEnabled)
			{
				IPStatus status = m_Ping.Send(m_SQLServer, PingTimeoutMilliSeconds).Status;
				if (status != IPStatus.Success)
				{
					throw new Exception("SQL Server '" + m_SQLServer + "' is not pingable, ping status = " + status.ToString() + ".");
				}
			}
		}

		/// <summary>
		/// Opens a fresh connection, not the shared notification one, and runs SELECT 1. An
		/// unreachable server or a failed login throws into the loop's catch.
		/// </summary>
		private void CheckSQLConnection()
		{
			using (SqlConnection sqlConnection = new SqlConnection(m_ConnectionString))
			{
				sqlConnection.Open();
				using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
				{
					sqlCommand.CommandText = "SELECT 1";
					sqlCommand.ExecuteScalar();
					sqlCommand.Dispose();
				}
				sqlConnection.Dispose();
			}
		}

		/// <summary>
		/// Below 1000 ms it sleeps once without checking the flag. Otherwise it sleeps whole
		/// seconds, checking the flag after each one, then sleeps the remainder. Example: 2500 ms
		/// gives a remainder of 500, so two one-second sleeps run, then 500 ms. A stop set during
		/// the first second returns after about 1000 ms.
		/// </summary>
		private static void Delay(int Milliseconds, ref bool stopBoolean)
		{
			if (Milliseconds < 1000)
			{
				Thread.Sleep(Milliseconds);
				return;
			}
			int remainder = Milliseconds % 1000;
			for (int i = 0; i < (Milliseconds - remainder) / 1000; i++)
			{
				Thread.Sleep(1000);
				if (stopBoolean)
				{
					return;
				}
			}
			if (remainder > 0 && !stopBoolean)
			{
				Thread.Sleep(remainder);
			}
		}
	}
	/// <summary>
	/// Each call builds the parameter object of a StdRegProv method, sets the key and value names,
	/// invokes the method and checks ReturnValue. A failed call comes back as false or an empty
	/// value, while an unknown hive or type name throws.
	/// </summary>
	public sealed class FLibStdRegProvider
	{
		/// <summary>
		/// Predefined registry key handles that StdRegProv accepts as hDefKey.
		/// </summary>
		private const uint CLASSES_ROOT = 2147483648u;

		private const uint CURRENT_USER = 2147483649u;

		private const uint LOCAL_MACHINE = 2147483650u;

		private const uint USERS = 2147483651u;

		private const uint CURRENT_CONFIG = 2147483653u;

		private readonly FLibProvider m_flibProvider;

		private readonly ManagementClass m_stdRegProv;

		private bool m_UseKerberosAuthentication;

		/// <summary>
		/// Read only in the constructor, so changing it afterwards does not affect the bound scope.
		/// </summary>
		public bool UseKerberosAuthentication
		{
			get
			{
				return m_UseKerberosAuthentication;
			}
			set
			{
				m_UseKerberosAuthentication = value;
			}
		}

		/// <summary>
		/// Connects through FLibWMIProvider to the root\default namespace of ComputerName and binds
		/// StdRegProv once. Every method call reuses this binding.
		/// </summary>
		public FLibStdRegProvider(FLibProvider funcLibProvider, string ComputerName)
		{
			m_UseKerberosAuthentication = true;
			m_flibProvider = funcLibProvider;
			FLibWMIProvider fLibWMIProvider = new FLibWMIProvider(m_flibProvider, "\\\\" + ComputerName + "\\root\\default");
			fLibWMIProvider.UseKerberosAuthentication = m_UseKerberosAuthentication;
			ObjectGetOptions options = new ObjectGetOptions(new ManagementNamedValueCollection
			{
				{
					"Locale",
					64
				},
				{
					"FilterLocalProperties",
					true
				}
			});
			ManagementPath path = new ManagementPath("StdRegProv");
			m_stdRegProv = new ManagementClass(fLibWMIProvider.CurrentManagementScope, path, options);
		}

		public bool DeleteRegistryValue(string Hive, string RegistryPath, string RegistryValueName)
		{
			bool result = false;
			uint registryHive = GetRegistryHive(Hive);
			ManagementBaseObject methodParameters = m_stdRegProv.GetMethodParameters("DeleteValue");
			methodParameters["hDefKey"] = registryHive;
			methodParameters["sSubKeyName"] = RegistryPath;
			methodParameters["sValueName"] = RegistryValueName;
			ManagementBaseObject managementBaseObject = m_stdRegProv.InvokeMethod("DeleteValue", methodParameters, null);
			if (managementBaseObject != null && (uint)managementBaseObject["ReturnValue"] == 0)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Returns an empty array when the call fails. On success, the array comes straight from
		/// sNames.
		/// </summary>
		public string[] EnumRegistryValueNames(string Hive, string RegistryPath)
		{
			string[] valueNames = new string[0];
			uint registryHive = GetRegistryHive(Hive);
			ManagementBaseObject methodParameters = m_stdRegProv.GetMethodParameters("EnumValues");
			methodParameters["hDefKey"] = registryHive;
			methodParameters["sSubKeyName"] = RegistryPath;
			ManagementBaseObject managementBaseObject = m_stdRegProv.InvokeMethod("EnumValues", methodParameters, null);
			if (managementBaseObject != null && (uint)managementBaseObject["ReturnValue"] == 0)
			{
				valueNames = (string[])managementBaseObject["sNames"];
			}
			return valueNames;
		}

		/// <summary>
		/// Accepts STRING, DWORD, QWORD, BINARY and EXPANDED_STRING, in any case; anything else throws. A
		/// null type throws from ToUpper.
		/// </summary>
		private static string GetValueMethodName(string RegistryValueType)
		{
			RegistryValueType = RegistryValueType.ToUpper();
			string result = string.Empty;
			if (RegistryValueType == "STRING")
			{
				result = "GetStringValue";
			}
			else if (RegistryValueType == "DWORD")
			{
				result = "GetDWORDValue";
			}
			else if (RegistryValueType == "QWORD")
			{
				result = "GetQWORDValue";
			}
			else if (RegistryValueType == "BINARY")
			{
				result = "GetBinaryValue";
			}
			else if (RegistryValueType == "EXPANDED_STRING")
			{
				result = "GetExpandedStringValue";
			}
			else
			{
				throw new Exception(RegistryValueType + " not a valid type!");
			}
			return result;
		}

		/// <summary>
		/// Case-insensitive, and a null Hive throws from ToUpper. Example: "hkey_local_machine"
		/// becomes HKEY_LOCAL_MACHINE and maps to LOCAL_MACHINE.
		/// </summary>
		private static uint GetRegistryHive(string Hive)
		{
			Hive = Hive.ToUpper();
			uint result;
			if (Hive == "HKEY_CLASSES_ROOT")
			{
				result = CLASSES_ROOT;
			}
			else if (Hive == "HKEY_CURRENT_USER")
			{
				result = CURRENT_USER;
			}
			else if (Hive == "HKEY_LOCAL_MACHINE")
			{
				result = LOCAL_MACHINE;
			}
			else if (Hive == "HKEY_USERS")
			{
				result = USERS;
			}
			else if (Hive == "HKEY_CURRENT_CONFIG")
			{
				result = CURRENT_CONFIG;
			}
			else
			{
				throw new Exception(Hive + " not a valid Hive!");
			}
			return result;
		}

		/// <summary>
		/// A failed call gives an empty string, not an exception. An unknown hive or type throws
		/// before any WMI call is made.
		/// </summary>
		public string GetRegistryValue(string Hive, string RegistryPath, string RegistryValueName, string RegistryValueType)
		{
			string result = string.Empty;
			uint registryHive = GetRegistryHive(Hive);
			RegistryValueType = RegistryValueType.ToUpper();
			string methodName = GetValueMethodName(RegistryValueType);
			ManagementBaseObject methodParameters = m_stdRegProv.GetMethodParameters(methodName);
			methodParameters["hDefKey"] = registryHive;
			methodParameters["sSubKeyName"] = RegistryPath;
			methodParameters["sValueName"] = RegistryValueName;
			ManagementBaseObject managementBaseObject = m_stdRegProv.InvokeMethod(methodName, methodParameters, null);
			if (managementBaseObject != null && (uint)managementBaseObject["ReturnValue"] == 0)
			{
				if (RegistryValueType == "STRING" || RegistryValueType == "EXPANDED_STRING")
				{
					// String types come back in sValue, while numeric and binary types come back
					// in uValue.
					result = managementBaseObject["sValue"].ToString();
				}
				else if (RegistryValueType == "QWORD" || RegistryValueType == "DWORD" || RegistryValueType == "BINARY")
				{
					// Some providers return array-typed values, and BINARY is an array of bytes.
					// These are joined with ", " and any trailing separator is removed.
					if (managementBaseObject["uValue"] is Array values)
					{
						// Example: a BINARY value holding bytes 1, 2 and 255 becomes "1, 2, 255".
						result = string.Join(", ", values.Cast<object>());
						if (result.EndsWith(", "))
						{
							result = result.Substring(0, result.LastIndexOf(", "));
						}
					}
					else
					{
						// Example: a scalar DWORD of 10 becomes "10".
						result = managementBaseObject["uValue"].ToString();
					}
				}
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// RegistryValue is always text. For DWORD and QWORD, Convert parses it, so a non-numeric
		/// or out-of-range value throws; the string types pass it unchanged in sValue. Like reads,
		/// a failed call returns false.
		/// </summary>
		public bool SetRegistryValue(string Hive, string RegistryPath, string RegistryValueName, string RegistryValueType, string RegistryValue)
		{
			bool result = false;
			uint registryHive = GetRegistryHive(Hive);
			RegistryValueType = RegistryValueType.ToUpper();
			// The Set method of a type is its Get method's name with Set in place of Get.
			string methodName = "Set" + GetValueMethodName(RegistryValueType).Substring(3);
			ManagementBaseObject methodParameters = m_stdRegProv.GetMethodParameters(methodName);
			methodParameters["hDefKey"] = registryHive;
			methodParameters["sSubKeyName"] = RegistryPath;
			methodParameters["sValueName"] = RegistryValueName;
			if (RegistryValueType == "DWORD")
			{
				methodParameters["uValue"] = Convert.ToUInt32(RegistryValue);
			}
			else if (RegistryValueType == "QWORD")
			{
				methodParameters["uValue"] = Convert.ToUInt64(RegistryValue);
			}
			else
			{
				methodParameters["sValue"] = RegistryValue;
			}
			ManagementBaseObject managementBaseObject = m_stdRegProv.InvokeMethod(methodName, methodParameters, null);
			if (managementBaseObject != null && (uint)managementBaseObject["ReturnValue"] == 0)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
