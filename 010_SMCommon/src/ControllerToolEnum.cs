using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D97 RID: 3479
	public enum ControllerToolEnum
	{
		// Token: 0x04004F81 RID: 20353
		InternetCleanerToolID = 30,
		// Token: 0x04004F82 RID: 20354
		RegCleanerToolID = 60
	}
}
