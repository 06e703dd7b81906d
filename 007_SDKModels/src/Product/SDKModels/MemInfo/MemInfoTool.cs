/*
 * Binds the mem_info tool to a profile name, "recommended" unless given, through the base
 * constructor.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class MemoryInfoTool : ToolModelBase
    {
        public MemoryInfoTool(string profileName = "recommended") :
            base(ToolEnum.mem_info, profileName)
        {
        }
    }
}
