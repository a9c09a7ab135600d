// Stand-in for System.Management (WMI), used off Windows only: WMI is a Windows host service
// and Mono's System.Management throws NotImplementedException. It holds the types and members
// FuncLib calls and lets its code run on one in-memory repository of this machine:
// - every scope path (\\NAME\root\cimv2, root\default, ...) connects to that one repository,
//   as long as NAME resolves: an empty name or one that does not resolve fails as WMI's RPC
//   connection does; a scope connects on first use;
// - WQL "SELECT * | a, b FROM Class [WHERE Prop = 'value' [AND ...]]" returns the matching
//   instances, an object path "Class.Key='value'" binds one, Put stores an instance (replacing
//   the one it was bound to, or one of the same Name), Delete removes it;
// - Win32_ComputerSystem (this machine's name, not in a domain), Win32_TimeZone (the local time
//   zone), Win32_OperatingSystem (a plain WindowsDirectory) are there from the start;
//   Win32_PingStatus pings the Address of the WHERE clause for real; Win32_Service instances are
//   the ones a caller stored, and their methods change State / StartMode (a service whose
//   AcceptStop or AcceptPause is false refuses stop, or pause and resume, with 4); StdRegProv works on
//   this machine's registry through Microsoft.Win32.Registry (which Mono keeps locally);
// - ManagementDateTimeConverter converts DMTF date texts both ways.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public enum CimType
    {
        None = 0, SInt16 = 2, SInt32 = 3, Real32 = 4, Real64 = 5, String = 8, Boolean = 11, Object = 13,
        SInt8 = 16, UInt8 = 17, UInt16 = 18, UInt32 = 19, SInt64 = 20, UInt64 = 21, DateTime = 101
    }

    public enum ImpersonationLevel { Default, Anonymous, Identify, Impersonate, Delegate }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementNamedValueCollection : IEnumerable
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public void Add(string name, object value) { m_values[name] = value; }

        public object this[string name] { get { return m_values[name]; } }

        public IEnumerator GetEnumerator() { return m_values.Keys.GetEnumerator(); }
    }

    public abstract class ManagementOptions
    {
        public static readonly TimeSpan InfiniteTimeout = TimeSpan.MaxValue;

        protected ManagementOptions(ManagementNamedValueCollection context) { Context = context ?? new ManagementNamedValueCollection(); }

        public ManagementNamedValueCollection Context { get; set; }
    }

    public class ObjectGetOptions : ManagementOptions
    {
        public ObjectGetOptions() : base(null) { }
        public ObjectGetOptions(ManagementNamedValueCollection context) : base(context) { }
    }

    public class PutOptions : ManagementOptions
    {
        public PutOptions(ManagementNamedValueCollection context) : base(context) { }
    }

    public class InvokeMethodOptions : ManagementOptions
    {
        public InvokeMethodOptions() : base(null) { }
        /// <summary>
        /// The timeout argument is dropped in this stub, unlike System.Management, whose
        /// constructor keeps it in the Timeout property.
        /// </summary>
        public InvokeMethodOptions(ManagementNamedValueCollection context, TimeSpan timeout) : base(context) { }
    }

    public class EnumerationOptions : ManagementOptions
    {
        public EnumerationOptions() : base(null) { }
        public bool ReturnImmediately { get; set; }
        public bool Rewindable { get; set; }
        public bool EnumerateDeep { get; set; }
    }

    public class ConnectionOptions : ManagementOptions
    {
        public ConnectionOptions() : base(null) { }
        public ImpersonationLevel Impersonation { get; set; }
        public bool EnablePrivileges { get; set; }
        public string Authority { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ManagementPath
    {
        public ManagementPath() { }

        // "\\SERVER\root\cimv2:Class.Key='v'", "root\default", "Class.Key='v'" or "Class".
        public ManagementPath(string path)
        {
            path = path ?? string.Empty;
            if (path.StartsWith(@"\\"))
            {
                int end = path.IndexOf('\\', 2);
                Server = end < 0 ? path.Substring(2) : path.Substring(2, end - 2);
                path = end < 0 ? string.Empty : path.Substring(end + 1);
            }
            int colon = path.IndexOf(':');
            if (colon >= 0)
            {
                NamespacePath = path.Substring(0, colon);
                RelativePath = path.Substring(colon + 1);
            }
            else if (path.ToLowerInvariant().StartsWith("root"))
                NamespacePath = path;
            else
                RelativePath = path;
        }

        public string Server { get; set; }
        public string NamespacePath { get; set; }
        public string RelativePath { get; set; }

        public string ClassName
        {
            get { return (RelativePath ?? string.Empty).Split('.')[0]; }
        }

        public override string ToString()
        {
            return (Server != null ? @"\\" + Server + @"\" : string.Empty) + NamespacePath + (RelativePath != null ? ":" + RelativePath : string.Empty);
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = new ManagementPath(path);
            Options = options;
        }

        public ManagementPath Path { get; set; }
        public ConnectionOptions Options { get; set; }
        public bool IsConnected { get; private set; }

        public void Connect()
        {
            Reach(Path.Server);
            IsConnected = true;
        }

        // A computer whose name is empty or does not resolve cannot be reached.
        internal static void Reach(string server)
        {
            if (server == null || server == ".")
                return;
            try
            {
                if (server.Length > 0 && Dns.GetHostAddresses(server).Length > 0)
                    return;
            }
            catch (SocketException)
            {
            }
            throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }

        public string QueryString { get; set; }
    }

    public class PropertyData
    {
        private object m_value;

        internal PropertyData(string name) { Name = name; }

        public string Name { get; private set; }
        public CimType Type { get; private set; }
        public bool IsArray { get; private set; }

        // A DateTime is kept as its DMTF text, as WMI gives datetime properties.
        public object Value
        {
            get { return m_value; }
            set
            {
                if (value is DateTime)
                {
                    Type = CimType.DateTime;
                    m_value = ManagementDateTimeConverter.ToDmtfDateTime((DateTime)value);
                    return;
                }
                m_value = value;
                IsArray = value is Array;
                if (value != null && !(Type == CimType.DateTime && value is string))
                    Type = CimTypeOf(IsArray ? value.GetType().GetElementType() : value.GetType());
            }
        }

        internal void CopyFrom(PropertyData source)
        {
            m_value = source.m_value;
            Type = source.Type;
            IsArray = source.IsArray;
        }

        private static CimType CimTypeOf(Type type)
        {
            switch (System.Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return CimType.Boolean;
                case TypeCode.SByte: return CimType.SInt8;
                case TypeCode.Byte: return CimType.UInt8;
                case TypeCode.Int16: return CimType.SInt16;
                case TypeCode.UInt16: return CimType.UInt16;
                case TypeCode.Int32: return CimType.SInt32;
                case TypeCode.UInt32: return CimType.UInt32;
                case TypeCode.Int64: return CimType.SInt64;
                case TypeCode.UInt64: return CimType.UInt64;
                case TypeCode.Single: return CimType.Real32;
                case TypeCode.Double: return CimType.Real64;
                case TypeCode.String: return CimType.String;
                default: return CimType.Object;
            }
        }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly List<PropertyData> m_properties = new List<PropertyData>();

        // As in WMI, property names are not case-sensitive; an unknown name is added.
        public PropertyData this[string name]
        {
            get
            {
                // Reading a name the object lacks adds an empty property in this stub, whereas the
                // System.Management collection throws a ManagementException (not found) for it.
                var property = m_properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                if (property == null)
                    m_properties.Add(property = new PropertyData(name));
                return property;
            }
        }

        internal bool Contains(string name)
        {
            return m_properties.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal void CopyTo(PropertyDataCollection target, IEnumerable<string> names = null)
        {
            foreach (var property in m_properties.Where(p => names == null || names.Contains(p.Name, StringComparer.OrdinalIgnoreCase)))
                target[property.Name].CopyFrom(property);
        }

        public IEnumerator<PropertyData> GetEnumerator() { return m_properties.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal ManagementBaseObject() { Properties = new PropertyDataCollection(); }

        // An object holds no connection here: the repository is in memory.
        public void Dispose() { }

        public PropertyDataCollection Properties { get; private set; }

        internal string ClassName { get; set; }

        public virtual object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { SetPropertyValue(propertyName, value); }
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            if (!Properties.Contains(propertyName))
                throw new ManagementException("Not found: " + propertyName);
            return Properties[propertyName].Value;
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            Properties[propertyName].Value = propertyValue;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        // The repository's own instance this object was read from, if any.
        internal ManagementBaseObject Stored;

        public ManagementObject() { }

        public ManagementObject(ManagementPath path) : this(null, path, null) { }

        /// <summary>
        /// The options are ignored in this stub, unlike the System.Management constructor, which
        /// keeps them in the Options property.
        /// </summary>
        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            Scope = scope;
            Path = path;
            ClassName = path == null ? null : path.ClassName;
        }

        public ManagementScope Scope { get; set; }
        public ManagementPath Path { get; set; }

        public override object GetPropertyValue(string propertyName)
        {
            if (Stored == null)
                Get();
            return base.GetPropertyValue(propertyName);
        }

        // As in WMI, an object connects its scope (or the computer of its path) on first use.
        internal void Reach()
        {
            if (Scope == null)
                ManagementScope.Reach(Path == null ? null : Path.Server);
            else if (!Scope.IsConnected)
                Scope.Connect();
        }

        public virtual void Get()
        {
            Reach();
            if (Path == null || !(Path.RelativePath ?? string.Empty).Contains("="))
                return;
            Stored = WmiRepository.Bind(Path.RelativePath);
            ClassName = Stored.ClassName;
            Stored.Properties.CopyTo(Properties);
        }

        public void Put()
        {
            Reach();
            WmiRepository.Put(this);
        }

        public void Delete()
        {
            if (Stored == null)
                Get();
            WmiRepository.Delete(Stored);
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // This stub always returns an empty object. The System.Management method returns an
            // object with one property for each input parameter of the named method.
            return new ManagementBaseObject();
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            Reach();
            return WmiRepository.Invoke(this, methodName, inParameters ?? new ManagementBaseObject());
        }

        // The arguments are the method's parameters in order (ChangeStartMode: StartMode).
        public object InvokeMethod(string methodName, object[] args)
        {
            var inParameters = new ManagementBaseObject();
            // Only ChangeStartMode's first argument is passed on in this stub. The
            // System.Management method maps every argument to the method's parameters by position
            // and copies the out parameters back into the array.
            if (args != null && args.Length > 0 && methodName.Equals("ChangeStartMode", StringComparison.OrdinalIgnoreCase))
                inParameters["StartMode"] = args[0];
            return InvokeMethod(methodName, inParameters, null)["ReturnValue"];
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(scope, path, options) { }

        /// <summary>
        /// Does nothing in this stub, so an unknown class name raises no error. The
        /// System.Management Get loads the class definition and throws ManagementException when the
        /// class is not there.
        /// </summary>
        public override void Get() { }

        public ManagementObject CreateInstance()
        {
            // The new instance starts with no properties in this stub, whereas a System.Management
            // instance carries every property its class defines.
            return new ManagementObject { ClassName = ClassName, Scope = Scope };
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> m_objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects) { m_objects = objects; }

        public int Count { get { return m_objects.Count; } }

        public IEnumerator GetEnumerator() { return m_objects.GetEnumerator(); }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope m_scope;
        private readonly ObjectQuery m_query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(scope, query, null) { }

        /// <summary>
        /// The options are ignored in this stub, unlike System.Management, which keeps them in the
        /// searcher's Options property.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query, EnumerationOptions options)
        {
            m_scope = scope;
            m_query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (m_scope != null && !m_scope.IsConnected)
                m_scope.Connect();
            return new ManagementObjectCollection(WmiRepository.Query(m_query.QueryString));
        }
    }

    public static class ManagementDateTimeConverter
    {
        // yyyymmddHHMMSS.mmmmmmsUUU, UUU being the offset from UTC in minutes.
        public static string ToDmtfDateTime(DateTime date)
        {
            int offset = date.Kind == DateTimeKind.Utc ? 0 : (int)TimeZoneInfo.Local.GetUtcOffset(date).TotalMinutes;
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + (date.Ticks % TimeSpan.TicksPerSecond / 10).ToString("D6")
                + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("D3");
        }

        public static DateTime ToDateTime(string dmtfDate)
        {
            var match = Regex.Match(dmtfDate ?? string.Empty, @"^(\d{14})\.(\d{6})([+-])(\d{3})$");
            if (!match.Success)
                throw new ArgumentOutOfRangeException("dmtfDate");
            var local = DateTime.ParseExact(match.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).AddTicks(long.Parse(match.Groups[2].Value) * 10);
            int offset = int.Parse(match.Groups[4].Value) * (match.Groups[3].Value == "-" ? -1 : 1);
            return DateTime.SpecifyKind(local.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }
    }

    /// <summary>The one in-memory WMI repository of this machine.</summary>
    internal static class WmiRepository
    {
        private static readonly List<ManagementBaseObject> Instances = new List<ManagementBaseObject>();

        static WmiRepository()
        {
            Add("Win32_ComputerSystem", "Name", Environment.MachineName, "PartOfDomain", false);
            Add("Win32_TimeZone", "Description", TimeZoneInfo.Local.DisplayName, "Bias", (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);
            Add("Win32_OperatingSystem", "Name", "FuncLib stand-in", "WindowsDirectory", @"C:\WINDOWS");
        }

        private static void Add(string className, params object[] nameValues)
        {
            var instance = new ManagementBaseObject { ClassName = className };
            for (int i = 0; i < nameValues.Length; i += 2)
                instance[(string)nameValues[i]] = nameValues[i + 1];
            Instances.Add(instance);
        }

        private static bool Is(ManagementBaseObject instance, string className)
        {
            return string.Equals(instance.ClassName, className, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Matches(ManagementBaseObject instance, IEnumerable<KeyValuePair<string, string>> conditions)
        {
            return conditions.All(c => instance.Properties.Contains(c.Key)
                && string.Equals(Convert.ToString(instance.Properties[c.Key].Value, CultureInfo.InvariantCulture), c.Value, StringComparison.OrdinalIgnoreCase));
        }

        // "A = 'x' AND B = 2" or "Key='x',Other='y'" as name/value pairs.
        private static List<KeyValuePair<string, string>> Conditions(string text, string separator)
        {
            var conditions = new List<KeyValuePair<string, string>>();
            var pattern = new Regex(@"\G\s*(?<p>\w+)\s*=\s*(?:'(?<v>(?:\\.|[^'\\])*)'|""(?<v>(?:\\.|[^""\\])*)""|(?<v>[^\s,']+))\s*(?:" + separator + @"|$)", RegexOptions.IgnoreCase);
            int position = 0;
            while (position < text.Length)
            {
                var match = pattern.Match(text, position);
                if (!match.Success || match.Length == 0)
                    throw new ManagementException("Invalid query");
                conditions.Add(new KeyValuePair<string, string>(match.Groups["p"].Value, Regex.Replace(match.Groups["v"].Value, @"\\(.)", "$1")));
                position = match.Index + match.Length;
            }
            return conditions;
        }

        public static List<ManagementBaseObject> Query(string wql)
        {
            var match = Regex.Match(wql ?? string.Empty, @"^\s*SELECT\s+(?<select>\*|\w+(?:\s*,\s*\w+)*)\s+FROM\s+(?<class>\w+)(?:\s+WHERE\s+(?<where>.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
                throw new ManagementException("Invalid query");
            string className = match.Groups["class"].Value;
            var conditions = Conditions(match.Groups["where"].Value, "AND");
            var names = match.Groups["select"].Value == "*" ? null : match.Groups["select"].Value.Split(',').Select(n => n.Trim()).ToList();

            var found = string.Equals(className, "Win32_PingStatus", StringComparison.OrdinalIgnoreCase)
                ? Ping(conditions)
                : Instances.Where(i => Is(i, className) && Matches(i, conditions)).ToList();
            return found.Select(stored =>
            {
                var copy = new ManagementObject { ClassName = stored.ClassName, Stored = stored };
                stored.Properties.CopyTo(copy.Properties, names);
                return (ManagementBaseObject)copy;
            }).ToList();
        }

        private static List<ManagementBaseObject> Ping(List<KeyValuePair<string, string>> conditions)
        {
            var address = conditions.First(c => c.Key.Equals("Address", StringComparison.OrdinalIgnoreCase)).Value;
            var status = new ManagementBaseObject { ClassName = "Win32_PingStatus" };
            status["Address"] = address;
            status["StatusCode"] = null;
            try
            {
                // An empty address is no host to reach.
                status["StatusCode"] = (uint)(address.Length == 0 ? IPStatus.DestinationHostUnreachable : new Ping().Send(address, 2000).Status);
            }
            catch (PingException)
            {
                // The address did not resolve: WMI gives no StatusCode then.
            }
            return new List<ManagementBaseObject> { status };
        }

        public static ManagementBaseObject Bind(string relativePath)
        {
            int dot = relativePath.IndexOf('.');
            string className = relativePath.Substring(0, dot);
            var conditions = Conditions(relativePath.Substring(dot + 1), ",");
            var stored = Instances.FirstOrDefault(i => Is(i, className) && Matches(i, conditions));
            if (stored == null)
                throw new ManagementException("Not found");
            return stored;
        }

        public static void Put(ManagementObject instance)
        {
            var stored = instance.Stored ?? Instances.FirstOrDefault(i => Is(i, instance.ClassName) && instance.Properties.Contains("Name") && i.Properties.Contains("Name")
                && string.Equals(Convert.ToString(i["Name"]), Convert.ToString(instance["Name"]), StringComparison.OrdinalIgnoreCase));
            if (stored == null)
                Instances.Add(stored = new ManagementBaseObject { ClassName = instance.ClassName });
            instance.Properties.CopyTo(stored.Properties);
            instance.Stored = stored;
        }

        public static void Delete(ManagementBaseObject stored)
        {
            if (stored == null || !Instances.Remove(stored))
                throw new ManagementException("Not found");
        }

        public static ManagementBaseObject Invoke(ManagementObject target, string method, ManagementBaseObject inParameters)
        {
            var result = new ManagementBaseObject();
            result["ReturnValue"] = 0u;
            if (Is(target, "StdRegProv"))
            {
                StdRegProv(method, inParameters, result);
                return result;
            }
            if (target.Stored == null)
                target.Get();
            if (!Is(target, "Win32_Service") || target.Stored == null)
                throw new ManagementException("Method not supported: " + method);
            // 4 is WMI's Invalid Service Control: a service whose AcceptStop or AcceptPause is
            // false refuses stop, or pause and resume.
            string accept = method.Equals("StopService", StringComparison.OrdinalIgnoreCase) ? "AcceptStop"
                : method.Equals("PauseService", StringComparison.OrdinalIgnoreCase) || method.Equals("ResumeService", StringComparison.OrdinalIgnoreCase) ? "AcceptPause" : null;
            if (accept != null && target.Stored.Properties.Contains(accept) && !Convert.ToBoolean(target.Stored[accept]))
            {
                result["ReturnValue"] = 4u;
                return result;
            }
            switch (method.ToLowerInvariant())
            {
                case "startservice": target.Stored["State"] = "Running"; break;
                case "stopservice": target.Stored["State"] = "Stopped"; break;
                case "pauseservice": target.Stored["State"] = "Paused"; break;
                case "resumeservice": target.Stored["State"] = "Running"; break;
                case "changestartmode":
                    string mode = Convert.ToString(inParameters["StartMode"]);
                    // 21 is WMI's Invalid Parameter: a mode it does not know leaves the mode as it is.
                    if (!new[] { "Boot", "System", "Automatic", "Manual", "Disabled" }.Contains(mode, StringComparer.OrdinalIgnoreCase))
                    {
                        result["ReturnValue"] = 21u;
                        return result;
                    }
                    target.Stored["StartMode"] = mode.Equals("Automatic", StringComparison.OrdinalIgnoreCase) ? "Auto" : mode;
                    break;
                default: throw new ManagementException("Method not supported: " + method);
            }
            target.Stored.Properties.CopyTo(target.Properties);
            return result;
        }

        private static void StdRegProv(string method, ManagementBaseObject inParameters, ManagementBaseObject result)
        {
            RegistryHive hive;
            // As in WMI, a parameter left unset is null and hDefKey defaults to HKEY_LOCAL_MACHINE.
            Func<string, object> parameter = name => inParameters.Properties.Contains(name) ? inParameters[name] : null;
            switch (Convert.ToUInt32(parameter("hDefKey") ?? 0x80000002u))
            {
                case 0x80000000: hive = RegistryHive.ClassesRoot; break;
                case 0x80000001: hive = RegistryHive.CurrentUser; break;
                case 0x80000002: hive = RegistryHive.LocalMachine; break;
                case 0x80000003: hive = RegistryHive.Users; break;
                case 0x80000005: hive = RegistryHive.CurrentConfig; break;
                default: result["ReturnValue"] = 87u; return;
            }
            bool write = method.StartsWith("Set", StringComparison.OrdinalIgnoreCase) || method.Equals("DeleteValue", StringComparison.OrdinalIgnoreCase);
            using (var key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey((string)parameter("sSubKeyName") ?? string.Empty, write))
            {
                // 2 is ERROR_FILE_NOT_FOUND: a missing key or value.
                if (key == null)
                {
                    result["ReturnValue"] = 2u;
                    return;
                }
                string valueName = method.Equals("EnumValues", StringComparison.OrdinalIgnoreCase) ? null : (string)parameter("sValueName");
                object value = valueName == null ? null : key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                // WMI's codes: 0x80041005 (type mismatch) for a value of another type than the
                // method reads, 0x80041008 (invalid parameter) for a missing value parameter.
                Type type = method.Contains("String") ? typeof(string) : method.Contains("DWORD") ? typeof(int) : method.Contains("QWORD") ? typeof(long) : method.Contains("Binary") ? typeof(byte[]) : null;
                if (type != null && method.StartsWith("Get") && value != null && value.GetType() != type)
                {
                    result["ReturnValue"] = 0x80041005u;
                    return;
                }
                if (type != null && method.StartsWith("Set") && parameter(type == typeof(string) ? "sValue" : "uValue") == null)
                {
                    result["ReturnValue"] = 0x80041008u;
                    return;
                }
                switch (method)
                {
                    case "GetStringValue":
                    case "GetExpandedStringValue":
                        result["sValue"] = value as string;
                        break;
                    case "GetDWORDValue":
                        result["uValue"] = value == null ? null : (object)unchecked((uint)(int)value);
                        break;
                    case "GetQWORDValue":
                        result["uValue"] = value == null ? null : (object)unchecked((ulong)(long)value);
                        break;
                    case "GetBinaryValue":
                        result["uValue"] = value as byte[];
                        break;
                    case "SetStringValue":
                        key.SetValue(valueName, Convert.ToString(parameter("sValue")), RegistryValueKind.String);
                        return;
                    case "SetExpandedStringValue":
                        key.SetValue(valueName, Convert.ToString(parameter("sValue")), RegistryValueKind.ExpandString);
                        return;
                    case "SetDWORDValue":
                        key.SetValue(valueName, unchecked((int)Convert.ToUInt32(parameter("uValue"))), RegistryValueKind.DWord);
                        return;
                    case "SetQWORDValue":
                        key.SetValue(valueName, unchecked((long)Convert.ToUInt64(parameter("uValue"))), RegistryValueKind.QWord);
                        return;
                    case "SetBinaryValue":
                        key.SetValue(valueName, (byte[])parameter("uValue"), RegistryValueKind.Binary);
                        return;
                    case "EnumValues":
                        result["sNames"] = key.GetValueNames();
                        result["Types"] = key.GetValueNames().Select(n => (int)key.GetValueKind(n)).ToArray();
                        return;
                    case "DeleteValue":
                        if (key.GetValue(valueName) == null)
                            result["ReturnValue"] = 2u;
                        else
                            key.DeleteValue(valueName);
                        return;
                    default:
                        result["ReturnValue"] = 1u;
                        return;
                }
                if (value == null)
                    result["ReturnValue"] = 2u;
            }
        }
    }
}
