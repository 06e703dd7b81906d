using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class StoredPasswordsToolResult : ToolResultModelBase
    {
        #region Additional properties as needed

        public int StoredPasswords { get; set; }
        public int SystemPasswords { get; set; }
        public int ChromePasswords { get; set; }
        public int FireFoxPasswords { get; set; }

        public StoredPasswordsToolResult(
            object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
        }

        #endregion

        #region Inherited virtual methods that can be overriden.

        public override void DeserializeItems()
        {
            StoredPasswords = 0;
            base.DeserializeItems();
            // A count that is absent or not a plain value keeps its previous value, zero on a
            // fresh object.
            if (RawData.system_passwords is JValue)
            {
                SystemPasswords = (int)RawData.system_passwords;
            }
            if (RawData.chrome_passwords is JValue)
            {
                ChromePasswords = (int)RawData.chrome_passwords;
            }
            if (RawData.firefox_passwords is JValue)
            {
                FireFoxPasswords = (int)RawData.firefox_passwords;
            }
            // System passwords are left out of the total: chrome 3, firefox 2, system 4 gives 5.
            StoredPasswords = ChromePasswords + FireFoxPasswords;
            // If there are no details, then return.
            if (RawData.items == null)
            {
                // Without an items list, the counts above are still kept.
                return;
            }
            // Loops through and creates items.
            foreach (dynamic item in RawData.items)
            {
                Items.Add(new StoredPasswordItem(item, this));
            }
        }

        #endregion
    }
}
