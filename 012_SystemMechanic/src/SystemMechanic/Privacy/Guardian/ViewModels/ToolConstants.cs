using SMCommon;

namespace SM.PrivacyGuardian.ViewModels
{
    /// <summary>
    /// Export names of the views the Privacy Guardian screens navigate to.
    /// </summary>
    public static class ToolConstants
    {
        public static string PrivacyGuardianDashboardViewName = SMConstants.PrivacyGuardianDashboardViewName;
        public static string PrivacyGuardianBrowsersViewName = "PrivacyGuardianBrowsersView";
        public static string PrivacyGuardianTracksViewName = "PrivacyGuardianTracksView";
        public static string PrivacyGuardianPrivateSearchViewName = "PrivacyGuardianPrivateSearchView";
        public static string PrivacyGuardianReportsViewName = "PrivacyGuardianReportsView";
        public static string OptionsViewName = SMConstants.SMOptionsViewName;
    }
}
