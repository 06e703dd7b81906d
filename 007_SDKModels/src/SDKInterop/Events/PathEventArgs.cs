namespace talnenia.SDKModels
{
    /// <summary>
    /// Path event args.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseEventArgs" />
    public class PathEventArgs : BaseEventArgs
    {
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
        /// Initializes a new instance of the <see cref="PathEventArgs"/> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="path">The path.</param>
        public PathEventArgs(int Index, int toolID, int level, string path) :
          base(Index, toolID, level, 0)
        {
            // Action is always passed to the base as 0, since path events take no action argument;
            // only Path is added here.
            this.Path = path;
        }
    }
}
