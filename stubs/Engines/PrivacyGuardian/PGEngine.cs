// Stand-in for the vendor's privacy engine (Privacy Guardian's PGEngine), in the namespace all its callers import. It answers
// from the state it keeps (the browsers and cookies it is told about, protection and schedule flags, the cookie whitelist,
// the tracking and fingerprint records its filter made) and changes nothing on the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using PrivacyCore.Models.Enum;
using PrivacyCore.Models.Helpers;
using PrivacySDK.Models.Enum;

namespace talnenia.SDKModels
{
    public class PGEngine
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private class BrowserState
        {
            public bool Protected;
            public bool ScheduledClear;
            public List<string> CookieDomains = new List<string>();
        }

        private readonly object sync = new object();
        private readonly Dictionary<Browsers, BrowserState> browsers = new Dictionary<Browsers, BrowserState>();
        private readonly List<string> whitelist = new List<string>();
        private readonly List<DateTime> trackers = new List<DateTime>();
        private readonly List<DateTime> fingerprints = new List<DateTime>();
        private ScheduleIntervals interval = ScheduleIntervals.Weekly;
        private BrowserAttributeList dataToClear = DefaultDataToClear();
        private bool filterActive;

        private PGEngine()
        {
        }

        public static PGEngine Instance { get; } = new PGEngine();

        public event Action FilterStateChanged;

        #region Filter

