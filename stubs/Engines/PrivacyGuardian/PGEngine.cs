// Stand-in for the vendor's privacy engine (Privacy Guardian's PGEngine), in the namespace all its callers import. SSTray
// hosts its filter and System Mechanic reads it: one engine for every program. The engine folder (Folder: set in code, else
// the FolderVariable environment variable, else ProgramData\talnenia\PrivacyGuardian) keeps its state in privacy.json, read
// and written on each call: protection and schedule per browser, the cookie domains it knows of a browser, the filter flag,
// the schedule interval, the kinds of data to clear, the cookie whitelist, and the tracking and fingerprint records its
// filter made. It knows the browsers installed on this machine, found read-only as CommonUtil.GetBrowserLocation finds a
// browser, and those it is told about (AddBrowser, stand-in only); it changes nothing on the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PrivacyCore.Models.Enum;
using PrivacyCore.Models.Helpers;
using PrivacySDK.Models.Enum;
using talnenia.Common;

namespace talnenia.SDKModels
{
    public class PGEngine
    {
        /// <summary>
        /// Environment variable naming the engine folder (read when Folder is not set)
        /// </summary>
        public const string FolderVariable = "TALNENIA_PRIVACY_DIR";

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // the browsers as the project looks them up (CommonUtil.GetBrowserLocation)
        private static readonly Dictionary<Browsers, WebBrowsers> Lookup = new Dictionary<Browsers, WebBrowsers>
        {
            { Browsers.Chrome, WebBrowsers.Chrome },
            { Browsers.Firefox, WebBrowsers.FireFox },
            { Browsers.InternetExplorer, WebBrowsers.IExplore },
            { Browsers.MS_Edge, WebBrowsers.MicrosoftEdge },
            { Browsers.Opera, WebBrowsers.Opera },
        };

        private static string folder;

        private class BrowserState
        {
            public bool Protected;
            public bool ScheduledClear;
            public List<string> CookieDomains = new List<string>();
        }

        private class State
        {
            public Dictionary<Browsers, BrowserState> Browsers = new Dictionary<Browsers, BrowserState>();
            public List<string> Whitelist = new List<string>();
            public List<DateTime> Trackers = new List<DateTime>();
            public List<DateTime> Fingerprints = new List<DateTime>();
            public ScheduleIntervals Interval = ScheduleIntervals.Weekly;
            public string DataToClear;
            public bool FilterActive;
        }

        private readonly object sync = new object();

        private PGEngine()
        {
        }

        public static PGEngine Instance { get; } = new PGEngine();

        /// <summary>
        /// The engine folder: set here, else the FolderVariable environment variable, else ProgramData\talnenia\PrivacyGuardian
        /// </summary>
        public static string Folder
        {
            get { return vsecapi.VSEEngine.ChooseFolder(folder, FolderVariable, "PrivacyGuardian"); }
            set { folder = value; }
        }

        public event Action FilterStateChanged;

        #region Filter

        /// <summary>
        /// The tracking filter; a change raises FilterStateChanged
        /// </summary>
        public bool ActivateFilter
        {
            get { return Read().FilterActive; }
            set
            {
                lock (sync)
                {
                    var state = Read();
                    if (state.FilterActive == value)
                    {
                        return;
                    }
                    state.FilterActive = value;
                    Write(state);
                }
                FilterStateChanged?.Invoke();
            }
        }

        /// <summary>
        /// Stand-in only: the filter sees a tracking attempt (recorded while the filter is active)
        /// </summary>
        public void TrackerDetected(DateTime when)
        {
            lock (sync)
            {
                var state = Read();
                if (state.FilterActive)
                {
                    state.Trackers.Add(when.ToUniversalTime());
                    Write(state);
                }
            }
        }

        public List<talneniaTrackings> GetAllTrackers()
        {
            return Read().Trackers.Select(t => new talneniaTrackings { EpochDateTime = ToEpoch(t) }).ToList();
        }

        public List<Obfuscations> GetAllFingerprintChanges()
        {
            return Read().Fingerprints.Select(t => new Obfuscations { EpochDateTime = ToEpoch(t) }).ToList();
        }

        /// <summary>
        /// Deletes the records older than the given number of days (0: all of them)
        /// </summary>
        public void DeleteTrackingRecords(int days)
        {
            lock (sync)
            {
                var state = Read();
                state.Trackers.RemoveAll(t => t <= DateTime.UtcNow.AddDays(-days));
                Write(state);
            }
        }

        public void DeleteFingerprintsRecords(int days)
        {
            lock (sync)
            {
                var state = Read();
                state.Fingerprints.RemoveAll(t => t <= DateTime.UtcNow.AddDays(-days));
                Write(state);
            }
        }

        private static string ToEpoch(DateTime time)
        {
            return ((long)(time.ToUniversalTime() - Epoch).TotalSeconds).ToString();
        }

        #endregion

        #region Browsers

        /// <summary>
        /// Stand-in only: a browser on this machine, with the domains of the cookies it holds
        /// </summary>
        public void AddBrowser(Browsers browser, params string[] cookieDomains)
        {
            lock (sync)
            {
                var state = Read();
                BrowserState browserState;
                if (!state.Browsers.TryGetValue(browser, out browserState))
                {
                    browserState = new BrowserState();
                    state.Browsers[browser] = browserState;
                }
                browserState.CookieDomains.AddRange(cookieDomains);
                Write(state);
            }
        }

