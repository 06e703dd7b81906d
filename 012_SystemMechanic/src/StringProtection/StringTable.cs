using System.Collections.Generic;

namespace StringProtection
{
	/// <summary>
	/// The program's protected string table. Its encrypted blob did not come with the sources: this holds the strings
	/// the callers imply, at the offsets they ask for. The offsets keep the blob's layout: an entry at offset n is a
	/// 4-byte length and that many UTF-16 characters, so the next entry follows at n + 4 + 2 * length.
	/// </summary>
	public static class StringTable
	{
		/// <summary>runs of consecutive entries: the offset of the first, then the strings</summary>
		private static readonly object[][] m_Runs =
		{
			new object[]
			{
				0,
				"-f",							// ActiveCarePreLaunch: run now, whatever the schedule
				"SOFTWARE\\",					// reboot flag key (HKLM)
				"\\SystemMechanic\\Info",
				"Reboot",						// reboot flag value
				"SystemMechanic.log",			// crash log when logging fails
				"\r\n[Exception] ",
				"Unable to verify your license",	// licence check failed: message
				"SystemMechanic",				// caption
				"-analyze",						// StartupArguments
				"-repair",
				"-activecare",
				"/ActiveCare2",
				"-debuglog",
				"-macaddress",
				"-12hour",
				"-falarm",
				"-testui",
				"-hidden",
				"-launch",
				"-intray",
				"-int_id",
				"analysis.json",				// CommandLineApp: default output file
				"Running System Mechanic",
				"deep",							// HomePageTool profile
				"The result was written to: ",
				"\rProgress: {0}%",
			},
			new object[]
			{
				1600,
				"MalwareKillerView",			// overview: product screens (view, content)
				"MalwareKiller",
				"PrivacyGuardianDashboardView",
				"PGDashContent",
				"ByePassView",
				"ByePass",
			},
			new object[]
			{
				3734,
				"TotalRecommendations",			// overview: property names
				"StringTemplateHPTunnecessaryDangerousStartup",
				"StringTemplateStoredPasswordsDetected",
				"StringTemplateStoredPasswordsDesc",
				"StringTemplateHPTpotentiallyUnwantedStartup",
				"TotalRecommendationsText",
				"IsRecommendationVisible",
				"IssueTabHeaderText",
				"SelectedTabIndex",
				"SelectedScanTabIndex",
				"StartupOptimizerIssueCount",
				"StoredPasswordsCount",
				"StartupOptimizerPotentialIssueCount",
				"StatusText",
				"StatusTextColor",
				"StatusBackgroundImagePath",
				"BoostStatusHeading",
				"StatusGaugeImagePath",
				"IsProgressVisible",
				"IsProgressNotVisible",
				"IsFirstTimeUse",
				"ActionText",
				"ActiveCareVM",
				"ReactivateText",
				"Tools",
				"HomePageTool",
				"HintContent",
				"PrivacyShieldView",			// overview: screens (view, content) and store pages
				"MalwareKillerScanView",
				"58719907-22f4-4edb-9abb-16c62ffb3000",
				"c64398ff-ae0a-4E67-A996-b2d491394057",
				"Boot",
				"StartupContent",
				"ACTasks",
				"ACContent",
				"LBRTime",
				"LBContent",
			},
		};

		private static readonly Dictionary<int, string> m_Strings = new Dictionary<int, string>();

		static StringTable()
		{
			foreach (object[] run in m_Runs)
			{
				int offset = (int)run[0];
				for (int i = 1; i < run.Length; i++)
				{
					string text = (string)run[i];
					m_Strings[offset] = text;
					offset += 4 + 2 * text.Length;
				}
			}
		}

		/// <summary>
		/// The string of the entry at that offset.
		/// </summary>
		public static string Get(int offset)
		{
			return m_Strings[offset];
		}
	}
}
