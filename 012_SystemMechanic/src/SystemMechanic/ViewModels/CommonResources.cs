using talnenia.Common;

namespace SM.MalwareKiller.ViewModels {
	/// <summary>
	/// Strings of the Malware Killer screens: the tool name the engine is created with and the property name of an
	/// item's selection.
	/// </summary>
	internal static class CommonResources {
		public static string JACKHHMHAONMIFIKHPGJIFPBEOP_5 = CommonConstants.MalwareKiller;

		public static string JACKHHMHAONMIFIKHPGJIFPBEOP_6 = "Selected";
	}
}
