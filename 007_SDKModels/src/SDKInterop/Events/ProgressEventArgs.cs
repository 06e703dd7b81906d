namespace talnenia.SDKModels
{
    /// <summary>
    /// Progress event args.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseEventArgs" />
    public class ProgressEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Gets the Message.
        /// </summary>
        /// <value>
        /// The Message.
        /// </value>
        public string Msg
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the completed.
        /// </summary>
        /// <value>
        /// The completed.
        /// </value>
        public int Completed
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the total.
        /// </summary>
        /// <value>
        /// The total.
        /// </value>
        public int Total
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="action">The action.</param>
        /// <param name="completed">The completed.</param>
        /// <param name="total">The total.</param>
        /// <param name="msg">The message.</param>
        public ProgressEventArgs(int Index, int toolID, int level, int action, int completed, int total, string msg) :
              base(Index, toolID, level, action)
        {
            // Completed and Total are stored unchecked, so Total may be zero or below Completed.
            // Guard before dividing; for example, 3 of 12 gives 25 percent.
            this.Msg = msg;
            this.Completed = completed;
            this.Total = total;
        }
    }
}
