using SMCommon;

namespace SM.LiveBoost
{
    /// <summary>
    /// Names of the LiveBoost views (their export names) the LiveBoost menu opens
    /// </summary>
    public static class Const
    {
        public static string _LBRealTimeStatus = SMConstants.LBRealTimeViewName;
        public static string _LBManagePowerSense = "LBManagePowerSenseView";
    }
}
