/*
 * Fills a startup task entry from a JSON object after the base parse: enabled flag, author,
 * creation date, path, source and version. The path is also copied into FileName. Raw data that is
 * not a JObject leaves every field untouched, and exceptions inside the parse are logged at low
 * priority instead of propagating.
 */
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using System;

namespace talnenia.SDKModels
{
    /*********************************************************/
    // Class : StartupTaskItem
    /*********************************************************/
    public class StartupTaskItem : StartupItemBase
    {
        public string Author { get; private set; }
        public string Created { get; private set; }
        public string Path { get; private set; }
        public string Source { get; private set; }
        public string Version { get; private set; }

        /*********************************************************/
        // Function : constructor
        /*********************************************************/
        public StartupTaskItem(object item, ToolResultModelBase parent) : base(item, parent)
        {
        }


        /*********************************************************/
        // Function : Deserialize
        /*********************************************************/
        public override void Deserialize()
        {
            // This call sits outside the try, so an exception from the base parse is not logged
            // here but reaches the caller.
            base.Deserialize();
            try
            {
                // enabled is boolean
                if (this.RawData is Newtonsoft.Json.Linq.JObject)
                {
                    // The assignments run in order, so a conversion that throws stops the rest and
                    // leaves the later properties at their earlier values.
                    this.Enabled = (bool)this.RawData.enabled;
                    this.Author = (string)this.RawData.author;
                    // The creation date comes from the date key and is kept as raw text, with no
                    // date parsing.
                    this.Created = (string)this.RawData.date;
                    this.Path = (string)this.RawData.path;
                    // FileName takes the task path, so both hold the same string.
                    this.FileName = this.Path;
                    this.Source = (string)this.RawData.source;
                    this.Version = (string)this.RawData.version;
                }
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }
        }
    }
}
