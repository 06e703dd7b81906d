/*
 * Decides at startup whether the process should run, exit, hand off to a command-line run, or
 * launch normally, using the arguments and machine state. PrevalidateArgs sets IsActiveCare from
 * the first argument, and AppStart reads that flag to choose which running-instance check applies.
 * ValidateArgs then reads a registry reboot flag and sets the debug-log and MAC-address flags. It
 * either exits, runs CommandLineApp, or calls Initialize. Initialize sets up logging, databases
 * and entitlement and starts background tasks. HandleException logs failures, falling back to a
 * text file and a bug report when logging itself throws.
 */
using AppStartup;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.Resources;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Win32;
using StringProtection;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32.TaskScheduler;
using Task = System.Threading.Tasks.Task;
using Resources = talnenia.Resources.Resources.Resources;

namespace SystemMechanic
{
    public static class AppUtils
    {
        /// <summary>
        /// Exits when another copy conflicts: a non-ActiveCare launch while the app is running, or
        /// an ActiveCare launch while the ActiveCare app is running. The condition reduces to
        /// (!IsActiveCare &amp;&amp; IsAppRunning()) || (IsActiveCare &amp;&amp; IsACAppRunning()).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppStart()
        {
            // Ignore duplicate instance 
            // 1. AC if SM is running
            // 2. SM if AC is running
            if( (!(talnenia.Controller.Controller.IsActiveCare || !CommonUtil.IsAppRunning())) ||
                (talnenia.Controller.Controller.IsActiveCare && CommonUtil.IsACAppRunning() ))
            {
                // Only the first matching process has its main window shown. The exit below
                // happens even when no process is found.
                System.Diagnostics.Process[] runningSMProcs = System.Diagnostics.Process.GetProcessesByName(CommonConstants.SystemMechanic);
                if (runningSMProcs.Length > 0)
                    Interop.NativeMethods.ShowWindow(runningSMProcs[0].MainWindowHandle, 9);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// With no arguments only IsFirstTimeUse is set. Otherwise only IsActiveCare is set, and it
        /// is true just when the first argument matches either ActiveCare switch and no screen
        /// saver is running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrevalidateArgs(StartupEventArgs e)
        {
            // For Initial prelaunch
            if (e.Args.Length == 0)
                CommonUtil.IsFirstTimeUse = CommonUtil.IsFirstRun();
            else
                talnenia.Controller.Controller.IsActiveCare = (e.Args[0].Equals(StartupArguments.ActiveCarePreLaunch, StringComparison.CurrentCultureIgnoreCase) ||
                                  e.Args[0].Equals(StartupArguments.ActiveCare, StringComparison.CurrentCultureIgnoreCase)) &&
                                 !CommonUtil.IsScreenSaverRunning();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ValidateArgs(StartupEventArgs e)
        {
            // Read once up front, so the argument path and the no-argument path both use the same
            // flag value.
            bool bShowRebootMessage = MessageIfRebootRequired();
            talnenia.Controller.Controller.ExternalLogger = talnenia.SDKModels.Logging.ExternalLog;
            talnenia.Controller.Controller.ExternalExceptionLogger = talnenia.SDKModels.Logging.ExternalExceptionLog;

            talnenia.Controller.Controller.IsDebugLog = false;
            talnenia.Controller.Controller.IsMacAddress = false; // Default

            if (e.Args.Length > 0)
            {
                // MacAddress is accepted in any position; the loop stops at the first match.
                foreach (var s in e.Args)
                {
                    if(s.Equals(StartupArguments.MacAddress, StringComparison.CurrentCultureIgnoreCase))
                    {
                        talnenia.Controller.Controller.IsMacAddress = true;
                        break;
                    }
                }



                // DebugLog is recognized only as the first argument.
                if (e.Args[0].Equals(StartupArguments.DebugLog, StringComparison.CurrentCultureIgnoreCase))
                {
                    talnenia.Controller.Controller.IsDebugLog = true;
                }
            }

            // Any argument makes the run console-oriented: a pending reboot or Windows update
            // prints a message and exits with code 0 before Initialize is reached.
            if (e.Args.Length > 0)
            {

                // If reboot required, don't allow to proceed with all command line args
                if (bShowRebootMessage)
                {
                    System.Console.WriteLine(Resources.Reboot_required_message);
                    Environment.Exit(0);
                }
                if (CommonUtil.IsWindowsUpdating())
                {
                    System.Console.WriteLine(Resources.WindowsUpdatedReboot_required_message);
                    Environment.Exit(0);
                }

                // Passes false, so the app controller is initialized without the entitlement
                // request used by the generic launch.
                Initialize(false);

                // For prelaunch, a running screen saver exits immediately.
                if (e.Args[0].Equals(StartupArguments.ActiveCarePreLaunch, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!CommonUtil.IsScreenSaverRunning())
                        talnenia.Controller.Controller.IsActiveCare = true;
                    // If screensaver is running, ignore and quit
                    else
                        Environment.Exit(0);

                    // The ready check is skipped only when a second argument equals the
                    // StringTable entry at key 0. Otherwise the process exits unless ActiveCare
                    // reports ready.
                    if ((e.Args.Length <= 1 || (!e.Args[1].Equals(StringTable.Get(0), StringComparison.CurrentCultureIgnoreCase)))
                                    && !ActiveCareViewModel.IsActiveCareReadyToRun())
                        Environment.Exit(0);
                }
                else if (EntitlementController.ActiveCare)
                {
                    // Perform command line API
                    // Perform command line run:
                    // -analyze < output file name | temp file > -> json format output file will be written to the specified path
                    // -repair < output file name | temp file >  -> json format output file will be written to the specified path
                    bool isCommandLineRun = e.Args[0].Equals(StartupArguments.Analyze, StringComparison.CurrentCultureIgnoreCase) || 
                                            e.Args[0].Equals(StartupArguments.Repair, StringComparison.CurrentCultureIgnoreCase);

                    // The Analyze or Repair switch is honoured only when the first argument is not
                    // the prelaunch switch and EntitlementController.ActiveCare is true.
                    if (isCommandLineRun)
                    {
                        // The constructor performs the whole analyze or repair run; the object is
                        // not used afterwards.
                        CommandLineApp commandLineApp = new CommandLineApp(e); // then quit
                        Environment.Exit(0);
                    }
                }

                // The expiry and serial-number check is skipped when either the MacAddress or
                // DebugLog flag is set. When it runs and fails, the process exits with code 0.
                if (talnenia.Controller.Controller.IsMacAddress != true && 
                    talnenia.Controller.Controller.IsDebugLog != true)
                {
                    // If expired, exit with error
                    if (EntitlementController.IsServiceExpired || !EntitlementController.IsSNValid)
                    {
                        Environment.Exit(0);
                    }
                }
            }
            else
            {
                // Display if reboot even generic launch
                if (bShowRebootMessage)
                {
                    // The dialog exits the process, so Initialize never runs on a no-argument
                    // launch while a reboot is pending.
                    DisplayRebootRequiredMessage();
                }
                else
                {
                    // Initialize for generic launch
                    Initialize(true); // true = Check entitlement
                }
            }
        }

        /// <summary>
        /// Builds a LocalMachine key path from StringTable entries and the company folder name,
        /// then parses the named value as an integer. A missing key, missing value, non-numeric
        /// text or any exception leaves 0 and yields false. For example "2" gives true and "abc"
        /// gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool MessageIfRebootRequired()
        {
            string companyKeyPath = StringTable.Get(8) + TalneniaFolderPaths.CompanyNameFolder;
            string keyPath = companyKeyPath + StringTable.Get(30);
            string valueName = StringTable.Get(74);
            int rebootRequiredValue = 0;
            // Check Reboot Flag in the Registry
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    // The key is opened for writing. Any exception during the open, such as one
                    // from refused access, is swallowed by the empty catch.
                    using (var product = baseKey.OpenSubKey(keyPath, true))
                    {
                        Int32.TryParse(product?.GetValue(valueName)?.ToString(), out rebootRequiredValue);
                    }
                }
            }
            catch
            {
            }

            return rebootRequiredValue > 0;
        }

        /// <summary>
        /// Blocks on a single OK dialog, then exits with code 0 whatever the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DisplayRebootRequiredMessage()
        {
            string message = String.Format(Resources.Reboot_required_message, AppProperties.ApplicationName);
            string caption = Resources.Reboot_required_header;
            MessageBoxResult quitDialogResult = MessageBox.Show(message, caption, MessageBoxButton.OK);
            Environment.Exit(0);
        }

        /// <summary>
        /// If the SDK logger succeeds, the exception is only logged and not rethrown. Only when
        /// logging throws does the fallback write to a file, try a bug report, and rethrow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleException(Exception ex, string message, string exceptionClass)
        {
            try
            {
                talnenia.SDKModels.Logging.Log(message, ex, Category.Exception, Priority.High, false);
            }
            catch (Exception)
            {
                // In the case the internal logging fails fall back to good old log file...
                string file = Path.Combine(AppProperties.Instance.AppDataFolder, StringTable.Get(90));
                // Each entry is prefixed with the StringTable entry at key 130. If this file write
                // throws, that exception propagates and the bug report below is not attempted.
                File.AppendAllText(file, StringTable.Get(130) + message);
                if (ex != null)
                    File.AppendAllText(file, StringTable.Get(130) + ex);

                // Submit crash report
                try
                {
                    talnenia.Controller.ProductBugReport.CreateBugReport(ex, message, exceptionClass, false);
                }
                catch { }

                // Rethrow exception to let the app die
                throw ex;
            }
        }

        /// <summary>
        /// Order matters here: the logger is installed before the try, entitlement must initialize
        /// before the controller, and the update check and task verification run on background
        /// threads. Any exception other than an exit is logged at low priority and swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(bool getEntitlement = false)
        {
            /* Curiously, need this to register command handler */
            var controller = talnenia.Controller.Controller.Instance;

            // Installed outside the try so it is already in place when the catch block logs.
            var loggerAdapter = new LoggerAdapter();
            talnenia.SDKModels.Logging.Logger = loggerAdapter;

            try
            {
                /* Curiously, need this to initialize db */
                var appDBController = talnenia.Controller.SQLite.AppDBController.Instance;
                var userDBController = talnenia.Controller.SQLite.UserDBController.Instance;

                ResourceUtil.UpdateBytesStringResource();

                string productVersion = CommonUtil.GetCurrentProductVersion();
                string settingsProductVersion = Settings.AppData.ProductVersion;

                // On failure the process shows a dialog and exits with ExitCode.LicenseFailure, so
                // the controller below is never initialized.
                if (!EntitlementController.Initialize(true))
                {
                    MessageBox.Show(StringTable.Get(162), StringTable.Get(224), MessageBoxButton.OK);
                    Environment.Exit(ExitCode.LicenseFailure);
                }

                // Fire-and-forget: the task is not awaited and its exceptions are not observed
                // here.
                Task.Run(() => CheckProductUpdate());

                // Initialize app controller
                controller.Initialize(TalneniaFolderPaths.SystemMechanicExecutableName, getEntitlement);

                Task.Run(() => InfrastructureUtils.VerifyScheduledTasks());
            }
            catch (Exception err)
            {

                talnenia.SDKModels.Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), err, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Waits 30 seconds on a pool thread, then runs the scheduled task under
        /// CommonConstants.TaskRoot if it exists. Lookup and run failures are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckProductUpdate()
        {
            Thread.Sleep(30000);
            using (TaskService ts = new TaskService())
            {
                try
                {
                    Microsoft.Win32.TaskScheduler.Task task = ts.GetTask(CommonConstants.TaskRoot + AppProperties.Instance.ActiveSyncScheduledTaskName);
                    if (task != null)
                    {
                        task.Run();
                    }
                }
                catch { }
            }
        }
    }
}
