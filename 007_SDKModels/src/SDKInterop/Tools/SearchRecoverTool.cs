namespace talnenia.SDKModels
{
    using System;
    using System.IO;
    using talnenia.SDK.Interop;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Search Recover Tool.
    /// </summary>
    /// <seealso cref="talnenia.SDKModels.ToolModelBase" />
    public class SearchRecoverTool : ToolModelBase
    {
        private long itemsFound = 0;
        /// <summary>
        /// Gets the items found.
        /// </summary>
        /// <value>
        /// The items found.
        /// </value>
        public long ItemsFound
        {
            get { return itemsFound; }
            set { SetProperty(ref itemsFound, value); }
        }

        private string fileFound;

        /// <summary>
        /// Gets or sets the File found.
        /// </summary>
        /// <value>
        /// The File found.
        /// </value>
        public string FileFound
        {
            get { return fileFound; }
            set { SetProperty(ref fileFound, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRecoverTool" /> class.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        public SearchRecoverTool(string profileName = "recommended")
            : base(ToolEnum.SearchRecover, profileName)
        {
            // event
            this.OnItemFound += new ToolItemFoundEventHandler(this.OnItemFoundHandler);
        }

        /// <summary>
        /// Analyzes the volume or folder using the specified profile.
        /// </summary>
        /// <param name="Volume">The volume.</param>
        /// <param name="SmartSearch">If set to true, do smart search.</param>
        /// <param name="StrongScan">If set to true, do strong scan.</param>
        /// <returns>List of deleted items.</returns>
        public SearchRecoverToolResult Analyze(string Volume, bool SmartSearch, bool StrongScan)
        {
            // The counter is reset first because OnItemFoundHandler increments it once per item;
            // without the reset, counts would add up across analyses.
            this.ItemsFound = 0;
            // SmartSearch picks "recommended", otherwise "deep". This overload passes its own
            // profile name instead of relying on the one given to the constructor.
            var profile = SmartSearch ? "recommended" : "deep";
            var props = new JObject()
            {
                ["volume"] = Volume,
                ["strong_scan"] = StrongScan
            };

            // The cast throws InvalidCastException if PerformAction returns anything other than a
            // SearchRecoverToolResult.
            return (SearchRecoverToolResult)this.PerformAction(profile, ActionEnum.Analyze, props.ToString(), false, string.Empty);
        }

        /// <summary>
        /// Analyzes the volum/folder found in drive.
        /// </summary>
        /// <param name="Drive">The drive.</param>
        /// <returns>List of deleted items.</returns>
        public SearchRecoverToolResult Analyze(int Drive)
        {
            // The counter is reset for the same reason as in the other overload; this one passes
            // no profile name.
            this.ItemsFound = 0;
            var props = new JObject()
            {
                ["drive"] = Drive,
            };

            return (SearchRecoverToolResult)this.PerformAction(ActionEnum.Analyze, props.ToString(), true, string.Empty);
        }

        /// <summary>
        /// Recovers the specified items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="DestFolder">The dest folder.</param>
        /// <returns>The recovery result.</returns>
        public SearchRecoverToolResult Recover(SearchRecoverToolResult items, string DestFolder)
        {
            var props = new JObject();
            // A null items argument throws here, before anything is sent.
            var resultObj = items.GetSelectedItems();
            props["volume"] = items.Volume;
            // The selection is round-tripped through JSON text so it can be embedded as a JObject.
            // JObject.Parse throws if the serialized value is not a JSON object, such as an array
            // or null.
            props["selected_items"] = JObject.Parse(JsonConvert.SerializeObject(resultObj));
            props["dest_folder"] = DestFolder;

            return (SearchRecoverToolResult)this.PerformAction(ActionEnum.Recover, props.ToString(), true, string.Empty);
        }

        /// <summary>
        /// Previews the specified item to a given destination folder.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="DestFolder">The destination folder.</param>
        /// <returns>Always true.</returns>
        public bool Preview(SearchRecoverItem item, string DestFolder)
        {
            return true;
        }

        /// <summary>
        /// This handler is attached in the constructor, so it runs for every item-found event this
        /// tool raises.
        /// </summary>
        internal void OnItemFoundHandler(object sender, ItemEventArgs e)
        {
            try
            {
                var model = (ToolModelBase)sender;
                // The Path of the event holds JSON text whose keys are cond, name, path, size, del
                // and err.
                dynamic resItem = JObject.Parse(e.Path);
                // The value is converted to int and then to the enum, without being checked
                // against the defined members.
                var cond = (SRFileCondition)(int)(resItem.cond);
                var name = (string)(resItem.name);
                var path = (string)(resItem.path);
                var size = (long)(resItem.size);
                var dateDel = (DateTime)(resItem.del);
                var err = (int)(resItem.err);
                // A malformed item throws before this line and is caught below, so it is neither
                // counted nor shown in FileFound.
                this.ItemsFound++;
                this.FileFound = name;
                var file = new SRFileFound(name, path, size, dateDel, cond, err);
            }
            catch
            {
            }
        }
    }
}
