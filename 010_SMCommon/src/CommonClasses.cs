using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D95 RID: 3477
	public enum ComponentState
	{
		// Token: 0x04004F7B RID: 20347
		Hidden = 0,
		// Token: 0x04004F7C RID: 20348
		NotActivated = 10,
		// Token: 0x04004F7D RID: 20349
		Free = 20,
		// Token: 0x04004F7E RID: 20350
		Trial = 40,
		// Token: 0x04004F7F RID: 20351
		Full = 50,
		/// <summary>
		/// NotSupported shares 0 with Hidden, so the two compare equal and ToString may print
		/// either name.
		/// </summary>
		NotSupported = Hidden,
		Available = 5,
		Installed = 15,
		Enabled = 25,
		Expired = 30,
		PAST_DUE = 35,
		GracePeriodNoActivation = 45,
		Activated = 60,
		Licensed = 70,
		PremiumLicensed = 80,
		ToBeRemoved = 90
	}
}
