using System.Collections.Generic;

namespace talnenia.Common
{
    /// <summary>
    /// String table of the user settings: the keys of the UserData properties (each the property's name),
    /// by their offset in the original table.
    /// </summary>
    internal sealed class LC
    {
        public static readonly LC Instance = new LC();

        private static readonly Dictionary<int, string> m_strings = new Dictionary<int, string>
        {
            { 956, "LastAnalyzedTime" },
            { 992, "HideToolExpiryDate" },
            { 1032, "CreditHideToolExpiryDate" },
            { 1084, "Global\\SMSettings" },
            { 1122, "IsOnDemandBoost" },
            { 1156, "IsPCCleanupRegistry" },
            { 1198, "IsPCCleanupInternet" },
            { 1240, "IsPCCleanupWindows" },
            { 1280, "IsOptimizeStartup" },
            { 1318, "IsOptimizeSystemDrive" },
            { 1364, "ShowProgressACRepairs" },
            { 1410, "ShowProgressACAnalysis" },
            { 1458, "DontRunBetweenCheckbox" },
            { 1506, "IsShowFreeTrialProductBarChecked" },
            { 1574, "DontRunEndIdx" },
            { 1604, "DontRunStartIdx" },
            { 1638, "TimeFrameFrequencyIndex" },
            { 1688, "ACLastTimeRunTicks" },
            { 1728, "DontRunOnBatteryCheckBox" },
            { 1780, "WakeACCheckbox" },
            { 1812, "PromptBeforeRepair" },
            { 1852, "DisplaySummaryAfterRepair" },
            { 1906, "SaveUndoRegisrtyTool" },
            { 1950, "SaveUndoNetBoosterTool" },
            { 1998, "SaveUndoSecurityTool" },
            { 2042, "ShowHintsAndTips" },
            { 2078, "DisplayDesktopMessages" },
            { 2126, "InternetFilesDelete" },
            { 2168, "InternetFilesIncinerate" },
            { 2218, "AutoExcludeRegistry" },
            { 2260, "InternetJunkCannotCleanOverlayDontPromptAgain" },
            { 2354, "RestoreDontPromptAgainChecked" },
            { 2416, "DeleteDontPromptAgainChecked" },
            { 2476, "ShowInstallSystemShieldDialog" },
            { 2538, "DSFinalConfirmationOverlayDontPromptAgainChecked" },
            { 2638, "SMAVMonitor" },
            { 2664, "SMFirewallMonitor" },
            { 2702, "TUDsDownloadDate" },
            { 2738, "ToasterDisplayDate" },
            { 2778, "ProxyPassword" },
            { 2808, "AutoDetectProxyIsChecked" },
            { 2860, "DontUseProxyIsChecked" },
            { 2906, "UseSpecificProxyIsChecked" },
            { 2960, "ProxyRequiresAuthenticationChecked" },
            { 3032, "ProxyServerTxt" },
            { 3064, "ProxyPortTxt" },
            { 3092, "ProxyUserNameTxt" },
            { 3128, "ProxyPasswordTxt" },
            { 3176, "SelectedTheme" },
            { 3264, "SSUseArtificialIntelligenceIsChecked" },
            { 3340, "SSDisplayMessageInfectionFoundIsChecked" },
            { 3422, "SSStartSSAtStartupIsChecked" },
            { 3480, "SSShowStatusIconInTrayIsChecked" },
            { 3546, "SSShowProgrsssDuringAVUpdatesIsChecked" },
            { 3626, "SSAutoDownloadDefs" },
            { 3666, "SSFirstActionComboBoxIdx" },
            { 3718, "SSSecondActionComboBoxIdx" },
            { 3772, "SSThirdActionComboBoxIdx" },
            { 3824, "SSCheckForUpdatesIdx" },
            { 3868, "SSSelectedDrivesList" },
            { 3912, "SSFullScanDateTime" },
            { 3952, "MKAutoUploadChecked" },
            { 3994, "PGFilterAutostart" },
            { 4032, "PGNotificationsEnabled" },
            { 4080, "PGNotificationsIndx" },
            { 4122, "WindowsNotificationCenterAlerts" },
        };

        public string this[int offset] => m_strings[offset];
    }
}
