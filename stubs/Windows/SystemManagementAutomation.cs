// Stand-in for System.Management.Automation (PowerShell remoting over WinRM), used off Windows
// only: no PowerShell runs under Mono, and remote PowerShell is a host that commands other
// machines. It holds the members FLibWinRM calls. Open() resolves the host of the connection
// URI, so an unknown computer fails as a real open would; Invoke() runs the script on this
// machine with its shell (/bin/sh -c, the parameters as positional arguments) and returns one
// PSObject per output line, or one PSObject with the whole text after AddCommand("Out-String");
// a script that exits non-zero throws with its error output.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Security;

namespace System.Management.Automation
{
    public enum PSMemberTypes { AliasProperty = 1, CodeProperty = 2, Property = 4, NoteProperty = 8, ScriptProperty = 16 }

    public sealed class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public SecureString Password { get; private set; }
    }

    public abstract class PSPropertyInfo
    {
        public string Name { get; protected set; }
        public abstract object Value { get; }
        public abstract PSMemberTypes MemberType { get; }

        public string TypeNameOfValue
        {
            get { return Value == null ? typeof(object).FullName : Value.GetType().FullName; }
        }
    }

    public class PSNoteProperty : PSPropertyInfo
    {
        private readonly object m_value;

        public PSNoteProperty(string name, object value)
        {
            Name = name;
            m_value = value;
        }

        public override object Value { get { return m_value; } }
        public override PSMemberTypes MemberType { get { return PSMemberTypes.NoteProperty; } }
    }

    internal class PSAdaptedProperty : PSPropertyInfo
    {
        private readonly object m_target;
        private readonly Reflection.PropertyInfo m_property;

        public PSAdaptedProperty(object target, Reflection.PropertyInfo property)
        {
            m_target = target;
            m_property = property;
            Name = property.Name;
        }

        public override object Value { get { return m_property.GetValue(m_target, null); } }
        public override PSMemberTypes MemberType { get { return PSMemberTypes.Property; } }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSPropertyInfo
    {
        private readonly List<T> m_members = new List<T>();

        public void Add(T member) { m_members.Add(member); }

        public IEnumerator<T> GetEnumerator() { return m_members.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PSObject
    {
        private readonly object m_baseObject;

        /// <summary>
        /// A null object fails with NullReferenceException in this stub, whereas PowerShell's
        /// PSObject constructor throws ArgumentNullException.
        /// </summary>
        public PSObject(object obj)
        {
            m_baseObject = obj;
            Properties = new PSMemberInfoCollection<PSPropertyInfo>();
            foreach (var property in obj.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.CanRead))
                Properties.Add(new PSAdaptedProperty(obj, property));
        }

        public PSMemberInfoCollection<PSPropertyInfo> Properties { get; private set; }

        public override string ToString() { return m_baseObject.ToString(); }
    }

    public sealed class PowerShell : IDisposable
    {
        private readonly List<string> m_commands = new List<string>();
        private readonly List<object> m_arguments = new List<object>();
        private string m_script;

        private PowerShell() { }

        public Runspace Runspace { get; set; }

        public static PowerShell Create() { return new PowerShell(); }

        /// <summary>
        /// Each call replaces the script in this stub, whereas PowerShell's AddScript appends a
        /// further command to the pipeline.
        /// </summary>
        public PowerShell AddScript(string script)
        {
            m_script = script;
            return this;
        }

        public PowerShell AddParameters(IList parameters)
        {
            m_arguments.AddRange(parameters.Cast<object>());
            return this;
        }

        /// <summary>
        /// Any cmdlet but Out-String throws NotSupportedException here, unlike PowerShell, which
        /// accepts any command name and fails only when the pipeline runs.
        /// </summary>
        public PowerShell AddCommand(string cmdlet)
        {
            if (cmdlet != "Out-String")
                throw new NotSupportedException(cmdlet);
            m_commands.Add(cmdlet);
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            if (Runspace == null || Runspace.RunspaceStateInfo.State != RunspaceState.Opened)
                throw new InvalidOperationException("The runspace is not open.");
            var start = new ProcessStartInfo("/bin/sh")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                Arguments = string.Join(" ", new[] { "-c", m_script ?? string.Empty, "sh" }.Concat(m_arguments.Select(Convert.ToString)).Select(Quote))
            };
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(error.Result.Trim());
                if (m_commands.Contains("Out-String"))
                    return new Collection<PSObject> { new PSObject(output) };
                if (output.EndsWith("\n"))
                    output = output.Substring(0, output.Length - 1);
                return new Collection<PSObject>(output.Length == 0 ? new List<PSObject>() : output.Split('\n').Select(line => new PSObject(line)).ToList());
            }
        }

        // One argument for Mono's command line split: double quotes, with \ and " escaped.
        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Dispose does nothing in this stub, while PowerShell's Dispose releases the pipeline and
        /// its resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace System.Management.Automation.Runspaces
{
    public enum AuthenticationMechanism { Default, Basic, Negotiate, NegotiateWithImplicitCredential, Credssp, Digest, Kerberos }

    public enum RunspaceState { BeforeOpen, Opening, Opened, Closed, Closing, Broken }

    public abstract class RunspaceConnectionInfo
    {
        public abstract string ComputerName { get; }
    }

    public sealed class WSManConnectionInfo : RunspaceConnectionInfo
    {
        public WSManConnectionInfo(Uri uri) : this(uri, null, null) { }

        public WSManConnectionInfo(Uri uri, string shellUri, PSCredential credential)
        {
            ConnectionUri = uri;
            ShellUri = shellUri;
            Credential = credential;
        }

        public Uri ConnectionUri { get; private set; }
        public string ShellUri { get; private set; }
        public PSCredential Credential { get; private set; }
        public AuthenticationMechanism AuthenticationMechanism { get; set; }
        public AuthenticationMechanism ProxyAuthentication { get; set; }
        public override string ComputerName { get { return ConnectionUri.Host; } }
    }

    public sealed class RunspaceStateInfo
    {
        internal RunspaceStateInfo(RunspaceState state) { State = state; }

        public RunspaceState State { get; private set; }
    }

    public sealed class Runspace : IDisposable
    {
        private readonly RunspaceConnectionInfo m_connectionInfo;

        internal Runspace(RunspaceConnectionInfo connectionInfo)
        {
            m_connectionInfo = connectionInfo;
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.BeforeOpen);
        }

        public RunspaceStateInfo RunspaceStateInfo { get; private set; }

        public void Open()
        {
            try
            {
                Dns.GetHostEntry(m_connectionInfo.ComputerName);
            }
            catch (Exception ex)
            {
                RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Broken);
                throw new InvalidOperationException("Connecting to remote server " + m_connectionInfo.ComputerName + " failed: " + ex.Message, ex);
            }
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Opened);
        }

        public void Close() { RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Closed); }

        /// <summary>
        /// Dispose leaves the state as it is here, whereas disposing a real Runspace closes it.
        /// </summary>
        public void Dispose() { }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(RunspaceConnectionInfo connectionInfo) { return new Runspace(connectionInfo); }
    }
}
