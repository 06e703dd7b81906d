/*
 * Shows a progress window while TUD definitions are downloaded and optionally uploaded on a
 * background thread, then ends the whole process. The constructor shows the installing state and
 * starts the worker at once. DoWork calls TUDsDownloader.UpdateTUDs. The completion handler
 * switches to the up-to-date state and then calls the close handler, which exits the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.ComponentModel;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

using talnenia.Controller.SQLite;

namespace MELBETIX.ActiveBridge
{
    public sealed partial class TUDsDownloadWindow : Window, IDisposable
    {
        #region Private Members
        private BackgroundWorker backgroundInstaller;
        TUDsDownloader downloader = new TUDsDownloader();

        #endregion
        #region Constructor
        public TUDsDownloadWindow()
        {
            InitializeComponent();

            backgroundInstaller = new System.ComponentModel.BackgroundWorker();
            backgroundInstaller.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundInstaller_DoWork);
            backgroundInstaller.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundInstaller_RunWorkerCompleted);
            backgroundInstaller.WorkerReportsProgress = true;

            InstallingUpdatesState.Visibility = System.Windows.Visibility.Visible;
            UpToDateState.Visibility = System.Windows.Visibility.Collapsed;
           
            backgroundInstaller.RunWorkerAsync();
        }
        #endregion



        #region Methods

        /// <summary>
        /// Places the window in the bottom-right corner of the desktop work area, which excludes
        /// the taskbar.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Rect workArea = System.Windows.SystemParameters.WorkArea;
            Left = (workArea.Right - this.Width);
            Top = (workArea.Bottom - this.Height);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Close();
            }));
  
            // Terminates the process after the window closes, so closing also ends any work still
            // in progress.
            Environment.Exit(0);
        }

        /// <summary>
        /// Hiding leaves the process and the background worker running, and the process still exits
        /// when the worker completes.
        /// </summary>
        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Hide();
            }));
        }

        #endregion

        #region BackgroundWorkers
        /// <summary>
        /// Failures are logged here, so no exception is passed on to the completed handler.
        /// </summary>
        private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                downloader.UpdateTUDs();
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("TUDs Update failed " + ex);
            }
        }

        /// <summary>
        /// The up-to-date state is shown, and then btnClose_Click is called with null arguments.
        /// That closes the window and exits the process whether or not the update succeeded.
        /// </summary>
        private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                 InstallingUpdatesState.Visibility = System.Windows.Visibility.Collapsed;
                 UpToDateState.Visibility = System.Windows.Visibility.Visible;                
            }));

            btnClose_Click(null, null);
        }

        public void Dispose()
        {
            if (backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
        }
        #endregion
    }
}
