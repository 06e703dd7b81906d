namespace talnenia.SDKModels
{
    using System;

    /// <summary>
    /// Base event args of all the events in SDKModels.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class BaseEventArgs : EventArgs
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
        /// Gets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public int Action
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
        /// Initializes a new instance of the <see cref="BaseEventArgs"/> class.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <param name="toolID">The tool identifier.</param>
        /// <param name="level">The level.</param>
        /// <param name="action">The action.</param>
        public BaseEventArgs(int Index, int toolID, int level, int action)
        {
            // All four values are fixed at construction; the private setters mean every handler of
            // an event sees exactly what the raiser passed.
            this.ToolID = toolID;
            this.Level = level;
            this.Action = action;
            // The parameter has the same name as the property, so the this qualifier is what
            // assigns the property; without it the parameter would be assigned to itself.
            this.Index = Index;
        }
    }
}
