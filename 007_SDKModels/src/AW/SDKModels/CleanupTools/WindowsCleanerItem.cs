/*
 * Fills a cleanup item's display name, count and size from raw scan data, which is either a JSON
 * object describing a folder or file, or a bare JSON value holding only a name.
 */
namespace talnenia.SDKModels
{
    public class WindowsCleanerItem : BaseProblemItem
    {
        public string Mask { get; set; }

        public WindowsCleanerItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            if (RawData is Newtonsoft.Json.Linq.JObject)
            {
                Mask = RawData.mask;
                ItemsFound = 1;
                // Folder is checked first, so its items_found replaces the default of 1; a file
                // entry keeps 1 and takes its size instead.
                if (RawData.folder is Newtonsoft.Json.Linq.JValue)
                {
                    DisplayName = RawData.folder;
                    ItemsFound = RawData.items_found;
                }
                else if(RawData.file is Newtonsoft.Json.Linq.JValue)
                {
                    DisplayName = RawData.file;
                    SpaceOccupied = RawData.size;
                }
            }
            else if (RawData is Newtonsoft.Json.Linq.JValue)
            {
                DisplayName = RawData.ToString();
                ItemsFound = 1;
                IsSelected = true;
            }         

        }
    }
}
