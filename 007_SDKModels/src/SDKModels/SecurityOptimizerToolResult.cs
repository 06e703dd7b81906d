/*
 * Turns raw dynamic JSON into a three-level result tree. Each entry of the top result's tools
 * array becomes a sub-tool result, and each entry of a sub-tool's items array becomes a problem
 * item. Every child gets its creator as parent.
 */
using talnenia.SDK;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
	/// <summary>
	/// Security Optimizer tool result
	/// </summary>
	public class SecurityOptimizerToolResult : ToolResultModelBase
	{
		public SecurityOptimizerToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

		public override void DeserializeTools()
		{
			// A missing or non-array tools value adds no sub-tool results.
			if (RawData.tools is JArray)
			{
				foreach (dynamic rawTool in RawData.tools)
					Tools.Add(new SecurityOptimizerSubToolResult(rawTool, this));
			}
		}
	}

	public class SecurityOptimizerSubToolResult : ToolResultModelBase
	{
		public SecurityOptimizerSubToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

		public override void DeserializeItems()
		{
			base.DeserializeItems();
			if (RawData.items is JArray)
			{
				foreach(dynamic item in RawData.items)
				{
					// An item whose construction throws is dropped, so the remaining entries still
					// load.
					try
					{
						var problemItem = new SecurityOptimizerItem(item, this);
						Items.Add(problemItem);
					}
					catch { }
				}
			}
		}
	}

	public class SecurityOptimizerItem : BaseProblemItem
	{
		public SecurityOptimizerItem(object item, ToolResultModelBase parent = null) : base(item, parent) { }

		public override void Deserialize()
		{
			base.Deserialize();
			if (RawData is JObject)
			{
				// Only object-shaped items count as one finding; other values leave ItemsFound as
				// the base left it.
				ItemsFound = 1;
			}
		}
	}
}
