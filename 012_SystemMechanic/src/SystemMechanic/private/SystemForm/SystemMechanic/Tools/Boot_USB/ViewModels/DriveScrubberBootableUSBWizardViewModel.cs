/*
 * A WPF view model runs a wizard that prepares a bootable USB flash drive. It lists the eligible
 * USB drives, downloads a Linux boot image when the analysis reports none, and then asks a
 * DriveScrubberTool to write it to the chosen drive. Setup starts from a Prism event handled by
 * OnViewLoadedEvent: it starts WMI USB-arrival monitoring, subscribes to the tool's begin,
 * progress and end events, and runs an analysis on a worker thread. The Set*State methods make one
 * of six bound state flags true and mirror it in the private toolState, while a one-second timer
 * feeds a shared counter used for the remaining-time estimate. A cancel flag set by the Cancel
 * command decides, in the download-completed and action-end handlers, whether the wizard resets,
 * shows cancelled, or moves on.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System.Xaml;
using System.Management;
using ProgressEventArgs = talnenia.SDKModels.ProgressEventArgs;


namespace SM.DriveScrubber.ViewModels
{
    /// <summary>
    /// MEF exports one shared instance, so the fields below keep their values between visits to the
    /// wizard unless OnViewLoadedEvent or SetInitialState resets them.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(DriveScrubberBootableUSBWizardViewModel))]
    public class DriveScrubberBootableUSBWizardViewModel : NotificationObject, IDisposable
    {
        #region Variables
        /// <summary>
        /// Used only to subscribe to the wizard-selected event in the constructor.
        /// </summary>
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Null until OnViewLoadedEvent runs, which is why Cancel uses the null-conditional call
        /// and Exit checks before unsubscribing.
        /// </summary>
        DriveScrubberTool ToolModel = null;
        /// <summary>
        /// Set by CancelButtonClicked and read by client_DownloadFileCompleted and
        /// ToolModel_ActionEnd. It is cleared on view load and after a failed or cancelled
        /// download.
        /// </summary>
        bool toolCanceled = false;
        /// <summary>
        /// Holds only the drive letter cut from the selected list entry; this is the value passed
        /// to PerformDriveScrubberRepair.
        /// </summary>
        private string selectedDriveName = String.Empty;
        /// <summary>
        /// Mirrors whichever bound state flag is true, so progress and end handlers can skip
        /// switching to a state they are already in.
        /// </summary>
        ToolState toolState;
        /// <summary>
        /// One-second timer created by StartDownload and ToolModel_ActionBegin, and stopped and
        /// cleared when the download completes or the tool action ends.
        /// </summary>
        private System.Timers.Timer eTATimer = null;
        /// <summary>
        /// Counts timer ticks since the last remaining-time recalculation; each recalculation
        /// resets it to zero.
        /// </summary>
        int TimeInSeconds = 0;
        /// <summary>
        /// Seconds counted between the last two recalculations; the ETA formulas multiply it by the
        /// percentage still left.
        /// </summary>
        Double AvgTimePerPercent = 0;

        bool isDriveAvailable = false;
        /// <summary>
        /// Created inside StartDownload's worker task and disposed when the download completes or
        /// the view model is disposed.
        /// </summary>
        private WebClient client;
        /// <summary>
        /// Filled from the analysis result; decides whether Format downloads the image first or
        /// starts writing the drive at once.
        /// </summary>
        bool isLinuxBootImageAvailable = false;
        /// <summary>
        /// WMI watcher that reports newly attached USB hubs so the drive list can be rebuilt.
        /// </summary>
        ManagementEventWatcher watcher;

        private int downloadProgress = 0;
        private ObservableCollection<EligibleDrive> eligibleDriveList;
        private string selectedDriveDisplayName = String.Empty;
        private string timeRemaining = String.Empty;
        private string bootImageSize = String.Empty;
        private bool isFormatButtonEnabled = false;
        private bool initialState = true;
        private bool formattingState = false;
        private bool imageDownloadingState = false;
        private bool installingState = false;
        private bool completedState = false;
        private bool canceledState = false;
        private int formattingProgress = 0;
        private int installingProgress = 0;
        /// <summary>
        /// Bound index into EligibleDriveList of the drive the user picked;
        /// FormatButtonCommandClicked reads it.
        /// </summary>
        private int eligibleDriveListIdx = 0;
        #endregion

        #region Public members

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        [ImportingConstructor]
        public DriveScrubberBootableUSBWizardViewModel(IEventAggregator eventAggregator)
        {
            // Exceptions are logged and not rethrown, so construction still completes if the
            // subscription or command setup throws.
            try
            {
                this._eventAggregator = eventAggregator;
                // Each time the wizard is selected this fires OnViewLoadedEvent, which does the
                // real setup; the constructor itself starts no work.
                _eventAggregator.GetEvent<DriveScrubberBootableUSBWizardSelectedEvent>().Subscribe(OnViewLoadedEvent);
                ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
                FormatButtonCommand = new DelegateCommand(FormatButtonCommandClicked);
                CancelButtonCommand = new DelegateCommand(CancelButtonClicked);

                // This collection instance is kept for the life of the view model;
                // PerformToolAnalyze clears and refills it through the dispatcher.
                EligibleDriveList = new ObservableCollection<EligibleDrive>();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Gets the Exit button command.
        /// </summary>
        public ICommand ExitButtonCommand { get; set; }

        /// <summary>
        /// Gets the Format button command.
        /// </summary>
        public ICommand FormatButtonCommand { get; set; }

        /// <summary>
        /// Gets the Cancel button command.
        /// </summary>
        public ICommand CancelButtonCommand { get; set; }

        #endregion

        #region Private members
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void FormatButtonCommandClicked()
        {
            // Relies on EligibleDriveList holding an entry at EligibleDriveListIdx; the Format
            // button is enabled only after an analysis found at least one drive.
            selectedDriveName = EligibleDriveList[EligibleDriveListIdx].DriveName;
            // List entries are "drive label" strings built in PerformToolAnalyze, so only the
            // first character is kept; an entry built from E:\ yields "E".
            selectedDriveName = selectedDriveName[0].ToString();
            SelectedDriveName = selectedDriveName;
            
            // When the analysis found the boot image already present, the download step is
            // skipped.
            if(isLinuxBootImageAvailable == true)
            {
                // The repair runs on a worker thread and is not awaited here, so the formatting
                // state is shown at once while the tool works.
                StartToolRepairThread();
                SetFormattingState();
            }
            else
            {
                // The download state is set before the download starts, so the progress panel is
                // visible when the first progress event arrives.
                SetImageDownloadingState();
                StartDownload();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartDownload()
        {
            // Start timer here
            eTATimer = new System.Timers.Timer();
            // During the download the timer ticks feed TimeInSeconds, which
            // client_DownloadProgressChanged turns into the remaining-time text.
            eTATimer.Elapsed += ETATimeEvent;
            eTATimer.Interval = 1000;
            eTATimer.Start();
            // DownloadFileAsync returns as soon as the transfer is queued, so this task ends
            // quickly. Progress and completion are then reported through the two handlers attached
            // below.
            await Task.Run(()=>
            {
                client = new WebClient();
                client.DownloadProgressChanged += client_DownloadProgressChanged;
                client.DownloadFileCompleted += client_DownloadFileCompleted;
                // The image is written straight to the file path in AppProperties; the completion
                // handler deletes this file when the download fails or is cancelled.
                client.DownloadFileAsync(new Uri(BackendConstants.DS_LinuxISO_URL), AppProperties.Instance.DSLinuxISOFile);
            });
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // WebClient events need not arrive on the UI thread, so bound properties are updated
            // through the dispatcher at Background priority.
            Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Background,
                        new Action(() =>
                        {
                            DownloadProgress = e.ProgressPercentage;
                            // The size text is filled from the reported byte count only when the
                            // analysis left it empty, and it is set just once.
                            if (String.IsNullOrEmpty(BootImageSize))
                            {
                                BootImageSize = talnenia.Controller.Utils.FormatBytes(e.TotalBytesToReceive);
                            }

                            #region Display ETA

                            // A new estimate is produced only after at least two timer ticks since
                            // the previous one; between recalculations the last text stays shown.
                            if (TimeInSeconds >= 2)
                            {
                                AvgTimePerPercent = TimeInSeconds;                        // Get the latest average time for one percent conpletion
                                TimeInSeconds = 0;

                                //Calculate ETA
                                int totalTimeInSec = (int)Math.Round((100 - e.ProgressPercentage) * AvgTimePerPercent);
                                // Example: AvgTimePerPercent 2 at 40 percent gives round(60 * 2) =
                                // 120 seconds, so min is 2 and sec is 0.
                                int min = (totalTimeInSec / 60);
                                int sec = totalTimeInSec - (min * 60);
                                string ETAMinSec = min.ToString() + Constants.MinuteSymbol + sec.ToString() + Constants.SecondSymbol;
                                TimeRemaining = ETAMinSec;
                            }
                            #endregion
                        }));
        }

        /// <summary>
        /// Runs for success, error and cancellation alike. The timer is stopped first so
        /// TimeInSeconds stops growing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (eTATimer != null)
            {
                eTATimer.Stop();
                eTATimer = null;
            }
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // Formatting follows only when the user did not press Cancel and the transfer
                // reported no error. A cancelled WebClient download reaches the else branch
                // because toolCanceled is already true.
                if (toolCanceled == false && e.Error == null)
                {
                    // Start formatting thread
                    StartToolRepairThread();
                    SetFormattingState();
                }
                else
                {
                    // cleanup temp files
                    if (File.Exists(AppProperties.Instance.DSLinuxISOFile))
                    {
                        File.Delete(AppProperties.Instance.DSLinuxISOFile);
                    }
                    // Clearing the flag before the rescan lets the next Format run without being
                    // treated as cancelled.
                    toolCanceled = false;
                    SetInitialState();
                    // The drive list and image availability are rebuilt so the user can start
                    // again from the first wizard page.
                    StartToolAnalyzeThread();
                }
            }));
            // Runs right after queuing the UI work; the queued lambda does not touch the client.
            if (client != null)
            {
                client.Dispose();
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void CancelButtonClicked()
        {
            // The flag is set before cancelling so that the end and completion handlers, which may
            // run as a result, already see it. Either call is skipped when its object does not
            // exist.
            toolCanceled = true;
            ToolModel?.CancelAction();
            client?.CancelAsync();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void ExitButtonClicked()
        {
            // Detaching keeps this shared view model from reacting to the old tool; the next view
            // load attaches a new one.
            if (ToolModel != null)
            {
                ToolModel.OnResetCancel -= ToolModel_ResetCancel;
                ToolModel.OnActionProgress -= ToolModel_ActionProgress;
                ToolModel.OnActionEnd -= ToolModel_ActionEnd;
                ToolModel.OnActionBegin -= ToolModel_ActionBegin;
            }

            // USB arrival events would otherwise keep rescanning drives after the wizard is left.
            // The ETA timer and download client are not touched here.
            StopUSBEventsMonitoring();
            AppContext.DisplayPreviousView();

        }

        /// <summary>
        /// Runs on a timer thread-pool thread and only counts seconds; the progress handlers read
        /// and reset the count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void ETATimeEvent(object source, ElapsedEventArgs e)
        {
            TimeInSeconds++;
        }

        /// <summary>
        /// When the view is loaded
        /// </summary>
        /// <param name="toolId"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void OnViewLoadedEvent(object toolId)
        {
            try
            {
                // Without the DriveScrubber entitlement nothing is started: no monitoring, tool,
                // or analysis.
                if (EntitlementController.IsDriveScrubber == false)
                {
                    return;
                }

                // Monitoring starts before the first analysis so a drive plugged in while the
                // wizard is open triggers a rescan.
                StartUSBEventsMonitoring();

                // A fresh tool is created on every load, and its handlers are attached before the
                // analysis starts so no begin or end event is missed.
                ToolModel = new DriveScrubberTool(ApplicationConstants.ProductTool_DriveScrubber);
                ToolModel.OnResetCancel += ToolModel_ResetCancel;
                ToolModel.OnActionProgress += ToolModel_ActionProgress;
                ToolModel.OnActionEnd += ToolModel_ActionEnd;
                ToolModel.OnActionBegin += ToolModel_ActionBegin;

                // Each load starts uncancelled and on the initial page, whatever the last visit
                // left behind.
                toolCanceled = false;
                SetInitialState();
                StartToolAnalyzeThread();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_ActionBegin(object sender, ActionEventArgs e)
        {
            // Rollback actions are excluded from timing and from the state changes in
            // ToolModel_ActionEnd.
            if (e.Action == ToolAction.DriveScrubberRollback)
            {
                return;
            }
            // A new timer starts for each tool action, so its ETA counts only seconds spent in
            // that action.
            eTATimer = new System.Timers.Timer();
            eTATimer.Elapsed += ETATimeEvent;
            eTATimer.Interval = 1000;
            eTATimer.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_ActionEnd(object sender, ActionEventArgs e)
        {
            // As in ActionBegin, rollback endings leave the state and timer as they are.
            if (e.Action == ToolAction.DriveScrubberRollback)
            {
                return;
            }
            // The cancel flag picks the final page. The toolState checks avoid reapplying a state
            // that is already shown.
            if (toolCanceled)
            {
                if (toolState != ToolState.Cancelled)
                {
                    SetCancelledState();
                }
            }
            else if (toolState != ToolState.Completed)
            {
                SetCompletedState();
            }

            // Stopping and clearing the timer here ends the ETA count for the finished action.
            if (eTATimer != null)
            {
                eTATimer.Stop();
                eTATimer = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        void ToolModel_ActionProgress(object sender, ProgressEventArgs e)
        {
            string msg = e.Msg;
            // Progress events without a message are ignored entirely, including for ETA purposes.
            if (msg == null)
            {
                return;
            }

            switch (msg)
            {
                // Only the SelfProtect message switches to the installing phase; every other
                // message is counted as formatting progress.
                case Constants.SelfProtect:
                    if (toolState != ToolState.Installing)
                    {
                        SetInstallingState();
                    }
                    // The value from e.Completed is shown as-is; the ETA below also treats it as a
                    // percentage of 0 to 100.
                    InstallingProgress = e.Completed;
                    break;
                default:
                    if (toolState != ToolState.Formatting)
                    {
                        SetFormattingState();
                    }
                    FormattingProgress = e.Completed;
                    break;
            }
            // Display ETA
            #region Display ETA
            if (TimeInSeconds >= 10)
            {
                // Here the estimate waits for at least ten ticks, against two during the download.
                // For example, 10 seconds at 70 percent gives round(30 * 10) = 300 seconds, shown
                // as 5 and 0.
                AvgTimePerPercent = TimeInSeconds;                        // Get the latest average time for one percent conpletion
                TimeInSeconds = 0;
				//Calculate ETA
                int totalTimeInSec = (int)Math.Round((100 - e.Completed) * AvgTimePerPercent);
                int min = (totalTimeInSec / 60);
                int sec = totalTimeInSec - (min * 60);
                string ETAMinSec = min.ToString() + Constants.MinuteSymbol + sec.ToString() + Constants.SecondSymbol;
				TimeRemaining = ETAMinSec;
            }
            #endregion
        }

        /// <summary>
        /// Attached and detached with the other tool events but performs no action.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModel_ResetCancel(object sender, ToolCancelEventArg e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void StartUSBEventsMonitoring()
        {
            // A new watcher is created on every view load; StopUSBEventsMonitoring and Dispose
            // release the current one.
            watcher = new ManagementEventWatcher();
            
            // WITHIN 2 makes WMI poll every two seconds for newly created Win32_USBHub instances,
            // so a new drive is reported within about that delay.
            WqlEventQuery query = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE " +
                "TargetInstance ISA 'Win32_USBHub'");
            watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
            watcher.Query = query;
            // Start is asynchronous; watcher_EventArrived is then called on a WMI thread, not the
            // UI thread.
            watcher.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void StopUSBEventsMonitoring()
        {
            // The null check lets Exit run even when the view never loaded or the entitlement
            // check returned early.
            if (watcher != null)
            {
                watcher.Stop();
                watcher = null;
            }
        }

        /// <summary>
        /// Any new USB hub returns the wizard to its initial page and rescans, since the set of
        /// eligible drives may have changed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // USB is connected. Try to get usb flash drive details.
            SetInitialState();
            StartToolAnalyzeThread();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartToolAnalyzeThread()
        {
            try
            {
                // Awaiting inside the try makes an exception thrown by the analysis task get
                // logged; otherwise, in an async void method, it would go unobserved.
                await Task.Run(() => PerformToolAnalyze());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartToolRepairThread()
        {
            try
            {
                // Same pattern as the analysis launcher: the repair runs on a thread-pool thread
                // and its exceptions are logged.
                await Task.Run(() => PerformToolRepair());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformToolRepair()
        {
            try
            {
                DriveScrubberToolResult result = null;
                // Progress and completion reach the wizard through the tool's events rather than
                // through this result.
                result = ToolModel.PerformDriveScrubberRepair(selectedDriveName, false, true, TWipeMethods.Linux, "", 1, true);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDriveLabel(string drive)
        {
            // The label lookup is best-effort. DriveInfo.VolumeLabel throws for a drive that is
            // not ready, and that exception is caught by PerformToolAnalyze's handler.
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo d in allDrives)
            {
                // This is a substring match on the root name, so the first drive whose name
                // contains the given text supplies the label.
                if (d.Name.Contains(drive))
                {
                    return d.VolumeLabel;
                }
            }
            // No match leaves the list entry as the drive name followed by a trailing space.
            return string.Empty;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformToolAnalyze()
        {
            try
            {
                // The Clear is queued before any Add below at the same priority. The dispatcher
                // runs them in that order, so stale entries are gone before the new ones appear.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new Action(() =>
                    {
                        EligibleDriveList.Clear();
                    }));
                DriveScrubberToolResult result = null;
                // Runs on the worker thread; the analysis result is cast to the drive scrubber
                // result type.
                result = (DriveScrubberToolResult)ToolModel.Analyze(false);
                // Both flags start false and become true only if the result lists at least one USB
                // drive.
                IsDriveAvailable = false;
                IsFormatButtonEnabled = false;

                if (result != null)
                {
                    // The size reported here may later be kept by the download handler, which
                    // fills BootImageSize only when it is empty.
                    BootImageSize = result.BootImageSize;
                    isLinuxBootImageAvailable = result.LinuxBootImageAvailable;

                    foreach (USBDriveItem item in result.USBDrivesList)
                    {
                        // The display text is the drive followed by its volume label;
                        // FormatButtonCommandClicked later keeps only its first character.
                        EligibleDrive drive = new EligibleDrive { DriveName = item.Drive + " " + GetDriveLabel(item.Drive) };
                        Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Background,
                        new Action(() =>
                        {
                            EligibleDriveList.Add(drive);
                            // The index is reset after each queued Add, so the selection points at
                            // the first entry once the list is filled.
                            EligibleDriveListIdx = 0;
                        }));
                        IsDriveAvailable = true;
                        IsFormatButtonEnabled = true;
                        EligibleDriveListIdx = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInitialState()
        {
            // Returning to the initial page also clears the tick count, both progress bars and the
            // selection. The download progress and remaining-time text keep their last values.
            toolState = ToolState.Initial;

            TimeInSeconds = 0;
            FormattingProgress = 0;
            InstallingProgress = 0;
            EligibleDriveListIdx = 0;

            // The six bound flags drive which wizard panel is visible; each Set*State method sets
            // one true and the other five false.
            InitialState = true;
            FormattingState = false;
            InstallingState = false;
            CanceledState = false;
            CompletedState = false;
            ImageDownloadingState = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFormattingState()
        {
            // Used when the repair begins, or when a progress message other than SelfProtect
            // arrives.
            toolState = ToolState.Formatting;

            InitialState = false;
            FormattingState = true;
            InstallingState = false;
            CanceledState = false;
            CompletedState = false;
            ImageDownloadingState = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInstallingState()
        {
            // Entered from ToolModel_ActionProgress when the SelfProtect message appears.
            toolState = ToolState.Installing;

            InitialState = false;
            FormattingState = false;
            InstallingState = true;
            CanceledState = false;
            CompletedState = false;
            ImageDownloadingState = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCancelledState()
        {
            // Reached only from ToolModel_ActionEnd while toolCanceled is true.
            toolState = ToolState.Cancelled;

            InitialState = false;
            FormattingState = false;
            InstallingState = false;
            CanceledState = true;
            CompletedState = false;
            ImageDownloadingState = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCompletedState()
        {
            // Reached from ToolModel_ActionEnd when the action ended without a cancel request.
            toolState = ToolState.Completed;

            InitialState = false;
            FormattingState = false;
            InstallingState = false;
            CanceledState = false;
            CompletedState = true;
            ImageDownloadingState = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetImageDownloadingState()
        {
            // Set by FormatButtonCommandClicked just before StartDownload when no boot image is
            // available.
            toolState = ToolState.ImageDownload;

            InitialState = false;
            FormattingState = false;
            InstallingState = false;
            CanceledState = false;
            CompletedState = false;
            ImageDownloadingState = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Releases what may still be running: the ETA timer, the USB watcher and the download
            // client. Each is checked for null because any may never have been created.
            if (eTATimer != null)
            {
                eTATimer.Stop();
                eTATimer.Dispose();
                eTATimer = null;
            }

            if (watcher != null)
            {
                watcher.Stop();
                watcher.Dispose();
                watcher = null;
            }

            if (client != null)
            {
                client.Dispose();
            }
        }
        #endregion

        #region BindingProperties

        #region DownloadProgress
        /// <summary>
        /// Gets/Sets the value to  DownloadProgress 
        /// </summary>
        public int DownloadProgress
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return downloadProgress;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like every bound property below, change notification is raised only when the
                // value actually differs, so repeated progress values cause no UI refresh.
                if (downloadProgress != value)
                {
                    downloadProgress = value;
                    RaisePropertyChanged(() => DownloadProgress);
                }
            }
        }
        #endregion DownloadProgress

        #region EligibleDriveList    
        /// <summary>
        /// Gets/Sets the value to EligibleDriveList
        /// </summary>
        public ObservableCollection<EligibleDrive> EligibleDriveList
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return eligibleDriveList;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Notification fires only when the collection instance is replaced; adding or
                // removing drives is reported by the ObservableCollection itself.
                if (eligibleDriveList != value)
                {
                    eligibleDriveList = value;
                    RaisePropertyChanged(() => EligibleDriveList);
                }
            }
        }
        #endregion EligibleDriveList

        #region IsDriveAvailable
        public bool IsDriveAvailable
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isDriveAvailable;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isDriveAvailable != value)
                {
                    isDriveAvailable = value;
                    RaisePropertyChanged(() => IsDriveAvailable);
                }
            }
        }
        #endregion

        #region SelectedDriveName
        /// <summary>
        /// Gets/Sets the value to SelectedDriveName
        /// </summary>
        public string SelectedDriveName
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Backed by selectedDriveDisplayName, but FormatButtonCommandClicked stores only
                // the drive letter here.
                return selectedDriveDisplayName;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (selectedDriveDisplayName != value)
                {
                    selectedDriveDisplayName = value;
                    RaisePropertyChanged(() => SelectedDriveName);
                }
            }
        }
        #endregion

        #region TimeRemaining
        /// <summary>
        /// Gets/Sets the value to Time Remaining
        /// </summary>
        public string TimeRemaining
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return timeRemaining;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (timeRemaining != value)
                {
                    timeRemaining = value;
                    RaisePropertyChanged(() => TimeRemaining);
                }
            }
        }
        #endregion

        #region BootImageSize
        /// <summary>
        /// Gets/Sets the value to BootImageSize
        /// </summary>
        public string BootImageSize
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bootImageSize;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (bootImageSize != value)
                {
                    bootImageSize = value;
                    RaisePropertyChanged(() => BootImageSize);
                }
            }
        }
        #endregion

        #region IsFormatButtonEnabled
        /// <summary>
        /// Gets/Sets the value to IsFormatButtonEnabled
        /// </summary>
        public bool IsFormatButtonEnabled
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isFormatButtonEnabled;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isFormatButtonEnabled != value)
                {
                    isFormatButtonEnabled = value;
                    RaisePropertyChanged(() => IsFormatButtonEnabled);
                }
            }
        }
        #endregion

        #region InitialState
        /// <summary>
        /// Gets/Sets the value to InitialState
        /// </summary>
        public bool InitialState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return initialState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (initialState != value)
                {
                    initialState = value;
                    RaisePropertyChanged(() => InitialState);
                }
            }
        }
        #endregion

        #region FormattingState
        /// <summary>
        /// Gets/Sets the value to FormattingState
        /// </summary>
        public bool FormattingState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return formattingState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (formattingState != value)
                {
                    formattingState = value;
                    RaisePropertyChanged(() => FormattingState);
                }
            }
        }
        #endregion

        #region ImageDownloadingState
        /// <summary>
        /// Gets/Sets the value to ImageDownloadingState
        /// </summary>
        public bool ImageDownloadingState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return imageDownloadingState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (imageDownloadingState != value)
                {
                    imageDownloadingState = value;
                    RaisePropertyChanged(() => ImageDownloadingState);
                }
            }
        }
        #endregion

        #region InstallingState
        /// <summary>
        /// Gets/Sets the value to InstallingState
        /// </summary>
        public bool InstallingState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return installingState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (installingState != value)
                {
                    installingState = value;
                    RaisePropertyChanged(() => InstallingState);
                }
            }
        }
        #endregion

        #region CompletedState
        /// <summary>
        /// Gets/Sets the value to CompletedState
        /// </summary>
        public bool CompletedState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return completedState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (completedState != value)
                {
                    completedState = value;
                    RaisePropertyChanged(() => CompletedState);
                }
            }
        }
        #endregion

        #region CanceledState
        /// <summary>
        /// Gets/Sets the value to CanceledState
        /// </summary>
        public bool CanceledState
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return canceledState;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (canceledState != value)
                {
                    canceledState = value;
                    RaisePropertyChanged(() => CanceledState);
                }
            }
        }
        #endregion

        #region FormattingProgress
        /// <summary>
        /// Gets/Sets the value to FormattingProgress
        /// </summary>
        public int FormattingProgress
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return formattingProgress;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (formattingProgress != value)
                {
                    formattingProgress = value;
                    RaisePropertyChanged(() => FormattingProgress);
                }
            }
        }
        #endregion

        #region InstallingProgress
        /// <summary>
        /// Gets/Sets the value to InstallingProgress
        /// </summary>
        public int InstallingProgress
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return installingProgress;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (installingProgress != value)
                {
                    installingProgress = value;
                    RaisePropertyChanged(() => InstallingProgress);
                }
            }
        }
        #endregion

        #region EligibleDriveListIdx
        /// <summary>
        /// Gets/Sets the value to EligibleDriveListIdx
        /// </summary>
        public int EligibleDriveListIdx
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reset to zero by SetInitialState and whenever PerformToolAnalyze adds drives, so
                // a rescan always selects the first drive.
                return eligibleDriveListIdx;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (eligibleDriveListIdx != value)
                {
                    eligibleDriveListIdx = value;
                    RaisePropertyChanged(() => EligibleDriveListIdx);
                }
            }
        }
        #endregion

        #endregion BindingProperties

        /// <summary>
        /// List item bound in the drive selector; DriveName carries the drive and its volume label
        /// separated by a space.
        /// </summary>
        public class EligibleDrive
        {
            public string DriveName { get; set; }
        }

        // Capture tool state 
        private enum ToolState
        {
            /// <summary>
            /// The starting page, set by SetInitialState on view load, after a failed download and
            /// on every USB arrival.
            /// </summary>
            Initial,
            Formatting,
            Installing,

            /// <summary>
            /// Cancelled and Completed are the two end states chosen in ToolModel_ActionEnd.
            /// </summary>
            Cancelled,
            Completed,

            /// <summary>
            /// Shown while the boot image is downloaded, before the drive is formatted.
            /// </summary>
            ImageDownload
        }
    }
}
