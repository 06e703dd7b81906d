using System;
using System.IO;
using Microsoft.Win32.TaskScheduler;
using SMCommon;
using talnenia.Common;
using talnenia.Controller;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// The scheduled tasks of the System Mechanic features (in the folder CommonConstants.TaskRoot, like the
    /// TaskScheduleUtils ones): ActiveCare, TUDs download, Privacy Guardian filter at logon, SystemShield definitions.
    /// </summary>
    public static class InfrastructureUtils
    {
        #region Constants

        private const string ActiveCareScheduledTaskName = "SystemMechanic ActiveCare";
        private const string PGFilterRunScheduledTaskName = "PrivacyGuardian Filter";

        /// <summary>
        /// systemmechanic.exe argument of the scheduled ActiveCare run (StartupArguments.ActiveCarePreLaunch; with
        /// "-f" it runs at once, as the tray starts it): the program runs ActiveCare when its frequency and hours allow.
        /// </summary>
        private const string ActiveCarePreLaunch = "/ActiveCare2";

        #endregion

        /// <summary>
        /// ActiveCare: systemmechanic.exe checks every hour whether ActiveCare is due.
        /// </summary>
        public static void ScheduleActiveCare(bool dontRunOnBattery, bool wakeToRun, bool startWhenAvailable, bool enabled)
        {
            TaskScheduleUtils.CreateTask(ActiveCareScheduledTaskName, Path.Combine(SMConstants.AppLocation, TalneniaFolderPaths.SystemMechanicExecutableName), ActiveCarePreLaunch,
                new TimeTrigger(DateTime.Now.AddHours(1)) { Repetition = new RepetitionPattern(TimeSpan.FromHours(1), TimeSpan.Zero) },
                settings =>
                {
                    settings.DisallowStartIfOnBatteries = dontRunOnBattery;
                    settings.StopIfGoingOnBatteries = dontRunOnBattery;
                    settings.WakeToRun = wakeToRun;
                    settings.StartWhenAvailable = startWhenAvailable;
                    settings.Enabled = enabled;
                });
        }

        /// <summary>
        /// TUDs: ActiveBridge in ActiveSync mode downloads them daily (at most every 2 days, it decides).
        /// </summary>
        public static void ScheduleTUDsDownload()
        {
            TaskScheduleUtils.CreateTask(TaskSchedulerConstants.TUDsDownloadScheduledTaskName, AppProperties.Instance.ActiveSyncExecutable,
                CommonConstants.AppExecutableName + " " + AppProperties.Instance.ExecutableName + " " + TaskSchedulerConstants.TUDs + " " + CommonConstants.ActiveSyncMode);
        }

        /// <summary>
        /// Privacy Guardian filter: the tray starts at logon and turns the filter on (UserData.PGFilterAutostart).
        /// </summary>
        public static void SchedulePGFilterRunTask()
        {
            TaskScheduleUtils.CreateTask(PGFilterRunScheduledTaskName, Path.Combine(SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName), null, new LogonTrigger());
        }

        public static void DeletePGFilterRunTask()
        {
            TaskScheduleUtils.talneniaDeleteScheduledTask(PGFilterRunScheduledTaskName);
        }

        /// <summary>
        /// SystemShield definitions: the defs program downloads them every delayHours, the first time delayHours from now.
        /// </summary>
        public static void ScheduleAVDefsDownload(int delayHours)
        {
            TaskScheduleUtils.CreateTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName, Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName), TaskSchedulerConstants.AVDefs,
                new TimeTrigger(DateTime.Now.AddHours(delayHours)) { Repetition = new RepetitionPattern(TimeSpan.FromHours(Math.Max(delayHours, 1)), TimeSpan.Zero) },
                settings => settings.StartWhenAvailable = true);
        }

        /// <summary>
        /// Keeps the tasks in line with the entitlements: ActiveCare scheduled when granted; the ActiveCare, TUDs and
        /// SystemShield definitions tasks removed when not granted.
        /// </summary>
        public static void VerifyScheduledTasks()
        {
            if (!EntitlementController.ActiveCare)
            {
                TaskScheduleUtils.talneniaDeleteScheduledTask(ActiveCareScheduledTaskName);
            }
            else if (TaskScheduleUtils.GetTaskScheduledSettings(ActiveCareScheduledTaskName) == null)
            {
                ScheduleActiveCare(Settings.UserData.DontRunOnBatteryCheckBox, Settings.UserData.WakeACCheckbox, true, true);
            }

            if (!EntitlementController.IsTUDsUpdateEnabled)
            {
                TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.TUDsDownloadScheduledTaskName);
            }

            if (!EntitlementController.IsSystemShield)
            {
                TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName);
            }
        }
    }
}
