using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /**********************************************************/
    // Class : StorageInfoTool
    /**********************************************************/
    public class StorageInfoTool : ToolModelBase
    {
        /**********************************************************/
        // Function : constructor
        /**********************************************************/
        public StorageInfoTool(string profileName = "recommended")
            : base(ToolEnum.STORAGEINFO, profileName, null, null)
        {
        }
    }
}
