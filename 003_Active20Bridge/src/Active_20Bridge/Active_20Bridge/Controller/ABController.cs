/*
 * Bridges a host application to a separate licensing executable and to the shared licensing store.
 * Most public methods resolve an executable name (cached in AppProperties, read from the current
 * process, or mapped from an application GUID), build a command line from it and launch the bridge
 * or sync program through ShowActiveBridge and RunProcess. The state and error-code queries go
 * through the ABManager singleton instead. The constructor records the application info,
 * initialises ABManager and starts two background threads that wait on named system events. When
 * those events are signalled, OnEntlitementChanged or OnUpdateStart is raised on the waiting
 * background thread, not on the caller's thread.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;

namespace MELBETIX.ABController
{
    public sealed class ABController
    {
        /// <summary>
        /// Holds the named licensing event opened by the latest pass of EventHandler's loop; only
        /// that background thread assigns it.
        /// </summary>
        private EventWaitHandle ActivationWaitEvent;

        /// <summary>
        /// Event notifies interested members of entitlement change
        /// The listener must check for errors in entitlement e.g. expired subscrption/increased entitlement
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        public event ActivationEventHandler OnEntlitementChanged;

        /// <summary>
        /// Event notifies interested members of a start of update installation.
        /// The change could be a fresh install or an upgrade to an existing product.
        /// The listener task would be to shut down the UI before it would be uninstalled by the Active Core
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        public event UpdateStartEventHandler OnUpdateStart;

        /// <summary>
        /// Shared singleton: every ABController instance talks to the same ABManager and so to the
        /// same licensing state.
        /// </summary>
        ABManager abManager = ABManager.Instance;

        /// <summary>
        /// Order matters here: SetApplicationInfo stores the name before Initialize reads
        /// AppProperties.Instance.ExecutableName, and the listener threads start only after
        /// initialisation. Any exception is logged and swallowed, so if an earlier step throws, the
        /// object is still created but neither listener thread is started.
        /// </summary>
        public ABController()
        {
            try
            {
                string ExecutableName = GetExecutableName();
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName() + " : " + ExecutableName, LogCategory.Information, LogPriority.Medium);
                AppProperties.Instance.SetApplicationInfo(ExecutableName);
                abManager.Initialize(AppProperties.Instance.ExecutableName);
                StartEventHandlingThread();
                StartUpdateStartThread();
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Launches the bridge with only the application-name argument. The name falls back to the
        /// running process's file name when AppProperties has none cached. Unlike the Ex variants,
        /// this method does not call SetApplicationInfo.
        /// </summary>
        public void ShowAboutUI()
        {
            try
            {
                string ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Same as ShowAboutUI, but the full-about-mode argument is appended after the executable
        /// name.
        /// </summary>
        public void ShowAboutUIFull()
        {
            try
            {
                string ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName + " " + CommonConstants.ActiveBrigdeFullAboutMode);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Maps an application GUID string to one of two known executable names. An unrecognised
        /// GUID yields an empty string. A string that is not a valid GUID makes the Guid
        /// constructor throw; that exception is logged and the result is also an empty string.
        /// </summary>
        private string GetExecutableNameByGUID(string appGuid)
        {
            string ExecutableName = string.Empty;

            try
            {
                // Create GUID
                Guid guid = new Guid(appGuid);

                // Match appGUID for executable name
                if (guid.Equals(ApplicationConstants.MK_ApplicationId))
                {
                    ExecutableName = TalneniaFolderPaths.MalwareKillerExecutableName;
                }

                if (guid.Equals(ApplicationConstants.PG_ApplicationId))
                {
                    ExecutableName = TalneniaFolderPaths.PrivacyGuardianExecutableName;
                }
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }

            return ExecutableName;
        }

        /// <summary>
        /// With no AppID this resolves the name the same way ShowAboutUI does; with one, the name
        /// is looked up by GUID. Either way the name is recorded with SetApplicationInfo before
        /// launching, even when an unknown GUID produced an empty name.
        /// </summary>
        public void ShowAboutUIEx(string AppID = "")
        {
            try
            {
                string ExecutableName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    ExecutableName = AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(ExecutableName))
                    {
                        ExecutableName = GetExecutableName();
                    }
                }
                else
                {
                    ExecutableName = GetExecutableNameByGUID(AppID);
                }

                AppProperties.Instance.SetApplicationInfo(ExecutableName);

                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Passes the free-mode flag followed by "true". Command-line arguments are split on
        /// whitespace, so the double space still yields a separate "true" argument.
        /// </summary>
        public void ActivateFree()
        {
            try
            {
                string ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName + " " + CommonConstants.IsFree + "  true");
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Identical to ActivateFree except that the value passed after the free-mode flag is
        /// "false".
        /// </summary>
        public void ActivatePaid()
        {
            try
            {
                string ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName + " " + CommonConstants.IsFree + "  false");
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// AppID-aware form of ActivateFree; the name is resolved and recorded in the same steps as
        /// ShowAboutUIEx.
        /// </summary>
        public void ActivateFreeEx(string AppID = "")
        {
            try
            {
                string ExecutableName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    ExecutableName = AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(ExecutableName))
                    {
                        ExecutableName = GetExecutableName();
                    }
                }
                else
                {
                    ExecutableName = GetExecutableNameByGUID(AppID);
                }

                AppProperties.Instance.SetApplicationInfo(ExecutableName);

                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName + " " + CommonConstants.IsFree + "  true");
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Selects the application by AppID, then asks ABManager for its state. The name lookup and
        /// SetApplicationInfo run outside the try block, so an exception from them reaches the
        /// caller. Only the state query is guarded, returning 0 (Unlicensed) if it throws.
        /// </summary>
        public int GetEntitlementStateEx(string AppID = "")
        {
            string ExecutableName = string.Empty;

            if (string.IsNullOrEmpty(AppID))
            {
                ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
            }
            else
            {
                ExecutableName = GetExecutableNameByGUID(AppID);
            }

            AppProperties.Instance.SetApplicationInfo(ExecutableName);

            int state = 0;
            try
            {
                state = (int)(abManager.GetEntitlementState());
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
            return state;
        }

        /// <summary>
        /// Selects the application by AppID like the other Ex methods, then reads the stored
        /// activation error code. The local 0 is returned only if something here throws; ABManager
        /// itself returns -1 when no valid code is stored.
        /// </summary>
        public int GetActivationErrorCodeEx(string AppID = "")
        {
            int errCode = 0;

            try
            {
                string ExecutableName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    ExecutableName = AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(ExecutableName))
                    {
                        ExecutableName = GetExecutableName();
                    }
                }
                else
                {
                    ExecutableName = GetExecutableNameByGUID(AppID);
                }

                AppProperties.Instance.SetApplicationInfo(ExecutableName);

                errCode = abManager.GetActivationErrorCode();
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
            return errCode;
        }

        /// <summary>
        /// AppID-aware form of ActivatePaid: the name is resolved and recorded, then the bridge is
        /// launched with the free-mode flag set to "false".
        /// </summary>
        public void ActivatePaidEx(string AppID = "")
        {
            try
            {
                string ExecutableName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    ExecutableName = AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(ExecutableName))
                    {
                        ExecutableName = GetExecutableName();
                    }
                }
                else
                {
                    ExecutableName = GetExecutableNameByGUID(AppID);
                }

                AppProperties.Instance.SetApplicationInfo(ExecutableName);

                ShowActiveBridge(CommonConstants.AppExecutableName + " " + ExecutableName + " " + CommonConstants.IsFree + "  false");
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Returns the lower-cased file name of the current process's main module without its
        /// folder; for example, C:\Apps\Tool.EXE gives tool.exe. A path with no backslash, or whose
        /// first backslash is at index 0, is only lower-cased. If reading the module throws, the
        /// exception is ignored and an empty string is returned.
        /// </summary>
        private string GetExecutableName()
        {
            string ExecutableName = "";
            try
            {
                ExecutableName = Process.GetCurrentProcess().MainModule.FileName;
                if (ExecutableName.IndexOf('\\') > 0)
                {
                    int index = ExecutableName.LastIndexOf('\\');
                    ExecutableName = ExecutableName.Substring(index + 1);
                }
                ExecutableName = ExecutableName.ToLower();
            }
            catch { }
            return ExecutableName;
        }

        /// <summary>
        /// Every bridge launch goes through here, using the bridge executable path held by
        /// AppProperties.
        /// </summary>
        private void ShowActiveBridge(string param)
        {
            RunProcess(AppProperties.Instance.ActiveBridgeExecutable, param);
        }

        /// <summary>
        /// Starts the program without waiting for it or reading its exit code, with the core files
        /// folder as working directory. If the start fails (for example, the file is missing), the
        /// exception is logged and the caller is not told.
        /// </summary>
        private void RunProcess(string appName, string param)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = appName;
                startInfo.Arguments = param;
                startInfo.CreateNoWindow = false;
                startInfo.UseShellExecute = false;
                startInfo.WorkingDirectory = AppProperties.Instance.ActiveCoreFilesFolder;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.Verb = "runas";
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Runs the sync executable rather than the bridge, passing the application name, the
        /// manual-check switch and the sync-mode argument in that order.
        /// </summary>
        public void CheckForUpdate()
        {
            string param = "-manualCheckForUpdate";
            try
            {
                string ExecutableName = AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(ExecutableName))
                {
                    ExecutableName = GetExecutableName();
                }
                string arguments = CommonConstants.AppExecutableName + " " + ExecutableName + " " + param + " " + CommonConstants.ActiveSyncMode;
                RunProcess(AppProperties.Instance.ActiveSyncExecutable, arguments);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Reads the state for whichever application AppProperties currently holds; the int maps
        /// onto EntitlementState. Returns 0 if ABManager throws.
        /// </summary>
        public int GetEntitlementState()
        {
            int state = 0;
            try
            {
                state = (int)(abManager.GetEntitlementState());
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
            return state;
        }

        /// <summary>
        /// Returns the code stored by ABManager.ActivateKey: 0 after a successful activation, -1
        /// when no readable code is stored. The local 0 is only a fallback if the call throws.
        /// </summary>
        public int GetActivationErrorCode()
        {
            int errCode = 0;
            try
            {
                errCode = abManager.GetActivationErrorCode();
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
            return errCode;
        }

        /// <summary>
        /// Passes both ids straight to ABManager and logs any exception instead of rethrowing it.
        /// </summary>
        public void OpenBrowser(string productId, string pageId)
        {
            try
            {
                abManager.OpenBrowser(productId, pageId);
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }

        }

        /// <summary>
        /// The listener is a background thread, so its blocking wait does not keep the process
        /// alive at exit.
        /// </summary>
        private void StartUpdateStartThread()
        {
            try
            {
                Thread UpdateStartListner = new Thread(() => UpdateStartedHandler());
                UpdateStartListner.IsBackground = true;
                UpdateStartListner.Start();
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Opens or creates the named global update event and blocks until it is signalled. Only
        /// one signal is handled: after raising OnUpdateStart on this thread and logging, the
        /// method returns and the thread ends.
        /// </summary>
        private void UpdateStartedHandler()
        {
            EventWaitHandle updateStartedEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent);
            updateStartedEvent.WaitOne();
            if (OnUpdateStart != null)
                OnUpdateStart();
            talnenia.Controller.Controller.Log("Update Install event triggered.", LogCategory.Information, LogPriority.Medium);
        }

        /// <summary>
        /// Runs the licensing listener on a background thread, like the update listener, so its
        /// endless wait never holds the process open.
        /// </summary>
        private void StartEventHandlingThread()
        {
            try
            {
                Thread eventHandlingThread = new Thread(() => EventHandler());
                eventHandlingThread.IsBackground = true;
                eventHandlingThread.Start();
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }

        /// <summary>
        /// Loops forever: each pass opens the named licensing event, waits for a signal, handles
        /// it, then resets it so the next pass blocks until the event is set again.
        /// ABManager.ActivateKey sets this same named event after storing its result. If the event
        /// already exists, the reset mode requested here does not change it.
        /// </summary>
        private void EventHandler()
        {
            while (true)
            {
                ActivationWaitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);
                ActivationWaitEvent.WaitOne();
                EventReceived();
                ActivationWaitEvent.Reset();
            }
        }

        /// <summary>
        /// Waits one second, refreshes user data, reads the stored activation error code, then
        /// raises OnEntlitementChanged on this background thread. A non-zero code, including -1 for
        /// no stored code, is only logged, so listeners must query the state and error code
        /// themselves.
        /// </summary>
        private void EventReceived()
        {
            Thread.Sleep(1000);
            try
            {
                UserDBController.Instance.PrepareUserData();
                int errCode = abManager.GetActivationErrorCode();

                if (OnEntlitementChanged != null)
                    OnEntlitementChanged();

                if (errCode != 0)
                {
                    talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName() + " errorCode: " + errCode, LogCategory.Information, LogPriority.Medium);
                }
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }
        }
    }
}
