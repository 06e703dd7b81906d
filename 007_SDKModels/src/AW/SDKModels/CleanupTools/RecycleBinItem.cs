/*
 * Turns one recycle-bin JSON object into a cleaner item: the base parsing runs first, then its
 * fields are overwritten with the original location, deletion time, type, size and name.
 */
using System;
using System.IO;

namespace talnenia.SDKModels
{
    public class RecycleBinItem : WindowsCleanerItem
    {
        public string OriginalLocation { get; set; }
        public DateTime DateDeleted { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }

        public RecycleBinItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }
        public override void Deserialize()
        {
            base.Deserialize();

            if (RawData is Newtonsoft.Json.Linq.JObject)
            {
                OriginalLocation = RawData.original_location;
                DateDeleted = RawData.date_deleted;
                Type = RawData.type;
                SpaceOccupied = RawData.size;
                ItemsFound = 1;
                Name = RawData.name;
                // Shows where the file lived before deletion: original_location "C:\Docs" and name
                // "a.txt" give "C:\Docs\a.txt".
                DisplayName = Path.Combine(OriginalLocation, this.Name);
            }
        }
    }
}
