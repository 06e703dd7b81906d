using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using talnenia.Resources.Resources;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SystemMechanic.Dashboard;
using PrivacyCore.Models.Helpers;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using System.Windows;
using SystemMechanic.Dashboard.AppViewModel;
using SMCommon;

namespace SM.PrivacyGuardian.ViewModels
{
    [Export(typeof(PGDashboardViewModel)), PartCreationPolicy(CreationPolicy.Shared)]
    public class PGDashboardViewModel : BindableBase
    {
        #region Member Variables   
        IEventAggregator _eventAggregator;
        
        private bool _isFullVersionInstalled;
        
        private bool _noCookiesRemovedChanges;
        private bool _noFingerprintChanges;
        private bool _noTrackingBlocked;
        private bool _pgStatusGood;
        private bool _pgStatusFair;
        private bool _pgStatusLow;
        private bool _pgStatusCritical;
        private bool _pgStatusUnknown;
        private ICommand _navToPrivacyGuardianBrowserScreenCommand;
        private ICommand _navToPrivacyGuardianTracksScreenCommand;
        private ICommand _navToPrivacyGuardianDashboardScreenCommand;
        private ICommand _navToPrivacyGuardianPrivateSearchScreenCommand;
        private ICommand _navToPrivacyGuardianReportsScreenCommand;
        private ICommand _optionsButtonCommand;
        private ICommand _browsersButtonCommand;
        private ICommand _cookieScheduleButtonCommand;
        private ICommand _cookieWhitelistButtonCommand;
        private ICommand _clearFingerprintCommand;
        private ICommand _clearTrackingCommand;
        private ICommand _clearCookiesRemovedCommand;
        private AlertButton _dashboardAlertButton;
        private AlertButton _browsersAlertButton;
        private AlertButton _tracksAlertButton;
        private AlertButton _privateSearchAlertButton;
        private AlertButton _historyAlertButton;
        private bool _trackingDetection;
        private string _unprotectedBrowsersCountTxt;        
        private List<PrivacyCore.Models.Helpers.Obfuscations> _fingerPrints;
        private List<talneniaTrackings> _trackings;
        private List<RemovedCookie> _removedCookies = new List<RemovedCookie>();        
        private bool _cookiesClearingScheduleSet;
        private string _cookiesClearingScheduleTxt;
        private bool _unprotectedBrowsersSet;
        private bool _cookiesWhitelistSet;
        private string _cookiesWhitelistCountTxt;                
        private string _totalAttemptsBlockedCount;
        private string _totalCookiesCount;
        private int _selectedTabIndex;
        private ServiceExpiryInfo _serviceExpiry;
        #endregion


        #region Constructor/Destructor
        [ImportingConstructor]
        public PGDashboardViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>().Subscribe(OnViewLoadedEvent);
            _eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(OnEntitlementUpdate);
            PGEngine.Instance.FilterStateChanged += OnPGFilterStateChanged;

            NavToPrivacyGuardianBrowserScreenCommand = new DelegateCommand(
                NavToPrivacyGuardianBrowserScreenClick);
            NavToPrivacyGuardianTracksScreenCommand = new DelegateCommand(
                NavToPrivacyGuardianTracksScreenClick);
            NavToPrivacyGuardianDashboardScreenCommand = new DelegateCommand(
                NavToPrivacyGuardianDashboardScreenClick);
            NavToPrivacyGuardianPrivateSearchScreenCommand = new DelegateCommand(
                NavToPrivacyGuardianPrivateSearchScreenClick);
            NavToPrivacyGuardianReportsScreenCommand = new DelegateCommand(
                NavToPrivacyGuardianReportsScreenClick);
            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);
            BrowsersButtonCommand = new DelegateCommand(BrowsersButtonClicked);
            CookieScheduleButtonCommand = new DelegateCommand(CookieScheduleButtonClicked);
            CookieWhitelistButtonCommand = new DelegateCommand(CookieWhitelistButtonClicked);
            ClearFingerprintCommand = new DelegateCommand(ClearFingerprintChanges);
            ClearTrackingCommand = new DelegateCommand(ClearTrackingActivities);
            ClearCookiesRemovedCommand = new DelegateCommand(ClearCookiesRemovedClick);

            DashboardAlertButton = new AlertButton(new DelegateCommand(DashboardAlertClick), "", false);
            BrowsersAlertButton = new AlertButton(new DelegateCommand(BrowsersAlertClick), "", false);
            TracksAlertButton = new AlertButton(new DelegateCommand(TracksAlertClick), "", false);
            PrivateSearchAlertButton = new AlertButton(new DelegateCommand(PrivateSearchAlertClick), "", false);
            HistoryAlertButton = new AlertButton(new DelegateCommand(HistoryAlertClick), "", false);

