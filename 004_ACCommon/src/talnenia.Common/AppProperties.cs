namespace talnenia.Common
{
    using System;
    using System.IO;

    /// <summary>
    /// Properties of the running application (set from ApplicationConstants.ApplicationIdList) and its folders.
    /// </summary>
    public class AppProperties
    {
        private static readonly Lazy<AppProperties> instance = new Lazy<AppProperties>(() => new AppProperties());
        private ApplicationInfo m_applicationInfo;

        private AppProperties()
        {
            SetApplicationInfo(TalneniaFolderPaths.SystemMechanicExecutableName);
        }

        public static AppProperties Instance => instance.Value;

        public static string ApplicationName => Instance.ApplicationDisplayName;

        /// <summary>
        /// Selects the application whose executable is given; unknown names keep the current one.
        /// </summary>
        public void SetApplicationInfo(string executableName)
        {
            ApplicationInfo info;
            if (!string.IsNullOrEmpty(executableName) && ApplicationConstants.ApplicationIdList.TryGetValue(executableName.ToLower(), out info))
            {
                m_applicationInfo = info;
            }
        }

        public string ExecutableName => m_applicationInfo.ExecutableName;
        public Guid ApplicationId => m_applicationInfo.ApplicationId;
        public string ApplicationDisplayName => m_applicationInfo.ApplicationDisplayName;
        public string UninstallRegPath => m_applicationInfo.UninstallRegPath;

        public string AppDataFolder => TalneniaFolderPaths.AppDataFolder;
        public string LogsFolder => Path.Combine(AppDataFolder, "Logs");
        public string SmartUpdaterLogFile => Path.Combine(LogsFolder, "SmartUpdater.log");
        public string DSLinuxISOFile => Path.Combine(AppDataFolder, "dsUSB.ima");

        public string ActiveCoreFilesFolder => TalneniaFolderPaths.ActiveCoreLocation;
        public string SmartUpdaterFolder => Path.Combine(ActiveCoreFilesFolder, "SmartUpdater");
        public string ActiveBridgeExecutable => Path.Combine(ActiveCoreFilesFolder, TalneniaFolderPaths.ActiveCommExecutableName);
        public string ActiveSyncExecutable => Path.Combine(ActiveCoreFilesFolder, TalneniaFolderPaths.ActiveSyncExecutableName);

        public string ActiveSyncScheduledTaskName => m_applicationInfo.AppFolderName + " ActiveSync";
        public string ActiveMessengerScheduledTaskName => m_applicationInfo.AppFolderName + " ActiveMessenger";
    }

    /// <summary>
    /// Command line tokens and files of the smart updater (ActiveBridge in ActiveSync mode).
    /// </summary>
    public static class SmartUpdaterConstants
    {
        public static string Uninstall = "-uninstall";
        public static string ManualCheckForUpdate = "-manualCheckForUpdate";
        public static string AppCheckForUpdate = "-appCheckForUpdate";
        public static string SchedulerCheckForUpdate = "-schedulerCheckForUpdate";
        public static string TUDs = "-tuds";
        public static string InstallPG = "-installPG";
        public static string InstallMK = "-installMK";
        public static string InstallSM = "-installSM";

        public static string PGInstallerFile = "PrivacyGuardianSetup.exe";
        public static string MKInstallerFile = "MalwareKillerSetup.exe";
        public static string SMInstallerFile = "SystemMechanicSetup.exe";
        public static string PGInstalled = "PGInstalled";
        public static string MKInstalled = "MKInstalled";
        public static string SMInstalled = "SMInstalled";

        public static string SMUninstallGUID = "{2B3C4D5E-6F70-4819-A2B3-C4D5E6F70819}";
        public static string MKUninstallGUID = "{3C4D5E6F-7081-492A-B3C4-D5E6F708192A}";
        public static string P360UninstallGUID = "{4D5E6F70-8192-4A3B-C4D5-E6F708192A3B}";

        public static string talneniaUpdaterFile = "talneniaUpdater.ecl";
        public static string talneniaUpdaterAppFile = "talneniaUpdater.exe";

        /// <summary>
        /// Milliseconds ActiveSync mode may run: its watchdog closes it then (downloads and installs included).
        /// </summary>
        public static double UpdateWaitTime = 30 * 60 * 1000;
    }

    /// <summary>
    /// Scheduled task names and the arguments the tasks pass.
    /// </summary>
    public static class TaskSchedulerConstants
    {
        public static string ManualCheckForUpdate = SmartUpdaterConstants.ManualCheckForUpdate;
        public static string AppCheckForUpdate = SmartUpdaterConstants.AppCheckForUpdate;
        public static string TUDs = SmartUpdaterConstants.TUDs;

        public static string AVDefs = "-avdefs";
        public static string SSActionExecutableName = "SSTray.exe";
        public static string AVDefsDownloadScheduledTaskName = "SystemShield AVDefs";
        public static string TUDsDownloadScheduledTaskName = "SystemMechanic TUDs";
    }
}
