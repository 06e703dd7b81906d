/*
 * Builds and sends the uninstall request for one inventory item. The item's JSON text becomes a
 * dynamic object and is placed under the tool id in a selected_items wrapper. The wrapper is then
 * sent through the base class's perform-tool action, and the result is cast to this tool's result
 * type.
 */
using System.Collections.Generic;
using talnenia.SDK.Interop;
using talnenia.SDK;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Dynamic;

namespace talnenia.SDKModels
{
    public class SoftwareInventoryTool : ToolModelBase
    {
        public SoftwareInventoryTool(string profileName = "recommended")
            : base(ToolEnum.SoftwareInventory, profileName)
        {
        }

        public SoftwareInventoryToolResult PerformUninstallAction(BaseProblemItem item)
        {
            JObject selected = new JObject();
            var serializer = new Newtonsoft.Json.Converters.ExpandoObjectConverter();
            dynamic so_selected_items = new System.Dynamic.ExpandoObject();
            so_selected_items.tool_id = ToolID;
            so_selected_items.items = new List<ExpandoObject>();
            // The item's ToString() must yield JSON text, or deserialization throws; the converter
            // also turns nested objects into ExpandoObjects.
            dynamic deserializedtem = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(item.ToString(), serializer);
            so_selected_items.items.Add(deserializedtem); 
            selected["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(so_selected_items));
            // The cast throws InvalidCastException if the base action returns a different result
            // type.
            return (SoftwareInventoryToolResult)base.PerformAction(ActionEnum.PerformTool, selected.ToString(),false,"");
        }
    }
}
