/*
 * Deserializes a startup folder entry by running the file-level reading first, so FileExists is
 * filled, then taking enabled, is_running and reference from the same JSON object.
 */
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class StartupFolderItem : StartupFileItem
    {
        public string Reference { get; private set; }

        public StartupFolderItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            // Any exception while reading is logged at low priority and swallowed, so fields
            // assigned before the failing one keep their new values and later ones keep their old
            // ones.
            try
            {
                if (this.RawData is JObject)
                {
                    if ((this.RawData.enabled as JValue) is JValue)
                    {
                        this.Enabled = (bool)this.RawData.enabled;
                    }

                    if ((this.RawData.is_running as JValue) is JValue)
                    {
                        this.IsRunning = (bool)this.RawData.is_running;
                    }

                    this.Reference = (string)this.RawData.reference;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }
        }
    }
}
