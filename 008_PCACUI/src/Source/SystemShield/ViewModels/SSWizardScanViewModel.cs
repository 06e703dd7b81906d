/*
 * Drives an antivirus scan wizard screen: it waits for an event carrying a scan path, runs the
 * scan on a background task through AVScanner, and exposes counters, state flags and a collection
 * of detections for binding. Progress comes back through a status callback given to the scanner,
 * and detections come back through an event whose items are added on the UI dispatcher. Every
 * command except resume first calls the cancel routine, which sets the flags and stops and
 * disposes the scanner under a lock. A null path starts nothing, while an empty path means a full
 * scan of the saved drive list or of every ready drive. SSModel holds one detection's fields with
 * change notification.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using static talnenia.Controller.Utils;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace SM.SystemShield.ViewModels
{
    /// <summary>
    /// The shared creation policy makes the container hand out a single instance, so the scan state
    /// and the last scan path persist between visits to the view.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(SSWizardScanViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SSWizardScanViewModel : NotificationObject, IDisposable
    {
        private IEventAggregator m_EventAggregator = null;
        private AntiMalwareProViewModel m_AntiMalwareVM = null;

        /// <summary>
        /// Created anew for each scan in StartAVScan and set to null either by the cancel routine
        /// or when a scan completes; both of those disposals happen under m_Lock.
        /// </summary>
        private AVScanner scanner = null;
        /// <summary>
        /// Set when a scan starts and reused by resume and start over; while it is still null those
        /// commands start nothing, because StartScan returns on a null path.
        /// </summary>
        private String m_ScanPath = null;
        /// <summary>
        /// Lets Initialize run later, from OnViewLoadedEvent, when the entitlement was not present
        /// at construction.
        /// </summary>
        private bool m_IsInitialized = false;
        private Object m_Lock = new Object();

        private int filesScannedInt = 0;
        private int detectedInfectionsInt = 0;
        private int neutralizedInfectionsInt = 0;
        private string nowScanningTxt = null;
        private bool isInProgress = false;
        private bool isScanComplete = false;
        private bool isScanCancelled = false;
        private bool isStartOverEnabled = true;
        private ObservableCollection<SSModel> ssModels = null;


        /// <summary>
        /// Only the exit command is created unconditionally; the other four commands stay null
        /// until Initialize runs. Exceptions are logged and not rethrown, so a failed construction
        /// still yields an instance.
        /// </summary>
        [ImportingConstructorAttribute]
        public SSWizardScanViewModel(IEventAggregator eventAggregator, AntiMalwareProViewModel antiMalwareVM)
        {
            try
            {
                m_EventAggregator = eventAggregator;
                m_AntiMalwareVM = antiMalwareVM;
                m_EventAggregator.GetEvent<SSWizardScanSelectedEvent>().Subscribe(OnViewLoadedEvent);
                this.ExitButtonCommand = new DelegateCommand(ExitButtonCommandClicked);

                if (EntitlementController.IsSystemShield)
                {
                    Initialize();
                }
            }
            catch(Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Assigns ssModels directly rather than through SSModels, so no change notification is
        /// raised here.
        /// </summary>
        private void Initialize()
        {
            m_IsInitialized = true;

            this.ViewQuarantineButtonCommand = new DelegateCommand(ViewQuarantineButtonCommandClicked);
            this.CancelButtonCommand = new DelegateCommand(CancelButtonCommandClicked);
            this.StartOverButtonCommand = new DelegateCommand(StartOverButtonCommandClicked);
            this.ResumeScanButtonCommand = new DelegateCommand(ResumeScanButtonCommandClicked);

            if (EntitlementController.IsSystemShield)
            {
                ssModels = new ObservableCollection<SSModel>();
            }
        }   

        public ICommand ViewQuarantineButtonCommand
        {
            get;
            set;
        }

        public ICommand CancelButtonCommand
        {
            get;
            set;
        }

        public ICommand StartOverButtonCommand
        {
            get;
            set;
        }

        public ICommand ExitButtonCommand
        {
            get;
            set;
        }

        public ICommand ResumeScanButtonCommand
        {
            get;
            set;
        }


        /// <summary>
        /// Stops any running scan before switching to the quarantine view and publishing its
        /// selection event with 0.
        /// </summary>
        private void ViewQuarantineButtonCommandClicked()
        {
            CancelButtonCommandClicked();
            AppContext.DisplayFullView("SSQuarantineControl");
            m_EventAggregator.GetEvent<SSQuarantineSelectedEvent>().Publish(0);
        }

        /// <summary>
        /// The flags are set before taking the lock. The loop in StartAVScan sees IsScanCancelled
        /// before its next drive and stops, and its completion branch is skipped. The shared lock
        /// keeps this routine and the completion path from both disposing the same scanner.
        /// </summary>
        private void CancelButtonCommandClicked()
        {
            IsInProgress = false;
            IsScanComplete = false;
            IsScanCancelled = true;
            IsStartOverEnabled = true;

            try
            {
                lock (m_Lock)
                {
                    if (scanner != null)
                    {
                        scanner.StopScan();
                        scanner.Dispose();
                        scanner = null;
                    }
                }
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// After the cancel routine IsInProgress is false, so the guard in OnViewLoadedEvent lets
        /// the new scan of m_ScanPath start.
        /// </summary>
        private void StartOverButtonCommandClicked()
        {
            CancelButtonCommandClicked();
            ResumeScanButtonCommandClicked();
        }

        /// <summary>
        /// Clears the cancelled flag after stopping, so the view does not show a cancelled state
        /// when it is opened again.
        /// </summary>
        private void ExitButtonCommandClicked()
        {
            CancelButtonCommandClicked();
            IsScanCancelled = false;
            AppContext.ShowMainControl();
        }

        /// <summary>
        /// Starts a fresh scan of the last path. StartAVScan zeroes the counters and StartScan
        /// replaces the detection list, so nothing carries over from the stopped scan.
        /// </summary>
        private void ResumeScanButtonCommandClicked()
        {
            IsScanComplete = false;
            IsScanCancelled = false;
            OnViewLoadedEvent(m_ScanPath);
        }

        /// <summary>
        /// Ignores the request while a scan is running or when the entitlement is missing. On the
        /// first entitled call it runs the deferred Initialize.
        /// </summary>
        private void OnViewLoadedEvent(string scanPath)
        {
            if (IsInProgress == true)
            {
                return;
            }

            if (!EntitlementController.IsSystemShield)
            {
                return;
            }
            if (!m_IsInitialized)
            {
                Initialize();
            }
            StartScan(scanPath);
        }

        /// <summary>
        /// Replaces the detection list on the calling thread before the background work starts, so
        /// new detections land in a fresh collection. Awaiting the task lets its exceptions reach
        /// the catch here, which matters because an async void method has no caller to observe
        /// them.
        /// </summary>
        private async void StartScan(string scanPath)
        {
            if (scanPath == null)
            {
                return;
            }

            try
            {

                SSModels = new ObservableCollection<SSModel>();

                await Task.Run(() =>
                {
                    StartAVScan(scanPath);
                });
            }
            catch(Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so every property setter here raises PropertyChanged from
        /// that thread.
        /// </summary>
        private void StartAVScan(string scanPath)
        {
            FilesScannedInt = 0;
            DetectedInfectionsInt = 0;
            NeutralizedInfectionsInt = 0;
            IsInProgress = true;
            IsScanComplete = false;
            IsScanCancelled = false;
            IsStartOverEnabled = false;
            Boolean isCompleteScanPath = false;

            try
            {
                // Signals a pending scanner action for the duration of the scan; the matching call
                // with false follows once the scanning has returned.
                GlobalSDKEvents.FirePendingActionEvent(ToolEnum.AVScanner, ActionEnum.None, true);
                scanner = new AVScanner();
                // ScannerStatus becomes the progress callback that updates the counters and the
                // current file name.
                scanner.Init(ScannerStatus);
                scanner.AVDetectionEvent += new OnAVDetectionEvent(AVDetectionEventHandler);
                m_ScanPath = scanPath;

                // The code after this call treats the scan as finished, so completion is judged
                // when ScanDirectory returns.
                if (!string.IsNullOrEmpty(scanPath))
                {
                    scanner.ScanDirectory(scanPath);
                }
                else
                {
                    // we are doing a full scan, iterate all drives
                    String drivesList = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSSelectedDrivesList);
                    // With no saved list, the names of ready drives are joined with a trailing ';'
                    // each. For example, ready drives C:\ and D:\ give "C:\;D:\;", and splitting
                    // that gives "C:\", "D:\" and an empty entry, which the length check below
                    // skips.
                    if (string.IsNullOrEmpty(drivesList))
                    {
                        // build the list of drives to be scanned
                        foreach (DriveInfo drive in DriveInfo.GetDrives()) //DriveInfo.GetDrives() returns drives even if they are offline
                        {
                            if (drive.IsReady)
                            {
                                drivesList += drive.Name + ";";
                            }
                        }
                    }

                    // lets check each drive/path in database
                    String[] paths = drivesList.Split(new Char[] { ';' });
                    foreach (String path in paths)
                    {
                        // Cancellation is only noticed between paths. The scanner can also be set
                        // to null by the cancel routine on another thread, which is why it is
                        // checked again before each call.
                        if (IsScanCancelled)
                        {
                            break;
                        }
                        if ((path.Length > 0) && (scanner != null))
                        {
                            scanner.ScanDirectory(path);
                        }
                    }

                    // if all drives are scanned
                    if (IsScanCancelled == false)
                    {
                        // Only a full scan that reached every path without cancellation counts as
                        // complete for the last-scan date.
                        isCompleteScanPath = true;
                    }
                }

                GlobalSDKEvents.FirePendingActionEvent(ToolEnum.AVScanner, ActionEnum.None, false);
                // now clean up the scanner
                if (IsScanCancelled == false)
                {
                    // Disposes under the same lock as the cancel routine, so the two cannot both
                    // dispose the scanner.
                    lock (m_Lock)
                    {
                        if (scanner != null)
                        {
                            scanner.Dispose();
                            scanner = null;
                        }
                    }
                    IsInProgress = false;
                    IsScanComplete = true;
                    IsStartOverEnabled = true;

                    if (isCompleteScanPath)
                    {
                        // Stores the current time in ticks, as a string, as the last full-scan
                        // time. This happens only for full scans, never for single-directory
                        // scans, and the anti-malware view model is refreshed afterwards.
                        string current = DateTimeNow.Ticks.ToString();
                        UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSFullScanDateTime, current, true);
                        if(null != m_AntiMalwareVM)
                            m_AntiMalwareVM.UpdateLastScanDate();
                    }
                }

                if (scanner != null)
                {
                    scanner.AVDetectionEvent -= AVDetectionEventHandler;
                }
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The scanner may raise this event off the UI thread, so the add is posted to the
        /// dispatcher. SSModels is read when the posted action runs, so the detection goes into
        /// whatever collection is current at that moment.
        /// </summary>
        private void AVDetectionEventHandler(SSModel ssModel)
        {
            if (ssModel != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SSModels.Add(ssModel);
                }));
            }
        }

        /// <summary>
        /// Copies the scanner's counts into the bound properties, whose setters notify only when a
        /// value actually changes. The return value is always 0.
        /// </summary>
        private int ScannerStatus(String name, int scanned, int detected, int nutralized)
        {
            NowScanningTxt = name;
            FilesScannedInt = scanned;
            DetectedInfectionsInt = detected;
            NeutralizedInfectionsInt = nutralized;
            
            return 0;
        }

        /// <summary>
        /// Unlike the cancel routine, this stops and disposes without taking the lock and leaves
        /// the state flags unchanged.
        /// </summary>
        public void Dispose()
        {
            if (scanner != null)
            {
                scanner.StopScan();
                scanner.Dispose();
                scanner = null;
            }
        }

        /// <summary>
        /// This counter and the next two raise notification only when the value changes, which
        /// keeps the frequent status callbacks from flooding bindings with repeated values.
        /// </summary>
        public int FilesScannedInt
        {
            get { return filesScannedInt; }
            set
            {
                if (filesScannedInt != value)
                {
                    filesScannedInt = value;
                    base.RaisePropertyChanged(() => FilesScannedInt);
                }
            }
        }

        public int DetectedInfectionsInt
        {
            get { return detectedInfectionsInt; }
            set
            {
                if (detectedInfectionsInt != value)
                {
                    detectedInfectionsInt = value;
                    base.RaisePropertyChanged(() => DetectedInfectionsInt);
                }
            }
        }

        public int NeutralizedInfectionsInt
        {
            get { return neutralizedInfectionsInt; }
            set
            {
                if (neutralizedInfectionsInt != value)
                {
                    neutralizedInfectionsInt = value;
                    base.RaisePropertyChanged(() => NeutralizedInfectionsInt);
                }
            }
        }

        public string NowScanningTxt
        {
            get { return nowScanningTxt; }
            set
            {
                if (nowScanningTxt != value)
                {
                    nowScanningTxt = value;
                    base.RaisePropertyChanged(() => NowScanningTxt);
                }
            }
        }

        /// <summary>
        /// The state flags notify on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsInProgress
        {
            get { return isInProgress; }
            set
            {
                isInProgress = value;
                base.RaisePropertyChanged(() => IsInProgress);
            }
        }

        public bool IsScanComplete
        {
            get { return isScanComplete; }
            set
            {
                isScanComplete = value;
                base.RaisePropertyChanged(() => IsScanComplete);
            }
        }

        public bool IsScanCancelled
        {
            get { return isScanCancelled; }
            set
            {
                isScanCancelled = value;
                base.RaisePropertyChanged(() => IsScanCancelled);
            }
        }

        public bool IsStartOverEnabled
        {
            get { return isStartOverEnabled; }
            set
            {
                isStartOverEnabled = value;
                base.RaisePropertyChanged(() => IsStartOverEnabled);
            }
        }

        /// <summary>
        /// Raising notification here lets bindings switch to the new collection that each scan
        /// creates.
        /// </summary>
        public ObservableCollection<SSModel> SSModels
        {
            get { return ssModels; }
            set
            {
                ssModels = value;
                base.RaisePropertyChanged(() => SSModels);
            }
        }
    }

    /// <summary>
    /// One row in the detection list. Every setter raises notification unconditionally, so a row
    /// can be updated after it has been added to the bound collection.
    /// </summary>
    public class SSModel : NotificationObject
    {
        private String fileName = null;
        private String archiveName = null;
        private String detectName = null;
        private String detectionType = null;
        private String scanResult = null;
        private String detectionComponentType = null;
        private String actionTaken = null;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; base.RaisePropertyChanged(() => FileName); }
        }

        public string ArchiveName
        {
            get { return archiveName; }
            set { archiveName = value; base.RaisePropertyChanged(() => ArchiveName); }
        }

        public string DetectName
        {
            get { return detectName; }
            set { detectName = value; base.RaisePropertyChanged(() => DetectName); }
        }

        public string DetectionType
        {
            get { return detectionType; }
            set { detectionType = value; base.RaisePropertyChanged(() => DetectionType); }
        }

        public string ScanResult
        {
            get { return scanResult; }
            set { scanResult = value; base.RaisePropertyChanged(() => ScanResult); }
        }

        public string DetectionComponentType
        {
            get { return detectionComponentType; }
            set { detectionComponentType = value; base.RaisePropertyChanged(() => DetectionComponentType); }
        }

        public string ActionTaken
        {
            get { return actionTaken; }
            set { actionTaken = value; base.RaisePropertyChanged(() => ActionTaken); }
        }
    }	
}
