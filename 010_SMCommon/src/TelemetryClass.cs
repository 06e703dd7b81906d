using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9E RID: 3486
	public enum TelemetryEventTypes
	{
		// Token: 0x04004F9E RID: 20382
		ToolAnalyze,
		// Token: 0x04004F9F RID: 20383
		ToolRepair,
		// Token: 0x04004FA0 RID: 20384
		ActiveCoreEvent,
		// Token: 0x04004FA1 RID: 20385
		UIEvent,
		// Token: 0x04004FA2 RID: 20386
		Info,
		// Token: 0x04004FA3 RID: 20387
		Crash
	}
}
