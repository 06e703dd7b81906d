/*
 * Runs a small window that downloads a product installer on a background worker, launches it, and
 * then ends the whole process. The constructor wires up and starts the worker at once, so the work
 * runs even if the window is never shown. The worker builds a ProductInstaller and calls its
 * InstallProduct once more if the first call fails; on success it signals a named global event.
 * ProductInstaller signals an update-started event, makes the updater folder writable, downloads
 * the installer, runs it, waits for its process, and records history. When the worker completes,
 * the window switches to the up-to-date state and the process exits.
 */
#define CODE_ANALYSIS
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using static talnenia.Controller.Utils;
using talnenia.Resources.Resources;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using DataObject = System.Windows.DataObject;
using Image = System.Windows.Controls.Image;

namespace MELBETIX.ActiveBridge
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class ProductDownloadWindow : Window, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Created on the worker thread in backgroundInstaller_DoWork and kept so the retry uses
        /// the same instance.
        /// </summary>
        private ProductInstaller pdInstaller;
        private BackgroundWorker backgroundInstaller;
        private ProductParam m_ProductParam;
        private string m_InstallerParam;
        /// <summary>
        /// Backing field for Downloading_Product_Txt; it stays empty until the worker copies in the
        /// product text.
        /// </summary>
        string downloading_Product_Txt = string.Empty;

        public ProductDownloadWindow(ProductParam productParam, string installerParam)
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this window, which is how
            // Downloading_Product_Txt reaches the UI.
            DataContext = this;

            m_ProductParam = productParam;
            m_InstallerParam = installerParam;

            backgroundInstaller = new BackgroundWorker();
            backgroundInstaller.DoWork += backgroundInstaller_DoWork;
            backgroundInstaller.RunWorkerCompleted += backgroundInstaller_RunWorkerCompleted;
            backgroundInstaller.WorkerReportsProgress = true;
            // The installing panel is made visible before the worker starts, so it shows for the
            // whole run.
            InstallingUpdatesState.Visibility = Visibility.Visible;
            UpToDateState.Visibility = Visibility.Hidden;
            backgroundInstaller.RunWorkerAsync();
        }

        /// <summary>
        /// Puts the window in the bottom-right corner of the work area, which leaves out the
        /// taskbar; for example, a work area whose right edge is 1920 and a width of 400 give Left
        /// = 1520.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var x = SystemParameters.WorkArea;
            Left = x.Right - Width;
            Top = x.Bottom - Height;
        }

        /// <summary>
        /// Also called with null arguments when the worker completes; Environment.Exit(0) ends the
        /// process with exit code 0, not just this window.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
                {
                    Close();
                }
            ));
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Only hides the window: the worker keeps running, and its completion still closes the
        /// window and exits the process.
        /// </summary>
        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Hide();
            }
            ));
        }

        /// <summary>
        /// Runs on a worker thread; every exception is caught and logged, so the completion handler
        /// runs the same way whether the install worked or not.
        /// </summary>
        private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Downloading_Product_Txt = m_ProductParam.ProductTxt;

                pdInstaller = new ProductInstaller(m_ProductParam, m_InstallerParam);
                var result = pdInstaller.InstallProduct();
                // One retry: a false result from the first attempt leads to one more call, and the
                // second result is final.
                if (!result)
                {
                    result = pdInstaller.InstallProduct();
                }

                if (result == true)
                {
                    // Opens or creates the named manual-reset event; once Set, it stays signalled,
                    // so any process waiting on that global name wakes up and refreshes.
                    System.Threading.EventWaitHandle ActiveProductPannelRefresh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelRefreshEvent);
                    ActiveProductPannelRefresh.Set();
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("TUDs Update failed " + ex, 0, 0);
            }
        }

        /// <summary>
        /// Shows the up-to-date state and then exits straight away, so that state is visible only
        /// briefly, whatever the result.
        /// </summary>
        private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                InstallingUpdatesState.Visibility = Visibility.Hidden;
                UpToDateState.Visibility = Visibility.Visible;
            }
            ));
            btnClose_Click(null, null);
        }

        public string Downloading_Product_Txt
        {
            get { return downloading_Product_Txt; }
            set
            {
                downloading_Product_Txt = value;
                OnPropertyChanged("Downloading_Product_Txt");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first so that an unsubscribe between the null check and
        /// the call cannot leave a null to invoke.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Members

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            // Only the worker is released; it is the single disposable field.
            if (backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
        }

        #endregion IDisposable Members
    }

    public class ProductInstaller
    {
        string m_InstallerParam;
        ProductParam m_productParam;

        public ProductInstaller(ProductParam productParam, string installerParam)
        {
            m_InstallerParam = installerParam;
            m_productParam = productParam;
        }

        /// <summary>
        /// Returns true only when the download succeeds and the private overload reports success; a
        /// null parameter, a failed download or install, or any exception gives false. Because it
        /// is called again on retry, the event, folder and download steps run again too.
        /// </summary>
        public virtual bool InstallProduct()
        {
            string installerFilePath;
            try
            {
                if (m_productParam == null)
                {
                    return false;
                }

                // The update-started event is set before any file work, so listeners hear of the
                // update even if the later steps fail.
                System.Threading.EventWaitHandle UpdaterStartedEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent);
                UpdaterStartedEvent.Set();

                if (!System.IO.Directory.Exists(AppProperties.Instance.SmartUpdaterFolder))
                {
                    System.IO.Directory.CreateDirectory(AppProperties.Instance.SmartUpdaterFolder);
                }

                System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(AppProperties.Instance.SmartUpdaterFolder);
                // Clears the read-only attribute on the folder so that files can be written into
                // it.
                dInfo.Attributes &= ~System.IO.FileAttributes.ReadOnly;

                UpdaterUtil.Log("Downloading Installer from: " + m_productParam.InstallerSetup_URL, 0, 0);
                installerFilePath = System.IO.Path.Combine(AppProperties.Instance.SmartUpdaterFolder, m_productParam.InstallerFile);
                if (DownloadProduct(m_productParam.InstallerSetup_URL, installerFilePath))
                {
                    // A 2-second pause between the download and launching the installer.
                    System.Threading.Thread.Sleep(2000);
                    if (InstallProduct(installerFilePath))
                    {
                        return true;
                    }
                    else
                    {
                        UpdaterUtil.Log("Product install failed", 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Product install failed: ", ex, 0, 0);
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the file is missing or an exception is thrown; once the process
        /// has been started and waited on, the result is true.
        /// </summary>
        private bool InstallProduct(string InstallerExeFile)
        {
            try
            {
                if (System.IO.File.Exists(InstallerExeFile))
                {
                    // The fixed switches always come first; for example, an extra "/S" gives
                    // "/debuglog /LAUNCHAPP=False /S".
                    string installerParam = "/debuglog /LAUNCHAPP=False " + m_InstallerParam;
                    // Picks between two ExecuteProcess argument sets depending on whether extra
                    // installer parameters were given.
                    if (!string.IsNullOrEmpty(m_InstallerParam))
                    {
                        CommonUtil.ExecuteProcess(InstallerExeFile, installerParam, true, 10);
                    }
                    else
                    {
                        CommonUtil.ExecuteProcess(InstallerExeFile, installerParam, false, 5);
                    }
                    WaitProductInstallerToStart();
                    UpdateInstallStatus(m_productParam.Installed);
                    UpdaterUtil.Log("Product Install finished.", 0, 0);
                }
                else
                {
                    UpdaterUtil.Log("Product Installer file NOT found.", 0, 0);
                    return false;
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("InstallProduct Exception: ", ex, 0, 0);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Polls up to 10 times for a process named like the installer file without its extension,
        /// so "setup.exe" is matched as "setup". It sleeps 6 seconds after each miss and then 6
        /// more at the end: about 6 seconds if found at once, about 66 seconds if never found.
        /// </summary>
        private void WaitProductInstallerToStart()
        {
            int waitCount = 0;
            try
            {
                while (waitCount < (10))
                {
                    waitCount++;
                    System.Diagnostics.Process[] ABs = System.Diagnostics.Process.GetProcessesByName(
                        System.IO.Path.GetFileNameWithoutExtension(m_productParam.InstallerFile));

                    if (ABs != null && ABs.Length > 0)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(6000);
                }
                System.Threading.Thread.Sleep(6000);
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("WaitProductInstallerToStart Exception: ", ex, 0, 0);
            }
        }

        private bool DownloadProduct(string aInstallerUrl, string aInstallerFile)
        {
            bool bRet = false;
            try
            {
                // Removes any earlier copy at the target path before downloading into it.
                if (System.IO.File.Exists(aInstallerFile))
                {
                    System.IO.File.Delete(aInstallerFile);
                }

                if (UpdaterUtil.DownloadFile(aInstallerUrl, aInstallerFile))
                {
                    bRet = true;
                    string dateTicks = DateTimeNow.Ticks.ToString();
                    // A history row is written here on a successful download, and
                    // UpdateInstallStatus writes another row with the same values after the
                    // install.
                    UserDBController.Instance.InsertHistory(m_productParam.ProductToolId, m_productParam.HistoryTxt, "1", Resources.Update, dateTicks, Resources.Update);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("DownloadProduct Exception : ", ex, 0, 0);
            }
            return bRet;
        }

        void UpdateInstallStatus(String message)
        {
            try
            {
                string dateTicks = DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertHistory(m_productParam.ProductToolId, m_productParam.HistoryTxt, "1", Resources.Update, dateTicks, Resources.Update);

                // The message is the product's Installed text, sent back as the reply to a pipe
                // request.
                CommonUtil.ResponseToPipeRequest(message);
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("UpdateAVUpdateStatus Exception : ", ex, 0, 0);
            }
        }
    }

    /// <summary>
    /// Plain carrier for the strings that the window and the installer read.
    /// </summary>
    public class ProductParam
    {
        public string ProductTxt { set; get; }
        public string InstallerSetup_URL { set; get; }
        public string InstallerFile { set; get; }
        public string Installed { set; get; }
        public string ProductToolId { set; get; }
        public string HistoryTxt { set; get; }
    }

}
