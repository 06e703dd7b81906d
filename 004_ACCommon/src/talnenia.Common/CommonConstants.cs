namespace talnenia.Common
{
    /// <summary>
    /// Names shared by the programs of the suite: mutexes, events, pipes, modes and product names.
    /// </summary>
    public static class CommonConstants
    {
        public static string CompanyName = "Cyvavo";
        public static string SystemMechanic = "SystemMechanic";
        public static string PrivacyGuardian = "PrivacyGuardian";
        public static string MalwareKiller = "MalwareKiller";
        public static string SystemShield = "SystemShield";
        public static string P360ActivePanel = "P360ActivePanel";

        public static string ApplicationGuid = "{6B79DA8B-3832-4591-A523-F958682D26EB}-SystemMechanic";
        public static string ActiveBridgeApplicationGuid = "{F6EC5BC3-D8EC-45E3-8218-BB63E9B36D6C}-ActiveBridge";
        public static string SSTrayAppGuid = "{0C4A2F2E-4A4B-4C6B-9E47-5D0A1B7E2C11}-SSTray";
        public static string SystemShieldGuid = "{5A3C9D6E-7B21-4F0E-8C5D-2E6F1A9B4D37}";
        public static string ActiveBridgeApplicationName = "ActiveBridge";

        // ActiveBridge command line: "<AppExecutableName> <executable> [mode]"
        public static string AppExecutableName = "-app";
        public static string ActiveSyncMode = "-activesync";
        public static string ActiveMessengerMode = "-activemessenger";
        public static string ActiveBrigdeFullAboutMode = "-fullabout";
        public static string IsFree = "-isfree";

        public static string GLOBAL_ActiveBridgeLicensingEvent = "Global\\ActiveBridgeLicensingEvent";
        public static string GLOBAL_ActivePanelRefreshEvent = "Global\\ActivePanelRefreshEvent";
        public static string GLOBAL_UpdateStartedEvent = "Global\\UpdateStartedEvent";
        public static string GLOBAL_SystemShieldInstalledEvent = "Global\\SystemShieldInstalledEvent";
        public static string GLOBAL_SystemShieldUninstalledEvent = "Global\\SystemShieldUninstalledEvent";
        public static string MessagingNamedPipe = "SystemMechanicMessagingPipe";

        public static string TaskRoot = "\\" + CompanyName + "\\";
        public static string UninstallRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        public static string BP_CHROME_LOCATION = @"Google\Chrome\User Data\Default\Extensions\fogglclbbbcapemfbnfmhjhmcgjljoml";
        public static string BP_FF_LOCATION = @"Mozilla\Firefox\Profiles";
        public static string BP_FF_PLUGIN_NAME = "byepass@vendor.example.xpi";

        // Codes returned by CommonUtil.IsEmailAddressValid (0 = valid).
        public static int EmailValidationFailed = 11;
        public static int EmailMismatchErrorCode = 12;
    }

    /// <summary>
    /// Process exit codes of the programs.
    /// </summary>
    public static class ExitCode
    {
        public const int Normal = 0;
        public const int LicenseFailure = 1;
        public const int OfflineTrialExpired = 2;
        public const int ServiceExpired = 3;
    }

    /// <summary>
    /// License state of a product, as sent by the entitlement server. 0 is no state (feature missing).
    /// </summary>
    public enum LicenseState
    {
        MissingOrDamaged = 0,
        Normal,
        Trial,
        TrialHasPast,
        Expired,
        Expiring,
        Keyless,
        ActivePaid,
        ExpiredPaid
    }

    public enum WebBrowsers
    {
        All,
        Unknown,
        Default,
        ByePassBrowser,
        Chrome,
        FireFox,
        Firefox = FireFox,
        Opera,
        Safari,
        MicrosoftEdge,
        Edge = MicrosoftEdge,
        IExplore,
        IExplorer = IExplore,
        IE = IExplore,
        NotSupported
    }

    public class ApplicationInfo
    {
        public string ExecutableName { get; set; }
        public string ApplicationDisplayName { get; set; }
        public System.Guid ApplicationId { get; set; }
        public string AppFolderName { get; set; }
        public string TalneniaRegistryPath { get; set; }
        public string UninstallRegPath { get; set; }
        public string Version { get; set; }
        public bool IsSDKRequired { get; set; }
        public string ECommId { get; set; }
        public string ProductId { get; set; }
    }
}
