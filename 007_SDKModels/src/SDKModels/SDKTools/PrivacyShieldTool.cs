/*
 * Drives the privacy shield tool. Callers pass the settings to change as nullable values, and only
 * those given are packed into a JSON string for the base PerformAction.
 */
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

        public PrivacyShieldToolResult PerformPrivacyShieldAction(ActionEnum action, bool? disable_feedback, string smart_mode, bool? disable_telemetry, bool? disable_location, bool SaveResult)
        {
                       
            // If every option is null, the payload sent is an empty object, {}.
            JObject json = new JObject();

            if (disable_telemetry != null)
                json["disable_telemetry"] = disable_telemetry;
            if (disable_feedback != null)
                json["disable_feedback"] = disable_feedback;
            // The smart_mode value is sent under the key smart_screen, not smart_mode.
            if (smart_mode != null)
                json["smart_screen"] = smart_mode.ToString();
            if (disable_location != null)
                json["disable_location"] = disable_location;
            // The base result is cast directly, so a result of another type throws
            // InvalidCastException.
            return (PrivacyShieldToolResult)PerformAction(action, json.ToString(), SaveResult);
        }
        
    }


    #endregion

   
}
