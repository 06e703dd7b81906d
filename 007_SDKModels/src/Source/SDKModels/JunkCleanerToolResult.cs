/*
 * Turns a dynamic raw result into a tree of sub-tool results and junk items, and builds a
 * selection summary from that tree. DeserializeTools wraps each entry of RawData.tools as a
 * JunkCleanerSubToolResult whose parent is this result. DeserializeItems runs the base step first,
 * then adds this result's own items. GetSelectedItems walks Tools and each tool's Items to report
 * the selected files with their sizes.
 */
using System.Collections.Generic;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Dynamic;

namespace talnenia.SDKModels
{
    public class JunkCleanerToolResult : ToolResultModelBase
    {
        public JunkCleanerToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

        public override void DeserializeTools()
        {
            if (RawData.tools == null)
                return;

            foreach (dynamic raw in RawData.tools)
            {
                Tools.Add(new JunkCleanerSubToolResult(raw, this));
            }
        }

        public override void DeserializeItems()
        {
            base.DeserializeItems();

            if (RawData.items == null)
                return;

            foreach (dynamic raw in RawData.items)
            {
                // An item whose constructor throws is skipped without a trace, so one malformed
                // entry does not stop the rest from loading.
                try
                {
                    JunkCleanerItem item = new JunkCleanerItem(raw, this);
                    Items.Add(item);
                }
                catch { }
            }
        }

        #region for StubHost
        internal override dynamic GetSelectedItems()
        {
            ExpandoObjectConverter eoc = new ExpandoObjectConverter();
            dynamic expObj = new ExpandoObject();
            expObj.tool_id = ToolID;
            expObj.total_items = 0;
            expObj.tools = new List<ExpandoObject>();

            foreach (var t in this.Tools)
            {
                // A null IsSelected counts as selected, so only an explicit false excludes a tool
                // or an item.
                if (t.IsSelected ?? true)
                {
                    var toolitems = new List<ExpandoObject>();
                    foreach (var i in t.Items)
                        if (i.IsSelected ?? true)
                        {
                            dynamic itemInfo = new ExpandoObject();
                            itemInfo.file = i.DisplayName;
                            itemInfo.size = i.SpaceOccupied;
                            toolitems.Add(itemInfo);
                        }

                    // Tools left with no selected items are omitted, and total_items sums item
                    // counts only: tools with 3 and 0 selected items give one tool entry and
                    // total_items 3.
                    if (toolitems.Count > 0)
                    {
                        dynamic toolInfo = new ExpandoObject();
                        toolInfo.name = t.DisplayName;
                        toolInfo.tool_id = t.ToolID;
                        toolInfo.items = toolitems;
                        expObj.tools.Add(toolInfo);

                        var count = toolitems.Count;
                        expObj.total_items += count;
                    }
                }
            }

            return expObj;
        }
        #endregion
    }
}
