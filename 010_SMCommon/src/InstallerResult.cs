using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9A RID: 3482
	public enum InstallerResult
	{
		// Token: 0x04004F8A RID: 20362
		Success,
		// Token: 0x04004F8B RID: 20363
		Failure,
		// Token: 0x04004F8C RID: 20364
		Crash,
		// Token: 0x04004F8D RID: 20365
		Cancelled
	}
}
