using System;
using System.Threading;
using System.Windows;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// ActiveBridge mode: the About and activation screens that ABController asks for with
    /// "AppExecutableName exe [ActiveBrigdeFullAboutMode | IsFree true|false]".
    /// </summary>
    public static class ABridgeMode
    {
        #region Variables

        public static bool IsFree = false;
        public static bool ShowActivationScreen = false;
        public static bool ShowAboutScreen = false;

        #endregion

        public static void RunMode(StartupEventArgs e)
        {
            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;

            talnenia.Controller.Controller.ExternalLogger = CommonUtil.ExternalLog;
            talnenia.Controller.Controller.ExternalExceptionLogger = CommonUtil.ExternalExceptionLog;

            if (!ReadArguments(e.Args))
            {
                UpdaterUtil.Log("ActiveBridge No application passed. Closing the app.");
                Environment.Exit(0);
            }

            // The offline entitlement: the About screen and the activation links read it.
            EntitlementController.Initialize(false);

            ABridgeMainWindow mainWindow = new ABridgeMainWindow();
            mainWindow.Show();
        }

        /// <summary>
        /// Reads the application and the screen to show; false when no application is named.
        /// </summary>
        public static bool ReadArguments(string[] args)
        {
            if (args.Length < 2 || !args[0].Equals(CommonConstants.AppExecutableName, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            AppProperties.Instance.SetApplicationInfo(args[1].Trim());

            ShowAboutScreen = true;
            ShowActivationScreen = false;
            IsFree = false;

            int isFreeIndex = Array.FindIndex(args, arg => arg.Equals(CommonConstants.IsFree, StringComparison.CurrentCultureIgnoreCase));
            if (isFreeIndex > 1)
            {
                ShowAboutScreen = false;
                ShowActivationScreen = true;
                IsFree = isFreeIndex + 1 < args.Length && args[isFreeIndex + 1].Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }

            return true;
        }
    }
}
