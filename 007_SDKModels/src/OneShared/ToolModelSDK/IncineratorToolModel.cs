/*
 * Wraps the incinerator actions. IncinerateFiles sends a JSON request with the file list, the pass
 * count and the pattern. GetStatus and EnableIncinerator send their action with no payload and
 * cast the reply to IncineratorResult.
 */
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    public class Incinerator : ToolModelBase
    {
        public Incinerator(string profileName = "recommended") : base(ToolEnum.Tool_Incinerator, profileName)
        {
        }

        public ToolResultModelBase IncinerateFiles(List<string> files, int Pass, string Pattern = "", bool SaveResult = false)
        {
            JObject actionObj = new JObject();
            actionObj["incinerate_files"] = JToken.FromObject(files);
            actionObj["passes"] = new JValue(Pass);
            // Pattern defaults to an empty string, so the "pattern" key is present even when no
            // pattern is given.
            actionObj["pattern"] = new JValue(Pattern);
            return (ToolResultModelBase)PerformAction(ActionEnum.Action_OLDSOP_Incinerate, actionObj.ToString(), SaveResult);
        }
        public IncineratorResult GetStatus()
        {
            return (IncineratorResult)PerformAction(ActionEnum.Action_GetIncineratorStatus, null);
        }

        public bool EnableIncinerator(bool Enable)
        {
            ActionEnum action;
            if (Enable)
            {
                action = ActionEnum.Action_EnableIncinerator;
            }
            else
            {
                action = ActionEnum.Action_DisableIncinerator;
            }
            // Returns true only when the reply's error code equals ErrorSO_OK; any other code
            // gives false.
            return ((IncineratorResult)PerformAction(action, null)).ErrorCode == ErrorEnum.ErrorSO_OK;
        }


    }
}
