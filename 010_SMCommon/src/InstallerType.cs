using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9B RID: 3483
	public enum InstallerType
	{
		// Token: 0x04004F8F RID: 20367
		Install = 1,
		// Token: 0x04004F90 RID: 20368
		Update,
		// Token: 0x04004F91 RID: 20369
		Uninstall
	}
}
