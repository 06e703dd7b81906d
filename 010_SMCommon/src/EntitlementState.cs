using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D98 RID: 3480
	public enum EntitlementState
	{
		// Token: 0x04004F84 RID: 20356
		Unlicensed,
		// Token: 0x04004F85 RID: 20357
		Free,
		// Token: 0x04004F86 RID: 20358
		Paid
	}
}
