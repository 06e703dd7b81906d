using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9F RID: 3487
	public enum TelemetryLogLevels
	{
		// Token: 0x04004FA5 RID: 20389
		Basic,
		// Token: 0x04004FA6 RID: 20390
		Moderate,
		// Token: 0x04004FA7 RID: 20391
		Verbose
	}
}
