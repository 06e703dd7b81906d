/*
 * Holds the privacy shield state parsed from a tool result: a SmartScreen mode and five nullable
 * feature flags. Deserialize fills them from the raw data. After a clean action, or with no data,
 * the flags stay null and SmartScreen reads as RequireAdmin.
 */
using talnenia.SDK.Interop;
using System;

namespace talnenia.SDKModels
{
    #region Result class


    /// <summary>
    /// The implicit values are Off 0, Prompt 1 and RequireAdmin 2, and smartscreen_status returns
    /// them as ints.
    /// </summary>
    public enum SmartScreenEnum
    {
        Off,
        Prompt,
        RequireAdmin
    }

    public class PrivacyShieldToolResult : ToolResultModelBase
    {
        string m_smartscreen_status_str;
        /// <summary>
        /// Each read converts the stored string: "Prompt" gives 1, "Off" gives 0, and
        /// "RequireAdmin", null or any other string gives 2. The setter discards its value, so only
        /// Deserialize changes this state.
        /// </summary>
        public int smartscreen_status
        {
            get
            {
                switch (m_smartscreen_status_str)
                {
                    case "Prompt":
                        return (int)SmartScreenEnum.Prompt;
                    case "Off":
                        return (int)SmartScreenEnum.Off;
                    case "RequireAdmin":
                    default:
                        return (int)SmartScreenEnum.RequireAdmin;
                }
            }
            private set
            {
            }
        }
        public bool? telemetry_enabled { get; private set; }
        public bool? wifisense_enabled { get; private set; }
        public bool? wudo_enabled { get; private set; }
        public bool? location_enabled { get; private set; }
        public bool? feedback_enabled { get; private set; }

        public PrivacyShieldToolResult(object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
           
        }

        public override void Deserialize()
        {
            base.Deserialize();

            // Clean results skip parsing, so the state properties keep their defaults.
            if (this.RawData == null || this.Action == ActionEnum.EN_ACT_CLEAN)
            {
                return;
            }
            //get the Privacy Shield current state
            m_smartscreen_status_str = RawData.smartscreen_status;
            telemetry_enabled = RawData.telemetry_enabled;
            wifisense_enabled = RawData.wifisense_enabled;
            wudo_enabled = RawData.wudo_enabled;
            location_enabled = RawData.location_enabled;
            feedback_enabled = RawData.feedback_enabled;
           
        }
      
    }

    #endregion


}
