using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    #region Tool class

    public class PrivacyShieldTool : ToolModelBase
    {
        public PrivacyShieldTool(string profileName = "recommended")
            : base(ToolEnum.EN_TOOLID_PRIVACYSHIELD, profileName, null)
        {
         
        }

        public PrivacyShieldToolResult PerformPrivacyShieldAction(ActionEnum action, bool? disable_wifisense, string smart_mode, bool? disable_telemetry, bool? disable_wudo, bool SaveResult)
        {
                       
            JObject json = new JObject();

            if (disable_telemetry != null)
                json["disable_telemetry"] = disable_telemetry;
            if (disable_wifisense != null)
                json["disable_wifisense"] = disable_wifisense;
            if (smart_mode != null)
                json["smart_screen"] = smart_mode.ToString();
            if (disable_wudo != null)
                json["disable_wudo"] = disable_wudo;
            return (PrivacyShieldToolResult)PerformAction(action, json.ToString(), SaveResult);
        }
        
    }


    #endregion

   
}
