namespace SM.SystemShield
{
    /// <summary>
    /// Type of list to be modified
    /// </summary>
    internal enum Exlusion
    {
        /// <summary>
        /// List of Extensions
        /// </summary>
        Ext = 0,

        /// <summary>
        /// List of Files
        /// </summary>
        File = 1,

        /// <summary>
        /// List of Folders
        /// </summary>
        Folder = 3
    }
}
