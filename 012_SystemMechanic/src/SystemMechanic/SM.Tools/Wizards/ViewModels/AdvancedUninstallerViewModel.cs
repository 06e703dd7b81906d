/*
 * Drives an uninstaller page that loads a previously saved software inventory scan, shows it in a
 * sortable list, tracks the entry the user picks and runs the uninstall action on that entry. Init
 * must run first: it builds the tool model and starts a background load that fills _toolResult and
 * subscribes ItemSelected to it. Sorting, selection and uninstall all work on that shared state.
 * The load and the uninstall run through Task.Run from async void launchers that log exceptions
 * instead of passing them to the caller, and every bindable property notifies the view through
 * SetProperty.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks; using System.Diagnostics; 
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using talnenia.Common; using talnenia.Infrastructure; using talnenia.SDKModels; 
using talnenia.SDK.Interop;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// Exported with a shared creation policy, so every import from the same container receives
    /// this one instance and its loaded state.
    /// </summary>
    [Export(typeof(AdvancedUninstallerViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdvancedUninstallerViewModel : BindableBase
    {
        #region private data storage
        private IEventAggregator _eventAggregator;
        private ILoggerFacade _logger;

        /// <summary>
        /// Holds the loaded scan result; it stays null until a load succeeds, and SortDataView does
        /// nothing while it is null.
        /// </summary>
        private SoftwareInventoryToolResult _toolResult;
        /// <summary>
        /// The entry that PerformUninstallRepair passes to the tool model; it is null until
        /// ItemSelected reports a selection.
        /// </summary>
        private BaseProblemItem _selectedItem;
        #endregion

        #region public interface
        #region button commands
        public ICommand ExitButtonCommand { get; set; }
        public ICommand CleanSelectedCommand { get; set; }
        public ICommand BtnRefreshListCommand { get; set; }
        public ICommand UninstallCommand { get; set; }
        public ICommand OptionsButtonCommand { get; set; }

        public ICommand AscNameButtonCommand { get; set; }
        public ICommand DscNameButtonCommand { get; set; }
        public ICommand AscPublisherButtonCommand { get; set; }
        public ICommand DscPublisherButtonCommand { get; set; }
        public ICommand AscInstallDateButtonCommand { get; set; }
        public ICommand DscInstallDateButtonCommand { get; set; }
        public ICommand AscSizeButtonCommand { get; set; }
        public ICommand DscSizeButtonCommand { get; set; }
        public ICommand AscVersionButtonCommand { get; set; }
        public ICommand DscVersionButtonCommand { get; set; }
        #endregion
        #endregion

        #region construction
        [ImportingConstructor]
        public AdvancedUninstallerViewModel(IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            // assignments definitions
            _eventAggregator = null;
            _toolResult = null;
            _selectedItem = null;
            // -1 is the combo box's unselected state; the UninstallSelectedIndex setter restores
            // it after every choice.
            _UninstallSelectedIndex = -1;
            // Buttons start enabled, then SetupSpecificToolView disables them after a load and
            // ItemSelected enables them again.
            _isButtonEnabled = true;

            // assignments definitions
            _eventAggregator = eventAggregator;
            _logger = logger;
            this.ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            this.CleanSelectedCommand = new DelegateCommand(CleanupClick);
            this.BtnRefreshListCommand = new DelegateCommand(BtnRefreshListClick);
            this.UninstallCommand = new DelegateCommand(UninstallClick);
            this.OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);
            this.AscNameButtonCommand = new DelegateCommand(AscNameButtonClicked);
            this.DscNameButtonCommand = new DelegateCommand(DscNameButtonClicked);
            this.AscPublisherButtonCommand = new DelegateCommand(AscPublisherButtonClicked);
            this.DscPublisherButtonCommand = new DelegateCommand(DscPublisherButtonClicked);
            this.AscInstallDateButtonCommand = new DelegateCommand(AscInstallDateButtonClicked);
            this.DscInstallDateButtonCommand = new DelegateCommand(DscInstallDateButtonClicked);
            this.AscSizeButtonCommand = new DelegateCommand(AscSizeButtonClicked);
            this.DscSizeButtonCommand = new DelegateCommand(DscSizeButtonClicked);
            this.AscVersionButtonCommand = new DelegateCommand(AscVersionButtonClicked);
            this.DscVersionButtonCommand = new DelegateCommand(DscVersionButtonClicked);
        }
        #endregion

        #region event handlers
        // column header sort button click event handlers
        private void AscNameButtonClicked()
        {
            // Each column header has an ascending and a descending handler, and all ten forward to
            // SortDataView with their own column and direction.
            SortDataView(SoftwareInventoryToolResult.SortOrder.Name, SortDirection.Ascending);
        }
        private void DscNameButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Name, SortDirection.Descending);
        }
        private void AscPublisherButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Publisher, SortDirection.Ascending);
        }
        private void DscPublisherButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Publisher, SortDirection.Descending);
        }
        private void AscInstallDateButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.InstallDate, SortDirection.Ascending);
        }
        private void DscInstallDateButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.InstallDate, SortDirection.Descending);
        }
        private void AscSizeButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Size, SortDirection.Ascending);
        }
        private void DscSizeButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Size, SortDirection.Descending);
        }
        private void AscVersionButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Version, SortDirection.Ascending);
        }
        private void DscVersionButtonClicked()
        {
            SortDataView(SoftwareInventoryToolResult.SortOrder.Version, SortDirection.Descending);
        }

        // refresh button click event handler
        private void BtnRefreshListClick()
        {
            // Reloads with the tool id stored by the last Init, which builds a new tool model and
            // rereads the saved scan.
            Init(ToolId);
        }
        
        // exit button click event handler
        private void ExitButtonClick()
        {
            AppContext.DisplayPreviousView();
        }

        // options button clicked - navigate to options wizard page 
        private void OptionsButtonClicked()
        {
            // The empty string and 0 are passed as they stand to the options page's view context,
            // along with the options event from the aggregator.
            var viewContext = new ViewContext(ViewNames.OptionsPage, String.Empty, _eventAggregator.GetEvent<OptionsSelectedEvent>(), 0);
            // saveForNavigatingBack stores the current view, so the options page can return here
            // through AppContext.DisplayPreviousView.
            AppContext.DisplayView(viewContext, saveForNavigatingBack:true);
        }

        // cleanup button click - clean this page's tool data
        private void CleanupClick()
        {
            // Reruns only the load step and keeps the current ToolModel, whereas the refresh
            // button also rebuilds the model through Init.
            StartToolActionThread();
        }
        #endregion

        #region interface methods
        // initialize this page's data, display the necessary details and state strings
        public void Init(ToolEnum toolId)
        {
            ToolId = toolId;
            // The tool model is built from the saved inventory state, and SetupSpecificToolView
            // later calls Analyze on it.
            ToolModel = new SoftwareInventoryTool(StateInfoDict.SoftwareInventoryState);
            this.TxtHeaderToolName = ToolModel.DisplayName;
            this.TxtHeaderToolDescription = ToolModel.Description;
            // Clears the bound result so the view shows no stale list while the background load
            // runs.
            this.ToolResultModel = null;
            // Returns right away because the launcher is async void, so the caller cannot wait for
            // the load to finish.
            StartToolActionThread();
        }

        // start a thread to asynchronously perform this page's tool action; setting page's view state and tool model
        private async void StartToolActionThread()
        {
            try
            {
                // The load runs on a thread-pool thread, which keeps the UI thread free while
                // Analyze reads the saved scan.
                await Task.Run(() => SetupSpecificToolView());
            }
            catch (Exception ex)
            {
                // Exceptions that escape the background work are logged here, because an async
                // void method has no task to report them on.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        // sort the view's data (and refresh datagrid) based on specific sort order and direction
        private void SortDataView(SoftwareInventoryToolResult.SortOrder order, SortDirection direction)
        {
            // Sorting is skipped before the first load finishes or when Analyze returned null.
            if (_toolResult == null) return;

            try
            {
                // SortBy returns the ordered items, which replace the list on the result, and the
                // result is then reassigned to the bound model.
                _toolResult.InventoryItems = _toolResult.SortBy(_toolResult.InventoryItems, order, direction);
                ToolResultModel = _toolResult;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        // set this page's data (ToolModel and ToolResultModel)
        private void SetupSpecificToolView()
        {
            try
            {
                // Raises the progress state, and the finally block lowers it again on every exit
                // path, including the early return on a null result.
                IsProgressState = true;
                // call tool's analyze method with scanNow param as false, indicating that a previously 
                //  run scan on save file should be used for updating this Window's scan results
                _toolResult = (SoftwareInventoryToolResult)ToolModel.Analyze(false);
                if (_toolResult == null) return;
                // A fresh load is always shown sorted by name, ascending, whatever order the user
                // chose before.
                _toolResult.InventoryItems = _toolResult.SortBy(_toolResult.InventoryItems,
                    SoftwareInventoryToolResult.SortOrder.Name, SortDirection.Ascending);
                ToolResultModel = _toolResult;
                // Each load subscribes to its own new result object, so selection events come from
                // the list that is currently shown.
                _toolResult.OnItemSelection += ItemSelected;

                // Disables the buttons until the user picks an entry from the new list.
                IsButtonEnabled = false;
                IsProgressState = false;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            finally
            {
                IsProgressState = false;
            }
        }

        // a handler for item selection event
        private void ItemSelected(object selectedItem, bool isSelected)
        {
            // Any selection change, including a deselection, enables the buttons.
            this.IsButtonEnabled = true;

            if (isSelected)
            {
                // Only a selection replaces the stored item, so after a deselection _selectedItem
                // keeps the previous entry; the cast yields null if the sender is not a
                // BaseProblemItem.
                _selectedItem = selectedItem as BaseProblemItem;
            }
        }
        #endregion

        #region properties
        private ToolEnum _toolId;
        public ToolEnum ToolId
        {
            get { return _toolId; }
            set { SetProperty(ref _toolId, value); }
        }
        private int _SelectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set { SetProperty(ref _SelectedTabIndex, value); }
        }
        /// <summary>
        /// Bound to the uninstall options combo box; the getter is -1 again after each choice.
        /// </summary>
        private int _UninstallSelectedIndex; // index of selected item in uninstall options combo box
        public int UninstallSelectedIndex
        {
            get { return _UninstallSelectedIndex; }
            set
            {
                ToolEnum toolId = ToolEnum.AdvancedUninstaller;
                // Only the option whose enum value equals the chosen index starts an uninstall,
                // and any other index only resets the box.
                if (value == (int)UninstallOption.UninstallButtonClicked)
                {
                    StartUninstallRepairThread(toolId);
                }

                // return the value to "unselected state"
                SetProperty(ref _UninstallSelectedIndex, -1);
            }
        }
        private bool _isProgress;
        public bool IsProgressState
        {
            get { return _isProgress; }
            set { SetProperty(ref _isProgress, value); }
        }
        /// <summary>
        /// Set to true by the constructor and by ItemSelected, and to false after each load.
        /// </summary>
        private bool _isButtonEnabled;
        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set { SetProperty(ref _isButtonEnabled, value); }
        }
        /// <summary>
        /// Bound list for the view; Init sets it to null and a finished load or a sort sets it to
        /// _toolResult.
        /// </summary>
        private talnenia.SDKModels.SoftwareInventoryToolResult _toolResultModel;
        public talnenia.SDKModels.SoftwareInventoryToolResult ToolResultModel
        {
            get { return _toolResultModel; }
            set { SetProperty(ref _toolResultModel, value); }
        }

        private string _txtHeaderToolName;
        public string TxtHeaderToolName
        {
            get { return _txtHeaderToolName; }
            set { SetProperty(ref _txtHeaderToolName, value); }
        }

        private string _txtHeaderToolDescription;
        public string TxtHeaderToolDescription
        {
            get { return _txtHeaderToolDescription; }
            set { SetProperty(ref _txtHeaderToolDescription, value); }
        }

        /// <summary>
        /// Set by Init only, and used by the load and uninstall steps, so they need Init to have
        /// run.
        /// </summary>
        private talnenia.SDKModels.SoftwareInventoryTool _toolModel;
        public talnenia.SDKModels.SoftwareInventoryTool ToolModel
        {
            get { return _toolModel; }
            set { SetProperty(ref _toolModel, value); }
        }

        private ToolResultModelBase _SelectedTabItem;
        public ToolResultModelBase SelectedTabItem
        {
            get { return _SelectedTabItem; }
            set { SetProperty(ref _SelectedTabItem, value); }
        }
        #endregion

        #region button handlers
        // a handler for the Uninstall/Clean button click
        private void UninstallClick()
        {
            // Follows the same path as the combo box uninstall option, through
            // StartUninstallRepairThread.
            var toolId = ToolEnum.AdvancedUninstaller;
            StartUninstallRepairThread(toolId);
        }
        // start a thread to asynchronously perform this page's tool action UninstallRepair call to tool model object
        private async void StartUninstallRepairThread(ToolEnum toolId)
        {
            try
            {
                // perform the uninstall/repair action on the software installer's tool model object
                await Task.Run(() => PerformUninstallRepair(toolId));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        // perform the uninstall/repair action on the software installer's tool model object
        public void PerformUninstallRepair(ToolEnum toolId)
        {
            try
            {
                // Passes whatever _selectedItem holds at the time the call runs, which may be null
                // if no entry was selected since construction.
                ToolModel.PerformUninstallAction(_selectedItem);
            }
            catch (Exception ex)
            {
                // Failures are logged here, so neither the async launcher nor a direct caller of
                // this public method sees the exception.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        #endregion
    }
}
