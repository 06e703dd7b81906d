/*
 * Wraps the reliability tool. The model runs an action for a profile and casts the base result
 * back to its own type. The result object splits a JSON object into a list of reliability events
 * and a list of stability index values.
 */
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class ReliabilityToolModel : ToolModelBase
    {
        public ReliabilityToolModel(string profileName) : base(ToolEnum.Reliability, profileName) { }

        public ReliabilityToolModel PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (ReliabilityToolModel)PerformAction(action, Profile, SaveResult, "");
        }
    }

    public class ReliabilityToolResult : ToolResultModelBase
    {
        public ReliabilityItemList reliability_events;
        public StabilityIndexValueList stability_index_values;

        public ReliabilityToolResult(object RawResult) : base(RawResult, null) { }

        public override void Deserialize()
        {
            base.Deserialize();

            // A result that is not a JSON object leaves both lists null.
            if (!(RawData is JObject))
            {
                return;
            }

            reliability_events = new ReliabilityItemList(RawData.reliability_events);
            stability_index_values = new StabilityIndexValueList(RawData.stability_index_values);
        }
    }
}
