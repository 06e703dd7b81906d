/*
 * Reads an incinerator tool result into nullable settings: install and enable state, context-menu
 * flags, wipe pass count, wipe method and wipe pattern. The settings are filled only after base
 * deserialization, and only when the result is a JObject with ERROR_SUCCESS. Otherwise they stay
 * null.
 */
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace talnenia.SDKModels
{
    public class IncineratorResult : ToolResultModelBase
    {
        public IncineratorResult(object RawResult) : base(RawResult)
        {
        }

        public bool? IsInstalled { get; private set; }

        public bool? IsEnabled { get; private set; }

        public bool? RecycleBinCtxMenu { get; private set; }

        public bool? SentToIncinerator { get; private set; }

        public bool? SentToContextMenu { get; private set; }

        public bool? InciterateNow { get; private set; }

        public int? WipePass { get; private set; }

        public WipeMethodEnum WipeMethod { get; private set; }

        public string WipePattern { get; private set; }

        public override void Deserialize()
        {
            base.Deserialize();

            // Fields are read in order. A missing or mistyped field throws, and the empty catch
            // swallows it, so properties set before it keep their values while later ones stay
            // null.
            if (this.RawData is JObject && this.ErrorCode == ErrorEnum.ERROR_SUCCESS)
            {
                try
                {
                    dynamic data = this.RawData;

                    IsInstalled = (bool)data.is_installed;

                    IsEnabled = (bool)data.enabled;

                    RecycleBinCtxMenu = (bool)data.rb_enabled;

                    SentToIncinerator = (bool)data.send_to;

                    SentToContextMenu = (bool)data.send_to_context;

                    InciterateNow = (bool)data.inc_now;

                    // Assigned through the dynamic conversion to int?, not an explicit cast like
                    // the bool fields above.
                    WipePass = data.wipe_pass;

                    WipeMethod = (WipeMethodEnum)data.wipe_method;

                    WipePattern = data.wipe_pattern;
                }
                catch
                {
                }
            }
        }
    }
}
