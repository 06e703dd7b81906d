namespace talnenia.Common
{
    #region Namespaces


    #endregion Namespaces

    #region Constants
    /// <summary>
    /// Store backend constants.
    /// </summary>
    public static class BackendConstants
    {

        /// <summary>
        /// The hints toaster url.
        /// </summary>
        public static string Hints_Toaster_URL = "http://svc.vendor.example/__svc/Hints/hintsandtips.ashx";

        /// <summary>
        /// The hints toaster email tage for custom email
        /// </summary>
        public static string Email_URL = "http://svc.vendor.example/__svc/sbv/WholeHome.ashx";

        /// <summary>
        /// The bug report url.
        /// </summary>
        public static string BugReport_URL = "http://errors.vendor.example/__svc/sbv/ProductBugReport.ashx";

        /// <summary>
        /// The dslive linux iso download url.
        /// </summary>
        public static string DS_LinuxISO_URL = "http://download.vendor.example/ds/4/en/images/dsUSB.ima";

        /// <summary>
        /// Store should Upload TUD information to server
        /// </summary>
        public static string TUD_Upload_URL = "http://svc.vendor.example/__svc/sbv/TUDInsert.ashx";

        /// <summary>
        /// The install record URL.
        /// </summary>
        public static string Install_Record_URL = "http://svc.vendor.example/__svc/installer/record.aspx";

        /// <summary>
        /// The uninstall record URL.
        /// </summary>
        public static string Uninstall_Record_URL = "http://svc.vendor.example/__svc/sbv/Uninstall.ashx";

        /// <summary>
        /// The web update request endpoint URL.
        /// </summary>
        public static string WebUpdate_Request_URL = "http://svc.vendor.example/__svc/installer/getpageconfig.aspx?p={0}&b={1}&v={2}";

        /// <summary>
        /// The web update redirect URL.
        /// </summary>
        public static string WebUpdate_Redirect_URL = "http://www.vendor.example/redirect/process.aspx?pg={0}&p={1}&b={2}&locale={3}&doi=0&appver={4}&bits={5}";

        /// <summary>
        /// The TUD file URL.
        /// </summary>
        public static string TUDFile_URL = "http://download.vendor.example/sm/supertuds/TUD.cab";

        /// <summary>
        /// The TUDS ini URL.
        /// </summary>
        public static string TUDsIniURL = "http://download.vendor.example/sm/supertuds/TUD.ini";

        /// <summary>
        /// Gets the AV defs ini URL.
        /// </summary>
        public static string AVDefsURL = "http://download.vendor.example/ss/v2c/control/ssdefs.ini";

        /// <summary>
        /// Gets the AV engine url.
        /// </summary>
        public static string AVEngineURL = "http://download.vendor.example/ss/v2c/engine/";

        /// <summary>
        /// The PG installer setup URL.
        /// </summary>
        public static string PGInstallerSetup_URL = "";

        /// <summary>
        /// The telemetry upload URL and the version of its format.
        /// </summary>
        public static string Telemetry_URL = "http://svc.vendor.example/__svc/sbv/Telemetry.ashx";
        /// <summary>
        /// A string field rather than a number. Like every member of this class it is static and
        /// not readonly, so any code can reassign it at runtime, and all later readers see the new
        /// value.
        /// </summary>
        public static string TelemetryProtocolVersion = "1";

    }
    #endregion Constants
}
