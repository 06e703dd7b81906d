/*
 * Binds the PC cleaner tool ID and the chosen profile name to the shared tool base.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{

    #region Tool class

    public class PCCleanerTool : ToolModelBase
    {

        public PCCleanerTool(string profileName)
            : base(ToolEnum.EN_TOOLID_PCCLEANER, profileName, null)
        {
         
        }
    }


    #endregion


}
