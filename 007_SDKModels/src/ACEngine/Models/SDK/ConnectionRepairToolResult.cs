/*
 * Copies the connection_available flag from a tool's raw JSON result into ConnectionAvailable,
 * after the base class has done its own deserialization.
 */
using talnenia.SDK;
using System.Windows;
using System.Windows.Controls;

namespace talnenia.SDKModels
{
    public class ConnectionRepairToolResult : ToolResultModelBase
    {
        public bool ConnectionAvailable { get; set; }

        public ConnectionRepairToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public override void Deserialize()
        {
            base.Deserialize();
            if (RawData != null && RawData is Newtonsoft.Json.Linq.JObject)
            {
                var val = RawData.connection_available;
                // Only a JValue is cast to bool; an absent key or a nested object leaves the
                // property unchanged.
                if (val != null && val is Newtonsoft.Json.Linq.JValue)
                    ConnectionAvailable = (bool)RawData.connection_available;
            }
        }
    }

}
