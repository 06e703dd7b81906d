// Stand-in for the vendor's privacy engine (Privacy Guardian, assemblies PrivacyCore / PrivacySDK): the enums and records
// its API takes and returns. Browsers has two spellings in the project (two engine versions): they share values.
using System;
using System.Collections.Generic;
using System.Linq;
using PrivacySDK.Models.Enum;

namespace PrivacyCore.Models.Enum
{
    public enum Browsers
    {
        ChromeBrowser = 0,
        Chrome = 0,
        FireFoxBrowser = 1,
        Firefox = 1,
        InternetExplorerBrowser = 2,
        InternetExplorer = 2,
        EdgeBrowser = 3,
        MS_Edge = 3,
        OperaBrowser = 4,
        Opera = 4
    }

    public enum ScheduleIntervals
    {
        TurnOff = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3
    }
}

namespace PrivacyCore.Models.Helpers
{
    using PrivacyCore.Models.Enum;

    /// <summary>
    /// A tracking attempt the filter blocked (time in epoch seconds)
    /// </summary>
    public class talneniaTrackings
    {
        public string EpochDateTime { get; set; }
    }

    /// <summary>
    /// A fingerprint the filter obfuscated (time in epoch seconds)
    /// </summary>
    public class Obfuscations
    {
        public string EpochDateTime { get; set; }
    }

    public class BrowserDetails
    {
        public Browsers Browser { get; internal set; }

        public bool IsProtectionEnabled { get; internal set; }
    }
}

namespace PrivacySDK.Models.Enum
{
    public enum BrowserAttribute
    {
        FlashCookies,
        HTTPCookies,
        AddressBarHistory,
        TempInetFiles,
        WebsiteHistory,
        Autocomplete,
        BrowserCache,
        Silverlight
    }
}

namespace talnenia.SDKModels
{
    /// <summary>
    /// The kinds of browser data to clear, kept as a setting string (names separated by commas)
    /// </summary>
    public class BrowserAttributeList : List<BrowserAttribute>
    {
        public static BrowserAttributeList Parse(string value)
        {
            var list = new BrowserAttributeList();
            foreach (var name in (value ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                BrowserAttribute attribute;
                if (System.Enum.TryParse(name.Trim(), out attribute) && !list.Contains(attribute))
                {
                    list.Add(attribute);
                }
            }
            return list;
        }

        /// <summary>
        /// The engine's default: the cookies of every kind
        /// </summary>
        public void PopulateDefaults()
        {
            Clear();
            AddRange(new[] { BrowserAttribute.HTTPCookies, BrowserAttribute.FlashCookies, BrowserAttribute.Silverlight });
        }

        public override string ToString()
        {
            return string.Join(",", this.Select(a => a.ToString()));
        }
    }
}
