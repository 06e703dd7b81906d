/*
 * Holds the bindable view state of the overview dashboard: tool result objects, health-state
 * flags, visibility and prompt flags, trial expiry texts and antivirus conflict details. Most
 * properties wrap a private field with SetProperty, passing the property name as a string so the
 * view bound to that name is notified. A few depart from that pattern. One is persisted in
 * Settings.UserData, one is computed from EntitlementController on each read, one calls
 * ToolSelected as a side effect, and one can be forced to true by a saved tool result.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources;
using talnenia.SDKModels;

using SMCommon;
using System.Net.NetworkInformation;
using Microsoft.Win32.TaskScheduler;
using System.Windows.Controls;

namespace SystemMechanic.Dashboard
{
    public partial class OverviewViewModel : BindableBase
    {
        /// <summary>
        /// The tool-result properties hold whole result objects; replacing the object notifies the
        /// view, but changes made inside an existing object are not announced by these setters.
        /// </summary>
        public InternetCleanerToolResult InternetCleaner
        {
            get { return _internetCleaner; }
            set { SetProperty(ref _internetCleaner, value, "InternetCleaner"); }
        }

        public ToolResultModelBase WindowsCleaner
        {
            get { return _windowsCleaner; }
            set { SetProperty(ref _windowsCleaner, value, "WindowsCleaner"); }
        }
        public StartupOptimizerToolResult StartupOptimizer
        {
            get { return _startupOptimizer; }
            set { SetProperty(ref _startupOptimizer, value, "StartupOptimizer"); }
        }

        public MemoryDefragToolResult MemoryDefrag
        {
            get { return _memoryDefrag; }
            set { SetProperty(ref _memoryDefrag, value, "MemoryDefrag"); }
        }

        public ConnectionRepairToolResult RepairConnection
        {
            get { return _repairConnection; }
            set { SetProperty(ref _repairConnection, value, "RepairConnection"); }
        }

        public bool IsHideDialogVisible
        {
            get { return _isHideDialogVisible; }
            set { SetProperty(ref _isHideDialogVisible, value, "IsHideDialogVisible"); }
        }
        public bool IsHintsVisible
        {
            get { return _isHintsVisible; }
            set { SetProperty(ref _isHintsVisible, value, "IsHintsVisible"); }
        }
        /// <summary>
        /// Good, Low, Fair, Critical and Unknown are separate flags, and each setter changes only
        /// its own field, so code that moves the display to one state must clear the others itself.
        /// </summary>
        public bool IsGoodState
        {
            get { return _isGoodState; }
            set { SetProperty(ref _isGoodState, value, "IsGoodState"); }
        }
        public bool IsLowState
        {
            get { return _isLowState; }
            set { SetProperty(ref _isLowState, value, "IsLowState"); }
        }
        public bool IsFairState
        {
            get { return _isFairState; }
            set { SetProperty(ref _isFairState, value, "IsFairState"); }
        }
        public bool IsCriticalState
        {
            get { return _isCriticalState; }
            set { SetProperty(ref _isCriticalState, value, "IsCriticalState"); }
        }
        public bool IsUnknownState
        {
            get { return _isUnknownState; }
            set { SetProperty(ref _isUnknownState, value, "IsUnknownState"); }
        }
        public bool IsActiveCareEnabled
        {
            get { return _isActiveCareEnabled; }
            set { SetProperty(ref _isActiveCareEnabled, value, "IsActiveCareEnabled"); }
        }

        public bool IsOptiCoreEnabled
        {
            get { return _isOptiCoreEnabled; }
            set { SetProperty(ref _isOptiCoreEnabled, value, "IsOptiCoreEnabled"); }
        }

        public bool IsRAMJetEnabled
        {
            get { return _isRAMJetEnabled; }
            set { SetProperty(ref _isRAMJetEnabled, value, "IsRAMJetEnabled"); }
        }

        public bool IsMKInstalled
        {
            get { return _isMKInstalled; }
            set { SetProperty(ref _isMKInstalled, value, "IsMKInstalled"); }
        }
        /// <summary>
        /// IsMKFreeInstalled reads and writes the _isMKLiteInstalled field, while the notification
        /// is raised under the name "IsMKFreeInstalled", which is the name bindings must use.
        /// </summary>
        public bool IsMKFreeInstalled
        {
            get { return _isMKLiteInstalled; }
            set { SetProperty(ref _isMKLiteInstalled, value, "IsMKFreeInstalled"); }
        }
        public bool IsOverviewVisible
        {
            get { return _isOverviewVisible; }
            set { SetProperty(ref _isOverviewVisible, value, "IsOverviewVisible"); }
        }
        public bool IsProblemsVisible
        {
            get { return _isProblemsVisible; }
            set { SetProperty(ref _isProblemsVisible, value, "IsProblemsVisible"); }
        }
        /// <summary>
        /// PromptRepairWarning and DontPromptAgain are plain flags; storing them here does not
        /// persist them anywhere.
        /// </summary>
        public bool PromptRepairWarning
        {
            get { return _promptRepairWarning; }
            set { SetProperty(ref _promptRepairWarning, value, "PromptRepairWarning"); }
        }
        public bool DontPromptAgain
        {
            get { return _dontPromptAgain; }
            set { SetProperty(ref _dontPromptAgain, value, "DontPromptAgain"); }
        }

        /// <summary>
        /// Replacing the collection raises BrowsersItems; adding or removing items is announced by
        /// ObservableCollection itself, not by this setter.
        /// </summary>
        public ObservableCollection<BrowserItem> BrowsersItems
        {
            get { return _browsersItems; }
            set { base.SetProperty<ObservableCollection<BrowserItem>>(ref _browsersItems, value, "BrowsersItems"); }
        }
        public bool InternetJunkCannotCleanOverlayVisibility
        {
            get { return _internetJunkCannotCleanOverlayVisibility; }
            set { base.SetProperty<bool>(ref _internetJunkCannotCleanOverlayVisibility, value, "InternetJunkCannotCleanOverlayVisibility"); }
        }
        public bool InternetJunkCannotCleanOverlayDontPromptAgainChecked
        {
            // Reloads from Settings.UserData on every read, so the persisted setting is the source
            // of truth and the backing field only mirrors the last value read or written.
            get
            {
                _internetJunkCannotCleanOverlayDontPromptAgainChecked = Settings.UserData.InternetJunkCannotCleanOverlayDontPromptAgain;
                return _internetJunkCannotCleanOverlayDontPromptAgainChecked;
            }
            // Writes both the field and the persisted setting, then raises the notification on
            // every assignment, even when the value is unchanged.
            set
            {
                _internetJunkCannotCleanOverlayDontPromptAgainChecked = value;
                Settings.UserData.InternetJunkCannotCleanOverlayDontPromptAgain = value;
                // The expression form names the property through a lambda, so the notified name
                // stays in step with the property name.
                base.OnPropertyChanged<bool>(() => this.InternetJunkCannotCleanOverlayDontPromptAgainChecked);
            }

        }

        public int RepairToolId
        {
            get { return _repairToolId; }
            set { base.SetProperty<int>(ref _repairToolId, value, "RepairToolId"); }
        }

        public bool DisplayRepairSummary
        {
            get { return _displayRepairSummary; }
            set { base.SetProperty<bool>(ref _displayRepairSummary, value, "DisplayRepairSummary"); }
        }

        public bool IsDecideLaterButtonVisible
        {
            // Computed on each read with no backing field: true in every TrialReminder state
            // except PostTrial. Nothing here raises PropertyChanged for it, so a binding sees a
            // new value only if other code raises that notification or the view re-reads it.
            get
            {
                return (EntitlementController.TrialReminder != TrialReminderState.PostTrial);
            }
        }

        /// <summary>
        /// Red and orange expiry flags are set independently; these setters do not clear one when
        /// the other is set.
        /// </summary>
        public bool RedTrialExpiryInfo
        {
            get { return _redTrialExpiryInfo; }
            set { base.SetProperty<bool>(ref _redTrialExpiryInfo, value, "RedTrialExpiryInfo"); }
        }
        public bool OrangeTrialExpiryInfo
        {
            get { return _orangeTrialExpiryInfo; }
            set { base.SetProperty<bool>(ref _orangeTrialExpiryInfo, value, "OrangeTrialExpiryInfo"); }
        }
        public bool IsDisplaySummaryOption
        {
            get { return _isDisplaySummaryOption; }
            set { base.SetProperty<bool>(ref _isDisplaySummaryOption, value, "IsDisplaySummaryOption"); }
        }
        /// <summary>
        /// ServiceExpiryText and AddTimeText store the strings exactly as given; no formatting
        /// happens here.
        /// </summary>
        public string ServiceExpiryText
        {
            get { return _serviceExpiryText; }
            set { base.SetProperty<string>(ref _serviceExpiryText, value, "ServiceExpiryText"); }
        }
        public string AddTimeText
        {
            get { return _addTimeText; }
            set { base.SetProperty<string>(ref _addTimeText, value, "AddTimeText"); }
        }

        public string ListOfConflictingAVs {
            get { return _listOfConflictingAVs; }
            set { base.SetProperty(ref _listOfConflictingAVs, value, "ListOfConflictingAVs"); }
        }

        public bool AVDefsOutOfDateRepairSelect {
            get { return _avDefsOutOfDateRepairSelect; }
            set { 
                // Stores the selection first, then passes the same value to ToolSelected with a
                // null first argument. The call runs on every assignment, including one that
                // repeats the current value, so ToolSelected always sees the property already
                // holding the new value.
                base.SetProperty<bool>(ref _avDefsOutOfDateRepairSelect, value, "AVDefsOutOfDateRepairSelect");
                ToolSelected(null, value);
            }
        }

        public bool AVDefsUptodate
        {
            get { return _avDefsUptodate; }
            set { base.SetProperty(ref _avDefsUptodate, value, "AVDefsUptodate"); }
        }


        /// <summary>
        /// MultipleAVsFound and OneConflictingAVFound are separate flags; nothing here keeps them
        /// mutually exclusive.
        /// </summary>
        public bool MultipleAVsFound
        {
            get { return _multipleAVsFound; }
            set { base.SetProperty(ref _multipleAVsFound, value, "MultipleAVsFound"); }
        }
        public bool IsFullSMUDProduct
        {
            get { return _isFullSMUDProduct; }
            set { base.SetProperty(ref _isFullSMUDProduct, value, "IsFullSMUDProduct"); }
        }
        public bool OneConflictingAVFound
        {
            get { return _oneConflictingAVFound; }
            set { base.SetProperty(ref _oneConflictingAVFound, value, "OneConflictingAVFound"); }
        }

        public bool IsSystemShieldInstalled
        {
            get { return _isSystemShieldInstalled; }
            set
            {
                // When UseSavedToolResult(540) returns true, the incoming value is replaced by
                // true, so while that holds, assigning false still leaves the property true.
                if (UseSavedToolResult(540))
                {
                    value = true;
                }

                _isSystemShieldInstalled = value;
                // Raised after the field is written and on every assignment, so bindings receive
                // the possibly forced value rather than the one passed in.
                base.OnPropertyChanged<bool>(() => this.IsSystemShieldInstalled);
            }
        }
    }
}
