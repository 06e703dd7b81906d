/*
 * Starts the application as a single instance and hands control to one of three run modes. If
 * another instance is detected, the constructor restores that instance's window and exits the
 * process. Otherwise OnStartup reads the last command-line argument and passes the startup
 * arguments to the matching mode runner.
 */
using System;
using System.Windows;

using talnenia.Common;

namespace MELBETIX.ActiveBridge
{
    class NativeMethods
    {
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern bool ShowWindow(IntPtr mHandle, uint mFlag);
    }

    public partial class App : Application
    {
        #region Constants
        /// <summary>
        /// Win32 ShowWindow command that restores a minimized window to its previous size and
        /// position.
        /// </summary>
        private const uint SW_RESTORE = 9;

        public enum Modes
        {
            ActiveBridge,
            ActiveSync,
            ActiveMessenger
        }
        #endregion
        #region Constructor

        public App()
        {
            // Only the first process found by name is restored, and exit code 0 ends this
            // duplicate before any window is created.
            if (CommonUtil.IsAppRunning(talnenia.Common.CommonConstants.ActiveBridgeApplicationGuid))
            { 
                System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(talnenia.Common.CommonConstants.ActiveBridgeApplicationName);
                if (procs.Length > 0)
                {
                    IntPtr hWnd = procs[0].MainWindowHandle;
                    NativeMethods.ShowWindow(hWnd, SW_RESTORE);
                }

                Environment.Exit(0);
            }
        }
        #endregion
        

        #region Private Methods

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Modes mode = Modes.ActiveBridge;
            if (e.Args.Length > 0)
            {
                // Only the last argument counts, compared case-insensitively in the current
                // culture. For example, arguments ending in the ActiveSync constant select
                // ActiveSync, and any other value falls through to ActiveBridge.
                if (e.Args[e.Args.Length - 1].Equals(CommonConstants.ActiveSyncMode, StringComparison.CurrentCultureIgnoreCase))
                {
                    mode = Modes.ActiveSync;
                }
                if (e.Args[e.Args.Length - 1].Equals(CommonConstants.ActiveMessengerMode, StringComparison.CurrentCultureIgnoreCase))
                {
                    mode = Modes.ActiveMessenger;
                }
            }

            switch (mode)
            {
                case Modes.ActiveSync:
                    ASyncMode.RunMode(e);
                    break;
                case Modes.ActiveMessenger:
                    AMessengerMode.RunMode(e);
                    break;
                default:
                    ABridgeMode.RunMode(e);
                    break;
            }
        }
        #endregion
    }
}
