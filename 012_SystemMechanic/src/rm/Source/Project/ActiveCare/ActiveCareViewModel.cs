/*
 * Keeps six Active Care on/off flags in step with Settings.UserData: each flag's setter raises a
 * change notification and writes the value straight back to user data, so any change made through
 * binding is saved at once. When ActiveCareSelectedEvent arrives through the event aggregator,
 * LoadCurrentSettings reads the flags back from user data. It also rebuilds the Internet and
 * Windows cleaner tool lists from a HomePageTool built for the Activecare profile. Three commands
 * set every flag on, set every flag off, or open the options view. The static
 * IsActiveCareReadyToRun decides from user data alone whether a scheduled run is due, checking a
 * blocked hour window first and then the interval since the last run.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;

using SMCommon;
using talnenia.SDK.Interop;
using talnenia.SDKModels;

using talnenia.Common;
using talnenia.Controller;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// A View model for Active Care tool. 
    /// </summary>
    [Export(typeof(ActiveCareViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActiveCareViewModel : BindableBase
    {
        /// <summary>
        /// Event aggregator
        /// </summary>
        private IEventAggregator _aggregator;

        /// <summary>
        /// Restores all six flags to true through SetActiveCareDefaultSetting.
        /// </summary>
        public ICommand ActiveCareDefaultSettingCommand { get; private set; }
        /// <summary>
        /// Clears all six flags, and so also clears them in user data.
        /// </summary>
        public ICommand ActiveCareDisableAllSettingCommand { get; private set; }
        public ICommand ButtonSettingsCommand { get; private set; }

        #region Properties

        /// <summary>
        /// Stay false until LoadCurrentSettings copies the stored values in.
        /// </summary>
        bool _IsOnDemandBoost = false;
        bool _IsPCCleanupInternet = false;
        bool _IsPCCleanupWindows = false;
        bool _IsPCCleanupRegistry = false;
        bool _IsOptimizeStartup = false;
        bool _IsOptimizeSystemDrive = false;

        /// <summary>
        /// PrepareSelectedToolList replaces these instances instead of filling them, so the setters
        /// must raise notification for bound lists to refresh.
        /// </summary>
        ObservableCollection<ToolModelBase> _InternetCleanerTools = new ObservableCollection<ToolModelBase>();
        ObservableCollection<ToolModelBase> _WindowsCleanerTools = new ObservableCollection<ToolModelBase>();
                       
        public bool IsOnDemandBoost
        {
            get
            {
                return this._IsOnDemandBoost;
            }
            set
            {
                SetProperty(ref this._IsOnDemandBoost, value, () => IsOnDemandBoost);
                // The write to user data runs even when SetProperty sees no change, so reloading
                // from user data writes the same value back.
                Settings.UserData.IsOnDemandBoost = value;
            }
        }

        public bool IsPCCleanupInternet
        {
            get
            {
                return this._IsPCCleanupInternet;
            }
            set
            {
                SetProperty(ref this._IsPCCleanupInternet, value, () => IsPCCleanupInternet);
                Settings.UserData.IsPCCleanupInternet = value;
            }
        }

        public bool IsPCCleanupWindows
        {
            get
            {
                return this._IsPCCleanupWindows;
            }
            set
            {
                SetProperty(ref this._IsPCCleanupWindows, value, () => IsPCCleanupWindows);
                Settings.UserData.IsPCCleanupWindows = value;
            }
        }

        public bool IsPCCleanupRegistry
        {
            get
            {
                return this._IsPCCleanupRegistry;
            }
            set
            {
                SetProperty(ref this._IsPCCleanupRegistry, value, () => IsPCCleanupRegistry);
                Settings.UserData.IsPCCleanupRegistry = value;
            }
        }

        public bool IsOptimizeStartup
        {
            get
            {
                return this._IsOptimizeStartup;
            }
            set
            {
                SetProperty(ref this._IsOptimizeStartup, value, () => this.IsOptimizeStartup);
                Settings.UserData.IsOptimizeStartup = value;
            }
        }

        public bool IsOptimizeSystemDrive
        {
            get
            {
                return this._IsOptimizeSystemDrive;
            }
            set
            {
                SetProperty(ref this._IsOptimizeSystemDrive, value, () => this.IsOptimizeSystemDrive);
                Settings.UserData.IsOptimizeSystemDrive = value;
            }
        }

        public ObservableCollection<ToolModelBase> InternetCleanerTools
        {
            get { return this._InternetCleanerTools; }
            set
            {
                SetProperty(ref this._InternetCleanerTools, value, () => this.InternetCleanerTools);
            }
        }
        public ObservableCollection<ToolModelBase> WindowsCleanerTools
        {
            get { return this._WindowsCleanerTools; }
            set
            {
                SetProperty(ref this._WindowsCleanerTools, value, () => WindowsCleanerTools);
            }
        }

        #endregion Properties

        /// <summary>
        /// imports event aggregator
        /// </summary>
        /// <param name="eventAggregator"></param>
        [ImportingConstructor]
        public ActiveCareViewModel(IEventAggregator eventAggregator)
        {
            // Kept for ButtonSettingsClicked, which looks up OptionsSelectedEvent through it.
            this._aggregator = eventAggregator;
            //command for default setting
            this.ActiveCareDefaultSettingCommand = new DelegateCommand(this.SetActiveCareDefaultSetting);

            this.ActiveCareDisableAllSettingCommand = new DelegateCommand(this.ActiveCareDisableAllSettingClicked);
            

            this.ButtonSettingsCommand = new DelegateCommand(this.ButtonSettingsClicked);

            
            // With no aggregator nothing is subscribed, and the flags load only when
            // LoadCurrentSettings is called directly.
            if (eventAggregator != null)
                //subscribe to view loaded event
                eventAggregator.GetEvent<ActiveCareSelectedEvent>().Subscribe(this.OnViewLoadedEvent);
        }

        /// <summary>
        /// When active care view loaded, sets values again.
        /// </summary>
        /// <param name="toolId"></param>
        private void OnViewLoadedEvent(object toolId)
        {
            // The tool id is ignored; every selection reloads the flags and rebuilds the tool
            // lists.
            LoadCurrentSettings();
        }       

        /// <summary>
        /// Shows Settings dialogue
        /// </summary>
        private void ButtonSettingsClicked()
        {
            AppContext.DisplayView(new ViewContext(SMConstants.SMOptionsViewName,
                                                   string.Empty, (ActivateViewEvent)_aggregator.GetEvent<OptionsSelectedEvent>(), 1), true);
        }

        /// <summary>
        /// Disables all active care settings.
        /// </summary>
        private void ActiveCareDisableAllSettingClicked()
        {
            // Each assignment goes through a setter, so six false values are written into user
            // data, not only into the view.
            IsOnDemandBoost = false;
            IsPCCleanupRegistry = false;
            IsPCCleanupInternet = false;
            IsPCCleanupWindows = false;
            IsOptimizeStartup = false;
            IsOptimizeSystemDrive = false;
        }

        /// <summary>
        /// Loads current active care task settings from user data.
        /// </summary>
        public void LoadCurrentSettings(bool fromApp = true)
        {
            // Assigning through the properties instead of the fields raises notifications so the
            // view refreshes, and each setter writes the value back unchanged.
            IsOnDemandBoost = Settings.UserData.IsOnDemandBoost;
            IsPCCleanupRegistry = Settings.UserData.IsPCCleanupRegistry;
            IsPCCleanupInternet = Settings.UserData.IsPCCleanupInternet;
            IsPCCleanupWindows = Settings.UserData.IsPCCleanupWindows;
            IsOptimizeStartup = Settings.UserData.IsOptimizeStartup;
            IsOptimizeSystemDrive = Settings.UserData.IsOptimizeSystemDrive;

            // IsActiveCareSettingEnabled passes false so it reads the flags without rebuilding the
            // tool lists.
            if (fromApp)
            {
                PrepareSelectedToolList();
            }
        }

        /// <summary>
        /// Prepares to tool list to starting
        /// </summary>
        private void PrepareSelectedToolList()
        {
            try
            {
                // Only the InternetCleaner and WindowsCleaner entries are used; if one is missing,
                // its collection keeps its earlier value, and if one appears twice the last match
                // wins.
                var homePageTool = new HomePageTool(Profile.Activecare);
                foreach (var tool in homePageTool.Tools)
                {
                    if (tool.ToolID == ToolEnum.InternetCleaner)
                    {
                        InternetCleanerTools = tool.Tools;
                    }
                    else if (tool.ToolID == ToolEnum.WindowsCleaner)
                    {

                        WindowsCleanerTools = tool.Tools;
                    }
                }
            }
            catch (Exception exc)
            {
                // On failure the error is logged and both lists keep whatever they held before.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exc, Category.Exception, Priority.Low, true);
            }

        }

        /// <summary>
        /// Check if any setting is enabled
        /// </summary>
        public bool IsActiveCareSettingEnabled()
        {
            // Reloads from user data first so the answer reflects stored settings rather than
            // stale fields; this also updates any bound view.
            LoadCurrentSettings(false);

            bool isAnySelected = IsOnDemandBoost || IsPCCleanupRegistry || IsPCCleanupInternet || IsPCCleanupWindows ||
                IsOptimizeStartup || IsOptimizeSystemDrive;
            return isAnySelected;
        }

        /// <summary>
        /// Check if Autorun should be started
        /// </summary>
        /// <returns>true yes/no</returns>
        public static bool IsActiveCareReadyToRun()
        {
            //first,assume true
            bool ret = true;
            // Read once so the hour-window check and the interval check use the same moment.
            DateTime nowDt = Controller.Utils.DateTimeNow;
            try
            {

                bool bRetstirct = Settings.UserData.DontRunBetweenCheckbox;
                if (bRetstirct)
                {
                    // When start equals end neither branch below matches, so no hours are blocked.
                    int iStartVal = Settings.UserData.DontRunStartIdx;  //[0-24)
                    int iEndVal = Settings.UserData.DontRunEndIdx; // [0-24)
                    int iDtHr = nowDt.Hour;
                    //16 < 20, 16~20 not allow to run
                    if (iStartVal < iEndVal) 
                    {
                        // Both ends are inclusive: with start 16 and end 20, any time from 16:00
                        // to 20:59 is blocked.
                        if ( iDtHr >= iStartVal && iDtHr <= iEndVal)
                        {
                            ret = false;
                            return ret;
                        }
                    }
                    //16 > 5, 16-23, 0-4 not allow to run
                    if (iStartVal > iEndVal)
                    {
                        // The window wraps past midnight: with start 16 and end 5, hours 16 to 23
                        // and 0 to 4 are blocked, while 5:00 onward may run.
                        if (iDtHr >= iStartVal || (iDtHr < iEndVal && iDtHr < iStartVal))
                        {
                            ret = false;
                            return ret;
                        }
                    }

                }
               
                    //What is current timeframe's frequency like 3 days/1 week?
                int iFrequencyIndex = Settings.UserData.TimeFrameFrequencyIndex;
               
                //what is last ac run time
                long LastRun = Settings.UserData.ACLastTimeRunTicks;
                // A stored tick count of 0 gives year 1, so any nonzero interval counts as already
                // elapsed.
                DateTime lastRunDt = new DateTime(LastRun);

                //if 3 days, convert to 72 hours, check if dt-pre(last ac run time) + run hr < now?
                int Hour = TaskScheduleUtils.TaskScheduledSettings.ScheduleTimes[iFrequencyIndex];
                // Example: last run Monday 10:00 and an interval of 72 hours gives Thursday 10:00;
                // any time before that returns false.
                long NextRunValue = lastRunDt.AddHours(Hour).Ticks;

                // An interval of 0 hours means the run is never due, whatever the last run time
                // was.
                if (Hour == 0 || nowDt.Ticks < NextRunValue)
                {
                    ret = false;
                }

            }
            catch (Exception exc)
            {
                // The result keeps the value it had when the throw happened. It is still true if
                // the failure came before the interval check, for example from an out-of-range
                // frequency index.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exc, Category.Exception, Priority.Low, true);
            }

            return ret;
        }

        /// <summary>
        /// Sets active care default setting.
        /// </summary>
        public void SetActiveCareDefaultSetting()
        {
            // Each setter saves its value, so choosing the defaults also stores all six as true in
            // user data.
            IsOnDemandBoost = true;
            IsPCCleanupRegistry = true;
            IsPCCleanupInternet = true;
            IsPCCleanupWindows = true;
            IsOptimizeStartup = true;
            IsOptimizeSystemDrive = true;
        }

    }
}
