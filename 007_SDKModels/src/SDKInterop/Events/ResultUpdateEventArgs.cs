namespace talnenia.SDKModels
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Result Update Event Args
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseEventArgs" />
    public class ResultUpdateEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Gets the files found.
        /// </summary>
        /// <value>
        /// The files found.
        /// </value>
        public long FilesFound
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the space occupied.
        /// </summary>
        /// <value>
        /// The space occupied.
        /// </value>
        public long SpaceOccupied
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultUpdateEventArgs"/> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="action">The action.</param>
        /// <param name="Data">The data.</param>
        public ResultUpdateEventArgs(int Index, int toolID, int level, int action, dynamic Data) :
          base(Index, toolID, level, action)
        {
            // Data is dynamic. Anything that is not a JObject, including null, leaves both counts
            // at their default of 0.
            if (Data is JObject)
            {
                // Both members are bound and converted to long at run time, so a failed lookup or
                // conversion throws from this constructor.
                this.FilesFound = Data.items_found;
                this.SpaceOccupied = Data.space_occupied;
            }
        }
    }
}
