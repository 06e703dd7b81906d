using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class SystemRestoreTool : ToolModelBase
    {
        public SystemRestoreTool(string profileName)
            : base(ToolEnum.SystemRestoreTool, profileName)
        {
        }

        public SystemRestoreToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // Throws InvalidCastException unless the base returns a SystemRestoreToolResult or
            // null.
            return (SystemRestoreToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }
}
