namespace talnenia.Controller
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    using Microsoft.Win32;
    using talnenia.Common;

    public static class StringCompressor
    {
        /// <summary>
        /// GZip of the UTF-8 text, as Base64.
        /// </summary>
        public static string Compress(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }

    /// <summary>
    /// The embedded browser (WebBrowser control) version and the browsers running.
    /// </summary>
    public static class BrowserHelper
    {
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        public static bool IsChromeRunning => CommonUtil.IsBrowserRunning(WebBrowsers.Chrome);
        public static bool IsFireFoxRunning => CommonUtil.IsBrowserRunning(WebBrowsers.FireFox);
        public static bool IsIERunning => CommonUtil.IsBrowserRunning(WebBrowsers.IExplore);
        public static bool IsSafariRunning => CommonUtil.IsBrowserRunning(WebBrowsers.Safari);

        /// <summary>
        /// Emulation value of the installed Internet Explorer (11001 for IE 11, 10001, 9999...), 0 when none.
        /// </summary>
        public static int GetEmbVersion()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
                {
                    string version = (key?.GetValue("svcVersion") ?? key?.GetValue("Version")) as string;
                    int major;
                    if (version != null && int.TryParse(version.Split('.')[0], out major))
                    {
                        return major >= 10 ? major * 1000 + 1 : major * 1000 + 999;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
            return 0;
        }

        /// <summary>
        /// Makes the WebBrowser control of this program render as the installed Internet Explorer.
        /// </summary>
        public static void FixBrowserVersion()
        {
            int version = GetEmbVersion();
            if (version == 0)
            {
                return;
            }
            try
            {
                string exe = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
                {
                    key.SetValue(exe, version, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
    }

    /// <summary>
    /// Keys of the entitlement values in HKLM\Software\Cyvavo\entinf\(product).
    /// </summary>
    public static class EntConst
    {
        public static string Ent_SerialNumber = "SerialNumber";
        public static string Ent_BrandId = "BrandId";
        public static string Ent_Email = "Email";
        public static string Ent_ECommId = "ECommId";
        public static string Ent_ProductId = "ProductId";
    }

    /// <summary>
    /// Pages of the vendor site: GetUrl posts the page id to CommonUrl, which answers the address to open.
    /// </summary>
    public static class AppUrls
    {
        public static string CommonUrl = "http://svc.vendor.example/__svc/sbv/GetUrl.ashx";
        public static string MediaKey = "application/json";
        public static string Platform32 = "x86";
        public static string Platform64 = "x64";

        public static string PageAddTime = Pages.AddTime;
        public static string PageContactUs = Pages.GetHelp;
        public static string PageUpgradeFromTrialNow = Pages.Upgrade;
        public static string PageYourFeedback = Pages.GetFeedback;
        public static string NeedHelpEnteringActivationKey = Pages.NeedHelpEnteringKey;
        public static string PageFixNow = "0b7e4c2a-61d3-4f58-9a0e-3c5d8f1b2e47";
        public static string NoFirewallInstalled = "5d2f8a13-7c4e-4b96-8e1a-6f3b9c0d2a58";
        public static string NoAntivirusInstalled = "9e4a1c67-2b5d-4f83-a7c0-1d8e3f6b5a29";

        public static string PrivacyPolicy = "http://www.vendor.example/privacy-policy";
    }

    /// <summary>
    /// Log lines of the entitlement controller.
    /// </summary>
    public static class AppLogStrings
    {
        public static string InitializeEntitlementsOnlineMsg = "InitializeEntitlementsOnline: error {0}, mac {1}";
        public static string InitializeEntitlementsOnlineMsgError = "InitializeEntitlementsOnline: new product ";
        public static string ActivateLicenseMsgError = "ActivateLicense: serial {0} refused, error {1}";
        public static string ActivateTrialMsgError = "ActivateTrial: refused, error {0}";
    }

    /// <summary>
    /// Keys of the user settings table (UserDBController); the same names as the UserData properties.
    /// </summary>
    public static class UserDataTableColumns
    {
        public static string SaveUndo = "SaveUndo";
        public static string PromptBeforeRepair = "PromptBeforeRepair";
        public static string DisplaySummaryAfterRepair = "DisplaySummaryAfterRepair";
        public static string ShowHintsAndTips = "ShowHintsAndTips";
        public static string DisplayDesktopMessages = "DisplayDesktopMessages";
        public static string InternetFilesDelete = "InternetFilesDelete";
        public static string InternetFilesIncinerate = "InternetFilesIncinerate";
        public static string AutoExcludeRegistry = "AutoExcludeRegistry";
        public static string RestoreDontPromptAgainChecked = "RestoreDontPromptAgainChecked";
        public static string DeleteDontPromptAgainChecked = "DeleteDontPromptAgainChecked";
        public static string TUDsDownloadDate = "TUDsDownloadDate";
        public static string ToasterDisplayDate = "ToasterDisplayDate";
        public static string SSUseArtificialIntelligenceIsChecked = "SSUseArtificialIntelligenceIsChecked";
        public static string SSDisplayMessageInfectionFoundIsChecked = "SSDisplayMessageInfectionFoundIsChecked";
        public static string SSStartSSAtStartupIsChecked = "SSStartSSAtStartupIsChecked";
        public static string SSShowStatusIconInTrayIsChecked = "SSShowStatusIconInTrayIsChecked";
        public static string SSShowProgrsssDuringAVUpdatesIsChecked = "SSShowProgrsssDuringAVUpdatesIsChecked";
        public static string SSAutoDownloadDefs = "SSAutoDownloadDefs";
        public static string SSFirstActionComboBoxIdx = "SSFirstActionComboBoxIdx";
        public static string SSSecondActionComboBoxIdx = "SSSecondActionComboBoxIdx";
        public static string SSThirdActionComboBoxIdx = "SSThirdActionComboBoxIdx";
        public static string SSFourthActionComboBoxIdx = "SSFourthActionComboBoxIdx";
        public static string SSCheckForUpdatesIdx = "SSCheckForUpdatesIdx";
        public static string SSSelectedDrivesList = "SSSelectedDrivesList";
        public static string SSFullScanDateTime = "SSFullScanDateTime";
    }
}

namespace talnenia.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Reads "[section]" / "key=value" files.
    /// </summary>
    public class IniFileReader
    {
        private readonly Dictionary<string, Dictionary<string, string>> m_sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public IniFileReader(string fileName)
        {
            Dictionary<string, string> section = null;
            foreach (string rawLine in File.ReadAllLines(fileName))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!m_sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        m_sections[name] = section;
                    }
                }
                else if (section != null && line.IndexOf('=') > 0)
                {
                    int index = line.IndexOf('=');
                    section[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The value of the key in the section; empty when either is missing.
        /// </summary>
        public string GetEntryValue(string section, string key)
        {
            Dictionary<string, string> entries;
            string value;
            if (m_sections.TryGetValue(section, out entries) && entries.TryGetValue(key, out value))
            {
                return value;
            }
            return string.Empty;
        }
    }
}

namespace talnenia.Resources
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The culture of the user interface texts.
    /// </summary>
    public static class CultureManager
    {
        private static CultureInfo m_uiCulture;

        public static CultureInfo UICulture
        {
            get { return m_uiCulture ?? CultureInfo.CurrentUICulture; }
            set
            {
                m_uiCulture = value;
                talnenia.Resources.Resources.Resources.Culture = value;
            }
        }
    }

    public static class ResourceUtil
    {
        /// <summary>
        /// Texts of the engine's message ids (progress messages carry the id).
        /// </summary>
        public static Dictionary<int, string> IDStringTable { get; } = new Dictionary<int, string>();

        internal static CultureInfo BytesCulture { get; private set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// Byte sizes are written in the user interface culture from now on.
        /// </summary>
        public static void UpdateBytesStringResource()
        {
            BytesCulture = CultureManager.UICulture;
        }
    }
}
