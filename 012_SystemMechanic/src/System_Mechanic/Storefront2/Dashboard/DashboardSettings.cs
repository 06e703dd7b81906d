namespace SystemMechanic.Dashboard
{
    using System;
    using System.Runtime.CompilerServices;

    public static class DashboardSettings
    {
        static string profileName = "";
        public static string ProfileName { [MethodImpl(MethodImplOptions.NoInlining)] get { return profileName; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProfile(String value) { profileName = value; }
    }
}
