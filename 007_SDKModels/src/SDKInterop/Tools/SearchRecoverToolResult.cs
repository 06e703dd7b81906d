namespace talnenia.SDKModels
{
    using System;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Search Recover tool result: the deleted files found on a volume.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.ToolResultModelBase" />
    public class SearchRecoverToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Gets the volume or folder that was searched.
        /// </summary>
        public string Volume { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRecoverToolResult"/> class.
        /// </summary>
        /// <param name="RawResult">The raw result.</param>
        /// <param name="parent">The parent.</param>
        public SearchRecoverToolResult(object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
        }

        /// <summary>
        /// Adds the deleted files to the Items list.
        /// </summary>
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            this.Volume = this.RawData.volume;
            if (this.RawData.items is JArray)
            {
                foreach (var item in this.RawData.items)
                {
                    this.Items.Add(new SearchRecoverItem(item, this));
                }
            }
        }
    }

    /// <summary>
    /// A deleted file found by Search Recover: JSON {cond, name, path, size, del, err}.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseProblemItem" />
    public class SearchRecoverItem : BaseProblemItem
    {
        /// <summary>
        /// Gets the path.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the date deleted.
        /// </summary>
        public DateTime? DateDeleted { get; private set; }

        /// <summary>
        /// Gets the condition.
        /// </summary>
        public SRFileCondition Condition { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRecoverItem"/> class.
        /// </summary>
        /// <param name="item">The raw item.</param>
        /// <param name="parent">The parent.</param>
        public SearchRecoverItem(object item, ToolResultModelBase parent)
            : base(item, parent)
        {
        }

        /// <summary>
        /// Reads the file data.
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();
            if (this.RawData is JObject)
            {
                this.ItemsFound = 1;
                this.DisplayName = this.RawData.name;
                this.Path = this.RawData.path;
                this.SpaceOccupied = this.RawData.size ?? 0;
                this.DateDeleted = this.RawData.del;
                this.Condition = (SRFileCondition)(int)(this.RawData.cond ?? SRFileCondition.Unknown);
            }
        }
    }
}
