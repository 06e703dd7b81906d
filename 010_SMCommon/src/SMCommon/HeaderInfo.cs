namespace talnenia.Controller
{
    /// <summary>
    /// Plain data holder with no validation. Every string property starts as null and Silent as
    /// false until a caller sets them, so readers must handle unset fields.
    /// </summary>
    public class HeaderInfo
    {
        #region Private Properties
        bool _silent;
        string _userName;
        string _callstackCRC;
        string _exceptionClass;
        string _exceptionMessage;
        string _build;
        string _lang;
        string _os;

        #endregion

        #region Public Properties
        /// <summary>
        /// Defaults to false, so a header built without setting it is not silent.
        /// </summary>
        public bool Silent { get => _silent; set => _silent = value; }

        /// <summary>
        /// Get or Set Username
        /// </summary>
        public string UserName { get => _userName; set => _userName = value; }
        /// <summary>
        /// Get or Set CallstackCRC
        /// </summary>
        public string CallstackCRC { get => _callstackCRC; set => _callstackCRC = value; }
        /// <summary>
        /// Get or Set Class
        /// </summary>
        public string ExceptionClass { get => _exceptionClass; set => _exceptionClass = value; }
        /// <summary>
        /// Get or Set Message
        /// </summary>
        public string ExceptionMessage { get => _exceptionMessage; set => _exceptionMessage = value; }
        /// <summary>
        /// Get or Set Build
        /// </summary>
        public string Build { get => _build; set => _build = value; }
        /// <summary>
        /// Get or Set Language
        /// </summary>
        public string Language { get => _lang; set => _lang = value; }
        /// <summary>
        /// Get or Set OS
        /// </summary>
        public string OS { get => _os; set => _os = value; }
        #endregion
    }
}
