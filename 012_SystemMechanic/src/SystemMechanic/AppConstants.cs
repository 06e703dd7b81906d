namespace talnenia.Common
{
	/// <summary>
	/// Constants of the System Mechanic program: its launch modes (first command line argument, "selected" as the
	/// second one keeps the whole program open on that screen) and the text shown in place of a saved password.
	/// </summary>
	public static class AppConstants
	{
		public static string DefaultPassword = "********";

		public static class LaunchModes
		{
			public static string ActiveCare = "activecare";
			public static string LAUNCH_MODE_DASHBOARD = "dashboard";
			public static string LAUNCH_MODE_CLEAN_MEMORY = "cleanmemory";
			public static string LAUNCH_MODE_FIX_PC_PROBLEMS = "fixpcproblems";
			public static string LAUNCH_MODE_PROTECT_PC = "protectpc";
			public static string LAUNCH_MODE_SAVE_DISK_SPACE = "savediskspace";
			public static string LAUNCH_MODE_MAKE_INTERNET_FASTER = "makeinternetfaster";
			public static string LAUNCH_MODE_TUNE_UP_AND_IMPROVE = "tuneupandimprove";

			/// <summary>ActiveCare restarts the program on the Protect PC screen</summary>
			public static string PROTECT_PC_ARGS = LAUNCH_MODE_PROTECT_PC + " selected";
		}
	}
}
