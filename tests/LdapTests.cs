/*
 * Drives FLibLDAP and FLibComputer against a directory for domain funclib.test, with OUs under
 * Site. The first test creates accounts and groups, joins them, reads back raw attributes and
 * deletes. The second resolves OU paths, LDAP paths and distinguished names by object type, and
 * expects this machine as a computer under OU=Computers. The third reads NetBIOS domain names,
 * SIDs and DNS host names.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    // Off Windows these run on the Active Directory stand-in in stubs/Windows (domain funclib.test).
    public class LdapTests
    {
        /// <summary>
        /// Upper-cased because the computer's CN in the paths below is upper case.
        /// </summary>
        private static readonly string Machine = Environment.MachineName.ToUpperInvariant();
        private const string Site = "OU=Site,DC=funclib,DC=test";

        [Fact]
        public void AccountsAndGroupsAreCreatedJoinedAndDeleted()
        {
            var ldap = new FLibLDAP(TestProvider.Create());
            Assert.True(ldap.CreateAccount("jdoe", "Secret#1", "John Doe", FLibOUTypes.Users));
            Assert.True(ldap.CreateGroup(FLibLDAPGroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP, "Admins", "Global", FLibOUTypes.Groups));
            Assert.True(ldap.CreateGroup(FLibLDAPGroupTypes.ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP, "Printers", "Local", FLibOUTypes.GroupsAdministrative));
            // 7 is none of the named group types, so nothing is created.
            Assert.False(ldap.CreateGroup((FLibLDAPGroupTypes)7, "Other", "Unknown", FLibOUTypes.Groups));
            Assert.True(ldap.AddUserToGroup("jdoe", "Admins"));
            Assert.False(ldap.AddUserToGroup("nobody", "Admins"));
            // As in AD, an existing member or account is not added again.
            Assert.False(ldap.AddUserToGroup("jdoe", "Admins"));
            Assert.False(ldap.CreateAccount("jdoe", "Secret#1", "Again", FLibOUTypes.Users));

            var user = new System.DirectoryServices.DirectoryEntry("LDAP://CN=jdoe,OU=Users," + Site);
            // 0x222 with ACCOUNTDISABLE, PASSWD_CANT_CHANGE and DONT_EXPIRE_PASSWORD toggled.
            Assert.Equal(0x10260, user.Properties["userAccountControl"].Value);
            Assert.NotNull(user.Properties["pwdLastSet"].Value);
            var admins = new System.DirectoryServices.DirectoryEntry("LDAP://CN=Admins,OU=Groups," + Site);
            // member holds the user's full distinguished name.
            Assert.Equal("CN=jdoe,OU=Users," + Site, admins.Properties["member"].Value);
            // groupType is a signed 32-bit integer: 0x80000002 and 0x80000004.
            Assert.Equal(-2147483646, admins.Properties["groupType"].Value);
            // The top bit makes the stored int negative: -2147483648 + 4 = -2147483644.
            Assert.Equal(-2147483644, new System.DirectoryServices.DirectoryEntry("LDAP://CN=Printers,OU=GroupsAdministrative," + Site).Properties["groupType"].Value);

            Assert.True(ldap.DeleteObject(FLibOUTypes.Users, "jdoe"));
            Assert.False(ldap.Exists("LDAP://CN=jdoe,OU=Users," + Site));
            // Deleting the user also empties the group's member list.
            Assert.Null(new System.DirectoryServices.DirectoryEntry("LDAP://CN=Admins,OU=Groups," + Site).Properties["member"].Value);
            // Deleting an account that is already gone still reports true.
            Assert.True(ldap.DeleteObject(FLibOUTypes.Users, "jdoe"));
            // 9 is no known OU type, so creation fails.
            Assert.False(ldap.CreateAccount("x", "y", "z", (FLibOUTypes)9));
        }

        [Fact]
        public void PathsAndNamesAreFoundForUsersGroupsAndComputers()
        {
            var ldap = new FLibLDAP(TestProvider.Create());
            Assert.True(ldap.CreateAccount("asmith", "Secret#1", "Ann Smith", FLibOUTypes.UsersAdministrative));
            Assert.True(ldap.CreateGroup(FLibLDAPGroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP, "Readers", "Global", FLibOUTypes.Groups));

            // Only this path names the domain controller; the OU paths below carry no server.
            Assert.Equal("LDAP://dc01.funclib.test/CN=" + Machine + ",OU=Computers," + Site, ldap.GetCurrentADSPath());
            Assert.Equal("LDAP://OU=Users," + Site, ldap.GetOUPath(FLibOUTypes.Users));
            Assert.Equal("LDAP://OU=Groups,OU=Sub, " + Site, ldap.GetOUPath("OU=Sub", FLibOUTypes.Groups));
            Assert.True(ldap.Exists(ldap.GetOUPath(FLibOUTypes.GroupsAdministrative)));
            Assert.False(ldap.Exists("LDAP://OU=Nowhere," + Site));
            // ComputerExists is static and needs no provider.
            Assert.True(FLibLDAP.ComputerExists(Machine));
            Assert.False(FLibLDAP.ComputerExists("NOPC"));

            Assert.Equal("LDAP://CN=asmith,OU=UsersAdministrative," + Site, ldap.GetLDAPPath("asmith", FLibLDAPTypes.User));
            Assert.Equal("CN=asmith,OU=UsersAdministrative," + Site, ldap.GetDistinguishedName("asmith", FLibLDAPTypes.User));
            Assert.Equal("CN=Readers,OU=Groups," + Site, ldap.GetDistinguishedName("Readers", FLibLDAPTypes.Group));
            Assert.Equal("CN=" + Machine + ",OU=Computers," + Site, ldap.GetDistinguishedName(Machine, FLibLDAPTypes.Computer));
            // Readers is a group, so looking it up as a user finds nothing.
            Assert.Equal(string.Empty, ldap.GetLDAPPath("Readers", FLibLDAPTypes.User));
            Assert.Equal(string.Empty, ldap.GetDistinguishedName("nobody", FLibLDAPTypes.User));
            // 5 is no known object type, so the result is empty.
            Assert.Equal(string.Empty, ldap.GetLDAPPath("asmith", (FLibLDAPTypes)5));
        }

        [Fact]
        public void DomainNamesAndSidsAreRead()
        {
            var ldap = new FLibLDAP(TestProvider.Create());
            Assert.Equal("FUNCLIB", ldap.GetNT4DomainName());
            Assert.Equal("FUNCLIB", ldap.GetNT4DomainName(Machine));
            // A name with no computer object gives an empty domain name.
            Assert.Equal(string.Empty, ldap.GetNT4DomainName("NOPC"));
            Assert.Equal("FUNCLIB", ldap.GetNetbiosDomainName(Domain.GetCurrentDomain()));

            Assert.True(ldap.CreateAccount("sidtest", "Secret#1", "Sid", FLibOUTypes.Users));
            string sid = ldap.GetSIDByDomainUserName("sidtest");
            // The account's SID is the domain prefix plus a relative id, and that id differs
            // between accounts, as the next check shows.
            Assert.StartsWith("S-1-5-21-1004336348-1177238915-682003330-", sid);
            Assert.True(ldap.CreateAccount("sidtest2", "Secret#1", "Sid", FLibOUTypes.Users));
            Assert.NotEqual(sid, ldap.GetSIDByDomainUserName("sidtest2"));
            Assert.Equal(string.Empty, ldap.GetSIDByDomainUserName("nobody"));
            // Whitespace as a name yields empty instead of matching anything.
            Assert.Equal(string.Empty, ldap.GetSIDByDomainUserName(" "));

            var computer = new FLibComputer(TestProvider.Create());
            // The short name may be given in lower case; the result is the lower-case host
            // followed by the domain.
            Assert.Equal(Environment.MachineName.ToLowerInvariant() + ".funclib.test", computer.GetDNSHostNameFromActiveDirectory(Machine.ToLowerInvariant()));
            // A wildcard or an empty name gives an empty result.
            Assert.Equal(string.Empty, computer.GetDNSHostNameFromActiveDirectory("NO*PC"));
            Assert.Equal(string.Empty, computer.GetDNSHostNameFromActiveDirectory(""));
        }
    }
}
