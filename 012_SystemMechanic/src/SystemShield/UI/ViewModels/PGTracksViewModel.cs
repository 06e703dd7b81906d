/*
 * Drives a browser-privacy page: it finds which browsers are installed, shows their cookie counts,
 * turns scheduled clearing on or off per browser, runs manual clearing, and maintains a cookie
 * whitelist. When the tracks-selected event arrives, initialization runs on a worker thread. It
 * detects browsers from PGEngine.Instance.BrowsersDetails, loads the clearing attributes from
 * settings, counts cookies, and queues the website lists onto the UI dispatcher. Licence state
 * gates the page: unlicensed, the engine's schedule interval is turned off and every ManualClean
 * flag reads false. Whitelist edits keep Websites, the PopularWebsites selection and the engine's
 * whitelist in step.
 */
namespace SM.PrivacyGuardian.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using talnenia.Common;
    using talnenia.Controller;
    using talnenia.Controller.SQLite;
    using talnenia.Infrastructure;
    using talnenia.Resources.Resources;
    using talnenia.SDKModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using PrivacyCore.Models.Enum;
    using SMCommon;
    using WebBrowsers = talnenia.Common.WebBrowsers;
    using AppContext = talnenia.Infrastructure.AppContext;

    /// <summary>
    /// The view-model class that supports the Privacy Guardian Tracks view.
    /// </summary>
    [Export(typeof(PGTracksViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PGTracksViewModel : BindableBase
    {
        /// <summary>
        /// Kept after construction because OpenPGSettings needs it to fetch the options event when
        /// it opens the settings view.
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Format string from resources; ClearBrowserData fills it with the browser title to build
        /// the text of the attention dialog.
        /// </summary>
        private string attentionDialogMessageFormat;
        /// <summary>
        /// Browser named by the most recent clear request; ClearDataCommand reads it to replay that
        /// request after the attention dialog.
        /// </summary>
        private Browsers clearingBrowser;
        /// <summary>
        /// Loaded by InitBrowserAttributes and given to the engine before each clear, so it stays
        /// null until initialization has run.
        /// </summary>
        private BrowserAttributeList browserAttributes;

        #region Action Button properties

        /// <summary>
        /// Assigned the same command instance as CloseAttnDialogCommand, so cancelling only hides
        /// the attention dialog.
        /// </summary>
        public ICommand CancelClearDataCommand { get; set; }

        /// <summary>
        /// Replays ClearBrowserData with the stored clearingBrowser and title, which runs the
        /// browser-running check again.
        /// </summary>
        public ICommand ClearDataCommand { get; set; }

        public ICommand OpenPGSettingsCommand { get; set; }

        public ICommand EnableAllCommand { get; set; }

        public ICommand DisableAllCommand { get; set; }

        public ICommand ClearChromeCommand { get; set; }

        public ICommand ClearFirefoxCommand { get; set; }

        public ICommand ClearIExplorerCommand { get; set; }

        public ICommand ClearEdgeCommand { get; set; }

        public ICommand ClearOperaCommand { get; set; }

        public ICommand ShowWhiteListCommand { get; set; }

        public ICommand CloseWhiteListCommand { get; set; }

        public ICommand AddToWhitelistCommand { get; set; }

        public ICommand RemoveFromWhitelistCommand { get; set; }

        public ICommand CloseAttnDialogCommand { get; set; }

        #endregion

        #region Normal properties

        private bool isFullVersionInstalled;
        /// <summary>
        /// Set only from OnEntitlementUpdate: true when the licence state is Licensed or
        /// PremiumLicensed.
        /// </summary>
        public bool IsFullVersionInstalled
        {
            get
            {
                return this.isFullVersionInstalled;
            }

            set
            {
                // Every ManualClean property reads this flag, so all five are re-notified whenever
                // the licence state changes.
                this.SetProperty(ref this.isFullVersionInstalled, value, "IsFullVersionInstalled");
                this.OnPropertyChanged("ManualCleanChrome");
                this.OnPropertyChanged("ManualCleanFirefox");
                this.OnPropertyChanged("ManualCleanIExplorer");
                this.OnPropertyChanged("ManualCleanEdge");
                this.OnPropertyChanged("ManualCleanOpera");
            }
        }

        private bool isChromeAvailable;

        /// <summary>
        /// The five availability flags are reset and then set by InitBrowserList; InitCookieCounts
        /// reads them to decide which counts to fetch.
        /// </summary>
        public bool IsChromeAvailable
        {
            get
            {
                return this.isChromeAvailable;
            }

            set
            {
                this.SetProperty(ref this.isChromeAvailable, value, "IsChromeAvailable");
            }
        }

        private bool isFirefoxAvailable;
        public bool IsFirefoxAvailable
        {
            get
            {
                return this.isFirefoxAvailable;
            }

            set
            {
                this.SetProperty(ref this.isFirefoxAvailable, value, "IsFirefoxAvailable");
            }
        }

        private bool isIExplorerAvailable;
        public bool IsIExplorerAvailable
        {
            get
            {
                return this.isIExplorerAvailable;
            }

            set
            {
                this.SetProperty(ref this.isIExplorerAvailable, value, "IsIExplorerAvailable");
            }
        }

        private bool isEdgeAvailable;
        public bool IsEdgeAvailable
        {
            get
            {
                return this.isEdgeAvailable;
            }

            set
            {
                this.SetProperty(ref this.isEdgeAvailable, value, "IsEdgeAvailable");
            }
        }

        private bool isOperaAvailable;
        public bool IsOperaAvailable
        {
            get
            {
                return this.isOperaAvailable;
            }

            set
            {
                this.SetProperty(ref this.isOperaAvailable, value, "IsOperaAvailable");
            }
        }

        /// <summary>
        /// True while Initialize runs; it is set and cleared from the worker thread.
        /// </summary>
        private bool loadingCookieCount;
        public bool LoadingCookieCount
        {
            get
            {
                return this.loadingCookieCount;
            }

            set
            {
                this.SetProperty(ref this.loadingCookieCount, value, "LoadingCookieCount");
            }
        }

        /// <summary>
        /// A count is fetched only for an available browser, so an unavailable one keeps its
        /// previous value, which starts at 0.
        /// </summary>
        private int cookieCountChrome;
        public int CookieCountChrome
        {
            get
            {
                return this.cookieCountChrome;
            }

            set
            {
                this.SetProperty(ref this.cookieCountChrome, value, "CookieCountChrome");
            }
        }

        private int cookieCountFirefox;
        public int CookieCountFirefox
        {
            get
            {
                return this.cookieCountFirefox;
            }

            set
            {
                this.SetProperty(ref this.cookieCountFirefox, value, "CookieCountFirefox");
            }
        }

        private int cookieCountIExplorer;
        public int CookieCountIExplorer
        {
            get
            {
                return this.cookieCountIExplorer;
            }

            set
            {
                this.SetProperty(ref this.cookieCountIExplorer, value, "CookieCountIExplorer");
            }
        }

        private int cookieCountEdge;
        public int CookieCountEdge
        {
            get
            {
                return this.cookieCountEdge;
            }

            set
            {
                this.SetProperty(ref this.cookieCountEdge, value, "CookieCountEdge");
            }
        }

        private int cookieCountOpera;
        public int CookieCountOpera
        {
            get
            {
                return this.cookieCountOpera;
            }

            set
            {
                this.SetProperty(ref this.cookieCountOpera, value, "CookieCountOpera");
            }
        }


        /// <summary>
        /// Each schedule flag mirrors the engine's per-browser setting and also drives the matching
        /// ManualClean flag.
        /// </summary>
        private bool scheduleCleanChrome;
        public bool ScheduleCleanChrome
        {
            get
            {
                return this.scheduleCleanChrome;
            }

            set
            {
                this.SetProperty(ref this.scheduleCleanChrome, value, "ScheduleCleanChrome");        
                this.OnPropertyChanged("ManualCleanChrome");
                // Writes through to the engine on every assignment, even when the value is
                // unchanged, because the result of SetProperty is not checked.
                PGEngine.Instance.EnableScheduleClearPerBrowser(Browsers.Chrome, value);
            }
        }

        /// <summary>
        /// The manual clear button is enabled only when the browser is not on a schedule and the
        /// licence is full. For example, scheduled = true gives false whatever the licence state.
        /// </summary>
        public bool ManualCleanChrome
        {
            get
            {
                return !this.scheduleCleanChrome && this.IsFullVersionInstalled;
            }
        }

        private bool scheduleCleanFirefox;
        public bool ScheduleCleanFirefox
        {
            get
            {
                return this.scheduleCleanFirefox;
            }

            set
            {
                this.SetProperty(ref this.scheduleCleanFirefox, value, "ScheduleCleanFirefox");
                this.OnPropertyChanged("ManualCleanFirefox");
                PGEngine.Instance.EnableScheduleClearPerBrowser(Browsers.Firefox, value);
            }
        }

        public bool ManualCleanFirefox
        {
            get
            {
                return !this.scheduleCleanFirefox && this.IsFullVersionInstalled;
            }
        }

        private bool scheduleCleanIExplorer;
        public bool ScheduleCleanIExplorer
        {
            get
            {
                return this.scheduleCleanIExplorer;
            }

            set
            {
                this.SetProperty(ref this.scheduleCleanIExplorer, value, "ScheduleCleanIExplorer");
                this.OnPropertyChanged("ManualCleanIExplorer");
                PGEngine.Instance.EnableScheduleClearPerBrowser(Browsers.InternetExplorer, value);
            }
        }

        public bool ManualCleanIExplorer
        {
            get
            {
                return !this.scheduleCleanIExplorer && this.IsFullVersionInstalled;
            }
        }

        private bool scheduleCleanEdge;
        public bool ScheduleCleanEdge
        {
            get
            {
                return this.scheduleCleanEdge;
            }

            set
            {
                this.SetProperty(ref this.scheduleCleanEdge, value, "ScheduleCleanEdge");
                this.OnPropertyChanged("ManualCleanEdge");
                PGEngine.Instance.EnableScheduleClearPerBrowser(Browsers.MS_Edge, value);
            }
        }

        public bool ManualCleanEdge
        {
            get
            {
                return !this.scheduleCleanEdge && this.IsFullVersionInstalled;
            }
        }

        private bool scheduleCleanOpera;
        public bool ScheduleCleanOpera
        {
            get
            {
                return this.scheduleCleanOpera;
            }

            set
            {
                this.SetProperty(ref this.scheduleCleanOpera, value, "ScheduleCleanOpera");
                this.OnPropertyChanged("ManualCleanOpera");
                PGEngine.Instance.EnableScheduleClearPerBrowser(Browsers.Opera, value);
            }
        }

        public bool ManualCleanOpera
        {
            get
            {
                return !this.scheduleCleanOpera && this.IsFullVersionInstalled;
            }
        }

        /// <summary>
        /// Domains shown as whitelisted; rebuilt from the engine's cookie whitelist by
        /// InitWebsiteList.
        /// </summary>
        private WebsiteList websites;
        public WebsiteList Websites
        {
            get
            {
                return this.websites;
            }

            set
            {
                this.SetProperty(ref this.websites, value, "Websites");
            }
        }

        /// <summary>
        /// Preset site list; items already whitelisted are selected and disabled so they cannot be
        /// picked twice.
        /// </summary>
        private WebsiteList popularWebsites;
        public WebsiteList PopularWebsites
        {
            get
            {
                return this.popularWebsites;
            }

            set
            {
                this.SetProperty(ref this.popularWebsites, value, "PopularWebsites");
            }
        }

        /// <summary>
        /// Text typed for a custom site; AddToWhitelist clears it after handling a non-empty value.
        /// </summary>
        private string customWebsiteName;
        public string CustomWebsiteName
        {
            get
            {
                return this.customWebsiteName;
            }

            set
            {
                this.SetProperty(ref this.customWebsiteName, value, "CustomWebsiteName");
            }
        }

        /// <summary>
        /// Display name of the browser in the last clear request; ClearDataCommand passes it back
        /// as the title when replaying.
        /// </summary>
        private string clearDataDialogTitle;
        public string ClearDataDialogTitle
        {
            get
            {
                return this.clearDataDialogTitle;
            }

            private set
            {
                this.SetProperty(ref this.clearDataDialogTitle, value, "ClearDataDialogTitle");
            }
        }

        /// <summary>
        /// Built by ClearBrowserData from attentionDialogMessageFormat and the browser title.
        /// </summary>
        private string attentionDialogMessage;
        public string AttentionDialogMessage
        {
            get
            {
                return this.attentionDialogMessage;
            }

            private set
            {
                this.SetProperty(ref this.attentionDialogMessage, value, "AttentionDialogMessage");
            }
        }

        /// <summary>
        /// The whitelist dialog is shown by ShowWhiteListCommand, or by a view-loaded event whose
        /// page id is 1.
        /// </summary>
        private bool isWhiteListDialogVisible;
        public bool IsWhiteListDialogVisible
        {
            get
            {
                return this.isWhiteListDialogVisible;
            }
            set
            {
                this.SetProperty(ref this.isWhiteListDialogVisible, value, "IsWhiteListDialogVisible");
            }
        }

        /// <summary>
        /// Set from the running check in ClearBrowserData, so a new check also hides the dialog
        /// when the browser has been closed.
        /// </summary>
        private bool isAttentionDialogVisible;
        public bool IsAttentionDialogVisible
        {
            get
            {
                return this.isAttentionDialogVisible;
            }

            set
            {
                this.SetProperty(ref this.isAttentionDialogVisible, value, "IsAttentionDialogVisible");
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the PGTracksViewModel class.
        /// </summary>
        /// <param name="eventAggregator">ea parameter</param>
        [ImportingConstructor]
        public PGTracksViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = null;
            this.eventAggregator = eventAggregator;

            // Allow subscribers to receive the PrivacyGuardianTracksSelectedEvent before the view is displayed.
            this.eventAggregator.GetEvent<PrivacyGuardianTracksSelectedEvent>().Subscribe(this.OnViewLoadedEvent);

            // Licence changes re-run OnEntitlementUpdate, which updates IsFullVersionInstalled and
            // the ManualClean flags that depend on it.
            this.eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(this.OnEntitlementUpdate);

            this.attentionDialogMessageFormat = Resources.close_before_cleared_from_browser;

            // Commands bound by the view; each maps to a private handler below.
            this.OpenPGSettingsCommand = new DelegateCommand(this.OpenPGSettings);

            this.EnableAllCommand = new DelegateCommand(this.EnableAll);
            this.DisableAllCommand = new DelegateCommand(this.DisableAll);

            this.ClearChromeCommand = new DelegateCommand(this.ClearChromeData);
            this.ClearFirefoxCommand = new DelegateCommand(this.ClearFirefoxData);
            this.ClearIExplorerCommand = new DelegateCommand(this.ClearIExplorerData);
            this.ClearEdgeCommand = new DelegateCommand(this.ClearEdgeData);
            this.ClearOperaCommand = new DelegateCommand(this.ClearOperaData);

            this.ShowWhiteListCommand = new DelegateCommand(this.ShowWhiteListDialog);
            this.CloseWhiteListCommand = new DelegateCommand(this.CloseWhiteListDialog);
            this.AddToWhitelistCommand = new DelegateCommand(this.AddToWhitelist);
            // Typed on object because the view passes the website name as the command parameter.
            this.RemoveFromWhitelistCommand = new DelegateCommand<object>(this.RemoveFromWhitelist);
            // Hides the dialog only; clearingBrowser and the title are kept, so ClearDataCommand
            // can still retry.
            this.CloseAttnDialogCommand = new DelegateCommand(() => { this.IsAttentionDialogVisible = false;});
            this.ClearDataCommand = new DelegateCommand(() => this.ClearBrowserData(this.clearingBrowser, this.ClearDataDialogTitle));
            this.CancelClearDataCommand = this.CloseAttnDialogCommand;

            // Called directly so the licence state is known before the first view-loaded event;
            // the argument is not read.
            this.OnEntitlementUpdate(0);
        }

        /// <summary>
        /// The toolID parameter is not used; every update re-reads the PrivacyGuardian state.
        /// </summary>
        private void OnEntitlementUpdate(int toolID)
        {
            // Any state other than PremiumLicensed or Licensed counts as not full.
            this.IsFullVersionInstalled =
                EntitlementController.PrivacyGuardian.State == ComponentState.PremiumLicensed
                || EntitlementController.PrivacyGuardian.State == ComponentState.Licensed;

            // Unlicensed, the engine's clearing schedule is turned off; the per-browser schedule
            // flags are not changed here.
            if (!this.IsFullVersionInstalled)
                PGEngine.Instance.SetClearingScheduleInterval(ScheduleIntervals.TurnOff);
        }

        /// <summary>
        /// pageId must be a boxed int; any other value makes the cast throw, and the exception is
        /// logged.
        /// </summary>
        private void OnViewLoadedEvent(object pageId)
        {
            try
            {
                // StartInitializing is async void and returns at its first await, so the whitelist
                // dialog below can open before initialization finishes.
                this.StartInitializing();

                if ((int)pageId == 1)
                {
                    this.ShowWhiteListDialog();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Exceptions from Initialize come back through the await and are logged here rather than
        /// lost on the worker thread.
        /// </summary>
        private async void StartInitializing()
        {
            try
            {
                await Task.Run(() => this.Initialize());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void Initialize()
        {
            // Runs on a thread-pool thread, so property change notifications from here are raised
            // off the UI thread.
            this.LoadingCookieCount = true;
            // The website lists are built on the UI dispatcher at Background priority, so they may
            // finish after the rest of Initialize.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { this.InitWebsiteList(); }));

            // Order matters: InitBrowserList sets the availability flags that InitCookieCounts
            // reads. InitBrowserAttributes must run before any clear hands browserAttributes to
            // the engine.
            this.InitBrowserList();
            this.InitBrowserAttributes();
            this.InitCookieCounts();

            // If a step above throws, this reset is skipped and the exception goes to
            // StartInitializing.
            this.LoadingCookieCount = false;
        }

        private void InitBrowserList()
        {
            // Resetting first means a browser the engine no longer reports becomes unavailable
            // when the page is initialized again.
            this.IsChromeAvailable = false;
            this.IsFirefoxAvailable = false;
            this.IsIExplorerAvailable = false;
            this.IsEdgeAvailable = false;
            this.IsOperaAvailable = false;

            // Schedule flags are read only under a full licence. Assigning them through the
            // properties also calls EnableScheduleClearPerBrowser with the same value just read.
            if( this.IsFullVersionInstalled)
            {
                this.ScheduleCleanChrome = PGEngine.Instance.IsClearingScheduledPerBrowser(Browsers.Chrome);
                this.ScheduleCleanFirefox = PGEngine.Instance.IsClearingScheduledPerBrowser(Browsers.Firefox);
                this.ScheduleCleanIExplorer = PGEngine.Instance.IsClearingScheduledPerBrowser(Browsers.InternetExplorer);
                this.ScheduleCleanEdge = PGEngine.Instance.IsClearingScheduledPerBrowser(Browsers.MS_Edge);
                this.ScheduleCleanOpera = PGEngine.Instance.IsClearingScheduledPerBrowser(Browsers.Opera);
            }

            // Any exception while enumerating is swallowed; flags set before the failure stay true
            // and the rest stay false.
            try
            {
                // A browser listed more than once just sets its flag to true again.
                foreach (var browserDetails in PGEngine.Instance.BrowsersDetails)
                {
                    if (browserDetails.Browser == Browsers.Chrome)
                        this.IsChromeAvailable = true;

                    if (browserDetails.Browser == Browsers.Firefox)
                        this.IsFirefoxAvailable = true;

                    if (browserDetails.Browser == Browsers.InternetExplorer)
                        this.IsIExplorerAvailable = true;

                    if (browserDetails.Browser == Browsers.MS_Edge)
                        this.IsEdgeAvailable = true;

                    if (browserDetails.Browser == Browsers.Opera)
                        this.IsOperaAvailable = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each count is one engine call for a browser marked available by InitBrowserList.
        /// </summary>
        private void InitCookieCounts()
        {
            if (this.IsChromeAvailable)
                this.CookieCountChrome = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Chrome);

            if (this.IsFirefoxAvailable)
                this.CookieCountFirefox = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Firefox);

            if (this.IsIExplorerAvailable)
                this.CookieCountIExplorer = PGEngine.Instance.GetBrowserCookiesCount(Browsers.InternetExplorer);

            if (this.IsEdgeAvailable)
                this.CookieCountEdge = PGEngine.Instance.GetBrowserCookiesCount(Browsers.MS_Edge);

            if(this.IsOperaAvailable)
                this.CookieCountOpera = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Opera);
        }

        private void InitBrowserAttributes()
        {
            // Attributes are stored in settings as a string. An empty parse fills in the defaults
            // and writes them back, so the next parse finds them.
            this.browserAttributes = BrowserAttributeList.Parse(Settings.ToolData.PGBrowserAttributes);
            if (this.browserAttributes.Count == 0)
            {
                this.browserAttributes.PopulateDefaults();
                Settings.ToolData.PGBrowserAttributes = this.browserAttributes.ToString();
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch, replacing any earlier instances bound to the view.
        /// </summary>
        private void InitWebsiteList()
        {
            this.PopularWebsites = new WebsiteList();
            this.PopularWebsites.InitPopularWebsites();

            this.Websites = new WebsiteList();
            var cookieWhitelist = PGEngine.Instance.GetCookiesWhitelist();
            foreach (var cookie in cookieWhitelist)
            {
                // Each whitelist entry keeps the domain before the first '|'. For example,
                // "example.com|x" gives "example.com"; an entry without '|' is used whole.
                string domainName = cookie.Split('|')[0];
                // A matching popular item is marked selected and disabled. The domain is added to
                // Websites whether or not it matched.
                WebsiteItem popularItem = this.PopularWebsites.FindWebsite(domainName);
                if (popularItem != null)
                {
                    popularItem.Selected = true;
                    popularItem.IsEnabled = false;
                }

                this.Websites.AddWebsite(domainName);
            }
        }

        /// <summary>
        /// Maps the engine's browser enum to the WebBrowsers value that CommonUtil.IsBrowserRunning
        /// takes; any other value maps to NotSupported.
        /// </summary>
        private WebBrowsers ConvertBrowserType(Browsers browser)
        {
            switch (browser)
            {
                case Browsers.Chrome:
                    return WebBrowsers.Chrome;
                case Browsers.Firefox:
                    return WebBrowsers.Firefox;
                case Browsers.InternetExplorer:
                    return WebBrowsers.IExplorer;
                case Browsers.MS_Edge:
                    return WebBrowsers.Edge;
                case Browsers.Opera:
                    return WebBrowsers.Opera;
                default:
                    return WebBrowsers.NotSupported;
            }
        }

        private void OpenPGSettings()
        {
            // Opens the settings view. 570 is the same value passed as the first argument to
            // InsertHistory in ClearBrowserData.
            AppContext.DisplayView(new ViewContext(Resources.PGSettingsTitle, string.Empty, this.eventAggregator.GetEvent<OptionsSelectedEvent>(), 570), true);
        }

        /// <summary>
        /// Each assignment goes through the property setter, so every browser is written to the
        /// engine and its ManualClean flag is refreshed. This happens whether or not the browser is
        /// available.
        /// </summary>
        private void EnableAll()
        {
            this.ScheduleCleanChrome = true;
            this.ScheduleCleanFirefox = true;
            this.ScheduleCleanIExplorer = true;
            this.ScheduleCleanEdge = true;
            this.ScheduleCleanOpera = true;
        }

        private void DisableAll()
        {
            this.ScheduleCleanChrome = false;
            this.ScheduleCleanFirefox = false;
            this.ScheduleCleanIExplorer = false;
            this.ScheduleCleanEdge = false;
            this.ScheduleCleanOpera = false;
        }

        /// <summary>
        /// Each per-browser handler passes the engine enum and the localized browser name, which
        /// becomes the dialog title.
        /// </summary>
        private void ClearChromeData()
        {
            this.ClearBrowserData(Browsers.Chrome, Resources.Chrome);
        }

        private void ClearFirefoxData()
        {
            this.ClearBrowserData(Browsers.Firefox, Resources.Firefox);
        }

        private void ClearIExplorerData()
        {
            this.ClearBrowserData(Browsers.InternetExplorer, Resources.Internet_Explorer);
        }

        private void ClearEdgeData()
        {
            this.ClearBrowserData(Browsers.MS_Edge, Resources.Edge);
        }

        private void ClearOperaData()
        {
            this.ClearBrowserData(Browsers.Opera, Resources.Opera);
        }

        /// <summary>
        /// For example, a Chrome clear while Chrome is running shows the dialog and returns without
        /// clearing. After Chrome is closed, ClearDataCommand re-enters with the stored Chrome and
        /// title, the check passes, the dialog hides and clearing runs.
        /// </summary>
        private void ClearBrowserData(Browsers browser, string title)
        {
            // Stored before the running check so that ClearDataCommand can replay this request.
            this.clearingBrowser = browser;
            this.ClearDataDialogTitle = title;
            this.AttentionDialogMessage = string.Format(this.attentionDialogMessageFormat, title);
            this.IsAttentionDialogVisible = CommonUtil.IsBrowserRunning(this.ConvertBrowserType(this.clearingBrowser));
            if (this.IsAttentionDialogVisible)
                return;

            // The engine reads the attributes to clear from this property, so it must be set
            // before ClearSelectedContentForBrowser.
            PGEngine.Instance.BrowserDataToClear = this.browserAttributes;
            // Returns a cleared count; a history row is written only when it is above 0, so a
            // count of 0 records nothing.
            int cookiesCountCleared = PGEngine.Instance.ClearSelectedContentForBrowser(this.clearingBrowser);

            if (cookiesCountCleared > 0)
            {
                // The timestamp is stored as DateTime.Now.Ticks in string form.
                UserDBController.Instance.InsertHistory(
                    570.ToString(), 
                    MenuId.CAT_ID_RECENT_ACTIVITIES.ToString(),
                    cookiesCountCleared.ToString(),
                    UserDBUtil.ACTION_TYPE_CLEARED,
                    DateTime.Now.Ticks.ToString(),
                    UserDBUtil.HISTORY_FOR_PRIVACYGUARDIAN);
            }

            // Only the cleared browser's count is fetched again; the other counts are left as they
            // are.
            if (this.clearingBrowser == Browsers.Chrome)
                this.CookieCountChrome = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Chrome);
            else if (this.clearingBrowser == Browsers.Firefox)
                this.CookieCountFirefox = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Firefox);
            else if (this.clearingBrowser == Browsers.InternetExplorer)
                this.CookieCountIExplorer = PGEngine.Instance.GetBrowserCookiesCount(Browsers.InternetExplorer);
            else if (this.clearingBrowser == Browsers.MS_Edge)
                this.CookieCountEdge = PGEngine.Instance.GetBrowserCookiesCount(Browsers.MS_Edge);
            else if (this.clearingBrowser == Browsers.Opera)
                this.CookieCountOpera = PGEngine.Instance.GetBrowserCookiesCount(Browsers.Opera);
        }

        /// <summary>
        /// Public, and also called from OnViewLoadedEvent when the page id is 1.
        /// </summary>
        public void ShowWhiteListDialog()
        {
            this.IsWhiteListDialogVisible = true;
        }

        public void CloseWhiteListDialog()
        {
            this.IsWhiteListDialogVisible = false;
        }

        /// <summary>
        /// Works in two passes: first the typed custom name, then any popular sites ticked in the
        /// dialog. Both passes add to Websites and to the engine whitelist.
        /// </summary>
        private void AddToWhitelist()
        {
            // A null or empty name skips only the first pass; the popular-site pass below still
            // runs.
            if (!string.IsNullOrEmpty(this.CustomWebsiteName))
            {
                WebsiteItem popularItem = this.PopularWebsites.FindWebsite(this.CustomWebsiteName);

                if (popularItem != null)
                {
                    // A popular match is added only if it is not already listed and is not the
                    // WebsiteItemAll entry; the popular item instance itself goes into Websites.
                    if (!this.Websites.ContainsWebsite(this.CustomWebsiteName) && !(popularItem is WebsiteItemAll))
                    {
                        popularItem.Selected = true;
                        popularItem.IsEnabled = false;

                        this.Websites.Add(popularItem);

                        PGEngine.Instance.AddCookieToWhitelist(this.CustomWebsiteName);
                    }
                }
                else
                {
                    // A name not in the popular list is added with no duplicate check in this
                    // method.
                    this.Websites.AddWebsite(this.CustomWebsiteName);
                    PGEngine.Instance.AddCookieToWhitelist(this.CustomWebsiteName);
                }

                // Cleared even when nothing was added, for example when the name was already
                // listed.
                this.CustomWebsiteName = "";
            }

            // Each popular item's IsEnabled becomes the inverse of Selected. Selected items not
            // yet listed are added and whitelisted, except the WebsiteItemAll entry, which only
            // has IsEnabled updated.
            foreach (var site in this.PopularWebsites)
            {
                site.IsEnabled = !site.Selected;

                if (site.Selected && !this.Websites.ContainsWebsite(site.Name) && !(site is WebsiteItemAll))
                {
                    this.Websites.Add(site);

                    PGEngine.Instance.AddCookieToWhitelist(site.Name);
                }
            }
        }

        /// <summary>
        /// The command parameter is cast with as, so a non-string value reaches the calls below as
        /// null.
        /// </summary>
        private void RemoveFromWhitelist(object website)
        {
            string websiteString = website as string;

            WebsiteItem popularItem = this.PopularWebsites.FindWebsite(websiteString);

            if (popularItem != null)
            {
                // A popular entry is unselected and re-enabled so it can be picked again.
                popularItem.Selected = false;
                popularItem.IsEnabled = true;
            }

            this.Websites.RemoveWebsite(websiteString);

            PGEngine.Instance.DeleteCookieFromWhitelist(websiteString);

            // Called after every removal with true, whichever site was removed.
            this.PopularWebsites.EnableAllItem(true);
        }
    }
}
