using System;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class StoredPasswordItem : BaseProblemItem
    {
        #region Additional properties as needed.

        public int? Type
        {
            get; private set;
        }

        public string Target
        {
            get; private set;
        }

        public string UserName
        {
            get; private set;
        }

        public string Comment
        {
            get; private set;
        }

        public StoredPasswordItem(object item, ToolResultModelBase parent)
            : base(item, parent) { }

        #endregion

        #region Inherited virtual methods that can be overriden.

        public override void Deserialize()
        {
            base.Deserialize();
            // Raw data that is not a JSON object leaves all four properties null and ItemsFound
            // unchanged.
            if (RawData is JObject)
            {
                // Nullable and string casts yield null for a missing key instead of throwing.
                Type = (int?)RawData.type;
                Target = (string)RawData.target_name;
                UserName = (string)RawData.user_name;
                Comment = (string)RawData.comment;
                // Each stored entry counts as exactly one found item.
                ItemsFound = 1;
            }
        }

        #endregion
    }
}
