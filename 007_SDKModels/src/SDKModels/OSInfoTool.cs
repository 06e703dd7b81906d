/*
 * Binds the base tool to ToolEnum.OSInfo and exposes a typed PerformAction.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class OSInfoTool : ToolModelBase
    {

        public OSInfoTool(string profileName) : base(ToolEnum.OSInfo, profileName)
        { 

        }

        new public OSInfoToolResult PerformAction(ActionEnum action,string Profile,bool SaveResult )
        {
            // Forwards with an empty last argument; a result of another type throws
            // InvalidCastException.
            return (OSInfoToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }


}
