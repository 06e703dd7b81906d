/*
 * Drives a single-window wizard where the user picks a tool's items (or the items of each sub-tool
 * of the accessory suite), analyzes them, reviews the findings, excludes or repairs them, and sees
 * the outcome. Prism events raised elsewhere choose the tool through Init, and commands bound to
 * the view move between screens whose flags the Set...State helpers switch together. Analysis and
 * repair run on the thread pool, and their result flows through ShowResultPage, which fills the
 * tabs and the summary text. ShowResultPage then picks the result screen or the repair-done screen
 * from isPreAnalyze. InternalResult carries the last analysis (or a stored analysis read in Init)
 * into the next repair, so one of them must exist before a repair runs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Controller;
using System.Threading.Tasks;
using talnenia.Resources.Resources;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// MEF shares one instance for all imports and exports it both as this view model and as a
    /// Prism module, so the object that receives Initialize is the same one that serves the wizard
    /// view.
    /// </summary>
    [Export(typeof(WizardParentViewModel))]
    [Export(typeof(IModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WizardParentViewModel : SMCommon.BindableBase, IModule
    {
        /// <summary>
        /// Export name of the wizard's view
        /// </summary>
        public const string WizardParentViewName = "WizardParentControl";

        /// <summary>
        /// Event aggregator 
        /// </summary>
        IEventAggregator eventAggregator;

        /// <summary>
        /// logger
        /// </summary>
        ILoggerFacade loggerFacade;

        /// <summary>
        /// True when user selects tools and clicks "Analyze..." button.
        /// True when user clicks on Start Over.
        /// False when an analyze is completed and user selects some tools and clicks Repair.
        /// </summary>
        bool isPreAnalyze;

        /// <summary>
        /// Contains pre-clean result, used to clean.
        /// </summary>
        ToolResultModelBase InternalResult;

        /// <summary>
        /// Contains the last repair result
        /// </summary>
        ToolResultModelBase RepairResult;

        /// <summary>
        /// Exit button command
        /// </summary>
        public ICommand ExitButtonCommand { get; set; }

        /// <summary>
        /// Clean selected button command
        /// </summary>
        public ICommand CleanSelectedCommand { get; set; }

        /// <summary>
        /// Clean All button command
        /// </summary>
        public ICommand CleanAllCommand { get; set; }

        /// <summary>
        /// Start over button command
        /// </summary>
        public ICommand StartOverCommand { get; set; }

        /// <summary>
        /// Options Button command
        /// </summary>
        public ICommand OptionsButtonCommand { get; set; }

        /// <summary>
        /// Exclude Items command 
        /// </summary>
        public ICommand ExcludeItemCommand { get; set; }

        /// <summary>
        /// Close the Internet Junk Cannot Clean Overlay visibility
        /// </summary>
        public ICommand InternetJunkCannotCleanOverlayOKButtonCommand { get; set; }

        /// <summary>
        /// NetBooster: restore the network settings NetBooster changed
        /// </summary>
        public ICommand NetBoosterRestoreCommand { get; set; }

        /// <summary>
        /// Id of the tool for which we are displaying wizard
        /// </summary>
        private ToolEnum _ToolId;
        public ToolEnum ToolId
        {
            get { return _ToolId; }
            set
            {
                SetProperty(ref _ToolId, value, "ToolId");
            }
        }

        /// <summary>
        /// Internet Junk Cannot Clean Overlay Visibility
        /// Is Overlay visibile or not depending on this flag
        /// </summary>
        private bool internetJunkCannotCleanOverlayVisibility;
        /// <summary>
        /// Set true by ProcessInternetJunkCannotCleanDialog and set back to false by the overlay's
        /// OK command; AnalyzeClick keeps waiting while it is true.
        /// </summary>
        public bool InternetJunkCannotCleanOverlayVisibility
        {
            get { return internetJunkCannotCleanOverlayVisibility; }
            set
            {
                SetProperty(ref internetJunkCannotCleanOverlayVisibility, value, "InternetJunkCannotCleanOverlayVisibility");
            }
        }

        /// <summary>
        /// Which browsers are running.
        /// </summary>
        private ObservableCollection<BrowserItem> _BrowsersItems;
        /// <summary>
        /// After its first creation, the same collection is cleared and refilled on each browser
        /// check, so the view keeps observing one instance.
        /// </summary>
        public ObservableCollection<BrowserItem> BrowsersItems
        {
            get { return _BrowsersItems; }
            set
            {
                SetProperty(ref _BrowsersItems, value, "BrowsersItems");
            }
        }

        /// <summary>
        /// Internet Junk Cannot Clean Overlay Dont Prompt Again
        /// </summary>
        private bool internetJunkCannotCleanOverlayDontPromptAgainChecked;
        public bool InternetJunkCannotCleanOverlayDontPromptAgainChecked
        {
            get
            {
                // The getter reloads the saved user setting on every read, so the field only
                // mirrors Settings.UserData; the setter writes the new value straight back to the
                // settings.
                internetJunkCannotCleanOverlayDontPromptAgainChecked = Settings.UserData.InternetJunkCannotCleanOverlayDontPromptAgain;
                return internetJunkCannotCleanOverlayDontPromptAgainChecked;
            }
            set
            {
                internetJunkCannotCleanOverlayDontPromptAgainChecked = value;

                Settings.UserData.InternetJunkCannotCleanOverlayDontPromptAgain = value;

                OnPropertyChanged(() => InternetJunkCannotCleanOverlayDontPromptAgainChecked);
            }
        }

        /// <summary>
        /// At Results Page, We are showing tools and items
        /// </summary>
        private ObservableCollection<ToolResultModelBase> _ResultTabList = new ObservableCollection<ToolResultModelBase>();
        /// <summary>
        /// Holds one tab per sub-tool result for the accessory suite, or the single tool result
        /// otherwise. ShowResultPage sometimes clears it and sometimes replaces the whole
        /// collection, so the setter must raise the change.
        /// </summary>
        public ObservableCollection<ToolResultModelBase> ResultTabList
        {
            get { return _ResultTabList; }
            set
            {
                SetProperty(ref _ResultTabList, value, "ResultTabList");
            }
        }

        /// <summary>
        /// For PreAnalyze Screen
        /// </summary>
        private ObservableCollection<ToolModelBase> _ToolTabList = new ObservableCollection<ToolModelBase>();
        /// <summary>
        /// Filled by ShowPreAnalyze: one tab per sub-tool for the suite, otherwise the tool itself.
        /// </summary>
        public ObservableCollection<ToolModelBase> ToolTabList
        {
            get { return _ToolTabList; }
            set
            {
                SetProperty(ref _ToolTabList, value, "ToolTabList");
            }
        }

        /// <summary>
        /// For progress 
        /// </summary>
        private ObservableCollection<ToolModelBase> _ProgressTabList = new ObservableCollection<ToolModelBase>();
        /// <summary>
        /// Filled by SetActionProgress with the tools that will show progress during the next
        /// analysis or repair.
        /// </summary>
        public ObservableCollection<ToolModelBase> ProgressTabList
        {
            get { return _ProgressTabList; }
            set
            {
                SetProperty(ref _ProgressTabList, value, "ProgressTabList");
            }
        }

        /// <summary>
        /// internal result for each tool
        /// </summary>
        ToolResultModelBase _ToolResultModel;
        /// <summary>
        /// Last result shown on the result page; ExcludeItemClick and SyncToolSelection read it
        /// after an analysis.
        /// </summary>
        public ToolResultModelBase ToolResultModel
        {
            get { return _ToolResultModel; }
            set
            {
                SetProperty(ref _ToolResultModel, value, "ToolResultModel");
            }
        }

        /// <summary>
        /// Content of tool results
        /// </summary>
        private string _ResultsOutputText = string.Empty;
        public string ResultsOutputText
        {
            get { return _ResultsOutputText; }
            set
            {
                SetProperty(ref _ResultsOutputText, value, "ResultsOutputText");
            }
        }

        /// <summary>
        /// Is tool Analyzing (running)
        /// </summary>
        private bool _IsAnalyzing;
        /// <summary>
        /// True while the tool-selection screen is shown (set by SetAnalyzeState from
        /// ShowPreAnalyze); the running analysis itself is shown through IsProgressState.
        /// </summary>
        public bool IsAnalyzeState
        {
            get { return _IsAnalyzing; }
            set
            {
                SetProperty(ref _IsAnalyzing, value, "IsAnalyzeState");
            }
        }

        /// <summary>
        /// Is clean/repair running
        /// </summary>
        private bool _IsCleaning;
        /// <summary>
        /// True during both analysis progress and repair progress; ProgressActionText tells the two
        /// apart.
        /// </summary>
        public bool IsProgressState
        {
            get { return _IsCleaning; }
            set
            {
                SetProperty(ref _IsCleaning, value, "IsProgressState");
            }
        }

        /// <summary>
        /// Show tool result view with list of other tools running in view
        /// </summary>
        private bool _IsResult;
        /// <summary>
        /// True on the result screen after an analysis and also after a repair; IsCleanCompleted
        /// tells the two apart.
        /// </summary>
        public bool IsResultState
        {
            get { return _IsResult; }
            set
            {
                SetProperty(ref _IsResult, value, "IsResultState");
            }
        }


        /// <summary>
        /// Select all items for clean is visible
        /// </summary>
        private bool _IsCleanAll;
        /// <summary>
        /// Only SetResultState assigns this, and it sets it to true.
        /// </summary>
        public bool IsCleanAll
        {
            get { return _IsCleanAll; }
            set
            {
                SetProperty(ref _IsCleanAll, value, "IsCleanAll");
            }
        }

        /// <summary>
        /// Base Tool Model
        /// </summary>
        private ToolModelBase _ToolModel;
        public ToolModelBase ToolModel
        {
            get { return _ToolModel; }
            set => SetProperty(ref _ToolModel, value, "ToolModel");
        }

        /// <summary>
        /// Tool Repair done
        /// </summary>
        private bool _IsCleanCompleted;
        /// <summary>
        /// True only in the repair-done screen set by SetCleanCompletedState.
        /// </summary>
        public bool IsCleanCompleted
        {
            get { return _IsCleanCompleted; }
            set
            {
                SetProperty(ref _IsCleanCompleted, value, "IsCleanCompleted");
            }
        }

        /// <summary>
        /// Has the user started the repair or analysis process
        /// </summary>
        private bool _IsPreClean;
        /// <summary>
        /// Among the state helpers, only SetResultState sets this to true.
        /// </summary>
        public bool IsPreClean
        {
            get { return _IsPreClean; }
            set
            {
                SetProperty(ref _IsPreClean, value, "IsPreClean");
            }
        }

        /// <summary>
        /// Is loading Overlay
        /// </summary>
        private bool _IsLoadingOverlayVisible;
        public bool IsLoadingOverlay
        {
            get { return _IsLoadingOverlayVisible; }
            set
            {
                SetProperty(ref _IsLoadingOverlayVisible, value, "IsLoadingOverlay");
            }
        }

        /// <summary>
        /// Progress action word 
        /// </summary>
        private string _ProgressActionText;
        public string ProgressActionText
        {
            get { return _ProgressActionText; }
            set
            {
                SetProperty(ref _ProgressActionText, value, "ProgressActionText");
            }
        }

        /// <summary>
        /// Current selected item (Tool Result)
        /// </summary>
        private ToolResultModelBase _SelectedTabItem;
        /// <summary>
        /// ExcludeItemClick reads this as the default tool and as the result tree to remove an item
        /// from; this class reads it but never assigns it.
        /// </summary>
        public ToolResultModelBase SelectedTabItem
        {
            get { return _SelectedTabItem; }
            set
            {
                SetProperty(ref _SelectedTabItem, value, "SelectedTabItem");
            }
        }

        /// <summary>
        /// SelectedTabIndex for PreAnalyze and Result Page Views
        /// </summary>
        int selectedTabIndex = 0;
        /// <summary>
        /// Shared by the selection, progress and result tabs; SetActionProgress points it at the
        /// first tool that shows progress.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                SetProperty(ref selectedTabIndex, value, "SelectedTabIndex");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public WizardParentViewModel(IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            this.eventAggregator = null;
            this.isPreAnalyze = true;
            internetJunkCannotCleanOverlayVisibility = false;
            internetJunkCannotCleanOverlayDontPromptAgainChecked = false;

            this.eventAggregator = eventAggregator;
            loggerFacade = logger;

            // A null aggregator leaves out the app-close and options-closed subscriptions;
            // OptionsButtonClicked and SetCleanCompletedState need a non-null aggregator.
            if (eventAggregator != null)
            {
#pragma warning disable S922 // Module should subscribe prism events in Initialize method
                // Closing the app cancels any running tool through CancelClickEvent, which waits
                // for it to stop.
                eventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);
#pragma warning restore S922 // Module should subscribe prism events in Initialize method
#pragma warning disable S922 // Module should subscribe prism events in Initialize method
                eventAggregator.GetEvent<OptionsClosedEvent>().Subscribe(OnOptionsCloseEvent);
#pragma warning restore S922 // Module should subscribe prism events in Initialize method
            }
            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            AnalyzeCommand = new DelegateCommand(AnalyzeClick);
            CleanSelectedCommand = new DelegateCommand(CleanupClick);
            // Clean All and Clean Selected run the same handler; what gets repaired follows the
            // selection state in the tool and result models.
            CleanAllCommand = new DelegateCommand(CleanupClick);
            StartOverCommand = new DelegateCommand(StartOverClick);
            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);
            // The row to exclude arrives as the command parameter and is expected to be a
            // ListViewItem.
            ExcludeItemCommand = new DelegateCommand<object>(ExcludeItemClick);
            InternetJunkCannotCleanOverlayOKButtonCommand = new DelegateCommand(InternetJunkCannotCleanOverlayOKButtonClick);
            // NetBooster restore opens its own view with tool id 0 instead of going through the
            // wizard.
            NetBoosterRestoreCommand = new DelegateCommand(() => AppContext.DisplayView(new ViewContext("NetBoosterRestoreView", "", null, 0), true));
            IsLoadingOverlay = false;
        }

        /// <summary>
        /// The wizard opens for the tool the dashboard, the toolbox or the launch mode selects
        /// </summary>
        public void Initialize()
        {
            // Both subscriptions route into Init. The wizard-selected path also displays the
            // wizard view first, while the memory path only calls Init and displays no view here.
            eventAggregator?.GetEvent<WizardSelectedEvent>().Subscribe(OnWizardSelectedEvent);
            // Memory Mechanic (the memory defrag tool) is analysed and repaired in this wizard
            eventAggregator?.GetEvent<MemoryMechanicSelectedEvent>().Subscribe(id => Init(ToolEnum.MemoryDefrag));
        }

        private void OnWizardSelectedEvent(int toolId)
        {
            // The int payload is used as the view's context id and is then cast straight to
            // ToolEnum for Init.
            AppContext.DisplayView(new ViewContext(WizardParentViewName, "", null, toolId), true);
            Init((ToolEnum)toolId);
        }

        /// <summary>
        /// Internet Junk Cannot Clean OK Button Click Event
        /// </summary>
        private void InternetJunkCannotCleanOverlayOKButtonClick()
        {
            // Hiding the overlay ends the wait loop in AnalyzeClick, which then goes on to start
            // the analysis.
            InternetJunkCannotCleanOverlayVisibility = false;
        }

        /// <summary>
        /// On app closed, send cancel to any tools running
        /// </summary>
        /// <param name="appClose"></param>
        private void OnAppCloseEvent(string appClose)
        {
            // Blocks this handler until the running tool reports it has stopped.
            CancelClickEvent();
        }

        /// <summary>
        /// On options close, re-run the pre-analyze
        /// </summary>
        /// <param name="isJunkUpdated"></param>
        private void OnOptionsCloseEvent(int isJunkUpdated)
        {
            // Only a positive value reruns the selection screen for the current tool; zero or a
            // negative value leaves the current screen, including a result page, as it is.
            if (isJunkUpdated > 0)
            {
                ShowPreAnalyze(ToolId);
            }
        }

        /// <summary>
        /// This is method will exclude all items and move the item to excluded tool
        /// </summary>
        /// <param name="obj"></param>
        private void ExcludeItemClick(object obj)
        {
            // Defaults to the selected result's tool. On a tab past the first whose index falls
            // inside ToolResultModel.Tools, the sub-tool at that index wins instead: index 2 with
            // 4 sub-results picks Tools[2], while index 0 or index 5 keeps SelectedTabItem's tool.
            ToolEnum toolId = this.SelectedTabItem.ToolID;
            if (SelectedTabIndex > 0 && ToolResultModel.Tools.Count > SelectedTabIndex)
            {
                toolId = ToolResultModel.Tools[SelectedTabIndex].ToolID;
            }
            // Throws InvalidCastException unless the parameter is a ListViewItem whose Content is
            // a BaseProblemItem, and nothing here catches it.
            ListViewItem listViewItem = (ListViewItem)obj;
            BaseProblemItem item = (BaseProblemItem)listViewItem.Content;
            // Every tool marks the item excluded and saves its exclusion. Only the two cases below
            // also remove it from the shown results and register it with the tool.
            item.IsExcluded = true;
            item.UpdateExclusions();
            switch (toolId)
            {
                case ToolEnum.InternetCleaner:
                    {
                        DeleteToolItem(SelectedTabItem, item);
                        InternetCleanerTool.AddExcludedItem(item);
                    }
                    break;
                
                case ToolEnum.RegistryCleaner:
                    {
                        DeleteToolItem(SelectedTabItem, item);
                        RegistryCleanerTool.AddExcludedItem(item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes one problem item from a result tree at most two levels deep under toolResult,
        /// then may drop the entry that held it. A child with any non-excluded sub-result is
        /// searched one level down, while other children are checked for the item directly. Any
        /// exception is logged at low priority, leaving the tree as far as the removal got.
        /// </summary>
        private void DeleteToolItem(ToolResultModelBase toolResult, BaseProblemItem problem)
        {
            try
            {
                ToolResultModelBase toDelete = null;
                ToolResultModelBase container = null;

                foreach (var child in toolResult.Tools)
                {
                    // On a null sub-result list the count is null, and null > 0 is false, so such
                    // a child goes to the direct-items branch.
                    if (child?.Tools?.Count(t => !t.IsExcluded) > 0)
                    {
                        //Looping
                        //RegistryCleaner-->Items
                        foreach (var childItem in child.Tools)
                        {
                            //Items-->'abc.exe'
                            if (childItem?.Items?.Count() > 0)
                            {
                                if (childItem.Items.Contains(problem))
                                {
                                    childItem.Items.Remove(problem);
                                    // The sub-result that held the item is remembered so the
                                    // emptiness check below can drop it.
                                    container = childItem;
                                    break;
                                }
                            }
                        }

                        // The search stops here once no non-excluded item is left. The sub-result
                        // itself is removed only when its list is truly empty, not when only
                        // excluded items remain.
                        if (container?.Items?.Count(i => !i.IsExcluded) == 0)
                        {
                            if(container.Items != null && container.Items.Count() == 0)
                            {
                                child.Tools.Remove(container);
                            }
                            break;
                        }
                    }
                    else
                    {
                        // Children without non-excluded sub-results are matched on their own
                        // items.
                        if (child?.Items?.Count() > 0)
                        {
                            if (child.Items.Contains(problem))
                            {
                                child.Items.Remove(problem);
                                toDelete = child;
                                break;
                            }
                        }
                    }
                }


                //Removing the container if empty
                if (toDelete?.Items?.Count(i => !i.IsExcluded) == 0)
                {
                    // Unlike the nested case, a direct holder with only excluded items left is
                    // removed as well as an empty one.
                    toolResult.Tools.Remove(toDelete);
                }
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }

        /// <summary>
        /// Options button clicked - raise option pane event
        /// </summary>
        private void OptionsButtonClicked()
        {
            // Passes the options-selected event as the view payload together with the current tool
            // id; OnOptionsCloseEvent handles the options page closing.
            AppContext.DisplayView(new ViewContext(Resources.OptionsPage, "", eventAggregator.GetEvent<OptionsSelectedEvent>(), (int)ToolId));
        }

        /// <summary>
        /// Cancel button click event
        /// </summary>
        private void CancelClickEvent()
        {
            // Sends cancel, then blocks the calling thread in 100 ms sleeps until the tool reports
            // it stopped; with no tool loaded it returns at once.
            ToolModel?.ToolCancelCommand.Execute();
            while (ToolModel?.IsToolRunning == true)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A-->Exit Button Click, B--> Cancel popup Yes button click.
        /// </summary>
        private void ExitButtonClick()
        {
            // Cancels before leaving so that no analysis or repair keeps running behind the
            // previous view.
            CancelClickEvent();
            //Go to home page
            AppContext.DisplayPreviousView();
        }

        /// <summary>
        /// Analyze button visible only screen one (Pre Analyze),
        /// </summary>
        public ICommand AnalyzeCommand { get; set; }
        /// <summary>
        /// async void so it can wait for the browser overlay without blocking. Callers cannot await
        /// it, so Init returns before the analysis starts.
        /// </summary>
        private async void AnalyzeClick()
        {
            // Makes the finished analysis land on the result screen.
            isPreAnalyze = true;
            if (ToolId == ToolEnum.InternetCleaner)
            {
                ProcessInternetJunkCannotCleanDialog();
            }

            // For the suite, the browser check runs only when the internet cleaner sub-tool has
            // something selected.
            if (ToolId == ToolEnum.AccessorySuite)
            {
                // Get Internet Cleaner tool.
                ToolModelBase internetCleanerTool = ToolModel?.Tools[ToolEnum.InternetCleaner];
                if (internetCleanerTool != null)
                {
                    if (internetCleanerTool.IsAnySelected)
                    {
                        ProcessInternetJunkCannotCleanDialog();
                    }
                }
                internetCleanerTool = null;
            }

            // Polls every 20 ms until the user closes the overlay; if no overlay was raised it
            // continues at once.
            while (InternetJunkCannotCleanOverlayVisibility)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(20));
            }

            // The order matters. ShowPreAnalyze resets the screen flags, SetActionProgress picks
            // the progress tabs from the current selections, SetProgressState switches to the
            // progress screen, and only then does the analysis start.
            ShowPreAnalyze(ToolId);
            SetActionProgress();
            SetProgressState();
            StartAnalysisThread();
        }

        /// <summary>
        /// Clean Selected, Clean All button click will follow this.
        /// </summary>
        private void CleanupClick()
        {
            // Clearing isPreAnalyze makes the finished repair end on the repair-done screen.
            // SyncToolSelection must run before SetActionProgress because it sets the ShowProgress
            // flags that pick the first progress tab.
            isPreAnalyze = false;
            SyncToolSelection();
            SetActionProgress();
            // Sets the analyzing text for a moment; StartRepairThread replaces it with the
            // repairing text straight away.
            SetProgressState();
            StartRepairThread();
        }

        /// <summary>
        /// Start Over (From Result page to analyze page)
        /// </summary>
        private void StartOverClick()
        {
            isPreAnalyze = true;
            // StartOver skips the stored analysis, so the tool reloads with its default profile
            // and shows the selection screen; quick cleanup starts a new analysis at once.
            Init(ToolId, true);
        }

        /// <summary>
        /// Show the tool selection (pre analyze) view
        /// </summary>
        /// <param name="toolId"></param>
        public void ShowPreAnalyze(ToolEnum toolId)
        {
            // Does nothing until Init has loaded a tool model.
            if (ToolModel == null)
                return;

            SetAnalyzeState();
            ToolTabList.Clear();
            // The suite shows one tab per sub-tool in a new collection; any other tool shows
            // itself as the only tab.
            if (ToolModel.ToolID == ToolEnum.AccessorySuite)
            {
                ToolTabList = new ObservableCollection<ToolModelBase>(ToolModel.Tools);
            }
            else
            {
                ToolTabList.Add(ToolModel);
            }
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Fill the progress tabs with the tools that have selected items
        /// </summary>
        private void SetActionProgress()
        {
            if (ToolModel == null)
                return;

            ProgressTabList.Clear();
            if (ToolModel.ToolID == ToolEnum.AccessorySuite)
            {
                // Keeps only sub-tools that have at least one selected child. For example, a suite
                // of three sub-tools where only the second has a selected child yields one
                // progress tab.
                ToolList selectedTools = new ToolList();
                foreach (ToolModelBase tool in ToolModel.Tools)
                {
                    int selectedCount = tool.Tools.Where(t => t.IsSelected == true).ToList().Count;
                    if (selectedCount > 0)
                    {
                        selectedTools.Add(tool);
                    }
                }
                ProgressTabList = new ObservableCollection<ToolModelBase>(selectedTools);
            }
            else
            {
                ProgressTabList.Add(ToolModel);
            }

            // Moves the tab index to the first tool with ShowProgress set. Tabs [A(false),
            // B(true), C(true)] give index 1; if no tab shows progress, the index ends equal to
            // the tab count, one past the last tab.
            SelectedTabIndex = 0;
            foreach (ToolModelBase tool in ProgressTabList)
            {
                if (tool.ShowProgress)
                {
                    break;
                }
                SelectedTabIndex++;
            }
        }

        /// <summary>
        /// Show progress only for the tools selected in the results
        /// </summary>
        private void SyncToolSelection()
        {
            // Needs a result from an earlier analysis; with none, the ShowProgress flags keep
            // their previous values. ToolModel must also be loaded.
            if (ToolResultModel == null)
                return;

            // The selected results come back keyed by tool id, so each tool in the flat list is
            // matched by its ToolID.
            Dictionary<ToolEnum, ToolResultModelBase> selectedTools = ToolResultModel.GetSelectedTools(null);
            if (selectedTools != null)
            {
                foreach (ToolModelBase tool in ToolModel.FlatToolList.Values)
                {
                    ToolResultModelBase toolResult;
                    if (selectedTools.TryGetValue(tool.ToolID, out toolResult))
                    {
                        // A null selection counts as selected. IsSelected null with IsExcluded
                        // false gives true; IsSelected true with IsExcluded true gives false.
                        tool.ShowProgress = (toolResult.IsSelected ?? true) && !toolResult.IsExcluded;
                    }
                    else
                    {
                        // Tools that are missing from the selected results show no progress.
                        tool.ShowProgress = false;
                    }
                }
            }
        }

        /// <summary>
        /// Load the tool, showing the last analyze result when there is one
        /// </summary>
        /// <param name="toolId"></param>
        /// <param name="StartOver"></param>
        public void Init(ToolEnum toolId, bool StartOver = false)
        {
            // Loads the tool model and chooses the first screen. Unless starting over, and except
            // for quick cleanup, it reads the stored home-page analysis; a stored result whose
            // action is Analyze opens straight on the result page with the saved profile.
            // Otherwise the default profile is loaded when no model is set yet. Quick cleanup then
            // starts analysis at once, while other tools show the selection screen.
            try
            {
                ToolId = toolId;
                // Cleared first so that a model from the previously shown tool is not kept if
                // reading the stored result fails.
                ToolModel = null;
                if (!StartOver && ToolId != ToolEnum.QuickCleanup)
                {
                    try
                    {
                        HomePageTool homePageTool = new HomePageTool("HomePage");
                        HomePageToolResult homePageResult = (HomePageToolResult)homePageTool.ReadToolResult(ActionEnum.Analyze, "HomePage");
                        if (homePageResult != null)
                        {
                            // Also leaves InternalResult set to the stored result, which a later
                            // repair uses unless a new analysis replaces it.
                            InternalResult = homePageResult.Tools[toolId];
                            if (InternalResult != null)
                            {
                                ToolModel = SDKModel.GetToolModel(toolId, InternalResult.ProfileName);
                                // A stored result from any other action keeps the profile-specific
                                // model but falls through to the selection screen.
                                if (InternalResult?.Action == ActionEnum.Analyze)
                                {
                                    // isPreAnalyze true makes ShowResultPage land on the result
                                    // screen rather than the repair-done screen.
                                    isPreAnalyze = true;
                                    ShowResultPage(InternalResult);
                                    // Runs after ShowResultPage so the progress tabs are ready for
                                    // a repair started from this page.
                                    SetActionProgress();
                                    return;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Without a stored result the tool starts from the selection view
                    }
                }

                // Reached when starting over, for quick cleanup, when there is no stored result,
                // or when the read threw.
                if (ToolModel == null)
                {
                    ToolModel = SDKModel.GetToolModel(toolId, "Default");
                }

                if (toolId == ToolEnum.QuickCleanup)
                {
                    // Not awaited, so Init returns while the analysis is still pending.
                    AnalyzeClick();
                }
                else
                {
                    IsPreClean = ToolModel.IsAnySelected;
                    ShowPreAnalyze(toolId);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading is only logged, leaving the screen flags as they were.
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }

        #region NavigatingCode

        /// <summary>
        /// Set Analyze State
        /// </summary>
        private void SetAnalyzeState()
        {
            // The five flags describe one screen together: here the selection screen, with every
            // other screen flag off.
            IsAnalyzeState = true;
            IsProgressState = false;
            IsResultState = false;
            IsPreClean = false;
            IsCleanCompleted = false;
        }

        /// <summary>
        /// Set Progress State
        /// </summary>
        private void SetProgressState()
        {
            IsAnalyzeState = false;
            IsProgressState = true;
            IsResultState = false;
            IsPreClean = false;
            IsCleanCompleted = false;
            // Also used just before a repair starts; SetCleanProgressState then replaces this
            // text.
            ProgressActionText = Resources.Analyzing_now_with_elipses;
        }

        /// <summary>
        /// Set Result State
        /// </summary>
        private void SetResultState()
        {
            IsAnalyzeState = false;
            IsProgressState = false;
            IsResultState = true;
            // Marks the results as ready to repair, the only helper that turns IsPreClean and
            // IsCleanAll on.
            IsPreClean = true;
            IsCleanAll = true;
            IsCleanCompleted = false;
        }

        /// <summary>
        /// Set Clean Progress State
        /// </summary>
        private void SetCleanProgressState()
        {
            IsAnalyzeState = false;
            IsProgressState = true;
            IsResultState = false;
            IsPreClean = false;
            IsCleanCompleted = false;
            ProgressActionText = Resources.RepairingNow;
        }

        /// <summary>
        /// Set clean completed state 
        /// </summary>
        private void SetCleanCompletedState()
        {
            IsAnalyzeState = false;
            IsProgressState = false;
            IsResultState = true;
            IsPreClean = false;
            IsCleanCompleted = true;
            // Lets other listeners know this tool finished repairing; it needs a non-null event
            // aggregator.
            eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolId);
        }

        #endregion

        #region WorkerThreads

        /// <summary>
        /// Repair thread
        /// </summary>
        private async void StartRepairThread()
        {
            SetCleanProgressState();
            // Repairs with InternalResult, the last analysis or stored result, on the thread pool.
            // The code after await resumes on the calling context, so the view updates run where
            // the repair was started.
            RepairResult = await Task.Run(() => (ToolResultModelBase)ToolModel.Repair(InternalResult, true));
            // A null result keeps the user on the result screen instead of the repair-done screen.
            if (RepairResult != null)
            {
                ShowResultPage(RepairResult);
            }
            else {
                SetResultState();
            }
        }

        /// <summary>
        /// Analyze Thread
        /// </summary>
        private async void StartAnalysisThread()
        {
            // The new result replaces InternalResult, so a repair started later works on this
            // analysis.
            InternalResult = await Task.Run(() => (ToolResultModelBase)ToolModel.Analyze(true));
            if (InternalResult != null)
            {
                ShowResultPage(InternalResult);
            }
            else
            {
                // With no result, the result screen is shown without new tabs or text.
                SetResultState();
            }
        }

        #endregion

        /// <summary>
        /// Lists the running browsers into BrowsersItems and raises the overlay when at least one
        /// browser runs and the user has not turned the prompt off. The list is refreshed even when
        /// the prompt is off. Errors are logged, and the overlay is raised only if the check
        /// reached that point.
        /// </summary>
        private void ProcessInternetJunkCannotCleanDialog()
        {
            try
            {
                bool IsAnyBrowserRunning = false;
                if (BrowsersItems == null)
                {
                    BrowsersItems = new ObservableCollection<BrowserItem>();
                }
                else
                {
                    BrowsersItems.Clear();
                }

                if (BrowserHelper.IsChromeRunning)
                {
                    IsAnyBrowserRunning = true;
                    BrowsersItems.Add(new BrowserItem("Chrome"));
                }
                if (BrowserHelper.IsFireFoxRunning)
                {
                    IsAnyBrowserRunning = true;
                    BrowsersItems.Add(new BrowserItem("Firefox"));
                }
                if (BrowserHelper.IsIERunning)
                {
                    IsAnyBrowserRunning = true;
                    BrowsersItems.Add(new BrowserItem("Internet Explorer"));
                }
                if (BrowserHelper.IsSafariRunning)
                {
                    IsAnyBrowserRunning = true;
                    BrowsersItems.Add(new BrowserItem("SMSafarExtensionHostApp"));
                }
                // Reads through the property getter, so the latest saved choice applies.
                if (!InternetJunkCannotCleanOverlayDontPromptAgainChecked)
                {
                    if ((BrowsersItems.Count > 0) & IsAnyBrowserRunning)
                    {
                        InternetJunkCannotCleanOverlayVisibility = true;
                    }
                }
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }

        /// <summary>
        /// Show result view
        /// </summary>
        /// <param name="resultModel"></param>
        private void ShowResultPage(ToolResultModelBase resultModel)
        {
            // Both worker threads check for null before calling, so this only guards other
            // callers.
            if (resultModel == null)
                return;

            try
            {
                var size = string.Empty;
                // Analysis results report items found and space occupied; any other action is
                // treated as a repair and reports items removed and space freed.
                if (resultModel.Action == ActionEnum.Analyze)
                {
                    // The size suffix is added only when there is size text: "120 MB" gives " (120
                    // MB)", while an empty string leaves the suffix empty.
                    if (string.IsNullOrEmpty(resultModel.SpaceOccupiedString) == false)
                        size = " (" + resultModel.SpaceOccupiedString + ")";
                    ResultsOutputText = string.Format(Resources.ResultsOutputText_PCCleanup, resultModel.ItemsFound, size);
                }
                else
                {
                    if (string.IsNullOrEmpty(resultModel.SpaceFreedFmt) == false)
                        size = " (" + resultModel.SpaceFreedFmt + ")";
                    ResultsOutputText = string.Format(Resources.ResultsOutputText_PCCleanupRepaired, resultModel.ItemsRemoved, size);
                }
                // Must run before the tabs are filled so each child result already carries its own
                // summary text.
                FilterToolsAndItems(resultModel);
                ResultTabList.Clear();
                // The tab layout follows ToolId rather than the result's own tool; the suite shows
                // each sub-result as a tab.
                if (ToolId == ToolEnum.AccessorySuite)
                {
                    ResultTabList = new ObservableCollection<ToolResultModelBase>(resultModel.Tools);
                }
                else
                {
                    ResultTabList.Add(resultModel);
                }
                SelectedTabIndex = 0;
                ToolResultModel = resultModel;
                SelectedTabIndex = 0;
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }

            // Sits outside the try, so the screen changes even when filling the results failed.
            if (isPreAnalyze)
                SetResultState();
            else
                SetCleanCompletedState();
        }

        /// <summary>
        /// This method will filter all tool which has no items
        /// and update the results.
        /// </summary>        
        private void FilterToolsAndItems(ToolResultModelBase filterTool)
        {
            // Walks the whole result tree depth first and gives every child with items found its
            // own summary text with no size part. The children are copied to an array before the
            // loop runs.
            if (filterTool != null && filterTool.Tools?.Count > 0)
            {
                var children = filterTool.Tools.ToArray();
                foreach (var child in children)
                {
                    if (child != null && child.ItemsFound > 0)
                    {
                        child.ResultsOutputText = string.Format(Resources.ResultsOutputText_PCCleanup, child.ItemsFound, string.Empty);
                    }
                    // Recurses into every child, including children with no items found.
                    FilterToolsAndItems(child);
                }
            }
        }
    }
}
