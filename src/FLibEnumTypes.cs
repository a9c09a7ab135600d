/*
 * Declares FuncLib's option sets and code lists as enums. Several members carry a
 * System.ComponentModel Description text: either a readable licence message or the exact wording a
 * service call expects. The member names of the service enums are the texts that Win32_Service
 * reports.
 */
using System.ComponentModel;

namespace FuncLib
{
    public enum FLibErrorLevels { Information, Warning, Error }

    public enum FLibLoggingLevels { None, Errors, ErrorsAndWarnings, Full }

    /// <summary>
    /// InsertBefore is the first member and so has the value 0, which makes a default FLibXMLModes
    /// mean insert before, not append.
    /// </summary>
    public enum FLibXMLModes { InsertBefore, Append, InsertAfter }

    public enum FLibLicenseErrorCodes
    {
        /// <summary>
        /// None has no Description, so code that reads the descriptions by reflection finds no text
        /// for it.
        /// </summary>
        None,
        [Description("Unknown licence error")]
        UnknownError,
        [Description("Licence file not found")]
        LicenseNotFound,
        [Description("The licence is for another application")]
        InvalidGuid,
        [Description("The licence is for another server")]
        InvalidServer,
        [Description("The licence has expired")]
        LicenseHasExpired,
        [Description("A change of the system date was detected")]
        DateTimeChangeDetected
    }

    public enum FLibRegistryFolders { HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS }

    public enum FLibOUTypes { Groups, GroupsAdministrative, Users, UsersAdministrative }

    public enum FLibLDAPGroupTypes { ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP, ADS_GROUP_TYPE_GLOBAL_GROUP }

    public enum FLibLDAPTypes { Group, User, Computer }

    // The names are the State texts of Win32_Service.
    public enum FLibServiceStates
    {
        /// <summary>
        /// UNDEFINED is not one of Win32_Service's State texts. Being first, it is the enum's
        /// default value 0.
        /// </summary>
        UNDEFINED,
        Stopped,
        [Description("Start Pending")]
        StartPending,
        [Description("Stop Pending")]
        StopPending,
        Running,
        Paused
    }

    // The names are the StartMode texts of Win32_Service, the descriptions what its
    // ChangeStartMode method takes ("On Demand" is passed as "Manual").
    public enum FLibServiceStartModes
    {
        /// <summary>
        /// As in FLibServiceStates, UNDEFINED is the default value 0 and matches no StartMode text.
        /// </summary>
        UNDEFINED,
        [Description("Automatic")]
        Auto,
        [Description("On Demand")]
        Manual,
        Disabled
    }

    // The names are the Win32_Service method names.
    public enum FLibServiceActions { StartService, StopService, PauseService, ResumeService, ChangeStartMode }

    public enum ShutdownTypes { Shutdown, Restart, Logoff }

    public enum FLibWinRMProtocols { http, https }
}
