using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// An instance of this class is used to perform operations on this SDK tool.
    /// </summary>
    public class AcceleWriteTool : ToolModelBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Called by the host, passing in the name of the profile in which the tool was invoked.
        /// </summary>
        /// <param name="profileName">Name of the current profile.</param>
		public AcceleWriteTool(string profileName = "system_drive") : base(ToolEnum.AcceleWrite, profileName)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs a synchronous GetStatus action on this tool.
        /// </summary>
        public AcceleWriteToolResult GetStatus()
        {
            // The direct cast throws if PerformAction returns anything other than an
            // AcceleWriteToolResult.
            return (AcceleWriteToolResult)PerformAction(ActionEnum.GetStatus);
        }

        /// <summary>
        /// Performs a synchronous Enable action on this tool.
        /// </summary>
        public AcceleWriteToolResult Enable()
        {
            return (AcceleWriteToolResult)PerformAction(ActionEnum.Enable);
        }

        /// <summary>
        /// Performs a synchronous Disable action on this tool.
        /// </summary>
        public AcceleWriteToolResult Disable()
        {
            return (AcceleWriteToolResult)PerformAction(ActionEnum.Disable);
        }

        #endregion
    }

    /// <summary>
    /// An instance of this class is the result of performing an action on the AcceleWrite SDK tool.
    /// </summary>
    public class AcceleWriteToolResult : ToolResultModelBase
    {
        #region Properties

        /// <summary>
        /// This value represents the total fragmentation prevented since the driver was reset.
        /// </summary>
        public long? FragmentsPreventedSinceReset { get; private set; }

        /// <summary>
        /// This value represents the total fragmentation prevented since the driver was installed.
        /// </summary>
        public long? FragmentsPreventedSinceInstall { get; private set; }

        /// <summary>
        /// If true, the driver is enabled.
        /// </summary>
        public bool? IsDriverEnabled { get; private set; }

        /// <summary>
        /// If true, the driver is installed.
        /// </summary>
        public bool? IsDriverInstalled { get; private set; }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="RawResult">Raw result data object, returned by the host.</param>
        public AcceleWriteToolResult(object RawResult) : base(RawResult)
        {
            // The counters are set only when the key holds a scalar value. Otherwise they stay
            // null, meaning the count is unknown rather than zero.
            if (RawData.total_since_reset is JValue) FragmentsPreventedSinceReset = RawData.total_since_reset;

            if (RawData.total_since_install is JValue) FragmentsPreventedSinceInstall = RawData.total_since_install;

            // The driver flags default to false rather than null, so a missing or non-scalar key
            // reads as not enabled or not installed.
            IsDriverEnabled = false;
            if (RawData.driver_enabled is JValue) IsDriverEnabled = (bool)RawData.driver_enabled;

            IsDriverInstalled = false;
            if (RawData.driver_installed is JValue) IsDriverInstalled = (bool)RawData.driver_installed;
        }

        /// <summary>
        /// Creates AcceleWriteItem instances for each of the items returned in this tool result.
        /// </summary>
        public override void DeserializeItems()
        {
            // Base items are added first; drive items are appended after them.
            base.DeserializeItems();
            // When drives is missing or not an array, no drive items are added and the call does
            // not fail.
            if (RawData.drives is JArray)
            {
                foreach (var item in RawData.drives)
                {
                    // Each drive item keeps this result as its parent.
                    Items.Add(new AcceleWriteItem(item, this));
                }
            }
        }

        #endregion
    }
}
