/*
 * Holds one drive's defragmentation figures as bindable properties, filled from the dynamic JSON
 * object in RawData by Deserialize. Deserialize copies counts, sizes and drive details, turns the
 * fragmentation value into a bucketed percent, builds bracketed size strings, and rebuilds Files
 * from the "files" array. The "Left" and "AndFolders" getters have no backing fields: they are
 * recomputed from the stored counts on every read, so they only mean something once Deserialize
 * has run. A failure during parsing is caught and the raw JSON is logged, keeping whatever values
 * were assigned before the failure.
 */
using talnenia.Common;
using talnenia.Controller;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    /// <summary>
    /// A drive entry in a tool's result. Every property with a backing field is assigned through
    /// SetProperty from the base class, while FileSystem and Files are assigned directly.
    /// </summary>
    public class DiskDefragItem : BaseProblemItem
    {
        /// <summary>
        /// Assigned only by Deserialize, straight from "file_system", without going through
        /// SetProperty.
        /// </summary>
        public string FileSystem { get; private set; }

        private long? fragmentedFiles;
        public long? FragmentedFiles
        {
            get { return fragmentedFiles; }
            set { SetProperty(ref fragmentedFiles, value, nameof(FragmentedFiles)); }
        }

        private long? dataFragmentedFiles;
        public long? DataFragmentedFiles
        {
            get { return dataFragmentedFiles; }
            set { SetProperty(ref dataFragmentedFiles, value, nameof(DataFragmentedFiles)); }
        }

        private string dataFragmentedFilesTxt;
        public string DataFragmentedFilesTxt
        {
            get { return dataFragmentedFilesTxt; }
            set { SetProperty(ref dataFragmentedFilesTxt, value, nameof(DataFragmentedFilesTxt)); }
        }

        /// <summary>
        /// Uses lifted nullable arithmetic, so a null in any of the four counts gives null, which
        /// is then reported as 0. A negative result is also clamped to 0. For example, 120 files +
        /// 30 folders - 100 - 40 gives 10, and 120 + 30 - 150 - 10 gives -10, which becomes 0.
        /// </summary>
        public long? FragmentedFilesLeft
        {
            get
            {
                long? f = FragmentedFiles + FragmentedFolders - DeFragmentedFiles - DeFragmentedFolders;
                return f == null || f < 0 ? 0 : f;
            }
        }
        /// <summary>
        /// Same rule as FragmentedFilesLeft, applied to the data counts: null or negative results
        /// become 0.
        /// </summary>
        public long? DataFragmentedFilesLeft
        {
            get
            {
                long? f = DataFragmentedFiles + DataFragmentedFolders - DataDeFragmentedFiles - DataDeFragmentedFolders;
                return f == null || f < 0 ? 0 : f;
            }
        }
        /// <summary>
        /// Returns FragmentedFilesSize as it is; DeFragmentedFilesSize is not subtracted here.
        /// </summary>
        public long? FragmentedFilesLeftSize
        {
            get
            {
                return FragmentedFilesSize;
            }
        }
        /// <summary>
        /// Returns DataFragmentedFilesSize as it is, with no subtraction of the data defragmented
        /// size.
        /// </summary>
        public long? DataFragmentedFilesLeftSize
        {
            get
            {
                return DataFragmentedFilesSize;
            }
        }

        private float? fileFragmentation;
        public float? FileFragmentation
        {
            get { return fileFragmentation; }
            set { SetProperty(ref fileFragmentation, value, nameof(FileFragmentation)); }
        }

        private string fileFragmentationTxt;
        public string FileFragmentationTxt
        {
            get { return fileFragmentationTxt; }
            set { SetProperty(ref fileFragmentationTxt, value, nameof(FileFragmentationTxt)); }
        }
        /// <summary>
        /// A non-nullable bucketed value set by Deserialize. It stays at its previous value (0 by
        /// default) when the raw fragmentation is zero or negative.
        /// </summary>
        private int fileFragmentationPercent;
        public int FileFragmentationPercent
        {
            get { return fileFragmentationPercent; }
            set { SetProperty(ref fileFragmentationPercent, value, nameof(FileFragmentationPercent)); }
        }

        private long? fragmentedFolders;
        public long? FragmentedFolders
        {
            get { return fragmentedFolders; }
            set { SetProperty(ref fragmentedFolders, value, nameof(FragmentedFolders)); }
        }

        private long? dataFragmentedFolders;
        public long? DataFragmentedFolders
        {
            get { return dataFragmentedFolders; }
            set { SetProperty(ref dataFragmentedFolders, value, nameof(DataFragmentedFolders)); }
        }

        private long? fragmentedFilesSize;
        public long? FragmentedFilesSize
        {
            get { return fragmentedFilesSize; }
            set { SetProperty(ref fragmentedFilesSize, value, nameof(FragmentedFilesSize)); }
        }

        private long? dataFragmentedFilesSize;
        public long? DataFragmentedFilesSize
        {
            get { return dataFragmentedFilesSize; }
            set { SetProperty(ref dataFragmentedFilesSize, value, nameof(DataFragmentedFilesSize)); }
        }

        /// <summary>
        /// Has no initializer, so it stays null unless Deserialize sees a size greater than zero.
        /// </summary>
        private string fragmentedFilesSizeFmt;
        public string FragmentedFilesSizeFmt
        {
            get { return fragmentedFilesSizeFmt; }
            set { SetProperty(ref fragmentedFilesSizeFmt, value, nameof(FragmentedFilesSizeFmt)); }
        }

        private string dataFragmentedFilesSizeFmt;
        public string DataFragmentedFilesSizeFmt
        {
            get { return dataFragmentedFilesSizeFmt; }
            set { SetProperty(ref dataFragmentedFilesSizeFmt, value, nameof(DataFragmentedFilesSizeFmt)); }
        }

        private long? deFragmentedFiles;
        public long? DeFragmentedFiles
        {
            get { return deFragmentedFiles; }
            set { SetProperty(ref deFragmentedFiles, value, nameof(DeFragmentedFiles)); }
        }

        /// <summary>
        /// Reads the backing fields directly and is null unless both counts have values. For
        /// example, 5 files and 3 folders give 8, while 5 and null give null.
        /// </summary>
        public long? DeFragmentedFilesAndFolders
        {
            get
            {
                long? fileCnt = deFragmentedFiles;
                long? folderCnt = deFragmentedFolders;
                return fileCnt.HasValue && folderCnt.HasValue ? fileCnt + folderCnt : default(long?);
            }
        }

        private long? dataDeFragmentedFiles;
        public long? DataDeFragmentedFiles
        {
            get { return dataDeFragmentedFiles; }
            set { SetProperty(ref dataDeFragmentedFiles, value, nameof(DataDeFragmentedFiles)); }
        }

        private long? dataDeFragmentedFolders;
        public long? DataDeFragmentedFolders
        {
            get { return dataDeFragmentedFolders; }
            set { SetProperty(ref dataDeFragmentedFolders, value, nameof(DataDeFragmentedFolders)); }
        }

        /// <summary>
        /// Same rule as DeFragmentedFilesAndFolders, applied to the data counts.
        /// </summary>
        public long? DataDeFragmentedFilesAndFolders
        {
            get
            {
                long? fileCnt = dataDeFragmentedFiles;
                long? folderCnt = dataDeFragmentedFolders;
                return fileCnt.HasValue && folderCnt.HasValue ? fileCnt + folderCnt : default(long?);
            }
        }

        private long? dataDeFragmentedFilesSize;
        public long? DataDeFragmentedFilesSize
        {
            get { return dataDeFragmentedFilesSize; }
            set { SetProperty(ref dataDeFragmentedFilesSize, value, nameof(DataDeFragmentedFilesSize)); }
        }

        private long? deFragmentedFolders;
        public long? DeFragmentedFolders
        {
            get { return deFragmentedFolders; }
            set { SetProperty(ref deFragmentedFolders, value, nameof(DeFragmentedFolders)); }
        }

        private long? deFragmentedFilesSize;
        public long? DeFragmentedFilesSize
        {
            get { return deFragmentedFilesSize; }
            set { SetProperty(ref deFragmentedFilesSize, value, nameof(DeFragmentedFilesSize)); }
        }

        /// <summary>
        /// Starts as an empty string because Deserialize only assigns it when the size is above
        /// zero, so a null or zero size leaves "" rather than null.
        /// </summary>
        private string deFragmentedFilesSizeFmt = string.Empty;
        public string DeFragmentedFilesSizeFmt
        {
            get { return deFragmentedFilesSizeFmt; }
            set { SetProperty(ref deFragmentedFilesSizeFmt, value, nameof(DeFragmentedFilesSizeFmt)); }
        }

        /// <summary>
        /// Starts as an empty string for the same reason: it is only assigned when the data
        /// defragmented size is positive.
        /// </summary>
        private string dataDeFragmentedFilesSizeFmt = string.Empty;
        public string DataDeFragmentedFilesSizeFmt
        {
            get { return dataDeFragmentedFilesSizeFmt; }
            set { SetProperty(ref dataDeFragmentedFilesSizeFmt, value, nameof(DataDeFragmentedFilesSizeFmt)); }
        }

        private long? capacity;
        public long? Capacity
        {
            get { return capacity; }
            set { SetProperty(ref capacity, value, nameof(Capacity)); }
        }

        private bool? systemDrive;
        public bool? SystemDrive
        {
            get { return systemDrive; }
            set { SetProperty(ref systemDrive, value, nameof(SystemDrive)); }
        }

        private long? totalFolders;
        public long? TotalFolders
        {
            get { return totalFolders; }
            set { SetProperty(ref totalFolders, value, nameof(TotalFolders)); }
        }

        private string drive;
        public string Drive
        {
            get { return drive; }
            set { SetProperty(ref drive, value, nameof(Drive)); }
        }

        private string volumeName;
        public string VolumeName
        {
            get { return volumeName; }
            set { SetProperty(ref volumeName, value, nameof(VolumeName)); }
        }

        private long? freeSpace;
        public long? FreeSpace
        {
            get { return freeSpace; }
            set { SetProperty(ref freeSpace, value, nameof(FreeSpace)); }
        }

        private long? totalFilesSize;
        public long? TotalFilesSize
        {
            get { return totalFilesSize; }
            set { SetProperty(ref totalFilesSize, value, nameof(TotalFilesSize)); }
        }

        private long? totalFiles;
        public long? TotalFiles
        {
            get { return totalFiles; }
            set { SetProperty(ref totalFiles, value, nameof(TotalFiles)); }
        }

        private long? excessFragment;
        public long? ExcessFragment
        {
            get { return excessFragment; }
            set { SetProperty(ref excessFragment, value, nameof(ExcessFragment)); }
        }

        private long? pagefileFragments;
        public long? PagefileFragments
        {
            get { return pagefileFragments; }
            set { SetProperty(ref pagefileFragments, value, nameof(PagefileFragments)); }
        }

        private int? overdue;
        public int? Overdue
        {
            get { return overdue; }
            set { SetProperty(ref overdue, value, nameof(Overdue)); }
        }

        /// <summary>
        /// Replaced by a new list on each pass of Deserialize that reaches it. It is null until
        /// then.
        /// </summary>
        public List<FragmentedFile> Files { get; private set; }

        private int currentProgress;
        public int CurrentProgress
        {
            get { return currentProgress; }
            set { SetProperty(ref currentProgress, value, nameof(CurrentProgress)); }
        }
        /// <summary>
        /// Not assigned by Deserialize.
        /// </summary>
        private int[] chartValues;
        public int[] ChartValues
        {
            get { return chartValues; }
            set { SetProperty(ref chartValues, value, nameof(ChartValues)); }
        }

        // constructor
        public DiskDefragItem(object item, ToolResultModelBase parent) : base(item, parent) { }

        // deserializer
        public override void Deserialize()
        {
            // Raw data that is not a JObject is ignored. A missing key or JSON null gives a null
            // JToken, and the (long?) and (string) casts turn that into null. A value that cannot
            // be converted throws, which jumps to the catch and skips every later assignment.
            try
            {
                // deserialize core
                if (RawData is JObject)
                {
                    // overdue
                    if (RawData.overdue is JValue) Overdue = (int?)RawData.overdue;

                    // file_system
                    FileSystem = (string)RawData.file_system;

                    // 파편화된 파일 개수
                    FragmentedFiles = (long?)RawData.fragmented_files;
                    // 파편화된 폴더 개수
                    FragmentedFolders = (long?)RawData.fragmented_folders;
                    // 디스크 용량
                    Capacity = (long?)RawData.capacity;
                    // 파편화된 파일들
                    FragmentedFilesSize = (long?)RawData.fragmented_files_size;
                    // 데이터 파일들
                    DataFragmentedFiles = (long?)RawData.data_fragmented_files;

                    // 데이터 폴더들
                    DataFragmentedFolders = (long?)RawData.data_fragmented_folders;
                    // The key here is "size_of_data_fragmented", which does not follow the naming
                    // of "fragmented_files_size".
                    DataFragmentedFilesSize = (long?)RawData.size_of_data_fragmented;

                    // Only an absent key gives null here. In that case both fragmentation
                    // properties are set to zero in the else branch.
                    if (RawData.file_fragmentation != null)
                    {
                        // data fragmentation
                        var fragmentation = RawData.file_fragmentation;
                        // Values in (0, 9] go to the fixed bucket 5, so 7.5 becomes 5. Larger
                        // values go through CommonUtil.RoundTo10s. Zero or below matches neither
                        // test, so the percent keeps its previous value.
                        if (fragmentation > 0 && fragmentation <= 9)
                            FileFragmentationPercent = 5;
                        else if (fragmentation > 0)
                            FileFragmentationPercent = talnenia.Common.CommonUtil.RoundTo10s(fragmentation);
                        // The raw value is kept as a float next to the bucketed percent.
                        FileFragmentation = (float?)fragmentation;
                    }
                    else
                    {
                        // With no fragmentation key, both values are reset, so old figures from an
                        // earlier pass do not remain.
                        FileFragmentationPercent = 0;
                        FileFragmentation = 0;
                    }

                    // A lifted comparison is false when the size is null, so null and 0 both skip
                    // this. The string then keeps its previous value, which starts as null.
                    if (FragmentedFilesSize > 0)
                    {
                        // Wraps the formatted size in brackets. For example, if FormatBytes
                        // returns "1 MB", the stored text is "(1 MB)".
                        FragmentedFilesSizeFmt = "(" + Utils.FormatBytes(FragmentedFilesSize.Value) + ")";
                    }
                    // Same guard as above: null or 0 leaves DataFragmentedFilesSizeFmt unchanged.
                    if (DataFragmentedFilesSize > 0)
                    {
                        DataFragmentedFilesSizeFmt = "(" + Utils.FormatBytes(DataFragmentedFilesSize.Value) + ")";
                    }

                    // 시스템 디스크 or 아닌지
                    SystemDrive = (bool?)RawData.system_drive;
                    // 폴더 개수
                    TotalFolders = (long?)RawData.total_folders;
                    // 드라이브
                    Drive = (string)RawData.drive;
                    // 드라이브명
                    VolumeName = (string)RawData.volume_name;
                    // 여유공간
                    FreeSpace = (long?)RawData.free_space;
                    // 총 파일 용량
                    TotalFilesSize = (long?)RawData.total_files_size;
                    // 파일 개수
                    TotalFiles = (long?)RawData.total_files;
                    // 초과조각 개수
                    ExcessFragment = (long?)RawData.excess_fragment;
                    // pagefile 조각
                    PagefileFragments = (long?)RawData.pagefile_fragments;

                    // defragmented counts and sizes
                    DeFragmentedFiles = (long?)RawData.defragmented_files;
                    // These counts feed FragmentedFilesLeft and DeFragmentedFilesAndFolders. A
                    // null here makes those results 0 and null respectively.
                    DeFragmentedFolders = (long?)RawData.defragmented_folders;
                    // The data counts feed DataFragmentedFilesLeft and
                    // DataDeFragmentedFilesAndFolders in the same way.
                    DataDeFragmentedFiles = (long?)RawData.data_defragmented_files;
                    DataDeFragmentedFolders = (long?)RawData.data_defragmented_folders;
                    // The size keys carry a "total_" prefix, unlike the count keys above.
                    DeFragmentedFilesSize = (long?)RawData.total_defragmented_files_size;
                    DataDeFragmentedFilesSize = (long?)RawData.total_data_defragmented_files_size;
                    // Only a positive size replaces the empty default, so a null or zero size
                    // keeps "".
                    if (DeFragmentedFilesSize > 0)
                    {
                        // Formatted with the same bracket pattern as the fragmented sizes.
                        DeFragmentedFilesSizeFmt = "(" + Utils.FormatBytes(DeFragmentedFilesSize.Value) + ")";
                    }
                    // Same positive-only guard for the data size.
                    if (DataDeFragmentedFilesSize > 0)
                    {
                        DataDeFragmentedFilesSizeFmt = "(" + Utils.FormatBytes(DataDeFragmentedFilesSize.Value) + ")";
                    }

                    // fragmented files
                    Files = new List<FragmentedFile>();
                    // A missing "files" key leaves Files as an empty list rather than null.
                    if (RawData.files == null) return;

                    // Each array element is passed as a dynamic token to FragmentedFile. If one
                    // element throws, the list keeps the items added before it and the catch runs.
                    foreach (var i in RawData.files)
                        Files.Add(new FragmentedFile(i));
                }
            }
            catch
            {
                // The exception is swallowed and the whole raw JSON is logged at Info level, so
                // callers cannot tell a failed parse from a good one.
                Logging.Log(RawData.ToString(), Category.Info, Priority.None);
            }
           
        }
    }
}
