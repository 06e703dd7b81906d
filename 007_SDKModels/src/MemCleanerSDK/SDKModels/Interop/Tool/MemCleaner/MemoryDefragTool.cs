/*
 * Memory defrag tool model for ToolEnum.MemoryDefragTool, using the "deep" profile by default.
 */
using talnenia.SDK.Interop;




namespace talnenia.SDKModels
{
    public class MemoryDefragTool : ToolModelBase
    {
        public MemoryDefragTool(string profileName = "deep") : base(ToolEnum.MemoryDefragTool, profileName) { }



    }




}
