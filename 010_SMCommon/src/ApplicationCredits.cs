using System.Runtime.CompilerServices;

namespace SMCommon
{
	// Token: 0x02000D35 RID: 3381
	public enum ApplicationCredits
	{
		// Token: 0x04004DF0 RID: 19952
		Hours1 = 1,
		// Token: 0x04004DF1 RID: 19953
		Hours24 = 24,
		// Token: 0x04004DF2 RID: 19954
		Hours48 = 48,
		// Token: 0x04004DF3 RID: 19955
		Hours72 = 72
	}
}
