/*
 * Offers a static Initialize entry point and a static constructor, beside a private initialized
 * flag.
 */
namespace SystemMechanic.Startup
{
	internal class StartupGuard
	{
		private static bool initialized;

		internal static void Initialize()
		{
		}

		static StartupGuard()
		{
		}
	}
}
