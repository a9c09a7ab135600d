/*
 * Adds a domain user to a group on the local machine through the ADSI WinNT and LDAP providers.
 * The method reads a name from the WinNT root and uses it as the domain, finds the user in that
 * domain over LDAP by sAMAccountName, then adds the WinNT path of that user to the named local
 * group and commits. Success and failure are both reported through the provider's logging, and the
 * result comes back as a bool rather than as an exception.
 */
using System;
using System.DirectoryServices;
using System.Reflection;
using System.Text;

namespace FuncLib
{
	/// <summary>
	/// FLibWinNT.
	/// </summary>
	public sealed class FLibWinNT
	{
		private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="funcLibProvider">FLibProvider.</param>
		public FLibWinNT(FLibProvider funcLibProvider)
		{
			m_flibProvider = funcLibProvider;
		}

		/// <summary>
		/// AddDomainUserToLocalGroup.
		/// </summary>
		/// <param name="UserName">string.</param>
		/// <param name="LocalGroupName">string.</param>
		/// <returns>bool.</returns>
		public bool AddDomainUserToLocalGroup(string UserName, string LocalGroupName)
		{
			// The handle identifies this method in both the info and the error log entries.
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				using DirectoryEntry local = new DirectoryEntry("WinNT://");
				string strDomainName = local.Invoke("Get", new object[] {"Name"}).ToString();
				// DirectorySearcher searches through the LDAP provider only, not WinNT.
				using DirectoryEntry domain = new DirectoryEntry("LDAP://" + strDomainName);
				using DirectorySearcher search = new DirectorySearcher(domain);
				// The user name is escaped so that characters such as '*' or '(' are matched
				// literally instead of changing the filter's meaning.
				search.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(UserName) + ")";
				search.SearchScope = SearchScope.Subtree;

				// If no account matches, FindOne returns null and the next line throws, which the
				// catch turns into false.
				SearchResult result = search.FindOne();
				using DirectoryEntry user = result.GetDirectoryEntry();

				string[] groups = user.Invoke("Groups", new object[] {"memberOf"}).ToString().Split(new char[] {','});
				string availableGroups = string.Empty;

				for (int i = 0; i < groups.Length; i++)
				{
					if (groups[i].StartsWith("CN="))
					{
						availableGroups = availableGroups + groups[i].Replace("CN=", null) + ";";
					}
				}

				if (availableGroups.EndsWith(";"))
				{
					availableGroups = availableGroups.Substring(0, availableGroups.Length - 1);
				}

				using DirectoryEntry localGroup = new DirectoryEntry("WinNT://" + Environment.MachineName + "/" + LocalGroupName + ", group");
				// The member is the domain's user: WinNT://DOMAIN/user.
				localGroup.Invoke("Add", new object[] {"WinNT://" + strDomainName + "/" + UserName + ",user"});
				localGroup.CommitChanges();

				m_flibProvider.Logging.LogInfo(methodHandle, new string[] {UserName, LocalGroupName}, true);

				return true;
			}
			catch (Exception Error)
			{
				// Any failure along the way, such as directory access, a missing group or a commit
				// error, ends here.
				m_flibProvider.Logging.LogEvent(methodHandle, Error.Message, Error.StackTrace, FLibErrorLevels.Error);
				return false;
			}
		}

		/// <summary>
		/// Replaces the LDAP filter special characters with a backslash and their two-digit hex
		/// code, for example "a*b" becomes "a\2ab"; a null input returns null.
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			if (value == null)
			{
				return null;
			}

			StringBuilder escaped = new StringBuilder();

			foreach (char ch in value)
			{
				switch (ch)
				{
					case '\\': escaped.Append("\\5c"); break;
					case '*': escaped.Append("\\2a"); break;
					case '(': escaped.Append("\\28"); break;
					case ')': escaped.Append("\\29"); break;
					case '\0': escaped.Append("\\00"); break;
					default: escaped.Append(ch); break;
				}
			}

			return escaped.ToString();
		}
	}
}
