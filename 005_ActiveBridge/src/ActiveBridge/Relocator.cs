/*
 * Downloads an updater package from the base update URL into the updater folder, then launches the
 * updater app, passing it the path of the main executable. InstallUpdates signals the global
 * update-started event, makes the folder exist and be writable, downloads, pauses for 2 seconds,
 * and calls InstallUpdateFiles. It returns true only if both steps succeed. InstallUpdateFiles
 * needs both updater files to be present, launches the app, and writes a history row; log lines go
 * through UpdateStatusInfo with a "Relocator : " prefix.
 */
using System;
using talnenia.Common;
using System.Threading;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;

using talnenia;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using static talnenia.Controller.Utils;
using talnenia.Resources.Resources;

namespace MELBETIX.ActiveBridge
{
    public class Relocator
    {
        /// <summary>
        /// When true, the updater receives an extra " -s" after the executable path.
        /// </summary>
        private bool m_ForceInstall;

        public Relocator(bool isForceInstall)
        {
            m_ForceInstall = isForceInstall;
        }

        public bool InstallUpdates()
        {
            try
            {
                System.Threading.EventWaitHandle UpdaterStartedEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent);
                UpdaterStartedEvent.Set();

                if (!Directory.Exists(AppProperties.Instance.SmartUpdaterFolder))
                {
                    Directory.CreateDirectory(AppProperties.Instance.SmartUpdaterFolder);
                }

                DirectoryInfo dInfo = new DirectoryInfo(AppProperties.Instance.SmartUpdaterFolder);
                dInfo.Attributes &= ~FileAttributes.ReadOnly;

                UpdateStatusInfo("Downloading Updater url: " + EntitlementController.BaseUpdateUrl);
                // Any failed download skips installation and ends with false.
                if (UpdaterUtil.DownloadUpdate(EntitlementController.BaseUpdateUrl))
                {
                    System.Threading.Thread.Sleep(2000);
                    if (InstallUpdateFiles())
                    {
                        UpdateStatusInfo("SmartUpdater Product is updated.");
                        return true;
                    }
                }
            }
            catch
            {
            }
            // Reached on a failed download or install, and also after any exception, which is
            // swallowed here without being logged.
            return false;
        }

        private bool InstallUpdateFiles()
        {
            try
            {
                string curPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string updaterFolderPath = AppProperties.Instance.SmartUpdaterFolder;
                string ecclFile = Path.Combine(updaterFolderPath, SmartUpdaterConstants.talneniaUpdaterFile);
                string updaterFile = Path.Combine(updaterFolderPath, SmartUpdaterConstants.talneniaUpdaterAppFile);

                // Both the package file and the updater app must exist; if either is missing,
                // nothing is launched and the result is false.
                if (File.Exists(ecclFile) && File.Exists(updaterFile))
                {
                    // The whole argument is the full path of the main executable next to this
                    // assembly, plus " -s" when forced.
                    string location = Path.Combine(curPath, TalneniaFolderPaths.SystemMechanicExecutableName);
                    if (m_ForceInstall)
                    {
                        location += " -s";
                    }

                    CommonUtil.ExecuteProcess(updaterFile, location, false, 5);

                    string dateTicks = DateTimeNow.Ticks.ToString();
                    // Records the application update in the user history database with the current
                    // tick count.
                    UserDBController.Instance.InsertHistory(ControllerConstants.AppUpdateToolId, Resources.History_Template_App_updated, "1", talnenia.Resources.Resources.Resources.Update, dateTicks, talnenia.Resources.Resources.Resources.Update);
                    UpdateStatusInfo("Updater finished.");

                }
                else
                {
                    UpdateStatusInfo("Updater file NOT found.");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                UpdateStatusInfo("InstallUpdateFiles Exception: ", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs with the exception attached when one is given, and without it otherwise.
        /// </summary>
        private void UpdateStatusInfo(string info, Exception ex = null)
        {
            if (ex != null)
            {
                UpdaterUtil.Log("Relocator : " + info, ex, 0, 0);
            }
            else
            {
                UpdaterUtil.Log("Relocator : " + info, 0, 0);
            }
        }
    }
}
