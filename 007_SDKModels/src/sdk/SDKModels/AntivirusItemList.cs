using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class AntivirusItemList : List<AntivirusItem>
    {
        public AntivirusItemList(dynamic items)
        {
            // Non-array input, including null, leaves this list empty without throwing.
            if (items is JArray)
            {
                foreach (var item in items)
                {
                    Add(new AntivirusItem(item));
                }
            }
        }
    }
}
