/*
 * Manages the dashboard overview screen's state: which home-page tool cards show, whether the
 * hints, hide-dialog and first-time panels are visible, and whether repair is allowed. The
 * constructor sets every flag and hide id to its starting value, then subscribes to the app-close,
 * overview-selected, entitlement, hide-cleared and definitions events through the event
 * aggregator, and then calls Init. When the overview is selected, OnViewLoadedEvent chooses the
 * first-time or returning-user path and may start a thread that stores a startup-optimizer
 * snapshot in tool settings. Hidden-tool state lives in user settings under keys built from a
 * prefix and a tool id; CheckHiddenTools reads it, and the hide dialog writes it through
 * Utils.HideTool. Property setters go through SetProperty so bound views receive change
 * notifications.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : BindableBase
    {
        /// <summary>
        /// Hides the hint panel first, then shows it only when the controller supports hints, the
        /// user setting allows them and there is non-empty hint text. Any exception is logged and
        /// leaves the panel hidden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowHideHints()
        {
            try
            {
                IsHintsVisible = false;
                bool showDashHints = Settings.UserData.ShowHintsAndTips;
                if (Controller.IsHintsSupported && showDashHints)
                {
                    // Tip content is fetched only when none is cached, so later calls reuse the
                    // same text instead of fetching a new tip.
                    if (String.IsNullOrEmpty(HintContent))
                    {
                        string content = talnenia.Controller.Utils.GetHintsContent(ToasterType.TIP);
                        // An empty fetch leaves HintContent unchanged, so the check below keeps
                        // the panel hidden.
                        if (!String.IsNullOrEmpty(content))
                        {
                            HintContent = content;
                        }
                    }

                    if (!String.IsNullOrEmpty(HintContent))
                    {
                        IsHintsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        #region Hide Dialog

        /// <summary>
        /// Confirms the hide dialog. It maps the selected option to a number of days, hides
        /// HideHomePageToolId for that many hours, resets the selection and then refreshes product
        /// status and results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideOKClick()
        {
            IsHideDialogVisible = false;

            int hideTime = 0;
            // Indexes 0, 1, 2 and 3 give 1, 3, 7 and 1000 days. Any other index leaves hideTime at
            // 0, so the tool is hidden for 0 hours.
            switch (this.HideSelectedIndex)
            {
                case 0:
                    hideTime = 1;
                    break;
                case 1:
                    hideTime = 3;
                    break;
                case 2:
                    hideTime = 7;
                    break;
                case 3:
                    hideTime = 1000;
                    break;
            }

            // Days are converted to hours: index 2 gives 7 * 24 = 168 hours, and index 3 gives
            // 24000.
            Utils.HideTool(this.HideHomePageToolId, hideTime * 24, false);
            // The selection is reset so the dialog starts at the first option the next time it
            // opens.
            this.HideSelectedIndex = 0;

            // The refresh has its own try block, so a failure here is logged and the hide already
            // written stays in place.
            try
            {
                GetProductStatusInfo();
                DisplayResult();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName() + " Execute Hide Temporary ", ex);
            }
        }

        #endregion
        #region RepairCount

        /// <summary>
        /// Counts a repair in app settings only when the entitlement sets a positive repair limit.
        /// With a limit of 0 or less, the stored count is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementRepairCount()
        {
            int repairCount = EntitlementController.GetFeatureValue<int>(EntitlementFeatureType.REPAIR_COUNT);
            if (repairCount > 0) Settings.AppData.RepairCount++;
        }


        /// <summary>
        /// With a positive limit, the result comes only from comparing that limit to the stored
        /// count: limit 3 with a stored count of 2 returns false, and with a stored count of 4
        /// returns true. Without a limit, scan products return false. So does the case where no
        /// serial-number check applies and the state is not PAST_DUE. Every other case falls
        /// through to the Repair entitlement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRepairCountAvailable()
        {
            int repairCount = EntitlementController.GetFeatureValue<int>(EntitlementFeatureType.REPAIR_COUNT);
            if (repairCount > 0)
            {
                return (repairCount < Settings.AppData.RepairCount);
            }
            else if (EntitlementController.IsScanProduct)
            {
                return false;
            }
            else
            {
                //Both times checkcode entitlement in past  (GHOST and post GHOST))
                if (!EntitlementController.CheckForSerialNumber && EntitlementController.SystemMechanic.State != ComponentState.PAST_DUE)
                {
                    return false;
                }
            }

            return EntitlementController.Repair;
        }

        #endregion

        /// <summary>
        /// Returns true when the tool has an active hide entry under either the credit-hide prefix
        /// or the plain hide prefix. The credit check runs first and short-circuits the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UseSavedToolResult(int toolId)
        {
            bool isTool = CheckHiddenTools(toolId, Settings.UserData.CreditHideToolExpiryDate) || CheckHiddenTools(toolId, Settings.UserData.HideToolExpiryDate);
            return isTool;
        }

        /// <summary>
        /// columnName is used as a key prefix: prefix P with toolId 30 reads the user setting
        /// "P_30". The tool counts as hidden when that value is the never-show marker or a date
        /// still in the future. A missing or empty value means not hidden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckHiddenTools(int toolId, string columnName)
        {
            bool isTool = false;

            String expireDateKey = columnName + "_" + toolId;


            string expiryDate = Settings.UserData.GetProperty(expireDateKey, "");


            if (!String.IsNullOrEmpty(expiryDate))
            {
                // The never-show marker is compared before any date parsing, so it never reaches
                // ConvertToDate.
                if (expiryDate.Equals(Resources.DontShowToolAgain))
                {
                    isTool = true;
                }
                else
                {
                    DateTime expireDate = Utils.ConvertToDate(expiryDate);
                    // The comparison is strict, so an expiry equal to the current time already
                    // counts as expired.
                    if (Utils.DateTimeNow < expireDate)
                    {
                        isTool = true;
                    }
                }
            }

            return isTool;
        }

        /// <summary>
        /// Maps a tool id to its card-visibility flag and sets the flag to the opposite of
        /// hideTool; for example, toolId 40 with hideTool true sets IsWindowsCleaner to false. Ids
        /// that are not listed change nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideHomePageTools(int toolId, bool hideTool)
        {
            switch (toolId)
            {
                case 30:
                    IsInternetCleaner = !hideTool;
                    break;
                case 40:
                    IsWindowsCleaner = !hideTool;
                    break;
                case 190:
                    IsDiskDefrag = !hideTool;
                    break;
                case 140:
                    IsMemoryDefrag = !hideTool;
                    break;
                case 60:
                    IsRegistryTuner = !hideTool;
                    break;
                case 130:
                    IsSecurityOptimizer = !hideTool;
                    break;
                case 400:
                    IsNetBooster = !hideTool;
                    break;
                case 290:
                    IsPrivacyShield = !hideTool;
                    break;
                case 90:
                    IsStartupOptimizer = !hideTool;
                    break;
                case 8050:
                    IsStartupOptimizerRecommendation = !hideTool;
                    break;
                case 410:
                    IsRepairBrokenInternet = !hideTool;
                    break;
                case 470:
                    IsOptiCoreEnabled = !hideTool;
                    break;
                case 480:
                    IsRAMJetEnabled = !hideTool;
                    break;
                // This one id sets both the free and the full variant flags together.
                case 295:
                    IsByePassFreeInstalled = !hideTool;
                    IsByePassInstalled = !hideTool;
                    break;
            }
        }

        /// <summary>
        /// Bound result of the last repair. SetProperty raises a change notification only when the
        /// new value differs.
        /// </summary>
        public HomePageToolResult RepairResult
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.repairResult;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetProperty(ref this.repairResult, value, "RepairResult");
            }
        }

        /// <summary>
        /// MEF builds this through ImportingConstructor, passing the event aggregator and the
        /// active-care view model. Every field gets its starting value before the event
        /// subscriptions, commands and the Init call below run. Tool hide ids start at -1, and most
        /// home-tool cards start visible; the exceptions are registry tuner, OptiCore, RAMJet and
        /// the two bypass flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ImportingConstructor]
        public OverviewViewModel(IEventAggregator eventAggregator, ActiveCareViewModel activeCareVm)
        {
            this.profileName = DashboardSettings.ProfileName;
            EntitlementEscapeKeys = null;

            this.clickPPValue = 0;
            this.isOptiSpeedBaseline = false;
            this.isStartUpHighRisk = false;
            this.ramJetAvailableMemory = false;
            this.ramJetLowMemoryFlag = false;
            this.homePageToolCollection = null;
            this.isFirstTimeLoadFlag = false;
            // EventAggregator is cleared here and assigned from the parameter further down, after
            // the remaining defaults are set.
            this.EventAggregator = null;

          
            // Startup optimizer tool whose analysis the snapshot thread runs.
            this.recommendationTool = new StartupOptimizerTool(ToolDefinitions.BASIC_SO);

            this.firstTimeAppThread = null;
            this.isAppClosed = false;
            this.firstTimeUseshowTool = AutoHideToolSidebar.TOP;
            this.homePageResultState = HomePageResultState.CLEAN;
            this._isFirstTimeUse = false;
            this.ToolCollection = new ObservableCollection<ToolModelBase>();
            this.CurrentHomePageTool = string.Empty;
            this.HideHomePageToolId = 0;
            this.CurrentHomePageToolId = 0;
            //Temporary hide Id values
            {
                this.InternetOptimizationToolHideId = -1;
                this.ComputerCleanerHideId = -1;
                this.DiskDefragToolHideId = -1;
                this.MemoryDefragToolHideId = -1;
                this.RegistryTunerToolHideId = -1;
                this.SecurityOptimizerToolHideId = -1;
                this.FilePrivacyToolHideId = -1;
                this.NetBoosterToolHideId = -1;
                this.PrivacyShieldToolHideId = -1;
                this.StartupOptimizerToolHideId = -1;
                this.StartupOptimizerBasicHideId = -1;
                this.StartupOptimizerRecommendationHideId = -1;
                this.RepairBrokenInternetHideId = -1;
                this.OptiCoreHideId = -1;
                this.RAMJetHideId = -1;
                this.ByePassHideId = -1;
                this.WindowsCleanerHideId = -1;
                this.AVStatusHideId = -1;
            }

            //Home Tools
            {
                this.isAVStatus = true;
                this.isComputerCleaner = true;
                this._isDiskDefrag = true;
                this.isFilePrivacy = true;
                this._isInternetCleaner = true;
                this._isMemoryDefrag = true;
                this._isNetBooster = true;
                this._isPrivacyShield = true;
                this._isRegistryTuner = false;
                this._isSecurityOptimizer = true;
                this._isStartupOptimizer = true;

                this._isStartupOptimizerRecommendation = true;
                this._isOptiCoreEnabled = false;
                this._isRAMJetEnabled = false;
                this._isRepairBrokenInternet = true;
                this._isByePassFreeInstalled = false;
                this._isByePassInstalled = false;

                this.isFirewallStatus = false;
                this.isFWStatus = false;
                this.isLiveUpdateStatus = false;
                this.isHARStatus = false;
                this.isMSStatus = false;
                this.isAntiMalwareStatus = false;
            }

            this.hometoolHideCode = string.Empty;
            this._isProgressVisible = false;
            this._isHideDialogVisible = false;
            this.isSSDefsNeeded = false;
            this._isHintsVisible = false;
            this._isProblemsVisible = false;
            this._isOverviewVisible = false;
            this._isRepairAllowed = false;
            this._isSystemShieldInstalled = false;
            this.isAnalyzing = false;
            this.isRepairing = false;
            this.isResultVisible = false;
            this.isRepairAllVisible = false;
            this.isUpgradeVisible = false;
            this.isRenewVisible = false;
            this.isMessageVisible = false;
            this._hideSelectedIndex = 0;
            this.isCreditsVisible = false;
            this.isToolRunning = false;
            this.isRepairCompleted = false;
            this.isAnalyzeCompleted = false;
            this.isSMProductStateAvailabeFlag = true;
            this.isLiveUpdateRunning = false;
            this.isDefsUpdating = false;
            this.isProductExpired = false;
            this.isTrialProduct = false;
            this._isActiveCareEnabled = true;
            this.firstActionToolId = -1;
            this.lastRepairedToolId = -1;
            this.lastAnalyzedToolId = -1;
            this.selectedProblemIndex = -1;
            this.selectedToolIndex = -1;
            this.lastHiddenToolId = -1;
            this.isOptiCoreRunning = false;
            this.isRAMJetRunning = false;
            this.isByePassRunning = false;
            this.isStartupOptimizerAnalyzed = false;
            this.isDefsChecked = false;
            this.currentRepairToolId = -1;
            this.currentAnalyzeToolId = -1;
            this.EventAggregator = eventAggregator;
            this.ActiveCareVM = activeCareVm;

            // When no aggregator is supplied, the subscriptions are skipped and none of these
            // events reach this view model.
            if (this.EventAggregator != null)
            {
                this.EventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);
                this.EventAggregator.GetEvent<OverviewSelectedEvent>().Subscribe(OnViewLoadedEvent);
                this.EventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(OnEntitlementUpdate);
                this.EventAggregator.GetEvent<HideClearedEvent>().Subscribe(OnHideClearned);
                this.EventAggregator.GetEvent<SSDefsUpdatedEvent>().Subscribe(OnAVDefsUpdate);
            }

            IsProgressVisible = false;
            // First-time state comes from a shared flag and decides which path OnViewLoadedEvent
            // takes.
            IsFirstTimeUse = CommonUtil.IsFirstTimeUse;

            this.AnalyzeNowCommand = new DelegateCommand(AnalyzeNowClick);
            this.FirstTimeOKCommand = new DelegateCommand(FirstTimeOKClick);
            // Repair permission is read once here and read again on each entitlement update.
            IsRepairAllowed = EntitlementController.Repair;

            Init();
        }

        public ICommand AnalyzeNowCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand FirstTimeOKCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Messenger model bound to the view. Assigning it raises a change notification through
        /// SetProperty when the reference differs.
        /// </summary>
        public AppMessanger AppMessangerModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.appMessanger;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetProperty(ref this.appMessanger, value, "AppMessangerModel");
            }
        }

        /// <summary>
        /// Marks the app closed and asks the current home-page tool to cancel. It then blocks the
        /// calling thread in 100 ms sleeps and returns only after IsToolRunning reports false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppCloseEvent(string appClose)
        {
            this.isAppClosed = true;
            HomePageTool.ToolCancelCommand.Execute();
            while (HomePageTool.IsToolRunning)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs each time the overview is selected. First-time users always get a new snapshot
        /// thread, plus either the system-shield install prompt or the plain overview. Returning
        /// users start the thread only when no snapshot is stored, and then run ExecuteFirstAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewLoadedEvent(object toolId)
        {
            if (IsFirstTimeUse)
            {
                isFirstTimeLoadFlag = true;
                StartStartupOptimizerThread();
                if (EntitlementController.IsSystemShield)
                {
                    if (!IsSystemShieldInstalled)
                    {
                        FirstTimeProInstall();
                    }
                    else
                    {
                        FirstTimeUseResponse();
                    }

                }
                else
                {
                    FirstTimeUseResponse();

                }

            }
            else
            {
                string toolSnapShot = talnenia.Common.Settings.ToolData.SOSnapshot;
                if (String.IsNullOrEmpty(toolSnapShot))
                {
                    StartStartupOptimizerThread();
                }
                ExecuteFirstAction();
            }

            //we want to automatically launch installer (club card popup) until user decides to cancel it in which case it never shows up again until new install
            if (EntitlementController.IsSystemShield && !IsSystemShieldInstalled)
            {
                // The install prompt repeats on every overview load while this setting stays on.
                // On a first-time load with the shield missing, FirstTimeProInstall can therefore
                // run twice in one pass.
                if (talnenia.Common.Settings.UserData.ShowInstallSystemShieldDialog)
                {
                    FirstTimeProInstall();
                }
            }
        }

        #region First Time Use


        /// <summary>
        /// Starts StartupOptimizer on a new foreground thread and keeps its reference in
        /// firstTimeAppThread. Each call creates a new thread and overwrites the previous
        /// reference; only a failure to start is caught here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartStartupOptimizerThread()
        {
            try
            {
                this.firstTimeAppThread = new Thread(new ThreadStart(StartStartupOptimizer));
                this.firstTimeAppThread.Start();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Analyzes startup items and stores the result as text in tool settings, but only if no
        /// snapshot exists yet, so the first saved snapshot is kept. The setting is read again
        /// after the analysis because a thread started earlier may have written it in the meantime.
        /// Exceptions, including a failed cast of the result, are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartStartupOptimizer()
        {
            try
            {
                StartupOptimizerToolResult soCollection = (StartupOptimizerToolResult) this.recommendationTool.Analyze(false);
                string toolSnapShot = talnenia.Common.Settings.ToolData.SOSnapshot;

                if (String.IsNullOrEmpty(toolSnapShot))
                {
                    talnenia.Common.Settings.ToolData.SOSnapshot = soCollection.ToString();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }


        /// <summary>
        /// Dismisses the first-time panel and starts analysis right away.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FirstTimeOKClick()
        {
            IsFirstTimeUse = false;
            AnalyzeNowClick();
        }

        #endregion

        /// <summary>
        /// Shows the overview panel in place of the problems panel without changing first-time
        /// state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FirstTimeUseResponse()
        {
            IsProblemsVisible = false;
            IsOverviewVisible = true;
        }

        /// <summary>
        /// Does what FirstTimeUseResponse does, and also clears first-time state and publishes the
        /// install event with 0 as its payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FirstTimeProInstall()
        {
            IsFirstTimeUse = false;
            IsProblemsVisible = false;

            IsOverviewVisible = true;
            this.EventAggregator.GetEvent<FistTimeSystemShieldInstallEvent>().Publish(0);
        }

        /// <summary>
        /// Refreshes repair permission and product status on every update. Results are redrawn only
        /// when no current view is recorded or the current view is the overview, analyze or
        /// problems-count view. System-shield status is updated in every case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEntitlementUpdate(int toolId)
        {
            IsRepairAllowed = EntitlementController.Repair;
            GetProductStatusInfo();

            ViewContext current = AppContext.CurrentView;
            if (current == null || current.Event is OverviewSelectedEvent ||
                current.ViewName == Constants.ANALYZE_VIEW || current.ViewName == Constants.PROBLEMSCOUNTVIEW)
                DisplayResult();

            UpdateSSStatus();
        }

        /// <summary>
        /// Reruns ExecuteFirstAction whenever hidden tools are cleared; the tool id payload is not
        /// used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHideClearned(int toolId)
        {
            ExecuteFirstAction();
        }

        /// <summary>
        /// Always returns true; no entitlement is checked.
        /// </summary>
        public bool IsPrivacyShieldAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Turns a timestamp into a relative label using the largest non-zero unit, and returns an
        /// empty string for DateTime.MinValue. Each unit is truncated: 90 minutes ago gives hours =
        /// 1 and the hours-ago text with 1, while 2 days 5 hours ago gives the days-ago text with
        /// 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ParseLastAnalyzed(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return String.Empty;
            }
            else
            {

                DateTime dt1 = date;
                DateTime dt2 = talnenia.Controller.Utils.DateTimeNow;

                int days = (int)(dt2 - dt1).TotalDays;
                int hours = (int)(dt2 - dt1).TotalHours;
                int minutes = (int)(dt2 - dt1).TotalMinutes;
                int seconds = (int)(dt2 - dt1).TotalSeconds;
                // A zero-second difference is shown as 2 seconds, so the seconds label never reads
                // zero. A future date makes every unit negative, so it also falls through to the
                // seconds text.
                if (seconds == 0) seconds = 2;

                if (days > 0)
                {
                    return String.Format(Resources.Last_analyzed_days_ago, days);
                }
                else if (hours > 0)
                {
                    return String.Format(Resources.Last_analyzed_hours_ago, hours);
                }
                else if (minutes > 0)
                {
                    return String.Format(Resources.Last_analyzed_minutes_ago, minutes);
                }
                else
                {
                    return String.Format(Resources.Last_analyzed_seconds_ago, seconds);
                }
            }
        }

        public String LastAnalyzedMinutesAgo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lastAnalyzedMinutesAgo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetProperty(ref this.lastAnalyzedMinutesAgo, value, "LastAnalyzedMinutesAgo");
            }
        }

        public String ProductExpiry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.productExpiry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetProperty(ref this.productExpiry, value, "ProductExpiry");
            }
        }

        #region Total problems

        /// <summary>
        /// The private setter clamps negative values to zero, so assigning -3 stores 0.
        /// </summary>
        public long TotalProblems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.totalProblems;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (value < 0)
                    value = 0;
                this.SetProperty(ref this.totalProblems, value, "TotalProblems");
            }
        }

        /// <summary>
        /// Display text assigned privately next to the count; this property does no formatting of
        /// its own.
        /// </summary>
        public string TotalProblemsText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.totalProblemsText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.SetProperty(ref this.totalProblemsText, value, "TotalProblemsText");
            }
        }
        #endregion
    }
}
