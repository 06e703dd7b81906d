/*
 * Builds a display name for one cleaner finding from the first scalar field found in its JSON
 * data, after the base class has deserialized it.
 */
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class InternetCleanerItem : BaseProblemItem
    {
        /// <summary>
        /// Creates a new instance of internet cleaner items.
        /// </summary>
        /// <param name="item">Raw, non-typed data that identifies a category.</param>
        /// <param name="parent">Parent of this object.</param>
        public InternetCleanerItem(object item, ToolResultModelBase parent) : base(item, parent) { }


        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
        }

        public override void Deserialize()
        {
            // Each item counts as a single finding; this is set before base.Deserialize() runs.
            ItemsFound = 1;

            base.Deserialize();

            // Only JObject data is renamed. The checks run in a fixed order (host, url, folder,
            // file, body, value), and the first JValue wins, so data with both url and file shows
            // the url.
            if (RawData is JObject)
            {
                if (RawData.host is JValue)
                {
                    // Two spaces separate the host from the expiry text.
                    DisplayName = string.Format("{0}  Expires: {1}", RawData.host, RawData.expire);
                }

                else if (RawData.url is JValue)
                {
                    DisplayName = RawData.url;
                }

                else if (RawData.folder is JValue)
                {
                    DisplayName = RawData.folder;
                }

                else if (RawData.file is JValue)
                {
                    DisplayName = RawData.file;
                }

                else if (RawData.body is JValue)
                {
                  	// For example, from "admin" and body "hi" give "[admin] hi".
                  	DisplayName = string.Format("[{0}] {1}", RawData.from, RawData.body);
                }
                else if (RawData.value is JValue)
                {
                  DisplayName = RawData.value;
                }

            }
        }
    }
}
