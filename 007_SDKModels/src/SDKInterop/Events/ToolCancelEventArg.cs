namespace talnenia.SDKModels
{
    using System.ComponentModel;

    /// <summary>
    /// Tool Cancel Event Arg.
    /// </summary>
    /// <remarks>
    /// Set Cancel (from EventArgs) to cancel event.
    /// </remarks>
    /// <seealso cref="System.ComponentModel.CancelEventArgs" />
    public class ToolCancelEventArg : CancelEventArgs
    {
        /// <summary>
        /// Gets the tool identifier.
        /// </summary>
        /// <value>
        /// The tool identifier.
        /// </value>
        public int ToolID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public int Level
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolCancelEventArg" /> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="Level">The level.</param>
        /// <param name="toolID">The tool identifier.</param>
        public ToolCancelEventArg(int Index, int Level, int toolID) :
            base(false)
        {
            // Passing false to the base makes Cancel start false, so nothing is cancelled unless a
            // handler sets it.
            this.ToolID = toolID;
            this.Index = Index;
            // The constructor takes Index, Level, toolID, while BaseEventArgs takes toolID before
            // level. Swapped int arguments still compile.
            this.Level = Level;
        }
    }
}
