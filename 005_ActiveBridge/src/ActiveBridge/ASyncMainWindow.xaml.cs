/*
 * Runs a topmost WPF updater window that checks for a new version, shows the matching panel, and
 * on request installs the update before ending the process. The constructor wires events and calls
 * RunUpdater at once. RunUpdater shows an install offer, an "already up to date" panel on a manual
 * check, or otherwise closes straight away. The install button moves to the downloading panel and
 * starts the background worker, which shows the installing panel, runs InstallUpdates and, on
 * failure, shows the error panel. When the worker completes, the window waits five seconds and
 * closes, and closing calls Environment.Exit.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Threading;
using talnenia.Common;
using System.Timers;
using talnenia.Resources.Resources;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Interaction logic for ASyncMainWindow.xaml
    /// </summary>
    public partial class ASyncMainWindow : Window , IDisposable
    {
        #region Enums

        /// <summary>
        /// Each value has its own case in SetViewState, which makes exactly one matching panel
        /// visible.
        /// </summary>
        enum DisplayState
        {
            CheckingForUpdate,
            UpdatesAvailable,
            UptoDate,
            AlreadyUptoDate,
            DownloadingUpdates,
            InstallingUpdates,
            UpdateError,
            TudsDownloading,
            TudsUpdate
        }
        #endregion

        #region Class members
        /// <summary>
        /// Runs the install off the UI thread. DoWork catches its own exceptions, so the completed
        /// handler closes the window whether the install succeeded or failed.
        /// </summary>
        BackgroundWorker backgroundInstaller;

        /// <summary>
        /// Read by RunUpdater. When no new version exists, this decides between showing the
        /// up-to-date panel and exiting without showing anything.
        /// </summary>
        private bool m_IsManualCheckForUpdate = false;

        /// <summary>
        /// Created by CloseTimer. When it fires after 5000 ms its handler exits the process, even
        /// if the close path has not reached its own exit call.
        /// </summary>
        System.Timers.Timer m_UpdaterTimer;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ASyncMainWindow"/> class.
        /// </summary>
        public ASyncMainWindow(bool isManualCheckForUpdate)
            : base()
        {            
            this.Topmost = true;

            InitializeComponent();

            // Must be assigned before RunUpdater below, which reads it.
            m_IsManualCheckForUpdate = isManualCheckForUpdate;
            this.Loaded += MainWindow_Loaded;
            backgroundInstaller = new BackgroundWorker();
            backgroundInstaller.DoWork += backgroundInstaller_DoWork;
            backgroundInstaller.RunWorkerCompleted += backgroundInstaller_RunWorkerCompleted;
            backgroundInstaller.WorkerReportsProgress = true;

            // Runs inside the constructor, before Loaded. With no update and no manual check,
            // btnClose_Click ends the process before the constructor returns.
            RunUpdater();
        }

        /// <summary>
        /// Docks the window at the bottom-right of the work area. For example, a work area with
        /// right 1920 and bottom 1040 and a 400x200 window gives Left 1520 and Top 840.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Rect WorkingArea = SystemParameters.WorkArea;
            Left = WorkingArea.Right - this.Width;
            Top = WorkingArea.Bottom - this.Height;
        }

        #endregion

        #region Activity Control Overrides

        private void RunUpdater()
        {
            SetViewState(DisplayState.CheckingForUpdate);
            // The texts are filled with the application display name before any panel can be
            // shown.
            TxtUptoDate.Text = String.Format(talnenia.Resources.Resources.Resources.Smart_Updater_SM_is_up_to_date, talnenia.Common.AppProperties.Instance.ApplicationDisplayName);
            TxtUpdatesAvailable.Text = String.Format(talnenia.Resources.Resources.Resources.Smart_Updater_New_SM_updates_available, talnenia.Common.AppProperties.Instance.ApplicationDisplayName);
            TxtNowUptoDate.Text = String.Format(talnenia.Resources.Resources.Resources.Smart_Updater_System_Mechanic_is_now_up_to_date, talnenia.Common.AppProperties.Instance.ApplicationDisplayName);
            Titletext.Text = talnenia.Common.AppProperties.Instance.ApplicationDisplayName;
            if (UpdaterUtil.IsNewVersionAvailable())
            {
                Show();
                UpdateAvailable();
            }
            else if (m_IsManualCheckForUpdate)
            {
                this.Show();
                UpdateNotAvailable();
            } 
            else
            {
                // Null sender and args are fine because btnClose_Click never reads them.
                this.btnClose_Click(null, null);
            }

        }

        private void UpdateStatusInfo(String info)
        {
            UpdaterUtil.Log("ActiveSync update status: " + info);
        }
        
        private void UpdateNotAvailable()
        {
            // When called on the UI thread, Invoke runs the delegate synchronously.
            Dispatcher.Invoke((Action)(() =>
            {
                SetViewState(DisplayState.AlreadyUptoDate);
            }));
        }


        private void UpdateAvailable()
        {
            // Opens or creates a named, system-wide manual-reset event. Once set, it stays
            // signalled until some other code resets it.
            EventWaitHandle doLicenseRefresh = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelRefreshEvent);
            doLicenseRefresh.Set();	// Signal a refresh of the active panel.
            Dispatcher.Invoke((Action)(() =>
            {
                this.btnInstall.Visibility = System.Windows.Visibility.Visible;
                SetViewState(DisplayState.UpdatesAvailable);
                this.Show();
            }));
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            // Disabled first because calling RunWorkerAsync on a worker that is already busy
            // throws InvalidOperationException.
            btnInstall.IsEnabled = false;

            Dispatcher.Invoke((Action)(() =>
            {
                SetViewState(DisplayState.DownloadingUpdates);
            }));

            backgroundInstaller.RunWorkerAsync();

        }
        /// <summary>
        /// Runs on a worker thread, so every UI change below is marshalled through
        /// Dispatcher.Invoke.
        /// </summary>
        private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
        {
            // The lambdas capture this variable, so the catch logs whatever value it holds at the
            // moment of failure.
            String updateMsg = "Update Failed";
            try
            {
                
                updateMsg = "Installing Updates...";
                Dispatcher.Invoke((Action)(() =>
                {
                    UpdateStatusInfo(updateMsg);
                    SetViewState(DisplayState.InstallingUpdates);
                }));

                // The return value is ignored because InstallUpdates reports failure only by
                // throwing.
                InstallUpdates();

            }
            catch (Exception ex)
            {
                // The exception is handled here and not rethrown, so RunWorkerCompleted gets no
                // Error. The error panel then stays visible during the five-second wait before
                // closing.
                Dispatcher.Invoke((Action)(() =>
                {
                    UpdateStatusInfo(updateMsg);
                    SetViewState(DisplayState.UpdateError);
                    ErrorMessage.Text = ex.Message;
                }));
                UpdaterUtil.Log("SmartUpdater Failed: ", ex);
            }
        }

        private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.Invoke((Action)(() =>
            {
                // Blocks the UI thread for 5 s. The last panel is already painted because
                // SetViewState flushed rendering, so it stays on screen until the close.
                System.Threading.Thread.Sleep(5000);
                this.btnClose_Click(null, null);
            }));
        }

        /// <summary>
        /// Turns a false result from Relocator into an InvalidOperationException. The catch logs it
        /// and rethrows with the original stack trace, so DoWork sees every failure as an
        /// exception.
        /// </summary>
        private bool InstallUpdates()
        {

            try
            {
                Relocator smRelocator = new Relocator(false);
                if (!smRelocator.InstallUpdates())
                {
                    throw new InvalidOperationException("Update Failed");
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ActiveSync InstallUpdates Exception: ", ex);
                throw;
            }

            return true;
        }

        /// <summary>
        /// The order is: start the exit timer, close the window on the UI thread, log, then exit.
        /// Any exception from the close is logged and does not stop the exit.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseTimer();
                Dispatcher.Invoke((Action)(() =>
                {
                    this.btnClose.IsEnabled = false;
                    this.Close();
                }));
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ActiveSync btnClose_Click Exception: ", ex);
            }

            UpdaterUtil.Log("ActiveSync finished.");

            // Ends the process with exit code 0 on every path, including after a failed install.
            Environment.Exit(0x0);

        }


        private void CloseTimer()
        {
            // Creates a new timer on each call. Its Elapsed handler runs on a thread-pool thread,
            // not the UI thread.
            this.m_UpdaterTimer = new System.Timers.Timer(5000);
            this.m_UpdaterTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdaterTimer_Elapsed);
            this.m_UpdaterTimer.Start();
        }

        private void UpdaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Releases the timer before exiting. The null check covers the case where the field
            // was already cleared.
            if (this.m_UpdaterTimer != null)
            {
                this.m_UpdaterTimer.Stop();
                this.m_UpdaterTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdaterTimer_Elapsed);
                this.m_UpdaterTimer.Dispose();
                this.m_UpdaterTimer = null;
            }
            UpdaterUtil.Log("ActiveSync UpdaterTimer_Elapsed.");

            Environment.Exit(0x0);
        }
        /// <summary>
        /// All nine panels are collapsed first, so only the panel chosen below is visible
        /// afterwards.
        /// </summary>
        private void SetViewState(DisplayState state)
        {
            CheckingForUpdates.Visibility = System.Windows.Visibility.Collapsed;
            UpdateErrorState.Visibility = System.Windows.Visibility.Collapsed;
            UpdatesAvailableState.Visibility = System.Windows.Visibility.Collapsed;
            UpToDateState.Visibility = System.Windows.Visibility.Collapsed;
            AlreadyUpToDateState.Visibility = System.Windows.Visibility.Collapsed;
            DownloadingUpdatesState.Visibility = System.Windows.Visibility.Collapsed;
            InstallingUpdatesState.Visibility = System.Windows.Visibility.Collapsed;
            DownloadingTUDs.Visibility = System.Windows.Visibility.Collapsed;
            TuneUpDefinitionsUpdatedState.Visibility = System.Windows.Visibility.Collapsed;

            UIElement frameElement = null;

            // Every DisplayState value has a case here, so frameElement is always set before it is
            // used below.
            switch (state)
            {
                case DisplayState.CheckingForUpdate:
                    CheckingForUpdates.Visibility = System.Windows.Visibility.Visible;
                    frameElement = CheckingForUpdates;
                    break;
                case DisplayState.UpdateError:
                    UpdateErrorState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = UpdateErrorState;
                    break;
                case DisplayState.UpdatesAvailable:
                    UpdatesAvailableState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = UpdatesAvailableState;
                    break;
                case DisplayState.UptoDate:
                    UpToDateState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = UpToDateState;
                    break;
                case DisplayState.AlreadyUptoDate:
                    AlreadyUpToDateState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = AlreadyUpToDateState;
                    break;
                case DisplayState.DownloadingUpdates:
                    DownloadingUpdatesState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = DownloadingUpdatesState;
                    break;
                case DisplayState.InstallingUpdates:
                    InstallingUpdatesState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = InstallingUpdatesState;
                    break;
                case DisplayState.TudsDownloading:
                    DownloadingTUDs.Visibility = System.Windows.Visibility.Visible;
                    frameElement = DownloadingTUDs;
                    break;
                case DisplayState.TudsUpdate:
                    TuneUpDefinitionsUpdatedState.Visibility = System.Windows.Visibility.Visible;
                    frameElement = TuneUpDefinitionsUpdatedState;
                    break;
            }
            // Invoking an empty delegate at Render priority is the usual WPF way to let pending
            // layout and render work run. This makes the new panel appear even when the caller
            // then blocks the UI thread.
            Action emptyDelegate1 = delegate { };
            frameElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, emptyDelegate1);

        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes the managed resources and suppresses finalization, following the standard
        /// dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not checked, so the worker and any live timer are disposed on
        /// every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
            if (m_UpdaterTimer != null)
            {
                m_UpdaterTimer.Dispose();
            }

        }

        #endregion
    }
}
