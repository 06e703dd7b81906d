/*
 * Provides a process-wide singleton that adjusts browser settings and then, on a background task,
 * creates the OS scheduled tasks and sets their intervals from entitlement feature values. Its
 * static Log overloads send messages to a delegate the caller installs, or else to a
 * ControllerLogging instance. That instance path filters entries by priority, the debug flag and
 * category, and files bug reports for high-priority ones. The class also launches and kills
 * processes. The static classes after it hold the file names, table names, tool identifiers and
 * command strings used by other code, and WebRequestParam carries the values of a web request.
 */
namespace talnenia.Controller
{
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Timers;

    using talnenia.Common;
    using talnenia.EntitlementDefinitions.Entitlements;
    using System.Reflection;
    using System.Security.Principal;
    using System.Threading.Tasks;

    /// <summary>
    /// Instances are only reachable through Instance, because the constructor is private. The
    /// public static flags are shared by the whole process, and any caller can change them at
    /// runtime.
    /// </summary>
    public sealed class Controller : IDisposable
    {
        /// <summary>
        /// Both Log overloads read IsDebugLog. When it is true, entries of every priority and
        /// category get past the filter.
        /// </summary>
        public static bool IsDebugLog = false;
        public static bool IsActiveCare = false;
        public static bool IsMacAddress = false;
        public static bool IsBetaVersion = false;
        public static bool IsHintsSupported = false;
        public static bool IsDashBoardDisplayed = true;

        /// <summary>
        /// Both values are read from the thread's current culture once, when the type initializes.
        /// A later change of culture does not update them.
        /// </summary>
        public static DateTimeFormatInfo BackupDateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        public static DateTimeFormatInfo DateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;

        /// <summary>
        /// When ExternalLogger is set, it takes precedence over Logger in both Log overloads. It
        /// receives category and priority cast to int, and its return value is ignored.
        /// </summary>
        public static Func<string, int, int, int> ExternalLogger = null;
        public static Func<string, Exception, int, int, bool, int> ExternalExceptionLogger = null;

        /// <summary>
        /// A null value means no update check is pending. UpdaterTimer_Elapsed and Dispose both
        /// clear it after disposing the timer.
        /// </summary>
        private Timer AutoUpdaterTimer = null;
        private Timer AppRepairTimer = null;
        /// <summary>
        /// The lock is static, so StartAnApp launches from any thread run one at a time.
        /// </summary>
        private static object ControllerSyncLock = new object();

        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the constructor only once, even
        /// when several threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<Controller> lazy = new Lazy<Controller>(() => new Controller());

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Controller()
        {
            // Hints are supported only when the installed UI culture is en-US, compared in lower
            // case, and the version is strictly above 9000. For example, en-US with 11001 gives
            // true, and en-US with 9000 gives false.
            int embVersion = BrowserHelper.GetEmbVersion();
            IsHintsSupported = CultureInfo.InstalledUICulture.Name.ToLower().Equals("en-us") && embVersion > 9000;
            return;
        }

