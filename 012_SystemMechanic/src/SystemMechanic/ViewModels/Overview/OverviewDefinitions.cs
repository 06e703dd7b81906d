using System;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDKModels;
using SMCommon;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// Names of the overview screens: their views (export names), the region they are shown in,
    /// and the named events the ActiveCare and self-service processes set when the dashboard must be refreshed.
    /// </summary>
    public static class Constants
    {
        public const string ANALYZE_VIEW = "AnalyzeView";
        public const string PROBLEMSCOUNTVIEW = "ProblemsView";
        public const string OVERVIEW_REGION = talnenia.Infrastructure.AppContext.MainRegion;

        public const string SAC_ProblemsFound_Event = "Global\\SAC_ProblemsFound_Event";
        public const string SAC_SilentTasks_CompletedEvent = "Global\\SAC_SilentTasks_CompletedEvent";
        public const string SAC_OfferTask_CompletedEvent = "Global\\SAC_OfferTask_CompletedEvent";
        public const string SAC_SelfUpdate_CompletedEvent = "Global\\SAC_SelfUpdate_CompletedEvent";
        public const string SAC_AccountClosure_IsDeactivated = "Global\\SAC_AccountClosure_IsDeactivated";
        public const string SAC_AccountClosure_Deactivated = "Global\\SAC_AccountClosure_Deactivated";
        public const string SAC_AccountClosure_Failed = "Global\\SAC_AccountClosure_Failed";
        public const string SAC_AccountClosure_Started = "Global\\SAC_AccountClosure_Started";
    }

    /// <summary>
    /// The profiles the stored home page analyses are read under: the dashboard's deep and quick analyses and the
    /// ActiveCare analysis.
    /// </summary>
    public static class Strings
    {
        public const string Analyze = Profile.Deep;
        public const string PrivacyName = Profile.Recommended;
        public const string ToolLog = Profile.Activecare;
    }

    public static class ToolDefinitions
    {
        public const string BASIC_SO = Profile.Recommended;
    }

    public static class ApplicationResx
    {
        public static string InternetCleaner_Browser_Chrome => talnenia.Resources.Resources.Resources.Chrome;
        public static string InternetCleaner_Browser_Firefox => talnenia.Resources.Resources.Resources.Firefox;
        public static string InternetCleaner_Browser_IE => talnenia.Resources.Resources.Resources.Internet_Explorer;
        public static string InternetCleaner_Browser_Opera => talnenia.Resources.Resources.Resources.Opera;
    }

    public enum LBDialogs
    {
        None,
        RAMJETCONFIRM,
        BCONFIRM,
        BCONFIRMFREE
    }

    public enum AutoHideToolSidebar
    {
        TOP
    }

    public enum HomePageResultState
    {
        CLEAN
    }

    /// <summary>
    /// The LiveBoost features the overview recommends, on or off as the user left them.
    /// </summary>
    public class AppMessanger : BindableBase
    {
        public bool IsPowerSenseEnabled
        {
            get { return Settings.UserData.GetProperty(false, "IsPowerSenseEnabled"); }
            set { Settings.UserData.SetProperty(value, "IsPowerSenseEnabled"); OnPropertyChanged("IsPowerSenseEnabled"); }
        }

        public bool IsAcceleWriteEnabled
        {
            get { return Settings.UserData.GetProperty(false, "IsAcceleWriteEnabled"); }
            set { Settings.UserData.SetProperty(value, "IsAcceleWriteEnabled"); OnPropertyChanged("IsAcceleWriteEnabled"); }
        }

        public bool IsOptiCoreEnabled
        {
            get { return Settings.UserData.GetProperty(false, "IsOptiCoreEnabled"); }
        }

        public bool IsRamJetEnabled
        {
            get { return Settings.UserData.GetProperty(false, "IsRamJetEnabled"); }
        }
    }

    /// <summary>
    /// The internet cleaner could not clean while browsers run: the overview's overlay lists them.
    /// </summary>
    public class ProcessInternetCleaner
    {
        public OverviewViewModel m_model;

        public bool CanShowProcessInternetCleanerDlg { get; set; }

        public void ShowProcessInternetCleanerDlg()
        {
            if (CanShowProcessInternetCleanerDlg && m_model != null)
            {
                m_model.InternetJunkCannotCleanOverlayVisibility = true;
            }
        }
    }
}
