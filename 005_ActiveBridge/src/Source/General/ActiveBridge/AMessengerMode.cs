using System;
using System.IO;
using System.Threading;
using System.Windows;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// ActiveMessenger mode: the toaster, "AppExecutableName exe [toaster file] ActiveMessengerMode".
    /// A toaster file named before the mode is shown as it is (a local test of the toaster content).
    /// </summary>
    public static class AMessengerMode
    {
        #region Variables

        public static bool IsLaunchToasterLocally = false;
        public static string ToasterLocalString = string.Empty;

        #endregion

        public static void RunMode(StartupEventArgs e)
        {
            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;

            talnenia.Controller.Controller.ExternalLogger = CommonUtil.ExternalLog;
            talnenia.Controller.Controller.ExternalExceptionLogger = CommonUtil.ExternalExceptionLog;

            try
            {
                if (e.Args.Length > 2 && e.Args[0].Equals(CommonConstants.AppExecutableName, StringComparison.CurrentCultureIgnoreCase))
                {
                    AppProperties.Instance.SetApplicationInfo(e.Args[1].Trim());
                }

                if (e.Args.Length > 3 && File.Exists(e.Args[e.Args.Length - 2]))
                {
                    IsLaunchToasterLocally = true;
                    ToasterLocalString = e.Args[e.Args.Length - 2];
                }

                EntitlementController.Initialize(false);

                AMessengerMainWindow mainWindow = new AMessengerMainWindow();
                mainWindow.Show();
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("ActiveMessenger Exception: ", ex);
                Environment.Exit(0);
            }
        }
    }
}
