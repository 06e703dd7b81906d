using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000DA0 RID: 3488
	public enum TelemetrySource
	{
		// Token: 0x04004FA9 RID: 20393
		ActiveCore,
		// Token: 0x04004FAA RID: 20394
		SDK,
		// Token: 0x04004FAB RID: 20395
		SystemMechanic,
		// Token: 0x04004FAC RID: 20396
		MELBETIX
	}
}
