using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class AntiSpywareItemList : List<AntiSpywareItem>
    {
        public AntiSpywareItemList(dynamic items)
        {
            // Input that is not a JSON array, including null, gives an empty list instead of
            // throwing.
            if (items is JArray)
            {
                foreach (var item in items)
                {
                    Add(new AntiSpywareItem(item));
                }
            }
        }
    }
}
