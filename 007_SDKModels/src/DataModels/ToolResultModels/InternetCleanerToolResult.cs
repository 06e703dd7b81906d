/*
 * Turns a raw dynamic result from the internet cleaner tool into models. The top-level result
 * builds one sub-result per entry in the raw tools list, then reads six browser-running flags.
 * Each sub-result builds its items and keeps only those whose DisplayName is not listed in
 * InternetCleanerTool.ExcludedItems.
 */
namespace talnenia.SDKModels
{
    /// <summary>
    /// InternetCleaner 툴의 결과 모델
    /// </summary>
    public class InternetCleanerToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Each flag stays false unless the matching raw field is present as a JSON scalar value.
        /// </summary>
        public bool IsFirefoxRunning { get; set; } = false;
        public bool IsEdgeRunning { get; set; } = false;
        public bool IsChromeRunning { get; set; } = false;
        public bool IsIERunning { get; set; } = false;
        public bool IsSafariRunning { get; set; } = false;
        public bool IsOperaRunning { get; set; } = false;

        public InternetCleanerToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent)
        {
        }

        /// <summary>
        /// 서브 툴을 파싱하는 함수
        /// </summary>
        public override void DeserializeTools()
        {
            // Returning here also skips the flag reads below, so every flag keeps false when tools
            // is null.
            if (RawData.tools == null)
                return;
            foreach (dynamic raw in RawData.tools)
            {
                // Passing this as parent links each sub-result back to this result.
                Tools.Add(new InternetCleanerSubToolResult(raw, this));
            }

            // A missing field or a nested object or array is not a JValue, so only scalar values
            // are assigned.
            if (RawData.edge_running is Newtonsoft.Json.Linq.JValue)
                IsEdgeRunning = RawData.edge_running;

            if (RawData.firefox_running is Newtonsoft.Json.Linq.JValue)
                IsFirefoxRunning = RawData.firefox_running;

            if (RawData.chrome_running is Newtonsoft.Json.Linq.JValue)
                IsChromeRunning = RawData.chrome_running;

            if (RawData.ie_running is Newtonsoft.Json.Linq.JValue)
                IsIERunning = RawData.ie_running;

            if (RawData.safari_running is Newtonsoft.Json.Linq.JValue)
                IsSafariRunning = RawData.safari_running;

            if (RawData.opera_running is Newtonsoft.Json.Linq.JValue)
                IsOperaRunning = RawData.opera_running;
        }
    }

    /// <summary>
    /// InternetCleaner sub tool result: the items found, less the excluded ones
    /// </summary>
    public class InternetCleanerSubToolResult : ToolResultModelBase
    {
        public InternetCleanerSubToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent)
        {
        }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // When items is absent or not a JSON array, this method adds no items.
            if (RawData.items is Newtonsoft.Json.Linq.JArray)
            {
                foreach (var raw in RawData.items)
                {
                    var item = new InternetCleanerItem(raw, this);
                    // An item is still constructed before the check; one whose DisplayName is
                    // excluded is simply not added.
                    if (InternetCleanerTool.ExcludedItems.Contains(item.DisplayName) == false)
                        Items.Add(item);
                }
            }
        }
    }
}
