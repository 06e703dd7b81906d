/*
 * A single shared view model drives the startup-items screen: it analyzes startup items, sorts
 * them, and switches or reverts their state. A load starts from StartupOptimizerSelectedEvent or
 * from the basic and expert buttons, which enter OnViewLoadedEvent with a category id. That method
 * creates a fresh StartupOptimizerTool and runs SetupSpecificToolView on a worker task. The worker
 * analyzes, keeps the first result as a snapshot in settings, sorts by name, and sends
 * SetupCategory to the dispatcher to attach item handlers and display text. Selecting an item runs
 * PerformToolRepairAction in the background, and reverting replays the saved snapshot.
 * _toolCurrentResult, ToolModel, ViewSettings.ItemsModified and _isStartNewScan are shared by
 * these paths, and the last two decide whether leaving the view asks for a reanalysis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using System.Threading;
using System.Linq;
using System.Windows.Threading;
using SMCommon;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Logging;
using talnenia.Resources.Resources;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using System.Threading.Tasks;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// With the Shared creation policy one instance serves every import, so the sort direction, the
    /// view flags and the last result carry over between visits, and the event subscription in the
    /// constructor is made once.
    /// </summary>
    [Export(typeof(StartupOptimizerViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StartupOptimizerViewModel : BindableBase
    {
        /// <summary>
        /// These ids arrive as the payload of StartupOptimizerSelectedEvent or from the view
        /// buttons, and OnViewLoadedEvent copies them into ToolModel.CategoryId. Only id 1 marks a
        /// load as a new scan.
        /// </summary>
        private const int StartupOptimizerCategoryId = 1;
        private const int RepairWizardCategoryId = 2;
        private const int BasicViewCategoryId = 3;
        private const int ExpertViewCategoryId = 4;

		private IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds the latest analysis result. SetupSpecificToolView writes it on a worker thread,
        /// and sorting, repair and the empty check read it. It stays null until an analysis returns
        /// a result.
        /// </summary>
        private StartupOptimizerToolResult _toolCurrentResult;
        /// <summary>
        /// Holds the direction used by the next toggled sort (SortHandler, SortBy). Each toggled
        /// sort flips it, while the fixed Asc/Dsc buttons leave it as it is.
        /// </summary>
        private SortDirection _showXSortDirection = SortDirection.Ascending;
        /// <summary>
        /// Set only when the view is reopened through the expert dialog. OnViewLoadedEvent writes
        /// its negation to ViewSettings.ShowKeepOnButton.
        /// </summary>
        private bool _isCurrentView = false;
        /// <summary>
        /// Set only for loads with StartupOptimizerCategoryId. ExitButtonClicked combines it with
        /// ViewSettings.ItemsModified to decide whether to publish a reanalysis request.
        /// </summary>
        private bool _isStartNewScan = true;

		/// <summary>
		/// Export all the constructors to Prism by marking it with an ImportingConstructor attribute.
		/// </summary>
		/// <param name="eventAggregator"></param>
		[ImportingConstructor]
        public StartupOptimizerViewModel(IEventAggregator eventAggregator)
        {
			// Setup control for data binding
			_eventAggregator = eventAggregator;
			_toolCurrentResult = null;

            // Subscribe clients and Listeners
            _eventAggregator.GetEvent<StartupOptimizerSelectedEvent>().Subscribe(this.OnViewLoadedEvent);

			// Initialize buttons and other controls
			// Make sure the flag is not set before opening new view
			ViewSettings.ItemsModified = false;
			ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
            AscNameButtonCommand = new DelegateCommand(AscNameButtonClicked);
            AscCommunityChoiceButtonCommand = new DelegateCommand(AscCommunityChoiceButtonClicked);
            AscCategoryButtonCommand = new DelegateCommand(AscCategoryButtonClicked);
            AscStatusButtonCommand = new DelegateCommand(AscStatusButtonClicked);
            DscNameButtonCommand = new DelegateCommand(DscNameButtonClicked);
            DscCommunityChoiceButtonCommand = new DelegateCommand(DscCommunityChoiceButtonClicked);
            DscCategoryButtonCommand = new DelegateCommand(DscCategoryButtonClicked);
            DscStatusButtonCommand = new DelegateCommand(DscStatusButtonClicked);
            DelayUnavailableButtonCommand = new DelegateCommand(DelayUnavailableButtonClicked);
            DelayUnavailableDialogOKButtonCommand = new DelegateCommand(DelayUnavailableDialogOKButtonClicked);
            BlockedButtonCommand = new DelegateCommand(BlockedButtonClicked);
            AccessDeniedByWindowsDialogOKButtonCommand = new DelegateCommand(AccessDeniedByWindowsDialogOKButtonClicked);
            SortCommand = new DelegateCommand<string>(SortCommandClick);
            CancelExpertViewDlgButtonCommand = new DelegateCommand(CancelExpertViewDlgButtonClicked);
            OpenExpertViewDlgButtonCommand = new DelegateCommand(OpenExpertViewDlgButtonClicked);
            RestoreOrigSettingsButtonCommand = new DelegateCommand(RestoreOrigSettingsButtonClicked);
            ExpertViewButtonCommand = new DelegateCommand(ExpertViewButtonClicked);
            BasicViewButtonCommand = new DelegateCommand(BasicViewButtonClicked);

            RevertOKCommand = new DelegateCommand(RevertOKClicked);
            RevertCancelCommand = new DelegateCommand(RevertCancelClicked);
        }

        public ICommand ExitButtonCommand { get; set; }
        public ICommand AscNameButtonCommand { get; set; }
        public ICommand AscCommunityChoiceButtonCommand { get; set; }
        public ICommand AscCategoryButtonCommand { get; set; }
        public ICommand AscStatusButtonCommand { get; set; }
        public ICommand DscNameButtonCommand { get; set; }
        public ICommand DscCommunityChoiceButtonCommand { get; set; }
        public ICommand DscCategoryButtonCommand { get; set; }
        public ICommand DscStatusButtonCommand { get; set; }

        public ICommand DelayUnavailableButtonCommand { get; set; }
        public ICommand DelayUnavailableDialogOKButtonCommand { get; set; }
        public ICommand BlockedButtonCommand { get; set; }
        public ICommand AccessDeniedByWindowsDialogOKButtonCommand { get; set; }
        /// <summary>
        /// Receives the column header text. SortHandler maps that text to a sort order by comparing
        /// it with resource strings.
        /// </summary>
        public ICommand SortCommand { get; set; }
        public ICommand CancelExpertViewDlgButtonCommand { get; set; }
        public ICommand OpenExpertViewDlgButtonCommand { get; set; }
        public ICommand RestoreOrigSettingsButtonCommand { get; set; }
        public ICommand ExpertViewButtonCommand { get; set; }
        public ICommand BasicViewButtonCommand { get; set; }
        public ICommand RevertOKCommand { get; set; }
        public ICommand RevertCancelCommand { get; set; }


        private void CancelExpertViewDlgButtonClicked()
        {
            ExpertModeDlgVisible = false;
        }

        /// <summary>
        /// _isCurrentView is set before the reload, so the reload hides the keep-on button. The tab
        /// index is reset while the analysis started by the reload is still running on a worker.
        /// </summary>
        private void OpenExpertViewDlgButtonClicked()
        {
            ExpertModeDlgVisible = false;
            _isCurrentView = true;
            OnViewLoadedEvent(ExpertViewCategoryId);
            SelectedTabIndex = 0;
        }

        private void ExpertViewButtonClicked()
        {
            ExpertModeDlgVisible = true;
        }

        /// <summary>
        /// Clears _isCurrentView so that the reload shows the keep-on button again.
        /// </summary>
        private void BasicViewButtonClicked()
        {
            _isCurrentView = false;
            OnViewLoadedEvent(BasicViewCategoryId);
            SelectedTabIndex = 0;
        }

        private void RestoreOrigSettingsButtonClicked()
        {
            RevertDlgVisible = true;
        }

        private void RevertCancelClicked()
        {
            RevertDlgVisible = false;
        }

        /// <summary>
        /// Deletes every saved keep-on entry, then parses the snapshot stored by the first analysis
        /// back into a result. It marks every item of every tool as selected, applies
        /// RevertStartupItems on the calling thread, and finally starts a new background analysis
        /// so the list shows the restored state. If no snapshot exists, nothing is reverted and
        /// only an info message is logged.
        /// </summary>
        public void RevertOKClicked()
        {
            RevertDlgVisible = false;
            // Removes each keep-on row from the user database by its name.
            Array.ForEach(UserDBController.Instance.UserData.StartupOptimizerKeepOnTable, keepOn => UserDBController.Instance.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, keepOn.Name));
            try
            {
                string store = Settings.ToolData.SOSnapshot;
                if (!string.IsNullOrEmpty(store))
                {
                    var result = (talnenia.SDKModels.StartupOptimizerToolResult)talnenia.SDKModels.SDKModel.ConvertToToolResult(ToolModel.ToolID, store);
                    // Items are marked selected only when the parsed result has at least one tool
                    // and at least one category. Otherwise the result goes to RevertStartupItems
                    // as parsed.
                    if (result != null && result.Tools?.Count > 0 && result?.Categories?.Count > 0)
                    {
                        foreach (var tool in result.Tools)
                        {
                            foreach (var item in tool.Items)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                    Array.ForEach(UserDBController.Instance.UserData.StartupOptimizerKeepOnTable, keepOn => UserDBController.Instance.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, keepOn.Name));
                    // The progress grid is shown only while the synchronous revert runs.
                    // StartToolActionThread then shows it again for the reanalysis.
                    Grid_AnalysisInProgressVisibility = true;
                    ToolModel.RevertStartupItems(result);
                    Grid_AnalysisInProgressVisibility = false;
                    StartToolActionThread();
                    SelectedTabIndex = 0;
                }
                else
                {
                    // This branch runs when SetupSpecificToolView has never stored a snapshot,
                    // which happens only after an analysis that returned a result.
                    Logging.Log(CommonUtil.GetCurrentMethodName() + "Failed to save Startup Optimizer settings.", Category.Info, Priority.None);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void DelayUnavailableButtonClicked()
        {
            DelayUnavailableDialogVisibility = true;
        }

        private void DelayUnavailableDialogOKButtonClicked()
        {
            DelayUnavailableDialogVisibility = false;
        }

        private void AccessDeniedByWindowsDialogOKButtonClicked()
        {
            AccessDeniedByWindowsDialogVisibility = false;
        }

        private void BlockedButtonClicked()
        {
            AccessDeniedByWindowsDialogVisibility = true;
        }

        /// <summary>
        /// A reanalysis of this tool is published only when the view was loaded as a new scan
        /// (category 1) and an item was changed. StartToolRepairThread is where ItemsModified gets
        /// set. Either way the flag for the expert dialog is cleared and the previous view is
        /// shown.
        /// </summary>
        private void ExitButtonClicked()
        {
            if (_isStartNewScan && ViewSettings.ItemsModified)
            {
                _eventAggregator.GetEvent<ReanalyzeSelectedToolEvent>().Publish((Int32)this.ToolId);
            }
            _isCurrentView = false;
            AppContext.DisplayPreviousView();
        }

        private void SortCommandClick(String columnName)
        {
            this.SortHandler(columnName);
        }

        /// <summary>
        /// Maps the header text to a sort order by comparing it with localized resources, and any
        /// other non-empty text sorts by name. It sorts with the current direction, flips the
        /// direction, and returns the direction for the next click, not the one just used. For
        /// example, a first click on Status sorts ascending and returns Descending, and a second
        /// click sorts descending and returns Ascending. Null or empty text sorts nothing, leaves
        /// the direction unchanged and returns Ascending.
        /// </summary>
        public SortDirection SortHandler(string sortBy)
        {
            var order = StartupOptimizerToolResult.SortOrder.Name;

            if (!string.IsNullOrEmpty(sortBy))
            {
                if (sortBy.Equals(Resources.Community_Choice))
                {
                    order = StartupOptimizerToolResult.SortOrder.Community_Choice;
                }
                else if (sortBy.Equals(Resources.Importance))
                {
                    order = StartupOptimizerToolResult.SortOrder.Importance;
                }
                else if (sortBy.Equals(Resources.Status))
                {
                    order = StartupOptimizerToolResult.SortOrder.Status;
                }
                else
                {
                    order = StartupOptimizerToolResult.SortOrder.Name;
                }
                SortDataView(order, this._showXSortDirection);

                //switch direction for next time 
                if (this._showXSortDirection == SortDirection.Ascending)
                {
                    this._showXSortDirection = SortDirection.Descending;
                }
                else
                {
                    this._showXSortDirection = SortDirection.Ascending;
                }
                return this._showXSortDirection;
            }
            return SortDirection.Ascending;
        }

        
        /// <summary>
        /// Uses the same toggle as SortHandler but takes the order directly and returns nothing.
        /// </summary>
        public void SortBy(StartupOptimizerToolResult.SortOrder order)
        {
            SortDataView(order, this._showXSortDirection);

            if (this._showXSortDirection == SortDirection.Ascending)
                this._showXSortDirection = SortDirection.Descending;
            else
                this._showXSortDirection = SortDirection.Ascending;
        }

        /// <summary>
        /// The fixed-direction buttons do not touch _showXSortDirection, so the next header click
        /// continues from its own state. The Category buttons sort by Importance.
        /// </summary>
        private void AscNameButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Ascending);
        }

        private void AscCommunityChoiceButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Community_Choice, SortDirection.Ascending);
        }

        private void AscCategoryButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Importance, SortDirection.Ascending);
        }

        private void AscStatusButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Status, SortDirection.Ascending);
        }


        private void DscNameButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Descending);
        }

        private void DscCommunityChoiceButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Community_Choice, SortDirection.Descending);
        }

        private void DscCategoryButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Importance, SortDirection.Descending);
        }

        private void DscStatusButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Status, SortDirection.Descending);
        }

        /// <summary>
        /// The payload is unboxed as int, and any other type throws an exception that is caught and
        /// logged. The method drops the previous model and result, creates a new tool for the
        /// category, and starts the analysis without waiting for it. The view flags below are
        /// therefore set while the analysis is still running.
        /// </summary>
        private void OnViewLoadedEvent(Object categoryId)
        {
            try
            {
                int activeTab = (int)categoryId;
                // Cleanup old information before processing new one
                ToolModel = null;
                ToolResultModel = null;

                ToolId = ToolEnum.StartupOptimizer;
                ToolModel = new StartupOptimizerTool(ToolId.ToString());
                ViewSettings.ShowKeepOnButton = !_isCurrentView;
                ViewSettings.ItemsModified = false;
                _isStartNewScan = false;

                // Categories 2, 3 and 4 all leave _isStartNewScan false, so leaving those views
                // never requests a reanalysis.
                if (activeTab == StartupOptimizerCategoryId)
                    _isStartNewScan = true;

                ToolModel.CategoryId = activeTab;

                // Start Thread that will setup and start the tool
                StartToolActionThread();

                // The flags map as follows: categories 1 and 2 clear both, 3 sets IsExpertView,
                // and 4 sets IsBasicView.
                if (activeTab == StartupOptimizerCategoryId || activeTab == RepairWizardCategoryId)
                {
                    IsExpertView = false;
                    IsBasicView = false;
                }

                if (activeTab == BasicViewCategoryId)
                {
                    IsExpertView = true;
                    IsBasicView = false;
                }

                if (activeTab == ExpertViewCategoryId)
                {
                    IsExpertView = false;
                    IsBasicView = true;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Because the method is async void, the caller resumes at the first await without waiting
        /// for SetupSpecificToolView. An exception from the task is rethrown at the await and
        /// logged here.
        /// </summary>
        private async void StartToolActionThread()
        {
            try
            {
                await Task.Run(() =>
                {
                    SetupSpecificToolView();
                });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// ItemsModified is set before the change begins, so leaving the view can request a
        /// reanalysis even if the repair then fails.
        /// </summary>
        private async void StartToolRepairThread(bool? enabled)
        {
            try
            {
                ViewSettings.ItemsModified = true;

                await Task.Run(() =>
                {
                    PerformToolRepairAction(enabled);
                });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The result has three states: null when there is no result or no category, false when any
        /// item of the first category is enabled, and true otherwise. A first category with no
        /// items also gives true.
        /// </summary>
        private bool? IsPotentiallyUnwantedEmpty()
        {
            if (_toolCurrentResult == null || _toolCurrentResult.Categories.Count == 0)
            {
                return null;
            }

            foreach (StartupItemBase item in _toolCurrentResult.Categories[0].Items)
            {
                if (item.Enabled == true)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the whole current result and the clicked item's current Enabled value to
        /// EnableStartupItems, then clears the result's IsSelected flag. HomePageToolRepairedEvent
        /// is published with its fixed payload only when the first category is left without an
        /// enabled item.
        /// </summary>
        public void PerformToolRepairAction(bool? enabled)
        {
            try
            {
                //make changes on system
                var tool = ToolModel;

                var repaired = (StartupOptimizerToolResult)tool.EnableStartupItems(_toolCurrentResult, enabled, true);
                _toolCurrentResult.IsSelected = false;

                var potentiallyUnwantedIsEmpty = IsPotentiallyUnwantedEmpty();
                if (potentiallyUnwantedIsEmpty == true)
                    _eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish(8050);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Does nothing when no tab is selected (-1) or there is no result or category. Otherwise
        /// it sorts AllItems and the items of the selected category, then assigns the result to
        /// ToolResultModel for the bindings. An index past the category list throws and is logged,
        /// and IsBusy is still cleared because it follows the catch.
        /// </summary>
        private void SortDataView(StartupOptimizerToolResult.SortOrder order, SortDirection direction)
        {
            if (SelectedTabIndex == -1)
                return;
            if (_toolCurrentResult == null || _toolCurrentResult.Categories.Count == 0)
                return;
           
            IsBusy = true;

            try
            {               
                _toolCurrentResult.AllItems.Items = _toolCurrentResult.SortBy(this._toolCurrentResult.AllItems.Items, order, direction);
                _toolCurrentResult.Categories[SelectedTabIndex].Items =         
                    _toolCurrentResult.SortBy(this._toolCurrentResult.Categories[SelectedTabIndex].Items, order, direction);
                ToolResultModel = _toolCurrentResult;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }

            IsBusy = false;           
        }

        /// <summary>
        /// Runs on a worker task. The snapshot is written only while none is stored, so it keeps
        /// the state from the first analysis, and RevertOKClicked restores that state. The progress
        /// grid is hidden before the null check, so an empty analysis still hides it.
        /// </summary>
        private void SetupSpecificToolView()
        {
            try
            {
                Grid_AnalysisInProgressVisibility = true;

                _toolCurrentResult = (StartupOptimizerToolResult)ToolModel.Analyze(false);
                string store = Settings.ToolData.SOSnapshot;
                if (string.IsNullOrEmpty(store) && _toolCurrentResult != null)
                {
                    Settings.ToolData.SOSnapshot = _toolCurrentResult.ToString();
                }

                // SortDataView returns at once when the analysis gave no result.
                SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Ascending);
                Grid_AnalysisInProgressVisibility = false;
                
                if (_toolCurrentResult == null)
                    return;

                ToolResultModel = _toolCurrentResult;

                // add SelectionContainer categories if needed
                if ((ToolResultModel.Categories.Count < 2) && (ToolModel.CategoryId == BasicViewCategoryId))
                {
                    // This is the result's own list, so the Add calls below change it in place.
                    // The assignment afterwards matters only when a new list was built.
                    List<TCategory> collection = ToolResultModel.Categories;

                    if (ToolResultModel.Categories.Count == 0)
                    {
                        collection = new List<TCategory>();

                        TCategory noneCategoryInvaliedOrSafe = new TCategory(TUDCategory.Invalid);
                        noneCategoryInvaliedOrSafe.IsNoItemAvailable = true;
                        TCategory noneCategoryInvaliedOrDanger = new TCategory(TUDCategory.UserChoiceUnknown);
                        noneCategoryInvaliedOrDanger.IsNoItemAvailable = true;

                        collection.Add(noneCategoryInvaliedOrSafe);
                        collection.Add(noneCategoryInvaliedOrDanger);
                    }
                    else if (ToolResultModel.Categories.Where(c => c.Category == TUDCategory.UserChoiceUnknown).FirstOrDefault() == null)
                    {
                        TCategory noneCategory = new TCategory(TUDCategory.UserChoiceUnknown);
                        noneCategory.IsNoItemAvailable = true;

                        collection.Add(noneCategory);
                    }
                    else
                    {
                        TCategory noneCategory = new TCategory(TUDCategory.Invalid);
                        noneCategory.IsNoItemAvailable = true;

                        collection.Add(noneCategory);
                    }

                    ToolResultModel.Categories = collection;
                }


                if ((ToolResultModel?.Tools?.Count > 0) && (ToolResultModel?.Categories?.Count > 0))
                {
                    // SetupCategory changes bound item properties, so it is queued to the UI
                    // dispatcher at Background priority. BeginInvoke does not wait, so
                    // SelectedTabItem is set before SetupCategory runs.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        new Action(() => this.SetupCategory()));
                    SelectedTabItem = ToolResultModel.Categories.First();
                }
            }
            catch (Exception ex)
            {
                Grid_AnalysisInProgressVisibility = false;
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// For each item it attaches ToolSelected, sets Status to ON or OFF, and sets the impact
        /// text and progress flag from ImpactScore for enabled items or the no-impact text for
        /// disabled ones. It then labels each category. A category with null Items ends the loop
        /// and leaves later categories untouched, and any exception is silently dropped.
        /// </summary>
        private void SetupCategory()
        {
            if (ToolResultModel == null || ToolResultModel.Categories == null)
                return;
            try
            {
                List<TCategory> collection = ToolResultModel.Categories;
                foreach (var category in ToolResultModel.Categories)
                {
                    if (category.Items == null)
                    {
                        return;
                    }

                    foreach (StartupItemBase problemItem in category.Items)
                    {
                        // add event handlers
                        if (problemItem.OnItemSelection == null)
                        {
                            problemItem.OnItemSelection += this.ToolSelected;
                        }

                        if (problemItem.Enabled == true)
                        {
                            problemItem.ShowImpactProgress = true;
                            if (problemItem.ImpactScore.HasValue)
                            {
                                problemItem.NotApplicableOrNoData = string.Empty;
                                // Scores map in pairs: 0–1 gives very high, 2–3 high, 4–5 medium,
                                // 6–7 low, 8 very low, and 9 not applicable with the progress
                                // hidden. For example, a score of 5 gives ImpactMedium. Any other
                                // value keeps the earlier description and leaves
                                // NotApplicableOrNoData empty.
                                switch (problemItem.ImpactScore.Value)
                                {
                                    case 0:
                                    case 1:
                                        problemItem.ImpactDescription = Resources.ImpactVeryHigh;
                                        break;
                                    case 2:
                                    case 3:
                                        problemItem.ImpactDescription = Resources.ImpactHigh;
                                        break;
                                    case 4:
                                    case 5:
                                        problemItem.ImpactDescription = Resources.ImpactMedium;
                                        break;
                                    case 6:
                                    case 7:
                                        problemItem.ImpactDescription = Resources.ImpactLow;
                                        break;
                                    case 8:
                                        problemItem.ImpactDescription = Resources.ImpactVeryLow;
                                        break;
                                    case 9:
                                        problemItem.NotApplicableOrNoData = Resources.ImpactNotApplicable;
                                        problemItem.ImpactDescription = string.Empty;
                                        problemItem.ShowImpactProgress = false;
                                        break;
                                }
                            }
                            problemItem.Status = Resources.Capital_ON;

                        }
                        else
                        {
                            problemItem.NotApplicableOrNoData = Resources.ImpactNoImpactDisabled;
                            problemItem.ImpactDescription = string.Empty;
                            problemItem.ShowImpactProgress = false;
                            problemItem.Status = Resources.Capital_OFF;
                        }
                    }

                    // Invalid shares its label with UnnecessaryDangerous, and Unbootable shares
                    // its label with SafeToRemove. Any other category keeps its DisplayName.
                    switch (category.Category)
                    {
                        case TUDCategory.UnnecessaryDangerous:
                        case TUDCategory.Invalid:
                            category.DisplayName = Resources.Cat_UnnecessaryDangerous;
                            break;
                        case TUDCategory.UserChoiceUnknown:
                            category.DisplayName = Resources.Cat_UserChoiceUnknow;
                            break;
                        case TUDCategory.SafeToRemove:
                        case TUDCategory.Unbootable:
                            category.DisplayName = Resources.Expert_view_all_items;
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Acts only when the item reports IsSelected as true, and the isSelected argument is not
        /// read. The item's current Enabled value goes to the background repair.
        /// </summary>
        private void ToolSelected(object selectedItem, bool isSelected)
        {
            if (selectedItem is BaseProblemItem)
            {
                var problemItem = (StartupItemBase)selectedItem;

                if (problemItem.IsSelected == false)
                    return;

                StartToolRepairThread(problemItem.Enabled);
            }
        }

        /// <summary>
        /// Set to StartupOptimizer on every load. Its integer value is the payload of the
        /// reanalysis event sent on exit.
        /// </summary>
        private ToolEnum _toolId;
        public ToolEnum ToolId
        {
            get { return _toolId; }
            set { SetProperty(ref _toolId, value, "ToolId"); }
        }

        private string _txtHeaderToolName;
        public string TxtHeaderToolName
        {
            get { return _txtHeaderToolName; }
            set { SetProperty(ref _txtHeaderToolName, value, "TxtHeaderToolName"); }
        }

        private string _txtHeaderToolDescription;
        public string TxtHeaderToolDescription
        {
            get { return _txtHeaderToolDescription; }
            set { SetProperty(ref _txtHeaderToolDescription, value, "TxtHeaderToolDescription"); }
        }

        /// <summary>
        /// Written from the UI thread during a revert and from the worker thread during an
        /// analysis.
        /// </summary>
        private bool _isInProgressGridVisible;
        public bool Grid_AnalysisInProgressVisibility
        {
            get { return _isInProgressGridVisible; }
            set { SetProperty(ref _isInProgressGridVisible, value, "Grid_AnalysisInProgressVisibility"); }
        }

        private bool _isDelayUnavailableDialogVisible;
        public bool DelayUnavailableDialogVisibility
        {
            get { return _isDelayUnavailableDialogVisible; }
            set { SetProperty(ref _isDelayUnavailableDialogVisible, value, "DelayUnavailableDialogVisibility"); }
        }

        private bool _isAccessDeniedByWindowsDialogVisibile;
        public bool AccessDeniedByWindowsDialogVisibility
        {
            get { return _isAccessDeniedByWindowsDialogVisibile; }
            set { SetProperty(ref _isAccessDeniedByWindowsDialogVisibile, value, "AccessDeniedByWindowsDialogVisibility"); }
        }

        /// <summary>
        /// Replaced on every load, and revert and repair use whichever instance is current when
        /// they run.
        /// </summary>
        private StartupOptimizerTool _toolModel;
        public StartupOptimizerTool ToolModel
        {
            get { return _toolModel; }
            set { SetProperty(ref _toolModel, value, "ToolModel"); }
        }

        /// <summary>
        /// After an analysis this is the same instance as _toolCurrentResult, so padding and
        /// sorting change both.
        /// </summary>
        private StartupOptimizerToolResult _toolResultModel;
        public StartupOptimizerToolResult ToolResultModel
        {
            get { return _toolResultModel; }
            set { SetProperty(ref _toolResultModel, value, "ToolResultModel"); }
        }

        private bool _expertModeDlgVisible;
        public bool ExpertModeDlgVisible
        {
            get { return _expertModeDlgVisible; }
            set { SetProperty(ref _expertModeDlgVisible, value, "ExpertModeDlgVisible"); }
        }

        /// <summary>
        /// Indexes ToolResultModel.Categories in SortDataView, and -1 turns sorting off.
        /// </summary>
        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { SetProperty(ref _selectedTabIndex, value, "SelectedTabIndex"); }
        }

        /// <summary>
        /// Set to the first category after each analysis that has tools and categories.
        /// </summary>
        private TCategory _selectedTabItem;
        public TCategory SelectedTabItem
        {
            get { return _selectedTabItem; }
            set { SetProperty(ref _selectedTabItem, value, "SelectedTabItem"); }
        }

        private bool _revertDlgVisible;
        public bool RevertDlgVisible
        {
            get { return _revertDlgVisible; }
            set { SetProperty(ref _revertDlgVisible, value, "RevertDlgVisible"); }
        }

        /// <summary>
        /// True only while SortDataView is sorting.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value, "IsBusy"); }
        }

        private bool _isExpertView;
        public bool IsExpertView
        {
            get { return _isExpertView; }
            set { SetProperty(ref _isExpertView, value, "IsExpertView"); }
        }

        private bool _isBasicView;
        public bool IsBasicView
        {
            get { return _isBasicView; }
            set { SetProperty(ref _isBasicView, value, "IsBasicView"); } 
        }
    }
}
