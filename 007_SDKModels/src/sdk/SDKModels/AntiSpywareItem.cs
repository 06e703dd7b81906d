using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class AntiSpywareItem
    {
        public AntiSpywareItem(dynamic item)
        {
            Enabled = false;
            DisplayName = item.display_name;
            State = (SecurityProductState)item.state;
            // Enabled stays false when the enabled field is missing or is an object or array
            // rather than a JSON value.
            if (item.enabled is JValue)
            {
                Enabled = item.enabled;
            }
        }

        public string DisplayName { get; }
        public SecurityProductState State { get; }
        public bool Enabled { get; }
    }
}
