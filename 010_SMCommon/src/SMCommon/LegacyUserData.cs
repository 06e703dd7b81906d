/*
 * Plain data holders for table-shaped user data. Most tables are arrays of NameValueColumns pairs,
 * while history rows use HistoryColumns with one string per column. Every array and string starts
 * out null and the setters store whatever they are given, so readers must handle null as well as
 * empty arrays. Only HistoryColumns.DateTime does any work, by formatting the stored timestamp on
 * each read.
 */
namespace talnenia.Controller
{
    using System;

    /// <summary>
    /// Groups four independent name/value tables, and any of them may be left null while the others
    /// are set.
    /// </summary>
    public class LegacyUserData
    {
        private NameValueColumns[] startupOptimizerKeepOnTable = null;    
        private NameValueColumns[] userSettingsTable = null;    
        private NameValueColumns[] activeCareInternetTools = null;    
        private NameValueColumns[] activeCareWindowsTools = null;    

        public NameValueColumns[] StartupOptimizerKeepOnTable
        {
            get { return this.startupOptimizerKeepOnTable; }
            set { this.startupOptimizerKeepOnTable = value; }
        }

        public NameValueColumns[] UserSettingsTable
        {
            get { return this.userSettingsTable; }
            set { this.userSettingsTable = value; }
        }

        public NameValueColumns[] ActiveCareInternetTools
        {
            get { return this.activeCareInternetTools; }
            set { this.activeCareInternetTools = value; }
        }

        public NameValueColumns[] ActiveCareWindowsTools
        {
            get { return this.activeCareWindowsTools; }
            set { this.activeCareWindowsTools = value; }
        }
    }

    /// <summary>
    /// Wraps a single name/value array and adds no checks of its own.
    /// </summary>
    public class HomePageTable
    {
        private NameValueColumns[] data = null;    

        public NameValueColumns[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }
    }

    /// <summary>
    /// Same shape as HomePageTable, but its rows are HistoryColumns.
    /// </summary>
    public class HistoryTable
    {
        private HistoryColumns[] data = null;    

        public HistoryColumns[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }
    }

    /// <summary>
    /// One row of a name/value table, where the public Name and Value map onto the columnName and
    /// columnValue fields.
    /// </summary>
    public class NameValueColumns
    {
        private string columnName = null;    
        private string columnValue = null;    

        public string Name
        {
            get { return this.columnName; }
            set { this.columnName = value; }
        }

        public string Value
        {
            get { return this.columnValue; }
            set { this.columnValue = value; }
        }
    }

    public class HistoryColumns
    {
        /// <summary>
        /// Every column, including the item count and the timestamp, is kept as a string, so
        /// nothing is parsed or range-checked on assignment.
        /// </summary>
        private string toolID = null;    
        private string toolName = null;    
        private string itemsCount = null;    
        private string type = null;    
        private string timeStamp = null;    
        private string actionDescr = null;    

        public string ToolID
        {
            get { return this.toolID; }
            set { this.toolID = value; }
        }

        public string ToolName
        {
            get { return this.toolName; }
            set { this.toolName = value; }
        }

        public string ItemsCount
        {
            get { return this.itemsCount; }
            set { this.itemsCount = value; }
        }

        public string Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public string TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = value; }
        }

        public string ActionDescr
        {
            get { return this.actionDescr; }
            set { this.actionDescr = value; }
        }

        /// <summary>
        /// Computed rather than stored: each read passes the current TimeStamp to
        /// Utils.GetDateAndTimeString, so changing TimeStamp changes this value, and there is no
        /// setter.
        /// </summary>
        public string DateTime
        {
            get
            {
                return Utils.GetDateAndTimeString(this.TimeStamp);
            }
        }
    }
}
