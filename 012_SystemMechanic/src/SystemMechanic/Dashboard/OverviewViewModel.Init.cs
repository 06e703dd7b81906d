using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace SystemMechanic.Dashboard
{
    /// <summary>
    /// The dashboard (overview) screen: the stored analysis, the health state, the tiles and their commands.
    /// This part holds the state the other parts share, Init and the analyse/repair threads.
    /// </summary>
    [Export(typeof(OverviewViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OverviewViewModel : BindableBase
    {
        #region Fields

        private IEventAggregator _eventAggregator;
        private HomePageToolResult _currentToolResult;
        private int _hideHomePageToolId;
        private bool c_DisplayResultBusy;
        private int c_DisplayResultDataCount;
        private bool c_ToolRun_Started;

        private string profileName;
        private int clickPPValue;
        private bool isOptiSpeedBaseline;
        private bool isStartUpHighRisk;
        private bool ramJetAvailableMemory;
        private bool ramJetLowMemoryFlag;
        private ObservableCollection<ToolModelBase> homePageToolCollection;
        private bool isFirstTimeLoadFlag;
        private StartupOptimizerTool recommendationTool;
        private Thread firstTimeAppThread;
        private bool isAppClosed;
        private AutoHideToolSidebar firstTimeUseshowTool;
        private HomePageResultState homePageResultState;
        private bool isAVStatus;
        private bool isComputerCleaner;
        private bool isFilePrivacy;
        private bool isFirewallStatus;
        private bool isFWStatus;
        private bool isLiveUpdateStatus;
        private bool isHARStatus;
        private bool isMSStatus;
        private bool isAntiMalwareStatus;
        private string hometoolHideCode;
        private bool isSSDefsNeeded;
        private bool isAnalyzing;
        private bool isRepairing;
        private bool isResultVisible;
        private bool isRepairAllVisible;
        private bool isUpgradeVisible;
        private bool isRenewVisible;
        private bool isMessageVisible;
        private bool isCreditsVisible;
        private bool isToolRunning;
        private bool isRepairCompleted;
        private bool isAnalyzeCompleted;
        private bool isSMProductStateAvailabeFlag;
        private bool isLiveUpdateRunning;
        private bool isDefsUpdating;
        private bool isProductExpired;
        private bool isTrialProduct;
        private int firstActionToolId;
        private int lastRepairedToolId;
        private int lastAnalyzedToolId;
        private int selectedProblemIndex;
        private int selectedToolIndex;
        private int lastHiddenToolId;
        private bool isOptiCoreRunning;
        private bool isRAMJetRunning;
        private bool isByePassRunning;
        private bool isStartupOptimizerAnalyzed;
        private bool isDefsChecked;
        private int currentRepairToolId;
        private int currentAnalyzeToolId;
        private HomePageToolResult repairResult;
        private AppMessanger appMessanger;
        private string lastAnalyzedMinutesAgo;
        private string productExpiry;
        private long totalProblems;
        private string totalProblemsText;

        private int _RAMJetSelectedIndex = -1;
        private int _BPSelectedIndex = -1;
        private int _BPFreeSelectedIndex = -1;
        private int _PowerSenseSelectedIndex = -1;
        private int _AcceleWriteSelectedIndex = -1;
        private bool _isMemoryDefrag;
        private bool _isDiskDefrag;
        private bool _isInternetCleaner;
        private bool _isWindowsCleaner;
        private bool _isRegistryTuner;
        private bool _isNetBooster;
        private bool _isSecurityOptimizer;
        private bool _isStartupOptimizer;
        private bool _isPrivacyShield;
        private bool _isRepairBrokenInternet;
        private bool _isStartupOptimizerRecommendation;
        private bool _isRepairAll;
        private bool _isRepairSelected;
        private bool _isRepairAllowed;
        private bool _isScanOrExpired;
        private bool _ShowSubscriptionInfo;
        private bool _isFixNow;
        private bool _isActivateNow;
        private bool _isReactivateNow;
        private bool _IsFreeToUpgrade;
        private bool _StartTrialButtonVisible;
        private bool _ShowUpgradeButton;
        private bool _ShowUpgradeFreeButton;
        private string _MemoryDefragToolResult;
        private ToolResultModelBase _RegCleaner;
        private SecurityOptimizerToolResult _SecurityOptimizer;
        private StoredPasswordsToolResult _StoredPasswords;
        private PrivacyShieldToolResult _PrivacyShield;
        private NetBoosterToolResult _NetBooster;
        private DiskDefragToolResult _DiskDefrag;

        private InternetCleanerToolResult _internetCleaner;
        private ToolResultModelBase _windowsCleaner;
        private StartupOptimizerToolResult _startupOptimizer;
        private MemoryDefragToolResult _memoryDefrag;
        private ConnectionRepairToolResult _repairConnection;
        private bool _isHideDialogVisible;
        private bool _isHintsVisible;
        private bool _isGoodState;
        private bool _isLowState;
        private bool _isFairState;
        private bool _isCriticalState;
        private bool _isUnknownState;
        private bool _isActiveCareEnabled;
        private bool _isOptiCoreEnabled;
        private bool _isRAMJetEnabled;
        private bool _isMKInstalled;
        private bool _isMKLiteInstalled;
        private bool _isOverviewVisible;
        private bool _isProblemsVisible;
        private bool _promptRepairWarning;
        private bool _dontPromptAgain;
        private ObservableCollection<BrowserItem> _browsersItems;
        private bool _internetJunkCannotCleanOverlayVisibility;
        private bool _internetJunkCannotCleanOverlayDontPromptAgainChecked;
        private int _repairToolId;
        private bool _displayRepairSummary;
        private bool _redTrialExpiryInfo;
        private bool _orangeTrialExpiryInfo;
        private bool _isDisplaySummaryOption;
        private string _serviceExpiryText;
        private string _addTimeText;
        private string _listOfConflictingAVs;
        private bool _avDefsOutOfDateRepairSelect;
        private bool _avDefsUptodate = true;
        private bool _multipleAVsFound;
        private bool _isFullSMUDProduct;
        private bool _oneConflictingAVFound;
        private bool _isSystemShieldInstalled;

        private int _tuneUpProductInstallIndex = -1;
        private int _tuneUpFreeProductInstallIndex = -1;
        private int _systemShieldInstallIndex = -1;
        private int _missingAVSelectedIndex = -1;
        private int _aVDefsOutOfDateSelectedIndex = -1;
        private int _uninstallAVSelectedIndex = -1;
        private string _activateButtonText;
        private bool _isLicenseAbused;
        private string _errorCodeText;
        private string _errorMessage;
        private string _errorMessageSuggestion;
        private bool _isPrivacyGuardianInstalled;
        private bool _isByePassFreeInstalled;
        private bool _isByePassInstalled;
        private bool _isPrivacyGuardianFreeInstalled;
        private int _privacyGuardianInstallIndex = -1;
        private int _privacyGuardianFreeInstallIndex = -1;

        private int _hideSelectedIndex;
        private int _internetCleanerSelectedIndex = -1;
        private int _windowsCleanerSelectedIndex = -1;
        private int _registryCleanerSelectedIndex = -1;
        private int _memoryDefragSelectedIndex = -1;
        private int _privacyShieldSelectedIndex = -1;
        private int _diskDefragSelectedIndex = -1;
        private int _repairBrokenInternetIndex = -1;
        private int _netBoosterSelectedIndex = -1;
        private int _securityOptimizerSelectedIndex = -1;
        private int _startupOptimizerSelectedIndex = -1;
        private int _startupOptimizerRecommendationSelectedIndex = -1;
        private int _activeCareSelectedIndex = -1;
        private int _optiCoreSelectedIndex = -1;

        private int _totalRecommendations;
        private string _stringTemplateHPTunnecessaryDangerousStartup;
        private string _stringTemplateStoredPasswordsDetected;
        private string _stringTemplateStoredPasswordsDesc;
        private string _stringTemplateHPTpotentiallyUnwantedStartup;
        private string _totalRecommendationsText;
        private bool _isIssueTabVisible;
        private bool _isRecommendationVisible;
        private string _issueTabHeaderText;
        private int _selectedTabIndex;
        private int _selectedScanTabIndex;
        private int _startupOptimizerIssueCount;
        private int _storedPasswordsCount;
        private int _startupOptimizerPotentialIssueCount;
        private string _statusText;
        private string _statusTextColor;
        private string _statusBackgroundImagePath;
        private string _boostStatusHeading;
        private string _statusGaugeImagePath;
        private bool _isProgressVisible;
        private bool _isProgressNotVisible = true;
        private bool _isFirstTimeUse;
        private string _actionText;
        private ActiveCareViewModel _activeCareVM;
        private string _reactivateText;
        private ObservableCollection<ToolModelBase> _tools;
        private HomePageTool _homePageTool;
        private string _hintContent;
        private ICommand _repairCommand;
        private ICommand _fixNowCommand;
        private ICommand _activateNowCommand;
        private ICommand _reactivateNowCommand;
        private ICommand _addTimeCommand;

        private LBDialogs _lbDialog;
        private bool _allToolsNeedAdmin;

        #endregion

        #region Properties

        public IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
            set { _eventAggregator = value; }
        }

        /// <summary>
        /// The analysis shown: the newest stored home page result.
        /// </summary>
        public HomePageToolResult CurrentToolResult
        {
            get { return _currentToolResult; }
            set { SetProperty(ref _currentToolResult, value, "CurrentToolResult"); }
        }

        /// <summary>
        /// The tool the hide dialog hides.
        /// </summary>
        public int HideHomePageToolId
        {
            get { return _hideHomePageToolId; }
            set { _hideHomePageToolId = value; }
        }

        public LBDialogs LBDialog
        {
            get { return _lbDialog; }
            set { SetProperty(ref _lbDialog, value, "LBDialog"); }
        }

        /// <summary>
        /// The only tools the next analysis runs (null: every tool of the profile).
        /// </summary>
        public ToolEnum[] AvailableTools { get; set; }

        public int ProblemsFoundCount { get; set; }

        /// <summary>
        /// Below this many tools with new repairs the selected tools are repaired, else all.
        /// </summary>
        public int ChangeProductsRepairLimit { get; set; }

        public bool AllToolsNeedAdmin
        {
            get { return _allToolsNeedAdmin; }
            set { SetProperty(ref _allToolsNeedAdmin, value, "AllToolsNeedAdmin"); }
        }

        public bool IsChildToolRepair { get; set; }

        public ToolResultModelBase SelectedChildTool { get; set; }

        public string[] EntitlementEscapeKeys { get; set; }

        public bool CheckAndComputeMyPrivacyNeedsCompleted { get; set; }

        public ObservableCollection<ToolModelBase> ToolCollection { get; set; }

        public string CurrentHomePageTool { get; set; }

        public int CurrentHomePageToolId { get; set; }

        public int InternetOptimizationToolHideId { get; set; }
        public int ComputerCleanerHideId { get; set; }
        public int DiskDefragToolHideId { get; set; }
        public int MemoryDefragToolHideId { get; set; }
        public int RegistryTunerToolHideId { get; set; }
        public int SecurityOptimizerToolHideId { get; set; }
        public int FilePrivacyToolHideId { get; set; }
        public int NetBoosterToolHideId { get; set; }
        public int PrivacyShieldToolHideId { get; set; }
        public int StartupOptimizerToolHideId { get; set; }
        public int StartupOptimizerBasicHideId { get; set; }
        public int StartupOptimizerRecommendationHideId { get; set; }
        public int RepairBrokenInternetHideId { get; set; }
        public int OptiCoreHideId { get; set; }
        public int RAMJetHideId { get; set; }
        public int ByePassHideId { get; set; }
        public int WindowsCleanerHideId { get; set; }
        public int AVStatusHideId { get; set; }

        #endregion

        #region Init

        private void Init()
        {
            ChangeProductsRepairLimit = 1;
            AppMessangerModel = new AppMessanger();
            BrowsersItems = new ObservableCollection<BrowserItem>();
            HomePageTool = new HomePageTool(profileName);
            Tools = HomePageTool.Tools;

            if (EventAggregator != null)
            {
                ProblemsViewModel();
                EventAggregator.GetEvent<HomePageToolRepairedEvent>().Subscribe(ToolRepairedEvent);
                EventAggregator.GetEvent<SystemShieldInstalledEvent>().Subscribe(SSInstalledEvent);
            }

            StartAPEventHandlingThread();
        }

        #endregion

        #region Product status

        /// <summary>
        /// Licence texts and buttons of the overview, and the licence error of the last validation.
        /// </summary>
        private void GetProductStatusInfo()
        {
            if (EntitlementController.SystemMechanic == null)
            {
                return;
            }

            EntitlementChangedEventHandler();
            ShowErrorMessage(EntitlementController.ActiveProduct?.LastError ?? 0);
        }

        /// <summary>
        /// After an analysis is shown: the trial offer, then the licence buttons.
        /// </summary>
        private void UpdateEntitlementGuiRecommendations()
        {
            StartTrialButtonVisible = EntitlementController.IsOfferTrial && EntitlementController.SystemMechanic.State == ComponentState.Available;
            GetProductStatusInfo();
        }

        /// <summary>
        /// Without the full SMUD product and with nothing to repair, the recommendations (the SMUD offer) are shown.
        /// </summary>
        private void CheckToSelectSMUD()
        {
            if (!IsFullSMUDProduct && EntitlementController.ShowSMUDRecommendation && TotalProblems == 0)
            {
                SelectedTabIndex = 1;
            }
        }

        #endregion

        #region Analyze and repair

        /// <summary>
        /// The analysis shown, as the problems screen.
        /// </summary>
        private void DisplayIssues()
        {
            ProblemsFoundCount = (int)TotalProblems;
            SummaryViewModelUpdateEvent();

            // a refresh in the background does not take the user away from another screen
            ViewContext current = AppContext.CurrentView;
            if (current == null || current.Event is OverviewSelectedEvent ||
                current.ViewName == Constants.ANALYZE_VIEW || current.ViewName == Constants.PROBLEMSCOUNTVIEW)
            {
                DisplayProblemsScreen();
            }
        }

        private void ShowAnalyzeNowView()
        {
            IsProgressVisible = false;
            DisplayOverviewScreen();
        }

        private void TrackAnalysis()
        {
            TelemetryController.RecordTelemetryEvent(TelemetrySource.SystemMechanic, TelemetryEventTypes.ToolAnalyze,
                string.Format("{0} problems, {1} recommendations", TotalProblems, TotalRecommendations));
        }

        /// <summary>
        /// The analysis the automator asks for, unless one runs.
        /// </summary>
        private void HandleAutomation()
        {
            if (!IsProgressVisible && !isAppClosed)
            {
                StartAnalyzeThread();
            }
        }

        /// <summary>
        /// Runs the analysis of the chosen profile (only the AvailableTools when set) on a thread.
        /// </summary>
        private void StartAnalyzeThread()
        {
            if (IsProgressVisible)
            {
                return;
            }

            IsProgressVisible = true;
            IsHintsVisible = false;
            ActionText = Resources.Analyzing_now_with_elipses;
            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(true);
            }

            HomePageTool = new HomePageTool(DashboardSettings.ProfileName);
            Tools = HomePageTool.Tools;
            ToolEnum[] onlyTools = AvailableTools;
            AvailableTools = null;
            c_ToolRun_Started = true;

            Thread analyzeThread = new Thread(() =>
            {
                // the saved selection down to the sub-tools: the tools left out of the run get it back after it
                var selection = HomePageTool.Tools == null ? null
                    : HomePageTool.FlatToolList.Values.Where(t => !(t.Tools?.Count > 0)).ToDictionary(t => t, t => t.IsSelected);
                if (onlyTools != null && selection != null)
                {
                    foreach (var tool in HomePageTool.Tools.Where(t => !onlyTools.Contains(t.ToolID)))
                    {
                        tool.IsSelected = false;
                    }
                }

                RunAnalyze();

                if (onlyTools != null && selection != null)
                {
                    foreach (var tool in selection)
                    {
                        tool.Key.IsSelected = tool.Value;
                    }
                }
            });
            analyzeThread.IsBackground = true;
            analyzeThread.Start();
        }

        private void StartRepairThread(ToolEnum toolId)
        {
            PerformRepairCommand(toolId);
        }

        /// <summary>
        /// Repairs the selected tools of the analysis shown (one tool: only that one), stores the result, hides the
        /// repaired tools for their repair credit and shows the analysis left.
        /// </summary>
        private void PerformToolRepair(ToolEnum toolId)
        {
            try
            {
                if (CurrentToolResult?.Tools == null)
                {
                    return;
                }

                if (toolId != ToolEnum.ResearchAndRepair)
                {
                    SelectOneTool(toolId);
                }

                RepairResult = (HomePageToolResult)HomePageTool.Repair(CurrentToolResult, true);
                IncrementRepairCount();
                if (RepairResult?.Tools != null && EventAggregator != null)
                {
                    foreach (var tool in RepairResult.Tools.Where(t => t != null).ToList())
                    {
                        EventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)tool.ToolID);
                    }
                }

                DisplayRepairSummary = Settings.UserData.DisplaySummaryAfterRepair;
                ReadToolResult();
                DisplayResult();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            finally
            {
                IsProgressVisible = false;
                if (EventAggregator != null)
                {
                    EventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
                }
            }
        }

        /// <summary>
        /// Repairs every problem the last analysis found.
        /// </summary>
        private void PerformProblemItemsRepair()
        {
            ReadToolResult();
            PerformToolRepair(ToolEnum.ResearchAndRepair);
        }

        private void AddBrowserItem(string browserName)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => BrowsersItems.Add(new BrowserItem(browserName))));
        }

        #endregion
    }
}
