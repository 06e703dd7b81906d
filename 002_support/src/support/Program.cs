using System;
using Cyvavo.Shared;
using SMCommon;
using talnenia.Common;

namespace talnenia.SSDefs
{
    /// <summary>
    /// The start of the SystemShield definitions program: runs the job its argument names, then exits
    /// (0 when it succeeded).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            AppDomain.CurrentDomain.AssemblyResolve += SharedHelper.AppResolveEventHandler;

            string job = args.Length > 0 ? args[0] : string.Empty;
            bool success = false;

            using (AVDownloader downloader = new AVDownloader())
            {
                if (job.Equals(SMConstants.InstallAVEngine, StringComparison.OrdinalIgnoreCase))
                {
                    success = downloader.InstallAVEngine();
                }
                else if (job.Equals(SMConstants.UnInstallAVEngine, StringComparison.OrdinalIgnoreCase))
                {
                    success = downloader.UnInstallAVEngine();
                }
                else if (job.Equals(TaskSchedulerConstants.AVDefs, StringComparison.OrdinalIgnoreCase))
                {
                    success = downloader.UpdateDefs();
                }
            }

            return success ? 0 : 1;
        }
    }
}
