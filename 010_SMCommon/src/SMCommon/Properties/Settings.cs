using System.Configuration;

namespace talnenia.Controller.Properties
{
    /// <summary>
    /// Settings of the controller (app.config): the address of the entitlement server.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://svc.vendor.example/__svc/EntitlementService")]
        public string EntitlementsUrl
        {
            get { return (string)this["EntitlementsUrl"]; }
            set { this["EntitlementsUrl"] = value; }
        }
    }
}
