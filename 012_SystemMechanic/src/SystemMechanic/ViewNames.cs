using SMCommon;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Export names of views the screens navigate to.
    /// </summary>
    public static class ViewNames
    {
        public static string REALTIME_VIEW = SMConstants.LBRealTimeViewName;
        public static string OptionsPage = SMConstants.SMOptionsViewName;
    }
}
