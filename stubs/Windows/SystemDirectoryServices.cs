// Stand-in for System.DirectoryServices (Active Directory over LDAP), used off Windows only:
// Active Directory is a Windows sign-in service, and Mono's DirectoryEntry.Invoke throws
// NotImplementedException. It holds the types and members FuncLib calls and serves one test
// domain in memory, loaded from directory.xml beside this file (built in as a resource):
// rootDSE, the domain, a site OU with OU=Computers holding this machine's computer object,
// the OUs FuncLib creates accounts in, and the crossRef with the NetBIOS name. Paths are
// LDAP://rootDSE, LDAP://host (the domain), LDAP://host/DN and LDAP://DN; WinNT:// is not
// served. Filters take &, |, !, equality, presence and * wildcards, case-insensitive as AD is.
// New users get objectClass user, objectCategory person, userAccountControl 0x222 and an
// objectSid under the domain SID. What CommitChanges writes is kept for the life of the process.
// As in AD, a new object whose DN exists and a member that a group holds already fail with
// "The object already exists", and a deleted object leaves every group's member list.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace System.DirectoryServices
{
    public enum SearchScope { Base, OneLevel, Subtree }

    public class DirectoryServicesCOMException : Exception
    {
        public DirectoryServicesCOMException(string message) : base(message) { }
    }

    public class PropertyValueCollection
    {
        internal readonly List<object> Values = new List<object>();

        // One value as itself, several as an array, none as null.
        public object Value
        {
            get { return Values.Count == 0 ? null : Values.Count == 1 ? Values[0] : Values.ToArray(); }
            set
            {
                Values.Clear();
                if (value != null)
                    Values.Add(value);
            }
        }

        public int Count { get { return Values.Count; } }

        public int Add(object value)
        {
            Values.Add(value);
            return Values.Count - 1;
        }
    }

    public class PropertyCollection
    {
        internal readonly Dictionary<string, PropertyValueCollection> Attributes = new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        public PropertyValueCollection this[string propertyName]
        {
            get
            {
                PropertyValueCollection values;
                if (!Attributes.TryGetValue(propertyName, out values))
                    Attributes[propertyName] = values = new PropertyValueCollection();
                return values;
            }
        }

        public bool Contains(string propertyName)
        {
            return Attributes.ContainsKey(propertyName) && Attributes[propertyName].Count > 0;
        }

        internal void CopyTo(PropertyCollection target)
        {
            target.Attributes.Clear();
            foreach (var attribute in Attributes)
                target[attribute.Key].Values.AddRange(attribute.Value.Values);
        }
    }

    public class DirectoryEntry : IDisposable
    {
        private PropertyCollection m_properties;
        private readonly string m_server;

        // A binding holds no connection here: the directory is in memory.
        public void Dispose() { }

        public DirectoryEntry(string path)
        {
            Path = path;
            string rest = path.Substring(path.IndexOf("://", StringComparison.Ordinal) + 3);
            int slash = rest.IndexOf('/');
            if (rest.Equals("rootDSE", StringComparison.OrdinalIgnoreCase))
                IsRootDse = true;
            else if (slash >= 0 && rest.IndexOf('=') > slash)
            {
                m_server = rest.Substring(0, slash);
                DistinguishedName = rest.Substring(slash + 1);
            }
            else if (rest.Contains("="))
                DistinguishedName = rest;
            else
            {
                // A server alone binds to the domain it serves.
                m_server = rest.TrimEnd('/');
                DistinguishedName = DirectoryStore.DomainDN;
            }
            if (!path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
                throw new DirectoryServicesCOMException("Unknown provider: " + path);
        }

        internal DirectoryEntry(string server, string dn)
            : this("LDAP://" + (server == null ? string.Empty : server + "/") + dn)
        {
        }

        internal bool IsRootDse { get; private set; }
        internal string DistinguishedName { get; private set; }
        internal string Server { get { return m_server; } }
        internal bool IsNew { get; set; }

        public string Path { get; private set; }

        public PropertyCollection Properties
        {
            get
            {
                if (m_properties == null)
                {
                    m_properties = new PropertyCollection();
                    var stored = IsRootDse ? DirectoryStore.RootDse : DirectoryStore.Find(DistinguishedName);
                    if (stored == null && !IsNew)
                        throw new DirectoryServicesCOMException("There is no such object on the server: " + Path);
                    if (stored != null)
                        stored.CopyTo(m_properties);
                }
                return m_properties;
            }
        }

        // The objectGUID in hex, and empty when nothing stands at the path.
        public string NativeGuid
        {
            get
            {
                // Nothing is bound here, so a path with no object gives an empty string. The real
                // class binds first and throws.
                var stored = DirectoryStore.Find(DistinguishedName);
                return stored == null ? string.Empty : BitConverter.ToString((byte[])stored["objectGUID"].Value).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public DirectoryEntries Children { get { return new DirectoryEntries(this); } }

        public object Invoke(string methodName, params object[] args)
        {
            // Only Get and SetPassword are served, and any other name throws
            // NotSupportedException. The real Invoke hands every method name on to the ADSI
            // object.
            switch (methodName)
            {
                case "Get":
                    var name = (string)args[0];
                    if (!Properties.Contains(name))
                        throw new DirectoryServicesCOMException("The directory property cannot be found in the cache: " + name);
                    return Properties[name].Value;
                case "SetPassword":
                    if (DirectoryStore.Find(DistinguishedName) == null)
                        throw new DirectoryServicesCOMException("There is no such object on the server: " + Path);
                    // The password argument is ignored, and only pwdLastSet changes, in this
                    // entry's cache, so it reaches the store at CommitChanges. The real
                    // SetPassword sets the password on the server at once, with no CommitChanges.
                    Properties["pwdLastSet"].Value = DateTime.UtcNow.ToFileTimeUtc();
                    return null;
                default:
                    throw new NotSupportedException(methodName);
            }
        }

        public void CommitChanges()
        {
            // The whole cache replaces the stored attributes. The real class writes only the
            // attributes that changed.
            DirectoryStore.Commit(this, Properties);
            IsNew = false;
            m_properties = null;
        }
    }

    public class DirectoryEntries
    {
        private readonly DirectoryEntry m_parent;

        internal DirectoryEntries(DirectoryEntry parent) { m_parent = parent; }

        public DirectoryEntry Add(string name, string schemaClassName)
        {
            if (DirectoryStore.Find(m_parent.DistinguishedName) == null)
                throw new DirectoryServicesCOMException("There is no such object on the server: " + m_parent.Path);
            var child = new DirectoryEntry(m_parent.Server, name + "," + m_parent.DistinguishedName) { IsNew = true };
            child.Properties["objectClass"].Value = schemaClassName;
            return child;
        }

        public DirectoryEntry Find(string name)
        {
            var child = new DirectoryEntry(m_parent.Server, name + "," + m_parent.DistinguishedName);
            if (DirectoryStore.Find(child.DistinguishedName) == null)
                throw new DirectoryServicesCOMException("There is no such object on the server: " + child.Path);
            return child;
        }

        public void Remove(DirectoryEntry entry)
        {
            DirectoryStore.Remove(entry.DistinguishedName);
        }
    }

    public class ResultPropertyValueCollection : ReadOnlyCollectionBase
    {
        internal ResultPropertyValueCollection(IEnumerable<object> values) { InnerList.AddRange(values.ToList()); }

        public object this[int index] { get { return InnerList[index]; } }
    }

    public class ResultPropertyCollection
    {
        private readonly PropertyCollection m_properties;

        internal ResultPropertyCollection(PropertyCollection properties) { m_properties = properties; }

        public ResultPropertyValueCollection this[string name]
        {
            get { return new ResultPropertyValueCollection(m_properties.Contains(name) ? m_properties[name].Values : new List<object>()); }
        }
    }

    public class SearchResult
    {
        private readonly string m_server;
        private readonly string m_dn;

        internal SearchResult(string server, string dn, PropertyCollection properties)
        {
            m_server = server;
            m_dn = dn;
            Properties = new ResultPropertyCollection(properties);
        }

        public string Path { get { return new DirectoryEntry(m_server, m_dn).Path; } }

        public ResultPropertyCollection Properties { get; private set; }

        public DirectoryEntry GetDirectoryEntry() { return new DirectoryEntry(m_server, m_dn); }
    }

    public class SearchResultCollection : ReadOnlyCollectionBase
    {
        internal SearchResultCollection(IEnumerable<SearchResult> results) { InnerList.AddRange(results.ToList()); }

        public SearchResult this[int index] { get { return (SearchResult)InnerList[index]; } }
    }

    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher() : this(null) { }

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            SearchRoot = searchRoot;
            SearchScope = SearchScope.Subtree;
            PropertiesToLoad = new StringCollection();
        }

        public void Dispose() { }

        public DirectoryEntry SearchRoot { get; set; }
        public string Filter { get; set; }
        public SearchScope SearchScope { get; set; }
        public StringCollection PropertiesToLoad { get; private set; }

        public SearchResult FindOne()
        {
            return FindAll().Cast<SearchResult>().FirstOrDefault();
        }

        public SearchResultCollection FindAll()
        {
            // A SearchRoot with no object behind it gives an empty result here. The real searcher
            // binds the root and throws.
            string rootDn = SearchRoot == null ? DirectoryStore.DomainDN : SearchRoot.DistinguishedName;
            string server = SearchRoot == null ? null : SearchRoot.Server;
            var filter = new LdapFilter(string.IsNullOrEmpty(Filter) ? "(objectClass=*)" : Filter);
            var wanted = PropertiesToLoad.Cast<string>().ToList();
            return new SearchResultCollection(DirectoryStore.Search(rootDn, SearchScope)
                .Where(entry => filter.Matches(entry.Value))
                .Select(entry =>
                {
                    var properties = new PropertyCollection();
                    foreach (var attribute in entry.Value.Attributes.Where(a => wanted.Count == 0 || wanted.Contains(a.Key, StringComparer.OrdinalIgnoreCase)))
                        properties[attribute.Key].Values.AddRange(attribute.Value.Values);
                    properties["adspath"].Value = new DirectoryEntry(server, entry.Key).Path;
                    return new SearchResult(server, entry.Key, properties);
                }));
        }
    }

    /// <summary>An LDAP filter (RFC 4515) as far as FuncLib writes them.</summary>
    internal class LdapFilter
    {
        private readonly string m_text;
        private int m_position;
        private readonly Func<PropertyCollection, bool> m_test;

        public LdapFilter(string text)
        {
            m_text = text.Trim();
            m_test = Parse();
            if (m_position != m_text.Length)
                throw new ArgumentException("The search filter is invalid: " + text);
        }

        public bool Matches(PropertyCollection entry) { return m_test(entry); }

        private Func<PropertyCollection, bool> Parse()
        {
            Expect('(');
            Func<PropertyCollection, bool> test;
            char c = m_text[m_position];
            if (c == '&' || c == '|')
            {
                m_position++;
                var parts = new List<Func<PropertyCollection, bool>>();
                while (m_text[m_position] == '(')
                    parts.Add(Parse());
                test = c == '&' ? (Func<PropertyCollection, bool>)(e => parts.All(p => p(e))) : e => parts.Any(p => p(e));
            }
            else if (c == '!')
            {
                m_position++;
                var inner = Parse();
                test = e => !inner(e);
            }
            else
            {
                int end = m_text.IndexOf(')', m_position);
                string item = m_text.Substring(m_position, end - m_position);
                m_position = end;
                // Only equality, presence and wildcards are parsed. The >=, <= and ~= items and
                // extensible matches of RFC 4515, which AD answers, are not.
                int equals = item.IndexOf('=');
                if (equals <= 0)
                    throw new ArgumentException("The search filter is invalid: " + m_text);
                string attribute = item.Substring(0, equals);
                string value = item.Substring(equals + 1);
                if (value == "*")
                    test = e => e.Contains(attribute);
                else
                {
                    // Wildcards split the value; \XX escapes stand for one character each.
                    var parts = value.Split('*').Select(Unescape).ToArray();
                    test = e => e.Contains(attribute) && e[attribute].Values.Any(v => Like(Convert.ToString(v, CultureInfo.InvariantCulture), parts));
                }
            }
            Expect(')');
            return test;
        }

        private void Expect(char c)
        {
            if (m_position >= m_text.Length || m_text[m_position] != c)
                throw new ArgumentException("The search filter is invalid: " + m_text);
            m_position++;
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 2 < value.Length)
                {
                    result.Append((char)Convert.ToInt32(value.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    result.Append(value[i]);
            }
            return result.ToString();
        }

        private static bool Like(string text, string[] parts)
        {
            if (parts.Length == 1)
                return string.Equals(text, parts[0], StringComparison.OrdinalIgnoreCase);
            if (!text.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
                return false;
            int position = parts[0].Length;
            for (int i = 1; i < parts.Length - 1; i++)
            {
                int found = text.IndexOf(parts[i], position, StringComparison.OrdinalIgnoreCase);
                if (found < 0)
                    return false;
                position = found + parts[i].Length;
            }
            string last = parts[parts.Length - 1];
            return text.Length - position >= last.Length && text.EndsWith(last, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The test domain, held in memory.</summary>
    internal static class DirectoryStore
    {
        private static readonly Dictionary<string, PropertyCollection> Entries = new Dictionary<string, PropertyCollection>(StringComparer.OrdinalIgnoreCase);
        internal static readonly PropertyCollection RootDse = new PropertyCollection();
        internal static readonly string DomainDN;
        internal static readonly string DnsName;
        private static readonly string DomainSid;
        private static int s_nextRid = 1100;

        static DirectoryStore()
        {
            var document = new XmlDocument();
            using (var stream = typeof(DirectoryStore).Assembly.GetManifestResourceStream("FuncLib.Stubs.directory.xml"))
                document.Load(stream);
            var root = document.DocumentElement;
            DnsName = root.GetAttribute("dnsName");
            DomainSid = root.GetAttribute("domainSid");
            DomainDN = string.Join(",", DnsName.Split('.').Select(part => "DC=" + part));
            // rootDSE gets just these three attributes. In AD it also carries others, such as
            // namingContexts, schemaNamingContext and rootDomainNamingContext.
            RootDse["dnsHostName"].Value = root.GetAttribute("dnsHostName");
            RootDse["defaultNamingContext"].Value = DomainDN;
            RootDse["configurationNamingContext"].Value = "CN=Configuration," + DomainDN;
            foreach (XmlElement element in root.SelectNodes("entry"))
            {
                var properties = new PropertyCollection();
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    string value = attribute.Value.Replace("{MACHINE}", Environment.MachineName.ToUpperInvariant()).Replace("{machine}", Environment.MachineName.ToLowerInvariant());
                    if (attribute.Name == "dn")
                        continue;
                    foreach (string part in value.Split(';'))
                        properties[attribute.Name].Add(part);
                }
                Add(Normalize(element.GetAttribute("dn").Replace("{MACHINE}", Environment.MachineName.ToUpperInvariant())), properties);
            }
        }

        // "CN=a, OU=b" and "CN=a,OU=b" name the same entry.
        internal static string Normalize(string dn)
        {
            return dn == null ? null : string.Join(",", dn.Split(',').Select(part => part.Trim()));
        }

        private static void Add(string dn, PropertyCollection properties)
        {
            string rdn = dn.Split(',')[0];
            properties["distinguishedName"].Value = dn;
            properties["name"].Value = rdn.Substring(rdn.IndexOf('=') + 1);
            if (rdn.StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
                properties["cn"].Value = properties["name"].Value;
            properties["objectGUID"].Value = Guid.NewGuid().ToByteArray();
            Entries[dn] = properties;
        }

        internal static PropertyCollection Find(string dn)
        {
            PropertyCollection properties;
            return dn != null && Entries.TryGetValue(Normalize(dn), out properties) ? properties : null;
        }

        internal static IEnumerable<KeyValuePair<string, PropertyCollection>> Search(string rootDn, SearchScope scope)
        {
            rootDn = Normalize(rootDn);
            foreach (var entry in Entries.ToList())
            {
                bool below = entry.Key.EndsWith("," + rootDn, StringComparison.OrdinalIgnoreCase);
                bool self = entry.Key.Equals(rootDn, StringComparison.OrdinalIgnoreCase);
                if ((scope == SearchScope.Base && self)
                    || (scope == SearchScope.OneLevel && below && entry.Key.Split(',').Length == rootDn.Split(',').Length + 1)
                    || (scope == SearchScope.Subtree && (self || below)))
                    yield return entry;
            }
        }

        internal static void Commit(DirectoryEntry entry, PropertyCollection properties)
        {
            string dn = Normalize(entry.DistinguishedName);
            var stored = Find(dn);
            // Members are checked only for duplicates, not for whether their DN exists. AD refuses
            // a member that names no object.
            var members = properties["member"].Values.Select(member => Normalize(Convert.ToString(member))).ToList();
            if ((stored != null && entry.IsNew) || members.Distinct(StringComparer.OrdinalIgnoreCase).Count() < members.Count)
                throw new DirectoryServicesCOMException("The object already exists.");
            if (stored == null)
            {
                if (!entry.IsNew)
                    throw new DirectoryServicesCOMException("There is no such object on the server: " + entry.Path);
                string parent = dn.Substring(dn.IndexOf(',') + 1);
                if (Find(parent) == null)
                    throw new DirectoryServicesCOMException("There is no such object on the server: " + parent);
                stored = new PropertyCollection();
                properties.CopyTo(stored);
                string schemaClass = Convert.ToString(properties["objectClass"].Value);
                stored["objectClass"].Value = null;
                if (schemaClass == "user" || schemaClass == "computer")
                {
                    foreach (var objectClass in new[] { "top", "person", "organizationalPerson", "user" })
                        stored["objectClass"].Add(objectClass);
                    // objectCategory is stored as a bare name. AD stores the DN of a schema class
                    // and maps a bare name only inside filters.
                    stored["objectCategory"].Value = "person";
                    stored["userAccountControl"].Value = 0x222;
                    stored["objectSid"].Value = Sid(new SecurityIdentifier(DomainSid + "-" + s_nextRid++));
                }
                else if (schemaClass == "group")
                {
                    stored["objectClass"].Add("top");
                    stored["objectClass"].Add("group");
                    stored["objectCategory"].Value = "group";
                    stored["objectSid"].Value = Sid(new SecurityIdentifier(DomainSid + "-" + s_nextRid++));
                }
                else
                {
                    stored["objectClass"].Add("top");
                    stored["objectClass"].Add(schemaClass);
                }
                if (schemaClass == "computer")
                {
                    stored["objectClass"].Add("computer");
                    stored["objectCategory"].Value = "computer";
                }
                Add(dn, stored);
                return;
            }
            properties.CopyTo(stored);
        }

        private static byte[] Sid(SecurityIdentifier sid)
        {
            var bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return bytes;
        }

        internal static void Remove(string dn)
        {
            dn = Normalize(dn);
            if (Entries.Keys.Any(key => key.EndsWith("," + dn, StringComparison.OrdinalIgnoreCase)))
                throw new DirectoryServicesCOMException("The operation cannot be performed because child objects exist.");
            if (!Entries.Remove(dn))
                throw new DirectoryServicesCOMException("There is no such object on the server: " + dn);
            foreach (var properties in Entries.Values)
                properties["member"].Values.RemoveAll(member => string.Equals(Normalize(Convert.ToString(member)), dn, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace System.DirectoryServices.ActiveDirectory
{
    public class Domain
    {
        private Domain() { }

        public string Name { get { return DirectoryStore.DnsName; } }

        /// <summary>
        /// Every call gives the test domain from directory.xml and asks no domain controller. The
        /// real method finds the current user's domain and throws when there is none.
        /// </summary>
        public static Domain GetCurrentDomain() { return new Domain(); }

        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry("LDAP://" + DirectoryStore.DnsName + "/" + DirectoryStore.DomainDN);
        }
    }
}
