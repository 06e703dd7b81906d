/*
 * Drives a drive analysis and optimization screen: it lists the machine's fixed drives, lets the
 * user pick some, runs an analyze or optimize pass through a DiskDefragTool on a background task,
 * and shows per-drive results and file totals. Each time ProgramAcceleratorSelectedEvent is
 * published, OnViewLoadedEvent builds a fresh tool, wires its events and starts a storage scan.
 * Work runs on thread-pool threads, and changes to the bound collections are queued to the WPF
 * dispatcher. Six mutually exclusive Is…State flags tell the view which phase is current. A
 * one-second timer keeps the analyze button's enabled flag in step with the drive selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Resources;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SMCommon;
using Category = Microsoft.Practices.Prism.Logging.Category;
using Priority = Microsoft.Practices.Prism.Logging.Priority;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// Exported as a shared MEF part, so one instance serves every display of this view;
    /// per-display setup happens in OnViewLoadedEvent, not in the constructor.
    /// </summary>
    [Export(typeof(ProgramAcceleratorViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProgramAcceleratorViewModel : BindableBase
    {
        /// <summary>
        /// Tool for the current view load; it stays null until the first selection event and is
        /// replaced by a new tool on every later one.
        /// </summary>
        private talnenia.SDKModels.DiskDefragTool toolModel;

        /// <summary>
        /// SetProperty raises change notification only; attaching and detaching the tool's event
        /// handlers happens in OnViewLoadedEvent and ExitButtonClicked, not here.
        /// </summary>
        public DiskDefragTool ToolModel
        {
            get { return toolModel; }
            set { SetProperty(ref toolModel, value, "ToolModel"); }
        }

        /// <summary>
        /// Chooses the branch in PerformToolAction and which collection ToolModel_ActionProgress
        /// updates: true for analyze, false for optimize. Each button handler sets it before
        /// checking whether any drive qualifies, so it changes even when no task starts.
        /// </summary>
        private bool isAnalyzeAction;

        /// <summary>
        /// Set by Cancel or by a suspend during work. PerformToolAction reads it only after the
        /// blocking tool call returns, to pick the canceled state over the results state; it is
        /// reset on each view load.
        /// </summary>
        private bool cancelRequested;

        /// <summary>
        /// Tool identifier passed to the DiskDefragTool constructor, chosen from currentActionId in
        /// OnViewLoadedEvent.
        /// </summary>
        private string toolModelName;

        /// <summary>
        /// Payload of the last selection event. 0 picks the defrag tool, and any other value picks
        /// the optimized variant; Start over sends it back so the same mode is shown again.
        /// </summary>
        private int currentActionId;

        /// <summary>
        /// Prism aggregator used to receive the selection event, to build view contexts for
        /// navigation and to publish the completion event.
        /// </summary>
        private IEventAggregator aggregator;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand analyzeSelectedButtonCommand;

        /// <summary>
        /// Bound to the analyze button. Like the other command properties, it is assigned once in
        /// the constructor and raises no change notification.
        /// </summary>
        public ICommand AnalyzeSelectedbuttonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return analyzeSelectedButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                analyzeSelectedButtonCommand = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand exitButtonCommand;

        /// <summary>
        /// Bound to the exit button; runs ExitButtonClicked.
        /// </summary>
        public ICommand ExitButtonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return exitButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                exitButtonCommand = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand optimizeSelectedButtonCommand;

        /// <summary>
        /// Bound to the optimize button; runs OptimizeSelectedbuttonlick, which passes on only
        /// selected drives that are NTFS and not SSDs.
        /// </summary>
        public ICommand OptimizeSelectedButtonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return optimizeSelectedButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                optimizeSelectedButtonCommand = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand optionsButtonCommand;

        /// <summary>
        /// Bound to the options button; opens the options view.
        /// </summary>
        public ICommand OptionsButtonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return optionsButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                optionsButtonCommand = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand cancelButtonCommand;

        /// <summary>
        /// Bound to the cancel button; it sets cancelRequested and asks the tool to stop.
        /// </summary>
        public ICommand CancelButtonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return cancelButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cancelButtonCommand = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand startoverButtonCommand;

        /// <summary>
        /// Bound to the start-over button; it requests this view again with the current action id.
        /// </summary>
        public ICommand StartoverButtonCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return startoverButtonCommand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                startoverButtonCommand = value;
            }
        }

        /// <summary>
        /// Path last reported by the tool's path event. The bitmap handlers read it to decide which
        /// chart entry to fill or patch. It starts as an empty string, which has no entry until a
        /// path event adds one.
        /// </summary>
        private string currentPath;

        /// <summary>
        /// Chart data keyed by the path the tool reports. An entry is created with a null array on
        /// the first path event and filled when a complete bitmap arrives. The dictionary is
        /// created only in the constructor, so entries from earlier runs remain.
        /// </summary>
        private Dictionary<string, int[]> chartValuesByPath;

        /// <summary>
        /// Selection-polling timer. It is created and started on the first view load only; later
        /// loads find it non-null and reuse it.
        /// </summary>
        private System.Timers.Timer timerRam;
        
        /// <summary>
        /// Sets field defaults, subscribes to the selection event, creates the two bound
        /// collections once and binds each command to its handler. ToolModel and the timer stay
        /// null until the first selection event arrives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ImportingConstructor]
        public ProgramAcceleratorViewModel(IEventAggregator eventAggregator)
        {
            isAnalyzeAction = true;
            cancelRequested = false;
            toolModelName = "";
            currentActionId = 0;
            aggregator = null;
            currentPath = "";
            chartValuesByPath = new Dictionary<string, int[]>();

            // The subscription lives for the shared instance, so every publish of the selection
            // event re-runs the load logic on this same object.
            this.aggregator = eventAggregator;    
            this.aggregator.GetEvent<ProgramAcceleratorSelectedEvent>().Subscribe(OnViewLoadedEvent);

            // Both collections are created here and afterwards only cleared, filled or modified,
            // so views bound to these instances keep receiving collection-change notifications.
            Drives = new ObservableCollection<LDriveItem>();
            DrivesEx = new ObservableCollection<DiskDefragItem>();

            AnalyzeSelectedbuttonCommand = new DelegateCommand(AnalyzeSelectedbuttonlick);
            OptimizeSelectedButtonCommand = new DelegateCommand(OptimizeSelectedbuttonlick);

            CancelButtonCommand = new DelegateCommand(CancelButtonClicked);            
            ExitButtonCommand = new DelegateCommand(ExitButtonClicked);

            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);

            StartoverButtonCommand = new DelegateCommand(StartoverButtonClicked);
        }

        /// <summary>
        /// The flag is set before the tool is asked to stop, so when PerformToolAction's blocking
        /// call returns it reports the canceled state rather than results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelButtonClicked()
        {
            cancelRequested = true;
            // Shared with the power-suspend path, which performs the same cancel request on the
            // tool.
            CancelClickEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartoverButtonClicked()
        {
            // Passes the selection event and the current action id so the same tool mode (defrag
            // or optimized) is chosen again.
            AppContext.DisplayView(new ViewContext("ProgramAccelerator", "", aggregator.GetEvent<ProgramAcceleratorSelectedEvent>(), currentActionId), true);
        }

        /// <summary>
        /// The null-conditional call makes a cancel before the first view load, while ToolModel is
        /// still null, do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelClickEvent()
        {
            ((ToolModelBase)ToolModel)?.CancelAction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OptionsButtonClicked()
        {
            // Opens the options view with an id of 0 and its own selection event.
            AppContext.DisplayView(new ViewContext("Options", "", aggregator.GetEvent<OptionsSelectedEvent>(), 0), true);
        }

        /// <summary>
        /// Starts an analyze pass over every selected drive, whatever its type or file system.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalyzeSelectedbuttonlick()
        {
            List<String> drives = new List<String>();

            isAnalyzeAction = true;

            foreach (LDriveItem drive in Drives)
            {
                if (drive.IsSelected)
                {
                    // Remove(2) keeps only the first two characters, so a drive shown as "C:\" is
                    // passed to the tool as "C:". The string must be at least two characters, or
                    // Remove throws.
                    drives.Add(drive.Drive.Remove(2));
                }
            }

            // With no drive selected, nothing starts and the screen state stays as it was.
            if (drives.Count > 0)
            {
                StartToolActionThread(drives);
            }
        }

        /// <summary>
        /// Starts an optimize pass, but passes on only drives that the tool is meant to optimize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OptimizeSelectedbuttonlick()
        {
            List<String> drives = new List<String>();

            isAnalyzeAction = false;

            foreach (LDriveItem drive in Drives)
            {
                // Only selected drives that are not SSDs and are NTFS qualify. For example, with
                // an NTFS hard disk C: and an SSD D: both selected, only "C:" is passed on; if
                // nothing qualifies, no task starts.
                if (drive.IsSelected && drive.IsSSD == false && drive.IsNTFS == true)
                {
                    drives.Add(drive.Drive.Remove(2));
                }
            }

            if (drives.Count > 0)
            {
                StartToolActionThread(drives);
            }
        }

        /// <summary>
        /// Detaches the five tool handlers so events from this tool no longer reach the shared
        /// instance, then navigates back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitButtonClicked()
        {
            if (null != ToolModel)
            {
                // Each removal pairs with an addition in OnViewLoadedEvent. The static
                // system-event handlers and the timer stay attached after exit.
                ToolModel.OnResetCancel -= ToolModel_ResetCancel;
                ToolModel.OnActionProgress -= ToolModel_ActionProgress;
                ToolModel.OnPathUpdate -= ToolModel_PathUpdate;
                ToolModel.OnDataBitmapUpdate -= ToolModel_DataBitmapUpdate;
                ToolModel.OnDataBitmapComplete -= ToolModel_DataBitmapComplete;
            }

            AppContext.DisplayPreviousView();
        }

        /// <summary>
        /// Per-display setup, run each time ProgramAcceleratorSelectedEvent fires. Any exception is
        /// logged and the rest of the setup is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewLoadedEvent(object actionId)
        {
            try
            {
                // The payload must be a boxed int; any other type throws InvalidCastException
                // here, which is logged, and the earlier tool and state remain.
                currentActionId = (int)actionId;

                // Mode choice: 0 selects the defrag tool and sets DiskDefrag, and any other id
                // selects the optimized tool and sets ProgramAccelerator. The view can rely on
                // exactly one of these two flags being true.
                if (currentActionId == 0)
                {
                    toolModelName = "ToolModel-DiskDefrag";
                    ProgramAccelerator = false;
                    DiskDefrag = true;
                }
                else
                {
                    toolModelName = "ToolModel-OptimizedDiskDefrag";
                    DiskDefrag = false;
                    ProgramAccelerator = true;
                }

                // A new tool is created on every load and gets the five handlers that
                // ExitButtonClicked removes.
                ToolModel = new DiskDefragTool(toolModelName);
                ToolModel.OnResetCancel += ToolModel_ResetCancel;
                ToolModel.OnActionProgress += ToolModel_ActionProgress;
                ToolModel.OnPathUpdate += ToolModel_PathUpdate;
                ToolModel.OnDataBitmapUpdate += ToolModel_DataBitmapUpdate;
                ToolModel.OnDataBitmapComplete += ToolModel_DataBitmapComplete;

                // Removing before adding leaves exactly one subscription to each static system
                // event, however many times the view loads; without it, each load would add
                // another handler call.
                Microsoft.Win32.SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
                Microsoft.Win32.SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
                Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
                Microsoft.Win32.SystemEvents.SessionEnding += SystemEvents_SessionEnding;

                // Clears any cancel left over from a previous run before the user can start a new
                // one.
                cancelRequested = false;

                // Shows the drive-selection phase while the storage scan fills the drive list.
                SetSelectDriveState();

                // The header texts come from the new tool, so they follow the mode picked above.
                TxtHeaderToolName = ((ToolModelBase)ToolModel).DisplayName;
                TxtHeaderToolDescription = ((ToolModelBase)ToolModel).Description; 

                // The scan runs on a background task, so this method returns before any drive is
                // listed.
                StartStorageInfoThread();

                // The timer is created only on the first load; later loads reuse the running one.
                if (timerRam == null)
                {
                    timerRam = new System.Timers.Timer();
                    timerRam.Elapsed += new System.Timers.ElapsedEventHandler(CheckDrivesSelectionTimeEvent);

                    // The interval is 1000 ms, so the analyze button's enabled flag trails a
                    // selection change by at most about a second.
                    timerRam.Interval = 1000;
                    timerRam.Start();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Records the path that later bitmap events refer to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_PathUpdate(object sender, PathEventArgs e)
        {
            currentPath = e.Path;

            // A null placeholder is added only for a new path, so a repeated path keeps any chart
            // data it already has.
            if (!chartValuesByPath.ContainsKey(currentPath))
            {
                chartValuesByPath.Add(e.Path, null);
            }
        }

        /// <summary>
        /// Stores a finished bitmap as the chart for the current path. A null event or null bitmap,
        /// or a current path with no entry, leaves the chart data unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_DataBitmapComplete(BitmapComplete e)
        {
            try
            {
                if (null != e && null != e.Bitmap)
                {
                    if (chartValuesByPath.ContainsKey(currentPath))
                    {
                        // Each bitmap entry becomes one int in a new array, so the stored chart is
                        // independent of the event's buffer.
                        int[] array = e.Bitmap.Select(x => (int)x).ToArray();

                        // When the array has more than 255 entries, index 255 is overwritten with
                        // 200. For example, a 300-entry bitmap gets entry 255 set to 200, while a
                        // 255-entry one is left as is.
                        if (null != array && 255 < array.Length)
                        {
                            array[255] = 200;
                        }

                        // This replaces the null placeholder from the path event, which lets
                        // ToolModel_DataBitmapUpdate start patching entries.
                        chartValuesByPath[currentPath] = array;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Applies one incremental change to the current path's chart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_DataBitmapUpdate(BitmapUpdate e)
        {
            if (null != e)
            {
                if (chartValuesByPath.ContainsKey(currentPath))
                {
                    int[] array = chartValuesByPath[currentPath];

                    // Updates that arrive before a complete bitmap has replaced the null
                    // placeholder are dropped.
                    if (null != array)
                    {
                        // e.Index must lie within the stored array. This handler has no try block,
                        // so an out-of-range index throws back into the event's raiser.
                        array[e.Index] = e.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Runs every second on a timer thread. It clears the flag and then sets it if any drive in
        /// Drives is selected, so an empty or unselected list leaves the analyze button disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckDrivesSelectionTimeEvent(Object source, ElapsedEventArgs e)
        {
            // Starting from false means a tick that finds no selected drive always ends disabled.
            AnalyzeSelectedbuttonEnabled = false;

            foreach (LDriveItem drv in Drives)
            {
                if (drv.IsSelected == true)
                {
                    AnalyzeSelectedbuttonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Vetoes a session end only while optimizing; during analysis or idle phases the session
        /// may end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SystemEvents_SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
        {
            if (IsOptimizingState == true)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only a suspend while analyzing or optimizing triggers a cancel; resume and other power
        /// modes are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // It marks the cancel and asks the tool to stop, the same steps as the Cancel button,
            // so the run finishes in the canceled state.
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend && (IsAnalyzingDriveState || IsOptimizingState))
            {
                cancelRequested = true;
                ((ToolModelBase)ToolModel)?.CancelAction();
            }
        }

        /// <summary>
        /// Handles tool progress: it maps the message to the file text and raises each drive's
        /// progress bar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_ActionProgress(object sender, ProgressEventArgs e)
        {
            int ia = 0;
            
            try
            {
                // A numeric message is treated as a key into ResourceUtil.IDStringTable. For
                // example, "42" shows the table's text for id 42, while a non-numeric message
                // clears the text.
                if (int.TryParse(e.Msg, out ia))
                {
                    try
                    {
                        // The lookup and assignment run later on the UI thread at Background
                        // priority, after other pending UI work.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { CurrentlyProcessingFile = ResourceUtil.IDStringTable[ia]; }));
                    }
                    catch
                    {
                        CurrentlyProcessingFile = "";
                    }
                }
                else
                {
                    // Assigned directly on the calling thread, unlike the lookup above, which goes
                    // through the dispatcher.
                    CurrentlyProcessingFile = "";
                }

                // i is the position in the list, so Drives[i] and drive refer to the same item in
                // the loop.
                int i = 0;

                if (true == isAnalyzeAction && null != Drives && 0 < Drives.Count)
                {
                    foreach (LDriveItem drive in Drives)
                    {
                        if (drive.IsSelected == true)
                        {
                            // Progress only moves forward. A drive at 40 stays at 40 when 35
                            // arrives and moves to 60 when 60 arrives. In an analyze run, every
                            // selected drive gets the same value.
                            if (e.Completed >= Drives[i].CurrentProgress)
                            {
                                Drives[i].CurrentProgress = e.Completed;
                            }
                        }
                        i++;
                    }
                }
                else if (null != DrivesEx && 0 < DrivesEx.Count)
                {
                    // This branch covers optimize runs, and also analyze runs when Drives is
                    // empty; here every result item is advanced, not only selected ones.
                    foreach (var item in DrivesEx)
                    {
                        if (e.Completed >= DrivesEx[i].CurrentProgress)
                        {
                            DrivesEx[i].CurrentProgress = e.Completed;
                        }
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The method is async void, so the caller cannot await it; exceptions from the background
        /// scan are caught and logged here instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartStorageInfoThread()
        {
            try
            {
                // Moves the storage scan off the UI thread; this method resumes only to catch an
                // exception.
                await Task.Run(() => PerformStorageInfoAnalyze());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The method is async void, so a failing tool action is logged here rather than surfaced
        /// to the button handler that started it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartToolActionThread(List<string> drives)
        {
            try
            {
                // The list passed in is the one built by the button handler and is used only by
                // this run.
                await Task.Run(() => PerformToolAction(drives));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It performs the blocking analyze or optimize call, pushes
        /// results into DrivesEx through the dispatcher, picks the final state and builds the
        /// summary texts. Any exception is logged, which leaves the earlier state flags in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerformToolAction(List<string> drives)
        {
            DiskDefragToolResult result = null;

            try
            {
                // The flag was set by the button handler that started this run.
                if (isAnalyzeAction)
                {
                    // The state is set before the blocking call, so the view and the power handler
                    // see an analysis in progress while it runs.
                    SetAnalyzingDriveState();

                    // Blocks until the tool finishes or honors a cancel; progress, path and bitmap
                    // events arrive while it runs.
                    result = ToolModel.PerformDefragAction(talnenia.SDK.Interop.ActionEnum.Analyze, drives);

                    ToolModel_DataBitmapComplete(null);

                    // DrivesEx changes only when the result has items, so an empty result keeps
                    // the earlier entries.
                    if (result != null && result.Items != null && result.Items.Count > 0)
                    {
                        // All dispatcher calls here share Background priority and are queued in
                        // order, so the clear runs before the item updates and adds that follow.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { DrivesEx.Clear(); }));

                        foreach (DiskDefragItem itm in result.Items)
                        {
                            // Update UI
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                            {
                                // The texts are filled from resource templates; the misalignment
                                // text is set only when DataFragmentedFiles has a value.
                                itm.FileFragmentationTxt = string.Format(Resources.PA_DD_Template_File_fragmentation, itm.FileFragmentation.Value);
                                if (itm.DataFragmentedFiles.HasValue)
                                    itm.DataFragmentedFilesTxt = string.Format(Resources.PA_DD_Template_File_misalignment, itm.DataFragmentedFiles.Value);
                            }));

                            // The chart is attached on the worker thread, and only when the tool's
                            // reported path equals the item's Drive string exactly.
                            if (chartValuesByPath.Count > 0)
                            {
                                if (chartValuesByPath.ContainsKey(itm.Drive))
                                {
                                    itm.ChartValues = chartValuesByPath[itm.Drive];
                                }
                            }

                            // Each item is added after its own text-update call, so both are
                            // queued in order for that item.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { DrivesEx.Add(itm); }));
                        }
                    }

                    // The cancel flag wins over any results that came back, so a canceled run
                    // shows the canceled phase even when items were returned.
                    if (true == cancelRequested)
                    {
                        SetCanceledState();
                    }
                    else
                    {
                        SetAnalyzeResultsState();
                    }
                }
                else
                {
                    // The state is set before the blocking call; this is the state that makes
                    // SystemEvents_SessionEnding veto a logoff.
                    SetOptimizingState();

                    // For every selected fixed drive that is not an SSD: Optimize.
                    // SSDs are intentionally SKIPPED. We cannot optimize them.
                    result = ToolModel.PerformDefragAction(talnenia.SDK.Interop.ActionEnum.Optimize, drives);

                    // Optimize results replace analyze entries by position, not by drive. If
                    // DrivesEx holds 2 items and 3 come back, the first two are replaced and the
                    // third is not shown.
                    int itmcount = 0;
                    foreach (DiskDefragItem itm in result.Items)
                    {
                        if (DrivesEx.Count > itmcount)
                        {
                            // The index is copied inside the loop so each queued call keeps its
                            // own value; capturing itmcount would give every call the final count.
                            int idx = itmcount;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { DrivesEx[idx] = itm; }));
                        }
                        itmcount += 1;
                    }

                    // Success publishes the completion event through SetOptimizedState, while a
                    // cancel does not.
                    if (true == cancelRequested)
                    {
                        SetCanceledState();
                    }
                    else
                    {
                        SetOptimizedState();
                    }
                }

                // Totals are summed across every returned drive for the summary texts.
                if (null != result)
                {
                    // Totals use long?, so one null item value turns the sum null through lifted
                    // addition. For example, 5 + null gives null, and the summary then treats the
                    // total as missing.
                    long? defraggedFilesFolders = 0;
                    long? defraggedDataFilesFolders = 0;

                    long? defraggedFilesSize = 0;
                    long? defraggedDataFilesSize = 0;

                    long? guiFilesLeft = 0;
                    long? guiDataFilesLeft = 0; 

                    long? guiFilesLeftSize = 0;
                    long? guiDataFilesLeftSize = 0;

                    foreach (DiskDefragItem diskitem in result.Items)
                    {
                        defraggedFilesFolders += diskitem.DeFragmentedFilesAndFolders;
                        defraggedFilesSize += diskitem.DeFragmentedFilesSize;

                        defraggedDataFilesFolders += diskitem.DataDeFragmentedFilesAndFolders;
                        defraggedDataFilesSize += diskitem.DataDeFragmentedFilesSize;

                        guiFilesLeft += diskitem.FragmentedFilesLeft;
                        guiFilesLeftSize += diskitem.FragmentedFilesLeftSize;

                        guiDataFilesLeft += diskitem.DataFragmentedFilesLeft;
                        guiDataFilesLeftSize += diskitem.DataFragmentedFilesLeftSize;
                    }

                    // The summary texts are built on the UI thread from the totals captured above.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        // Update File Summary for Data and File Defrag
                        DataDefragmentedFilesDisplay = "";
                        DefragmentedFilesDisplay = "";

                        // Counts are shown as plain strings; a null total becomes an empty string.
                        DefragmentedFiles = defraggedFilesFolders.ToString();
                        DataDefragmentedFiles = defraggedDataFilesFolders.ToString();

                        // The files text needs a positive count. For example, 12 files totalling 3
                        // MB give "(<formatted size>)" plus the template filled with the count,
                        // the size and the files left.
                        if (defraggedFilesFolders != null && defraggedFilesFolders > 0)
                        {
                            DefragmentedFilesSize = "(" + talnenia.Controller.Utils.FormatBytes(defraggedFilesSize.Value) + ")";
                            DefragmentedFilesDisplay = string.Format(Resources.DefragmentedFilesDisplayTemplate, DefragmentedFiles, DefragmentedFilesSize, guiFilesLeft);
                        }

                        // The data text needs a non-null count and a positive size.
                        if (defraggedDataFilesFolders != null && defraggedDataFilesSize > 0)
                        {
                            DataDefragmentedFilesSize = "(" + talnenia.Controller.Utils.FormatBytes(defraggedDataFilesSize.Value) + ")";
                            DataDefragmentedFilesDisplay = string.Format(Resources.AcceleratedFilesDisplayTemplate, DataDefragmentedFiles, DataDefragmentedFilesSize, guiDataFilesLeft);
                        }

                        // When both sizes are null or zero, both displays get the no-defrag texts,
                        // overriding anything set above. For example, a count of 3 with a size of
                        // 0 still ends here.
                        if ((defraggedDataFilesSize == null || defraggedDataFilesSize == 0) && (defraggedFilesSize == null || defraggedFilesSize == 0))
                        {
                            DefragmentedFilesDisplay = Resources.DefragmentedFilesDisplayNoDefreg;
                            DataDefragmentedFilesDisplay = Resources.DataDefragmentedFilesDisplayNoDefreg;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It shows the in-progress flag, clears the drive list, runs the
        /// storage scan and lists the fixed drives it finds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformStorageInfoAnalyze()
        {
            try
            {
                // Set directly from the worker thread, before the clear below is queued.
                Grid_AnalysisInProgressVisibility = true;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { Drives.Clear(); }));              

                // The scan runs synchronously on this worker thread, and the result is cast to
                // StorageInfoToolResult.
                StorageInfoTool tool = new StorageInfoTool("ToolModel-StorageInfo");
                StorageInfoToolResult result = (StorageInfoToolResult)tool.Analyze(false);

                Grid_AnalysisInProgressVisibility = false;

                // A null result or an empty list leaves Drives cleared and the analyze flag
                // unchanged.
                if (result != null && result.LDrives?.Count > 0)
                {
                    // Enabled if any reported drive is a non-SSD NTFS drive, fixed or not; the
                    // timer recomputes this from the selection within a second.
                    AnalyzeSelectedbuttonEnabled = false;
                    
                    foreach (LDriveItem itm in result.LDrives)
                    {
                        if (itm.IsSSD == false && itm.IsNTFS == true)
                        {
                            AnalyzeSelectedbuttonEnabled = true;
                        }

                        // Only fixed drives are listed, so removable drives never reach the
                        // analyze or optimize lists.
                        if (itm.Fixed)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { Drives.Add(itm); }));                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Each state setter writes all six flags, so exactly one is true afterwards and the view
        /// can show one panel per phase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOptimizingState()
        {
            IsOptimizingState = true;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        /// <summary>
        /// Enables Optimize when any listed drive, selected or not, is a non-SSD NTFS drive, then
        /// switches to the results phase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnalyzeResultsState()
        {
            // Starting from false means a list with no qualifying drive keeps Optimize disabled.
            OptimizeSelectedButtonEnable = false;
            foreach (LDriveItem drv in Drives)
            {
                if (drv.IsSSD == false && drv.IsNTFS == true)
                {
                    OptimizeSelectedButtonEnable = true;
                }
            }

            IsOptimizingState = false;
            IsAnalyzeResultsState = true;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnalyzingDriveState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = true;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSelectDriveState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = true;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        /// <summary>
        /// Enters the finished phase and publishes 190 on HomePageToolRepairedEvent; only a run
        /// that ends without a cancel reaches this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOptimizedState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = true;
            IsCanceledState = false;

            ((CompositePresentationEvent<int>)aggregator.GetEvent<HomePageToolRepairedEvent>()).Publish(190);
        }

        /// <summary>
        /// Entered when cancelRequested is set as a run ends, from the Cancel button or a suspend.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCanceledState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_ResetCancel(object sender, ToolCancelEventArg e)
        {
        }

        /// <summary>
        /// Total defragmented files and folders as text, set by PerformToolAction's summary step.
        /// </summary>
        private string defragmentedFiles;

        public string DefragmentedFiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defragmentedFiles; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref defragmentedFiles, value, "DefragmentedFiles"); }
        }

        private string dataDefragmentedFiles;

        public string DataDefragmentedFiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dataDefragmentedFiles; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref dataDefragmentedFiles, value, "DataDefragmentedFiles"); }
        }

        /// <summary>
        /// Text from the files summary template, or the no-defrag text when both size totals are
        /// null or zero.
        /// </summary>
        private string defragmentedFilesDisplay;

        public string DefragmentedFilesDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defragmentedFilesDisplay; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref defragmentedFilesDisplay, value, "DefragmentedFilesDisplay"); }
        }

        private string dataDefragmentedFilesDisplay;

        public string DataDefragmentedFilesDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dataDefragmentedFilesDisplay; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref dataDefragmentedFilesDisplay, value, "DataDefragmentedFilesDisplay"); }
        }

        /// <summary>
        /// Formatted data size in parentheses; set only when the data size total is positive.
        /// </summary>
        private string dataDefragmentedFilesSize;

        public string DataDefragmentedFilesSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dataDefragmentedFilesSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref dataDefragmentedFilesSize, value, "DataDefragmentedFilesSize"); }
        }

        private string defragmentedFilesSize;

        public string DefragmentedFilesSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defragmentedFilesSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref defragmentedFilesSize, value, "DefragmentedFilesSize"); }
        }

        /// <summary>
        /// Written both from the UI thread, through the dispatcher, and directly from the progress
        /// handler's thread.
        /// </summary>
        private string currentlyProcessingFile;

        public string CurrentlyProcessingFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return currentlyProcessingFile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref currentlyProcessingFile, value, "CurrentlyProcessingFile"); }
        }

        /// <summary>
        /// Computed only in SetAnalyzeResultsState from the listed drives' types.
        /// </summary>
        private bool optimizeSelectedButtonEnable;

        public bool OptimizeSelectedButtonEnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return optimizeSelectedButtonEnable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref optimizeSelectedButtonEnable, value, "OptimizeSelectedButtonEnable"); }
        }

        /// <summary>
        /// Written by the storage scan and by the one-second timer, both off the UI thread.
        /// </summary>
        private bool analyzeSelectedButtonEnabled;

        public bool AnalyzeSelectedbuttonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return analyzeSelectedButtonEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref analyzeSelectedButtonEnabled, value, "AnalyzeSelectedbuttonEnabled"); }
        }

        /// <summary>
        /// Also read by the session-ending and power handlers to decide whether to veto or cancel.
        /// </summary>
        private bool isOptimizingState;

        public bool IsOptimizingState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isOptimizingState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isOptimizingState, value, "IsOptimizingState"); }
        }

        /// <summary>
        /// True only while PerformStorageInfoAnalyze is waiting on the storage scan.
        /// </summary>
        private bool analysisInProgressVisibility;

        public bool Grid_AnalysisInProgressVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return analysisInProgressVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref analysisInProgressVisibility, value, "Grid_AnalysisInProgressVisibility"); }
        }

        private bool isAnalyzeResultsState;

        public bool IsAnalyzeResultsState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isAnalyzeResultsState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isAnalyzeResultsState, value, "IsAnalyzeResultsState"); }
        }

        private bool isCanceledState;

        public bool IsCanceledState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isCanceledState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isCanceledState, value, "IsCanceledState"); }
        }

        /// <summary>
        /// Read by the power handler, so a suspend during analysis cancels the run.
        /// </summary>
        private bool isAnalyzingDriveState;

        public bool IsAnalyzingDriveState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isAnalyzingDriveState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isAnalyzingDriveState, value, "IsAnalyzingDriveState"); }
        }

        private bool isSelectDriveState;

        public bool IsSelectDriveState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isSelectDriveState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isSelectDriveState, value, "IsSelectDriveState"); }
        }

        private bool isOptimizedState;

        public bool IsOptimizedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isOptimizedState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref isOptimizedState, value, "IsOptimizedState"); }
        }

        /// <summary>
        /// True when the view was loaded with action id 0; always the opposite of
        /// ProgramAccelerator after a load.
        /// </summary>
        private bool diskDefrag;

        public bool DiskDefrag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return diskDefrag; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref diskDefrag, value, "DiskDefrag"); }
        }


        /// <summary>
        /// True for any nonzero action id.
        /// </summary>
        private bool programAccelerator;

        public bool ProgramAccelerator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return programAccelerator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref programAccelerator, value, "ProgramAccelerator"); }
        }

        /// <summary>
        /// Header texts copied from the current tool on each load.
        /// </summary>
        private string txtHeaderToolName;

        public string TxtHeaderToolName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return txtHeaderToolName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref txtHeaderToolName, value, "TxtHeaderToolName"); }
        }

        private string txtHeaderToolDescription;

        public string TxtHeaderToolDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return txtHeaderToolDescription; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref txtHeaderToolDescription, value, "TxtHeaderToolDescription"); }
        }

        private string txtMisalignedNumber;

        public string Txt_Misaligned_number
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return txtMisalignedNumber; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref txtMisalignedNumber, value, "Txt_Misaligned_number"); }
        }

        private string txtMisalignedSize;

        public string Txt_Misaligned_size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return txtMisalignedSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref txtMisalignedSize, value, "Txt_Misaligned_size"); }
        }

        /// <summary>
        /// Fixed drives from the storage scan; the user's selections are read from these items by
        /// the buttons, the timer and the progress handler.
        /// </summary>
        private ObservableCollection<talnenia.SDKModels.LDriveItem> driveItems;

        public ObservableCollection<LDriveItem> Drives
        {            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref driveItems, value, "Drives"); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return driveItems; }
        }

        private ObservableCollection<DiskDefragItem> defragItems;

        /// <summary>
        /// Per-drive results: filled by an analyze run and replaced item by item, by position,
        /// after an optimize run.
        /// </summary>
        public ObservableCollection<talnenia.SDKModels.DiskDefragItem> DrivesEx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defragItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetProperty(ref defragItems, value, "DrivesEx"); }
        }
    }
}
