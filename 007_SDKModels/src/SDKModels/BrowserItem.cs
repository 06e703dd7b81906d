/*
 * Holds one browser name as a bindable property, so views bound to it are notified through
 * SetProperty when the name changes.
 */
using Microsoft.Practices.Prism.ViewModel;
using SMCommon;

namespace talnenia.SDKModels
{
    public class BrowserItem : SMCommon.BindableBase
    {
        private string browserName = string.Empty;
        public string BrowserName 
        {
            get
            {
                return this.browserName;
            }
            set
            {
                SetProperty(ref this.browserName, value, "BrowserName");
            }
        }

        public BrowserItem(string browserName)
        {
            // Assigns through the setter rather than the field, so SetProperty runs.
            this.BrowserName = browserName;
        }
    }
}