        /// <summary>
        /// The tracking filter; a change raises FilterStateChanged
        /// </summary>
        public bool ActivateFilter
        {
            get { return filterActive; }
            set
            {
                if (filterActive != value)
                {
                    filterActive = value;
                    FilterStateChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Stand-in only: the filter sees a tracking attempt (recorded while the filter is active)
        /// </summary>
        public void TrackerDetected(DateTime when)
        {
            lock (sync)
            {
                if (filterActive)
                {
                    trackers.Add(when.ToUniversalTime());
                }
            }
        }

        /// <summary>
        /// Stand-in only: the filter obfuscates a fingerprint (recorded while the filter is active)
        /// </summary>
        public void FingerprintChanged(DateTime when)
        {
            lock (sync)
            {
                if (filterActive)
                {
                    fingerprints.Add(when.ToUniversalTime());
                }
            }
        }

        public List<talneniaTrackings> GetAllTrackers()
        {
            lock (sync)
            {
                return trackers.Select(t => new talneniaTrackings { EpochDateTime = ToEpoch(t) }).ToList();
            }
        }

        public List<Obfuscations> GetAllFingerprintChanges()
        {
            lock (sync)
            {
                return fingerprints.Select(t => new Obfuscations { EpochDateTime = ToEpoch(t) }).ToList();
            }
        }

        /// <summary>
        /// Deletes the records older than the given number of days (0: all of them)
        /// </summary>
        public void DeleteTrackingRecords(int days)
        {
            lock (sync)
            {
                trackers.RemoveAll(t => t <= DateTime.UtcNow.AddDays(-days));
            }
        }

        public void DeleteFingerprintsRecords(int days)
        {
            lock (sync)
            {
                fingerprints.RemoveAll(t => t <= DateTime.UtcNow.AddDays(-days));
            }
        }

        private static string ToEpoch(DateTime time)
        {
            return ((long)(time - Epoch).TotalSeconds).ToString();
        }

        #endregion

        #region Browsers

        /// <summary>
        /// Stand-in only: a browser found on this machine, with the domains of the cookies it holds
        /// </summary>
        public void AddBrowser(Browsers browser, params string[] cookieDomains)
        {
            lock (sync)
            {
                BrowserState state;
                if (!browsers.TryGetValue(browser, out state))
                {
                    state = new BrowserState();
                    browsers[browser] = state;
                }
                state.CookieDomains.AddRange(cookieDomains);
            }
        }

        public IEnumerable<BrowserDetails> BrowsersDetails
        {
            get
            {
                lock (sync)
                {
                    return browsers.Select(b => new BrowserDetails { Browser = b.Key, IsProtectionEnabled = b.Value.Protected }).ToList();
                }
            }
        }

        public void TurnBrowserProtection(Browsers browser, bool enable)
        {
            lock (sync)
            {
                BrowserState state;
                if (browsers.TryGetValue(browser, out state))
                {
                    state.Protected = enable;
                }
            }
        }

        public int GetUnprotectedBrowsersCount()
        {
            lock (sync)
            {
                return browsers.Values.Count(b => !b.Protected);
            }
        }

        public int GetBrowserCookiesCount(Browsers browser)
        {
            lock (sync)
            {
                BrowserState state;
                return browsers.TryGetValue(browser, out state) ? state.CookieDomains.Count : 0;
            }
        }

        public int GetAllBrowserCookiesCount()
        {
            lock (sync)
            {
                return browsers.Values.Sum(b => b.CookieDomains.Count);
            }
        }

        public BrowserAttributeList BrowserDataToClear
        {
            set
            {
                lock (sync)
                {
                    dataToClear = value ?? DefaultDataToClear();
                }
            }
        }

        /// <summary>
        /// What the engine clears until it is told otherwise: its defaults
        /// </summary>
        private static BrowserAttributeList DefaultDataToClear()
        {
            var list = new BrowserAttributeList();
            list.PopulateDefaults();
            return list;
        }

        /// <summary>
        /// Clears the chosen kinds of data of a browser; the cookies of whitelisted sites stay. Returns the cookies cleared.
        /// </summary>
        public int ClearSelectedContentForBrowser(Browsers browser)
        {
            lock (sync)
            {
                BrowserState state;
                if (!dataToClear.Contains(BrowserAttribute.HTTPCookies) || !browsers.TryGetValue(browser, out state))
                {
                    return 0;
                }
                return state.CookieDomains.RemoveAll(d => !IsWhitelisted(d));
            }
        }

        #endregion

        #region Schedule

        public void EnableScheduleClearPerBrowser(Browsers browser, bool enable)
        {
            lock (sync)
            {
                BrowserState state;
                if (browsers.TryGetValue(browser, out state))
                {
                    state.ScheduledClear = enable;
                }
            }
        }

        public bool IsClearingScheduledPerBrowser(Browsers browser)
        {
            lock (sync)
            {
                BrowserState state;
                return browsers.TryGetValue(browser, out state) && state.ScheduledClear;
            }
        }

        public void SetClearingScheduleInterval(ScheduleIntervals value)
        {
            lock (sync)
            {
                interval = value;
            }
        }

        public bool IsCookiesClearingScheduled()
        {
            lock (sync)
            {
                return interval != ScheduleIntervals.TurnOff && browsers.Values.Any(b => b.ScheduledClear);
            }
        }

        #endregion

        #region Whitelist

        public IEnumerable<string> GetCookiesWhitelist()
        {
            lock (sync)
            {
                return whitelist.ToList();
            }
        }

        public void AddCookieToWhitelist(string domain)
        {
            lock (sync)
            {
                if (!string.IsNullOrEmpty(domain) && !whitelist.Any(w => string.Equals(w, domain, StringComparison.OrdinalIgnoreCase)))
                {
                    whitelist.Add(domain);
                }
            }
        }

        public void DeleteCookieFromWhitelist(string domain)
        {
            lock (sync)
            {
                whitelist.RemoveAll(w => string.Equals(w, domain, StringComparison.OrdinalIgnoreCase));
            }
        }

        public int GetCookiesWhitelistEntriesCount()
        {
            lock (sync)
            {
                return whitelist.Count;
            }
        }

        /// <summary>
        /// A cookie domain is whitelisted when it is a listed site or one of its sub-domains
        /// </summary>
        private bool IsWhitelisted(string domain)
        {
            string host = domain.TrimStart('.');
            return whitelist.Any(w => string.Equals(host, w, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + w, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
