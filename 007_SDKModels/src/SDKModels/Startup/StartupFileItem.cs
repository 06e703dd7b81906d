/*
 * Reads a startup file entry from its JSON record: base deserialization runs first, then an
 * optional file_exists flag fills FileExists, which stays null when the record lacks it or isn't a
 * JSON object.
 */
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class StartupFileItem : StartupItemBase
    {
        public StartupFileItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }

        public bool? FileExists { get; private set; }

        public bool? IsRunning { get; set; }

        public override void Deserialize()
        {
            base.Deserialize();
            
            if (this.RawData is JObject)
            {
                if ((this.RawData.file_exists as JValue) is JValue)
                {
                    this.FileExists = (bool)this.RawData.file_exists;
                }
            }
        }
    }
}
