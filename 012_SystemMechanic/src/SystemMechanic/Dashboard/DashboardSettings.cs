namespace SystemMechanic.Dashboard
{
    using System;
    using System.Runtime.CompilerServices;

    public static class DashboardSettings
    {
        public static string DeepScanProfile = talnenia.SDKModels.Profile.Deep;
        public static string QuickScanProfile = talnenia.SDKModels.Profile.Recommended;
        static string profileName = DeepScanProfile;
        public static string ProfileName { [MethodImpl(MethodImplOptions.NoInlining)] get { return profileName; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProfile(String value) { profileName = value; }
    }
}
