/*
 * Reads whether the system has a reboot pending from a tool's raw result, once the base class has
 * deserialized it, and exposes it as RebootPending.
 */
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{

    #region Result class

    public class OSInfoToolResult : ToolResultModelBase
    {
        public bool RebootPending { get; private set; }

        public OSInfoToolResult(object RawResult)
            : base(RawResult)
        {
           
        }

        public override void Deserialize()
        {
            base.Deserialize();

            try
            {
                // Raw data of any other type is skipped, so RebootPending stays false.
                if (this.RawData is JObject)
                {
                    this.RebootPending = RawData.reboot_pending;
                }
            }
            catch (Exception ex)
            {
                // If reading or converting the value fails, the error is logged rather than
                // rethrown, and RebootPending keeps its earlier value.
                Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium, true);
            }
        }

       
    }

    #endregion

}
