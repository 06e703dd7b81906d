using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Resources;
using talnenia.Resources.Resources;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;

namespace MELBETIX.ActiveBridge
{
    public class ASyncMode : IDisposable
    {
        #region Variables
        static System.Timers.Timer m_UpdaterTimer;

        #endregion

        public static void RunMode(StartupEventArgs e)
        {
            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;

            talnenia.Controller.Controller.ExternalLogger = CommonUtil.ExternalLog;
            talnenia.Controller.Controller.ExternalExceptionLogger = CommonUtil.ExternalExceptionLog;

            bool isManualCheck = false;
            bool isCheckForUpdate = false;
            bool isUpdateTUDs = false;
            bool isInstallPG = false;
            bool isInstallMK = false;
            bool isInstallSM = false;

            string argumentString = "";
            try
            {
                if (e.Args.Length <= 1)
                {
                    UpdaterUtil.Log("ActiveSync No argument passed. Closing the app.");
                    Close((int)ASyncModeCloseType.NoArguement);
                }
                else
                {
                    UpdateTimer();

                    string params_list = "";

                    for (int i = 0; i < e.Args.Length; i++)
                    {
                        params_list = params_list + e.Args[i] + ", ";
                    }

                    bool isUninstall = (e.Args[0].Equals(SmartUpdaterConstants.Uninstall, StringComparison.CurrentCultureIgnoreCase));
                    bool isAppRun = (e.Args[0].Equals(CommonConstants.AppExecutableName, StringComparison.CurrentCultureIgnoreCase));

                    string executableName = "";

                    if (isUninstall || isAppRun)
                    {
                        executableName = e.Args[1].Trim();
                    }

                    if (!string.IsNullOrEmpty(executableName))
                    {
                        AppProperties.Instance.SetApplicationInfo(executableName);
                    }

                    var controlerInstance = talnenia.Controller.Controller.Instance;
                    talnenia.Controller.Controller.ExternalLogger = UpdaterUtil.Log;
                    talnenia.Controller.Controller.ExternalExceptionLogger = CommonUtil.ExternalExceptionLog;

                    var databaseInstance = UserDBController.Instance;
                    var entitlementInstance = EntitlementController.Instance;

                    ProductParam productParam = new ProductParam();

                    if (isUninstall)
                    {
#if DEBUG
                        Debug.WriteLine("...Unregister: " + params_list);
#endif
                        UpdaterUtil.Log("ActiveSync uninstall called: " + executableName);
                        Uninstall(executableName);

                        Close((int)ASyncModeCloseType.UninstalledProduct);
                    }
                    else if (e.Args.Length > 2)
                    {
                        isManualCheck = e.Args[2].Equals(SmartUpdaterConstants.ManualCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);
                        isCheckForUpdate = e.Args[2].Equals(SmartUpdaterConstants.AppCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);

                        if (!isCheckForUpdate)
                        {
                            isCheckForUpdate = e.Args[2].Equals(SmartUpdaterConstants.SchedulerCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);
                        }

                        isUpdateTUDs = e.Args[2].Equals(SmartUpdaterConstants.TUDs, StringComparison.CurrentCultureIgnoreCase);
                        isInstallPG = e.Args[2].Equals(SmartUpdaterConstants.InstallPG, StringComparison.CurrentCultureIgnoreCase);
                        isInstallMK = e.Args[2].Equals(SmartUpdaterConstants.InstallMK, StringComparison.CurrentCultureIgnoreCase);
                        isInstallSM = e.Args[2].Equals(SmartUpdaterConstants.InstallSM, StringComparison.CurrentCultureIgnoreCase);

                        SetLanguage();

                        EntitlementController.Initialize(isManualCheck || isCheckForUpdate);

                        if (EntitlementController.IsServiceExpired)
                        {
                            if (!(((isUpdateTUDs && EntitlementController.IsTUDsUpdateEnabled)
                                    || EntitlementController.IsProductUpdateEnabled)
                                    || isInstallPG || isInstallMK || isInstallSM))
                            {
                                Close((int)ASyncModeCloseType.SubscriptionExpired);
                            }
                        }

                        if (isUpdateTUDs)
                        {
#if DEBUG
                            Debug.WriteLine("...UpdateTUDs");
#endif
                            string tudCabPath = Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB);

                            if (!Utils.IsDateWithinRange(UserDataTableColumns.TUDsDownloadDate, 2)
                                  || !File.Exists(tudCabPath))
                            {
                                TUDsDownloadWindow tudsWindow = new TUDsDownloadWindow();

                                String currentTicks = Utils.DateTimeNow.Ticks.ToString();
                                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.TUDsDownloadDate, currentTicks);
                            }
                            else
                            {
                                Close((int)ASyncModeCloseType.TUDDownloadedToday);
                            }
                        }
                        else if (isInstallPG || isInstallMK || isInstallSM)
                        {
#if DEBUG
                            Debug.WriteLine("...Installer Downloader");
#endif
                            if (isInstallPG)
                            {
                                productParam = new ProductParam
                                {
                                    ProductToolId = ControllerConstants.PrivacyGuardianToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementFeatureType.DownloadPrivacyGuardianFreeSetup),
                                    InstallerFile = SmartUpdaterConstants.PGInstallerFile,
                                    Installed = SmartUpdaterConstants.PGInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_PrivacyGuardian_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_PG_Installed
                                };
                            }
                            else if (isInstallMK)
                            {
                                productParam = new ProductParam
                                {
                                    ProductToolId = ControllerConstants.MalwareKillerToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementFeatureType.DownloadMalwareKillerFreeSetup),
                                    InstallerFile = SmartUpdaterConstants.MKInstallerFile,
                                    Installed = SmartUpdaterConstants.MKInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_MalwareKiller_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_MK_Installed
                                };
                            }
                            else if (isInstallSM)
                            {
                                productParam = new ProductParam
                                {
                                    ProductToolId = ControllerConstants.SystemMechanicToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementFeatureType.DownloadSystemMechanicFreeSetup),
                                    InstallerFile = SmartUpdaterConstants.SMInstallerFile,
                                    Installed = SmartUpdaterConstants.SMInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_SystemMechanic_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_SM_Installed
                                };
                            }
                            
