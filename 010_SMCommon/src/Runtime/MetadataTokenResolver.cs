using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SMCommon.Runtime
{
	// Token: 0x02000BCB RID: 3019
	internal class MetadataTokenResolver
	{
		// Token: 0x0600622E RID: 25134 RVA: 0x000341E6 File Offset: 0x000323E6
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			// Tokens are looked up only in the first module of this assembly, whose handle is
			// cached once at type initialization; a token outside that module's scope is rejected.
			return MetadataTokenResolver.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		// Token: 0x0600622F RID: 25135 RVA: 0x000341F8 File Offset: 0x000323F8
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			// The token must name a field, not a type.
			return MetadataTokenResolver.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		// Token: 0x06006230 RID: 25136 RVA: 0x0000216E File Offset: 0x0000036E
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetadataTokenResolver()
		{
		}

		// Token: 0x0400493E RID: 18750
		internal static ModuleHandle moduleHandle = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;
	}
}
