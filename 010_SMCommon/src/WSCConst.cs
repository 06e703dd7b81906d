using System.Runtime.CompilerServices;

namespace SMCommon
{
	// Token: 0x02000D36 RID: 3382
	public static class WSCConst
	{
		// Token: 0x04004DF4 RID: 19956
		public const string Register = "/register";

		// Token: 0x04004DF5 RID: 19957
		public const string UnRegister = "/unregister";

		// Token: 0x04004DF6 RID: 19958
		public const string DefUpdated = "/updated";

		// Token: 0x04004DF7 RID: 19959
		public const string DefExpired = "/defexpired";

		// Token: 0x04004DF8 RID: 19960
		public const string Launch = "/launch";

		// Token: 0x04004DF9 RID: 19961
		public const string Enable = "/enable";

		// Token: 0x04004DFA RID: 19962
		public const string Disable = "/disable";
	}
}