                            ProductDownloadWindow productWindow = new ProductDownloadWindow(productParam, argumentString);
                        }
                        else if (isManualCheck || isCheckForUpdate)
                        {
#if DEBUG
                            Debug.WriteLine("...AppSync");
#endif
                            ASyncMainWindow mainWindow = new ASyncMainWindow(isManualCheck);
                            mainWindow.Show();
                        }
                        else
                        {
                            Close((int)ASyncModeCloseType.Closing);
                        }
                    }
                    else
                    {
                        Close((int)ASyncModeCloseType.ClosingWithoutParameter);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    UpdaterUtil.Log(ex.ToString());
                }

                Close((int)ASyncModeCloseType.AsyncException);
            }

            if (e.Args.Length == 0)
            {
                Close((int)ASyncModeCloseType.ClosingWithoutArguements);
            }
        }

        private static void UpdateTimer()
        {
            m_UpdaterTimer = new System.Timers.Timer(SmartUpdaterConstants.UpdateWaitTime);
            m_UpdaterTimer.Elapsed += UpdaterTimer_Elapsed;
            m_UpdaterTimer.Start();
        }

        private static void UpdaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (m_UpdaterTimer != null)
            {
                m_UpdaterTimer.Stop();
                m_UpdaterTimer.Elapsed -= UpdaterTimer_Elapsed;
                m_UpdaterTimer.Dispose();
                m_UpdaterTimer = null;
            }

            Close((int)ASyncModeCloseType.TimerExpired);
        }

        private static void SetLanguage()
        {
            try
            {
                string currentLanguage = Settings.AppData.Language;

                if (string.IsNullOrEmpty(currentLanguage))
                {
                    CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;
                }
                else
                {
                    CultureManager.UICulture = new CultureInfo(currentLanguage);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ActiveSync SetLanguage Exception: " + ex.ToString());
            }
        }

        private static void Uninstall(string executableName)
        {
            try
            {
                var arrRegisteredApps = EntitlementController.Instance.UnRegisterApplication(executableName);
                UpdaterUtil.Log("ActiveSync registered apps Length: " + arrRegisteredApps.Length);

                TaskScheduleUtils.InstallerRemoveScheduledTasks();

                // Decrement Install Count for License if Uninstall
                BackendUninstallDecrement();

                if (arrRegisteredApps == null || arrRegisteredApps.Length == 0)
                {
                    bool privacyguardianInstalled = CommonUtil.IsProductInstalled(CommonConstants.PrivacyGuardian, "");
                    bool systemMechanicInstalled = CommonUtil.IsProductInstalled(SmartUpdaterConstants.SMUninstallGUID, "");
                    bool malwareKillerInstalled = CommonUtil.IsProductInstalled(SmartUpdaterConstants.MKUninstallGUID, "");

                    if (!privacyguardianInstalled && !systemMechanicInstalled && !malwareKillerInstalled)
                    {
                        // find Privacy 360 uninstall
                        string uninstallApp = CommonUtil.GetUninstallRegistryValue("{5E8CEF9E-8C14-4DEC-86E8-435E2A9194F2}", "UninstallString");
                        UpdaterUtil.Log("ActiveSync uninstallApp : " + uninstallApp);

                        if (!string.IsNullOrEmpty(uninstallApp))
                        {
                            UpdaterUtil.Log("ActiveSync ExecuteProcess : " + uninstallApp);

                            var index = uninstallApp.IndexOf("-runfromtemp");
                            string uninstallApp1 = uninstallApp.Substring(0, index).Trim();
                            string uninstallApp2 = uninstallApp.Substring(index);

                            UpdaterUtil.Log("ActiveSync executable : " + uninstallApp1);
                            UpdaterUtil.Log("ActiveSync args : " + uninstallApp2);

                            CommonUtil.ExecuteProcess(uninstallApp1, uninstallApp2, false, (int)ASyncModeCloseType.UninstalledProduct);
                        }
                    }
                }
                else
                {
                    UpdaterUtil.Log("ActiveSync registered apps: " + arrRegisteredApps[0]);
                }

                EventWaitHandle refreshWorker = new EventWaitHandle(false, EventResetMode.ManualReset,
                    CommonConstants.GLOBAL_ActivePanelRefreshEvent);
                refreshWorker.Set();
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ActiveSync Uninstall Exception: " + ex.ToString());
            }
        }

        internal class UninstallDecrement
        {
            public string SerialNumber { get; set; }
            public string MACAddress { get; set; }
            public UninstallDecrement()
            {
            }
        }

        public static void BackendUninstallDecrement()
        {
            // Decrement Seat Count for License if Uninstall
            var j = UserDBController.Instance;
            string serNumber = EntitlementController.SerialNumber;

            if (!string.IsNullOrEmpty(serNumber))
            {
                string MACAddress = Utils.GetMACAddress();

                UninstallDecrement _UninstallDecrement = new UninstallDecrement
                {
                    SerialNumber = serNumber,
                    MACAddress = MACAddress
                };

                string encryptedRequest = Utils.EncryptString(JsonConvert.SerializeObject(_UninstallDecrement));
                Utils.PostToURL(BackendConstants.Uninstall_Record_URL, encryptedRequest, "application/json");
            }
        }

        private static void Close(int fromPos, int errorCode = 0)
        {
            UpdaterUtil.Log("ActiveSync finish: " + fromPos);

            Environment.Exit(0);
        }

        #region IDisposable Members
        public void Dispose()
        {
            if (m_UpdaterTimer != null)
            {
                m_UpdaterTimer.Dispose();
            }

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
