using SMCommon;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Modules named by the view contexts of the main control (MainUserControlViewModel); AppContext shows the view
    /// their event names.
    /// </summary>
    public static class Constants
    {
        public static string SystemMechanicModule = "SystemMechanicModule";
        public static string SupportModule = "SupportModule";
    }

    /// <summary>
    /// Views the main control opens for the pipe messages of SSTray and the defs program.
    /// </summary>
    public static class ViewName
    {
        public static string SystemShield = SMConstants.AntiMalwareProViewName;
        public static string AntiMalwareReport = SMConstants.AntiMalwareReportViewName;
        public static string Tools = SMConstants.PrivacyGuardianDashboardViewName;
        public static string Support = SMConstants.MalwareKillerViewName;
    }
}
