using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// An instance of this class is used to perform operations on this SDK tool.
    /// </summary>
    public class ConnectionRepairTool : ToolModelBase
    {
        /// <summary>
        /// Called by the host, passing in the name of the profile in which the tool was invoked.
        /// </summary>
        /// <param name="profileName">Name of the current profile.</param>
		public ConnectionRepairTool(string profileName) : base(ToolEnum.ConnectionRepair)
		{
			// The base constructor is not given the profile name, so it is assigned here after
			// base construction.
			ProfileName = profileName;
		}

    }
}
