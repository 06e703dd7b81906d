/*
 * Represents one registry problem reported by a tool. Deserialize fills the root, key, description
 * and problem type from a JSON object, and UpdateExclusions sends that key to the tool's
 * configuration as an exclusion.
 */
using System;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class RegistryCleanerItem : BaseProblemItem
    {
        public long Root { get; private set; }
        public string KeyName { get; private set; }
        public string ValueName { get; private set; }
        public string ValueData { get; private set; }
        public RegProblemType ProblemType { get; private set; }

        public RegistryCleanerItem(object item, ToolResultModelBase parent) : base(item, parent) { }

        public override void UpdateExclusions()
        {
            try
            {
                // Builds {"excluded_keys":{"key":KeyName}}, so Deserialize must have set KeyName
                // first; any exception from building or sending the config is discarded.
                JObject exclusions = new JObject(new JProperty("excluded_keys", new JObject(new JProperty("key", KeyName))));
                SDKModel.ToolManager.UpdateToolConfig((int)ToolID, exclusions.ToString());
            }
            catch (Exception)
            {
            }
        }

        public override void Deserialize()
        {
            base.Deserialize();

            if (RawData is JObject)
            {
                ItemsFound = 1;
                Root = RawData.root;
                KeyName = RawData.key;
                Description = RawData.problem;
                ProblemType = (RegProblemType)RawData.problem_type;

                if (ProblemType == RegProblemType.InvalidValue)
                {
                    // Only invalid-value problems read a value name, taken from the first entry of
                    // the values array.
                    ValueName = RawData.values[0].name;
                }
            }
        }
    }
}
