/*
 * Collects logical drives parsed from a JSON array. Total and free space are summed over all
 * entries, and a whole-number free percentage is derived from them.
 */
using talnenia.Controller;
using System.Collections.ObjectModel;

namespace talnenia.SDKModels
{
    public class LogicalDriveList : ObservableCollection<LDriveItem>
    {
        public long TotalSpace { get; }
        public string TotalSpaceFmt { get; }
        public long FreeSpace { get; }
        public string FreeSpaceFmt { get; }
        public int PctFreeSpace { get; }

        public LogicalDriveList(dynamic drives)
        {
            // When the tool fails, the result is not an array.
            if (drives is Newtonsoft.Json.Linq.JArray)
            {
                foreach (var drive in drives)
                {
                    var item = new LDriveItem(drive);
                    this.TotalSpace += item.TotalSpace;
                    this.FreeSpace += item.FreeSpace;
                    this.Add(item);
                }
            }
            this.TotalSpaceFmt = this.TotalSpace.FormatBytes();
            this.FreeSpaceFmt = this.FreeSpace.FormatBytes();
            // Integer division truncates: free 123 of total 500 gives 12300/500 = 24. A zero
            // total, as with non-array input, gives 0.
            this.PctFreeSpace = this.TotalSpace > 0 ? (int)(100 * this.FreeSpace / this.TotalSpace) : 0;
        }
    }
}
