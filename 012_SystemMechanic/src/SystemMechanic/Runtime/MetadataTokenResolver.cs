/*
 * Turns integer metadata tokens into runtime type and field handles by resolving them against the
 * first module of this class's own assembly.
 */
namespace SystemMechanic.Runtime
{
	internal class MetadataTokenResolver
	{
		internal static System.RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return mainModule.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		internal static System.RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return mainModule.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		/// <summary>
		/// The type initializer sets this before either resolve method first runs.
		/// </summary>
		internal static System.ModuleHandle mainModule = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;
	}
}
