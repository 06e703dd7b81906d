using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D99 RID: 3481
	public delegate void EntitlementUpdatedHandler();
}
