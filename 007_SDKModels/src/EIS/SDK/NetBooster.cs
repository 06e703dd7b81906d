using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;
namespace talnenia.SDKModels
{
    /// <summary>
    /// NetBooster contains information about NetBooster SDK.
    /// This class is used for accessing NetBooster data.
    /// </summary>
    public class NetBoosterTool : ToolModelBase
    {
        /// <summary>
        /// Creates the NetBooster tool for the given profile.
        /// </summary>
        public NetBoosterTool(string profileName = "recommended") : base(talnenia.SDK.Interop.ToolEnum.NetBooster, profileName) { }

        /// <summary>
        /// Runs the repair action of the tool for the given profile.
        /// </summary>
        /// <param name="ProfileName"> Profile to repair with </param>
        /// <param name="SaveResult"> Whether the result is saved </param>
        public NetBoosterToolResult PerformRepair(string ProfileName, bool SaveResult)
        {
            // A direct cast: a result of another type throws InvalidCastException.
            return (NetBoosterToolResult)PerformAction(ProfileName, ActionEnum.Repair, "", SaveResult);
        }

        public NetBoosterToolResult PerformNetTunerTCPAction(object settings, bool SaveResult)
        {
            JObject args = new JObject();
            // settings is serialized with JToken.FromObject and sent as the tcp_properties field
            // of the JSON argument string.
            args["tcp_properties"] = JToken.FromObject(settings);
            return (NetBoosterToolResult)PerformAction(ActionEnum.Repair, args.ToString(), SaveResult);
        }

        /// <summary>
        /// DNS repair uses the same Repair action and is told apart only by the repair_dns flag in
        /// its arguments.
        /// </summary>
        public NetBoosterToolResult PerformNetTunerDNSAction(bool SaveResult)
        {
            JObject args = new JObject();
            args["repair_dns"] = true;
            return (NetBoosterToolResult)PerformAction(ActionEnum.Repair, args.ToString(), SaveResult);
        }
    }
}