            ServiceExpiry = new ServiceExpiryInfo(ApplicationConstants.PG_ApplicationId);
            OnEntitlementUpdate(0);
        }
        #endregion


        #region Properties

        public ICommand NavToPrivacyGuardianBrowserScreenCommand
        {
            get { return _navToPrivacyGuardianBrowserScreenCommand; }
            set { _navToPrivacyGuardianBrowserScreenCommand = value; }
        }
        public ICommand NavToPrivacyGuardianTracksScreenCommand
        {
            get { return _navToPrivacyGuardianTracksScreenCommand; }
            set { _navToPrivacyGuardianTracksScreenCommand = value; }
        }
        public ICommand NavToPrivacyGuardianDashboardScreenCommand
        {
            get { return _navToPrivacyGuardianDashboardScreenCommand; }
            set { _navToPrivacyGuardianDashboardScreenCommand = value; }
        }
        public ICommand NavToPrivacyGuardianPrivateSearchScreenCommand
        {
            get { return _navToPrivacyGuardianPrivateSearchScreenCommand; }
            set { _navToPrivacyGuardianPrivateSearchScreenCommand = value; }
        }
        public ICommand NavToPrivacyGuardianReportsScreenCommand
        {
            get { return _navToPrivacyGuardianReportsScreenCommand; }
            set { _navToPrivacyGuardianReportsScreenCommand = value; }
        }

        public ICommand OptionsButtonCommand
        {
            get { return _optionsButtonCommand; }
            set { _optionsButtonCommand = value; }
        }
        public ICommand BrowsersButtonCommand
        {
            get { return _browsersButtonCommand; }
            set { _browsersButtonCommand = value; }
        }
        public ICommand CookieScheduleButtonCommand
        {
            get { return _cookieScheduleButtonCommand; }
            set { _cookieScheduleButtonCommand = value; }
        }
        public ICommand CookieWhitelistButtonCommand
        {
            get { return _cookieWhitelistButtonCommand; }
            set { _cookieWhitelistButtonCommand = value; }
        }
        public ICommand ClearFingerprintCommand
        {
            get { return _clearFingerprintCommand; }
            set { _clearFingerprintCommand = value; }
        }
        public ICommand ClearTrackingCommand
        {
            get { return _clearTrackingCommand; }
            set { _clearTrackingCommand = value; }
        }
        public ICommand ClearCookiesRemovedCommand
        {
            get { return _clearCookiesRemovedCommand; }
            set { _clearCookiesRemovedCommand = value; }
        }
        #endregion


        #region Helpers

        void OnViewLoadedEvent(Object pageId)
        {
            try
            {
                StartScanThread();
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        void OnEntitlementUpdate(Int32 toolID)
        {
            IsFullVersionInstalled = EntitlementController.PrivacyGuardian.State.In(ComponentState.Installed, ComponentState.Licensed);
            if (!IsFullVersionInstalled)
                PGEngine.Instance.ActivateFilter = false;

            TrackingDetection = PGEngine.Instance.ActivateFilter;
            ServiceExpiry?.Update();
        }

        void OnPGFilterStateChanged()
        {
            TrackingDetection = PGEngine.Instance.ActivateFilter;
        }

        void NavToPrivacyGuardianDashboardScreenClick()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianDashboardViewName, "",
                _eventAggregator.GetEvent<PrivacyGuardianDashboardSelectedEvent>(), 0));
        }
        void NavToPrivacyGuardianReportsScreenClick()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianReportsViewName, "",
               _eventAggregator.GetEvent<PrivacyGuardianReportsSelectedEvent>(), 0));

            DisplayDashboard();
        }
        void NavToPrivacyGuardianPrivateSearchScreenClick()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianPrivateSearchViewName, "",
              _eventAggregator.GetEvent<PrivacyGuardianPrivateSearchSelectedEvent>(), 0));
        }
        void NavToPrivacyGuardianBrowserScreenClick()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianBrowsersViewName, "",
                     _eventAggregator.GetEvent<PrivacyGuardianBrowsersSelectedEvent>(), 0));
        }
        void NavToPrivacyGuardianTracksScreenClick()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianTracksViewName, "",
                       _eventAggregator.GetEvent<PrivacyGuardianTracksSelectedEvent>(), 0));
        }

        async void StartScanThread()
        {
            try
            {
                await Task.Run(() => PerformScan());
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        void DisplayDashboard()
        {            
            TrackingDetection = PGEngine.Instance.ActivateFilter;

            int unprotectedBrowserCount = PGEngine.Instance.GetUnprotectedBrowsersCount();
            if (unprotectedBrowserCount > 0)
            {
                UnprotectedBrowsersCountTxt = unprotectedBrowserCount.ToString();
                UnprotectedBrowsersSet = true;
            }
            else
            {
                UnprotectedBrowsersCountTxt = "";
                UnprotectedBrowsersSet = false;
            }

            if (PGEngine.Instance.IsCookiesClearingScheduled())
            {
                CookiesClearingScheduleTxt = Resources.Scheduled;
                CookiesClearingScheduleSet = true;
            }
            else
            {
                CookiesClearingScheduleSet = false;
                CookiesClearingScheduleTxt = "";
            }

            int cookiesWhitelistCount = PGEngine.Instance.GetCookiesWhitelistEntriesCount();
            if (cookiesWhitelistCount > 0)
            {
                CookiesWhitelistCountTxt = cookiesWhitelistCount.ToString();
                CookiesWhitelistSet = true;
            }
            else
            {
                CookiesWhitelistCountTxt = "";
                CookiesWhitelistSet = false;
            }

            FingerPrints = PGEngine.Instance.GetAllFingerprintChanges();
            Trackings = PGEngine.Instance.GetAllTrackers();

            PopulateCookiesRemovedList();
            foreach (talneniaTrackings item in Trackings)
            {
                System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                System.DateTime  convertedDT = dt.AddSeconds(double.Parse(item.EpochDateTime)).ToLocalTime();
                item.EpochDateTime = convertedDT.ToString();        
              }

            TotalCookiesCount = PGEngine.Instance.GetAllBrowserCookiesCount().ToString();
            TotalAttemptsBlockedCount = Trackings.Count.ToString();           

            NoFingerprintChanges = (FingerPrints.Count == 0);
            NoTrackingBlocked = (Trackings.Count == 0);

        }

        void PopulateCookiesRemovedList()
        {
            NoCookiesRemovedChanges = true;
            RemovedCookies = new List<RemovedCookie>();
            try
            {
                UserDBController.Instance.PrepareHistory();
                HistoryColumns[] history = UserDBController.Instance.HistoryTable.Data;
                if (history == null || history.Length == 0)
                    return;

                foreach (HistoryColumns record in history)
                {
                    if (!String.IsNullOrEmpty(record.ToolID) && int.Parse(record.ToolID) == 570)
                    {
                        DateTime dt = new DateTime(Int64.Parse(record.TimeStamp));
                        RemovedCookies.Add(new RemovedCookie() { DateTime = dt.ToString(), ItemsCount = record.ItemsCount });
                    }
                }

                if (RemovedCookies.Count > 0)
                {
                    NoCookiesRemovedChanges = false;
                }
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        void PerformScan()
        {            
            SetPGStatus(GetPGStatus());
            DisplayDashboard();
            OnPropertyChanged("EstimatedPrivacyScore");
        }

        int CalculateScore()
        {
            int score = 50;
            //browser protection
            score -= (PGEngine.Instance.GetUnprotectedBrowsersCount()) * 10;

            if (PGEngine.Instance.ActivateFilter)
                score += 50;

            //whitelist
            int whitelistcount = PGEngine.Instance.GetCookiesWhitelistEntriesCount();
            score = score - whitelistcount;

            //schedule
            if (!PGEngine.Instance.IsCookiesClearingScheduled())
            {
                score -= 25;
            }

            if (score < 0)
                score = 0;

            return score;
        }

        PGStatus GetPGStatus()
        {
            int? score = CalculateScore();
            if (score == null) return PGStatus.UNKNOWN;

            if (score >= 0 && score < 25) { return PGStatus.CRITICAL; }
            if (score >= 25 && score < 50) { return PGStatus.LOW; }
            if (score >= 50 && score < 75) { return PGStatus.FAIR; }
            if (score >= 75) { return PGStatus.GOOD; }
            return PGStatus.UNKNOWN;
        }

        void SetPGStatus(PGStatus pGStatus)
        {
            switch (pGStatus)
            {
                case PGStatus.GOOD:
                    {
                        PGStatusGood = true;
                        PGStatusFair = false;
                        PGStatusLow = false;
                        PGStatusCritical = false;
                        PGStatusUnknown = false;
                        break;
                    }
                case PGStatus.FAIR:
                    {
                        PGStatusGood = false;
                        PGStatusFair = true;
                        PGStatusLow = false;
                        PGStatusCritical = false;
                        PGStatusUnknown = false;
                        break;
                    }
                case PGStatus.LOW:
                    {
                        PGStatusGood = false;
                        PGStatusFair = false;
                        PGStatusLow = true;
                        PGStatusCritical = false;
                        PGStatusUnknown = false;
                        break;
                    }
                case PGStatus.CRITICAL:
                    {
                        PGStatusGood = false;
                        PGStatusFair = false;
                        PGStatusLow = false;
                        PGStatusCritical = true;
                        PGStatusUnknown = false;
                        break;
                    }
                case PGStatus.UNKNOWN:
                    {
                        PGStatusGood = false;
                        PGStatusFair = false;
                        PGStatusLow = false;
                        PGStatusCritical = false;
                        PGStatusUnknown = true;
                        break;
                    }
            }
        }

        #endregion


        #region Actions


        public bool IsFullVersionInstalled
        {
            get
            {
                return true;
            }
            set { SetProperty(ref _isFullVersionInstalled, value, "IsFullVersionInstalled"); }
        }
        public bool NoCookiesRemovedChanges
        {
            get { return _noCookiesRemovedChanges; }
            set { SetProperty(ref _noCookiesRemovedChanges, value, "NoCookiesRemovedChanges"); }
        }
        public bool NoFingerprintChanges
        {
            get { return _noFingerprintChanges; }
            set { SetProperty(ref _noFingerprintChanges, value, "NoFingerprintChanges"); }
        }
        public bool NoTrackingBlocked
        {
            get { return _noTrackingBlocked; }
            set { SetProperty(ref _noTrackingBlocked, value, "NoTrackingBlocked"); }
        }
        public bool PGStatusGood
        {
            get { return _pgStatusGood; }
            set { SetProperty(ref _pgStatusGood, value, "PGStatusGood"); }
        }
        public bool PGStatusFair
        {
            get { return _pgStatusFair; }
            set { SetProperty(ref _pgStatusFair, value, "PGStatusFair"); }
        }
        public bool PGStatusLow
        {
            get { return _pgStatusLow; }
            set { SetProperty(ref _pgStatusLow, value, "PGStatusLow"); }
        }
        public bool PGStatusCritical
        {
            get { return _pgStatusCritical; }
            set { SetProperty(ref _pgStatusCritical, value, "PGStatusCritical"); }
        }
        public bool PGStatusUnknown
        {
            get { return _pgStatusUnknown; }
            set { SetProperty(ref _pgStatusUnknown, value, "PGStatusUnknown"); }
        }

        void OptionsButtonClicked()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.OptionsViewName, "",
                    _eventAggregator.GetEvent<OptionsSelectedEvent>(), 570));
        }
        void BrowsersButtonClicked()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianBrowsersViewName, "",
               _eventAggregator.GetEvent<PrivacyGuardianBrowsersSelectedEvent>(),
               570));
        }

        void CookieScheduleButtonClicked()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianTracksViewName, "",
                  _eventAggregator.GetEvent<PrivacyGuardianTracksSelectedEvent>(),
                  0));
        }
        void CookieWhitelistButtonClicked()
        {
            AppContext.DisplayView(new ViewContext(ToolConstants.PrivacyGuardianTracksViewName, "",
                  _eventAggregator.GetEvent<PrivacyGuardianTracksSelectedEvent>(),
                  1));
        }

        void ClearCookiesRemovedClick()
        {
            try
            {
                UserDBController.Instance.PrepareHistory();
                List<HistoryColumns> hlist = new List<HistoryColumns>();
                HistoryColumns[] history = UserDBController.Instance.HistoryTable.Data;
                if (history == null || history.Length == 0)
                    return;

                foreach (HistoryColumns record in history)
                {
                    if (!String.IsNullOrEmpty(record.ToolID) && int.Parse(record.ToolID) != 570)
                    {
                        hlist.Add(record);
                    }
                }

                UserDBController.Instance.HistoryTable.Data = hlist.ToArray();
                UserDBController.Instance.SaveHistory();

                PopulateCookiesRemovedList();
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }
        void ClearTrackingActivities()
        {
            PGEngine.Instance.DeleteTrackingRecords(0);
            Trackings = PGEngine.Instance.GetAllTrackers();
            TotalAttemptsBlockedCount = Trackings.Count.ToString();
            NoTrackingBlocked = (Trackings.Count == 0);
        }
        void ClearFingerprintChanges()
        {
            PGEngine.Instance.DeleteFingerprintsRecords(0);
            FingerPrints = PGEngine.Instance.GetAllFingerprintChanges();
            NoFingerprintChanges = (FingerPrints.Count == 0);
        }

        public AlertButton DashboardAlertButton
        {
            get { return _dashboardAlertButton; }
            set { SetProperty(ref _dashboardAlertButton, value, "DashboardAlertButton"); }
        }
        void DashboardAlertClick()
        {

        }
        public AlertButton BrowsersAlertButton
        {
            get { return _browsersAlertButton; }
            set { SetProperty(ref _browsersAlertButton, value, "BrowsersAlertButton"); }
        }
        void BrowsersAlertClick()
        {

        }
        public AlertButton TracksAlertButton
        {
            get { return _tracksAlertButton; }
            set { SetProperty(ref _tracksAlertButton, value, "TracksAlertButton"); }
        }
        void TracksAlertClick()
        {

        }
        public AlertButton PrivateSearchAlertButton
        {
            get { return _privateSearchAlertButton; }
            set { SetProperty(ref _privateSearchAlertButton, value, "PrivateSearchAlertButton"); }
        }
        void PrivateSearchAlertClick()
        {

        }
        public AlertButton HistoryAlertButton
        {
            get { return _historyAlertButton; }
            set { SetProperty(ref _historyAlertButton, value, "HistoryAlertButton"); }
        }
        void HistoryAlertClick()
        {

        }
        public bool TrackingDetection
        {
            get { return _trackingDetection; }
            set { SetProperty(ref _trackingDetection, value, "TrackingDetection"); }
        }
        public string UnprotectedBrowsersCountTxt
        {
            get { return _unprotectedBrowsersCountTxt; }
            set { SetProperty(ref _unprotectedBrowsersCountTxt, value, "UnprotectedBrowsersCountTxt"); }
        }
        public List<PrivacyCore.Models.Helpers.Obfuscations> FingerPrints
        {
            get { return _fingerPrints; }
            set { SetProperty(ref _fingerPrints, value, "FingerPrints"); }
        }
        public List<talneniaTrackings> Trackings
        {
            get { return _trackings; }
            set { SetProperty(ref _trackings, value, "Trackings"); }
        }
        public List<RemovedCookie> RemovedCookies
        {
            get { return _removedCookies; }
            set { SetProperty(ref _removedCookies, value, "RemovedCookies"); }
        }
        public bool CookiesClearingScheduleSet
        {
            get { return _cookiesClearingScheduleSet; }
            set { SetProperty(ref _cookiesClearingScheduleSet, value, "CookiesClearingScheduleSet"); }
        }
        public string CookiesClearingScheduleTxt
        {
            get { return _cookiesClearingScheduleTxt; }
            set { SetProperty(ref _cookiesClearingScheduleTxt, value, "CookiesClearingScheduleTxt"); }
        }
        public bool UnprotectedBrowsersSet
        {
            get { return _unprotectedBrowsersSet; }
            set { SetProperty(ref _unprotectedBrowsersSet, value, "UnprotectedBrowsersSet"); }
        }
        public bool CookiesWhitelistSet
        {
            get { return _cookiesWhitelistSet; }
            set { SetProperty(ref _cookiesWhitelistSet, value, "CookiesWhitelistSet"); }
        }
        public string CookiesWhitelistCountTxt
        {
            get { return _cookiesWhitelistCountTxt; }
            set { SetProperty(ref _cookiesWhitelistCountTxt, value, "CookiesWhitelistCountTxt"); }
        }
        public string TotalAttemptsBlockedCount
        {
            get { return _totalAttemptsBlockedCount; }
            set { SetProperty(ref _totalAttemptsBlockedCount, value, "TotalAttemptsBlockedCount"); }
        }
        public string TotalCookiesCount
        {
            get { return _totalCookiesCount; }
            set { SetProperty(ref _totalCookiesCount, value, "TotalCookiesCount"); }
        }
        public string EstimatedPrivacyScore
        {
            get { return string.Format(Resources.Estimated_privacy_score, CalculateScore()); }
        }
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { SetProperty(ref _selectedTabIndex, value, "SelectedTabIndex"); }
        }
        public ServiceExpiryInfo ServiceExpiry
        {
            get { return _serviceExpiry; }
            set { SetProperty(ref _serviceExpiry, value, "ServiceExpiry"); }
        }
        #endregion

        public class RemovedCookie
        {
            public RemovedCookie()
            {
            }

            public string DateTime { get; set; }
            public string ItemsCount { get; set; }
        }
    }
}
