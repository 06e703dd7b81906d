namespace SM.PrivacyGuardian.ViewModels
{
    /// <summary>
    /// Values of the history rows Privacy Guardian writes to the user store.
    /// </summary>
    public static class UserDBUtil
    {
        public const string ACTION_TYPE_CLEARED = "Cleared";

        public const string HISTORY_FOR_PRIVACYGUARDIAN = "Privacy Guardian";
    }

    /// <summary>
    /// Menu categories; a history row names the one it belongs to.
    /// </summary>
    public enum MenuId
    {
        CAT_ID_RECENT_ACTIVITIES
    }
}
