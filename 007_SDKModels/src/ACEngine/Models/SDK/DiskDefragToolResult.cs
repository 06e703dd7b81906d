/*
 * Sums the per-drive entries of a defrag result into totals for fragmented files, defragmented
 * files and defragmented size. It then maps those totals onto the base class's generic found,
 * removed and space-freed fields.
 */
using talnenia.Controller;
using System.Windows;
using System.Windows.Controls;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Disk Defrag tool result
    /// </summary>
    public class DiskDefragToolResult : ToolResultModelBase
    {
        public long FragmentedFiles { get; set; }
        public long DeFragmentedFiles { get; set; }
        public long DeFragmentedFilesSize { get; set; }

        public DiskDefragToolResult(object RawResult,ToolResultModelBase parent=null) : base(RawResult,parent)
        { 
        }

        public override void DeserializeItems()
        { 
            base.DeserializeItems();
            // Without a drives array no items are added, and the totals keep their current values.
            if (RawData.drives is Newtonsoft.Json.Linq.JArray)
            {
                foreach(var rawDrive in RawData.drives)
                {
                    var item = new DiskDefragItem(rawDrive,this);
                    Items.Add(item);
                    // A drive counts toward the totals only when all three values are present. For
                    // example, a drive with no defragmented count is still listed in Items but
                    // left out of every sum.
                    if (item.FragmentedFiles.HasValue && item.DeFragmentedFiles.HasValue && item.DeFragmentedFilesSize.HasValue)
                    {
                        FragmentedFiles += (item.FragmentedFiles.Value);
                        DeFragmentedFiles += (item.DeFragmentedFiles.Value);
                        DeFragmentedFilesSize += (item.DeFragmentedFilesSize.Value);
                    }
                }
            }
            ItemsRemoved = DeFragmentedFiles;
            ItemsFound = FragmentedFiles;
            // A size of zero or less shows as the plain string "0" instead of a formatted byte
            // count.
            SpaceFreedFmt = DeFragmentedFilesSize > 0 ? Utils.FormatBytes(DeFragmentedFilesSize) : "0";
        }
    }
}
