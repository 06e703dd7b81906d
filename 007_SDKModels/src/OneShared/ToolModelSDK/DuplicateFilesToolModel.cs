/*
 * Builds a duplicate-file search request as one JSON object. The object holds the match criteria,
 * the skip options and, when given, the location, mask and exclusion lists. Its serialized text
 * goes to the inherited PerformAction, and the reply is cast to DuplicateFilesToolResult. That
 * result reads the scanned, found and wasted-space totals from its raw JSON. It turns each entry
 * of the "duplicates" array into a DuplicateFilesItem, which reads name, folder, size and
 * timestamp and starts unselected.
 */
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace talnenia.SDKModels
{
    public class DuplicateFilesTool : ToolModelBase
    {
        public DuplicateFilesTool(string profileName)
            : base(ToolEnum.Tool_DuplicateFiles, profileName)
        {

        }
        public DuplicateFilesToolResult Search(List<string> SearchLocation, List<String> SearchMask, List<String> ExludedFolders, List<String> ExludedMask, bool MatchFilename, bool MatchFileSize, bool  MatchTimestamp, bool MatchContent, bool SkipHidden, bool SkipSystem)
        {

            // The four criteria flags and two skip flags are written even when false, so every
            // request carries all six keys.
            JObject actionObject = new JObject();
            
            //Criteria
            actionObject["match_filename"] = MatchFilename;
            actionObject["match_filesize"] = MatchFileSize;
            actionObject["match_tiemestamp"] = MatchTimestamp;
            actionObject["match_content"] = MatchContent;

            //Options
            actionObject["skip_hidden"] = SkipHidden;
            actionObject["skip_system"] = SkipSystem;

            // A null list is left out of the request rather than sent as JSON null, while an empty
            // list is still sent as an empty array.
            if (SearchLocation != null)
            {
                actionObject["search_location"] = JToken.FromObject(SearchLocation);
            }
            if (SearchMask != null)
            {
                actionObject["search_mask"] = JToken.FromObject(SearchMask);
            }
            if (ExludedFolders != null)
            {
                // The key contains a literal dot, so it is one flat property named
                // "exclusions.folders", not a nested object.
                actionObject["exclusions.folders"] = JToken.FromObject(ExludedFolders);
            }
            if (ExludedMask != null)
            {
                actionObject["exclusions.exts"] = JToken.FromObject(ExludedMask);
            }


            // If PerformAction returns a non-null object of another type for this action, the cast
            // throws InvalidCastException.
            return (DuplicateFilesToolResult)PerformAction(ActionEnum.Action_OLDSOP_Search, actionObject.ToString(), false);
        }
        public DuplicateFilesToolResult Delete()
        {
            return null;
        }
    }
    public class DuplicateFilesToolResult : ToolResultModelBase
    {
        public long FilesScanned { get; set; }
        public long WastedSpace { get; set; }
        public int DuplicatesFound { get; set; }


        public List<string> SearchLocation { get; set; }
        public DuplicateFilesToolResult(object RawResult) : base(RawResult, null)
        {
        }
        public override void Deserialize()
        {
            base.Deserialize();
            // Totals are read only when the raw data is a JSON object; otherwise they keep their
            // default of zero, and the dynamic assignments convert the JSON values to long and int
            // at runtime.
            if (RawData is JObject)
            {
                FilesScanned = RawData.files_scanned;
                DuplicatesFound = RawData.duplicates_found;
                WastedSpace = RawData.wasted_space;
            }
        }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // A missing or non-array "duplicates" value adds no items; each array element becomes
            // one item that has this result as its parent.
            if (RawData.duplicates is JArray)
            {
                foreach (dynamic d in RawData.duplicates)
                {
                    this.Items.Add(new DuplicateFilesItem(d, this));
                }
            }
        }
    }
    public class DuplicateFilesItem : BaseProblemItem
    {
        public string FileName { get; private set; }
        public string Folder { get; private set; }
        public long Size { get; set; }
        public DateTime TimeStamp { get; private set; }
        public DuplicateFilesItem(object item, ToolResultModelBase parent)
            : base(item, parent)
        { }
        public override void Deserialize()
        {
            base.Deserialize();
            if (RawData is JObject)
            {
                FileName = RawData.file_name;
                Folder = RawData.folder;
                Size = RawData.size;
                TimeStamp = RawData.time_stamp;
                // Each newly read item starts unselected, whatever the raw data holds.
                IsSelected = false;
            }
        }
    }
}
