/*
 * Declares LockBoxFactoryA, which adds nothing to its LockBoxFactory base.
 */
using System.Management;
using talnenia.Common;
using talnenia.EntitlementDefinitions;

namespace talnenia.Controller
{
	public class LockBoxFactoryA: LockBoxFactory
	{
	}
}
