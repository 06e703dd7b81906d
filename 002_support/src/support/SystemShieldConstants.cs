using System;
using System.IO;
using talnenia.Common;

namespace SM.SystemShield
{
    /// <summary>
    /// Files and commands of the SystemShield definitions program.
    /// </summary>
    public static class SystemShieldConstants
    {
        /// <summary>
        /// The folder the definitions and the engine package are downloaded to.
        /// </summary>
        public static string DefsFolder = Path.Combine(TalneniaFolderPaths.AppDataFolder, "SSDefs");

        /// <summary>
        /// The control file of BackendConstants.AVDefsURL: the current definitions version and the definitions list.
        /// </summary>
        public static string SSDefsIni = "ssdefs.ini";

        /// <summary>
        /// The definitions list: one def.&lt;version&gt; section per definitions file.
        /// </summary>
        public static string AVDefsIni = "avdefs.ini";

        public static string AVEngineMSI = "avengine.msi";
        public static string AVEnginex64MSI = "avengine_x64.msi";
        public static string AVEnginex86MSI = "avengine_x86.msi";

        public static string MSIExec = Path.Combine(Environment.SystemDirectory, "msiexec.exe");

        /// <summary>
        /// Quiet install of the downloaded engine package, logged to the temp log folder.
        /// </summary>
        public static string AVEngineInstallCommandLine
        {
            get
            {
                return string.Format("/q /l*v \"{0}\" /i \"{1}\"", Path.Combine(TalneniaFolderPaths.TempLogFolderPath, "AVEngineInstLog.txt"), Path.Combine(DefsFolder, AVEngineMSI));
            }
        }
    }
}