        public IEnumerable<BrowserDetails> BrowsersDetails
        {
            get
            {
                return Read().Browsers.Select(b => new BrowserDetails { Browser = b.Key, IsProtectionEnabled = b.Value.Protected }).ToList();
            }
        }

        public void TurnBrowserProtection(Browsers browser, bool enable)
        {
            Change(browser, b => b.Protected = enable);
        }

        public int GetUnprotectedBrowsersCount()
        {
            return Read().Browsers.Values.Count(b => !b.Protected);
        }

        public int GetBrowserCookiesCount(Browsers browser)
        {
            BrowserState state;
            return Read().Browsers.TryGetValue(browser, out state) ? state.CookieDomains.Count : 0;
        }

        public int GetAllBrowserCookiesCount()
        {
            return Read().Browsers.Values.Sum(b => b.CookieDomains.Count);
        }

        public BrowserAttributeList BrowserDataToClear
        {
            set
            {
                lock (sync)
                {
                    var state = Read();
                    state.DataToClear = value?.ToString();
                    Write(state);
                }
            }
        }

        /// <summary>
        /// Clears the chosen kinds of data of a browser (until told, its defaults: the cookies); the cookies of whitelisted
        /// sites stay. Returns the cookies cleared.
        /// </summary>
        public int ClearSelectedContentForBrowser(Browsers browser)
        {
            lock (sync)
            {
                var state = Read();
                var dataToClear = BrowserAttributeList.Parse(state.DataToClear);
                if (state.DataToClear == null)
                {
                    dataToClear.PopulateDefaults();
                }
                BrowserState browserState;
                if (!dataToClear.Contains(BrowserAttribute.HTTPCookies) || !state.Browsers.TryGetValue(browser, out browserState))
                {
                    return 0;
                }
                int cleared = browserState.CookieDomains.RemoveAll(d => !IsWhitelisted(state, d));
                Write(state);
                return cleared;
            }
        }

        /// <summary>
        /// Changes the state of a browser the engine knows
        /// </summary>
        private void Change(Browsers browser, Action<BrowserState> change)
        {
            lock (sync)
            {
                var state = Read();
                BrowserState browserState;
                if (state.Browsers.TryGetValue(browser, out browserState))
                {
                    change(browserState);
                    Write(state);
                }
            }
        }

        #endregion

        #region Schedule

        public void EnableScheduleClearPerBrowser(Browsers browser, bool enable)
        {
            Change(browser, b => b.ScheduledClear = enable);
        }

        public bool IsClearingScheduledPerBrowser(Browsers browser)
        {
            BrowserState state;
            return Read().Browsers.TryGetValue(browser, out state) && state.ScheduledClear;
        }

        public void SetClearingScheduleInterval(ScheduleIntervals value)
        {
            lock (sync)
            {
                var state = Read();
                state.Interval = value;
                Write(state);
            }
        }

        public bool IsCookiesClearingScheduled()
        {
            var state = Read();
            return state.Interval != ScheduleIntervals.TurnOff && state.Browsers.Values.Any(b => b.ScheduledClear);
        }

        #endregion

        #region Whitelist

        public IEnumerable<string> GetCookiesWhitelist()
        {
            return Read().Whitelist;
        }

        public void AddCookieToWhitelist(string domain)
        {
            lock (sync)
            {
                var state = Read();
                if (!string.IsNullOrEmpty(domain) && !state.Whitelist.Any(w => string.Equals(w, domain, StringComparison.OrdinalIgnoreCase)))
                {
                    state.Whitelist.Add(domain);
                    Write(state);
                }
            }
        }

        public void DeleteCookieFromWhitelist(string domain)
        {
            lock (sync)
            {
                var state = Read();
                state.Whitelist.RemoveAll(w => string.Equals(w, domain, StringComparison.OrdinalIgnoreCase));
                Write(state);
            }
        }

        public int GetCookiesWhitelistEntriesCount()
        {
            return Read().Whitelist.Count;
        }

        /// <summary>
        /// A cookie domain is whitelisted when it is a listed site or one of its sub-domains
        /// </summary>
        private static bool IsWhitelisted(State state, string domain)
        {
            string host = domain.TrimStart('.');
            return state.Whitelist.Any(w => string.Equals(host, w, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + w, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region State file

        /// <summary>
        /// The engine's state, with the browsers installed on this machine
        /// </summary>
        private State Read()
        {
            lock (sync)
            {
                string path = Path.Combine(Folder, "privacy.json");
                var state = File.Exists(path) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(path)) : new State();
                foreach (var browser in Lookup.Where(b => !string.IsNullOrEmpty(CommonUtil.GetBrowserLocation(b.Value))))
                {
                    if (!state.Browsers.ContainsKey(browser.Key))
                    {
                        state.Browsers[browser.Key] = new BrowserState();
                    }
                }
                return state;
            }
        }

        private void Write(State state)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(Path.Combine(Folder, "privacy.json"), JsonConvert.SerializeObject(state, Formatting.Indented));
            }
        }

        #endregion
    }
}
