namespace talnenia.Controller
{
    using System;
    using System.IO;
    using Microsoft.Win32.TaskScheduler;
    using talnenia.Common;

    /// <summary>
    /// The scheduled tasks of the product (folder CommonConstants.TaskRoot): ActiveSync (update check) and
    /// ActiveMessenger (toaster), both run by ActiveBridge.
    /// </summary>
    public static class TaskScheduleUtils
    {
        public class TaskScheduledSettings
        {
            /// <summary>
            /// Hours between automatic runs, by frequency index (0 = never).
            /// </summary>
            public static int[] ScheduleTimes = { 0, 24, 48, 72, 96, 120, 168 };
        }

        /// <summary>
        /// The task of that name, or null when it is not scheduled.
        /// </summary>
        public static TaskScheduledSettings GetTaskScheduledSettings(string taskName)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    return ts.GetTask(CommonConstants.TaskRoot + taskName) == null ? null : new TaskScheduledSettings();
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
                return null;
            }
        }

        public static void InstallerCreateScheduledTasks(bool isToasterEnabled)
        {
            ScheduleAppUpdater();
            if (isToasterEnabled)
            {
                CreateTask(AppProperties.Instance.ActiveMessengerScheduledTaskName, AppProperties.Instance.ActiveBridgeExecutable,
                    CommonConstants.AppExecutableName + " " + AppProperties.Instance.ExecutableName + " " + CommonConstants.ActiveMessengerMode);
            }
        }

        public static void InstallerRemoveScheduledTasks()
        {
            talneniaDeleteScheduledTask(AppProperties.Instance.ActiveSyncScheduledTaskName);
            talneniaDeleteScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName);
        }

        /// <summary>
        /// Schedules the update check of the application (ActiveBridge in ActiveSync mode), daily.
        /// </summary>
        public static void ScheduleAppUpdater()
        {
            CreateTask(AppProperties.Instance.ActiveSyncScheduledTaskName, AppProperties.Instance.ActiveSyncExecutable,
                CommonConstants.AppExecutableName + " " + AppProperties.Instance.ExecutableName + " " +
                SmartUpdaterConstants.SchedulerCheckForUpdate + " " + CommonConstants.ActiveSyncMode);
        }

        /// <summary>
        /// Repeats an existing task every intervalHours, starting delayHours from now; no change for an interval below 1.
        /// </summary>
        public static void UpdateScheduledTask(string taskName, int intervalHours, int delayHours)
        {
            if (intervalHours < 1)
            {
                return;
            }
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(CommonConstants.TaskRoot + taskName);
                    if (task == null)
                    {
                        return;
                    }
                    task.Definition.Triggers.Clear();
                    task.Definition.Triggers.Add(new TimeTrigger(DateTime.Now.AddHours(delayHours))
                    {
                        Repetition = new RepetitionPattern(TimeSpan.FromHours(intervalHours), TimeSpan.Zero)
                    });
                    task.RegisterChanges();
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        public static void talneniaDeleteScheduledTask(string taskName)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    if (ts.GetTask(CommonConstants.TaskRoot + taskName) != null)
                    {
                        ts.RootFolder.DeleteTask(CommonConstants.TaskRoot + taskName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Registers the task in CommonConstants.TaskRoot: the executable run from its folder, daily unless a trigger is given.
        /// </summary>
        public static void CreateTask(string taskName, string executable, string arguments, Trigger trigger = null, Action<TaskSettings> settings = null)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    TaskDefinition definition = ts.NewTask();
                    definition.RegistrationInfo.Description = taskName;
                    definition.Triggers.Add(trigger ?? new DailyTrigger { StartBoundary = DateTime.Today.AddHours(DateTime.Now.Hour + 1) });
                    definition.Actions.Add(new ExecAction(executable, arguments, Path.GetDirectoryName(executable)));
                    settings?.Invoke(definition.Settings);
                    ts.RootFolder.RegisterTaskDefinition(CommonConstants.TaskRoot + taskName, definition);
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
    }
}
