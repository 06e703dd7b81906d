namespace talnenia.SDKModels
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Item event args.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseEventArgs" />
    public class ItemEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Gets the item ID.
        /// </summary>
        /// <value>
        /// The item ID.
        /// </value>
        public int ItemID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public int ErrorCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to Skip this item.
        /// </summary>
        /// <value>
        ///   <c>true</c> if skip; otherwise, <c>false</c>.
        /// </value>
        public bool Skip
        {
            // Skip is the only member with a public setter, so it is the one value a handler can
            // change after construction.
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemEventArgs"/> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="action">The action.</param>
        /// <param name="itemID">The item identifier.</param>
        /// <param name="path">The path.</param>
        /// <param name="error">The error.</param>
        public ItemEventArgs(int Index, int toolID, int level, int action, int itemID, string path, int error, bool skip) :
          base(Index, toolID, level, action)
        {
            this.ItemID = itemID;
            // In the item-found handler of SearchRecoverTool this value is parsed as JSON object
            // text rather than used as a file path.
            this.Path = path;
            this.ErrorCode = error;
            // Skip starts from the value the raiser passed rather than from false.
            this.Skip = skip;
        }
    }
}
