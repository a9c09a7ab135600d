// Stand-in for the remote registry of a Windows computer, compiled into FuncLib itself off
// Windows only: Mono keeps a local registry alone, and its RegistryKey.OpenRemoteBaseKey throws
// NotImplementedException. This Microsoft.Win32.RegistryKey takes the place of mscorlib's inside
// FuncLib (warning CS0436) with only the members FuncLib calls, each handing on to Mono's real
// local key (mscorlib's type, reached through the extern alias corlib). OpenRemoteBaseKey
// resolves the computer's name as a connection would (a name that does not resolve fails) and
// opens this machine's base key of the hive: this machine stands in for every computer.
extern alias corlib;

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Microsoft.Win32
{
    public sealed class RegistryKey : IDisposable
    {
        private readonly corlib::Microsoft.Win32.RegistryKey m_key;

        private RegistryKey(corlib::Microsoft.Win32.RegistryKey key)
        {
            m_key = key;
        }

        // A key of Mono's registry, as Registry.LocalMachine.OpenSubKey gives it; null stays null.
        public static implicit operator RegistryKey(corlib::Microsoft.Win32.RegistryKey key)
        {
            return key == null ? null : new RegistryKey(key);
        }

        public static RegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName)
        {
            return OpenRemoteBaseKey(hKey, machineName, RegistryView.Default);
        }

        // An empty name is this computer, as on Windows.
        public static RegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName, RegistryView view)
        {
            if (machineName == null)
                throw new ArgumentNullException("machineName");
            try
            {
                if (machineName.Length > 0)
                    Dns.GetHostAddresses(machineName);
            }
            catch (SocketException e)
            {
                throw new IOException("The network path was not found.", e);
            }
            return corlib::Microsoft.Win32.RegistryKey.OpenBaseKey(hKey, view);
        }

        public RegistryKey OpenSubKey(string name)
        {
            return m_key.OpenSubKey(name);
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            return m_key.OpenSubKey(name, writable);
        }

        public RegistryKey CreateSubKey(string subkey)
        {
            return m_key.CreateSubKey(subkey);
        }

        public object GetValue(string name)
        {
            return m_key.GetValue(name);
        }

        public object GetValue(string name, object defaultValue, RegistryValueOptions options)
        {
            return m_key.GetValue(name, defaultValue, options);
        }

        public RegistryValueKind GetValueKind(string name)
        {
            return m_key.GetValueKind(name);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            m_key.SetValue(name, value, valueKind);
        }

        public string[] GetValueNames()
        {
            return m_key.GetValueNames();
        }

        public string[] GetSubKeyNames()
        {
            return m_key.GetSubKeyNames();
        }

        public void Close()
        {
            m_key.Close();
        }

        public void Dispose()
        {
            m_key.Dispose();
        }
    }
}
