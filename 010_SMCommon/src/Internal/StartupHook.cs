using System.Runtime.CompilerServices;

namespace SMCommon.Internal
{
	// Token: 0x02000DF0 RID: 3568
	internal class StartupHook
	{
		// Token: 0x0600667F RID: 26239 RVA: 0x0010A71C File Offset: 0x0010891C
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		// Token: 0x06006680 RID: 26240 RVA: 0x0000216E File Offset: 0x0000036E
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartupHook()
		{
		}

		// Token: 0x06006681 RID: 26241 RVA: 0x0010AA6C File Offset: 0x00108C6C
		[MethodImpl(MethodImplOptions.NoInlining)]
		static StartupHook()
		{
		}

		// Token: 0x04004F38 RID: 20280
		private static bool initialized;
	}
}
