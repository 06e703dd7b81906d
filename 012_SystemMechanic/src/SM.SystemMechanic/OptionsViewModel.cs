/*
 * Backs the options screen as one shared view model. Each OptionsSelectedEvent picks the settings
 * panels for the requesting tool. It then reloads bound values from Settings.UserData, the cleaner
 * tools' collections and the stored per-tool hide expiries, with m_initializing raised so the
 * scheduling setters skip rescheduling. Outside a reload, most setters write straight back to
 * Settings.UserData. Hiding a tool takes two steps: a change command records the tool id and opens
 * the dialog, then HideOKCommand stores an expiry and mirrors it into that tool's HideUntil text
 * and Border flag. Saving a junk file pattern sets a flag that ExitButtonCommand reports in
 * OptionsClosedEvent.
 */
namespace SM.SystemMechanic
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.ViewModel;
    using talnenia.Common;
    using talnenia.Controller;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using talnenia.Infrastructure;
    using talnenia.Resources.Resources;
    using talnenia.SDK.Interop;
    using talnenia.SDKModels;
    using AppContext = talnenia.Infrastructure.AppContext;
    /// <summary>
    /// MEF exports one shared instance per container, so every importer sees the same hide-dialog
    /// state, pattern-edit state and modified flag from one opening of the screen to the next.
    /// </summary>
    [Export(typeof(OptionsViewModel)), PartCreationPolicy(CreationPolicy.Shared)]
    public class OptionsViewModel : NotificationObject
    {
        /// <summary>
        /// True only while OnViewLoadedEvent reloads values. TaskSchedulerChanged checks it so that
        /// restoring saved settings through the setters does not reschedule the background task.
        /// </summary>
        private bool m_initializing;
        /// <summary>
        /// Tool id captured when the hide dialog opens and read by HideOKClick. It keeps its last
        /// value, so an OK that no change command preceded acts on the earlier tool, or on id 0 at
        /// start.
        /// </summary>
        private int m_hideToolId;
        /// <summary>
        /// Reported in OptionsClosedEvent. It is 0 until FilePatterOKbuttonClick stores a pattern
        /// and 1 after that. Only the constructor sets it to 0, and the default and delete actions
        /// leave it unchanged.
        /// </summary>
        private int m_junkFilePatternsModified = 0;
        /// <summary>
        /// Id sent with the pattern on OK. New sets it to 0 and Edit copies the selected pattern's
        /// Id, so one OK path serves both the new and the edited entry.
        /// </summary>
        private int m_junkFileEditID = 0;
        /// <summary>
        /// Kept for publishing HideClearedEvent and OptionsClosedEvent after construction.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Called by MEF with the container's event aggregator. It builds every command and starts
        /// with an empty pattern list, so the binding has a collection before the first load. It
        /// also subscribes to OptionsSelectedEvent, whose payload drives each reload.
        /// </summary>
        [ImportingConstructor]
        public OptionsViewModel(IEventAggregator eventAggregator)
        {
            m_initializing = false;
            m_hideToolId = 0;
            m_junkFilePatternsModified = 0;
            m_junkFileEditID = 0;
            m_eventAggregator = eventAggregator;
            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            RemoveRegistryCommand = new DelegateCommand(RemoveRegistryClick);
            RemoveInternetCommand = new DelegateCommand(RemoveInternetClick);
            FilePatterOKbuttonCommand = new DelegateCommand(FilePatterOKbuttonClick);
            FilePatterCancelbuttonCommand = new DelegateCommand(FilePatterCancelbuttonClick);
            New_Junk_File_PatternsButtonCommand = new DelegateCommand(New_Junk_File_PatternsButtonClick);
            Edit_Junk_File_PatternsButtonCommand = new DelegateCommand(Edit_Junk_File_PatternsButtonClick);
            Delete_Junk_File_PatternsButtonCommand = new DelegateCommand(Delete_Junk_File_PatternsButtonClick);
            Default_Junk_File_PatternsButtonCommand = new DelegateCommand(Default_Junk_File_PatternsButtonClick);
            // ChangeCommand takes the tool id as text and IntChangeCommand takes a nullable
            // ToolEnum; both end in ProcessChangeClick.
            ChangeCommand = new DelegateCommand<string>(ChangeClick);
            IntChangeCommand = new DelegateCommand<ToolEnum?>(IntChangeClick);
            HideOKCommand = new DelegateCommand(HideOKClick);
            HideCancelCommand = new DelegateCommand(HideCancelClick);

            // Placeholder collection until the first OptionsSelectedEvent makes
            // ReadJunkFilePatterns replace it.
            JunkFilePatterns = new ObservableCollection<JunkFilePattern>();
            eventAggregator.GetEvent<OptionsSelectedEvent>().Subscribe(OnViewLoadedEvent);
        }

        #region LoadCurrentSettings

        /// <summary>
        /// Copies every persisted option into the bound properties. Setters with a change guard
        /// write to Settings.UserData only when the value differs; the unguarded ones write it back
        /// every time. Because of the empty catch, a failure on one line leaves that line and every
        /// later one at its previous value. Callers that want no rescheduling must raise
        /// m_initializing first, as OnViewLoadedEvent does.
        /// </summary>
        public void LoadCurrentSettings()
        {
            try
            {
                // Entitlement flag, read from EntitlementController rather than from user
                // settings.
                IsRegistryCleanup = EntitlementController.IsRegistryCleanup;
                PromptBeforeRepair = Settings.UserData.PromptBeforeRepair;
                DisplaySummaryAfterRepair = Settings.UserData.DisplaySummaryAfterRepair;
                SaveUndoRegistryRepairProblems = Settings.UserData.SaveUndoRegisrtyTool;
                SaveUndoInternetSettings = Settings.UserData.SaveUndoNetBoosterTool;
                SaveUndoSecurityVulnerabilities = Settings.UserData.SaveUndoSecurityTool;
                ShowHintsAndTips = Settings.UserData.ShowHintsAndTips;
                DisplayDesktopMessages = Settings.UserData.DisplayDesktopMessages;
                InternetFilesDelete = Settings.UserData.InternetFilesDelete;
                InternetFilesIncinerate = Settings.UserData.InternetFilesIncinerate;
                AutoExcludeRegistry = Settings.UserData.AutoExcludeRegistry;
                ShowProgressACAnalysisCheckBox = Settings.UserData.ShowProgressACAnalysis;
                ShowProgressACRepairsCheckBox = Settings.UserData.ShowProgressACRepairs;

                DontRunBetweenCheckbox = Settings.UserData.DontRunBetweenCheckbox;
                DontRunStartIdx = Settings.UserData.DontRunStartIdx;
                DontRunEndIdx = Settings.UserData.DontRunEndIdx;
                // TimeFrameFrequencyIndex, DontRunOnBatteryCheckBox and WakeACCheckbox call
                // TaskSchedulerChanged when their value changes. During a reload m_initializing is
                // set, so that call returns at once.
                TimeFrameFrequencyIndex = Settings.UserData.TimeFrameFrequencyIndex;
                DontRunOnBatteryCheckBox = Settings.UserData.DontRunOnBatteryCheckBox;
                WakeACCheckbox = Settings.UserData.WakeACCheckbox;
                // The three proxy mode flags are copied independently; nothing here forces exactly
                // one of them to be true.
                AutoDetectProxyIsChecked = Settings.UserData.AutoDetectProxyIsChecked;
                DontUseProxyIsChecked = Settings.UserData.DontUseProxyIsChecked;
                UseSpecificProxyIsChecked = Settings.UserData.UseSpecificProxyIsChecked;
                ProxyServerTxt = Settings.UserData.ProxyServerTxt;
                ProxyPortTxt = Settings.UserData.ProxyPortTxt;
                ProxyRequiresAuthenticationChecked = Settings.UserData.ProxyRequiresAuthenticationChecked;
                ProxyUserNameTxt = Settings.UserData.ProxyUserNameTxt;
                // Assigned last among the proxy fields. A non-empty saved password other than
                // AppConstants.DefaultPassword is written back unchanged, and the field then holds
                // AppConstants.DefaultPassword, so the box shows the placeholder instead of the
                // saved text.
                ProxyPasswordTxt = Settings.UserData.ProxyPasswordTxt;
                IsShowFreeTrialProductBarChecked = Settings.UserData.IsShowFreeTrialProductBarChecked;
            }
            catch (Exception)
            {
            }
        } 

        #endregion

        #region TaskSchedulerChanged
        /// <summary>
        /// Pushes the current battery and wake choices to InfrastructureUtils.ScheduleActiveCare.
        /// It is reached only from the setters of DontRunOnBatteryCheckBox, WakeACCheckbox and
        /// TimeFrameFrequencyIndex, and only after their value has actually changed.
        /// </summary>
        private void TaskSchedulerChanged()
        {
            // Skipped while OnViewLoadedEvent restores saved values, so opening the options screen
            // does not create the schedule again.
            if (m_initializing)
                return;

            // Each caller writes Settings.UserData before getting here, so anything read from
            // those settings during scheduling already holds the new value.
            InfrastructureUtils.ScheduleActiveCare(DontRunOnBatteryCheckBox, WakeACCheckbox, true, true);
        }
        #endregion

        #region OnViewLoadedEvent

        /// <summary>
        /// Handler for OptionsSelectedEvent. It resets panel visibility and the three product flags
        /// to their defaults, then applies the case for the requesting tool; a tool without a case,
        /// such as RegistryCleaner, keeps the general settings panel. It then reloads all values
        /// with m_initializing raised and logs any failure instead of rethrowing. The flag is
        /// always lowered again because the catch swallows the exception.
        /// </summary>
        private void OnViewLoadedEvent(object toolId)
        {
            // Defaults for any tool id not listed below: general settings visible, the other
            // panels collapsed, IsSystemShield taken from the entitlement, and the other two flags
            // true.
            SecurityOptimizerVisibility = Visibility.Collapsed;
            PCCleanupVisibility = Visibility.Collapsed;
            ACVisibility = Visibility.Collapsed;
            GeneralSettingsVisibility = Visibility.Visible;
            IsSystemShield = EntitlementController.IsSystemShield;
            IsMalwareKiller = true;
            IsPrivacyGuardian = true;

            // The payload is unboxed to ToolEnum outside the try block, so a payload that can't be
            // unboxed that way throws out of the handler before anything is reloaded.
            switch ((ToolEnum)toolId)
            {
                // InternetCleaner and WindowsCleaner get the same panel set: the cleanup panel
                // alone.
                case ToolEnum.InternetCleaner:
                    {
                        PCCleanupVisibility = Visibility.Visible;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = false;
                    }
                    break;

                case ToolEnum.SecurityOptimizer:
                    {
                        SecurityOptimizerVisibility = Visibility.Visible;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = false;
                    }
                    break;

                case ToolEnum.WindowsCleaner:
                    {
                        PCCleanupVisibility = Visibility.Visible;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = false;
                    }
                    break;

                // ActiveCare shows only the ACVisibility panel.
                case ToolEnum.ActiveCare:
                    {
                        PCCleanupVisibility = Visibility.Collapsed;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Visible;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = false;
                    }
                    break;
                // Each of the three install cases collapses every panel and leaves exactly one of
                // IsSystemShield, IsMalwareKiller and IsPrivacyGuardian true, overriding the
                // defaults set above.
                case ToolEnum.InstallSystemShield:
                    {
                        PCCleanupVisibility = Visibility.Collapsed;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsSystemShield = true;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = false;
                    }
                    break;
                case ToolEnum.InstallMalwareKiller:
                    {
                        PCCleanupVisibility = Visibility.Collapsed;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsSystemShield = false;
                        IsMalwareKiller = true;
                        IsPrivacyGuardian = false;
                    }
                    break;
                case ToolEnum.InstallPrivacyGuardian:
                    {
                        PCCleanupVisibility = Visibility.Collapsed;
                        GeneralSettingsVisibility = Visibility.Collapsed;
                        ACVisibility = Visibility.Collapsed;
                        IsSystemShield = false;
                        IsMalwareKiller = false;
                        IsPrivacyGuardian = true;
                    }
                    break;
            }

            // Raised before the reload so the scheduling setters return early in
            // TaskSchedulerChanged. The setters still write their values back to
            // Settings.UserData.
            m_initializing = true;
            try
            {
                // The five reads share one try, so an exception in one skips every later read.
                // LoadCurrentSettings swallows its own errors and never stops the rest.
                LoadCurrentSettings();
                ReadRegistryExclusions();
                ReadInternetExclusions();
                ReadJunkFilePatterns();
                // Recomputes every Border flag from the stored expiries, so a hide that has lapsed
                // since the last opening shows as cleared.
                ReadHPTToolHideStatus();
            }
            catch (Exception e)
            {
                // Logged at low priority; the remaining reads are skipped, but the handler returns
                // normally.
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
            m_initializing = false;
        } 

        #endregion

        #region ReadJunkFilePatterns

        /// <summary>
        /// Clears JunkCleanerTool.SearchPatterns, binds JunkFilePatterns to the collection that
        /// property returns, then enables the pattern buttons. The setter raises PropertyChanged
        /// only if the returned instance differs from the one already bound.
        /// </summary>
        private void ReadJunkFilePatterns()
        {
            // Note: We do not support Cancel. Therefore we can safely manipulate these patterns on
            // the fly in JunkCleanerTool.
            JunkCleanerTool.SearchPatterns.Clear();
            JunkFilePatterns = JunkCleanerTool.SearchPatterns;

            Junk_File_PatternsButtonEnabled = true;
        }
        #endregion

        #region ReadRegistryExclusions

        /// <summary>
        /// Binds the list to the registry cleaner's exclusions. The unguarded setter raises
        /// PropertyChanged again on every load, even for the same instance.
        /// </summary>
        private void ReadRegistryExclusions()
        {
            RegistryExcluded = RegistryCleanerTool.ExcludedKeys;
        } 

        #endregion

        #region ReadInternetExclusions

        /// <summary>
        /// Binds the list to the internet cleaner's excluded items, in the same way as
        /// ReadRegistryExclusions.
        /// </summary>
        private void ReadInternetExclusions()
        {
            InternetExcluded = InternetCleanerTool.ExcludedItems;
        }

        #endregion

        #region ReadHPTToolHideStatus

        /// <summary>
        /// Refreshes the Border flag of each tool shown on the hide tab. For a tool that is still
        /// hidden, ReadHiddenTools also sets its HideUntil text through SetToolTime. For a tool
        /// that is not hidden, only the Border becomes false and the text keeps whatever it held.
        /// </summary>
        private void ReadHPTToolHideStatus()
        {
            InternetCleanerBorder = ReadHiddenTools((int)ToolEnum.InternetCleaner);
            WindowsCleanerBorder = ReadHiddenTools((int)ToolEnum.WindowsCleaner);
            RegCleanerBorder = ReadHiddenTools((int)ToolEnum.RegistryCleaner);
            DiskDefragBorder = ReadHiddenTools((int)ToolEnum.DiskDefragger);
            MemoryMechanicBorder = ReadHiddenTools((int)ToolEnum.MemoryMechanic);
            NetBoosterBorder = ReadHiddenTools((int)ToolEnum.NetBooster);
            RepairConnectionBorder = ReadHiddenTools((int)ToolEnum.RepairConnection);
            SecurityOptimizerBorder = ReadHiddenTools((int)ToolEnum.SecurityOptimizer);
            PrivacyShieldBorder = ReadHiddenTools((int)ToolEnum.PrivacyShield);
            StartupOptimizerIssuenBorder = ReadHiddenTools((int)ToolEnum.StartupOptimizer);
            StartupOptimizerRecommendationBorder = ReadHiddenTools((int)ToolEnum.StartupOptimizerRecommendation);
            ActiveCareBorder = ReadHiddenTools((int)ToolEnum.ActiveCare);
            OptiCoreBorder = ReadHiddenTools((int)ToolEnum.OptiCore);
            RAMJetBorder = ReadHiddenTools((int)ToolEnum.RAMJet);
            // UninstallConflictingAV is that tool's border flag, even though its name has no
            // Border suffix.
            UninstallConflictingAV = ReadHiddenTools((int)ToolEnum.UninstallConflictingAV);
            DefsOutOfDateDetectedBorder = ReadHiddenTools((int)ToolEnum.DefsOutOfDateDetected);
            PremiumNoAVDetectedBorder = ReadHiddenTools((int)ToolEnum.PremiumNoAVDetected);
            InstallSystemShieldBorder = ReadHiddenTools((int)ToolEnum.InstallSystemShield);
            InstallPGBorder = ReadHiddenTools((int)ToolEnum.InstallPrivacyGuardian);
            InstallMKBorder = ReadHiddenTools((int)ToolEnum.InstallMalwareKiller);
            InstallPGFreeBorder = ReadHiddenTools((int)ToolEnum.InstallPrivacyGuardianFree);
            InstallMKFreeBorder = ReadHiddenTools((int)ToolEnum.InstallMalwareKillerFree);
            InstallBPBorder = ReadHiddenTools((int)ToolEnum.InstallBrowsingProtection);
            InstallBPFreeBorder = ReadHiddenTools((int)ToolEnum.InstallBrowsingProtectionFree);
        }

        /// <summary>
        /// Returns whether the tool's stored hide is still in force. The value under
        /// HideToolExpiryDate plus an underscore and the tool id is either the DontShowToolAgain
        /// marker, which hides for good, or a date, which hides while it lies in the future. A
        /// missing or empty value, a past date, or any exception gives false.
        /// </summary>
        private bool ReadHiddenTools(int toolId)
        {
            bool result = false;
            try
            {
                // Key built the same way as in HideTool; for example, tool id 12 gives the
                // HideToolExpiryDate text followed by _12. Both places must keep this format, or
                // stored hides are no longer found.
                string propertyName = Settings.UserData.HideToolExpiryDate + "_" + toolId;
                // An empty default means no hide was ever stored for this tool.
                string expiryDate = Settings.UserData.GetProperty(propertyName, "");

                if (!string.IsNullOrEmpty(expiryDate))
                {
                    string time = "";

                    // Checked before any date conversion, because the marker text is not a date.
                    if (expiryDate.Equals(Resources.DontShowToolAgain))
                    {
                        result = true;
                        time = Resources.DontShowToolAgain;
                    }
                    else
                    {
                        // The stored text is the tick count that HideTool wrote.
                        DateTime hideTime = Utils.ConvertToDate(expiryDate);

                        // Only an expiry strictly later than now counts as hidden. For example, an
                        // un-hide stores the time of that click, which is already in the past when
                        // read back, so it gives false.
                        if ((hideTime - Utils.DateTimeNow).TotalSeconds > 0)
                        {
                            result = true;
                            // The display text is built from the raw stored string, not from
                            // hideTime.
                            time = Utils.GetDateAndTimeString(expiryDate);
                        }
                    }

                    // Called only for a hidden tool and always with hide true, so reading never
                    // publishes HideClearedEvent.
                    if (result)
                        SetToolTime(toolId, time, true);
                }
            }
            catch (Exception e)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
            return result;
        }
        #endregion

        #region HideOKClick

        /// <summary>
        /// Applies the dialog choice to the tool recorded by ProcessChangeClick. Indexes 0, 1 and 2
        /// give 1, 3 and 7 days. Index 3 gives 1000 days, and index 4 or any other index gives 0,
        /// which un-hides the tool.
        /// </summary>
        private void HideOKClick()
        {
            // Closed before the work. HideTool catches and logs its own errors, so the rest of
            // this method runs either way.
            IsHideDialogVisible = false;
            int days = 0;

            switch (HideSelectedIndex)
            {
                case 0: days = 1; break;
                case 1: days = 3; break;
                case 2: days = 7; break;
                // 1000 days is 24000 hours, above HideTool's 1000-hour threshold, so this choice
                // stores the DontShowToolAgain marker instead of a date.
                case 3: days = 1000; break;
                case 4: days = 0; break;
            }

            // Days become hours here because HideTool's threshold is in hours; for example, 7 days
            // gives 168 and 3 days gives 72.
            HideTool(m_hideToolId, days * 24);
            // Reset so the next opening of the dialog starts on the first choice; Cancel leaves
            // the index as it was.
            HideSelectedIndex = 0;
            // Re-reads every tool after the one change, so all Border flags and the texts of
            // hidden tools come from storage again.
            ReadHPTToolHideStatus();
        } 
        #endregion

        #region HideCancelClick

        /// <summary>
        /// Only hides the dialog: m_hideToolId keeps the tool id and nothing is stored.
        /// </summary>
        private void HideCancelClick()
        {
            IsHideDialogVisible = false;
        } 
        #endregion

        #region HideOKCommand & HideCancelCommand

        public ICommand HideOKCommand { get; set; }

        public ICommand HideCancelCommand { get; set; }

        #endregion

        #region HideTool

        /// <summary>
        /// Stores a tool's hide expiry and updates its display. More than 1000 hours stores the
        /// DontShowToolAgain marker. 1 to 1000 hours stores now plus that many hours as ticks. 0 or
        /// fewer stores the current time, which ReadHiddenTools treats as expired, and passes hide
        /// false so SetToolTime publishes HideClearedEvent. Errors are logged and swallowed.
        /// </summary>
        private void HideTool(int toolId, int hours)
        {
            try
            {
                // Starts as the current time. Only the 1 to 1000 hour branch moves it forward; the
                // other branches keep it.
                DateTime hideUntilDate = Utils.DateTimeNow;
                // Formatted with InvariantCulture so the stored number does not depend on the
                // user's culture settings.
                string dateExpiryTicks = hideUntilDate.Ticks.ToString(CultureInfo.InvariantCulture);
                string dateString = Utils.GetDateString(dateExpiryTicks);
                bool hide = true;

                // In this branch dateString stays the text for the current time, and SetToolTime
                // shows it. HideOKClick then calls ReadHPTToolHideStatus, which replaces it with
                // the marker text.
                if (hours > 1000)
                {
                    dateExpiryTicks = Resources.DontShowToolAgain;
                }
                else if (hours > 0)
                {
                    // For example, 72 hours from a click at noon gives an expiry three days later
                    // at noon, and both the stored ticks and the display text are rebuilt from it.
                    hideUntilDate = hideUntilDate.AddHours(hours);
                    dateExpiryTicks = hideUntilDate.Ticks.ToString(CultureInfo.InvariantCulture);
                    dateString = Utils.GetDateString(dateExpiryTicks);
                }
                else
                {
                    // A zero or negative hour count, such as HideOKClick's last choice, un-hides
                    // the tool. The current-time ticks are still stored and read back as already
                    // expired.
                    hide = false;    // show
                }

                // Same key format that ReadHiddenTools uses to find the value.
                string propertyName = Settings.UserData.HideToolExpiryDate + "_" + toolId;
                // The value comes first and the property name second in this call.
                Settings.UserData.SetProperty(dateExpiryTicks, propertyName);

                SetToolTime(toolId, dateString, hide);

            }
            catch (Exception e)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
        }

        #endregion

        #region SetToolTime

        /// <summary>
        /// Maps a tool id to its HideUntil text and Border flag and sets both. An id with no case
        /// changes no property, but hide false still publishes HideClearedEvent.
        /// </summary>
        private void SetToolTime(int toolId, string hideTime, bool hide)
        {
            switch (toolId)
            {
                case (int)ToolEnum.InternetCleaner:
                    InternetCleanerHideUntil = hideTime;
                    InternetCleanerBorder = hide;
                    break;
                case (int)ToolEnum.WindowsCleaner:
                    WindowsCleanerHideUntil = hideTime;
                    WindowsCleanerBorder = hide;
                    break;
                case (int)ToolEnum.RegistryCleaner:
                    RegCleanerHideUntil = hideTime;
                    RegCleanerBorder = hide;
                    break;
                case (int)ToolEnum.DiskDefragger:
                    DiskDefragHideUntil = hideTime;
                    DiskDefragBorder = hide;
                    break;
                case (int)ToolEnum.MemoryMechanic:
                    MemoryMechanicHideUntil = hideTime;
                    MemoryMechanicBorder = hide;
                    break;
                case (int)ToolEnum.NetBooster:
                    NetBoosterHideUntil = hideTime;
                    NetBoosterBorder = hide;
                    break;
                case (int)ToolEnum.RepairConnection:
                    RepairConnectionHideUntil = hideTime;
                    RepairConnectionBorder = hide;
                    break;
                case (int)ToolEnum.PrivacyShield:
                    PrivacyShieldHideUntil = hideTime;
                    PrivacyShieldBorder = hide;
                    break;
                case (int)ToolEnum.SecurityOptimizer:
                    SecurityOptimizerHideUntil = hideTime;
                    SecurityOptimizerBorder = hide;
                    break;
                case (int)ToolEnum.InstallBrowsingProtection:
                    InstallBPHideUntil = hideTime;
                    InstallBPBorder = hide;
                    break;
                case (int)ToolEnum.InstallBrowsingProtectionFree:
                    InstallBPHideUntil = hideTime;
                    InstallBPFreeBorder = hide;
                    break;
                // StartupOptimizer's text property is StartupOptimizerUntil and its flag is
                // StartupOptimizerIssuenBorder.
                case (int)ToolEnum.StartupOptimizer:
                    StartupOptimizerUntil = hideTime;
                    StartupOptimizerIssuenBorder = hide;
                    break;
                case (int)ToolEnum.StartupOptimizerRecommendation:
                    StartupOptimizerRecommendationHideUntil = hideTime;
                    StartupOptimizerRecommendationBorder = hide;
                    break;
                case (int)ToolEnum.ActiveCare:
                    ActiveCareHideUntil = hideTime;
                    ActiveCareBorder = hide;
                    break;
                // OptiCore's text goes to OptiCareHideUntil, which pairs with the OptiCoreBorder
                // flag.
                case (int)ToolEnum.OptiCore:
                    OptiCareHideUntil = hideTime;
                    OptiCoreBorder = hide;
                    break;
                case (int)ToolEnum.RAMJet:
                    RAMJetHideUntil = hideTime;
                    RAMJetBorder = hide;
                    break;
                case (int)ToolEnum.InstallSystemShield:
                    InstallSystemShieldHideUntil = hideTime;
                    InstallSystemShieldBorder = hide;
                    break;
                case (int)ToolEnum.UninstallConflictingAV:
                    UninstallConflictingAVHideUntil = hideTime;
                    UninstallConflictingAV = hide;
                    break;
                case (int)ToolEnum.DefsOutOfDateDetected:
                    DefsOutOfDateDetectedHideUntil = hideTime;
                    DefsOutOfDateDetectedBorder = hide;
                    break;
                case (int)ToolEnum.PremiumNoAVDetected:
                    PremiumNoAVDetectedHideUntil = hideTime;
                    PremiumNoAVDetectedBorder = hide;
                    break;
                case (int)ToolEnum.InstallPrivacyGuardian:
                    InstallPrivacyGuardianHideUntil = hideTime;
                    InstallPGBorder = hide;
                    break;
                case (int)ToolEnum.InstallPrivacyGuardianFree:
                    InstallPrivacyGuardianFreeHideUntil = hideTime;
                    InstallPGFreeBorder = hide;
                    break;
                case (int)ToolEnum.InstallMalwareKiller:
                    InstallMKHideUntil = hideTime;
                    InstallMKBorder = hide;
                    break;
                case (int)ToolEnum.InstallMalwareKillerFree:
                    InstallMKFreeHideUntil = hideTime;
                    InstallMKFreeBorder = hide;
                    break;
            }

            // Published after the properties change, so subscribers see this view model already
            // updated; the payload is always 0.
            if (!hide)
            {
                m_eventAggregator.GetEvent<HideClearedEvent>().Publish(0);
            }
        } 
        #endregion

        #region ExitButtonCommand & Event

        public ICommand ExitButtonCommand { get; set; }

        /// <summary>
        /// Leaves the options screen and tells listeners whether a junk file pattern was saved
        /// since this instance was created: 1 if so, 0 if not.
        /// </summary>
        private void ExitButtonClick()
        {
            // The event goes out only after DisplayPreviousView returns.
            AppContext.DisplayPreviousView();
            m_eventAggregator.GetEvent<OptionsClosedEvent>().Publish(m_junkFilePatternsModified);
        } 
        #endregion

        #region RemoveRegistryCommand & Event

        public ICommand RemoveRegistryCommand { get; set; }

        /// <summary>
        /// Removes the selected key from the registry cleaner's exclusions. Nothing happens when no
        /// item is selected or the selection is an empty string.
        /// </summary>
        private void RemoveRegistryClick()
        {
            if (!string.IsNullOrEmpty(SelectedRegistry))
            {
                RegistryCleanerTool.RemoveExcludedItem(SelectedRegistry);
            }
        } 
        #endregion

        #region RemoveInternetCommand & Event


        public ICommand RemoveInternetCommand { get; set; }

        /// <summary>
        /// Removes the selected item from the internet cleaner's exclusions, guarded in the same
        /// way as RemoveRegistryClick.
        /// </summary>
        private void RemoveInternetClick()
        {
            if (!string.IsNullOrEmpty(SelectedInternet))
            {
                InternetCleanerTool.RemoveExcludedItem(SelectedInternet);
            }
        } 
        #endregion

        #region FilePatterOKbuttonCommand & Event

        public ICommand FilePatterOKbuttonCommand { get; set; }

        /// <summary>
        /// Saves the overlay's pattern. It builds a JunkFilePattern from the two text boxes and
        /// m_junkFileEditID, hands it to JunkCleanerTool.AddOrUpdatePattern, rebinds the list, sets
        /// the modified flag and closes the overlay. No check is made here, so empty text boxes are
        /// passed on as they are.
        /// </summary>
        private void FilePatterOKbuttonClick()
        {
            // Set on every save; ReadJunkFilePatterns below sets it too.
            Junk_File_PatternsButtonEnabled = true;

            // Note: We do not support Cancel. Therefore we can safely manipulate these patterns on
            // the fly in JunkCleanerTool.
            JunkFilePattern jfp = new JunkFilePattern
                {
                    Mask = FilePatternTxt,
                    Description = DescriptionTxt,
                    Id = m_junkFileEditID
                };
            JunkCleanerTool.AddOrUpdatePattern(jfp);

            // Rebinds after the tool changes so the displayed list follows the tool's collection.
            ReadJunkFilePatterns();

            // Even if the user doesn't later cancel, we need to know if he edited whatever for later.
            m_junkFilePatternsModified = 1;

            NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;
        } 
        #endregion

        #region Default_Junk_File_PatternsButtonCommand & Event

        public ICommand Default_Junk_File_PatternsButtonCommand { get; set; }

        /// <summary>
        /// Restores the tool's default patterns and rebinds. Unlike OK, it leaves
        /// m_junkFilePatternsModified as it is.
        /// </summary>
        private void Default_Junk_File_PatternsButtonClick()
        {
            JunkCleanerTool.SetDefaultPatterns();
            ReadJunkFilePatterns();
        } 
        #endregion

        #region New_Junk_File_PatternsButtonCommand & Event

        public ICommand New_Junk_File_PatternsButtonCommand { get; set; }

        /// <summary>
        /// Opens the overlay empty, with edit id 0, which is the id OK then sends for a pattern
        /// entered here.
        /// </summary>
        private void New_Junk_File_PatternsButtonClick()
        {
            NewJunkFilePatternOverlayVisibility = System.Windows.Visibility.Visible;
            FilePatternTxt = string.Empty;
            DescriptionTxt = string.Empty;
            m_junkFileEditID = 0;
        } 
        #endregion

        #region Edit_Junk_File_PatternsButtonCommand & Event

        public ICommand Edit_Junk_File_PatternsButtonCommand { get; set; }

        /// <summary>
        /// Loads the selected pattern into the overlay. A negative index means no selection and
        /// does nothing. An index past the end of the list throws, and the empty catch swallows it.
        /// </summary>
        private void Edit_Junk_File_PatternsButtonClick()
        {
            try
            {
                if (JunkFileList_SelectedIndex >= 0)
                {
                    // Indexes JunkFilePatterns, the list bound to the view, so the selected index
                    // must refer to that list.
                    JunkFilePattern item = JunkFilePatterns[JunkFileList_SelectedIndex];
                    FilePatternTxt = item.Mask;
                    DescriptionTxt = item.Description;
                    // Kept so that OK sends the edited pattern's Id rather than 0.
                    m_junkFileEditID = item.Id;
                    NewJunkFilePatternOverlayVisibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        } 
        #endregion

        #region Delete_Junk_File_PatternsButtonCommand & Event

        public ICommand Delete_Junk_File_PatternsButtonCommand { get; set; }

        /// <summary>
        /// Removes the selected pattern through JunkCleanerTool without rebinding the list or
        /// setting the modified flag. Failures, including an index past the end, are swallowed.
        /// </summary>
        private void Delete_Junk_File_PatternsButtonClick()
        {
            try
            {
                if (JunkFileList_SelectedIndex >= 0)
                {
                    // The pattern object itself is passed, not its index or Id.
                    JunkFilePattern item = JunkFilePatterns[JunkFileList_SelectedIndex];
                    JunkCleanerTool.RemoveSearchPattern(item);
                    // Selection moves to the first entry; the change guard means no notification
                    // if the index was already 0.
                    JunkFileList_SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        } 
        #endregion

        #region FilePatterCancelbuttonCommand & Event

        public ICommand FilePatterCancelbuttonCommand { get; set; }

        /// <summary>
        /// Closes the overlay without saving. The text boxes keep their contents until New or Edit
        /// overwrites them.
        /// </summary>
        private void FilePatterCancelbuttonClick()
        {
            NewJunkFilePatternOverlayVisibility = System.Windows.Visibility.Collapsed;
        } 
        #endregion

        #region ChangeCommand

        public ICommand ChangeCommand { get; set; }

        /// <summary>
        /// Parses the command parameter with int.Parse, which throws for null or non-numeric text,
        /// and that exception is not caught here.
        /// </summary>
        private void ChangeClick(string toolId)
        {
            // For example, the text 12 becomes tool id 12.
            ProcessChangeClick(int.Parse(toolId));
        }

        #endregion

        #region IntChangeCommand

        public ICommand IntChangeCommand { get; set; }

        /// <summary>
        /// toolId.Value throws if the parameter is null.
        /// </summary>
        private void IntChangeClick(ToolEnum? toolId)
        {
            ProcessChangeClick((int)toolId.Value);
        } 
        #endregion

        /// <summary>
        /// Opens the hide dialog for a tool and records its id for HideOKClick. The title is the
        /// tool model's ProblemDescription, or its DisplayName for StartupOptimizerRecommendation.
        /// If building the model or reading either text throws, the three literal ids get their
        /// listed resource titles and every other id gets Resources.Change.
        /// </summary>
        private void ProcessChangeClick(int toolId)
        {
            // Shown before the title is worked out, so the dialog opens even when the model fails.
            IsHideDialogVisible = true;
            m_hideToolId = toolId;

            try
            {
                var tool = new ToolModelBase((ToolEnum)m_hideToolId);
                HideDialogTitle = tool.ProblemDescription;

                // This one tool uses DisplayName instead of ProblemDescription.
                if (m_hideToolId == (int)ToolEnum.StartupOptimizerRecommendation)
                    HideDialogTitle = tool.DisplayName;
            }
            catch
            {
                // Fallback for when the tool model can't supply a title; the ids are matched as
                // plain integers.
                switch (m_hideToolId)
                {
                    case 1: HideDialogTitle = Resources.ActiveCare_Recommendation; break;
                    case 470: HideDialogTitle = Resources.OptiCore_Recommendation; break;
                    case 480: HideDialogTitle = Resources.RAMJet_Recommendation; break;
                    default: HideDialogTitle = Resources.Change; break;
                }
            }
        }

        #region IsCheckForUpdatesTaskEnabled
        
        /// <summary>
        /// Reflects the Windows task scheduler rather than a stored setting: true whenever a task
        /// with the ActiveSyncScheduledTaskName name exists. The setter has no change guard, so
        /// setting true again calls ScheduleAppUpdater again.
        /// </summary>
        public bool IsCheckForUpdatesTaskEnabled
        {
            get
            {
                // Queried on every read, so the checkbox shows whether the task exists at that
                // moment.
                return TaskScheduleUtils.GetTaskScheduledSettings(AppProperties.Instance.ActiveSyncScheduledTaskName) != null;
            }
            set
            {
                if (value)
                {
                    TaskScheduleUtils.ScheduleAppUpdater();
                }
                else
                {
                    TaskScheduleUtils.talneniaDeleteScheduledTask(AppProperties.Instance.ActiveSyncScheduledTaskName);
                }

                // Raised after the change so the binding reads the getter again, which asks the
                // task scheduler again and shows false if no task exists.
                RaisePropertyChanged(() => IsCheckForUpdatesTaskEnabled);
            }
        }
        #endregion

        #region IsDownloadTUDSTaskEnabled
        
        /// <summary>
        /// Follows the same pattern as IsCheckForUpdatesTaskEnabled, for the task named
        /// TUDsDownloadScheduledTaskName, which InfrastructureUtils.ScheduleTUDsDownload creates.
        /// </summary>
        public bool IsDownloadTUDSTaskEnabled
        {
            get
            {
                return TaskScheduleUtils.GetTaskScheduledSettings(TaskSchedulerConstants.TUDsDownloadScheduledTaskName) != null;
            }
            set
            {
                if (value)
                {
                    InfrastructureUtils.ScheduleTUDsDownload();
                }
                else
                {
                    TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.TUDsDownloadScheduledTaskName);
                }

                RaisePropertyChanged(() => IsDownloadTUDSTaskEnabled);
            }
        }

        #endregion

        #region IsHideDialogVisible
        
        /// <summary>
        /// Drives the hide dialog's visibility. ProcessChangeClick opens it and both dialog buttons
        /// close it.
        /// </summary>
        public bool IsHideDialogVisible
        {
            get { return m_isHideDialogVisible; }
            set
            {
                m_isHideDialogVisible = value;
                RaisePropertyChanged(() => IsHideDialogVisible);
            }
        }

        private bool m_isHideDialogVisible;

        #endregion

        #region DontRunOnBatteryCheckBox
        
        /// <summary>
        /// Persists the choice and, only on a real change, reschedules through
        /// TaskSchedulerChanged.
        /// </summary>
        public bool DontRunOnBatteryCheckBox
        {
            get { return m_dontRunOnBatteryCheckBox; }
            set
            {
                if (m_dontRunOnBatteryCheckBox != value)
                {
                    m_dontRunOnBatteryCheckBox = value;
                    RaisePropertyChanged(() => DontRunOnBatteryCheckBox);
                    Settings.UserData.DontRunOnBatteryCheckBox = value;          
                    TaskSchedulerChanged();
                }
            }
        }

        /// <summary>
        /// Starts true, so loading a saved true trips the guard and writes nothing. A saved false
        /// is written back and would reach TaskSchedulerChanged, which m_initializing stops during
        /// a reload.
        /// </summary>
        private bool m_dontRunOnBatteryCheckBox = true;

        #endregion

        #region IsShowFreeTrialProductBarChecked
        
        /// <summary>
        /// Persisted only on a change, with no scheduling involved.
        /// </summary>
        public bool IsShowFreeTrialProductBarChecked
        {
            get { return m_isShowFreeTrialProductBarChecked; }
            set
            {
                if (m_isShowFreeTrialProductBarChecked != value)
                {
                    m_isShowFreeTrialProductBarChecked = value;
                    RaisePropertyChanged(() => IsShowFreeTrialProductBarChecked);
                    Settings.UserData.IsShowFreeTrialProductBarChecked = value;                    
                }
            }
        }

        /// <summary>
        /// Starts true, so during loading only a saved false passes the change guard.
        /// </summary>
        private bool m_isShowFreeTrialProductBarChecked = true;

        #endregion

        #region WakeACCheckbox
        
        /// <summary>
        /// Starts false, so a saved true passes the guard on the first load and is written back.
        /// </summary>
        public bool WakeACCheckbox
        {
            get { return m_wakeACCheckbox; }
            set
            {
                if (m_wakeACCheckbox != value)
                {
                    m_wakeACCheckbox = value;
                    RaisePropertyChanged(()=> WakeACCheckbox);
                    Settings.UserData.WakeACCheckbox = value;          
                    TaskSchedulerChanged();
                }
            }
        }

        private bool m_wakeACCheckbox;

        #endregion

        #region DontRunEndIdx
        
        /// <summary>
        /// No change guard: every assignment, including the one during loading, writes to
        /// Settings.UserData and raises PropertyChanged. Unlike the guarded scheduling options, it
        /// does not call TaskSchedulerChanged.
        /// </summary>
        public int DontRunEndIdx
        {
            get { return m_dontRunEndIdx; }
            set
            {
                m_dontRunEndIdx = value;
                RaisePropertyChanged(() => DontRunEndIdx);
                Settings.UserData.DontRunEndIdx = value;
            }
        }

        private int m_dontRunEndIdx;

        #endregion

        #region DontRunStartIdx
        
        /// <summary>
        /// Unguarded and not rescheduling, like DontRunEndIdx.
        /// </summary>
        public int DontRunStartIdx
        {
            get { return m_dontRunStartIdx; }
            set
            {
                m_dontRunStartIdx = value;
                RaisePropertyChanged(() => DontRunStartIdx);
                Settings.UserData.DontRunStartIdx = value;
            }
        }

        private int m_dontRunStartIdx;

        #endregion

        #region TimeFrameFrequencyIndex
        
        /// <summary>
        /// Guarded like the checkbox setters: a changed index is saved and reschedules, unless a
        /// reload is running.
        /// </summary>
        public int TimeFrameFrequencyIndex
        {
            get { return m_timeFrameFrequencyIndex; }
            set
            {
                if (m_timeFrameFrequencyIndex != value)
                {
                    m_timeFrameFrequencyIndex = value;
                    RaisePropertyChanged(() => TimeFrameFrequencyIndex);
                    Settings.UserData.TimeFrameFrequencyIndex = value;                                        
                    TaskSchedulerChanged();
                }
            }
        }

        private int m_timeFrameFrequencyIndex;

        #endregion

        #region DontRunBetweenCheckbox
        
        /// <summary>
        /// Unguarded and not rescheduling, like the two index properties.
        /// </summary>
        public bool DontRunBetweenCheckbox
        {
            get { return m_dontRunBetweenCheckbox; }
            set
            {
                m_dontRunBetweenCheckbox = value;
                RaisePropertyChanged(()=> DontRunBetweenCheckbox);
                Settings.UserData.DontRunBetweenCheckbox = value;
            }
        }

        private bool m_dontRunBetweenCheckbox;

        #endregion

        #region ShowProgressACAnalysisCheckBox
        
        /// <summary>
        /// Unguarded: every set writes Settings.UserData.ShowProgressACAnalysis.
        /// </summary>
        public bool ShowProgressACAnalysisCheckBox
        {
            get
            {
                return m_showProgressACAnalysisCheckBox;
            }
            set
            {
                m_showProgressACAnalysisCheckBox = value;
                RaisePropertyChanged(() => ShowProgressACAnalysisCheckBox);
                Settings.UserData.ShowProgressACAnalysis = value;                
            }
        }
        private bool m_showProgressACAnalysisCheckBox;

        #endregion

        #region ShowProgressACRepairsCheckBox
        
        /// <summary>
        /// Unguarded: every set writes Settings.UserData.ShowProgressACRepairs.
        /// </summary>
        public bool ShowProgressACRepairsCheckBox
        {
            get
            {
                return m_showProgressACRepairsCheckBox;
            }
            set
            {
                m_showProgressACRepairsCheckBox = value;
                RaisePropertyChanged(() => ShowProgressACRepairsCheckBox);
                Settings.UserData.ShowProgressACRepairs = value;
            }
        }
        private bool m_showProgressACRepairsCheckBox;

        #endregion

        #region HideSelectedIndex
        
        /// <summary>
        /// Choice selected in the hide dialog and read by HideOKClick; it is not persisted.
        /// </summary>
        public int HideSelectedIndex
        {
            get { return m_hideSelectedIndex; }
            set
            {
                m_hideSelectedIndex = value;
                RaisePropertyChanged(() => HideSelectedIndex);
            }
        }

        private int m_hideSelectedIndex;

        #endregion

        #region NewJunkFilePatternOverlayVisibility
        
        /// <summary>
        /// Shows or hides the pattern edit overlay; New, Edit, OK and Cancel set it.
        /// </summary>
        public Visibility NewJunkFilePatternOverlayVisibility
        {
            get
            {
                return m_newJunkFilePatternOverlayVisibility;
            }
            set
            {
                if (m_newJunkFilePatternOverlayVisibility != value)
                {
                    m_newJunkFilePatternOverlayVisibility = value;
                    RaisePropertyChanged(() => NewJunkFilePatternOverlayVisibility);
                }
            }
        }

        private Visibility m_newJunkFilePatternOverlayVisibility = Visibility.Collapsed;

        #endregion

        #region JunkFileList_SelectedIndex
        
        /// <summary>
        /// List selection used by Edit and Delete, both of which treat any negative value as no
        /// selection.
        /// </summary>
        public int JunkFileList_SelectedIndex
        {
            get
            {
                return m_junkFileList_SelectedIndex;
            }
            set
            {
                if (m_junkFileList_SelectedIndex != value)
                {
                    m_junkFileList_SelectedIndex = value;
                    RaisePropertyChanged(()=> JunkFileList_SelectedIndex);
                }
            }
        }
        private int m_junkFileList_SelectedIndex;

        #endregion

        #region FilePatternTxt
        
        /// <summary>
        /// Mask text typed in the overlay and copied into JunkFilePattern.Mask on OK. The guard
        /// compares by string value, so setting the same text raises nothing.
        /// </summary>
        public string FilePatternTxt
        {
            get
            {
                return m_filePatternTxt;
            }
            set
            {
                if (m_filePatternTxt != value)
                {
                    m_filePatternTxt = value;
                    RaisePropertyChanged(() => FilePatternTxt);
                }
            }
        }
        private string m_filePatternTxt;

        #endregion

        #region DescriptionTxt
        
        /// <summary>
        /// Description text typed in the overlay and copied into JunkFilePattern.Description on OK.
        /// </summary>
        public string DescriptionTxt
        {
            get
            {
                return m_descriptionTxt;
            }
            set
            {
                if (m_descriptionTxt != value)
                {
                    m_descriptionTxt = value;
                    RaisePropertyChanged(() => DescriptionTxt);
                }
            }
        }
        private string m_descriptionTxt;

        #endregion

        #region JunkFilePatterns
        
        /// <summary>
        /// The bound pattern list. ReadJunkFilePatterns reassigns it, and the setter notifies only
        /// when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<JunkFilePattern> JunkFilePatterns
        {
            get
            {
                return m_junkFilePatterns;
            }
            set
            {
                if (m_junkFilePatterns != value)
                {
                    m_junkFilePatterns = value;
                    RaisePropertyChanged(() => JunkFilePatterns);
                }
            }
        }

        private ObservableCollection<JunkFilePattern> m_junkFilePatterns;

        #endregion

        #region Junk_File_PatternsButtonEnabled
        
        /// <summary>
        /// Enables the pattern buttons; it is set true on each pattern read and on OK.
        /// </summary>
        public bool Junk_File_PatternsButtonEnabled
        {
            get
            {
                return m_junk_File_PatternsButtonEnabled;
            }
            set
            {
                if (m_junk_File_PatternsButtonEnabled != value)
                {
                    m_junk_File_PatternsButtonEnabled = value;
                    RaisePropertyChanged(() => Junk_File_PatternsButtonEnabled);
                }
            }
        }
        private bool m_junk_File_PatternsButtonEnabled;

        #endregion

        #region PromptBeforeRepair
        
        /// <summary>
        /// The boolean options from here to AutoExcludeRegistry share one shape. The guard skips an
        /// unchanged value; otherwise the field, PropertyChanged and the matching Settings.UserData
        /// member are updated in that order.
        /// </summary>
        public bool PromptBeforeRepair
        {
            get
            {
                return m_promptBeforeRepair;
            }
            set
            {
                if (m_promptBeforeRepair != value)
                {
                    m_promptBeforeRepair = value;
                    RaisePropertyChanged(() => PromptBeforeRepair);
                    Settings.UserData.PromptBeforeRepair = value;
                }
            }
        }

        private bool m_promptBeforeRepair;

        #endregion

        #region DisplaySummaryAfterRepair
        
        public bool DisplaySummaryAfterRepair
        {
            get 
            { 
                return m_displaySummaryAfterRepair; 
            }
            set
            {
                if (m_displaySummaryAfterRepair != value)
                {
                    m_displaySummaryAfterRepair = value;
                    RaisePropertyChanged(() => DisplaySummaryAfterRepair);
                    Settings.UserData.DisplaySummaryAfterRepair = value;
                }
            }
        }

        private bool m_displaySummaryAfterRepair;

        #endregion

        #region SaveUndoInternetSettings
        
        /// <summary>
        /// Saved into SaveUndoNetBoosterTool; the property and setting names differ.
        /// </summary>
        public bool SaveUndoInternetSettings
        {
            get
            {
                return m_saveUndoInternetSettings;
            }
            set
            {
                if (m_saveUndoInternetSettings != value)
                {
                    m_saveUndoInternetSettings = value;
                    RaisePropertyChanged(() => SaveUndoInternetSettings);
                    Settings.UserData.SaveUndoNetBoosterTool = value;
                }
            }
        }

        private bool m_saveUndoInternetSettings;

        #endregion

        #region SaveUndoSecurityVulnerabilities
        
        /// <summary>
        /// Saved into SaveUndoSecurityTool.
        /// </summary>
        public bool SaveUndoSecurityVulnerabilities
        {
            get
            {
                return m_saveUndoSecurityVulnerabilities;
            }
            set
            {
                if (m_saveUndoSecurityVulnerabilities != value)
                {
                    m_saveUndoSecurityVulnerabilities = value;
                    RaisePropertyChanged(() => SaveUndoSecurityVulnerabilities);
                    Settings.UserData.SaveUndoSecurityTool = value;
                }
            }
        }
        private bool m_saveUndoSecurityVulnerabilities;

        #endregion

        #region SaveUndoRegistryRepairProblems
        
        /// <summary>
        /// Saved into SaveUndoRegisrtyTool, spelled as it stands in the settings class.
        /// </summary>
        public bool SaveUndoRegistryRepairProblems
        {
            get
            {
                return m_saveUndoRegistryRepairProblems;
            }
            set
            {
                if (m_saveUndoRegistryRepairProblems != value)
                {
                    m_saveUndoRegistryRepairProblems = value;
                    RaisePropertyChanged(() => SaveUndoRegistryRepairProblems);
                    Settings.UserData.SaveUndoRegisrtyTool = value;
                }
            }
        }

        private bool m_saveUndoRegistryRepairProblems;

        #endregion

        #region ShowHintsAndTips
        
        public bool ShowHintsAndTips
        {
            get
            {
                return m_showHintsAndTips;
            }
            set
            {
                if (m_showHintsAndTips != value)
                {
                    m_showHintsAndTips = value;
                    RaisePropertyChanged(() => ShowHintsAndTips);
                    Settings.UserData.ShowHintsAndTips = value;                    
                }
            }
        }
        private bool m_showHintsAndTips;

        #endregion

        #region AutoDetectProxyIsChecked
        
        /// <summary>
        /// Stored independently of the other two proxy mode flags; this setter does not clear them.
        /// </summary>
        public bool AutoDetectProxyIsChecked
        {
            get
            {
                return m_autoDetectProxyIsChecked;
            }
            set
            {
                if (m_autoDetectProxyIsChecked != value)
                {
                    m_autoDetectProxyIsChecked = value;
                    RaisePropertyChanged(() => AutoDetectProxyIsChecked);
                    Settings.UserData.AutoDetectProxyIsChecked = value;                    
                }
            }
        }
        private bool m_autoDetectProxyIsChecked;

        #endregion

        #region ProxyRequiresAuthenticationChecked
        
        /// <summary>
        /// Saved as a flag only. The user name and password are kept whether or not it is set.
        /// </summary>
        public bool ProxyRequiresAuthenticationChecked
        {
            get
            {
                return m_proxyRequiresAuthenticationChecked;
            }
            set
            {
                if (m_proxyRequiresAuthenticationChecked != value)
                {
                    m_proxyRequiresAuthenticationChecked = value;
                    RaisePropertyChanged(() => ProxyRequiresAuthenticationChecked);
                    Settings.UserData.ProxyRequiresAuthenticationChecked = value;                    
                }
            }
        }
        private bool m_proxyRequiresAuthenticationChecked;

        #endregion

        #region ProxyPasswordTxt
        
        /// <summary>
        /// Keeps the saved password out of the bound field: after any change the field holds
        /// AppConstants.DefaultPassword, and only real input reaches Settings.UserData. For
        /// example, typing a new password saves it and the box shows the placeholder again, while
        /// entering the placeholder itself saves nothing.
        /// </summary>
        public string ProxyPasswordTxt 
        {
            get { return m_proxyPasswordTxt; }
            set
            {
                // Compared with the field, which holds the placeholder after the first change, so
                // setting the placeholder again raises nothing.
                if (m_proxyPasswordTxt != value)
                {
                    // the box is emptied when it gets the focus: left empty, the saved password stays
                    if (value != AppConstants.DefaultPassword && !string.IsNullOrEmpty(value))
                    {
                        Settings.UserData.ProxyPasswordTxt = value;
                    }
                    // Set even when nothing was saved, so PropertyChanged puts the placeholder
                    // back into an empty box.
                    m_proxyPasswordTxt = AppConstants.DefaultPassword;
                    RaisePropertyChanged(() => ProxyPasswordTxt);
                }
            }
        }

        /// <summary>
        /// Starts empty so that the first load of a saved password passes the guard.
        /// </summary>
        private string m_proxyPasswordTxt = "";

        #endregion

        #region ProxyServerTxt
        
        /// <summary>
        /// Server, port and user name are stored as typed, with no format or range check; the port
        /// stays a string.
        /// </summary>
        public string ProxyServerTxt
        {
            get
            {
                return m_proxyServerTxt;
            }
            set
            {
                if (m_proxyServerTxt != value)
                {
                    m_proxyServerTxt = value;
                    RaisePropertyChanged(() => ProxyServerTxt);
                    Settings.UserData.ProxyServerTxt = value;
                }
            }
        }
        private string m_proxyServerTxt = "";

        #endregion

        #region ProxyPortTxt
        
        public string ProxyPortTxt
        {
            get
            {
                return m_proxyPortTxt;
            }
            set
            {
                if (m_proxyPortTxt != value)
                {
                    m_proxyPortTxt = value;
                    RaisePropertyChanged(() => ProxyPortTxt);
                    Settings.UserData.ProxyPortTxt = value;
                }
            }
        }
        private string m_proxyPortTxt = "";

        #endregion

        #region ProxyUserNameTxt
        
        public string ProxyUserNameTxt
        {
            get
            {
                return m_proxyUserNameTxt;
            }
            set
            {
                if (m_proxyUserNameTxt != value)
                {
                    m_proxyUserNameTxt = value;
                    RaisePropertyChanged(() => ProxyUserNameTxt);
                    Settings.UserData.ProxyUserNameTxt = value;
                }
            }
        }
        private string m_proxyUserNameTxt = "";

        #endregion

        #region DontUseProxyIsChecked
        
        public bool DontUseProxyIsChecked
        {
            get
            {
                return m_dontUseProxyIsChecked;
            }
            set
            {
                if (m_dontUseProxyIsChecked != value)
                {
                    m_dontUseProxyIsChecked = value;
                    RaisePropertyChanged(() => DontUseProxyIsChecked);
                    Settings.UserData.DontUseProxyIsChecked = value;
                }
            }
        }
        private bool m_dontUseProxyIsChecked;

        #endregion

        #region UseSpecificProxyIsChecked
        
        public bool UseSpecificProxyIsChecked
        {
            get { return m_useSpecificProxyIsChecked; }
            set
            {
                if (m_useSpecificProxyIsChecked != value)
                {
                    m_useSpecificProxyIsChecked = value;
                    RaisePropertyChanged(() => UseSpecificProxyIsChecked);                    
                    Settings.UserData.UseSpecificProxyIsChecked = value;
                }
            }
        }
        private bool m_useSpecificProxyIsChecked;

        #endregion

        #region DisplayDesktopMessages
        
        public bool DisplayDesktopMessages
        {
            get
            {
                return m_displayDesktopMessages;
            }
            set
            {
                if (m_displayDesktopMessages != value)
                {
                    m_displayDesktopMessages = value;
                    RaisePropertyChanged(() => DisplayDesktopMessages);
                    Settings.UserData.DisplayDesktopMessages = value;
                }
            }
        }
        private bool m_displayDesktopMessages;

        #endregion

        #region InternetFilesDelete
        
        /// <summary>
        /// Saved independently of InternetFilesIncinerate; this setter does not clear the other
        /// flag.
        /// </summary>
        public bool InternetFilesDelete
        {
            get
            {
                return m_internetFilesDelete;
            }
            set
            {
                if (m_internetFilesDelete != value)
                {
                    m_internetFilesDelete = value;
                    RaisePropertyChanged(() => InternetFilesDelete);
                    Settings.UserData.InternetFilesDelete = value;
                }
            }
        }
        private bool m_internetFilesDelete;

        #endregion

        #region InternetFilesIncinerate
        
        public bool InternetFilesIncinerate
        {
            get
            {
                return m_internetFilesIncinerate;
            }
            set
            {
                if (m_internetFilesIncinerate != value)
                {
                    m_internetFilesIncinerate = value;
                    RaisePropertyChanged(() => InternetFilesIncinerate);
                    Settings.UserData.InternetFilesIncinerate = value;
                }
            }
        }
        private bool m_internetFilesIncinerate;

        #endregion

        #region AutoExcludeRegistry
        
        public bool AutoExcludeRegistry
        {
            get
            {
                return m_autoExcludeRegistry;
            }
            set
            {
                if (m_autoExcludeRegistry != value)
                {
                    m_autoExcludeRegistry = value;
                    RaisePropertyChanged(()=> AutoExcludeRegistry);
                    Settings.UserData.AutoExcludeRegistry = value;
                }
            }
        }
        private bool m_autoExcludeRegistry;

        #endregion

        #region InternetWarningMessage
        
        /// <summary>
        /// Bindable flag only; its setter writes no setting.
        /// </summary>
        public bool InternetWarningMessage
        {
            get
            {
                return m_internetWarningMessage;
            }
            set
            {
                if (m_internetWarningMessage != value)
                {
                    m_internetWarningMessage = value;
                    RaisePropertyChanged(() => InternetWarningMessage);
                }
            }
        }
        private bool m_internetWarningMessage;

        #endregion

        #region InternetCleanerHideUntil
        
        /// <summary>
        /// From here on, each tool on the hide tab has a HideUntil text and a Border flag. Their
        /// setters have no change guard, so every call from SetToolTime or ReadHPTToolHideStatus
        /// raises PropertyChanged, even for an unchanged value.
        /// </summary>
        public string InternetCleanerHideUntil
        {
            get
            {
                return m_internetCleanerHideUntil;
            }
            set
            {
                m_internetCleanerHideUntil = value;
                RaisePropertyChanged(() => InternetCleanerHideUntil);
            }
        }
        private string m_internetCleanerHideUntil = "";

        #endregion

        #region InternetCleanerBorder
        
        /// <summary>
        /// Border flags are true while the tool's hide is in force, as ReadHiddenTools computes it
        /// or SetToolTime sets it.
        /// </summary>
        public bool InternetCleanerBorder
        {
            get
            {
                return m_internetCleanerBorder;
            }
            set
            {
                m_internetCleanerBorder = value;
                RaisePropertyChanged(() => InternetCleanerBorder);
            }
        }
        private bool m_internetCleanerBorder;

        #endregion

        #region WindowsCleanerHideUntil
        
        public string WindowsCleanerHideUntil
        {
            get
            {
                return m_windowsCleanerHideUntil;
            }
            set
            {
                m_windowsCleanerHideUntil = value;
                RaisePropertyChanged(() => WindowsCleanerHideUntil);
            }
        }
        private string m_windowsCleanerHideUntil = "";

        #endregion

        #region WindowsCleanerBorder
        
        public bool WindowsCleanerBorder
        {
            get
            {
                return m_windowsCleanerBorder;
            }
            set
            {
                m_windowsCleanerBorder = value;
                RaisePropertyChanged(() => WindowsCleanerBorder);
            }
        }
        private bool m_windowsCleanerBorder;

        #endregion

        #region RegCleanerHideUntil
        
        public string RegCleanerHideUntil
        {
            get
            {
                return m_regCleanerHideUntil;
            }
            set
            {
                m_regCleanerHideUntil = value;
                RaisePropertyChanged(() => RegCleanerHideUntil);
            }
        }
        private string m_regCleanerHideUntil = "";

        #endregion

        #region RegCleanerBorder
        
        public bool RegCleanerBorder
        {
            get
            {
                return m_regCleanerBorder;
            }
            set
            {
                m_regCleanerBorder = value;
                RaisePropertyChanged(() => RegCleanerBorder);
            }
        }
        private bool m_regCleanerBorder;

        #endregion

        #region DiskDefragHideUntil
        
        public string DiskDefragHideUntil
        {
            get
            {
                return m_diskDefragHideUntil;
            }
            set
            {
                m_diskDefragHideUntil = value;
                RaisePropertyChanged(() => DiskDefragHideUntil);
            }
        }
        private string m_diskDefragHideUntil = "";

        #endregion

        #region DiskDefragBorder
        
        public bool DiskDefragBorder
        {
            get
            {
                return m_diskDefragBorder;
            }
            set
            {
                m_diskDefragBorder = value;
                RaisePropertyChanged(() => DiskDefragBorder);
            }
        }
        private bool m_diskDefragBorder;

        #endregion

        #region MemoryMechanicHideUntil
        
        public string MemoryMechanicHideUntil
        {
            get
            {
                return m_memoryMechanicHideUntil;
            }
            set
            {
                m_memoryMechanicHideUntil = value;
                RaisePropertyChanged(() => MemoryMechanicHideUntil);
            }
        }
        private string m_memoryMechanicHideUntil = "";

        #endregion

        #region InstallMKBorder
        
        /// <summary>
        /// The install Border flags below follow the same rule as the tool border flags.
        /// </summary>
        public bool InstallMKBorder
        {
            get
            {
                return m_installMKBorder;
            }
            set
            {
                m_installMKBorder = value;
                RaisePropertyChanged(() => InstallMKBorder);
            }
        }
        private bool m_installMKBorder;

        #endregion

        #region InstallMKFreeBorder
        
        public bool InstallMKFreeBorder
        {
            get
            {
                return m_installMKFreeBorder;
            }
            set
            {
                m_installMKFreeBorder = value;
                RaisePropertyChanged(() => InstallMKFreeBorder);
            }
        }
        private bool m_installMKFreeBorder;

        #endregion

        #region InstallBPBorder
        
        public bool InstallBPBorder
        {
            get
            {
                return m_installBPBorder;
            }
            set
            {
                m_installBPBorder = value;
                RaisePropertyChanged(() => InstallBPBorder);
            }
        }
        private bool m_installBPBorder;

        #endregion

        #region InstallBPFreeBorder
        
        public bool InstallBPFreeBorder
        {
            get
            {
                return m_installBPFreeBorder;
            }
            set
            {
                m_installBPFreeBorder = value;
                RaisePropertyChanged(() => InstallBPFreeBorder);
            }
        }
        private bool m_installBPFreeBorder;

        #endregion

        #region InstallPGFreeBorder
        
        public bool InstallPGFreeBorder
        {
            get
            {
                return m_installPGFreeBorder;
            }
            set
            {
                m_installPGFreeBorder = value;
                RaisePropertyChanged(() => InstallPGFreeBorder);
            }
        }
        private bool m_installPGFreeBorder;

        #endregion

        #region InstallPGBorder
        
        public bool InstallPGBorder
        {
            get
            {
                return m_installPGBorder;
            }
            set
            {
                m_installPGBorder = value;
                RaisePropertyChanged(() => InstallPGBorder);
            }
        }
        private bool m_installPGBorder;

        #endregion

        #region MemoryMechanicBorder
        
        public bool MemoryMechanicBorder
        {
            get
            {
                return m_memoryMechanicBorder;
            }
            set
            {
                m_memoryMechanicBorder = value;
                RaisePropertyChanged(() => MemoryMechanicBorder);
            }
        }
        private bool m_memoryMechanicBorder;

        #endregion

        #region NetBoosterHideUntil
        
        public string NetBoosterHideUntil
        {
            get
            {
                return m_netBoosterHideUntil;
            }
            set
            {
                m_netBoosterHideUntil = value;
                RaisePropertyChanged(() => NetBoosterHideUntil);
            }
        }
        private string m_netBoosterHideUntil = "";

        #endregion

        #region NetBoosterBorder
        
        public bool NetBoosterBorder
        {
            get
            {
                return m_netBoosterBorder;
            }
            set
            {
                m_netBoosterBorder = value;
                RaisePropertyChanged(() => NetBoosterBorder);
            }
        }
        private bool m_netBoosterBorder;

        #endregion

        #region StartupOptimizerUntil
        
        /// <summary>
        /// Text for ToolEnum.StartupOptimizer; its name lacks the HideUntil suffix.
        /// </summary>
        public string StartupOptimizerUntil
        {
            get
            {
                return m_startupOptimizerUntil;
            }
            set
            {
                m_startupOptimizerUntil = value;
                RaisePropertyChanged(() => StartupOptimizerUntil);
            }
        }
        private string m_startupOptimizerUntil = "";

        #endregion

        #region StartupOptimizerIssuenBorder
        
        public bool StartupOptimizerIssuenBorder
        {
            get
            {
                return m_startupOptimizerIssuenBorder;
            }
            set
            {
                m_startupOptimizerIssuenBorder = value;
                RaisePropertyChanged(()=> StartupOptimizerIssuenBorder);
            }
        }
        private bool m_startupOptimizerIssuenBorder;

        #endregion

        #region StartupOptimizerRecommendationHideUntil
        
        public string StartupOptimizerRecommendationHideUntil
        {
            get
            {
                return m_startupOptimizerRecommendationHideUntil;
            }
            set
            {
                m_startupOptimizerRecommendationHideUntil = value;
                RaisePropertyChanged(() => StartupOptimizerRecommendationHideUntil);
            }
        }
        private string m_startupOptimizerRecommendationHideUntil = "";

        #endregion

        #region StartupOptimizerRecommendationBorder
        
        public bool StartupOptimizerRecommendationBorder
        {
            get
            {
                return m_startupOptimizerRecommendationBorder;
            }
            set
            {
                m_startupOptimizerRecommendationBorder = value;
                RaisePropertyChanged(() => StartupOptimizerRecommendationBorder);
            }
        }
        private bool m_startupOptimizerRecommendationBorder;

        #endregion

        #region SecurityOptimizerHideUntil
        
        public string SecurityOptimizerHideUntil
        {
            get
            {
                return m_securityOptimizerHideUntil;
            }
            set
            {
                m_securityOptimizerHideUntil = value;
                RaisePropertyChanged(() => SecurityOptimizerHideUntil);
            }
        }
        private string m_securityOptimizerHideUntil = "";

        #endregion

        #region SecurityOptimizerBorder
        
        public bool SecurityOptimizerBorder
        {
            get
            {
                return m_securityOptimizerBorder;
            }
            set
            {
                m_securityOptimizerBorder = value;
                RaisePropertyChanged(() => SecurityOptimizerBorder);
            }
        }
        private bool m_securityOptimizerBorder;

        #endregion

        #region RepairConnectionHideUntil
        
        public string RepairConnectionHideUntil
        {
            get
            {
                return m_repairConnectionHideUntil;
            }
            set
            {
                m_repairConnectionHideUntil = value;
                RaisePropertyChanged(() => RepairConnectionHideUntil);
            }
        }
        private string m_repairConnectionHideUntil = "";

        #endregion

        #region RepairConnectionBorder
        
        public bool RepairConnectionBorder
        {
            get
            {
                return m_repairConnectionBorder;
            }
            set
            {
                m_repairConnectionBorder = value;
                RaisePropertyChanged(() => RepairConnectionBorder);
            }
        }
        private bool m_repairConnectionBorder;

        #endregion

        #region PrivacyShieldHideUntil
        
        public string PrivacyShieldHideUntil
        {
            get
            {
                return m_privacyShieldHideUntil;
            }
            set
            {
                m_privacyShieldHideUntil = value;
                RaisePropertyChanged(() => PrivacyShieldHideUntil);
            }
        }
        private string m_privacyShieldHideUntil = "";

        #endregion

        #region PrivacyShieldBorder
        
        public bool PrivacyShieldBorder
        {
            get
            {
                return m_privacyShieldBorder;
            }
            set
            {
                m_privacyShieldBorder = value;
                RaisePropertyChanged(() => PrivacyShieldBorder);
            }
        }
        private bool m_privacyShieldBorder;

        #endregion

        #region InstallBPHideUntil
        
        public string InstallBPHideUntil
        {
            get
            {
                return m_installBPHideUntil;
            }
            set
            {
                m_installBPHideUntil = value;
                RaisePropertyChanged(() => InstallBPHideUntil);
            }
        }
        private string m_installBPHideUntil = "";

        #endregion

        #region ActiveCareHideUntil
        
        public string ActiveCareHideUntil
        {
            get
            {
                return m_activeCareHideUntil;
            }
            set
            {
                m_activeCareHideUntil = value;
                RaisePropertyChanged(() => ActiveCareHideUntil);
            }
        }
        private string m_activeCareHideUntil = "";

        #endregion

        #region ActiveCareBorder
        
        public bool ActiveCareBorder
        {
            get
            {
                return m_activeCareBorder;
            }
            set
            {
                m_activeCareBorder = value;
                RaisePropertyChanged(() => ActiveCareBorder);
            }
        }
        private bool m_activeCareBorder;

        #endregion

        #region OptiCareHideUntil
        
        /// <summary>
        /// Text paired with OptiCoreBorder for ToolEnum.OptiCore.
        /// </summary>
        public string OptiCareHideUntil
        {
            get
            {
                return m_opticareHideUntil;
            }
            set
            {
                m_opticareHideUntil = value;
                RaisePropertyChanged(() => OptiCareHideUntil);
            }
        }
        private string m_opticareHideUntil = "";

        #endregion

        #region OptiCoreBorder
        
        public bool OptiCoreBorder
        {
            get
            {
                return m_optiCareBorder;
            }
            set
            {
                m_optiCareBorder = value;
                RaisePropertyChanged(() => OptiCoreBorder);
            }
        }
        private bool m_optiCareBorder;

        #endregion

        #region UninstallConflictingAV
        
        /// <summary>
        /// Border flag for ToolEnum.UninstallConflictingAV.
        /// </summary>
        public bool UninstallConflictingAV
        {
            get
            {
                return m_uninstallConflictingAVBorder;
            }
            set
            {
                m_uninstallConflictingAVBorder = value;
                RaisePropertyChanged(() => UninstallConflictingAV);
            }
        }
        private bool m_uninstallConflictingAVBorder;

        #endregion

        #region UninstallConflictingAVHideUntil
        
        public string UninstallConflictingAVHideUntil
        {
            get
            {
                return m_uninstallConflictingAVHideUntil;
            }
            set
            {
                m_uninstallConflictingAVHideUntil = value;
                RaisePropertyChanged(() => UninstallConflictingAVHideUntil);
            }
        }
        private string m_uninstallConflictingAVHideUntil = "";

        #endregion

        #region DefsOutOfDateDetectedBorder
        
        public bool DefsOutOfDateDetectedBorder
        {
            get
            {
                return m_defsOutOfDateDetectedBorder;
            }
            set
            {
                m_defsOutOfDateDetectedBorder = value;
                RaisePropertyChanged(() => DefsOutOfDateDetectedBorder);
            }
        }
        private bool m_defsOutOfDateDetectedBorder;

        #endregion

        #region DefsOutOfDateDetectedHideUntil
        
        public string DefsOutOfDateDetectedHideUntil
        {
            get
            {
                return m_defsOutOfDateDetectedHideUntil;
            }
            set
            {
                m_defsOutOfDateDetectedHideUntil = value;
                RaisePropertyChanged(() => DefsOutOfDateDetectedHideUntil);
            }
        }
        private string m_defsOutOfDateDetectedHideUntil = "";

        #endregion

        #region PremiumNoAVDetectedBorder
        
        public bool PremiumNoAVDetectedBorder
        {
            get
            {
                return m_premiumNoAVDetectedBorder;
            }
            set
            {
                m_premiumNoAVDetectedBorder = value;
                RaisePropertyChanged(() => PremiumNoAVDetectedBorder);
            }
        }
        private bool m_premiumNoAVDetectedBorder;

        #endregion

        #region PremiumNoAVDetectedHideUntil
        
        public string PremiumNoAVDetectedHideUntil
        {
            get
            {
                return m_premiumNoAVDetectedHideUntil;
            }
            set
            {
                m_premiumNoAVDetectedHideUntil = value;
                RaisePropertyChanged(() => PremiumNoAVDetectedHideUntil);
            }
        }
        private string m_premiumNoAVDetectedHideUntil = "";

        #endregion

        #region InstallSystemShieldBorder
        
        public bool InstallSystemShieldBorder
        {
            get
            {
                return m_installSystemShieldBorder;
            }
            set
            {
                m_installSystemShieldBorder = value;
                RaisePropertyChanged(() => InstallSystemShieldBorder);
            }
        }
        private bool m_installSystemShieldBorder;

        #endregion

        #region InstallSystemShieldHideUntil
        
        public string InstallSystemShieldHideUntil
        {
            get
            {
                return m_installSystemShieldHideUntil;
            }
            set
            {
                m_installSystemShieldHideUntil = value;
                RaisePropertyChanged(() => InstallSystemShieldHideUntil);
            }
        }
        private string m_installSystemShieldHideUntil = "";

        #endregion

        #region RAMJetHideUntil
        
        public string RAMJetHideUntil
        {
            get
            {
                return m_RAMJetHideUntil;
            }
            set
            {
                m_RAMJetHideUntil = value;
                RaisePropertyChanged(() => RAMJetHideUntil);
            }
        }
        private string m_RAMJetHideUntil = "";

        #endregion

        #region RAMJetBorder
        
        public bool RAMJetBorder
        {
            get
            {
                return m_RAMJetBorder;
            }
            set
            {
                m_RAMJetBorder = value;
                RaisePropertyChanged(() => RAMJetBorder);
            }
        }
        private bool m_RAMJetBorder;

        #endregion

        #region HideDialogTitle
        
        /// <summary>
        /// Title of the hide dialog, filled by ProcessChangeClick from the tool model or a fallback
        /// resource.
        /// </summary>
        public string HideDialogTitle
        {
            get
            {
                return m_hideDialogTitle;
            }
            set
            {
                m_hideDialogTitle = value;
                RaisePropertyChanged(() => HideDialogTitle);
            }
        }
        private string m_hideDialogTitle = "";

        #endregion

        #region SecurityOptimizerVisibility
        
        /// <summary>
        /// Visibility of the security optimizer panel; only the SecurityOptimizer case of
        /// OnViewLoadedEvent makes it Visible.
        /// </summary>
        public System.Windows.Visibility SecurityOptimizerVisibility
        {
            get
            {
                return m_securityOptimizerVisibility;
            }
            set
            {
                if (m_securityOptimizerVisibility != value)
                {
                    m_securityOptimizerVisibility = value;
                    RaisePropertyChanged(() => SecurityOptimizerVisibility);
                }
            }
        }
        private System.Windows.Visibility m_securityOptimizerVisibility = System.Windows.Visibility.Collapsed;

        #endregion

        #region ACVisibility
        
        /// <summary>
        /// Visible only for ToolEnum.ActiveCare.
        /// </summary>
        public System.Windows.Visibility ACVisibility
        {
            get
            {
                return m_ACVisibility;
            }
            set
            {
                if (m_ACVisibility != value)
                {
                    m_ACVisibility = value;
                    RaisePropertyChanged(() => ACVisibility);
                }
            }
        }
        private System.Windows.Visibility m_ACVisibility = System.Windows.Visibility.Collapsed;
        #endregion
        
        #region PCCleanupVisibility
        
        /// <summary>
        /// Visible for InternetCleaner and WindowsCleaner.
        /// </summary>
        public System.Windows.Visibility PCCleanupVisibility
        {
            get
            {
                return m_pcCleanupVisibility;
            }
            set
            {
                if (m_pcCleanupVisibility != value)
                {
                    m_pcCleanupVisibility = value;
                    RaisePropertyChanged(() => PCCleanupVisibility);
                }
            }
        }
        private System.Windows.Visibility m_pcCleanupVisibility = System.Windows.Visibility.Collapsed;        
        #endregion

        #region GeneralSettingsVisibility
        
        /// <summary>
        /// Visible for any tool id that has no case in OnViewLoadedEvent.
        /// </summary>
        public System.Windows.Visibility GeneralSettingsVisibility
        {
            get
            {
                return m_generalSettingsVisibility;
            }
            set
            {
                if (m_generalSettingsVisibility != value)
                {
                    m_generalSettingsVisibility = value;
                    RaisePropertyChanged(() => GeneralSettingsVisibility);
                }
            }
        }
        private System.Windows.Visibility m_generalSettingsVisibility = System.Windows.Visibility.Collapsed;        
        #endregion

        #region SSSettingsVisibility
        
        /// <summary>
        /// Starts Collapsed, and OnViewLoadedEvent does not assign it.
        /// </summary>
        public System.Windows.Visibility SSSettingsVisibility
        {
            get
            {
                return m_ssSettingsVisibility;
            }
            set
            {
                if (m_ssSettingsVisibility != value)
                {
                    m_ssSettingsVisibility = value;
                    RaisePropertyChanged(() => SSSettingsVisibility);
                }
            }
        }
        private System.Windows.Visibility m_ssSettingsVisibility = System.Windows.Visibility.Collapsed;        
        #endregion

        #region RegistryExcluded
        
        /// <summary>
        /// Registry cleaner exclusions shown in the list; SelectedRegistry names the entry that
        /// RemoveRegistryClick removes.
        /// </summary>
        public ObservableCollection<string> RegistryExcluded
        {
            get
            {
                return m_regList;
            }
            set
            {
                m_regList = value;
                RaisePropertyChanged(() => RegistryExcluded);
            }
        }

        private ObservableCollection<string> m_regList;

        #endregion

        #region InternetExcluded
        
        /// <summary>
        /// Internet cleaner exclusions shown in the list; SelectedInternet names the entry that
        /// RemoveInternetClick removes.
        /// </summary>
        public ObservableCollection<string> InternetExcluded
        {
            get
            {
                return m_internetList;
            }
            set
            {
                m_internetList = value;
                RaisePropertyChanged(() => InternetExcluded);
            }
        }

        private ObservableCollection<string> m_internetList;

        #endregion

        #region SelectedRegistry
        
        /// <summary>
        /// Bound selection. RemoveRegistryClick ignores it when it is null or empty.
        /// </summary>
        public string SelectedRegistry
        {
            get
            {
                return m_selectedRegistry;
            }
            set
            {
                m_selectedRegistry = value;
                RaisePropertyChanged(() => SelectedRegistry);
            }
        }
        private string m_selectedRegistry;

        #endregion

        #region SelectedInternet
        
        /// <summary>
        /// Bound selection. RemoveInternetClick ignores it when it is null or empty.
        /// </summary>
        public string SelectedInternet
        {
            get
            {
                return m_selectedInternet;
            }
            set
            {
                m_selectedInternet = value;
                RaisePropertyChanged(() => SelectedInternet);
            }
        }
        private string m_selectedInternet;

        #endregion

        #region IsSystemShield
        
        /// <summary>
        /// Taken from the entitlement on each opening, forced true for InstallSystemShield and
        /// false for the other two install cases.
        /// </summary>
        public bool IsSystemShield
        {
            get { return m_isSystemShield; }
            set
            {
                m_isSystemShield = value;
                RaisePropertyChanged(()=> IsSystemShield);
            }
        }
        private bool m_isSystemShield;

        #endregion

        #region IsMalwareKiller
        
        /// <summary>
        /// True by default on each opening, and false for every listed tool case except
        /// InstallMalwareKiller.
        /// </summary>
        public bool IsMalwareKiller
        {
            get { return m_isMalwareKiller; }
            set
            {
                m_isMalwareKiller = value;
                RaisePropertyChanged(() => IsMalwareKiller);
            }
        }
        private bool m_isMalwareKiller;

        #endregion

        #region IsPrivacyGuardian
        
        /// <summary>
        /// True by default on each opening, and false for every listed tool case except
        /// InstallPrivacyGuardian.
        /// </summary>
        public bool IsPrivacyGuardian
        {
            get { return m_isPrivacyGuardian; }
            set
            {
                m_isPrivacyGuardian = value;
                RaisePropertyChanged(() => IsPrivacyGuardian);
            }
        }
        private bool m_isPrivacyGuardian;

        #endregion

        /// <summary>
        /// The install tools' HideUntil texts, which only SetToolTime sets.
        /// </summary>
        public string InstallPrivacyGuardianHideUntil
        {
            get { return m_installPGHideUntil; }
            set
            {
                m_installPGHideUntil = value;
                RaisePropertyChanged(() => InstallPrivacyGuardianHideUntil);
            }

        }
        private string m_installPGHideUntil = "";

        public string InstallPrivacyGuardianFreeHideUntil
        {
            get { return m_installPGFreeHideUntil; }
            set
            {
                m_installPGFreeHideUntil = value;
                RaisePropertyChanged(() => InstallPrivacyGuardianFreeHideUntil);
            }
        }
        private string m_installPGFreeHideUntil = "";

        public string InstallMKHideUntil
        {
            get { return m_installMKHideUntil; }
            set
            {
                m_installMKHideUntil = value;
                RaisePropertyChanged(() => InstallMKHideUntil);
            }
        }
        private string m_installMKHideUntil = "";

        public string InstallMKFreeHideUntil
        {
            get { return m_installMKFreeHideUntil; }
            set
            {
                m_installMKFreeHideUntil = value;
                RaisePropertyChanged(() => InstallMKFreeHideUntil);
            }

        }
        private string m_installMKFreeHideUntil = "";

        #region IsRegistryCleanup

        /// <summary>
        /// Copied from EntitlementController.IsRegistryCleanup on each load; the setter writes
        /// nothing back.
        /// </summary>
        public bool IsRegistryCleanup
        {
            get
            {
                return m_IsRegistryCleanup;
            }
            set
            {
                m_IsRegistryCleanup = value;
                RaisePropertyChanged(() => IsRegistryCleanup);
            }
        }
        /// <summary>
        /// True until the first load replaces it.
        /// </summary>
        private bool m_IsRegistryCleanup = true;
        #endregion
    }
}
