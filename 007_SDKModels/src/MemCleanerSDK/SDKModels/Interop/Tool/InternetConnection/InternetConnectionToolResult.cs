/*
 * Result model for the internet connection tool; after the base deserialization it copies the
 * connection_available flag from the raw data into ConnectionAvailable.
 */
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class InternetConnectionToolResult : ToolResultModelBase
    {
        public bool ConnectionAvailable { get; set; }
        public InternetConnectionToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public override void Deserialize()
        {
            base.Deserialize();
            this.ConnectionAvailable = RawData.connection_available;
        }
    }
}
