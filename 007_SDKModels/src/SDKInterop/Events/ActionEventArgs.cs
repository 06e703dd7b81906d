namespace talnenia.SDKModels
{
    /// <summary>
    /// Action event args.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.BaseEventArgs" />
    public class ActionEventArgs : BaseEventArgs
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
        /// Initializes a new instance of the <see cref="ActionEventArgs" /> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="action">The action.</param>
        /// <param name="msg">The message.</param>
        public ActionEventArgs(int Index, int toolID, int level, int action, string msg) :
              base(Index, toolID, level, action)
        {
            // The message is stored as passed, with no null or empty check, and only this
            // constructor can set it because the setter is private.
            this.Msg = msg;
        }
    }
}
