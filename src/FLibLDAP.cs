/*
 * Wraps Active Directory work over LDAP through System.DirectoryServices. It finds users, groups
 * and computers by name, creates accounts and groups inside organizational units, adds group
 * members, deletes objects, and reads SIDs and domain names. Most lookups first read dnsHostName
 * from rootDSE and then search the subtree under the entry bound to that host. OU paths come from
 * GetOUPath, which trims the LDAP path of this machine's own computer object (GetCurrentADSPath),
 * so CreateAccount, CreateGroup and DeleteObject all depend on that object being found. Apart from
 * GetNetbiosDomainName, every public method catches exceptions and returns false, an empty string
 * or a default result instead of throwing; the instance methods log through the provider they are
 * given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Management;
using System.Security.Principal;
using System.Text;

namespace FuncLib {
  using System.Reflection;

  /// <summary>Handles LDAP</summary>
 [SuppressMessage(
     "ReSharper",
     "BitwiseOperatorOnEnumWithoutFlags",
     Justification = "In most cases it has flags")]
  public sealed class FLibLDAP {
    /// <summary>
    /// Provider whose Logging member receives the LogInfo and LogEvent calls of every instance
    /// method; it is assigned once in the constructor and never replaced.
    /// </summary>
    private readonly FLibProvider m_flibProvider;

    /// <summary>Initializes a new instance of the <see cref="FLibLDAP"/> class.</summary>
    /// <param name="funcLibProvider">The Func Lib provider.</param>
    public FLibLDAP(FLibProvider funcLibProvider) {
      // No null check is done here, so the provider is used exactly as passed in.
      m_flibProvider = funcLibProvider;
    }

    /// <summary>Escapes a value for use inside an LDAP search filter.</summary>
    /// <param name="value">The value.</param>
    /// <returns>The escaped value.</returns>
    private static string EscapeLdapFilterValue(string value) {
      // A null value passes through as null, and concatenating it into a filter gives an empty
      // value, such as "(SAMAccountName=)".
      if (value == null) {
        return null;
      }

      var sb = new StringBuilder();
      // Does a single pass, so escaped output is never escaped again: each filter-special
      // character (backslash, asterisk, both parentheses, NUL) becomes a backslash plus its
      // two-digit hex code, and other characters are copied as they are; "a*b(c)" becomes
      // "a\2ab\28c\29".
      foreach (var ch in value) {
        switch (ch) {
          case '\\':
            sb.Append(@"\5c");
            break;
          case '*':
            sb.Append(@"\2a");
            break;
          case '(':
            sb.Append(@"\28");
            break;
          case ')':
            sb.Append(@"\29");
            break;
          case '\0':
            sb.Append(@"\00");
            break;
          default:
            sb.Append(ch);
            break;
        }
      }

      return sb.ToString();
    }

    /// <summary>The add user to group.</summary>
    /// <param name="UserName">The User Name.</param>
    /// <param name="GroupName">The Group Name.</param>
    /// <returns>The <see cref="bool"/>.</returns>
    public bool AddUserToGroup(string UserName, string GroupName) {
      // The handle of the running method is passed to every log call, so its entries carry this
      // method's identity.
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        string dnsHostName =
            new DirectoryEntry("LDAP://rootDSE").Invoke(
                    "Get",
                    new object[] { "dnsHostName" })
                .ToString();

        // The search is rooted at the entry bound to the host name read from rootDSE and covers
        // its whole subtree.
        DirectorySearcher directorySearcher =
            new DirectorySearcher(new DirectoryEntry("LDAP://" + dnsHostName));
        // If no account has this sAMAccountName, FindOne returns null and GetDirectoryEntry
        // throws, so the method returns false without touching any group.
        directorySearcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(UserName) + ")";
        directorySearcher.SearchScope = SearchScope.Subtree;
        string userDistinguishedName =
            directorySearcher.FindOne().GetDirectoryEntry().Invoke("Get", new object[] { "distinguishedName" })
                .ToString();

        // The same searcher is reused with a group filter on cn; if several groups share that cn,
        // FindOne returns only the first one.
        directorySearcher.Filter = "(&(objectCategory=group)(objectClass=group)(cn=" + EscapeLdapFilterValue(GroupName) + "))";
        directorySearcher.SearchScope = SearchScope.Subtree;
        DirectoryEntry groupEntry = directorySearcher.FindOne().GetDirectoryEntry();
        // Membership is written by adding the user's distinguished name to the group's member
        // values, and it takes effect only after CommitChanges.
        groupEntry.Properties["member"].Add(userDistinguishedName);
        groupEntry.CommitChanges();

        m_flibProvider.Logging.LogInfo(currentMethod, new[] { UserName, GroupName }, true);
        return true;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return false;
      }
    }

    /// <summary>The computer exists.</summary>
    /// <param name="ComputerName">The computer name.</param>
    /// <returns>A <see cref="bool"/>.</returns>
    public static bool ComputerExists(string ComputerName) {
      // Static and without logging: any failure, including a computer that is not found, returns
      // false.
      try {
        string dnsHostName =
            new DirectoryEntry("LDAP://rootDSE").Invoke(
                    "Get",
                    new object[] { "dnsHostName" })
                .ToString();

        // If no computer matches, FindOne returns null and the chain throws, which yields false;
        // otherwise the result is FLibValidation.IsString applied to the matched entry's
        // NativeGuid.
        return FLibValidation.IsString(
            new DirectorySearcher(new DirectoryEntry("LDAP://" + dnsHostName)) {
              Filter =
                                                    "(&(objectCategory=computer)(objectClass=computer)(cn=" +
                                                    EscapeLdapFilterValue(ComputerName) + "))",
              SearchScope = SearchScope.Subtree
            }.FindOne().GetDirectoryEntry().NativeGuid);
      } catch {
        return false;
      }
    }

    /// <summary>The create account.</summary>
    /// <param name="Username">The username.</param>
    /// <param name="Password">The password.</param>
    /// <param name="Description">The description.</param>
    /// <param name="FLibOUType">The Func Lib OU type.</param>
    /// <returns>A <see cref="bool"/>.</returns>
    public bool CreateAccount(string Username, string Password, string Description, FLibOUTypes FLibOUType) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        // The account is created in the OU that GetOUPath builds from this machine's own computer
        // path.
        DirectoryEntry ouEntry = new DirectoryEntry(GetOUPath(FLibOUType));
        // The CN is built from Username with no escaping, and samAccountName below receives the
        // same text.
        DirectoryEntry userEntry =
            ouEntry.Children.Add("CN=" + Username, "user");

        userEntry.Properties["samAccountName"].Value = Username;
        userEntry.Properties["Description"].Value = Description;
        // The first commit creates the object, so the reads of userAccountControl below see the
        // stored value; if the property were unset, the cast to int would throw and the method
        // would return false.
        userEntry.CommitChanges();

        int userAccountControl = (int)userEntry.Properties["userAccountControl"].Value;
        // Each step XORs one flag and commits: 0x2 (account disabled), then 0x40 (password cannot
        // change), then 0x10000 (password never expires). Because XOR toggles, a flag that is
        // already set gets cleared; a starting value of 0x222 would become 0x220, then 0x260, then
        // 0x10260.
        userEntry.Properties["userAccountControl"].Value = userAccountControl ^ 0x2;
        userEntry.CommitChanges();
        userAccountControl = (int)userEntry.Properties["userAccountControl"].Value;
        userEntry.Properties["userAccountControl"].Value = userAccountControl ^ 0x40;
        userEntry.CommitChanges();
        userAccountControl = (int)userEntry.Properties["userAccountControl"].Value;
        userEntry.Properties["userAccountControl"].Value = userAccountControl ^ 0x10000;
        userEntry.CommitChanges();
        // The password is set through ADSI SetPassword only after the object exists. An exception
        // here still returns false, even though the earlier commits have already created the
        // account.
        userEntry.Invoke("SetPassword", new object[] { Password });
        userEntry.CommitChanges();

        m_flibProvider.Logging.LogInfo(
            currentMethod,
            new[] { Username, "user", Description, FLibOUType.ToString() },
            true);
        return true;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return false;
      }
    }

    /// <summary>The create group.</summary>
    /// <param name="Type">The group type</param>
    /// <param name="GroupName">The group name</param>
    /// <param name="Description">The description</param>
    /// <param name="FLibOUType">The FLib OU Type</param>
    /// <returns>A <see cref="bool"/></returns>
    public bool CreateGroup(FLibLDAPGroupTypes Type, string GroupName, string Description, FLibOUTypes FLibOUType) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        DirectoryEntry ouEntry = new DirectoryEntry(GetOUPath(FLibOUType));
        // The group's CN and samAccountName are both set to GroupName, which is not escaped.
        DirectoryEntry groupEntry = ouEntry.Children.Add("CN=" + GroupName, "group");
        groupEntry.Properties["samAccountName"].Value = GroupName;
        // Only the domain-local and global types are handled; any other value returns false with
        // nothing committed and nothing logged.
        if (Type == FLibLDAPGroupTypes.ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP) {
          // 0x80000004 and 0x80000002 carry the high bit 0x80000000 together with the scope bit.
          // groupType is a signed 32-bit integer, so they go in as the ints they make.
          groupEntry.Properties["groupType"].Add(unchecked((int)0x80000004));
        } else if (Type == FLibLDAPGroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP) {
          groupEntry.Properties["groupType"].Add(unchecked((int)0x80000002));
        } else
          return false;

        groupEntry.Properties["Description"].Value = Description;
        // A single commit writes the name, type and description together.
        groupEntry.CommitChanges();
        m_flibProvider.Logging.LogInfo(
            currentMethod,
            new[] { Type.ToString(), GroupName, Description, FLibOUType.ToString() },
            true);
        return true;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return false;
      }
    }

    /// <summary>The Delete Object.</summary>
    /// <param name="FLibOUType">The Func Lib OU type</param>
    /// <param name="CN">The common name</param>
    /// <returns>A <see cref="bool"/></returns>
    public bool DeleteObject(FLibOUTypes FLibOUType, string CN) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        if (this.Exists(this.GetOUPath(FLibOUType).Replace("LDAP://", "LDAP://CN=" + CN + ","))) {
          DirectoryEntry ouEntry = new DirectoryEntry(this.GetOUPath(FLibOUType));

          // The existence check above and Children.Find both look for CN=<CN> in the OU.
          DirectoryEntry child = ouEntry.Children.Find("CN=" + CN);
          if (child != null) {
            ouEntry.Children.Remove(child);
          }
        }

        // True is returned and logged even when nothing matched, so true means no exception
        // occurred, not that an object was removed.
        m_flibProvider.Logging.LogInfo(currentMethod, new[] { FLibOUType.ToString(), CN }, true);
        return true;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return false;
      }
    }

    /// <summary>
    /// Check the existence of ADSPath
    /// </summary>
    /// <param name="ADSPath">The distinguished name or LDAP path.</param>
    /// <returns>A <see cref="bool"/>.</returns>
    public bool Exists(string ADSPath) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        bool exists = false;
        // A DirectoryEntry binds lazily, so a path that does not exist only throws once NativeGuid
        // is read; that exception is caught and gives false.
        DirectoryEntry directoryEntry = new DirectoryEntry(ADSPath);

        if (FLibValidation.IsString(directoryEntry.NativeGuid)) {
          exists = true;
        } else {
          exists = false;
        }

        m_flibProvider.Logging.LogInfo(currentMethod, new[] { ADSPath }, exists);
        return exists;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return false;
      }
    }

    /// <summary>The get current ADS path.</summary>
    /// <returns>The <see cref="string" />.</returns>
    public string GetCurrentADSPath() {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        string dnsHostName =
            new DirectoryEntry("LDAP://rootDSE").Invoke(
                    "Get",
                    new object[] { "dnsHostName" })
                .ToString();

        SearchResult searchResult =
            new DirectorySearcher(new DirectoryEntry("LDAP://" + dnsHostName)) {
              Filter =
                                                    "(&(objectCategory=computer)(objectClass=computer)(cn=" +
                                                    Environment.MachineName + "))",
              SearchScope = SearchScope.Subtree
            }.FindOne();

        // If no computer object matches, searchResult is null and this line throws; the caller then
        // receives an empty string.
        m_flibProvider.Logging.LogInfo(currentMethod, new[] { "" }, searchResult.Path);
        return searchResult.Path;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return string.Empty;
      }
    }

    /// <summary>The get LDAP path.</summary>
    /// <param name="LDAPName">The LDAP name.</param>
    /// <param name="FLibLDAPType">The Func Lib LDAP type.</param>
    /// <returns>The <see cref="string" />.</returns>
    public string GetLDAPPath(string LDAPName, FLibLDAPTypes FLibLDAPType) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        var ldapPath = string.Empty;
        // The parameterless searcher uses the default search root rather than the dnsHostName
        // entry that the other lookups bind to.
        var directorySearcher = new DirectorySearcher();
        switch (FLibLDAPType) {
          case FLibLDAPTypes.Group:
            directorySearcher.Filter = "(&(objectCategory=group)(objectClass=group)(cn=" + EscapeLdapFilterValue(LDAPName) + "))";
            break;
          case FLibLDAPTypes.User:
            directorySearcher.Filter = "(&(objectCategory=person)(objectClass=user)(cn=" + EscapeLdapFilterValue(LDAPName) + "))";
            break;
          case FLibLDAPTypes.Computer:
            directorySearcher.Filter = "(&(objectCategory=computer)(objectClass=computer)(cn=" + EscapeLdapFilterValue(LDAPName) + "))";
            break;
          default:
            // An unrecognized type returns an empty string before any search runs and without
            // logging.
            return string.Empty;
        }

        directorySearcher.SearchScope = SearchScope.Subtree;
        var searchResult = directorySearcher.FindOne();
        if (searchResult != null) {
          ldapPath = searchResult.Path;
        }

        // A hit logs and returns the full LDAP path; a miss logs false and returns an empty
        // string.
        if (searchResult != null) {
          m_flibProvider.Logging.LogInfo(currentMethod, new[] { LDAPName, FLibLDAPType.ToString() }, searchResult.Path);
        } else {
          m_flibProvider.Logging.LogInfo(currentMethod, new[] { LDAPName, FLibLDAPType.ToString() }, false);
        }

        return ldapPath;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return string.Empty;
      }
    }

    /// <summary>
    /// Get the NT4 Domain Name from ADSI
    /// </summary>
    /// <returns>The <see cref="string"/></returns>
    public string GetNT4DomainName() {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        var domain = string.Empty;
        var rootDse = new DirectoryEntry("LDAP://rootDSE");
        // This overload binds to the domain controller's host name and returns the first DC=
        // component of that entry's distinguishedName in upper case, as the overload below does.
        // For DC=CORP,DC=LOCAL the result is "CORP".
        var dnsHostName = rootDse.Invoke("Get", "dnsHostName").ToString();
        var entry = new DirectoryEntry("LDAP://" + dnsHostName);
        // The text is upper-cased before Replace, so a lower-case "dc=" prefix is removed as well.
        domain = entry.Invoke("Get", "distinguishedName").ToString().ToUpper().Split(',')[0].Replace("DC=", null).Trim();

        m_flibProvider.Logging.LogInfo(currentMethod, new[] { "" }, domain);
        return domain;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the Domainname of the provided computer that is stored in ADS
    /// </summary>
    /// <param name="ComputerName">The Computername</param>
    /// <returns>The Domainname in which the provided computer resides</returns>
    public string GetNT4DomainName(string ComputerName) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        // If the computer is not found, the empty DN splits into one empty part, the loop finds
        // nothing and the result is an empty string.
        var dnParts = this
            .GetDistinguishedName(ComputerName, FLibLDAPTypes.Computer)
            .Split(',');
        var domain = string.Empty;

        for (var i = 0; i < dnParts.Length; i++) {
          // The first DC= component wins: CN=PC01,OU=Computers,DC=corp,DC=local gives "CORP".
          if (dnParts[i].ToUpper().StartsWith("DC=")) {
            domain = dnParts[i].ToUpper().Replace("DC=", null).Trim();
            break;
          }
        }

        m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, domain);
        return domain;
      } catch (Exception ex) {
        m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
        return string.Empty;
      }
    }

    /// <summary>The get OU path.</summary>
    /// <param name="FLibOUType">The Func Lib OU type.</param>
    /// <returns>The <see cref="string" />.</returns>
    public string GetOUPath(FLibOUTypes FLibOUType) {
      // Passing an empty CN selects the branches that place the OU directly above the domain part.
      return this.GetOUPath(string.Empty, FLibOUType);
    }

    /// <summary>The get OU path.</summary>
    /// <param name="CN">The common name.</param>
    /// <param name="FLibOUType">The Func Lib OU type.</param>
    /// <returns>The <see cref="string" />.</returns>
    public string GetOUPath(string CN, FLibOUTypes FLibOUType) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        var currentADSPath = this.GetCurrentADSPath();
        var ouPath = string.Empty;
        var pathParts = currentADSPath.Split(',');
        for (var index = 2; index < pathParts.Length; ++index) {
          ouPath += pathParts[index];
          if (index < pathParts.Length - 1)
            ouPath += ",";
        }

        switch (FLibOUType) {
          case FLibOUTypes.Groups:
            if (CN.Trim().Length > 0)
              ouPath = "LDAP://OU=Groups," + CN + ", " + ouPath;
            else
              ouPath = "LDAP://OU=Groups," + ouPath;
            break;
          case FLibOUTypes.GroupsAdministrative:
            if (CN.Trim().Length > 0)
              ouPath = "LDAP://OU=GroupsAdministrative," + CN + "," + ouPath;
            else
              ouPath = "LDAP://OU=GroupsAdministrative," + ouPath;
            break;
          case FLibOUTypes.Users:
            if (CN.Trim().Length > 0)
              ouPath = "LDAP://OU=Users," + CN + "," + ouPath;
            else
              ouPath = "LDAP://OU=Users," + ouPath;
            break;
          case FLibOUTypes.UsersAdministrative:
            if (CN.Trim().Length > 0)
              ouPath = "LDAP://OU=UsersAdministrative," + CN + "," + ouPath;
            else
              ouPath = "LDAP://OU=UsersAdministrative," + ouPath;
            break;
        }

        this.m_flibProvider.Logging.LogInfo(currentMethod, new[] { CN, FLibOUType.ToString() }, ouPath);

        return ouPath;
      } catch (Exception ex) {
        this.m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);

        return string.Empty;
      }
    }

    public string GetSIDByDomainUserName(string UserName) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        // A null or blank name returns an empty string without searching or logging.
        if (UserName == null || UserName.Trim().Length == 0) {
          return string.Empty;
        }

        var dnsHostName =
            new DirectoryEntry("LDAP://rootDSE").Invoke(
                    "Get",
                    "dnsHostName")
                .ToString();
        // The account is found by sAMAccountName, and its objectSID bytes are read as a
        // SecurityIdentifier from offset 0; Value is the S-1-... string form. No match makes
        // FindOne return null, so the chain throws and an empty string is returned.
        var sid =
            new SecurityIdentifier((byte[])(new DirectorySearcher(
                                               new DirectoryEntry(
                                                   "LDAP://" +
                                                   dnsHostName)) {
                                                 Filter =
                                                         "(SAMAccountName=" +
                                                         EscapeLdapFilterValue(UserName) + ")",
                                                 SearchScope =
                                                         SearchScope
                                                             .Subtree
                                               }.FindOne()
                    .GetDirectoryEntry()
                    .Properties["objectSID"]
                    .Value), 0);

        this.m_flibProvider.Logging.LogInfo(currentMethod, new[] { UserName }, sid.Value);

        return sid.Value;
      } catch (Exception ex) {
        this.m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);

        return string.Empty;
      }
    }

    /// <summary>The get distinguished name.</summary>
    /// <param name="LDAPName">The LDAP name.</param>
    /// <param name="FLibLDAPType">The Func Lib LDAP type.</param>
    /// <returns>The <see cref="string" />.</returns>
    public string GetDistinguishedName(string LDAPName, FLibLDAPTypes FLibLDAPType) {
      RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
      try {
        var distinguishedName = string.Empty;
        var ldapPath = this.GetLDAPPath(LDAPName, FLibLDAPType);

        if (ldapPath.Trim().Length > 0) {
          // The distinguished name is the path without LDAP:// and without a server/ part.
          distinguishedName = ldapPath.Substring("LDAP://".Length);
          distinguishedName = distinguishedName.Substring(distinguishedName.IndexOf('/') + 1).Trim();
        }

        this.m_flibProvider.Logging.LogInfo(currentMethod, new[] { LDAPName, FLibLDAPType.ToString() }, distinguishedName);

        return distinguishedName;
      } catch (Exception ex) {
        this.m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);

        return string.Empty;
      }
    }

    /// <summary>
    ///   Gets the NetBios Domain Name
    /// </summary>
    /// <param name="domain">The Domain, <see cref="Domain" /> can be determined by <see cref="Domain.GetCurrentDomain" /></param>
    /// <returns>The NetBios representation of the domain, if not found null.</returns>
    [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter",
        Justification = "Works as so, and it is therefore mandatory liekly")]
    public string GetNetbiosDomainName(Domain domain) {
      // No try/catch and no logging: directory errors and a null domain reach the caller as
      // exceptions.
      var rootDse = new DirectoryEntry("LDAP://RootDSE");
      // The configuration naming context holds the crossRef objects that link each domain's naming
      // context to its NetBIOS name.
      var configurationEntry =
          new DirectoryEntry(
              "LDAP://" + rootDse.Properties["configurationNamingContext"].Value?.ToString());
      var domainEntry = domain.GetDirectoryEntry();
      var filter =
          "(&(objectClass=crossRef)(nCName=" + domainEntry.Path.Replace("LDAP://", string.Empty)
              .Replace(domain.Name + "/", string.Empty) + "))";

      var results = new DirectorySearcher(configurationEntry) {
        Filter = filter,
        SearchScope = SearchScope.Subtree,
        PropertiesToLoad = { "nETBIOSName" }
      }.FindAll();

      // Only nETBIOSName is loaded, and the first match's value is returned; null is returned when
      // nothing matches.
      return results.Count == 0 ? null : results[0].Properties["nETBIOSName"][0].ToString();
    }
  }
}
