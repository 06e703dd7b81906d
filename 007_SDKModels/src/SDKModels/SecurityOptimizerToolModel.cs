/*
 * Builds a tool model by passing the SecurityOptimizer enum value and the caller's profile name to
 * the shared base constructor.
 */
using talnenia.SDK;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
	public class SecurityOptimizerTool : ToolModelBase
	{
		public SecurityOptimizerTool(string profileName) : base(ToolEnum.SecurityOptimizer, profileName) { }
	}
}
