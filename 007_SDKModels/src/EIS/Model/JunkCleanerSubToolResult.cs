using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using talnenia.SDK.Interop;


namespace talnenia.SDKModels
{
    /// <summary>
    /// Scan sub tool results.
    /// </summary>
    public class JunkCleanerSubToolResult : ToolResultModelBase
    {
        /// <summary>
        /// JunkCleanerSubToolResult constructor.
        /// Takes a raw result from the product and makes it a structure of toolResult, Items, and items
        /// </summary>
        /// <param name="RawResult"> RawResult of the javascript object. </param>
        public JunkCleanerSubToolResult(object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
        }

        public override string DisplayName
        {
            get
            {
                // Base name and Description are joined by three spaces.
                return string.Format("{0}   {1}", base.DisplayName, Description);
            }
        }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Without an items array, only what the base added stays in Items.
            if (RawData.items == null)
            {
                return;
            }

            // An entry whose JunkCleanerItem constructor throws is skipped without logging, so one
            // bad entry never stops the rest from loading.
            foreach (var item in RawData.items)
            {
                try
                {
                    var findItem = new JunkCleanerItem(item, this);
                    Items.Add(findItem);
                }
                catch
                {
                }
            }
        }
    }
}
