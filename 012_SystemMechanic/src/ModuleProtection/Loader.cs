using System.Runtime.CompilerServices;
using StringProtection;

namespace ModuleProtection
{
	/// <summary>
	/// The protection's module start: the classes that read protected strings call it first.
	/// </summary>
	public static class Loader
	{
		/// <summary>
		/// Decodes the string table (once).
		/// </summary>
		public static void Initialize()
		{
			RuntimeHelpers.RunClassConstructor(typeof(StringTable).TypeHandle);
		}
	}
}
