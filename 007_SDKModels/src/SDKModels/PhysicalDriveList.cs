/*
 * Collects physical drives parsed from a JSON array and sums their sizes into a nullable total.
 */
using talnenia.Controller;
using System.Collections.ObjectModel;

namespace talnenia.SDKModels
{
    public class PhysicalDriveList : ObservableCollection<PDriveItem>
    {
        public long? TotalSpace { get; }
        public string TotalSpaceFmt { get; }

        public PhysicalDriveList(dynamic drives)
        {
            // When the tool fails, the result is not an array.
            if (drives is Newtonsoft.Json.Linq.JArray)
            {
                foreach (var drive in drives)
                {
                    var item = new PDriveItem(drive);
                    // A drive without a size adds 0. TotalSpace stays null when the input is not
                    // an array or is empty.
                    this.TotalSpace = (this.TotalSpace ?? 0) + (item.TotalSpace ?? 0);
                    this.Add(item);
                }
            }

            this.TotalSpaceFmt = this.TotalSpace.FormatBytes();
        }
    }
}
