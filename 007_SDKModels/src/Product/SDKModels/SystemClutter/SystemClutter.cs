using System;
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class SystemClutterSubToolResult : ToolResultModelBase
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="RawResult"></param>
        /// <param name="parent"></param>
        public SystemClutterSubToolResult(Object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
        }
        #endregion

        /// <summary>
        /// Overloaded virtual method that deserializes this tool's result items for this module
        /// </summary>
        public override void DeserializeItems()
        {
            base.DeserializeItems();

            // Only a JSON array is walked; a missing or non-array "items" adds nothing.
            if (RawData.items is JArray)
            {
                foreach (var item in RawData.items)
                {
                    // Each item records this result as its parent.
                    Items.Add(new SystemClutterItem(item, this));
                }
            }
        }
    }
}
