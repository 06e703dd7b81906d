/*
 * Wraps one raw junk-cleaner entry as a problem item: once the base deserializes, a JObject
 * payload supplies the file path, which doubles as the display name, and its size.
 */
using Newtonsoft.Json.Linq;
namespace talnenia.SDKModels
{
    public class JunkCleanerItem : BaseProblemItem
    {
        #region Properties
        public string Path {
            get;
            private set;
        }
        #endregion

        public JunkCleanerItem(
            object item,
            ToolResultModelBase parent = null)
            : base(
            item,
            parent)
        {
            
        }

        public override string DisplayName
        {
            get 
            {
                return Path; 
            }
        }

        public override void Deserialize()
        {
            base.Deserialize();
            // Non-JObject payloads leave Path null, so DisplayName is null too.
            if (this.RawData is JObject)
            {
                Path = RawData.file;
                SpaceOccupied = RawData.size;
                ItemsFound = 1;
            }
        }
    }
}
