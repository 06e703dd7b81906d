using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9D RID: 3485
	public enum LogPriority
	{
		// Token: 0x04004F99 RID: 20377
		None,
		// Token: 0x04004F9A RID: 20378
		High,
		// Token: 0x04004F9B RID: 20379
		Medium,
		// Token: 0x04004F9C RID: 20380
		Low
	}
}
