/*
 * A tool model whose only behaviour is passing ToolEnum.TT_TUNEUP and the given profile name to
 * ToolModelBase.
 */
using talnenia.Controller;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// System Clutter
    /// </summary>
    public class SystemClutterToolModel : ToolModelBase 
    {
        public SystemClutterToolModel(string profileName)
            : base(ToolEnum.TT_TUNEUP, profileName)
        {
        }
    }
}
