namespace talnenia.SDKModels
{
    using System;
    using System.IO;

    /// <summary>
    /// SR file found.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class SRFileFound : EventArgs
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string FileName
        {
            // Unlike the other event args here, this type derives from EventArgs directly, so it
            // carries no Index, ToolID, Level or Action.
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
        /// Gets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public long Size
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the date deleted.
        /// </summary>
        /// <value>
        /// The date deleted.
        /// </value>
        public DateTime DateDeleted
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
        /// Gets the cond.
        /// </summary>
        /// <value>
        /// The condition.
        /// </value>
        public SRFileCondition Condition
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SRFileFound"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="path">The path.</param>
        /// <param name="size">The size.</param>
        /// <param name="dateDeleted">The date deleted.</param>
        /// <param name="condition">The cond.</param>
        /// <param name="errorCode">The error code.</param>
        public SRFileFound(string fileName, string path, long size, DateTime dateDeleted, SRFileCondition condition, int errorCode)
        {
            // Every value is stored as given, with nothing checked. FileName and Path may be null
            // and Size may be any long, including negative values.
            this.FileName = fileName;
            this.Path = path;
            this.Size = size;
            this.ErrorCode = errorCode;
            // SearchRecoverTool fills this from the del key of the item JSON.
            this.DateDeleted = dateDeleted;
            this.Condition = condition;
        }
    }
}