        public static Controller Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return lazy.Value;
            }
        }

        /// <summary>
        /// The getter is private and the setter is public. Setting Logger to null disables internal
        /// logging whenever no ExternalLogger is installed.
        /// </summary>
        public static ControllerLogging Logger { [MethodImpl(MethodImplOptions.NoInlining)] private get; [MethodImpl(MethodImplOptions.NoInlining)] set; } = new ControllerLogging();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string applicationName, bool getEntitlement = false)
        {
            // Initialize returns without waiting for VerifyScheduledTasks. This catch only sees
            // exceptions thrown synchronously, not failures inside the background task.
            try
            {
                BrowserHelper.FixBrowserVersion();
                Task.Run(() => this.VerifyScheduledTasks());
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void VerifyScheduledTasks()
        {
            // Task creation runs before the interval updates below, which then act on the tasks by
            // name.
            TaskScheduleUtils.InstallerCreateScheduledTasks(EntitlementController.IsToasterEnabled);

            // update ACT task
            int taskInterval = EntitlementController.GetFeatureValue<int>(EntitlementFeatureType.TimeBetweenSynchs);
            TaskScheduleUtils.UpdateScheduledTask(AppProperties.Instance.ActiveSyncScheduledTaskName, taskInterval, 0);

            // update Toaster task
            if (EntitlementController.IsToasterEnabled)
            {
                int ToasterTaskInterval = EntitlementController.GetFeatureValue<int>(EntitlementFeatureType.TimeBetweenToasterMessages);
                TaskScheduleUtils.UpdateScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName, ToasterTaskInterval, 0);
            }
            else
            {
                TaskScheduleUtils.talneniaDeleteScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdaterTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This guard turns a late or repeated Elapsed event into a no-op once the timer has
            // been torn down.
            if (AutoUpdaterTimer == null)
                return;
            try
            {
                // The timer is used once. It is stopped, unsubscribed, disposed and nulled before
                // the installer starts, so it cannot fire a second launch.
                AutoUpdaterTimer.Stop();
                AutoUpdaterTimer.Elapsed -= new ElapsedEventHandler(this.UpdaterTimer_Elapsed);
                AutoUpdaterTimer.Dispose();
                AutoUpdaterTimer = null;
                Instance.StartSmartInstaller(TaskSchedulerConstants.AppCheckForUpdate + " "
                    + CommonConstants.ActiveSyncMode);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string message, LogCategory category, LogPriority priority)
        {
            // Only one sink is used: ExternalLogger if it is set, otherwise Logger.
            if (ExternalLogger != null)
            {
                ExternalLogger(message, (int)category, (int)priority);
            }
            else if (Logger != null)
            {
                // An entry passes if it is High priority, debug logging is on, or its category is
                // Exception. For example, a Low entry in another category is dropped while
                // IsDebugLog is false. Null or empty messages are always dropped.
                if (priority == LogPriority.High ||
                    IsDebugLog ||
                    category == LogCategory.Exception)
                {
                    if (!String.IsNullOrEmpty(message))
                    {
                        Logger.Log(message, category, priority);
                        if (priority == LogPriority.High)
                        {
                            // High-priority messages also create a bug report from a new Exception
                            // that wraps the message, with an empty third argument and true as the
                            // last one.
                            ProductBugReport.CreateBugReport(new Exception(message), message, "", true);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string message, Exception ex, LogCategory category, LogPriority priority, bool isSilent = true)
        {
            try
            {
                // The external sink gets three separate calls: the message, then the exception's
                // message, then its stack trace.
                if (ExternalLogger != null)
                {
                    ExternalLogger(message, (int)category, (int)priority);
                    ExternalLogger(ex.Message, (int)category, (int)priority);
                    ExternalLogger(ex.StackTrace, (int)category, (int)priority);
                }
                else if (Logger != null)
                {
                    // A null exception is replaced so the message and stack trace reads below
                    // work. The replacement was never thrown, so its StackTrace is null and
                    // LogWithoutReport skips it.
                    if (ex == null)
                    {
                        ex = new Exception("Exception Log Error 001");
                    }

                    // CPUID ignore. 
                    if (ex.Message.Contains("CPUInfo.mi_CpuInfo"))
                        return;

                    // Each of the three lines goes through the filter on its own, so an empty
                    // stack trace is skipped while the message is still written.
                    LogWithoutReport(message, category, priority);
                    LogWithoutReport(ex.Message, category, priority);
                    LogWithoutReport(ex.StackTrace, category, priority);

                    if (priority == LogPriority.High)
                    {
                        // Frame 0 of the exception's trace is where it was thrown. When that
                        // method has no ReflectedType, the method's own ToString text is reported
                        // in its place.
                        StackTrace fr = new StackTrace(ex, true);
                        if (fr.GetFrame(0).GetMethod().ReflectedType != null)
                        {
                            ProductBugReport.CreateBugReport(ex, message, fr.GetFrame(0).GetMethod().ReflectedType.FullName, isSilent);
                        }
                        else
                        {
                            ProductBugReport.CreateBugReport(ex, message, fr.GetFrame(0).GetMethod().ToString(), isSilent);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// This applies the same filter as the first overload but never files a bug report. It
        /// calls Logger without a null check, and it is only reached inside the Logger != null
        /// branch.
        /// </summary>
        private static void LogWithoutReport(string message, LogCategory category, LogPriority priority)
        {
            if ((priority == LogPriority.High || IsDebugLog || category == LogCategory.Exception) && !String.IsNullOrEmpty(message))
            {
                Logger.Log(message, category, priority);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSmartInstaller(string param)
        {
            // The argument string joins AppExecutableName, ExecutableName and param with single
            // spaces. From UpdaterTimer_Elapsed, param is AppCheckForUpdate and ActiveSyncMode
            // joined by a space.
            string SmartInstaller = Path.Combine(AppProperties.Instance.ActiveCoreFilesFolder, TalneniaFolderPaths.ActiveSyncExecutableName);
            string args = CommonConstants.AppExecutableName + " " + AppProperties.Instance.ExecutableName + " " + param;
            CommonUtil.ExecuteProcess(SmartInstaller, args, false, 5);
        }

        /// <summary>
        /// Stops the SystemShield tray program.
        /// </summary>
        public void StopSystemShieldTray()
        {
            // The tray process is ended by its process name through CommonUtil.
            CommonUtil.KillProcess(SMCommon.SMConstants.SSTrayAppProcessName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartAnApp(string executable, string param, bool waitToFinish = false)
        {
            // Launch failures are logged in the Exception category, so they pass the log filter
            // even at Low priority. Here the message names the executable and its arguments.
            lock (ControllerSyncLock)
            {
                try
                {
                    Process.Start(new ProcessStartInfo { FileName = executable, Arguments = param, WindowStyle = ProcessWindowStyle.Normal, Verb = "open" });
                }
                catch (Exception ex)
                {
                    Controller.Log(CommonUtil.GetCurrentMethodName() + ":: Failed to start " + executable + " " + param, ex, LogCategory.Exception, LogPriority.Low);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // Each timer is released in its own try, so a failure on the first does not skip
                // the second. Nulling them makes a repeated Dispose a no-op.
                if (AutoUpdaterTimer != null)
                {
                    AutoUpdaterTimer.Stop();
                    AutoUpdaterTimer.Dispose();
                    AutoUpdaterTimer = null;
                }
            }
            catch
            {
            }

            try
            {
                if (AppRepairTimer != null)
                {
                    AppRepairTimer.Stop();
                    AppRepairTimer.Dispose();
                    AppRepairTimer = null;
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// These are public static fields rather than constants, so any code can reassign them at
    /// runtime.
    /// </summary>
    public static class ControllerConstants
    {
        public static string SettingsDatabaseName = "settings.db";
        public static string ToolDataFileName = "ToolData.xml";
        public static string AppDataFileName = "AppData.xml";
        public static string UndoFileName = "Undo.xml";
        public static string TeleFileName = "Tele.xml";
        public static string AppDatabaseName = "AppList.xml";
        public static string UserDatabaseName = "UserList.xml";
        public static string HistoryFileName = "History.xml";
        public static string UserHomePageFileName = "Dashboard.xml";
        /// <summary>
        /// NetshExe is paired with the two argument strings after it, which are netsh commands that
        /// reset the Winsock catalog and the IP stack.
        /// </summary>
        public static string NetshExe = "netsh.exe";
        public static string Socket_Reset = "winsock reset";
        public static string Socket_IPReset = "int ip reset";
        public static string Background = "msstyles";
        public static string BackgroundColor = "ColorStyle";
        public static string TUDsUploadDate = "TUDsUploadDate";
        public static int TudsDefaultFrequency = 7;

        public static string HostUrl = "vendor-site.example";

        public static string AppSize = "Size";
        public static string AppSize_Classic = "Size_Classic";
        public static string AppSize_Modern = "Size_Metro";

        public static string Name_Column = "Setting";
        public static string Value_Column = "Value";
        public static string Data_Column = "Data";
        public static string SafetyNetPrefix = "SN_";
        public static int HistoryLimit = 200;

        public static string PostUrlRequest = "application/x-www-form-urlencoded";
        public static string CrossProcessEventName = "ToolCompleteSystem";
        public static string SSTrayRTPEvent = "Global\\SS_TRAY_LAUNCH";

        /// <summary>
        /// Tool identifiers are kept as strings. MalwareKillerToolId and MalwareKillerToolID both
        /// hold "639", so lookups by either name compare the same.
        /// </summary>
        public static string SystemMechanicToolId = "630";
        public static string AppUpdateToolId = "631";
        public static string EntitlementToolId = "632";
        public static string AVDefsToolId = "633";
        public static string TUDsDefsToolId = "634";
        public static string SystemShieldToolId = "635";
        public static string PrivacyGuardianToolId = "637";
        public static string MalwareKillerToolId = "639";
        public static int TrialPeriodOrangeDays = 30;
        public static int TrialPeriodRedDays = 7;

        //Command Line Argu
        public static string InternetCleanerToolID = "711";
        public static string WindowsCleanerToolID = "718";
        public static string RegCleanerToolID = "721";
        public static string MemoryMechanicToolID = "800";
        public static string DiskDefragToolID = "723";
        public static string SecurityOptimizerToolID = "740";
        public static string RepairConnectionToolID = "713";
        public static string NetBoosterToolID = "710";
        public static string StartupOptimizerToolID = "741";
        public static string MalwareKillerToolID = "639";

        // Keys of the user settings table
        public static string ActivationErrorCode = "ActivationErrorCode";
        public static string AVDefsUpdateTime = "AVDefsUpdateTime";
        public static string Language = "Language";
        public static string OldLanguage = "OldLanguage";
        public static string MACAddress = "MACAddress";

        public static string UserDBFileName = "UserDB.xml";

    }

    /// <summary>
    /// Table names, plus the Id key column name, used for the settings and data stores.
    /// </summary>
    public static class ControllerTables
    {
        public static string TableId = "Id";
        public static string HomePageTable = "HomePageTable";
        public static string UserDataTable = "UserData";
        public static string HistoryTable = "History";
        public static string UserSettingsTable = "UserSettingsTable";
        public static string JunkFilePatternsTable = "JunkFilePatterns";
        public static string ExclusionTable = "Exclusion";
        public static string RegistrySafetyNet = "RegistrySafetyNet";
        public static string StartupOptimizerKeepOnTable = "StartupOptimizerKeepOnTable";
    }

    /// <summary>
    /// Plain holder for a request's target URL, body data and content type. PostUrlRequest above
    /// holds the form-urlencoded value that fits ContentType.
    /// </summary>
    public class WebRequestParam
    {
        public string Url { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string ContentType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
