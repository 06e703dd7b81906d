/*
 * Turns dynamic, JSON-shaped input into observable collections. Each list constructor wraps every
 * element of its input in a ReliabilityItem or a StabilityIndexValue. A null input leaves the list
 * empty.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace talnenia.SDKModels
{
    public class StabilityIndexValue
    {
        private string value = string.Empty;
        private string time_stamp = string.Empty;
        public StabilityIndexValue(dynamic items)
        {
            // These assignments are bound at runtime, so a value that cannot convert to string
            // throws here.
            value = items.value;
            time_stamp = items.time_stamp;
        }
    }

    public class ReliabilityItemList : System.Collections.ObjectModel.ObservableCollection<ReliabilityItem>
    {
        public ReliabilityItemList(dynamic items)
        {
            if (items == null)
            {
                return;
            }
            // The items must be enumerable at runtime, and each element is passed on as dynamic to
            // the element constructor.
            foreach (var item in items)
            {
                Add( new ReliabilityItem(item) );
            }
        }        
    }

    public class StabilityIndexValueList : System.Collections.ObjectModel.ObservableCollection<StabilityIndexValue>
    {
        public StabilityIndexValueList(dynamic items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                Add(new StabilityIndexValue(item));
            }
        }        
    }
}
