using System.IO;
using talnenia.Common;

namespace SMCommon
{
    /// <summary>
    /// Names shared by System Mechanic, SSTray and the SystemShield defs program: files, arguments,
    /// pipe messages and the view names the shell navigates to (the views' export names).
    /// </summary>
    public static class SMConstants
    {
        #region Files and arguments

        public static string AppLocation = TalneniaFolderPaths.AppLocation;
        public static string FileName = "talneniaResources.resources.dll";
        public static string SSTrayAppProcessName = "SSTray";
        public static string SystemShieldDefsExecutableName = "SystemShieldDefs.exe";
        public static string InstallAVEngine = "-installengine";
        public static string UnInstallAVEngine = "-uninstallengine";
        public static string TalneniaToolServiceExe = Path.Combine(AppLocation, "talneniaToolService.exe");
        public static string TalneniaToolServiceArgs = "-embedding";

        #endregion

        #region Pipe messages

        public const string AVDefsMessage = "AVDefsUpdated";
        public const string AVDefsFailedMessage = "AVDefsFailed";
        public const string AVInstalled = "AVInstalled";
        public const string AVInstallFailed = "AVInstallFailed";
        public const string AVDisplaySS = "AVDisplaySS";
        public const string AVDisplaySSScan = "AVDisplaySSScan";
        public const string AVDisplaySSSettings = "AVDisplaySSSettings";
        public const string AVDisplayPG = "AVDisplayPG";
        public const string AVDisplayMK = "AVDisplayMK";

        #endregion

        #region Views

        public static string SMDashboardViewName = "SMDashboardView";
        public static string SMOptionsViewName = "SMOptionsControl";
        public static string ActiveCareViewName = "AutomatedTasksView";
        public static string SafetyNetViewName = "SafetyNetControl";
        public static string MemoryMechanicViewName = "MemoryMechanicView";
        public static string LBRealTimeViewName = "LBRealTimeView";
        public static string ProgramAcceleratorViewName = "ProgramAcceleratorView";
        public static string StartupOptimizerViewName = "StartupOptimizerView";
        public static string PrivacyShieldViewName = "PrivacyShieldView";
        public static string PrivacyGuardianDashboardViewName = "PrivacyGuardianDashboardView";
        public static string DriveScrubberWipeWizardViewName = "DriveScrubberWipeWizardControl";
        public static string SearchRecoverViewName = "SearchAndRecoverWizardControl";
        public static string AntiMalwareProViewName = "AntiMalwareProView";
        public static string AntiMalwareReportViewName = "AntiMalwareReportView";
        public static string NavToViewName = AntiMalwareProViewName;
        public static string MalwareKillerViewName = "MalwareKillerView";
        public static string MalwareKillerScanViewName = "MalwareKillerScanView";
        public static string ByePassViewName = "ByePassView";

        public static string AntiMalwareProContent = "System Shield";
        public static string MKScanDetailContent = "Malware Killer";
        public static string PrivacyGuardianDashboardContent = "Privacy Guardian";
        public static string DriveScrubberContent = "DriveScrubber";
        public static string SearchRecoverContent = "Search and Recover";

        #endregion
    }
}
