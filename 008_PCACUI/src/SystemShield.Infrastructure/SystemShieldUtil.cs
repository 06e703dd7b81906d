/*
 * Static helpers around the antivirus engine. They switch real-time protection on or off through
 * short-lived engine instances and derive the scanning mode from the stored first-action index.
 * They also install or uninstall the engine by running an external executable, start and stop the
 * tray program, and list other enabled antivirus products. Install and uninstall are announced to
 * other processes through named manual-reset events. The first subscription to
 * SystemShieldInstalled or SystemShieldUninstalled in a process starts a background thread that
 * waits on that event and raises the .NET event.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using Microsoft.Practices.Prism.Logging;
using SM.SystemShield;
using SMCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using vsecapi;

namespace talnenia.Infrastructure
{
    public static class SystemShieldUtil
    {
        /// <summary>
        /// Substrings searched, case-sensitively, in product display names to leave out this
        /// product and, outside Windows 7, the platform's own products.
        /// </summary>
        private const string SystemShield = "System Shield";
        private const string Windows = "Windows";

        /// <summary>
        /// Written by AntivirusInfoAnalyze: "" when nothing conflicts, or a comma-separated list of
        /// names. If the analysis throws before the reset, the earlier value stays.
        /// </summary>
        public static string ListOfConflictingAVs { get; set; }

        private static Action systemShieldInstalled;
        private static Action systemShieldUninstalled;
        /// <summary>
        /// Names of global events already being waited on, so each name gets at most one waiting
        /// thread per process. Guarded by a lock on the set itself.
        /// </summary>
        private static readonly HashSet<string> followedEvents = new HashSet<string>();

        /// <summary>
        /// Raised in a program that subscribes (the tray) when InstallAVEngine / UnInstallAVEngine, in any program, have run
        /// the engine installer: they set a global event, which the first subscription starts waiting for
        /// </summary>
        public static event Action SystemShieldInstalled
        {
            // The waiter starts on the first add only; remove just detaches the handler and the
            // thread keeps running. The lambda reads the delegate field when signalled, so
            // handlers added later also run.
            add { FollowGlobalEvent(CommonConstants.GLOBAL_SystemShieldInstalledEvent, () => systemShieldInstalled?.Invoke()); systemShieldInstalled += value; }
            remove { systemShieldInstalled -= value; }
        }

        public static event Action SystemShieldUninstalled
        {
            add { FollowGlobalEvent(CommonConstants.GLOBAL_SystemShieldUninstalledEvent, () => systemShieldUninstalled?.Invoke()); systemShieldUninstalled += value; }
            remove { systemShieldUninstalled -= value; }
        }

        static SystemShieldUtil()
        {
        }

        /// <summary>
        /// Opens the named event, creating it if needed, and sets it. Because it is manual-reset,
        /// it stays signalled until a waiting thread resets it.
        /// </summary>
        private static void NotifyGlobalEvent(string name)
        {
            new EventWaitHandle(false, EventResetMode.ManualReset, name).Set();
        }

        private static void FollowGlobalEvent(string name, Action raise)
        {
            lock (followedEvents)
            {
                // Add returns false for a name already present, so repeated subscriptions start no
                // extra thread.
                if (!followedEvents.Add(name))
                {
                    return;
                }
            }
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, name);
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    // Resetting before raise keeps WaitOne from returning at once forever. A Set
                    // that arrives while the handlers run leaves the event signalled and triggers
                    // one more round.
                    waitHandle.WaitOne();
                    // Reset for the next event
                    waitHandle.Reset();
                    raise();
                }
            });
            // Background, so the endless wait does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Called when free product is being used/converted
        /// </summary>
        public static void UpdateProduct()
        {
            // A free product loses real-time protection and automatic definition downloads.
            EnableRTP(false);

            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSAutoDownloadDefs, bool.FalseString);
        }

        /// <summary>
        /// Called when PRO product is being used/converted
        /// </summary>
        public static void UpdateToPro()
        {
            // Runs only when the service has not expired and the product is not free; otherwise
            // nothing changes.
            if (!(EntitlementController.IsServiceExpired || EntitlementController.IsFreeProduct))
            {
                EnableRTP(true);

                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSAutoDownloadDefs, bool.TrueString);
            }
        }

		/// <summary>
		/// For Third part security product
		/// return whether any other product is scanning folders that SS also plans on scanning
		/// </summary>
		public static bool IsThirdPartRTPEnabled()
		{
			// Runs the full security-product analysis on every call, then reports whether it named
			// any conflicting product.
			AntivirusInfoAnalyze();

			if (string.IsNullOrEmpty(ListOfConflictingAVs))
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Uses its own engine instance; any exception, including an engine that is not installed,
        /// gives false.
        /// </summary>
        public static bool IsRTPEnabled()
        {
            bool ret = false;

            try
            {
                CVSEActiveProtection protection = new CVSEActiveProtection();
                protection.Initialize();

                ret = protection.ScanningMode != tagActiveProtectionScanningMode.eScanningModeNone;

                protection.UnInitialize();
                protection = null;
            }
            catch
            {
            }

            return ret;
        }

		/// <summary>
		/// Enable/Disable RTP
		/// </summary>
		public static bool EnableRTP(bool Enable)
        {
            bool ret = false;

            try
            {
                CVSEActiveProtection protection = new CVSEActiveProtection();
                protection.Initialize();

                //Enable
                if (Enable)
                {
                    protection.ScanningMode = GetScanningMode();
                }
                else//Disable
                {
                    protection.ScanningMode = tagActiveProtectionScanningMode.eScanningModeNone;
                }

                protection.UnInitialize();
                protection = null;

                ret = true;

				// ret is always true at this point, so the tray program is started after every
				// successful call, both enable and disable.
				if(ret)
				{
					StartSystemShieldTray();
				}

            }
            catch (Exception ex)
            {
				Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
			}
            return ret;
        }

		public static void EnableDisableDefsUpdate(bool flag)
        {
            if(flag)
            {
                // The stored update index plus one is passed on, so index 2 becomes 3. Turning
                // updates off deletes the scheduled download task instead.
                var delayHours = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSCheckForUpdatesIdx)) + 1;
                InfrastructureUtils.ScheduleAVDefsDownload(delayHours);
            }
            else
            {
                TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName);
            }
        }

        public static tagActiveProtectionScanningMode GetScanningMode()
        {
            int Action;

            Action = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSFirstActionComboBoxIdx));
            tagActiveProtectionScanningMode mode = tagActiveProtectionScanningMode.eScanningModeNone;
            // Index 0 gives quarantine-and-clean, 1 clean, 2 delete and 3 quarantine. Any other
            // value leaves the mode at none, so EnableRTP(true) with such an index switches
            // scanning off.
            switch (Action)
            {
                case 0:
                    mode = tagActiveProtectionScanningMode.eScanningModeDatabaseQuarantineClean;
                    break;
                case 1:
                    mode = tagActiveProtectionScanningMode.eScanningModeDatabaseClean;
                    break;
                case 2:
                    mode = tagActiveProtectionScanningMode.eScanningModeDatabaseDelete;
                    break;
                case 3:
                    mode = tagActiveProtectionScanningMode.eScanningModeDatabaseQuarantine;
                    break;
            }
            return mode;
        }

        public static bool IsAVInstalled()
        {
            bool installed = false;
            try
            {
                // Installation is probed by creating a scanner; any exception counts as not
                // installed, and the object is discarded.
                new CVSEScanner();
                installed = true;
            }
            catch
            {
            }
            return installed;
        }

        public static void InstallAVEngine()
        {
            if (!IsAVInstalled())
            {
                string strTarget = Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName);
                // The installer runs on a background task, so this method returns at once. The
                // continuation starts the tray whatever the outcome, but signals the installed
                // event only if the probe now succeeds.
                System.Threading.Tasks.Task.Run(() =>
                {
                    return CommonUtil.ExecuteProcess(strTarget, SMConstants.InstallAVEngine, true, 3);
                }).ContinueWith(task =>
                {
                    StartSystemShieldTray();
                    if (IsAVInstalled())
                    {
                        NotifyGlobalEvent(CommonConstants.GLOBAL_SystemShieldInstalledEvent);
                    }
                });
            }
            else
            {
                StartSystemShieldTray();
            }
        }

        public static void UnInstallAVEngine()
        {
            if (IsAVInstalled())
            {
                try
                {
                    // The tray is stopped before the engine is removed. The uninstalled event is
                    // set after the uninstaller returns, with no fresh probe.
                    StopSystemShieldTray();
                    CommonUtil.ExecuteProcess(Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName), SMConstants.UnInstallAVEngine, false, 5);
                    NotifyGlobalEvent(CommonConstants.GLOBAL_SystemShieldUninstalledEvent);
                }
                catch (Exception ex)
                {
                    Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
                }
            }
        }

        public static void UpdateSSStatus(bool updated)
        {
            // Passes /updated or /defexpired to the tray program. There is no try/catch, so a
            // failed start throws to the caller.
            Process.Start(Path.Combine(SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName), updated ? "/updated" : "/defexpired");
        }

        public static void StartSystemShieldTray()
        {
            try
            {
                // Failures to start are ignored without logging.
                Process.Start(Path.Combine(SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName));
            }
            catch { }
        }

        /// <summary>
        /// Starts the tray (SS actions) program as the signed-in user, not with this process's elevation:
        /// the shell starts it
        /// </summary>
        public static void StartSSActionsProcessInUserContext()
        {
            try
            {
                // The path is quoted so an install location with spaces reaches the shell as one
                // argument.
                Process.Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe"),
                    "\"" + Path.Combine(SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName) + "\"");
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        public static void StopSystemShieldTray()
        {
            // The program is first asked to unregister, then any process still running under the
            // tray name is killed.
            CommonUtil.ExecuteProcess(Path.Combine(SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName), "/unregister", false, 5);
            CommonUtil.KillProcess(SMConstants.SSTrayAppProcessName);
        }
		/// <summary>
		/// Get anti-virus information
		/// </summary>
		public static string AntivirusInfoAnalyze()
        {
			string result = "";

            try
            {
				SDKModels.SecurityInfoTool spykillerTool = new SDKModels.SecurityInfoTool("recommended");
				SDKModels.SecurityInfoToolResult securityInfoResult = (SDKModels.SecurityInfoToolResult)spykillerTool.Analyze(false);
				// Reset only after Analyze has succeeded, then filled if any conflicting name is
				// found.
				ListOfConflictingAVs = "";
				result = GetConflictingAntiViruses(securityInfoResult.AVList);

				if (!string.IsNullOrEmpty(result))
				{
					ListOfConflictingAVs = result;
				}
			}
			catch (Exception ex)
            {
				SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
			}

			return result;
		}

		/// <summary>
		/// Get list of conflicting anti-viruses
		/// </summary>
		private static string GetConflictingAntiViruses(SDKModels.AntivirusItemList avList)
        {
			string result = "";
			// A null or empty list returns "".
			if (avList != null && avList.Count > 0)
			{
				// Empty before the first match, so the result has no leading ", ".
				string sep = "";
				try
				{
					foreach (SDKModels.AntivirusItem item in avList)
	                {
						// Example: enabled "Product A" and a name containing "Windows" give
						// "Product A" outside Windows 7. On Windows 7 they give "Product A, "
						// followed by the second name. Disabled products and names containing
						// "System Shield" are always skipped.
						if (item.State == SDKModels.SecurityProductState.Enabled && !item.DisplayName.Contains(SystemShield))
						{
							if (CommonUtil.IsWindows7())
							{
								result += sep + item.DisplayName;
								sep = ", ";
							}
							else
							{
								if (!item.DisplayName.Contains(Windows))
								{
									result += sep + item.DisplayName;
									sep = ", ";
								}
							}
						}
	                }
				}
				catch (Exception ex)
				{
					// An exception mid-loop keeps the names gathered so far.
					SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
				}
			}

			return result;
		}
	}
}
